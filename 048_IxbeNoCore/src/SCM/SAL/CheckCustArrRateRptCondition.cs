/*
 * Holds the filter settings for a customer arrival-rate report: sales organizations, a date range,
 * customers, allowed overdue days, and how the data is gathered and counted. The constructor fills
 * in every member, so a new instance never has null lists or strings.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.SAL
{
    [Serializable]
    public class CheckCustArrRateRptCondition
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can add ids without creating a list
        /// first.
        /// </summary>
        public CheckCustArrRateRptCondition()
        {
            SaleOrgList = new System.Collections.Generic.List<long>();
            // DateTime.Now is read twice, so the start and end are nearly the same local instant,
            // including the time of day, until a caller sets the range.
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            CustomerList = new System.Collections.Generic.List<long>();
            // 0 is the strictest setting: per the property's comment, a delivery counts only
            // within the expected date.
            AllowOverdueDays = 0;
            StatisticsData = "InoutingDate";
            StatisticsWay = "OrderBatchNum";
        }

        /// <summary>
        /// 销售组织
        /// </summary>
        public List<long> SaleOrgList { get; set; }

        /// <summary>
        /// 日期开始
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 日期结束
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 客户列表
        /// </summary>
        public List<long> CustomerList { get; set; }

        /// <summary>
        /// 延期几天内 0 于预期发货；1天；2天；3天；4天；5天； 6天内（含第六天）...
        /// 当到当前days&lt;=这些天数
        /// </summary>
        public int AllowOverdueDays { get; set; }

        /// <summary>
        /// 统计数据 预计发货日期，实际出库日期
        /// </summary>
        public string StatisticsData { get; set; }

        /// <summary>
        /// 统计方式 统计订单行、物料批次数
        /// </summary>
        public string StatisticsWay { get; set; }

    }
}
