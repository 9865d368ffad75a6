/*
 * Filter for mobile analysis reports: date bounds, a JSON date range, organization and department
 * ids, and a currency.
 */
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 移动端分析报表参数
    /// </summary>
    public class MobileAnalysisParams
    {
        /// <summary>
        /// Creates empty id lists so callers can add to them without null checks.
        /// </summary>
        public MobileAnalysisParams()
        {
            OrgIdList = new List<Int64>();
            DeptIdList = new List<Int64>();
        }
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public JSONArray DateRange { get; set; }

        public List<Int64> OrgIdList { get; set; }

        public List<Int64> DeptIdList { get; set; }

        public JSONObject Currency { get; set; }

    }
}
