/*
 * Builds a cost comparison report. For one accounting system, organization, policy, year and
 * period, it lists each out/in stock sequence row of the accounting bills with its quantity, price
 * and amount. Beside each row it shows the same row as costed under a chosen comparison accounting
 * system and set of organizations and policies, plus the amount difference.
 * BuilderReportSqlAndTempTable drives the work: a session temp table built from CreateTempTable is
 * filled by BuildTempTable, which inserts the base rows and then merges the comparison values into
 * them, and TransferToRptTempTable copies the result into the report table with digit columns and
 * a row sequence. The currencyId field is set only in TransferToRptTempTable, so GetReportTitles
 * finds the currency name only after a build has run; before that it looks up id 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.Core.BD;
using IxbeNo.FIN;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 核算单据成本对比分析报表插件
    /// </summary>
    [Description("核算单据成本对比分析报表插件")]
    public class HSBillCostAnalysisReport : AbstratCostReport
    {

        /// <summary>
        /// 币种
        /// </summary>
        private long currencyId=0;
        /// <summary>
        /// 构建报表结构
        /// </summary>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(Kingdee.BOS.Core.Report.IRptParams filter)
        {
            // Column keys here must match the column names that TransferToRptTempTable selects
            // into the report table; each label is loaded for the user's locale.
            ReportHeader header = new ReportHeader();
            header.AddChild("FSRCBILLTYPE", new LocaleValue(ResManager.LoadKDString("单据类型", "003203000001186", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID));
            header.AddChild("FBILLNO", new LocaleValue(ResManager.LoadKDString("单据编号", "003203000001189", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID));
            header.AddChild("FINOUTINDEX", new LocaleValue(ResManager.LoadKDString("出入库序列", "003203000001195", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID));

            header.AddChild("FMATERIALNO", new LocaleValue(ResManager.LoadKDString("物料编码", "003203000001204", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID));
            header.AddChild("FMATERIALNAME", new LocaleValue(ResManager.LoadKDString("物料名称", "003203000001207", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID));
            header.AddChild("FUNITNO", new LocaleValue(ResManager.LoadKDString("基本单位", "003203000001213", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID));
            header.AddChild("FBASEQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            header.AddChild("FPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

            header.AddChild("FCOMPACCTORGNAME", new LocaleValue(ResManager.LoadKDString("对比组织", "003203000017291", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID));
            header.AddChild("FCOMPQTY", new LocaleValue(ResManager.LoadKDString("对比数量", "003203000017292", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            header.AddChild("FCOMPPRICE", new LocaleValue(ResManager.LoadKDString("对比单价", "003203000017293", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            header.AddChild("FCOMPAMOUNT", new LocaleValue(ResManager.LoadKDString("对比金额", "003203000017294", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            header.AddChild("FDIFFAMOUNT", new LocaleValue(ResManager.LoadKDString("差异金额", "003203000017295", SubSystemType.FI, new object[0]), this.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            // Each numeric column is rounded by a digits column in the same row. Both quantity
            // columns use FQTYDIGITS, which BuildTempTable fills per row from the base unit's
            // precision. Prices and amounts use FPRICEDIGITS and FAMOUNTDIGITS, which
            // TransferToRptTempTable writes as one constant on every row.
            List<DecimalControlField> decimalControlFields = new List<DecimalControlField> {
                new DecimalControlField { ByDecimalControlFieldName = "FBASEQTY", DecimalControlFieldName = "FQTYDIGITS" },
                new DecimalControlField { ByDecimalControlFieldName = "FPRICE", DecimalControlFieldName = "FPRICEDIGITS" },
                new DecimalControlField { ByDecimalControlFieldName = "FAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" },
                new DecimalControlField { ByDecimalControlFieldName = "FCOMPQTY", DecimalControlFieldName = "FQTYDIGITS" },
                new DecimalControlField { ByDecimalControlFieldName = "FCOMPPRICE", DecimalControlFieldName = "FPRICEDIGITS" },
                new DecimalControlField { ByDecimalControlFieldName = "FCOMPAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" },
                new DecimalControlField { ByDecimalControlFieldName = "FDIFFAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" }
            };
            this.ReportProperty.DecimalControlFieldList = decimalControlFields;
            return header;
        }

        /// <summary>
        /// 构建报表标题行
        /// </summary>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are built only when the filter names a non-zero accounting system; otherwise
            // null is returned.
            if (filter != null && filter.FilterParameter.CustomFilter != null && (Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0L))
            {
                DynamicObject dataFilter = filter.FilterParameter.CustomFilter;
                int year = Convert.ToInt32(dataFilter["Year"]);
                int period = Convert.ToInt32(dataFilter["Period"]);
                ReportTitles titles = new ReportTitles();
                // These three filter references are read without a null check, so each must be
                // loaded in the filter, or the indexer call on the cast result throws.
                titles.AddTitle("FAcctSysName", (dataFilter["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
                titles.AddTitle("FAcctOrgName", (dataFilter["ACCTGORGID"] as DynamicObject)["Name"].ToString());
                titles.AddTitle("FACCTPOLICYNAME", (dataFilter["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
                // Year and period come straight from the filter, not from the system's current
                // period.
                titles.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FI, new object[0]), year, period));
                string currencyName = string.Empty;
                // currencyId is the field that TransferToRptTempTable derives from the accounting
                // policy. If the dictionary has no entry for it, TryGetValue sets currencyName to
                // null, replacing the empty string.
                Dictionary<long, string> dicCurrencyName = CommonFunction.GetCurrentyNameDic(this.Context, currencyId.ToString());
                dicCurrencyName.TryGetValue(currencyId, out currencyName);
                titles.AddTitle("FCURRENCYID", currencyName);
                return titles;
            }
            return null;

        }

        /// <summary>
        /// 构建报表临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(Kingdee.BOS.Core.Report.IRptParams filter, string tableName)
        {
            // The base build runs first. Then, inside one session scope, the temp table is
            // created, filled and copied in that order, because each step reads what the step
            // before it wrote.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            using (new SessionScope())
            {
                // The returned name, not the TM_HS_BILLCOSTANALYSIS prefix passed in, is the table
                // that BuildTempTable and TransferToRptTempTable use.
                string tempTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_BILLCOSTANALYSIS", CreateTempTable());
                //构建临时表数据
                this.BuildTempTable(tempTableName, filter);
                this.TransferToRptTempTable(tableName, tempTableName, filter);
            }
        }
        /// <summary>
        /// 构建临时表
        /// </summary>
        /// <returns></returns>
        private string CreateTempTable()
        {
            // The merge in BuildTempTable matches rows on FBILLFROMID, FBILLENTRYID, FINOUTINDEX
            // and FINDEXENTRYID, so these four columns together identify a row. The comparison
            // columns and FDIFFAMOUNT default to 0 and keep 0 for rows that find no comparison
            // match. FINOUTINDEX holds one character, and TransferToRptTempTable reads '0' as
            // outbound.
            string stringTemp = $@"(
            FSRCBILLTYPEID      VARCHAR(255)        NOT NULL DEFAULT(' '),
            FSRCBILLTYPE        NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FBILLFROMID         VARCHAR(255)        NOT NULL DEFAULT(' '),
            FBILLID             INT                 NOT NULL DEFAULT(0),
            FBILLENTRYID        INT                 NOT NULL DEFAULT(0),
            FBILLNO             NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FBILLSEQID          INT                 NOT NULL DEFAULT(0),
            FINOUTINDEX         CHAR(1)             NOT NULL DEFAULT(' '),
            FINDEXENTRYID       INT                 NOT NULL DEFAULT(0),
            FUNITNO             NVARCHAR(255)       NOT NULL DEFAULT(''),
            FBASEQTY            DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FPRICE              DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FAMOUNT             DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FMATERIALNO         NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FMATERIALNAME       NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FCOMPACCTORGNAME    NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FCOMPQTY            DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FCOMPPRICE          DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FCOMPAMOUNT         DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FDIFFAMOUNT         DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FQTYDIGITS          INT                 NOT NULL DEFAULT(0))";
            return stringTemp;
        }

        /// <summary>
        /// 构建临时表
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void BuildTempTable(string tempTableName, IRptParams filter)
        {
            // This is the same guard as in GetReportTitles: with no accounting system chosen,
            // nothing is inserted and the report has no rows.
            if (filter != null && filter.FilterParameter.CustomFilter != null && (Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0L))
            {
                //非分库状态获取参数
                if (!IsStartSplit)
                {
                    // Parameters are initialized from the filter here only when split storage is
                    // off.
                    InitParamters(filter);
                }

                int period = 0;
                int year = 0;
                Tuple<int, int> systemPeriod = null;
                long acctSysId = 0, acctOrgId = 0, acctPolicyId = 0, compAcctSysId = 0;
                long[] compAcctOrgIds = null;
                long[] compAcctPolicyIds = null;
                DynamicObject dataFilter = null;
                // isNowPeriod starts true, which selects the _H tables below. It turns false only
                // when the filter's year and period equal the current period returned for this
                // system, organization and policy under "HS", and then the live tables are used.
                bool isNowPeriod = true;//是否取历史表
                //过滤条件
                dataFilter = filter.FilterParameter.CustomFilter;
                acctSysId = Convert.ToInt64(dataFilter["ACCTGSYSTEMID_Id"]);//会计体系
                acctOrgId = Convert.ToInt64(dataFilter["ACCTGORGID_Id"]);//核算组织
                acctPolicyId = Convert.ToInt64(dataFilter["ACCTPOLICYID_Id"]);//核算策略
                year = Convert.ToInt32(dataFilter["Year"]);//年
                period = Convert.ToInt32(dataFilter["Period"]);//期间
                compAcctSysId = Convert.ToInt64(dataFilter["COMPACCTGSYSTEMID_Id"]);//对比会计体系
                //对比核算组织
                var mulCompAccts = (dataFilter["MULCOMPACCTGORGID"] as DynamicObjectCollection);
                // A missing or empty organization list leaves compAcctOrgIds null; the comparison
                // query then narrows to organization id 0. The policy list below behaves the same
                // way.
                if (mulCompAccts != null && mulCompAccts.Count > 0)
                {
                    compAcctOrgIds = mulCompAccts.Select(i => Convert.ToInt64(i["MULCOMPACCTGORGID_ID"])).ToArray();
                }
                //对比核算策略
                var mulAcctPocies = (dataFilter["MULCOMPACCTPOLICYID"] as DynamicObjectCollection);
                if (mulAcctPocies != null && mulAcctPocies.Count > 0)
                {
                    compAcctPolicyIds = mulAcctPocies.Select(i => Convert.ToInt64(i["MULCOMPACCTPOLICYID_ID"])).ToArray();
                }
                // A null result leaves isNowPeriod true, so the _H tables are read.
                systemPeriod = CommonFunction.GetSystemCurrYearPeriod(this.Context, acctSysId, acctOrgId, acctPolicyId, "HS");
                if (systemPeriod != null && year == systemPeriod.Item1 && period == systemPeriod.Item2)
                {
                    isNowPeriod = false;
                }
                // The comparison rows come from this view unless split storage is on and both
                // comparison lists were given.
                var outinSeqTable = "V_HS_OutInStockSeq";
                //分库情况该视图不能使用
                if (IsStartSplit && compAcctOrgIds != null && compAcctPolicyIds != null)
                {
                    List<long> acctIDs = new List<long>();
                    foreach (long acctOrgID in compAcctOrgIds)
                    {
                        foreach (long acctPolicyID in compAcctPolicyIds)
                        {
                            // Every organization-policy pair is tried, using the inherited Year
                            // and Period properties, and pairs whose id is 0 are dropped. For
                            // example, 2 organizations and 3 policies give up to 6 ids.
                            var acctID = CommonFunction.GetAcctgID(Context, compAcctSysId, acctOrgID, acctPolicyID, Year, Period);
                            if (acctID != 0)
                            {
                                acctIDs.Add(acctID);
                            }
                        }
                    }
                    // If no pair yields an id, the view name stays in use even in split mode.
                    if (acctIDs.Count > 0)
                    {
                        //这里默认取一个库就可以
                        outinSeqTable = CostTableUtil.GetOnlyTargetTable(Context, "T_HS_OutInStockSeq", acctIDs);
                    }
                }

                StringBuilder strSql = new StringBuilder();
                // Only base-side columns are filled here; the comparison columns and FDIFFAMOUNT
                // keep their defaults until the merge below.
                strSql.AppendFormat($" insert /*+append*/  into {tempTableName}  ");
                strSql.AppendFormat($"       (FSRCBILLTYPEID,FSRCBILLTYPE,FBILLFROMID,FBILLID,FBILLENTRYID, FBILLNO,FBILLSEQID,");
                strSql.AppendFormat($"        FINOUTINDEX,FINDEXENTRYID,FUNITNO,FBASEQTY,FPRICE,FAMOUNT,FMATERIALNO, FMATERIALNAME, FQTYDIGITS)");


                // Localized bill type, unit and material names fall back to a single space when
                // the user's locale has no row, so the NOT NULL columns always get a value.
                strSql.AppendFormat($" select SEQ.FBILLTYPEID FSRCBILLTYPEID, isnull(BILLTYPE_L.FNAME,' ') FSRCBILLTYPE, FBILLFROMID,FBILLID,");
                strSql.AppendFormat($"        FBILLENTRYID, SEQ.FBILLNO,FBILLSEQID, FINOUTINDEX,SEQ.FINDEXENTRYID, isnull(UNITL.FNAME,' ') FUNITNO,");
                strSql.AppendFormat($"        SEQ.FQTY FBASEQTY,FACCTGPRICE FPRICE, FACCTGAMOUNT FAMOUNT, MATERIAL.FNUMBER  FMATERIALNO,");
                strSql.AppendFormat($"        isnull(MATERIALL.FNAME,' ') FMATERIALNAME, UNIT.FPRECISION FQTYDIGITS");

                // The sequence and process tables switch together between the _H and live names,
                // and both pass through GetSplitTable, the two names listed in AddNeedSplitTable.
                strSql.AppendFormat($" from   {GetSplitTable(isNowPeriod ? "T_HS_OutInStockSeq_H" : "T_HS_OutInStockSeq")} SEQ");
                strSql.AppendFormat($"        inner join {"T_HS_InivStockDimension"} DIM");
                strSql.AppendFormat($"          on SEQ.FDIMEENTRYID = DIM.FENTRYID");
                strSql.AppendFormat($"        inner join {GetSplitTable(isNowPeriod ? "T_HS_AcctgProcess_H" : "T_HS_AcctgProcess")} PROCESS");
                strSql.AppendFormat($"          on PROCESS.FENTRYID = SEQ.FPROCESSENTRYID");
                strSql.AppendFormat($"        inner join {"T_HS_StockDimension"} STOCKDIM");
                strSql.AppendFormat($"          on PROCESS.FDIMEENTRYID = STOCKDIM.FENTRYID");
                strSql.AppendFormat($"        inner join {"T_HS_OUTACCTG"} OUTACCT");
                strSql.AppendFormat($"          on OUTACCT.FID = PROCESS.FID");
                strSql.AppendFormat($"        inner join {"T_HS_CALDIMENSIONS"} CALD");
                strSql.AppendFormat($"          on OUTACCT.FDIMENSIONID = CALD.FDIMENSIONID");
                strSql.AppendFormat($"        left join {"T_BAS_BILLTYPE_L"} BILLTYPE_L");
                strSql.AppendFormat($"          on BILLTYPE_L.FBILLTYPEID = SEQ.FBILLTYPEID");
                strSql.AppendFormat($"             and BILLTYPE_L.FLOCALEID = {this.Context.UserLocale.LCID}");
                // Material is an inner join, so sequence rows whose dimension has no material row
                // are left out. The unit and name tables are left joins and never drop rows.
                strSql.AppendFormat($"        inner join {"t_bd_Material"} MATERIAL");
                strSql.AppendFormat($"          on MATERIAL.FMATERIALID = DIM.FMATERIALID");
                strSql.AppendFormat($"        left join {"t_bd_Material_l"} MATERIALL");
                strSql.AppendFormat($"          on MATERIALL.FMATERIALID = MATERIAL.FMATERIALID");
                strSql.AppendFormat($"             and MATERIALL.FLOCALEID = {this.Context.UserLocale.LCID}");

                strSql.AppendFormat($"        left join {"T_BD_UNIT"} UNIT");
                strSql.AppendFormat($"          on UNIT.FUNITID = SEQ.FBASEUNITID");
                strSql.AppendFormat($"        left join {"T_BD_UNIT_L"} UNITL");
                strSql.AppendFormat($"          on UNITL.FUNITID = SEQ.FBASEUNITID");
                strSql.AppendFormat($"             and UNITL.FLOCALEID = {this.Context.UserLocale.LCID}");

                // Base rows must match the exact system, organization, policy, year and period.
                // Rows whose FBILLFROMID is HS_AdjustmentBill are excluded.
                strSql.AppendFormat($" where  CALD.FACCTSYSTEMID = {acctSysId}");
                strSql.AppendFormat($"        and CALD.FFINORGID = {acctOrgId}");
                strSql.AppendFormat($"        and OUTACCT.FYEAR = {year}");
                strSql.AppendFormat($"        and OUTACCT.FPERIOD = {period}");
                strSql.AppendFormat($"        and CALD.FACCTPOLICYID = {acctPolicyId}");
                strSql.AppendFormat($"        and SEQ.FBILLFROMID <> 'HS_AdjustmentBill'");

                // Bill number bounds are optional, inclusive and compared as strings. Single
                // quotes are doubled before the value is placed in the SQL text.
                if (!string.IsNullOrEmpty(Convert.ToString(dataFilter["BILLNO"])))
                {
                    strSql.AppendFormat(" and seq.FBILLNO>='{0}' ", Convert.ToString(dataFilter["BILLNO"]).Replace("'", "''"));
                }
                if (!string.IsNullOrEmpty(Convert.ToString(dataFilter["ENDBILLNO"])))
                {
                    strSql.AppendFormat(" and seq.FBILLNO<='{0}' ", Convert.ToString(dataFilter["ENDBILLNO"]).Replace("'", "''"));
                }
                string stringBillTypeIds = string.Empty;

                var mulSrcBillType = (dataFilter["SrcBillTypeId"] as DynamicObjectCollection);

                if (mulSrcBillType != null && mulSrcBillType.Count > 0)
                {
                    // Blank ids are skipped, and the rest are quoted and comma-joined; ids A and B
                    // give 'A','B'.
                    var srcBillTypeIds = mulSrcBillType.Where(i => !string.IsNullOrWhiteSpace(Convert.ToString(i["SrcBillTypeId_Id"]))).Select(i => i["SrcBillTypeId_Id"].ToString().Replace("'", "''")).ToArray();
                    // The quoted list is kept so that the comparison query filters on the same
                    // bill types.
                    stringBillTypeIds = $"'{string.Join("','", srcBillTypeIds)}'";
                    if (srcBillTypeIds != null && srcBillTypeIds.Length > 0)
                    {
                        strSql.AppendFormat(" and seq.FBillTypeId in ({0}) ", stringBillTypeIds);
                    }
                }
                // The insert must finish before the merge, which updates only rows that already
                // exist.
                FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString());
                // Table statistics for the filled temp table are gathered before the merge reads
                // it.
                CommonFunction.GetAnalyzeTableStat(this.Context, tempTableName);

                // The comparison query reads the comparison system's rows from outinSeqTable. It
                // reaches the period through SEQ.FACCTGID rather than a process entry and shows
                // the comparison organization's localized name.
                StringBuilder strSql1 = new StringBuilder();
                strSql1.AppendFormat($"select  SEQ.FBILLFROMID,SEQ.FBILLENTRYID, SEQ.FINOUTINDEX,SEQ.FINDEXENTRYID,isnull(OWNERORGSL.FNAME,' ') FCOMPACCTORGNAME, ");
                strSql1.AppendFormat($"        SEQ.FQTY FCOMPQTY,SEQ.FACCTGPRICE FCOMPPRICE, SEQ.FACCTGAMOUNT FCOMPAMOUNT, ");
                // Several comparison organizations or policies can cost the same row. ROW_NUMBER
                // numbers them per four-column key by organization id, then policy id, so the
                // merge gets one source row per target row. If organizations 101 and 205 both have
                // the row, the values from 101 are used.
                strSql1.AppendFormat($"        ROW_NUMBER() OVER(PARTITION BY SEQ.FBILLFROMID,SEQ.FBILLENTRYID,SEQ.FINOUTINDEX,SEQ.FINDEXENTRYID ORDER BY CALD.FFINORGID,CALD.FACCTPOLICYID) FROWNUM ");
                strSql1.AppendFormat($" from   {outinSeqTable} SEQ");
                strSql1.AppendFormat($"        inner join {"T_HS_OUTACCTG"} OUTACCT");
                strSql1.AppendFormat($"          on OUTACCT.FID = SEQ.FACCTGID");
                strSql1.AppendFormat($"        inner join {"T_HS_CALDIMENSIONS"} CALD");
                strSql1.AppendFormat($"          on OUTACCT.FDIMENSIONID = CALD.FDIMENSIONID");
                strSql1.AppendFormat($"        left join  {"T_ORG_ORGANIZATIONS_L"} OWNERORGSL");
                strSql1.AppendFormat($"          on OWNERORGSL.FORGID = CALD.FFINORGID");
                strSql1.AppendFormat($"             and OWNERORGSL.FLOCALEID = {this.Context.UserLocale.LCID}");

                strSql1.AppendFormat($" where  CALD.FACCTSYSTEMID = {compAcctSysId}");
                // With no comparison organizations, the filter uses organization id 0 rather than
                // dropping the condition; policies are handled the same way below.
                if (compAcctOrgIds == null)
                {
                    strSql1.AppendFormat($"        and CALD.FFINORGID =0");
                }
                else
                {
                    strSql1.AppendFormat($"        and CALD.FFINORGID in ({string.Join(",", compAcctOrgIds)})");
                }

                strSql1.AppendFormat($"        and OUTACCT.FYEAR = {year}");
                strSql1.AppendFormat($"        and OUTACCT.FPERIOD = {period}");
                if (compAcctPolicyIds == null)
                {
                    strSql1.AppendFormat($"        and CALD.FACCTPOLICYID =0");
                }
                else
                {
                    strSql1.AppendFormat($"        and CALD.FACCTPOLICYID in ({string.Join(",", compAcctPolicyIds)})");
                }
                if (!string.IsNullOrEmpty(Convert.ToString(dataFilter["BILLNO"])))
                {
                    strSql1.AppendFormat(" and SEQ.FBILLNO>='{0}' ", Convert.ToString(dataFilter["BILLNO"]).Replace("'", "''"));
                }
                if (!string.IsNullOrEmpty(Convert.ToString(dataFilter["ENDBILLNO"])))
                {
                    strSql1.AppendFormat(" and SEQ.FBILLNO<='{0}' ", Convert.ToString(dataFilter["ENDBILLNO"]).Replace("'", "''"));
                }
                // The same bill type list as the base insert is reused here, so both sides cover
                // the same bill types.
                if (!string.IsNullOrEmpty(stringBillTypeIds))
                {
                    strSql1.AppendFormat(" and SEQ.FBillTypeId in ({0}) ", stringBillTypeIds);
                }
                StringBuilder strSql2 = new StringBuilder();
                strSql2.AppendFormat(" merge into {0} T0 using", tempTableName);
                // Only the first-ranked row per key, FROWNUM = 1, feeds the merge.
                strSql2.AppendFormat("      (select * from ({0}) TS where TS.FROWNUM = 1) T1 ", strSql1.ToString());
                // Base rows with no matching comparison row are left untouched, so their
                // comparison columns and difference stay 0.
                strSql2.AppendFormat(" on   (T0.FBILLFROMID=T1.FBILLFROMID and T0.FBILLENTRYID=T1.FBILLENTRYID and T0.FINOUTINDEX = T1.FINOUTINDEX and T0.FINDEXENTRYID = T1.FINDEXENTRYID) ");
                strSql2.AppendFormat(" when matched then update set ");
                strSql2.AppendFormat("      T0.FCOMPACCTORGNAME = T1.FCOMPACCTORGNAME,T0.FCOMPQTY = T1.FCOMPQTY,");
                // FDIFFAMOUNT is base amount minus comparison amount: FAMOUNT 100 and FCOMPAMOUNT
                // 80 give 20, and a larger comparison amount gives a negative difference.
                strSql2.AppendFormat("      T0.FCOMPPRICE = T1.FCOMPPRICE,T0.FCOMPAMOUNT = T1.FCOMPAMOUNT,T0.FDIFFAMOUNT=T0.FAMOUNT-T1.FCOMPAMOUNT ");
                // CommonFunction supplies the ending appended to the MERGE statement for the
                // current database.
                strSql2.Append(CommonFunction.GetCharForMergeInto(Context));
                FINDBUtils.ExecuteWithTime(this.Context, strSql2.ToString());
            }
        }

        #region 合计列
        /// <summary>
        /// 获取报表合计列数据
        /// </summary>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Totals are summed only for the quantity, amount and difference columns; the two
            // price columns get no total.
            return new List<SummaryField>()
            {
                new SummaryField("FBASEQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FCOMPQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FCOMPAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FDIFFAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)//diff差异
            };
        }
        #endregion

        /// <summary>
        /// 数据插入到临时表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            // Both starting values are replaced below: qtyDigitals by the return value of
            // GetCurrencyDecimal and priceDigitals by its out parameter.
            int qtyDigitals = 2;
            int priceDigitals = 4;
            DynamicObject dataFilter = filter.FilterParameter.CustomFilter;
            long acctPolicyId = Convert.ToInt64(dataFilter["ACCTPOLICYID_Id"]);//本位币，用精度
            // This value is stored in the field, where GetReportTitles reads it to name the
            // currency.
            currencyId = CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, acctPolicyId);
            //单价精度
            int basicPriceDigit = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            //金额精度
            qtyDigitals = CommonFunction.GetCurrencyDecimal(this.Context, currencyId, out priceDigitals);
            // An FPRICEDIGITS parameter of 0 or more overrides the currency's price precision, and
            // a negative one keeps it. If the currency gives 6, a parameter of 4 yields 4, while
            // -1 yields 6.
            if (basicPriceDigit >= 0)
            {
                priceDigitals = basicPriceDigit;
            }
            string flagOutStr = ResManager.LoadKDString("出库", "003203000001729", SubSystemType.FI, new object[0]);
            string flagInStr = ResManager.LoadKDString("入库", "003203000001732", SubSystemType.FI, new object[0]);

            // The user's sort string, or FBILLNO ascending by default, is passed into the
            // inherited KSQL_SEQ format to order the row sequence.
            string orderBy = string.IsNullOrWhiteSpace(filter.FilterParameter.SortString) ? "FBILLNO asc " : filter.FilterParameter.SortString;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" select FSRCBILLTYPE,");
            strSql.AppendFormat("        FBILLNO,");
            // '0' becomes the localized outbound label; every other value becomes the inbound
            // label.
            strSql.AppendFormat(" case when FINOUTINDEX='0' then N'{0}' else N'{1}' end as FINOUTINDEX,",flagOutStr,flagInStr);
            strSql.AppendFormat("        FUNITNO,");
            strSql.AppendFormat("        FBASEQTY,");
            strSql.AppendFormat("        FPRICE,");
            strSql.AppendFormat("        FAMOUNT,");
            strSql.AppendFormat("        FMATERIALNO,");
            strSql.AppendFormat("        FMATERIALNAME,");
            strSql.AppendFormat("        FCOMPACCTORGNAME,");
            strSql.AppendFormat("        FCOMPQTY,");
            strSql.AppendFormat("        FCOMPPRICE,");
            strSql.AppendFormat("        FCOMPAMOUNT,");

            strSql.AppendFormat("        FDIFFAMOUNT,");
            strSql.AppendFormat("        FQtyDigits,");
            strSql.AppendFormat("        FBILLFROMID,");
            strSql.AppendFormat("        FBILLID,");
            // The filter's ids are written as constant columns on every row, inserted raw into the
            // SQL text.
            strSql.AppendFormat("    {0} FACCTSYSTEMID ,", dataFilter["ACCTGSYSTEMID_Id"]);
            strSql.AppendFormat("    {0} FACCTORGID ,", dataFilter["ACCTGORGID_Id"]);
            strSql.AppendFormat("    {0} FACCTPOLICYID ,", dataFilter["ACCTPOLICYID_Id"]);
            // These are the report-wide digit columns named in the header's decimal controls.
            // FAMOUNTDIGITS takes qtyDigitals, which holds the value returned by
            // GetCurrencyDecimal.
            strSql.AppendFormat("    {0} FPRICEDIGITS,", priceDigitals);
            strSql.AppendFormat("    {0} FAMOUNTDIGITS,", qtyDigitals);
            strSql.AppendFormat(KSQL_SEQ, orderBy);
            // The select writes its rows into the report framework's table, tableName.
            strSql.AppendFormat(" into   {0}", tableName);
            strSql.AppendFormat(" from   {0}", tempTableName);
            // The framework's filter string, when present, is applied as it stands to the temp
            // table's columns.
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                strSql.AppendFormat(" where {0} ", filter.FilterParameter.FilterString);
            }
            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString());
        }

        /// <summary>
        /// 需要按库分表的表
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // These are the base table names that the base class handles per database under split
            // storage. They are the two tables that BuildTempTable passes through GetSplitTable.
            return new List<Tuple<string, bool?>>
            {
                Tuple.Create("T_HS_OutInStockSeq", (bool?)null),
                Tuple.Create("T_HS_AcctgProcess", (bool?)null)
            };
        }
    }
}
