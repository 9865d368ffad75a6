/*
 * Builds the accounting error-record report on top of the cost report base class. It reads the
 * filter values, selects stock-sequence rows that join outbound accounting and process data for
 * one accounting system, organization, year and period, and shows the highest check result for
 * each row. The process and sequence tables are resolved through the split-table lookup declared
 * here. The report header shows the filter values and a quantity total held in a field, which
 * stays zero until the temp-table method fills it.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core.SplitTable;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace IxbeNo.FIN.HS.App.Report
{
    [Description("核算错误记录插件")]
    public class HSErrorLog : AbstratCostReport
    {
        /// <summary>
        /// Total of FQty over the error temp table, set by AfterCreateErrorTempTable and read by
        /// GetReportTitles.
        /// </summary>
        private decimal _SumQty;

        public override void Initialize()
        {
            // The plugin does not create the temp table itself; table creation is left to the base
            // class.
            this.IsCreateTempTableByPlugin = false;
        }

        /// <summary>
        /// 需要分表的表
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Only these two tables are passed through GetSplitTable below; the outbound
            // accounting and check tables are used by their fixed names.
            return new List<Tuple<string, bool?>>()
            {
                new Tuple<string, bool?>("T_HS_AcctgProcess", null)
                ,new Tuple<string, bool?>("T_HS_OutInStockSeq", null)
            };
        }

        protected override string BuilderSelectFieldSQL(IRptParams filter)
        {
            // Result is the only aggregate, so each grouped sequence row shows the maximum
            // FBillCheckResult among its joined check rows.
            return @"select seq.FMaterialID,seq.FStockOrgId,FStockID,FCargoOwnerId as FOwnerID,max(FBillCheckResult) as Result, 
                    seq.FBillId as FSrcID ,FBillEntryId as FSrcEntryID,FAcctgSysId as FacctSysID,
                    FAcctgOrgId as FAcctOrgID,FYear,FPeriod ,seq.FQty,process.FAcctgRangeId as FAcctRangeID ";
        }

        protected override string BuilderFromWhereSQL(IRptParams filter)
        {
            StringBuilder sb = new StringBuilder();
            // Without a custom filter an empty string is returned, so no FROM or WHERE clause is
            // built.
            if (filter != null && filter.FilterParameter.CustomFilter != null)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                // Convert.ToInt64 turns a null filter value into 0, which makes the WHERE clause
                // match id 0.
                long acctSysId = Convert.ToInt64(customFilter["ACCTGSYSTEMID_Id"]);
                long acctOrgId = Convert.ToInt64(customFilter["ACCTGORGID_Id"]);
                int year = Convert.ToInt32(customFilter["Year"]);
                int periodID = Convert.ToInt32(customFilter["Period"]);

                var outacct = "T_HS_OUTACCTG";
                var chk = "T_HS_OUTACCTGCHECK";
                // The physical table names may differ from the logical ones passed in, so they are
                // resolved before they go into the SQL.
                var process = GetSplitTable("T_HS_AcctgProcess");
                var seq = GetSplitTable("T_HS_OutInStockSeq");
                // The left join keeps accounting rows that have no check record; their check
                // columns come back null.
                sb.AppendFormat(@" from {0} OutAcct left join {1} Chk", outacct, chk);
                sb.AppendFormat(@" on Chk.FID = OutAcct.FID inner join {0} process on process.FID = OutAcct.FID", process);
                sb.AppendFormat(@" inner join {0} seq on seq.FEntryId = process.FEntryId", seq);
                sb.AppendFormat(@" where OutAcct.FPeriod = {0} and OutAcct.FYear = {1}", periodID, year);
                sb.AppendFormat(@" and FAcctgSysId = {0} and FAcctgOrgId = {1} ", acctSysId, acctOrgId);

                // A zero id means the field was left empty, so the condition is skipped. For
                // example, STOCKID_Id 0 adds no stock filter, while 100 adds FStockID=100.
                if (Convert.ToInt64(customFilter["ACCTGRANGEID_Id"]) != 0)
                    sb.AppendFormat(@" and FACCTGRANGEID={0} ", customFilter["ACCTGRANGEID_Id"]);

                if (Convert.ToInt64(customFilter["STOCKORGID_Id"]) != 0)
                    sb.AppendFormat(@" and seq.FStockOrgId={0} ", customFilter["STOCKORGID_Id"]);

                if (Convert.ToInt64(customFilter["STOCKID_Id"]) != 0)
                    sb.AppendFormat(@" and FStockID={0} ", customFilter["STOCKID_Id"]);

                if (Convert.ToInt64(customFilter["OwnerID_Id"]) != 0)
                    sb.AppendFormat(@" and FOwnerID={0} ", customFilter["OwnerID_Id"]);

                // 只展示错误记录
                if (customFilter["OnlyWrong"] != null && Convert.ToBoolean(customFilter["OnlyWrong"]))
                {
                    // A null or '0' check item or result counts as not an error, so those rows are
                    // dropped.
                    sb.AppendLine(@" and (FBillCheckItem is not null and FBillCheckItem <> '0') and (FBillCheckResult is not null and FBillCheckResult <> '0')");
                }

                // The grouped columns match every non-aggregated select column, so each distinct
                // sequence row gives one output line.
                sb.AppendLine(@" group by seq.FMaterialID,seq.FStockOrgId,FStockID,FCargoOwnerId ,");
                sb.AppendLine(@" seq.FBillId  ,FBillEntryId,FAcctgSysId ,FAcctgOrgId,FYear,FPeriod ,seq.FQty,process.FAcctgRangeId ");
            }
            return sb.ToString();
        }

        protected virtual void AfterCreateErrorTempTable(string tablename)
        {
            // Sums the quantity of every row already in the given table. SQL SUM over no rows
            // yields null, and the default of 0 is passed for that case.
            var sql = string.Format("select Sum(FQty) from {0}", tablename);
            _SumQty = DBUtils.ExecuteScalar(base.Context, sql, default(decimal));
        }

        // 获取报头
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Without custom parameters no header is returned.
            if (filter != null && filter.CustomParams != null)
            {
                Dictionary<string, object> dictionary = filter.CustomParams;
                long acctSysId = Convert.ToInt64(dictionary["ACCTGSYSTEMID_Id"]);
                long acctOrgId = Convert.ToInt64(dictionary["ACCTGORGID_Id"]);
                int year = Convert.ToInt32(dictionary["Year"]);
                int period = Convert.ToInt32(dictionary["Period"]);

                ReportTitles reportTitles = new ReportTitles();
                reportTitles.AddTitle("FAcctSysId", acctSysId.ToString());
                reportTitles.AddTitle("FAcctOrgId", acctOrgId.ToString());
                // The localized pattern places year and period in "{0}年第{1}期", so year Y and
                // period 5 give "Y年第5期".
                reportTitles.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", @"003041000000448", SubSystemType.FIN), year, period));
                reportTitles.AddTitle("FSumQty", _SumQty.ToString());
                return reportTitles;
            }
            return null;
        }
    }
}
