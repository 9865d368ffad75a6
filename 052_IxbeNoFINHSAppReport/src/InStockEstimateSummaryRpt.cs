/*
 * Builds a month-by-month inbound matching summary. For each month in the filter range it loads
 * completed inbound, return, transfer, ownership-transfer and initial-stock bill entries into a
 * session temp table. It then merges in the quantities and amounts matched by hook logs, payables
 * and adjustment bills, and derives opening, current and closing unhooked balances.
 * BuilderReportSqlAndTempTable creates and indexes the table, and BuildTempTable loops the months.
 * SummaryData adds per-dimension total rows with entry id 0, and TransferToRptTempTable copies
 * those rows, with names and unit prices, into the report table.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 入库钩稽汇总表，月添加逻辑：直接复制上月末月底未达量数据作为本月月初未达量数据，重新计算本月数据和月末数据
    /// </summary>
    [Description("入库钩稽汇总表服务端插件")]
    public class InStockEstimateSummaryRpt : SysReportBaseService
    {
        /// <summary>
        /// Parameter list shared by the SQL builders. GetInitandCurrentData and
        /// IsCalculatedInitData clear and refill it before each statement, and GetStockFilterSQL
        /// appends to it. Any new builder that adds parameters must run after the Clear and before
        /// the statement that uses them executes.
        /// </summary>
        private List<SqlParam> custParam = new List<SqlParam>();

        /// <summary>
        /// These values are filled by InitParameters from the custom filter and are read by every
        /// SQL builder below, so InitParameters must run before any of them.
        /// </summary>
        protected long AcctSysId { get; private set; }
        protected long AcctOrgId { get; private set; }
        protected long AcctPolicyId { get; private set; }
        /// <summary>
        /// Orgs holds the organizations under the accounting org and limits the owner and
        /// settlement-org filters. OutOrgs is Orgs plus the accounting org itself and is used to
        /// exclude transfers between organizations inside that scope.
        /// </summary>
        protected List<long> Orgs { get; private set; }
        protected List<long> OutOrgs { get; private set; }
        protected long DimeId { get; private set; }
        protected bool ChxNoCompleteHook { get; private set; }
        protected bool ChxNoPayableClose { get; private set; }
        /// <summary>
        /// InvoiceAmountField and InterExpAmountField are column names spliced into the hook SQL.
        /// Whether the accounting policy costs by tax-inclusive amount decides if the tax-inclusive
        /// or tax-exclusive column is used.
        /// </summary>
        protected String InvoiceAmountField { get; private set; }
        protected String InterExpAmountField { get; private set; }
        /// <summary>
        /// Rounding digits used in the SQL. They stay at 6 and 2 unless GetReportTitles has already
        /// run and replaced them from the currency and the FPRICEDIGITS parameter.
        /// </summary>
        private int priceDigit = 6, amountDigit = 2;
        /// <summary>
        /// Enum id used to look up the localized caption of FBUSINESSTYPE in
        /// TransferToRptTempTable.
        /// </summary>
        private const string bussinessId = "ad56ee61-e6e0-4e95-a3ea-a2574ccc6678";

        public override void Initialize()
        {
            // Runs before base.Initialize, so the query-context setting is in place when the base
            // class initializes.
            CommonFunction.SetReportPropertyDisableQueryContext(Context, ReportProperty);
            base.Initialize();

            // Maps id columns to their number columns for display. FMATERIALNUMBER,
            // FSUPPLIERNUMBER and FMATERTYPE must therefore exist in the final report table.
            ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSUPPLIERID", "FSUPPLIERNUMBER");
            ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERTYPEID", "FMATERTYPE");
            // Turns on group summary so the report can subtotal the rows it returns.
            ReportProperty.IsGroupSummary = true;
        }

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base call runs first, and then everything below runs inside one SessionScope so
            // the session temp table lives for the whole build.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            using (var scope = new SessionScope())
            {
                // Session-scoped work table that holds detail rows for every month and, later, the
                // summary rows.
                string tempTableName = DBUtils.CreateSessionTemplateTable(Context, "TM_HS_INSTOCKESTIMATESUMMARY", CreateTempTable());
                //创建索引
                string sqlIndexPatch = string.Format(" create clustered index {0} ON {1} (FYEAR,FPERIOD,FBILLFORMID,FBILLENTRYID)", CommonFunction.GetTempTableIndexName(tempTableName), tempTableName);
                // The clustered index matches the merge key (year, period, form, entry). This
                // second index matches the dimension columns SummaryData groups by.
                string sqlIndexDimension = string.Format(" create index {0} ON {1} (FYEAR,FPERIOD,FBILLFORMID,FBUSINESSTYPE,FSUPPLIERID,FMATERTYPEID,FOWNERID,FMATERIALID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FLOTID,FMTONO,FBOMID,FAUXPROPID,FBASEUNITID )",
                    CommonFunction.GetTempTableIndexName(tempTableName), tempTableName);
                DBUtils.CreateSessionTemplateTableIndex(Context, sqlIndexPatch);
                DBUtils.CreateSessionTemplateTableIndex(Context, sqlIndexDimension);

                // Fills the work table and must finish before TransferToRptTempTable reads it. If
                // no accounting system is chosen, the table stays empty and the report has no
                // rows.
                BuildTempTable(tempTableName, filter);
                TransferToRptTempTable(tableName, tempTableName, filter);
            }
        }

        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are built only when an accounting system is chosen; otherwise the method
            // returns null and no header values are shown.
            if (filter != null && filter.FilterParameter.CustomFilter != null)
            {
                if (Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)//过滤界面旁边有打√
                {
                    DynamicObject objFilter = filter.FilterParameter.CustomFilter;
                    long acctSysId = Convert.ToInt64(objFilter["ACCTGSYSTEMID_Id"]);
                    long acctOrgId = Convert.ToInt64(objFilter["ACCTGORGID_Id"]);
                    long acctPoliceId = Convert.ToInt64(objFilter["ACCTPOLICYID_Id"]);
                    int year = Convert.ToInt32(objFilter["Year"]);
                    int period = Convert.ToInt32(objFilter["Period"]);
                    int endYear = Convert.ToInt32(objFilter["EndYear"]);
                    int endPeriod = Convert.ToInt32(objFilter["EndPeriod"]);
                    ReportTitles titles = new ReportTitles();
                    // These casts assume the reference objects for system, org, policy and
                    // currency are loaded in the filter whenever ACCTGSYSTEMID_Id is non-zero.
                    titles.AddTitle("FAcctSysName", ((DynamicObject)filter.FilterParameter.CustomFilter["ACCTGSYSTEMID"])["Name"].ToString());
                    titles.AddTitle("FAcctOrgName", ((DynamicObject)filter.FilterParameter.CustomFilter["ACCTGORGID"])["Name"].ToString());
                    titles.AddTitle("FACCTPOLICYNAME", ((DynamicObject)filter.FilterParameter.CustomFilter["ACCTPOLICYID"])["Name"].ToString());
                    titles.AddTitle("FCURRENCYID", ((DynamicObject)filter.FilterParameter.CustomFilter["CURRENCYID"])["Name"].ToString());
                    // Shows the range as start year and period through end year and period, using
                    // a localized format string.
                    titles.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期-{2}年第{3}期", "003203000001321", SubSystemType.FIN, new object[0]), new object[] { year, period, endYear, endPeriod }));
                    int pdigit = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
                    // Sets the amount digits from the filter currency. The out argument supplies
                    // the currency price digits, which FPRICEDIGITS overrides when it is 0 or
                    // more. A negative value keeps the currency's own precision.
                    amountDigit = CommonFunction.GetCurrencyDecimal(Context, Convert.ToInt64(objFilter["CURRENCYID_ID"]), out priceDigit);
                    if (pdigit >= 0)
                        priceDigit = pdigit;
                    return titles;
                }
            }
            return null;
        }

        #region 报表sql

        private string CreateTempTable()
        {
            // Column list for the session temp table. Every column is NOT NULL with a default, so
            // inserts that leave out hook or balance columns store 0 or a single space. The
            // PREVIOU columns hold history before the first month, INIT and END are opening and
            // closing unhooked balances, and IN and CURRENTHOOK are the month's movements.
            string tempTable = string.Format(@"(
            FYEAR               int                 NOT NULL DEFAULT(0),
            FPERIOD             int                 NOT NULL DEFAULT(0),
            FBILLFORMID         VARCHAR(36)         NOT NULL DEFAULT(' '),
            FBILLTYPEID         VARCHAR(36)         NOT NULL DEFAULT(' '),
            FBILLNO             NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FBILLENTRYID        INT                 NOT NULL DEFAULT(0),
            FBUSINESSTYPE       VARCHAR(36)         NOT NULL DEFAULT(' '),
            FMATERIALID         INT                 NOT NULL DEFAULT(0),
            FMATERIALNUMBER     NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FSUPPLIERID         INT                 NOT NULL DEFAULT(0),
            FSUPPLIERNUMBER     NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FMATERTYPEID        INT                 NOT NULL DEFAULT(0),
            FOWNERID            INT                 NOT NULL DEFAULT(0),
            FSTOCKID            INT                 NOT NULL DEFAULT(0),
            FSTOCKLOCID         INT                 NOT NULL DEFAULT(0),
            FSTOCKLOC           NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FSTOCKSTATUSID      INT                 NOT NULL DEFAULT(0),
            FLOTID              INT                 NOT NULL DEFAULT(0),
            FBOMID              INT                 NOT NULL DEFAULT(0),
            FMTONO              NVARCHAR(255)       NOT NULL DEFAULT(' '),   
            FAUXPROPID          INT                 NOT NULL DEFAULT(0),
            FAUXPROP            NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FBASEUNITID         INT                 NOT NULL DEFAULT(0),
            FPREVIOUQTY         DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FPREVIOUAMOUNT      DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FPREVIOUHOOKQTY     DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FPREVIOUHOOKAMOUNT  DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FINITUNHOOKQTY      DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FINITUNHOOKAMOUNT   DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FINQTY              DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FINAMOUNT           DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FCURRENTHOOKQTY     DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FCURRENTHOOKAMOUNT  DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FENDUNHOOKQTY       DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FENDUNHOOKAMOUNT    DECIMAL(28,10)      NOT NULL DEFAULT(0))");
            return tempTable;
        }

        /// <summary>
        /// 过滤参数
        /// </summary>
        /// <param name="filter"></param>
        private void InitParameters(IRptParams filter)
        {
            AcctSysId = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]);
            AcctOrgId = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGORGID_Id"]);
            AcctPolicyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTPOLICYID_Id"]);
            // Orgs comes from the accounting system and org. Because the IN lists are built with
            // string.Join, an empty list would produce "in ()" in the SQL.
            Orgs = CommonFunction.GetOrgIdsdByAccountOrgId(Context, AcctSysId, AcctOrgId);
            // Copies the list so that adding the accounting org to OutOrgs leaves Orgs unchanged.
            OutOrgs = Orgs.Select(i => i).ToList();
            if (!OutOrgs.Contains(AcctOrgId))
                OutOrgs.Add(AcctOrgId);
            // Dimension id used to pick the cost rows (the _C tables) that belong to this
            // accounting policy.
            DimeId = CommonFunction.GetDimensionIDByAcctPolicy(Context, AcctSysId, AcctOrgId, AcctPolicyId);
            ChxNoCompleteHook = Convert.ToBoolean(filter.FilterParameter.CustomFilter["ChxNoCompleteHook"]);
            ChxNoPayableClose = Convert.ToBoolean(filter.FilterParameter.CustomFilter["ChxNoPayableClose"]);
            // Tax-inclusive policies use the hook log's tax-inclusive amount and the inter-org
            // tax-inclusive AP amount; other policies use the tax-exclusive columns.
            bool isIncludeTaxAmount = CommonFunction.IsAcctPolicyCostCalByTaxAmount(Context, AcctPolicyId);
            InvoiceAmountField = isIncludeTaxAmount ? "FHOOKAPALLAMOUNTFOR" : "FHOOKINVOICEAMOUNTFOR";
            InterExpAmountField = isIncludeTaxAmount ? "FAPINTAXAMOUNTLC" : "FAPAMOUNTLC";
        }

        private void BuildTempTable(string tempTableName, IRptParams filter)
        {
            if (filter != null && filter.FilterParameter.CustomFilter != null)
            {
                if (Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)//过滤界面旁边有打√
                {
                    // Must run before the month loop because every SQL builder reads the
                    // properties set here.
                    InitParameters(filter);

                    // Year and Period become a calendar month here, so periods outside 1–12 make
                    // the DateTime constructor throw. Only the month matters; the day is fixed at
                    // 1.
                    DateTime begin = new DateTime(Convert.ToInt32(filter.FilterParameter.CustomFilter["Year"]), Convert.ToInt32(filter.FilterParameter.CustomFilter["Period"]), 1);
                    DateTime end = new DateTime(Convert.ToInt32(filter.FilterParameter.CustomFilter["EndYear"]), Convert.ToInt32(filter.FilterParameter.CustomFilter["EndPeriod"]), 1);

                    // Steps one calendar month at a time through the range, inclusive. For
                    // example, start Y/11 and end Y+1/2 visits 11, 12, 1 and 2. If the end comes
                    // before the start, nothing is processed.
                    for (var i = begin; i <= end; i = i.AddMonths(1))
                    {
                        // In the first month the previous month has no rows, so the opening
                        // balance is rebuilt from all earlier history (isInit true). Later months
                        // normally copy the previous month's closing rows instead. If the previous
                        // month's rows were all deleted as zero, history is rebuilt again.
                        if (!IsCalculatedInitData(tempTableName, i.Year, i.Month))
                            GetInitandCurrentData(tempTableName, filter, i.Year, i.Month, true);
                        // Always adds the month's own movements and hooks. This runs after the
                        // opening step so the closing update can add INIT + IN − CURRENTHOOK on
                        // the same rows.
                        GetInitandCurrentData(tempTableName, filter, i.Year, i.Month, false);
                    }

                    // Runs once after every month is processed, so each month gets its own total
                    // rows keyed by FBILLENTRYID 0.
                    SummaryData(tempTableName);//归集数据
                }
            }
        }

        private void GetInitandCurrentData(string tempTableName, IRptParams filter, int year, int period, bool isInit)
        {
            // Gets the period's start and end dates from the accounting policy. The end date is
            // moved one day forward below so that "< @endDate" includes the whole last day.
            var datePara = CommonFunction.GetPeriodDateByAcctPolicy(Context, AcctPolicyId, year, period);

            // With ChxNoPayableClose set, an entry is excluded when its payable close status is
            // 'B' and it was closed before the period start. Only the branches that include this
            // fragment are affected; the transfer branches never are.
            var sqlForDeletePayableClose = ChxNoPayableClose ? " and (T5.FPAYABLECLOSESTATUS<>'B' or T5.FPAYABLECLOSEDATE >= @startDate) " : "";
            // The opening pass takes every bill dated before the period start. The current pass
            // takes bills dated inside the period. The fragment uses alias ST, so in each branch
            // it filters whatever table ST stands for.
            var sqlStockDateFilter = isInit ? " and ST.FDATE < @startDate " : " and ST.FDATE >= @startDate and ST.FDATE < @endDate ";
            // Decides which quantity and amount pair receives the bill quantity: PREVIOU columns
            // for history, IN columns for the month.
            var strField = isInit ? "FPREVIOUQTY,FPREVIOUAMOUNT" : "FINQTY,FINAMOUNT";

            // Resets the shared list. GetStockFilterSQL below appends its own parameters to it
            // before this statement runs.
            custParam.Clear();
            custParam.Add(new SqlParam("@YEAR", KDDbType.Int32, year));
            custParam.Add(new SqlParam("@PERIOD", KDDbType.Int32, period));
            custParam.Add(new SqlParam("@startDate", KDDbType.DateTime, datePara.Item1));
            // @endDate is added only for the current pass; the opening-pass SQL never refers to
            // it.
            if (!isInit) custParam.Add(new SqlParam("@endDate", KDDbType.DateTime, Convert.ToDateTime(datePara.Item2).AddDays(1)));
            custParam.Add(new SqlParam("@dimenSionId", KDDbType.Int32, DimeId));

            var strSql = new StringBuilder();
            //库存类单据
            strSql.AppendFormat(" insert /*+append*/  into {0}  ", tempTableName);
            // The year and period arguments are not placeholders in the text. The rows get their
            // year and period from @year and @period in the select.
            strSql.AppendFormat(" (FYEAR,FPERIOD,FBILLFORMID,FBILLTYPEID,FBILLNO,FBILLENTRYID,FBUSINESSTYPE,FSUPPLIERID,FSUPPLIERNUMBER,FMATERTYPEID,FOWNERID,FMATERIALID,",
                year, period);
            strSql.AppendFormat("  FMATERIALNUMBER,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FLOTID,FMTONO,FBOMID,FAUXPROPID,FBASEUNITID,{0}) ", strField);
            // Every branch of the union below must return the same 19 columns in the same order as
            // T's select list: form, bill type, number, entry, business type, supplier, owner
            // type, owner, material, stock dimensions, base unit, quantity and amount.
            strSql.AppendFormat("  select @year,@period,T.FOBJECTTYPEID,T.FBILLTYPEID,T.FBILLNO,T.FENTRYID,T.FBUSINESSTYPE,T.FSUPPLIERID,isnull(SUP.FNUMBER,N' ') FSUPPLIERNUMBER,MAT_T.FCATEGORYID,",
                year, period);
            strSql.AppendFormat("  T.FOWNERID,T.FMATERIALID,MAT.FNUMBER,T.FSTOCKID,T.FSTOCKLOCID,T.FSTOCKSTATUSID,T.FLOT,T.FMTONO,T.FBOMID,T.FAUXPROPID,T.FBASEUNITID,T.FQTY,T.FAMOUNT ",
                year, period);
            strSql.Append("  from ");
            //--常规入库，委外入库
            strSql.AppendFormat("(select ST.FOBJECTTYPEID,ST.FBILLTYPEID,ST.FBILLNO,T2.FENTRYID,ST.FBUSINESSTYPE,ST.FSUPPLIERID,T2.FOWNERTYPEID,T4.FSETTLEORGID FOWNERID,T2.FMATERIALID,");
            strSql.AppendFormat("  T2.FSTOCKID,T2.FSTOCKLOCID,T2.FSTOCKSTATUSID,T2.FLOT,T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T2.FBASEUNITID, Isnull(T2.FBASEUNITQTY, 0) FQTY, ");
            // For business type WW the stock cost is the processing fee; otherwise it is the
            // local-currency amount. A missing cost row gives 0.
            strSql.AppendFormat("  Isnull(case ST.FBUSINESSTYPE when N'WW' then T3.FPROCESSFEE else T3.FAMOUNT_LC end, 0) FAMOUNT ");
            strSql.AppendFormat(" from {0} ST ", "t_STK_InStock");
            strSql.AppendFormat(" inner join {0} T2 on ST.FID = T2.FID ", "t_STK_InStockEntry");
            // Left join so entries without a cost row for this dimension still appear, with amount
            // 0.
            strSql.AppendFormat(" left  join {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID = @dimenSionId ", "T_STK_INSTOCKENTRY_C");
            strSql.AppendFormat(" inner join {0} T4 on ST.FID = T4.FID ", "t_STK_InStockFin");
            strSql.AppendFormat(" inner join {0} T5 on T2.FENTRYID = T5.FENTRYID ", "T_STK_INSTOCKENTRY_I");
            strSql.AppendFormat(" where ST.FDOCUMENTSTATUS = 'C' and ST.FBUSINESSTYPE in ( 'CG', 'WW', 'DRPSALE' ) {0} {1} ", sqlForDeletePayableClose, sqlStockDateFilter);
            // The owner is the finance settlement org, and only organization-owned lines whose
            // settlement org is in Orgs are kept.
            strSql.AppendFormat(" and T2.FOWNERTYPEID = 'BD_OwnerOrg' and T4.FSETTLEORGID in ({0}) ", string.Join<long>(",", Orgs));
            //放入常规退料
            strSql.AppendFormat("union all ");
            strSql.AppendFormat("select ST.FOBJECTTYPEID,ST.FBILLTYPEID,ST.FBILLNO,T2.FENTRYID,ST.FBUSINESSTYPE,ST.FSUPPLIERID,T2.FOWNERTYPEID,T4.FSETTLEORGID FOWNERID,");
            // Return lines from T_PUR_MRB with FMRTYPE 'B' are negated, so they reduce both the
            // quantity and the amount of the same dimensions.
            strSql.AppendFormat("   T2.FMATERIALID,T2.FSTOCKID,T2.FSTOCKLOCID,T2.FSTOCKSTATUSID,T2.FLOT,T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T2.FBASEUNITID,-1 * Isnull(T2.FBASEUNITQTY, 0) FQTY, ");
            strSql.AppendFormat("   -1 * Isnull(case ST.FBUSINESSTYPE  when N'WW' then T3.FPROCESSFEE  else T3.FAMOUNT_LC end, 0) FAMOUNT ");
            strSql.AppendFormat(" from  {0} ST ", "T_PUR_MRB");
            strSql.AppendFormat(" inner join {0} T2 on ST.FID = T2.FID ", "T_PUR_MRBENTRY");
            strSql.AppendFormat(" left join {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID = @dimenSionId ", "T_PUR_MRBENTRY_C");
            strSql.AppendFormat(" inner join {0} T4 on ST.FID = T4.FID  ", "T_PUR_MRBFIN");
            strSql.AppendFormat(" inner join {0} T5 on T2.FENTRYID = T5.FENTRYID ", "T_PUR_MRBENTRY_I");
            strSql.AppendFormat(" where ST.FDOCUMENTSTATUS = 'C' and ST.FMRTYPE='B' and ST.FBUSINESSTYPE in ( 'CG', 'WW', 'DRPSALE' ) {0} {1} ", sqlForDeletePayableClose, sqlStockDateFilter);
            strSql.AppendFormat(" and T2.FOWNERTYPEID = 'BD_OwnerOrg' and T4.FSETTLEORGID in ({0}) ", string.Join<long>(",", Orgs));
            //放入四常规调拨入库
            strSql.AppendFormat("  union all ");
            // General-direction transfer-ins get business type KZZDB and use the destination stock
            // dimensions.
            strSql.AppendFormat(" select ST.FOBJECTTYPEID,ST.FBILLTYPEID,ST.FBILLNO,T2.FENTRYID,N'KZZDB',ST.FSUPPLIERID,T2.FOWNERTYPEID,T2.FOWNERID,T2.FMATERIALID,");
            strSql.AppendFormat("  T2.FDESTSTOCKID FSTOCKID,T2.FDESTSTOCKLOCID FSTOCKLOCID,T2.FDESTSTOCKSTATUSID FSTOCKSTATUSID,T2.FDESTLOT FLOT,T2.FMTONO,T2.FBOMID,");
            strSql.AppendFormat("  T2.FAUXPROPID,T2.FBASEUNITID,isnull(T2.FBASEQTY, 0) FQTY,isnull(T3.FAMOUNT_LC,0) FAMOUNT ");
            strSql.AppendFormat("  from {0} ST ", "T_STK_STKTRANSFERIN");
            strSql.AppendFormat("  inner join {0} T2 on ST.FID = T2.FID ", "T_STK_STKTRANSFERINENTRY");
            strSql.AppendFormat("  left join  {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID = {1} ", "T_STK_STKTRANSFERINENTRY_C", DimeId);
            strSql.AppendFormat("  where ST.FDOCUMENTSTATUS = 'C' and ST.FTRANSFERDIRECT = 'GENERAL' and ST.FOBJECTTYPEID = 'STK_TRANSFERIN' and ST.FBIZTYPE<>'VMI' {0} ", sqlStockDateFilter);
            // Keeps transfers owned by an org in Orgs whose out-owner is outside OutOrgs. This
            // drops transfers between organizations inside the accounting scope.
            strSql.AppendFormat("  and T2.FOWNERID in ({0}) and T2.FOWNEROUTID not in ({1}) ", string.Join<long>(",", Orgs), string.Join<long>(",", OutOrgs));
            strSql.AppendFormat("  union all ");
            // Return-direction transfer-outs also get KZZDB, use the source stock dimensions and
            // are negated, so a return cancels an earlier transfer-in.
            strSql.AppendFormat(" select ST.FOBJECTTYPEID,ST.FBILLTYPEID,ST.FBILLNO,T2.FENTRYID,N'KZZDB',ST.FSUPPLIERID,T2.FOWNERTYPEID,T2.FOWNERID,T2.FMATERIALID,");
            strSql.AppendFormat("  T2.FSRCSTOCKID FSTOCKID,T2.FSRCSTOCKLOCID FSTOCKLOCID,T2.FSRCSTOCKSTATUSID FSTOCKSTATUSID,T2.FLOT,T2.FMTONO,T2.FBOMID,");
            strSql.AppendFormat("  T2.FAUXPROPID,T2.FBASEUNITID,-1*isnull(T2.FBASEQTY, 0) FQTY,-1*isnull(T3.FAMOUNT_LC,0) FAMOUNT ");
            strSql.AppendFormat("  from {0} ST ", "T_STK_STKTRANSFEROUT");
            strSql.AppendFormat("  inner join {0} T2 on ST.FID = T2.FID ", "T_STK_STKTRANSFEROUTENTRY");
            strSql.AppendFormat("  left  join  {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID = {1} ", "T_STK_STKTRANSFEROUTENTRY_C", DimeId);
            strSql.AppendFormat("  where ST.FDOCUMENTSTATUS = 'C' and ST.FTRANSFERDIRECT = 'RETURN' and ST.FBIZTYPE<>'VMI' {0} ", sqlStockDateFilter);
            strSql.AppendFormat("  and T2.FOWNERID in ({0}) and T2.FOWNERINID not in ({1}) ", string.Join<long>(",", Orgs), string.Join<long>(",", OutOrgs));
            //放入四常规物权转移单
            strSql.AppendFormat("union all ");
            // Ownership-transfer lines get a fixed form id, business type WQZY and aux property 0.
            // The owner is the header's settlement org.
            strSql.AppendFormat(" select 'PUR_PropertyConvert',ST.FBILLTYPEID,ST.FBILLNO,T5.FENTRYID,N'WQZY',ST.FSUPPLIERID,T5.FOWNERTYPEID,ST.FSETTLEORGID FOWNERID,T5.FMATERIALID,T5.FSTOCKID,");
            strSql.AppendFormat("   T5.FSTOCKLOCID,T5.FSTOCKSTATUSID,T5.FLOT,T5.FMTONO,T5.FBOMID,0,T5.FBASEUNITID,Isnull(T5.FBASEUNITQTY, 0) FQTY,Isnull(T3.FAMOUNT_LC, 0) FAMOUNT ");
            strSql.AppendFormat("   from {0} ST ", "T_PUR_PROPERTYCONVERT");
            strSql.AppendFormat("   inner join {0} T5 on ST.FID = T5.FID ", "T_PUR_PROPERTYENTRY");
            strSql.AppendFormat("   left join {0} T3 on T5.FENTRYID = T3.FENTRYID and FDIMENSIONID = @dimenSionId  ", "T_PUR_PROPERTYENTRY_C");
            strSql.AppendFormat(" where ST.FDOCUMENTSTATUS = 'C' {0} {1} ", sqlForDeletePayableClose, sqlStockDateFilter);
            strSql.AppendFormat(" and T5.FOWNERTYPEID = 'BD_OwnerOrg' and ST.FSETTLEORGID in ({0}) ", string.Join<long>(",", Orgs));
            //放入初始化库存入库单
            strSql.AppendFormat("union all ");
            // Initial stock-in lines get business type 'QC' prefixed to their own code, so they
            // group apart from ordinary inbound. Their amount comes from the _F table instead of a
            // dimension cost row.
            strSql.AppendFormat("select ST.FOBJECTTYPEID,ST.FBILLTYPEID,ST.FBILLNO,T2.FENTRYID,'QC'|| ST.FBUSINESSTYPE,ST.FSUPPLIERID,T2.FOWNERTYPEID,T4.FSETTLEORGID FOWNERID,T2.FMATERIALID,T2.FSTOCKID,");
            strSql.AppendFormat("   T2.FSTOCKLOCID,T2.FSTOCKSTATUSID,T2.FLOT,T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T2.FBASEUNITID,Isnull(T2.FBASEUNITQTY, 0) FQTY,T3.FAMOUNT_LC FAMOUNT ");
            strSql.AppendFormat("   from {0} ST ", "T_STK_INITINSTOCK");
            strSql.AppendFormat("   inner join {0} T2 on ST.FID = T2.FID ", "T_STK_INITINSTOCKENTRY");
            strSql.AppendFormat("   inner join T_STK_INITINSTOCKENTRY_F T3 on T2.FENTRYID = T3.FENTRYID  ");
            strSql.AppendFormat("   inner join T_STK_INITINSTOCKFIN T4  on ST.FID = T4.FID  ");
            strSql.AppendFormat("   inner join T_STK_INITINSTOCKENTRY_I T5 on T2.FENTRYID = T5.FENTRYID  ");
            strSql.AppendFormat("where  ST.FDOCUMENTSTATUS = 'C' and ST.FBUSINESSTYPE in ( 'CG', 'WW' ) {0} {1} ", sqlForDeletePayableClose, sqlStockDateFilter);
            strSql.AppendFormat(" and T2.FOWNERTYPEID = 'BD_OwnerOrg' and T4.FSETTLEORGID in ({0}) ", string.Join<long>(",", Orgs));
            //初始化采购不合格品合并单
            strSql.AppendFormat("union all ");
            strSql.AppendFormat("select ST.FOBJECTTYPEID,ST.FBILLTYPEID,ST.FBILLNO,T2.FENTRYID,'QC'|| ST.FBUSINESSTYPE,ST.FSUPPLIERID,T2.FOWNERTYPEID,T4.FSETTLEORGID FOWNERID,T2.FMATERIALID,T2.FSTOCKID,");
            // Initial defective-goods lines are negated in the same way as returns.
            strSql.AppendFormat("   T2.FSTOCKLOCID,T2.FSTOCKSTATUSID,T2.FLOT,T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T2.FBASEUNITID,-1 * Isnull(T2.FBASEUNITQTY, 0) FQTY,-1 * T3.FAMOUNT_LC FAMOUNT ");
            strSql.AppendFormat("   from {0} ST ", "T_PUR_INITMRS");
            strSql.AppendFormat("   inner join {0} T2 on ST.FID = T2.FID ", "T_PUR_INITMRSENTRY");
            strSql.AppendFormat("   inner join T_PUR_INITMRSENTRY_F T3 on T2.FENTRYID = T3.FENTRYID  ");
            strSql.AppendFormat("   inner join T_PUR_INITMRSFIN T4  on ST.FID = T4.FID  ");
            strSql.AppendFormat("   inner join T_PUR_INITMRSENTRY_I T5 on T2.FENTRYID = T5.FENTRYID  ");
            strSql.AppendFormat("where  ST.FDOCUMENTSTATUS = 'C' and ST.FBUSINESSTYPE in ( 'CG', 'WW' ) {0} {1} ", sqlForDeletePayableClose, sqlStockDateFilter);
            // Closes derived table T. The joins that follow add material number, stock status and
            // supplier number to every branch at once.
            strSql.AppendFormat("  and T2.FOWNERTYPEID = 'BD_OwnerOrg' and T4.FSETTLEORGID in ({0}) ) T ", string.Join<long>(",", Orgs));
            strSql.AppendFormat("  inner join {0} MAT on T.FMATERIALID = MAT.FMATERIALID ", "t_bd_Material");
            // Inner join, so rows whose stock status is missing or of type '8' are dropped by the
            // where clause below.
            strSql.AppendFormat("  inner join {0} STA on STA.FSTOCKSTATUSID=T.FSTOCKSTATUSID ", "T_BD_STOCKSTATUS");
            // This fragment must add the alias MAT_T; FCATEGORYID in the select and the FERPCLSID
            // property filter read from it.
            strSql.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(Context, AcctOrgId, "MAT", "MAT_T", new List<string> { "FERPCLSID" }));//物料档案
            // Left join, so rows without a supplier keep a single space as the supplier number.
            strSql.AppendFormat("  left  join {0} SUP on T.FSUPPLIERID = SUP.FSUPPLIERID ", "T_BD_SUPPLIER");
            strSql.AppendFormat(" where STA.FTYPE<>'8' and {1} ", string.Join<long>(",", Orgs), CommonFunction.GetMaterialPropertyFilter("MAT_T", "FERPCLSID"));
            // Adds the optional material, supplier, business-type and category filters. Their
            // parameters are appended to custParam at this point.
            strSql.AppendLine(GetStockFilterSQL(filter));

            FINDBUtils.ExecuteWithTime(Context, strSql.ToString(), custParam);
            // Refreshes table statistics after the bulk insert, before the merge joins against
            // this table.
            CommonFunction.GetAnalyzeTableStat(Context, tempTableName);
            strSql.Clear();
            //取发票对应的暂估入库数量，计算发票与暂估入库的价格差异和调整单转成的价格差异
            strSql.AppendFormat(" merge into {0} T0 using (", tempTableName);
            // Sums every source below per (year, period, form, entry). A MERGE needs at most one
            // source row per target row, and this grouping gives exactly one.
            strSql.AppendFormat(" select FYEAR,FPERIOD,FBILLENTRYID,FBILLFORMID,sum(FHOOKQTY)FHOOKQTY,sum(FHOOKCGAMOUNT)FHOOKCGAMOUNT,sum(FHOOKFYAMOUNT)FHOOKFYAMOUNT,Sum(FADJAMOUNT)FADJAMOUNT from ");
            // Hook quantity comes from T5, the sibling hook-log entry with FIBTAG '0' whose hooked
            // entry is the invoice source of the detail line.
            strSql.AppendFormat(" ( select T1.FYEAR,T1.FPERIOD,T1.FBILLENTRYID, T1.FBILLFORMID,Isnull(T5.FHOOKQTY,0) as FHOOKQTY ", priceDigit);
            //由于只能确认F(FHOOKAPALLAMOUNTFOR)从哪个字段来的，A(FHOOKINVOICEAMOUNTFOR)从哪个字段来的，A为0则F也为0。因此取字段最小值相当于选择A和F中非0的值
            strSql.AppendFormat("  , case when T2.FHOOKTYPE in ('3','7') then 0 else round(T3.{1} * T2.FINVEXCHANGERATE,{0}) end FHookCGAMOUNT, ", amountDigit, InvoiceAmountField);//钩稽匹配金额本位币
            // Hook types '3' and '7' go to the expense amount and all others to the material
            // amount; both are later added together. Each is invoice amount × exchange rate,
            // rounded to amountDigit; for example, 50 × 6.5 with 2 digits gives 325.00.
            strSql.AppendFormat("  case when T2.FHOOKTYPE in ('3','7') then round(T3.{1}*T2.FINVEXCHANGERATE,{0}) else 0 end as FHookFYAMOUNT" +
                ",Isnull(ADJ.FADJUSTMENTAMOUNT, 0) as FADJAMOUNT ", amountDigit, InvoiceAmountField);//钩稽匹配金额本位币
            strSql.AppendFormat("  from {0} T1 ", tempTableName);
            // T2 is the hook-log entry that hooked this stock entry, matched on bill type as well
            // as entry id.
            strSql.AppendFormat("  inner join {0} T2 on T2.FBILLTYPEID = T1.FBILLTYPEID  and T1.FBILLENTRYID = T2.FHOOKEDBILLENTRYID ", "T_HS_PURHOOKLOGENTRY");
            strSql.AppendFormat("  inner join {0} T3 on T3.FENTRYID = T2.FENTRYID ", "T_HS_PURHOOKLOGDETAIL");
            strSql.AppendFormat("  inner join {0} T5 on T2.FID = T5.FID and T3.FSRCBILLENTRYID = T5.FHOOKEDBILLENTRYID and T5.FIBTAG = '0' ", "T_HS_PURHOOKLOGENTRY");
            strSql.AppendFormat("  left join {0} PAYE on T3.FSRCBILLENTRYID=PAYE.FENTRYID ", "T_AP_PAYABLEENTRY");
            // Adjustment totals are joined by stock entry, bill type, invoice number and invoice
            // line sequence. PAYE supplies the invoice line sequence.
            strSql.AppendFormat("  left join ({0}) ADJ  ", GetAdjustSql(AcctSysId, AcctOrgId, AcctPolicyId, sqlStockDateFilter));
            strSql.AppendFormat("  on ( ADJ.FSRCENTRYID = T1.FBILLENTRYID and ADJ.FSRCBILLTYPEID = T1.FBILLTYPEID  and ADJ.FINVOICEBILLNO = T5.FHOOKEDBILLNO and ADJ.FINVOICESEQ=PAYE.FSEQ ) ");
            strSql.AppendFormat("  inner join {0} T6 on T2.FID = T6.FID ", "T_HS_PURHOOKLOG");
            // Adds the year and period restriction and the rule for which period a hook falls
            // into.
            strSql.AppendFormat(GetHookFilterSQL(year, period, isInit));//拼接日期过滤条件
            //组织间调拨入库开票
            strSql.AppendFormat(" union all ");
            // Inter-org allocation invoices add only to the expense amount, using the
            // policy-dependent AP amount column, and never add hook quantity.
            strSql.AppendFormat(" select T1.FYEAR,T1.FPERIOD,T1.FBILLENTRYID, T1.FBILLFORMID,0 as FHOOKQTY,0 FHookCGAMOUNT,{0} FHookFYAMOUNT,Isnull(ADJ.FADJUSTMENTAMOUNT, 0) as FADJAMOUNT ", InterExpAmountField);//钩稽匹配金额本位币
            strSql.AppendFormat("  from {0} T1 ", tempTableName);
            // Joined by form id and stock entry id, and not by bill type as in the hook-log
            // branch.
            strSql.AppendFormat("  inner join {0} T2 on T2.FBILLFORMID = T1.FBILLFORMID  and T1.FBILLENTRYID = T2.FSTOCKENTRYID ", "T_HS_INTERORGALLOCAENTRY");
            strSql.AppendFormat("  left join ({0}) ADJ ", GetAdjustSql(AcctSysId, AcctOrgId, AcctPolicyId, sqlStockDateFilter));
            strSql.AppendFormat("  on (ADJ.FSRCENTRYID = T1.FBILLENTRYID  and ADJ.FSRCBILLTYPEID = T1.FBILLTYPEID  and ADJ.FINVOICEBILLNO = T2.FAPBILLNO and ADJ.FINVOICESEQ=T2.FAPBILLSEQ) ");
            // The branches below must place the hook in the period of the later of the AP date and
            // the stock date.
            strSql.AppendFormat(" where T1.FYEAR= @YEAR and T1.FPERIOD = @PERIOD and ");
            //为了用时间索引，负责全表扫描后返回
            if (isInit)
                strSql.AppendFormat(" ((T2.FAPDATE>=T2.FSTOCKDATE and T2.FAPDATE<@startDate) or(T2.FAPDATE<T2.FSTOCKDATE and T2.FSTOCKDATE<@startDate))");
            else
                strSql.AppendFormat(" ((T2.FAPDATE>=T2.FSTOCKDATE and T2.FAPDATE>=@startDate and T2.FAPDATE<@endDate) or (T2.FAPDATE<T2.FSTOCKDATE and T2.FSTOCKDATE>=@startDate and T2.FSTOCKDATE<@endDate)) ");

            //1、直接取调整单B行，引用的时候必须是FSRCENTRYID是入库单
            strSql.AppendFormat(" union all ");
            // Adjustment bills of business type '7' are taken directly from their lines that point
            // at the stock entry. They change only the adjustment amount, so they raise the stock
            // amount but not the hooked amount.
            strSql.AppendFormat("   select T1.FYEAR,T1.FPERIOD,T1.FBILLENTRYID,T1.FBILLFORMID,0 FHOOKQTY,0 FHOOKCGAMOUNT,0 as FHOOKFYAMOUNT,Isnull(T2.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ");
            strSql.AppendFormat("   from {0} T1 ", tempTableName);
            strSql.AppendFormat("   inner join {0} T2 on T2.FSRCENTRYID = T1.FBILLENTRYID and T2.FSRCBILLTYPEID=T1.FBILLTYPEID ", "T_HS_AdjustmentBillEntry");
            strSql.AppendFormat("   inner join {0} ST on ST.FID=T2.FID ", "T_HS_AdjustmentBill");
            // Here ST is the adjustment bill, so the date filter applies to the adjustment bill's
            // date.
            strSql.AppendFormat("    where ST.FBUSINESSTYPE='7' and ST.FDOCUMENTSTATUS='C' and T1.FYEAR= @YEAR and T1.FPERIOD = @PERIOD " +
                "and ST.FACCTGSYSTEMID={0} AND ST.FACCTORGID={1} and ST.FACCTPOLICYID={2} {3} ", AcctSysId, AcctOrgId, AcctPolicyId, sqlStockDateFilter);
            //2、钩稽的调整单没有选择SRCBILLENTRYID也进行取数
            if (!isInit)
            {
                // Only in the current pass: adjustments linked to FY payables dated before the
                // period start are added to the month. The opening pass does not include this
                // source.
                strSql.AppendFormat(" union all ");
                strSql.AppendFormat("   select T1.FYEAR,T1.FPERIOD,T1.FBILLENTRYID,T1.FBILLFORMID,0 FHOOKQTY,0 FHOOKCGAMOUNT,0 as FHOOKFYAMOUNT,T2.FADJUSTMENTAMOUNT FADJAMOUNT ");
                strSql.AppendFormat("   from {0} T1 ", tempTableName);
                strSql.AppendFormat("   inner join {0} T2 on T2.FSRCENTRYID = T1.FBILLENTRYID and T2.FSRCBILLTYPEID=T1.FBILLTYPEID and T2.FSRCENTRYID <> 0 and T2.FINVOICEBILLNO <> ' ' ", "T_HS_AdjustmentBillEntry");
                strSql.AppendFormat("   inner join {0} ST on ST.FID=T2.FID ", "T_HS_AdjustmentBill");
                strSql.AppendFormat("   inner join {0} T3 on T2.FINVOICEBILLNO = T3.FBILLNO and T2.FINVOICEBILLTYPEID = T3.FBILLTYPEID ", "T_AP_PAYABLE");
                strSql.AppendFormat("  where ST.FDOCUMENTSTATUS='C' and T3.FBUSINESSTYPE ='FY' and T3.FDATE<@startDate and T1.FYEAR= @YEAR and T1.FPERIOD = @PERIOD " +
                    "and ST.FACCTGSYSTEMID={0} AND ST.FACCTORGID={1} and ST.FACCTPOLICYID={2} {3} ", AcctSysId, AcctOrgId, AcctPolicyId, sqlStockDateFilter);
            }
            //初始化入库单、初始化合并单对应的应付单
            strSql.AppendFormat(" union all ");
            // Payables pushed from initial stock-in or initial defective-goods bills act as hooks.
            // They supply quantity and, depending on FISTAXINCOST, the tax-inclusive or
            // tax-exclusive amount.
            strSql.AppendFormat("   select T1.FYEAR,T1.FPERIOD,T1.FBILLENTRYID,T1.FBILLFORMID,T2.FBASICUNITQTY FHOOKQTY,case ST.FISTAXINCOST when '1' then T2.FALLAMOUNT else T2.FNOTAXAMOUNT end FHOOKCGAMOUNT, ");
            strSql.AppendFormat("   0 as FHOOKFYAMOUNT,Isnull(ADJ.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ");
            strSql.AppendFormat("   from {0} T1 ", tempTableName);
            strSql.AppendFormat("   inner join {0} T3 on ( T3.FSID = T1.FBILLENTRYID ) ", "T_AP_PAYABLE_LK");
            // Limits the link rows to those whose source table belongs to the two initial forms.
            strSql.AppendFormat("   inner join {0} BF on T3.FSTABLENAME=BF.FTABLENUMBER and BF.FFORMID in ('STK_InitInStock','PUR_InitMRS') ", "T_BF_TABLEDEFINE");
            strSql.AppendFormat("   inner join {0} T2 on ( T2.FENTRYID = T3.FENTRYID and T2.FSOURCETYPE = T1.FBILLFORMID) ", "T_AP_PAYABLEENTRY");
            strSql.AppendFormat("   inner join {0} ST on T2.FID=ST.FID ", "T_AP_PAYABLE");
            strSql.AppendFormat("   left join ({0}) ADJ  ", GetAdjustSql(AcctSysId, AcctOrgId, AcctPolicyId, sqlStockDateFilter));
            strSql.AppendFormat("   on (ADJ.FSRCENTRYID = T1.FBILLENTRYID and ADJ.FSRCBILLTYPEID=T1.FBILLTYPEID and ADJ.FINVOICEBILLNO =ST.FBILLNO and ADJ.FINVOICESEQ=T2.FSEQ ) ");
            // Here ST is the payable, so the date filter uses the payable date, and only rows for
            // the two initial forms are matched.
            strSql.AppendFormat("   where ST.FDOCUMENTSTATUS='C' and T1.FYEAR= @YEAR and T1.FPERIOD = @PERIOD and T1.FBILLFORMID in ('{1}','{2}') {0} ", sqlStockDateFilter, "STK_InitInStock", "PUR_InitMRS");
            strSql.AppendFormat(" union all ");
            //调整金额存放于FHOOKED，且业务类型需要区分，其他调整单（业务类型为其他的会计调整单）、分摊调整单（采购分摊、合同分摊）、发票补货调整单（业务类型为3且无应付单）需要区分，钩稽调整单不区分
            strSql.AppendFormat("   select T1.FYEAR,T1.FPERIOD,T1.FBILLENTRYID,T1.FBILLFORMID,0 FHOOKQTY,Isnull(T4.FADJUSTMENTAMOUNT, 0) FHOOKCGAMOUNT,0 as FHOOKFYAMOUNT,Isnull(T4.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ");
            strSql.AppendFormat("   from {0} T1 ", tempTableName);
            strSql.AppendFormat("   inner join {0} T4 on T4.FSRCENTRYID = T1.FBILLENTRYID and T4.FSRCBILLTYPEID=T1.FBILLTYPEID ", "T_HS_AdjustmentBillEntry");
            // Only payables with FBYVERIFY '1' or '2' are taken, matched on bill number and then
            // on line sequence below.
            strSql.AppendFormat("   inner join {0} T3 on T4.FINVOICEBILLNO = T3.FBILLNO and T3.FBYVERIFY in ('1','2') ", "T_AP_PAYABLE");
            strSql.AppendFormat("   inner join {0} T2 on T2.FID = T3.FID AND T4.FINVOICESEQ = t2.FSEQ ", "T_AP_PAYABLEENTRY");
            strSql.AppendFormat("   inner join {0} ST on ST.FID=T4.FID ", "T_HS_AdjustmentBill");
            strSql.AppendFormat("   where ST.FDOCUMENTSTATUS='C' and T1.FYEAR= @YEAR and T1.FPERIOD = @PERIOD and T1.FBILLFORMID in ('{1}','{2}') {0} ", sqlStockDateFilter, "STK_InitInStock", "PUR_InitMRS");
            // Excludes business type '7', which the direct-adjustment branch above already covers,
            // so those amounts are not counted twice.
            strSql.AppendFormat(" and ST.FBUSINESSTYPE<>'7' and ST.FACCTGSYSTEMID={0} AND ST.FACCTORGID={1} and ST.FACCTPOLICYID={2} ", AcctSysId, AcctOrgId, AcctPolicyId);
            //采购初始化材料暂估单的发票处理方式和 入库单取发票的处理方式一致（采购初始化材料暂估单的发票是这单过来的）
            strSql.AppendFormat(" union all ");
            // Invoices reached through AP settlement count as hooks in the same way as the
            // initial-bill payables: quantity plus tax-inclusive or tax-exclusive amount.
            strSql.AppendFormat("   select T1.FYEAR,T1.FPERIOD,T1.FBILLENTRYID,T1.FBILLFORMID,T2.FBASICUNITQTY FHOOKQTY,case ST.FISTAXINCOST when '1' then T2.FALLAMOUNT else T2.FNOTAXAMOUNT end FHOOKCGAMOUNT, ");
            strSql.AppendFormat("   0 as FHOOKFYAMOUNT,Isnull(ADJ.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ");//发票匹配的价格差异FADJAMOUNT已经处理了
            strSql.AppendFormat("   from {0} T1 ", tempTableName);
            // Settlement detail lines point at the stock entry by entry id and form id.
            strSql.AppendFormat("   inner join {0} T7 on ( T7.FSRCENTRYID = T1.FBILLENTRYID and T7.FSRCFORMID = T1.FBILLFORMID ) ", "T_IOS_APSettlementDetail");
            strSql.AppendFormat("   inner join {0} T8 on ( T8.FID = T7.FID ) ", "T_IOS_APSettlement");//结算发票寻源单
            strSql.AppendFormat("   inner join {0} T3 on T3.FSID = T7.FDETAILID  ", "T_AP_PAYABLE_LK");
            strSql.AppendFormat("   inner join {0} BF on T3.FSTABLENAME=BF.FTABLENUMBER and BF.FFORMID='IOS_APSettlement' ", "T_BF_TABLEDEFINE");
            // The payable line must have the settlement's form id as its source type, so only
            // payables created from settlements match.
            strSql.AppendFormat("   inner join {0} T2 on ( T2.FENTRYID = T3.FENTRYID and T2.FSOURCETYPE = T8.FFORMID) ", "T_AP_PAYABLEENTRY");
            strSql.AppendFormat("   inner join {0} ST on T2.FID=ST.FID ", "T_AP_PAYABLE");
            strSql.AppendFormat("   left join ({0}) ADJ  ", GetAdjustSql(AcctSysId, AcctOrgId, AcctPolicyId, sqlStockDateFilter));
            strSql.AppendFormat("   on (ADJ.FSRCENTRYID = T1.FBILLENTRYID and ADJ.FSRCBILLTYPEID=T1.FBILLTYPEID and ADJ.FINVOICEBILLNO =ST.FBILLNO and ADJ.FINVOICESEQ=T2.FSEQ ) ");
            // Limits to settlements of the same accounting system and org; ST is the payable here,
            // so the date filter uses the payable date.
            strSql.AppendFormat("   where ST.FDOCUMENTSTATUS='C' and T1.FYEAR= @YEAR and T1.FPERIOD = @PERIOD and T8.FACCTSYSTEMID = {1} and T8.FACCTORGID = {2} {0} ", sqlStockDateFilter, AcctSysId, AcctOrgId);
            strSql.AppendFormat(" union all ");
            //调整金额存放于FHOOKED，且业务类型需要区分，其他调整单（业务类型为其他的会计调整单）、分摊调整单（采购分摊、合同分摊）、发票补货调整单（业务类型为3且无应付单）需要区分，钩稽调整单不区分
            strSql.AppendFormat("   select T1.FYEAR,T1.FPERIOD,T1.FBILLENTRYID,T1.FBILLFORMID,0 FHOOKQTY,Isnull(T4.FADJUSTMENTAMOUNT, 0) FHOOKCGAMOUNT,0 as FHOOKFYAMOUNT,Isnull(T4.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ");
            strSql.AppendFormat("   from {0} T1 ", tempTableName);
            strSql.AppendFormat("   inner join {0} T4 on T4.FSRCENTRYID = T1.FBILLENTRYID and T4.FSRCBILLTYPEID=T1.FBILLTYPEID ", "T_HS_AdjustmentBillEntry");
            strSql.AppendFormat("   inner join {0} T3 on T4.FINVOICEBILLNO = T3.FBILLNO and T3.FBYVERIFY in ('1','2') and T3.FACCOUNTSYSTEM = {1} ", "T_AP_PAYABLE", AcctSysId);
            strSql.AppendFormat("   inner join {0} T2 on T2.FID = T3.FID AND T4.FINVOICESEQ = t2.FSEQ ", "T_AP_PAYABLEENTRY");
            strSql.AppendFormat("   inner join {0} ST on ST.FID=T4.FID ", "T_HS_AdjustmentBill");
            strSql.AppendFormat("  where ST.FDOCUMENTSTATUS='C' and T1.FYEAR= @YEAR and T1.FPERIOD = @PERIOD {0} ", sqlStockDateFilter);
            // Business type '7' is excluded again so direct adjustments are counted once.
            strSql.AppendFormat("  and ST.FBUSINESSTYPE<>'7' and ST.FACCTGSYSTEMID={0} AND ST.FACCTORGID={1} and ST.FACCTPOLICYID={2} ", AcctSysId, AcctOrgId, AcctPolicyId);
            strSql.AppendFormat(" )TN ");
            strSql.AppendFormat(" group by FYEAR,FPERIOD,FBILLENTRYID,FBILLFORMID) T ");
            // Matches each grouped source row to the detail row of the same month and entry.
            // Detail rows with no hook or adjustment source keep their zero defaults.
            strSql.AppendFormat(" on (T0.FYEAR=T.FYEAR and T0.FPERIOD=T.FPERIOD and T0.FBILLENTRYID=T.FBILLENTRYID and T0.FBILLFORMID=T.FBILLFORMID and T0.FYEAR=T.FYEAR and T0.FPERIOD=T.FPERIOD) ");
            strSql.AppendFormat(" when matched then update set ");
            // The opening pass writes history columns and the current pass writes the month's
            // columns. Hook values are set outright, while adjustment totals are added to the bill
            // amount.
            if (isInit)
                strSql.AppendFormat("   T0.FPREVIOUHOOKQTY = T.FHOOKQTY,T0.FPREVIOUHOOKAMOUNT = T.FHOOKCGAMOUNT+T.FHOOKFYAMOUNT,T0.FPREVIOUAMOUNT = T0.FPREVIOUAMOUNT+ T.FADJAMOUNT ");
            else
                strSql.AppendFormat("   T0.FCURRENTHOOKQTY = T.FHOOKQTY,T0.FCURRENTHOOKAMOUNT = T.FHOOKCGAMOUNT+T.FHOOKFYAMOUNT,T0.FINAMOUNT = T0.FINAMOUNT + T.FADJAMOUNT ");


            // Rebuilt without @dimenSionId and the stock-filter parameters because the merge
            // refers only to year, period and the two dates.
            custParam.Clear();
            custParam.Add(new SqlParam("@YEAR", KDDbType.Int32, year));
            custParam.Add(new SqlParam("@PERIOD", KDDbType.Int32, period));
            custParam.Add(new SqlParam("@startDate", KDDbType.DateTime, datePara.Item1));
            if (!isInit) custParam.Add(new SqlParam("@endDate", KDDbType.DateTime, Convert.ToDateTime(datePara.Item2).AddDays(1)));
            FINDBUtils.ExecuteWithTime(Context, strSql.ToString(), custParam);
            strSql.Clear();
            // Opening unhooked = history in − history hooked. For example, 10 received and 4
            // hooked before the period gives an opening balance of 6.
            if (isInit)//期初未达量
                strSql.AppendFormat(" update {0} set FINITUNHOOKQTY = FPREVIOUQTY - FPREVIOUHOOKQTY,FINITUNHOOKAMOUNT = FPREVIOUAMOUNT - FPREVIOUHOOKAMOUNT ", tempTableName);
            else
                strSql.AppendFormat(" update {0} set FENDUNHOOKQTY = FINITUNHOOKQTY+FINQTY-FCURRENTHOOKQTY ,FENDUNHOOKAMOUNT = FINITUNHOOKAMOUNT+FINAMOUNT-FCURRENTHOOKAMOUNT ", tempTableName);
            FINDBUtils.ExecuteWithTime(Context, strSql.ToString());
            // After the current pass, rows with zero opening and zero received quantity and amount
            // are removed. Such rows carry nothing into the next month.
            if (!isInit)//删除期初本期无数量
            {
                strSql.Clear();
                strSql.AppendFormat(" delete {0} where FINITUNHOOKQTY = 0 and FINQTY = 0 and FINITUNHOOKAMOUNT = 0 and FINAMOUNT = 0 ", tempTableName);
                FINDBUtils.ExecuteWithTime(Context, strSql.ToString());
            }
        }

        /// <summary>
        /// 是否已计算出上期初始化数据，原理是如果上期有记录，则认为已计算出（本期也不再处理），没有则认为本期没计算（需要计算）
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        private bool IsCalculatedInitData(string tempTableName, int year, int period)
        {
            // Works out the previous calendar month; month 1 rolls back to month 12 of the prior
            // year.
            DateTime datePre = new DateTime(year, period, 1).AddMonths(-1);
            custParam.Clear();
            custParam.Add(new SqlParam("@PREYEAR", KDDbType.Int32, datePre.Year));
            custParam.Add(new SqlParam("@PREPERIOD", KDDbType.Int32, datePre.Month));
            var strSql = new StringBuilder();
            strSql.AppendFormat(" select 1 from {0} where FYEAR = @PREYEAR and fperiod = @PREPERIOD ", tempTableName);
            // ExecuteScalar returns 1 when any previous-month row exists, and the default 0
            // otherwise, which Convert.ToBoolean turns into true or false.
            bool isInited = Convert.ToBoolean(DBUtils.ExecuteScalar(Context, strSql.ToString(), 0, custParam.ToArray()));
            if (isInited)
            {
                custParam.Clear();
                custParam.Add(new SqlParam("@YEAR", KDDbType.Int32, year));
                custParam.Add(new SqlParam("@PERIOD", KDDbType.Int32, period));
                custParam.Add(new SqlParam("@PREYEAR", KDDbType.Int32, datePre.Year));
                custParam.Add(new SqlParam("@PREPERIOD", KDDbType.Int32, datePre.Month));
                strSql.Clear();
                // Carries every previous-month detail row into this month, with its closing
                // quantity and amount as the new opening values. IN and hook columns start at 0.
                strSql.AppendFormat(" insert /*+append*/  into {0}  ", tempTableName);
                strSql.AppendFormat(" (FYEAR,FPERIOD,FBILLFORMID,FBILLTYPEID,FBILLNO,FBILLENTRYID,FBUSINESSTYPE,FSUPPLIERID,FSUPPLIERNUMBER,FMATERTYPEID,FOWNERID,FMATERIALID,",
                year, period);
                strSql.AppendFormat("  FMATERIALNUMBER,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FLOTID,FMTONO,FBOMID,FAUXPROPID,FBASEUNITID,FINITUNHOOKQTY,FINITUNHOOKAMOUNT) ");
                strSql.AppendFormat(" select @YEAR,@PERIOD,FBILLFORMID,FBILLTYPEID,FBILLNO,FBILLENTRYID,FBUSINESSTYPE,FSUPPLIERID,FSUPPLIERNUMBER,FMATERTYPEID,FOWNERID,FMATERIALID,",
                    year, period);
                strSql.AppendFormat("  FMATERIALNUMBER,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FLOTID,FMTONO,FBOMID,FAUXPROPID,FBASEUNITID,FENDUNHOOKQTY,FENDUNHOOKAMOUNT ");
                strSql.AppendFormat("  from {0} ", tempTableName);
                strSql.AppendFormat(" where FYEAR = @PREYEAR and FPERIOD = @PREPERIOD ");
                FINDBUtils.ExecuteWithTime(Context, strSql.ToString(), custParam);
            }
            // True tells BuildTempTable to skip rebuilding opening balances from history for this
            // month.
            return isInited;
        }

        /// <summary>
        /// 按维度汇总明细数据，汇总行的分录内码为0
        /// </summary>
        /// <param name="tempTableName"></param>
        private void SummaryData(string tempTableName)
        {
            // Appends total rows to the same table. They leave FBILLENTRYID, FBILLNO and
            // FBILLTYPEID at their defaults, so total rows have entry id 0.
            var strSql = new StringBuilder();
            //注意：这里要加上组织，因为同一张单据（采购订单合并收货）可能被不同的核算组织对应的收料单引用
            strSql.AppendFormat(" insert /*+append*/  into {0}  ", tempTableName);
            strSql.AppendFormat("   (FYEAR,FPERIOD,FBILLFORMID,FBUSINESSTYPE,FSUPPLIERID,FSUPPLIERNUMBER,FMATERTYPEID,FOWNERID,FMATERIALID,FMATERIALNUMBER,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FLOTID, ");
            strSql.AppendFormat("    FMTONO,FBOMID,FAUXPROPID,FBASEUNITID,FINITUNHOOKQTY,FINITUNHOOKAMOUNT,FINQTY,FINAMOUNT,FCURRENTHOOKQTY,FCURRENTHOOKAMOUNT,FENDUNHOOKQTY,FENDUNHOOKAMOUNT) ");
            // Numbers are not part of the grouping, so max() picks one supplier and material
            // number for each group.
            strSql.AppendFormat(" select FYEAR,FPERIOD,FBILLFORMID, FBUSINESSTYPE,FSUPPLIERID,max(FSUPPLIERNUMBER),FMATERTYPEID,FOWNERID,FMATERIALID,max(FMATERIALNUMBER),FSTOCKID,FSTOCKLOCID,  ");
            strSql.AppendFormat("        FSTOCKSTATUSID,FLOTID,FMTONO,FBOMID,FAUXPROPID,FBASEUNITID,Sum(FINITUNHOOKQTY) FINITUNHOOKQTY, Sum(FINITUNHOOKAMOUNT) FINITUNHOOKAMOUNT,Sum(FINQTY) FINQTY, ");
            strSql.AppendFormat("        Sum(FINAMOUNT) FINAMOUNT,Sum(FCURRENTHOOKQTY) FCURRENTHOOKQTY,Sum(FCURRENTHOOKAMOUNT) FCURRENTHOOKAMOUNT,Sum(FENDUNHOOKQTY) FENDUNHOOKQTY,Sum(FENDUNHOOKAMOUNT) FENDUNHOOKAMOUNT ");
            strSql.AppendFormat(" from  {0} ", tempTableName);
            // The grouping includes year and period, so totals are per month. It includes
            // FBILLFORMID and owner, so the same dimensions from different forms or owners stay on
            // separate rows.
            strSql.AppendFormat(" group by FYEAR,FPERIOD,FBILLFORMID,FBUSINESSTYPE,FSUPPLIERID,FMATERTYPEID,FOWNERID,FMATERIALID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FLOTID,FMTONO,FBOMID,FAUXPROPID,FBASEUNITID ");
            FINDBUtils.ExecuteWithTime(Context, strSql.ToString());
        }

        /// <summary>
        /// Returns extra where-clause text for the inbound insert, which uses aliases MAT, Sup, T
        /// and MAT_T. It also appends matching parameters to custParam, so it must be called after
        /// custParam is reset and before that statement executes.
        /// </summary>
        protected virtual string GetStockFilterSQL(IRptParams filter)
        {
            DynamicObject CustomFilter = filter.FilterParameter.CustomFilter;
            StringBuilder strSql = new StringBuilder();
            // Each bound is added only when an id is chosen. Material and supplier ranges compare
            // numbers as strings, inclusive on both ends.
            if (Convert.ToInt64(CustomFilter["MATERIALID_Id"]) != 0)//起始物料
            {
                custParam.Add(new SqlParam("@BEGINMATERIAL", KDDbType.String, ((DynamicObject)CustomFilter["MATERIALID"])["Number"]));
                strSql.AppendLine(" and  MAT.FNUMBER>=@BEGINMATERIAL ");
            }
            if (Convert.ToInt64(CustomFilter["ENDMATERIALID_Id"]) != 0)//结束物料
            {
                custParam.Add(new SqlParam("@ENDMATERIAL", KDDbType.String, ((DynamicObject)CustomFilter["ENDMATERIALID"])["Number"]));
                strSql.AppendLine(" and  MAT.FNumber<=@ENDMATERIAL ");
            }
            if (Convert.ToInt64(CustomFilter["BeginSupplier_Id"]) != 0)//起始供应商
            {
                custParam.Add(new SqlParam("@BeginSupplier", KDDbType.String, ((DynamicObject)CustomFilter["BeginSupplier"])["Number"]));
                strSql.AppendLine(" and  Sup.FNumber >= @BeginSupplier ");
            }
            if (Convert.ToInt64(CustomFilter["EndSupplier_Id"]) != 0)//止供应商
            {
                custParam.Add(new SqlParam("@EndSupplier", KDDbType.String, ((DynamicObject)CustomFilter["EndSupplier"])["Number"]));
                strSql.AppendLine(" and  Sup.FNumber <= @EndSupplier ");
            }
            // The comma-separated business types become a quoted IN list, with single quotes
            // doubled; for example, "CG,WW" becomes ('CG','WW').
            if (!ObjectUtils.IsNullOrEmpty(Convert.ToString(CustomFilter["BusinessType"])))
            {
                string busiTypes = string.Format("('{0}')", string.Join("','", Convert.ToString(CustomFilter["BusinessType"]).Replace("'", "''").Split(',')));
                strSql.AppendFormat(" and T.FBUSINESSTYPE in {0} ", busiTypes);
            }
            if (Convert.ToInt64(CustomFilter["MATERTYPEID_Id"]) != 0)//物料属性
            {
                // Category filter on the MAT_T alias produced by the material-type join fragment.
                custParam.Add(new SqlParam("@MATERTYPE", KDDbType.Int32, CustomFilter["MATERTYPEID_Id"]));
                strSql.AppendLine(" and MAT_T.FCATEGORYID = @MATERTYPE ");
            }
            return strSql.ToString();
        }

        /// <summary>
        /// 取发票不同情况时对应的暂估入库数量，计算发票与暂估入库的价格差异：删除全部钩稽日志的情况（逻辑：如果发生财务结束，最后一笔钩稽日志的日期必然大于等于财务结束日期）
        /// 注：采购钩稽日志不包含作废的暂估钩稽日志，固定资产（委外入库单）钩稽日志保存时将删除被作废的暂估钩稽日志，供应链钩稽日志没有删除，所以过滤条件不考虑
        /// </summary>
        protected virtual string GetHookFilterSQL(int year, int period, bool isInit)
        {
            StringBuilder strSql = new StringBuilder();
            // A hook belongs to the period of the later of the two finance dates: the invoice-side
            // entry (T5) and the stock-side entry (T2). The opening pass takes hooks whose later
            // date is before the start. The current pass takes those whose later date falls in
            // [start, end). For example, stock dated in the period with an invoice dated earlier
            // counts in this period.
            if (isInit)
                strSql.AppendFormat(" where T1.FYEAR= @YEAR and T1.FPERIOD = @PERIOD and ((T5.FBILLFINDATE>=T2.FBILLFINDATE and T5.FBILLFINDATE<@startDate) or (T5.FBILLFINDATE<T2.FBILLFINDATE and T2.FBILLFINDATE<@startDate)) ");
            else
                strSql.AppendFormat(" where T1.FYEAR= @YEAR and T1.FPERIOD = @PERIOD and ((T5.FBILLFINDATE>=T2.FBILLFINDATE and T5.FBILLFINDATE>=@startDate and T5.FBILLFINDATE<@endDate) or (T5.FBILLFINDATE<T2.FBILLFINDATE and T2.FBILLFINDATE>=@startDate and T2.FBILLFINDATE<@endDate)) ");
            return strSql.ToString();
        }

        #endregion

        private void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            // With no sort string, rows are sorted by year-period and then material.
            string sortString = string.IsNullOrWhiteSpace(filter.FilterParameter.SortString) ? " FYEARPERIOD asc,FMATERIALID asc " : filter.FilterParameter.SortString;
            // KSQL_SEQ comes from the base class and is filled with the sort order to produce the
            // row sequence column the report framework uses.
            string strSeq = string.Format(KSQL_SEQ, sortString);
            StringBuilder strSql = new StringBuilder();
            FlexParameters flexParam = new FlexParameters("", 1);
            // Fills the FAUXPROP text column of the work table from FAUXPROPID before the select
            // below reads it.
            CommonFunction.GetAuxPropShowValueUseCache(Context, flexParam, tempTableName, "FAUXPROPID", "FAUXPROP");
            FlexParameters flexParamLoc = new FlexParameters("", 2);
            // Fills FSTOCKLOC from FSTOCKLOCID in the same way.
            CommonFunction.GetFlexShowName(Context, flexParamLoc, tempTableName, "FSTOCKLOCID", "FSTOCKLOC");

            // Creates the report table through select-into over a derived table. The outer where
            // clause therefore sees the output column names.
            strSql.AppendFormat(" select T.*,{0} into {1} from ( ", strSeq, tableName);
            // Builds a sortable year.period key by left-padding single-digit periods with 0, so
            // period 3 becomes ".03" and sorts before ".10".
            strSql.AppendFormat(" select TOCHAR(T0.FYEAR)||'.'||(case when len(T0.FPERIOD)=1 then '0'||TOCHAR(T0.FPERIOD) else TOCHAR(T0.FPERIOD) end) FYEARPERIOD,");
            strSql.AppendFormat("  isnull(T8.FCAPTION,N' ') FBUSINESSTYPE,T0.FSUPPLIERID,T0.FSUPPLIERNUMBER,isnull(T2.FNAME,N' ') FSUPPLIERNAME,T0.FMATERTYPEID,isnull(T9.FNAME,N' ') FMATERTYPE,");
            strSql.AppendFormat("  T0.FOWNERID,isnull(T6.FNAME,N' ') FOWNER,T0.FMATERIALID,T0.FMATERIALNUMBER,isnull(T1.FNAME,N' ') FMATERIALNAME,isnull(T13.FNAME,N' ') FMATERIALGROUP,");
            strSql.AppendFormat("  isnull(T1.FSPECIFICATION,N' ') FSPECIFICATION,T0.FSTOCKID,isnull(T10.FNAME,N' ') FSTOCK,T0.FSTOCKLOC,isnull(T3.FNAME,N' ') FSTOCKSTATUS,T0.FLOTID,isnull(T11.FNUMBER,N' ') FLOT,");
            strSql.AppendFormat("  T0.FMTONO,T0.FBOMID,isnull(T12.FNUMBER,N' ') FBOMVERSION,T0.FAUXPROPID,T0.FAUXPROP,T0.FBASEUNITID,isnull(T5.FNAME,N' ') FBASEUNIT,T0.FINITUNHOOKQTY, ");
            // Unit price = amount ÷ quantity, rounded to priceDigit; for example, 1000 ÷ 8 gives
            // 125.000000 with 6 digits. A zero quantity gives price 0 instead of dividing by zero.
            strSql.AppendFormat("  case T0.FINITUNHOOKQTY when 0 then 0 else round(T0.FINITUNHOOKAMOUNT/T0.FINITUNHOOKQTY,{0}) end FINITUNHOOKPRICE,T0.FINITUNHOOKAMOUNT,", priceDigit);
            strSql.AppendFormat("  T0.FINQTY,case T0.FINQTY when 0 then 0 else round(T0.FINAMOUNT/T0.FINQTY,{0}) end FINPRICE,T0.FINAMOUNT,T0.FCURRENTHOOKQTY, ", priceDigit);
            strSql.AppendFormat("  case T0.FCURRENTHOOKQTY when 0 then 0 else round(T0.FCURRENTHOOKAMOUNT/T0.FCURRENTHOOKQTY,{0}) end FCURRENTHOOKPRICE,T0.FCURRENTHOOKAMOUNT,", priceDigit);
            strSql.AppendFormat("  T0.FENDUNHOOKQTY,case T0.FENDUNHOOKQTY when 0 then 0 else round(T0.FENDUNHOOKAMOUNT/T0.FENDUNHOOKQTY,{0}) end FENDUNHOOKPRICE,T0.FENDUNHOOKAMOUNT ", priceDigit);
            strSql.AppendFormat(" from {0} T0 ", tempTableName);
            // Name lookups are left joins on the user's locale, so a missing translation shows a
            // single space instead of dropping the row.
            strSql.AppendFormat(" left join {0} T1 on T0.FMATERIALID = T1.FMATERIALID and T1.FLOCALEID = {1} ", "t_bd_Material_l", Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T2 on T0.FSUPPLIERID = T2.FSUPPLIERID and T2.FLOCALEID = {1} ", "T_BD_SUPPLIER_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T3 on T0.FSTOCKSTATUSID = T3.FSTOCKSTATUSID and T3.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T5 on T0.FBASEUNITID = T5.FUNITID and T5.FLOCALEID = {1} ", "T_BD_UNIT_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T6 on T0.FOWNERID = T6.FORGID and T6.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", Context.UserLocale.LCID);
            // The business-type code is matched against the items of the enum with the fixed id,
            // and T8 then supplies the localized caption.
            strSql.AppendFormat(" left join {0} T7 on (T0.FBUSINESSTYPE = T7.FVALUE and T7.FID = '{1}') ", "T_META_FORMENUMITEM", bussinessId);//业务类型：从枚举取多语言字段
            strSql.AppendFormat(" left join {0} T8 on T7.FENUMID = T8.FENUMID and T8.FLOCALEID =  {1} ", "T_META_FORMENUMITEM_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T9 on T0.FMATERTYPEID = T9.FCATEGORYID and T9.FLOCALEID =  {1} ", "T_BD_MATERIALCATEGORY_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T10 on T0.FSTOCKID = T10.FSTOCKID and T10.FLOCALEID =  {1} ", "t_BD_Stock_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T11 on T0.FLOTID = T11.FLOTID  ", "T_BD_LOTMASTER");
            strSql.AppendFormat(" left join {0} T12 on T0.FBOMID = T12.FID ", "t_eng_bom");
            strSql.AppendFormat(" left join {0} T4  on T0.FMATERIALID = T4.FMATERIALID ", "t_bd_Material");
            strSql.AppendFormat(" left join {0} T13 ON T4.FMATERIALGROUP=T13.FID AND T13.FLOCALEID= {1} ", "T_BD_MATERIALGROUP_L", Context.UserLocale.LCID);
            // Only the total rows from SummaryData are shown; detail rows stay in the work table.
            strSql.AppendFormat(" where T0.FBILLENTRYID = 0 ");
            if (ChxNoCompleteHook)
            {
                // With ChxNoCompleteHook set, groups whose closing unhooked quantity is 0 are
                // hidden.
                strSql.AppendFormat(" and T0.FENDUNHOOKQTY<>0 ");
            }
            strSql.AppendFormat(" ) T where 1= 1 ");
            if (!String.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                // The framework's filter string is applied to the outer query, so it must use the
                // output column names such as FMATERIALNAME or FYEARPERIOD.
                strSql.AppendFormat(" and {0} ", filter.FilterParameter.FilterString);
            }

            FINDBUtils.ExecuteWithTime(Context, strSql.ToString());
        }

        private string GetAdjustSql(long acctSysId, long acctOrgId, long acctPolicyId, string endDate)
        {
            var strSql = new StringBuilder();
            // Sums adjustment amounts per stock entry, bill type, invoice number and invoice line.
            // The callers join on these four keys, so each invoice line gets one total.
            strSql.AppendFormat("  select T2.FSRCENTRYID,T2.FSRCBILLTYPEID,T2.FINVOICEBILLNO,T2.FINVOICESEQ ,sum(T2.FADJUSTMENTAMOUNT)FADJUSTMENTAMOUNT ");
            strSql.AppendFormat("   from {0} ST ", "T_HS_AdjustmentBill");
            strSql.AppendFormat("   inner join {0} T2 on ST.FID=T2.FID ", "T_HS_AdjustmentBillEntry");
            // Only completed adjustment bills of the same accounting system, org and policy are
            // included, and only lines that point at both a stock entry and an invoice. The fourth
            // argument is spliced in as a where-clause fragment and filters by ST, which here is
            // the adjustment bill.
            strSql.AppendFormat("   where ST.FDOCUMENTSTATUS='C' and ST.FACCTGSYSTEMID = {0} and ST.FACCTORGID = {1} and ST.FACCTPOLICYID = {2} {3} and T2.FSRCENTRYID <>0 and T2.FINVOICEBILLNO<>' ' ", acctSysId, acctOrgId, acctPolicyId, endDate);
            strSql.AppendFormat("   group by T2.FSRCENTRYID,T2.FSRCBILLTYPEID,T2.FINVOICEBILLNO,T2.FINVOICESEQ ");
            return strSql.ToString();
        }
    }
}
