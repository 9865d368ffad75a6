/*
 * Builds the stock ledger detail behind the dull-material analysis report.
 * BuildStockInvChangedDetail gives each requested stock organization a begin date and skips
 * organizations that have neither a close date nor a start date. It hands those dates, the close
 * and start date maps, endDate and a filter to StockBillDataRptCommon. It then keeps the returned
 * table name in m_GetherTableName. The filter is built from report fields that must already hold
 * the chosen organization, material and stock ranges.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class DullMaterialAnalysisRpt : SysReportBaseService
    {
        /// <summary>获取库存台账的单据记录数据
        /// </summary>
        /// <param name="needOrgIds">需要构造台账的库存组织ID列表</param>
        private void BuildStockInvChangedDetail(Context ctx, List<long> needOrgIds)
        {
            List<OrgDate> stkOrgDates = new List<OrgDate>();
            List<long> orgIds = new List<long>();
            OrgDate tmp = null;
            // A close date, when present, becomes the begin date unchanged.
            foreach (KeyValuePair<long, DateTime> item in StkCloseDate)
            {
                if (needOrgIds.Contains(item.Key))
                {
                    tmp = new OrgDate();
                    tmp.OrgId = item.Key;
                    tmp.BeginDate = item.Value;
                    stkOrgDates.Add(tmp);
                    orgIds.Add(item.Key);
                }
            }
            foreach (KeyValuePair<long, DateTime> item in StkOrgStartDate)
            {
                // Organizations with a close date were added by the first loop, so they are
                // skipped here to avoid adding them twice.
                if (needOrgIds.Contains(item.Key) && !StkCloseDate.ContainsKey(Convert.ToInt64(item.Key)) && StkOrgStartDate.ContainsKey(item.Key))
                {
                    tmp = new OrgDate();
                    tmp.OrgId = Convert.ToInt64(item.Key);
                    // The begin date is the day before the start date, so a start date on the 1st
                    // gives the last day of the previous month.
                    tmp.BeginDate = DateTime.Parse(item.Value.ToString()).AddDays(-1);
                    stkOrgDates.Add(tmp);
                    orgIds.Add(Convert.ToInt64(item.Key));
                }
            }
            // With no usable organization the method returns early and leaves m_GetherTableName
            // unchanged.
            if (orgIds.Count < 1)
            {
                return;
            }
            // 构造单据过滤条件：使用的是库存组织ID

            StockBillDataRptCommon billData = new StockBillDataRptCommon(ctx, stkOrgDates, StkCloseDate, StkOrgStartDate, endDate);

            string billFilter = GetStockBillFilter();
            this.m_GetherTableName = billData.GetStockData(billFilter);
        }

        private string GetStockBillFilter()
        {
            // Each condition starts with " AND " so the result can be appended to an existing
            // condition; with no field set it returns an empty string.
            StringBuilder filter = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect))
            {
                filter.AppendFormat(" AND SETTING[FSTOCKORGID] IN ({0}) ", _stkOrgIdCollect);
            }
            if (!string.IsNullOrWhiteSpace(_materialFrom))
            {
                // Doubling single quotes keeps a quote in the number inside the literal; each
                // bound is optional and inclusive, compared as text.
                filter.AppendFormat(" AND SETTING[FMATERIALNUMBER] >= '{0}' ", _materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_materialTo))
            {
                filter.AppendFormat(" AND SETTING[FMATERIALNUMBER] <= '{0}' ", _materialTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockFrom))
            {
                filter.AppendFormat(" AND SETTING[FSTOCKNUMBER] >= '{0}' ", _stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockTo))
            {
                filter.AppendFormat(" AND SETTING[FSTOCKNUMBER] <= '{0}' ", _stockTo.Replace("'", "''"));
            }
            return filter.ToString();
        }
    }
}
