/*
 * Declares the callback signature for Control2 width changes, with the details carried in
 * Control2WidthChangedArgs.
 */
using Kingdee.BOS.JSON;
using System.Windows.Forms;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using System.Drawing.Design;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.BusinessEntity;



namespace Kingdee.BOS.WinForm.Ctrl
{
    public delegate void Control2WidthChangedHandle(object sender, Control2WidthChangedArgs e);
}
