/*
 * Sets the default estimated in-stock date range of the detail report to the start and end dates
 * of the selected accounting period, taken from the book policy. Nothing is set until the book
 * system, organization and policy are all known and a year and period are selected.
 */
using System.ComponentModel;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("入库暂估明细表过滤条件")]
    public class InStockEstimateDetailFilter : AbstractHSFilter
    {
        /// <summary>
        /// 设置默认值
        /// </summary>
        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
            if (AcctSysID == 0 || AcctOrgID == 0 || AcctPolicyID == 0)
            {
                return;
            }
            var year = this.View.Model.GetValue<int>(AbstractHSFilter.FYEAR);
            var period = this.View.Model.GetValue<int>(AbstractHSFilter.FPERIOD);
            if (AcctPolicyID != 0 && year != 0 && period != 0)
            {
                // Item1 becomes the start date and Item2 the end date.
                var dateRange = CommonServiceHelper.GetPeriodDateByAcctPolicy(this.Context, this.AcctPolicyID, year, period);
                //暂估入库日期
                this.View.Model.SetValue("FStockBillDate", dateRange.Item1);
                this.View.Model.SetValue("FEndStockBillDate", dateRange.Item2);
            }
        }
    }
}
