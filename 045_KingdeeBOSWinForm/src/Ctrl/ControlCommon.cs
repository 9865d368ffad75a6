using System.Windows.Forms;
using Kingdee.BOS.WinForm.Ctrl;
using DevExpress.XtraVerticalGrid;
using Kingdee.BOS.Core;
using DevExpress.XtraGrid;
using Kingdee.BOS.Core.Metadata;
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;
using DevExpress.XtraTreeList;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using DevExpress.LookAndFeel;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.CommonFilter;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Bill;
using System.Reflection.Emit;
using Kingdee.BOS.Core.Enums;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Kingdee.BOS.Core.Const;
using DevExpress.XtraSplashScreen;
using Kingdee.BOS.WinForm.Menu;


namespace Kingdee.BOS.WinForm.Ctrl
{
}
