/*
 * Filter for the sales outbound profit detail report, which covers a year/period range. The end
 * pair FEndYear/FEndPeriod is defaulted through SetYearNPeriod. Clicking a scheme rebinds the year
 * and period lists for both the start and end pairs.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("销售出库利润明细表过滤条件界面插件")]
    public class HSSellOutStockProfitReportFilter : AbstractHSFilter
    {
        /// <summary>
        /// 设置区间
        /// </summary>
        protected override void SetEndYearPeriod()
        {
            this.SetYearNPeriod("FEndYear", "FEndPeriod");
        }
        /// <summary>
        /// 单击过滤方案内的方案，重新加载期间
        /// </summary>
        public override void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            // Both pairs are rebound with the same system, organization and policy, so the start
            // and end lists are built from the same accounting setup.
            base.BindYearPeriodAfterTreeNodeClick(AcctSysID, AcctOrgID, AcctPolicyID, "FYear", "FPeriod");
            base.BindYearPeriodAfterTreeNodeClick(AcctSysID, AcctOrgID, AcctPolicyID, "FEndYear", "FEndPeriod");
        }
    }
}
