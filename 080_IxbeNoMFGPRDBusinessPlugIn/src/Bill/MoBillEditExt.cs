/*
 * Each time the bill initializes, the base initialization runs first and then
 * MFGBomHelperUtil.RefreshDefBomCache is called with this context, null and -1.
 */
using System.ComponentModel;

using Kingdee.BOS.Core.Bill.PlugIn.Args;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    [Description("生产订单打开时强制刷新BOM缓存插件")]
    public class MoBillEditExt : BaseControlEdit
    {
        public override void OnBillInitialize(BillInitializeEventArgs e)
        {
            base.OnBillInitialize(e);
            MFGBomHelperUtil.RefreshDefBomCache(this.Context, null, -1);
        }
    }
}
