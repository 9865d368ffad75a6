/*
 * Builds a drill-down report of the source documents behind expense-collection entries. When it is
 * opened from a parent report, BuilderReportSqlAndTempTable gathers the entry IDs of the parent's
 * current rows. TransferDataToTmp then copies the matching detail lines, each with its currency's
 * digit count, into the report's temporary table. GetReportHeaders defines five columns and calls
 * GenerateDecimalControlField, so the amount column is rounded by the FAMOUNTDIGITS value that the
 * same query brings in; GetSummaryColumnInfo totals that amount.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 费用归集源单明细报表实现
    /// </summary>
    [Description("费用归集源单明细报表实现")]
    public class ExpenseCollDetailRpt : AbstractCBReportService
    {
        /// <summary>
        /// Column keys here must match the column names produced by the SELECT in
        /// TransferDataToTmp; the date and amount columns also carry an explicit SQL storage type.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader header = new ReportHeader();
            //来源单据名称
            header.AddChild("FSRCBILLNAME", new LocaleValue(ResManager.LoadKDString("来源单据名称", "003215000010434", SubSystemType.FI), this.LCID));
            //日期
            header.AddChild("FDATE", new LocaleValue(ResManager.LoadKDString("日期", "003215000010435", SubSystemType.FI), this.LCID), SqlStorageType.Sqldatetime, true);
            //单据编号
            header.AddChild("FSRCBILLNO", new LocaleValue(ResManager.LoadKDString("源单编号", "003215000009112", SubSystemType.FI), this.LCID));
            //源单行号
            header.AddChild("FSRCSEQ", new LocaleValue(ResManager.LoadKDString("源单行号", "003215000009115", SubSystemType.FI), this.LCID));
            //金额
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FI), this.LCID), SqlStorageType.SqlDecimal, true);

            // Registers the precision rule before the header is returned, so FAMOUNT uses the
            // FAMOUNTDIGITS column, which is not added as a header column itself.
            this.GenerateDecimalControlField();
            return header;
        }

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base call runs first; detail rows are loaded only when the report was opened
            // with parent rows, otherwise nothing more is written here.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            List<long> entryIds = new List<long>();
            if (filter.CustomParams.ContainsKey("OpenParameter"))
            {
                Dictionary<string, object> openStatus = filter.CustomParams["OpenParameter"] as Dictionary<string, object>;
                if (openStatus != null && openStatus.ContainsKey("ParentReportCurrentRows"))
                {
                    // Each parent row supplies its entry ID under t1_FENTRYID; two rows holding
                    // 101 and 102 yield entryIds [101, 102].
                    List<DynamicObject> parentReportRows = openStatus["ParentReportCurrentRows"] as List<DynamicObject>;
                    // An empty list is skipped, so the query never gets an empty IN () clause.
                    if (parentReportRows != null && parentReportRows.Count > 0)
                    {
                        foreach (var item in parentReportRows)
                        {
                            entryIds.Add(item.GetValue<long>("t1_FENTRYID"));
                        }
                        this.TransferDataToTmp(tableName, entryIds);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the base filter check: both accounting system IDs come back as 0 and the filter
        /// is always accepted, because rows come from the parent report, not from this report's own
        /// filter.
        /// </summary>
        protected override bool CheckFilterConditionIsValid(IRptParams filter, out long parentAcctgSystemId, out long filterAcctgSystemId)
        {
            parentAcctgSystemId = 0L;
            filterAcctgSystemId = 0L;
            return true;
        }
        /// <summary>
        /// No title fields are shown for this report.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            return new ReportTitles();
        }
        public override void GenerateDecimalControlField()
        {
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            decimalControlFieldList.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FAMOUNT",
                DecimalControlFieldName = "FAMOUNTDIGITS"
            });
            // Replaces any list set earlier on the report properties rather than appending to it.
            base.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }

        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            return new List<SummaryField>()
            {
                new SummaryField("FAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
            };
        }

        /// <summary>
        /// Selects detail rows into tableName; entry IDs 101 and 102 give WHERE detail.FENTRYID in
        /// (101,102), and the inherited KSQL_SEQ template adds a sequence column ordered by detail
        /// FENTRYID.
        /// </summary>
        private void TransferDataToTmp(string tableName, List<long> entryIds)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("SELECT detail.FDATE,detail.FAMOUNT,detail.FSRCBILLNAME,detail.FSRCBILLFORMID,");
            strSql.AppendLine("detail.FSRCBILLNO,detail.FSRCBILLID,detail.FSRCENTRYID,detail.FSRCSEQ,");
            strSql.AppendLine("curr.FAMOUNTDIGITS,");
            strSql.AppendFormat("{0} into {1} from {2} detail", string.Format(KSQL_SEQ, " detail.FENTRYID ASC "), tableName, "T_CB_EXPENSECOLLDETAIL");
            // The LEFT JOIN chain runs from detail to collection entry, entry to collection
            // header, and header to currency to fetch FAMOUNTDIGITS; a detail row with no matching
            // entry, header or currency is kept with a null digit count.
            strSql.AppendFormat(" LEFT JOIN {0} expentry ON expentry.FENTRYID=detail.FENTRYID", "T_CB_EXPENSECOLLENTRY");
            strSql.AppendFormat(" LEFT JOIN {0} exphead ON exphead.FID=expentry.FID", "T_CB_EXPENSECOLLECTION");
            strSql.AppendFormat(" LEFT JOIN {0} curr ON curr.FCURRENCYID=exphead.FCURRENCYID", "T_BD_CURRENCY");
            strSql.AppendFormat(" WHERE detail.FENTRYID in ({0})", string.Join(",", entryIds));

            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString());
        }
    }
}
