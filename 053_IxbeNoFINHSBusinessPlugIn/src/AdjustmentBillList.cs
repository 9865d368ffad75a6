/*
 * List plug-in hooking toolbar clicks: after the base handler runs, only the modify, unaudit and
 * copy buttons go on to read how many list rows are selected.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    public class AdjustmentBillList : AbstractListPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            var barItemKey = e.BarItemKey;
            if (barItemKey != null)
            {
                // Every other key returns here, and a null key never reaches this test.
                if (!(barItemKey == "tbModify") && !(barItemKey == "tbUnAudit") && !(barItemKey == "tbCopy"))
                {
                    return;
                }
                int Count = ListView.SelectedRowsInfo.Count;
            }
        }
    }
}
