/*
 * Points the end-period defaulting at FEndYear and FEndPeriod through the base class's
 * SetYearNPeriod helper.
 */
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("入库钩稽汇总表过滤条件")]
    public class InStockIstimateSummaryFilter : InOutStockRptFilterBase
    {
        protected override void SetEndYearPeriod()
        {
            SetYearNPeriod("FEndYear", "FEndPeriod");
        }
    }
}
