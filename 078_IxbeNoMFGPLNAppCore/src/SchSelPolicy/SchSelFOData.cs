/*
 * Sets up the base policy for bills that carry a start and an end date: the data map is
 * MRP_DP_FO_D and the organization comes from FForeOrgId. Its date rule keeps every row whose
 * FStartDate to FEndDate span overlaps the plan window, not only rows whose start date falls
 * inside it.
 */
using Kingdee.BOS.Util;
using System;

namespace IxbeNo.MFG.PLN.App.Core.SchSelPolicy
{
    /// <summary>
    /// 委外需求批次获取策略
    /// </summary>
    public class SchSelFOData : AbstractSchSelPolicy
    {
        /// <summary>
        /// MRP参数表单标识(数据映射用)；
        /// 只适于数据来源和计划需求单据是同一张表；
        /// </summary>
        protected override string MrpMdlNumber { get => "MRP_DP_FO_D"; }

        /// <summary>
        /// 日期筛选主键，用于将计划方案中起止日期转换为表达式；
        /// </summary>
        protected override string DateFilterKey { get => "FStartDate"; }

        protected override string OrgKey => "FForeOrgId AS FORGID";

        /// <summary>
        /// A row passes when FStartDate lies in the window, when FEndDate lies in the window, or
        /// when the row starts on or before the window start and ends on or after the window end.
        /// For example, a row spanning past both ends passes only through the third test. Returns
        /// empty without a plan scheme, as the base does.
        /// </summary>
        protected override string GetDateFilter(string dateFilterKey, DateTime startDate, DateTime endDate)
        {
            //3个条件之间是或的关系
            //（开始日期<=起始日期<=结束日期）OR （开始日期<=截至日期<=结束日期）OR （起始日期<=开始日期 AND 截至日期>=结束日期）
            var dateFilter = string.Empty;

            if (ObjectUtils.IsNullOrEmpty(this.PlanSchemeData) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DateFilterKey))
            {
                return dateFilter;
            }

            var dateFilter1 = this.GetFODateFilter(this.DateFilterKey, startDate, endDate);
            var dateFilter2 = this.GetFODateFilter("FEndDate", startDate, endDate);
            var dateFilter3 = this.GetFODateFilter(this.DateFilterKey, "FEndDate", startDate, endDate);

            dateFilter = string.Format(" ({0} OR {1} OR {2}) ", dateFilter1, dateFilter2, dateFilter3);

            return dateFilter;
        }

        /// <summary>
        /// Builds the same BETWEEN form as the base date filter, for any given column.
        /// </summary>
        private string GetFODateFilter(string dateFilterKey, DateTime startDate, DateTime endDate) 
        {
            var dateFilter = string.Empty; 
            var dateStr1 = "{ts'" + startDate.ToString("yyyy-MM-dd") + "'}";
            var dateStr2 = "{ts'" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
            dateFilter = string.Format(" ({0} BETWEEN {1} AND {2}) ", dateFilterKey, dateStr1, dateStr2);
            return dateFilter;
        }

        /// <summary>
        /// Builds the "covers the whole window" test: the start column is at or before the window
        /// start and the end column is at or after the window end at 23:59:59.
        /// </summary>
        private string GetFODateFilter(string startDateFiledKey, string endDateFiledKey, DateTime startDate, DateTime endDate)
        {
            var dateFilter = string.Empty;
            var dateStr1 = "{ts'" + startDate.ToString("yyyy-MM-dd") + "'}";
            var dateStr2 = "{ts'" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";

            dateFilter = string.Format(" ({0}<={1} AND {2}>={3}) ", startDateFiledKey, dateStr1, endDateFiledKey, dateStr2);
            return dateFilter;
        }
    }
}
