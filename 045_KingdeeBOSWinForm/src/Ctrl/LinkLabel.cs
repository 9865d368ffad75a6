using DevExpress.XtraEditors.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.Ctrl;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraLayout.Utils;
using Kingdee.BOS.Core.SqlBuilder;
using System.Drawing.Design;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.WinForm.Ctrl
{
}
