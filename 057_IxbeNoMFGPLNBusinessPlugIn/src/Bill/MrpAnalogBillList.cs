/*
 * Lets the MRP simulation list run MRP on one bill and sets its default sort. The toolbar item
 * loads the full bill for the current selected row, runs MRP on it and refreshes the list; with no
 * current row it shows a message instead.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    public class MrpAnalogBillList : AbstractMFGListPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbMrpSimulate":
                    var model = this.ListView.CurrentSelectedRowInfo == null ? null : Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadSingle(
                        this.Context,
                        this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue,
                        this.View.BillBusinessInfo.GetDynamicObjectType());
                    if (model != null)
                    {
                        MrpComputeServiceHelper.RunMrp(this.Context, model, OperateOption.Create());
                        this.View.Refresh();
                        return;
                    }
                    this.View.ShowMessage(ResManager.LoadKDString("请选中一行数据后再执行此操作!",
                        "015098000002894", SubSystemType.MFG));
                    break;
            }
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.SortString)) return;
            // A sort that is already supplied is kept. Only an empty one is replaced, giving the
            // newest compute dates first and, within the same date, bill numbers in descending
            // order.
            e.SortString = string.Format(" {0} DESC, {1} DESC ", "FComputeDate", "FBillNo");
        }
    }
}
