/*
 * Holds the query settings for a summary report: accounting system and policy, organizations,
 * report cycle, currency and unit, a year with a start and end period, a style, report items, item
 * data types, and display and grouping options.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    public class AmbSummaryReportParam
    {
        /// <summary>
        /// The three id lists start empty rather than null, so callers can add to them or loop over
        /// them without a null check; the scalar settings keep their defaults of 0 and false.
        /// </summary>
        public AmbSummaryReportParam()
        {
            //初始化
            this.RptItemIds = new List<long>();
            this.ItemDataTypeIds = new List<long>();
            this.OrgIds = new List<long>();
        }

        public long AcctSystemId { get; set; }
        public long AcctPolicyId { get; set; }
        public List<long> OrgIds { get; set; }

        /// <summary>
        /// 报表周期
        /// </summary>
        public int ReportCycle { get; set; }

        public long CurrencyId { get; set; }

        public long CurrencyUnitId { get; set; }

        public int Year { get; set; }

        public int StartPeriod { get; set; }

        public int EndPeriod { get; set; }

        public int ReportStyleType { get; set; }

        public List<long> RptItemIds { get; set; }
        public List<long> ItemDataTypeIds { get; set; }
        public bool IsShowDimension { get; set; }
        public int ItemGroupBy { get; set; }



    }
}
