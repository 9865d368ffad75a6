/*
 * Narrows the list of this bill type to documents whose bill number starts with "SM". It does this
 * by adding one extra condition to the list's filter each time the filter is prepared.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SimuMrp
{
    [Description("模拟计划订单 - 列表")]
    public class SimPlanOrderList : AbstractMFGListPlugIn
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // Runs first so the base class fills e.FilterString; the prefix condition is then
            // added to it instead of replacing it.
            base.PrepareFilterParameter(e);
            // String.Format with no arguments returns the text unchanged. N marks a Unicode
            // literal, and % matches any remaining characters, so SM001 passes and SR001 is
            // dropped.
            string filterString = string.Format(" FBILLNO LIKE N'SM%' ");
            // AND means a row must meet both the existing filter and the prefix condition.
            e.FilterString = StringUtils.JoinFilterString(e.FilterString, filterString, "AND");
        }
    }
}
