/*
 * Produces the inventory-costing detail of miscellaneous issues and receipts by staging costing
 * sequence rows in a session temp table and then copying them, with display names joined in, into
 * the report table. BuilderReportSqlAndTempTable drives the flow: BuildTempTable inserts once from
 * T_STK_MISDELIVERY and once from T_STK_MISCELLANEOUS, each statement assembled from
 * BuildInsertTemp, BuilSelect, BuilFromSql and GetOthersInOutFilter. When expenses are shown with
 * no expense filter, a second pass adds subtotal rows and CleanExpQtyPrice zeroes quantities on
 * the per-expense rows. The fields chxExpense, hasExpense and groupField are set during the build
 * and read later by GetSummaryColumnInfo, TransferToRptTempTable and GetReportHeaders, so the
 * build must run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Resource;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 存货核算报表服务插件
    /// </summary>
    [Description("存货核算报表--杂项出入库明细表服务插件")]
    public class OtherInOutStockService : AbstratCostReport
    {
        /// <summary>
        /// Localized subtotal label; BuilSelect writes it into FEXPENSENAME of the subtotal rows it
        /// emits on the isSum pass.
        /// </summary>
        string strSum = ResManager.LoadKDString("小计", "003203000001738", SubSystemType.HS);

        // 是否查询费用.
        private bool chxExpense;

        // 是否有费用查询条件.
        private bool hasExpense;
        /// <summary>
        /// Parameter list for the insert being built; BuildTempTable creates it anew and clears it
        /// between the two bill tables, and GetOthersInOutFilter appends to it while writing the
        /// matching @-placeholders into the WHERE text.
        /// </summary>
        List<SqlParam> custParam;

        //分组排序字段
        private string groupField;

        /// <summary>
        /// Sets up grouping and display substitutions once, before any query is run.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Group summary makes the framework add subtotal rows, whose sums GetSummaryColumnInfo
            // and GetSummaryColumsSQL define.
            ReportProperty.IsGroupSummary = true;

            //仓库、物料、物料分组
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNAME");
            // The key is FMATERID, not FMATERIALID, because the report table renames the material
            // id to FMATERID in the second-stage select.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERID", "FMaterialNO");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMaterialGroupid",
                "FMaterialGroupName");
        }

        /// <summary>
        /// Names the same two costing tables that BuilFromSql later reads through GetTable: the
        /// in/out sequence table and the expense table.
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            return new List<Tuple<string, bool?>>() { new Tuple<string, bool?>("T_HS_Expenses", null), new Tuple<string, bool?>("T_HS_OutInStockSeq", null) };
        }

        /// <summary>
        /// Fills the report table named tableName. Steps run in a fixed order: expense flags, base
        /// build, staging table, one or two insert passes, optional quantity cleanup, copy to the
        /// report table, then drop of the staging table.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Either expense bound being set counts as an expense filter. The flag is only set
            // here and only cleared in GetSummaryColumnInfo, and it decides both whether the
            // subtotal pass runs and which FISTOTAL rows the summary uses.
            if (filter.FilterParameter.CustomFilter["EXPENID"] != null || filter.FilterParameter.CustomFilter["ENDEXPENID"] != null) {
                hasExpense = true;
            }

            this.ReportProperty.IsGroupSummary = true;
            // The base build runs before the staging work; the staging steps below only use the
            // filter and the fields set in this class.
            base.BuilderReportSqlAndTempTable(filter, tableName);

            // The staging table is a session template table, created and dropped inside this
            // scope.
            using (new SessionScope())
            {
                DynamicObject custFilter = filter.FilterParameter.CustomFilter;
                // Must be read before BuildTempTable, because BuildInsertTemp, BuilSelect and
                // BuilFromSql all add or drop expense columns and joins according to it.
                chxExpense = Convert.ToBoolean(custFilter["CHXEXPENSE"]);//费用

                //1、创建临时表
                string tempTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_OTHERINOUTSTOCK", CreateTempTable());
                // Indexes the material id of the staging table; the helper skips creation when an
                // index of that name already exists.
                CreateIndexForTempTable("IDX_TM_HS_OTHERINOUT_MATID", tempTableName, "FMATERIALID");
                //2、构建临时表数据
                BuildTempTable(tempTableName, filter);

                // 按费用查询
                if (chxExpense && !hasExpense)
                {
                    // Subtotal pass: isSum leaves out the expense join, takes the amount from the
                    // sequence row and marks rows FISTOTAL = 1. An entry with two expense items
                    // thus yields two detail rows carrying each expense amount and one subtotal
                    // row carrying the whole amount and the quantities.
                    BuildTempTable(tempTableName, filter, true);
                    // 清空数量字段数据(有费用数据的行除合计行数量都赋为0)
                    CleanExpQtyPrice(tempTableName);
                }

                //3、插入到报表临时表
                TransferToRptTempTable(tableName, tempTableName, filter);
                // Dropped only after TransferToRptTempTable has copied every row into the report
                // table.
                DBUtils.DropSessionTemplateTable(this.Context, tempTableName);
            }
        }

        /// <summary>
        /// Turns the filter into base Year/Period and EndYear/EndPeriod. RadioGroup 0 copies the
        /// chosen periods, and RadioGroup 1 maps the chosen dates to periods; any other value
        /// leaves the base values untouched.
        /// </summary>
        public override void SetYearPeriod(DynamicObject filterObj)
        {
            // Read from the filter but not passed on; the date branch looks periods up through the
            // AcctPolicyId property instead.
            long acctPolicyID = Convert.ToInt64(filterObj["ACCTPOLICYID_Id"]);
            //查询方式:0-按期间查询；
            int radioSelect = Convert.ToInt32(filterObj["RadioGroup"]);
            if (0 == radioSelect)
            {
                // Start period is taken as entered; the end is copied only when the base class
                // supplies the field names through EndYearName and EndPeriodName.
                base.Year = Convert.ToInt32(filterObj["Year"]);
                base.Period = Convert.ToInt32(filterObj["Period"]);
                if (!string.IsNullOrWhiteSpace(this.EndYearName))
                {
                    // GetValue falls back to 0 when the field cannot be read.
                    base.EndYear = BillExtension.GetValue<int>(filterObj, this.EndYearName, 0);
                }
                if (!string.IsNullOrWhiteSpace(this.EndPeriodName))
                {
                    base.EndPeriod = BillExtension.GetValue<int>(filterObj, this.EndPeriodName, 0);
                }
            }
            else if (1 == radioSelect)
            {
                //按日期查询作调整，日期查询时单据的会计年、会计期间，实际为单据日期对应着会计政策所在币别的期间
                DateTime startDate = default(DateTime);
                DateTime endDate = default(DateTime);
                // An empty start date leaves the base start year and period as they were; only a
                // filled date is converted.
                if (!string.IsNullOrEmpty(Convert.ToString(filterObj["StareDate"])))
                {
                    startDate = Convert.ToDateTime(filterObj["StareDate"].ToString());
                    // The period is the one in which the date falls under the accounting policy,
                    // so a document's year and period follow its date rather than its own fields.
                    JSONObject yearPeriodInfo = CommonFunction.GetYearPeriodInfoByPolicy(this.Context, this.AcctPolicyId, startDate);
                    base.Year = yearPeriodInfo.GetInt("FYear");
                    base.Period = yearPeriodInfo.GetInt("FPeriod");
                }
                if (!string.IsNullOrEmpty(Convert.ToString(filterObj["EndDate"])))
                {
                    endDate = Convert.ToDateTime(filterObj["EndDate"].ToString());
                    // The end date is mapped the same way and sets only the end year and period.
                    JSONObject yearPeriodInfo = CommonFunction.GetYearPeriodInfoByPolicy(this.Context, this.AcctPolicyId, endDate);
                    base.EndYear = yearPeriodInfo.GetInt("FYear");
                    base.EndPeriod = yearPeriodInfo.GetInt("FPeriod");
                }
            }
        }


        /// <summary>
        /// Adds an index to a session table. The guard in the SQL makes a second call with the same
        /// index name a no-op instead of an error; all three names are formatted straight into the
        /// text, so they must be valid identifiers.
        /// </summary>
        protected void CreateIndexForTempTable(string idxName, string tableName, string fieldName)
        {
            string sql = string.Format(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}')
                                  CREATE INDEX {0} ON {1} ({2})", idxName, tableName, fieldName);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, sql);
        }

        /// <summary>
        /// 构建报表抬头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are built only when a filter with a non-zero accounting system id is present;
            // otherwise the method returns null and the decimal control list is not set.
            if (filter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject FilterObj = filter.FilterParameter.CustomFilter;
                long acctsystemid = Convert.ToInt64(FilterObj["ACCTGSYSTEMID_Id"]);
                long acctorgid = Convert.ToInt64(FilterObj["ACCTGORGID_Id"]);
                long acctpolicyid = Convert.ToInt64(FilterObj["ACCTPOLICYID_Id"]);
                ReportTitles title = new ReportTitles();
                // The system, org and policy titles show the Name of the referenced objects held
                // in the filter.
                title.AddTitle("FAcctSysName", ((DynamicObject)FilterObj["ACCTGSYSTEMID"])["Name"].ToString());
                title.AddTitle("FAcctOrgName", ((DynamicObject)FilterObj["ACCTGORGID"])["Name"].ToString());
                title.AddTitle("FACCTPOLICYNAME", ((DynamicObject)FilterObj["ACCTPOLICYID"])["Name"].ToString());

                // The currency title is the localized name of the policy's currency in the user's
                // locale; ExecuteScalar yields the value of the first row, if any.
                var currencyId = CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, acctpolicyid);
                string currencySql = string.Format("select FName from {2} currencyL where currencyL.FLOCALEID = {1} and FCURRENCYID = {0}",
                    currencyId, Context.UserLocale.LCID, "T_BD_CURRENCY_L");
                title.AddTitle("FCURRENCYID", DBUtils.ExecuteScalar<string>(Context, currencySql, "", null));

                int RadioGroup = Convert.ToInt32(FilterObj["RadioGroup"]);
                // Period mode prints start year/period and end year/period through a localized
                // pattern, taking the raw filter values.
                if (RadioGroup == (int)PeriodType.Period)
                {
                    var stareyear = Convert.ToInt32(FilterObj["Year"]);
                    var stareperiod = Convert.ToInt32(FilterObj["Period"]);
                    var endyear = Convert.ToInt32(FilterObj["ENDYEAR"]);
                    var endperiod = Convert.ToInt32(FilterObj["EndPeriod"]);
                    title.AddTitle("FHeadPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期-{2}年第{3}期", "003203000001321", SubSystemType.HS), stareyear, stareperiod,
                        endyear, endperiod));
                }
                else if (RadioGroup == (int)PeriodType.Date)
                {
                    // In date mode an empty bound stays default(DateTime) and is printed as that
                    // value.
                    DateTime startdate = default(DateTime);
                    DateTime enddate = default(DateTime);
                    if (!string.IsNullOrEmpty(Convert.ToString(FilterObj["StareDate"])))
                    {
                        startdate = Convert.ToDateTime(FilterObj["StareDate"].ToString());
                    }
                    if (!string.IsNullOrEmpty(Convert.ToString(FilterObj["EndDate"])))
                    {
                        enddate = Convert.ToDateTime(FilterObj["EndDate"].ToString());
                    }
                    title.AddTitle("FHeadPeriod", string.Format("{0}--{1}", startdate.ToShortDateString(), enddate.ToShortDateString()));
                }

                // Each entry ties a numeric column to the column that holds its number of
                // decimals; the digit columns FBaseunitGITS, FQTYDIGITS, FSecStockGITS,
                // FsunitGITS, FPRICEDIGITS and FDIGITS are produced by the second-stage
                // BuilSelect.
                List<DecimalControlField> list = new List<DecimalControlField>();
                DecimalControlField dicontrolfield = new DecimalControlField();

                // Both the document quantity FQTY and the costing quantity FHbaseqty are shown at
                // the precision of the base unit.
                dicontrolfield.ByDecimalControlFieldName = "FQTY";
                dicontrolfield.DecimalControlFieldName = "FBaseunitGITS";
                list.Add(dicontrolfield);

                dicontrolfield = new DecimalControlField();
                dicontrolfield.ByDecimalControlFieldName = "FHbaseqty";
                dicontrolfield.DecimalControlFieldName = "FBaseunitGITS";
                list.Add(dicontrolfield);

                dicontrolfield = new DecimalControlField();
                // Stock quantity uses the precision of the stock unit, which the report joins as
                // unit on FSECUNITID.
                dicontrolfield.ByDecimalControlFieldName = "FStockQty";
                dicontrolfield.DecimalControlFieldName = "FQTYDIGITS";
                list.Add(dicontrolfield);

                dicontrolfield = new DecimalControlField();
                dicontrolfield.ByDecimalControlFieldName = "FSecStockQty";
                dicontrolfield.DecimalControlFieldName = "FSecStockGITS";
                list.Add(dicontrolfield);

                dicontrolfield = new DecimalControlField();
                dicontrolfield.ByDecimalControlFieldName = "FSNQTY";
                dicontrolfield.DecimalControlFieldName = "FsunitGITS";
                list.Add(dicontrolfield);

                dicontrolfield = new DecimalControlField();
                // All four price columns share the user price precision that BuilSelect writes
                // into FPRICEDIGITS.
                dicontrolfield.ByDecimalControlFieldName = "FPRICE";
                dicontrolfield.DecimalControlFieldName = "FPRICEDIGITS";
                list.Add(dicontrolfield);

                dicontrolfield = new DecimalControlField();
                dicontrolfield.ByDecimalControlFieldName = "FStockPrice";
                dicontrolfield.DecimalControlFieldName = "FPRICEDIGITS";
                list.Add(dicontrolfield);

                dicontrolfield = new DecimalControlField();
                dicontrolfield.ByDecimalControlFieldName = "FSecStockPrice";
                dicontrolfield.DecimalControlFieldName = "FPRICEDIGITS";
                list.Add(dicontrolfield);

                dicontrolfield = new DecimalControlField();
                dicontrolfield.ByDecimalControlFieldName = "FSNUNITPrice";
                dicontrolfield.DecimalControlFieldName = "FPRICEDIGITS";
                list.Add(dicontrolfield);

                dicontrolfield = new DecimalControlField();
                // The amount uses FDIGITS, a constant supplied by TransferToRptTempTable.
                dicontrolfield.ByDecimalControlFieldName = "FAMOUNT";
                dicontrolfield.DecimalControlFieldName = "FDIGITS";
                list.Add(dicontrolfield);

                // Replaces the whole list each time titles are built.
                this.ReportProperty.DecimalControlFieldList = list;

                return title;
            }
            return null;
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <returns></returns>
        private string CreateTempTable()
        {
            // Returns only the parenthesized column list; DBUtils.CreateSessionTemplateTable
            // supplies the table itself. Character columns default to a single space, which later
            // code tests for, for example FBizType and FEXPENSEID compared against ' '.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"   (");
            sb.AppendLine(@"  FDate            datetime       ,");//单据日期
            sb.AppendLine(@"  FID              int             DEFAULT(0),");//单据ID
            // Blank for miscellaneous receipts; TransferToRptTempTable uses a blank value to
            // resolve FCustID as a supplier instead of a customer.
            sb.AppendLine(@"  FBizType         char(1)         DEFAULT(' '), ");
            sb.AppendLine(@"  FOWNERTYPEID     nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FOWNER           nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FBILLNO          nvarchar(255)    DEFAULT(' '),");
            sb.AppendLine(@"  FBILLTYPEID      varchar(36)      DEFAULT(' '),");
            sb.AppendLine(@"  FStockOrgID      int             DEFAULT(0),");
            sb.AppendLine(@"  FSTOCKID         int             DEFAULT(0),");
            sb.AppendLine(@"  FSTOCKLOCID      int             DEFAULT(0),");
            sb.AppendLine(@"  FCustID          int             DEFAULT(0),");
            sb.AppendLine(@"  FStockDirect     nvarchar(20)    DEFAULT(' '),");
            sb.AppendLine(@"  FMATERIALID      int             DEFAULT(0), ");
            sb.AppendLine(@"  FMaterialNO      nvarchar(255)   DEFAULT(' '), ");
            sb.AppendLine(@"  FMaterialName    nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FMODEL           nvarchar(510)   DEFAULT(' '), ");
            sb.AppendLine(@"  FPickOrgId       int             DEFAULT(0),");
            sb.AppendLine(@"  FMaterialGroupid int             DEFAULT(0),");
            sb.AppendLine(@"  FDEPTID          int             DEFAULT(0),");
            // Holds the costing sequence flag; the second-stage select shows '0' as issue and
            // every other value as receipt.
            sb.AppendLine(@"  FINOUTINDEX      char(1)         DEFAULT(' '),");
            sb.AppendLine(@"  FCategoryID      nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FUNITID          nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FHbaseqty        decimal(28,10)  DEFAULT(0),");
            sb.AppendLine(@"  FPRICE           decimal(28,10)  DEFAULT(0), ");
            sb.AppendLine(@"  FAMOUNT          decimal(28,10)  DEFAULT(0), ");
            sb.AppendLine(@"  FACCTGRANGENO    nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FACCTGRANGENAME  nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FMTONO           nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FLOT             int             DEFAULT(0), ");
            sb.AppendLine(@"  FBOMID           int             DEFAULT(0),");
            sb.AppendLine(@"  FAUXPROPID       int             DEFAULT(0),");
            sb.AppendLine(@"  FPRSrcBillNo     nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FPRSrcBillTypeId nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FGiveAway        char(1)         DEFAULT(' '), ");
            sb.AppendLine(@"  FNOTE            nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FBaseUNITID      nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FBaseCurrId      int             DEFAULT(0),");
            sb.AppendLine(@"  FSTOCKSTATUSID   int             DEFAULT(0),");
            sb.AppendLine(@"  FStockerGroupId  int             DEFAULT(0),");
            sb.AppendLine(@"  FQTY             decimal(28,10)  DEFAULT(0),");
            sb.AppendLine(@"  FBASEQTY         decimal(28,10)  DEFAULT(0),");
            sb.AppendLine(@"  FSNUNIT          nvarchar(255)   DEFAULT(' '), ");
            sb.AppendLine(@"  FSNQTY           decimal(28,10)  DEFAULT(0),");
            sb.AppendLine(@"  FExpiryDate      datetime        ,");
            sb.AppendLine(@"  FEXTAUXUNIT      nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FEXTAUXUNITQTY   decimal(28,10)  DEFAULT(0),");
            sb.AppendLine(@"  FSECQTY          decimal(28,10)  DEFAULT(0),");
            sb.AppendLine(@"  FJOINQTY         decimal(28,10)  DEFAULT(0),");
            sb.AppendLine(@"  FJOINBASEQTY     decimal(28,10)  DEFAULT(0),");
            sb.AppendLine(@"  FSECUNITID       int             DEFAULT(0),");
            sb.AppendLine(@"  FKEEPERID        nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FKEEPERTYPEID    nvarchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FMODIFIERID      int             DEFAULT(0),");
            sb.AppendLine(@"  FMODIFYDATE      datetime        ,");
            sb.AppendLine(@"  FCREATORID       int             DEFAULT(0),");
            sb.AppendLine(@"  FCREATEDATE      datetime        ,");
            sb.AppendLine(@"  FAPPROVERID      int             DEFAULT(0) ,");
            sb.AppendLine(@"  FAPPROVEDATE     datetime        ,");
            sb.AppendLine(@"  FSTOCKERID       int             DEFAULT(0),");
            sb.AppendLine(@"  FPICKERID        int             DEFAULT(0),");
            // Stays blank on subtotal rows; CleanExpQtyPrice relies on that to zero quantities
            // only on per-expense rows.
            sb.AppendLine(@"  FEXPENSEID       varchar(255)   DEFAULT(' '),");
            sb.AppendLine(@"  FEXPENSENAME     nvarchar(255)   DEFAULT(' '),");
            // 0 for detail rows and 1 for subtotal rows of the expense mode; GetSummaryColumnInfo
            // sums only one of the two kinds.
            sb.AppendLine(@"  FISTOTAL         int             DEFAULT(0) , ");
            // Not listed in BuildInsertTemp; TransferToRptTempTable fills it from FAUXPROPID
            // before copying.
            sb.AppendLine(@"  FAUXPROPIDNAME     nvarchar(2000)   DEFAULT(' '),");
            // Also not inserted, so it stays blank here; the voucher number is written into the
            // report table by UpdateVoucherVchGroupNo.
            sb.AppendLine(@"  FVOUCHERBILLNO NVARCHAR(255)        DEFAULT(' ')");
            sb.AppendLine(@" )");
            return sb.ToString();
        }
        /// <summary>
        /// Runs one insert per bill table into the staging table; isSum selects the subtotal
        /// variant of the select and joins. Placeholders carry suffix 2 for the issue table and 1
        /// for the receipt table.
        /// </summary>
        private void BuildTempTable(string tempTableName, IRptParams filter, bool isSum = false)
        {
            //用于处理带入参数会有问题（没有重新实例化对象），会有重复参数
            custParam = new List<SqlParam>();
            // Each statement is insert column list, select list and FROM/WHERE text, in that
            // order, and the three parts must agree column for column.
            StringBuilder strTemp = new StringBuilder();
            strTemp.Append(BuildInsertTemp(tempTableName));
            strTemp.Append(BuilSelect("T_STK_MISDELIVERY", isSum));
            strTemp.Append(BuilFromSql("T_STK_MISDELIVERY", filter, custParam, "STK_MisDelivery", isSum));
            DBUtils.Execute(base.Context, strTemp.ToString(),custParam);

            // Cleared so the second statement does not carry the first statement's parameters.
            custParam.Clear();
            strTemp.Clear();
            strTemp.Append(BuildInsertTemp(tempTableName));
            strTemp.Append(BuilSelect("T_STK_MISCELLANEOUS", isSum));
            strTemp.Append(BuilFromSql("T_STK_MISCELLANEOUS", filter, custParam, "STK_MISCELLANEOUS", isSum));
            DBUtils.Execute(base.Context,strTemp.ToString(),custParam);
            // Runs after both inserts; the helper is given FSTOCKLOCID as source and FKEEPERTYPEID
            // as target, and the second-stage select reads FKEEPERTYPEID back as the stock
            // location.
            FlexParameters flexParams = new FlexParameters("", 2);
            CommonFunction.GetFlexShowName(this.Context, flexParams, tempTableName, "FSTOCKLOCID", "FKEEPERTYPEID");
        }
        /// <summary>
        /// Builds the FROM and WHERE text for one bill table. The header table and its ENTRY table
        /// are joined on FID, and the ENTRY_R table is reached by the same name plus a suffix, so
        /// OtherTypeID must be a bill header table with those siblings.
        /// </summary>
        private string BuilFromSql(string OtherTypeID, IRptParams filter, List<SqlParam> custParam, string billFromId, bool isSum = false)
        {

            StringBuilder strFromSql = new StringBuilder();
            strFromSql.AppendFormat("  from  {0} t1 inner join {0}ENTRY t2 ", OtherTypeID);
            strFromSql.AppendFormat("  on t1.FID=t2.FID ");
            
            strFromSql.AppendFormat("  inner join (  ");
            strFromSql.AppendFormat("  select FEntryId,FDEPTID, FINOUTINDEX,FQTY,FACCTGPRICE ,FACCTGAMOUNT ,FGiveAway,FBILLTYPEID,FBILLENTRYID,FACCTGID ,FACCTGDIMEENTRYID,FTRANSFERDIRECT,FBILLFROMID ");
            strFromSql.AppendFormat("  from {0} a ", GetTable(HSConst.T_HS_OutInStockSeq));
            // The inner join keeps only entries that have a costing sequence row for this bill
            // form; entries that costing has not processed do not appear.
            strFromSql.AppendFormat("  ) seq  on t2.FENTRYID =seq.FBILLENTRYID and seq.FBILLFROMID = '{0}' ", billFromId);
            
            // These inner joins tie each sequence row to its accounting range, which the WHERE
            // clause limits to the chosen system, org and policy.
            strFromSql.AppendFormat("  inner join   T_HS_STOCKDIMENSION  stockDim on  seq.FACCTGDIMEENTRYID =stockDim.FEntryId ");
            strFromSql.AppendFormat("  inner join T_HS_ACCTGRANGE acctgRange on acctgRange.FACCTGRANGEID = stockDim.FAcctgRangeId  ");
            strFromSql.AppendFormat("  left join T_HS_ACCTGRANGE_L acctgRangeL on acctgRangeL.FACCTGRANGEID = stockDim.FAcctgRangeId and acctgRangeL.FLOCALEID = {0} ", Context.UserLocale.LCID);

            strFromSql.AppendFormat("  inner join T_BD_MATERIAL material on material.fmaterialID = t2.fmaterialID ");
            strFromSql.AppendFormat("  inner join T_BD_MaterialBase materialBase on materialBase.FMaterialID = material.FMaterialID");
            strFromSql.AppendFormat("  inner join t_BD_MaterialStock matStock on matStock.FMaterialID = material.FMaterialID");
            strFromSql.AppendFormat("  inner join T_BD_MATERIALCATEGORY gory on materialBase.FCATEGORYID = gory.FCATEGORYID");
            // Left join, so entries without a source record still appear with an empty source
            // bill.
            strFromSql.AppendFormat("  left join {0}ENTRY_R srt1 on  srt1.FENTRYID=t2.FENTRYID ", OtherTypeID);
            strFromSql.AppendFormat("  left join T_BD_MATERIALCATEGORY_L gory_L on gory.FCATEGORYID = gory_L.FCATEGORYID and gory_L.FLOCALEID = {0}", Context.UserLocale.LCID);
            strFromSql.AppendFormat("  left join T_BD_MATERIAL_L materialL on  materialL.FMaterialID =Material.FMATERIALID  and MaterialL.FLOCALEID ={0}", Context.UserLocale.LCID);
            strFromSql.AppendFormat("  left join T_ORG_ORGANIZATIONS_L OwnerOrgsL on OwnerOrgsL.FORGID = t1.FOWNERID  and OwnerOrgsL.FLOCALEID = {0}", Context.UserLocale.LCID);

            // 按费用查询
            if (chxExpense && !isSum)
            {
                // Inner joins: on the detail pass each sequence row is repeated once per expense
                // record, and rows with no expense record drop out; the subtotal pass skips these
                // joins and keeps one row per sequence row.
                strFromSql.AppendFormat(" inner join {0} t4 on seq.FEntryId=t4.FSeqEntryId  ", this.GetTable(HSConst.T_HS_Expenses));
                strFromSql.AppendFormat(" inner join {0} exp on t4.FExpensesItemId = exp.FEXPID   ", HSConst.T_BD_EXPENSE);
                strFromSql.AppendFormat(" left join {0} exp_L on t4.FExpensesItemId = exp_L.FEXPID and exp_L.FLOCALEID={1} ", HSConst.T_BD_EXPENSE_L, Context.UserLocale.LCID);
            }

            #region 添加仓库
            // Stock is joined only when a stock bound is set, because only then does
            // GetOthersInOutFilter refer to Stock.FNUMBER.
            if (filter.FilterParameter.CustomFilter["FSTARTSTOCKNUMBER"] != null ||
                    filter.FilterParameter.CustomFilter["FENDSTOCKNUMBER"] != null)
            {
                strFromSql.AppendFormat(" left join {0} Stock  on  t2.FSTOCKID=Stock.FSTOCKID", HSConst.T_BD_STOCK);
            }
            #endregion

            strFromSql.AppendFormat("  where  ");
            // The suffix keeps placeholder names of the two inserts apart: 1 for the receipt
            // table, 2 for any other table.
            if (OtherTypeID == "T_STK_MISCELLANEOUS")
            {
                strFromSql.AppendFormat(GetOthersInOutFilter(filter, "1", custParam, isSum));

            }
            else
            {
                strFromSql.AppendFormat(GetOthersInOutFilter(filter, "2", custParam, isSum));
            }
            return strFromSql.ToString();
        }

        /// <summary>
        /// Writes the insert head for the staging table. The column order must match
        /// BuilSelect(string, bool) item by item, including the three expense columns that both add
        /// exactly when chxExpense is true.
        /// </summary>
        private string BuildInsertTemp(string tempTableName)
        {
            StringBuilder strTemp2 = new StringBuilder();
            strTemp2.AppendFormat("  insert /*+append*/  into {0}  ", tempTableName);
            strTemp2.AppendFormat("( FDATE , ");
            strTemp2.AppendFormat(" FID , ");
            strTemp2.AppendFormat(" FOWNERTYPEID,");
            strTemp2.AppendFormat(" FOWNER , ");
            strTemp2.AppendFormat(" FBILLNO ,");
            strTemp2.AppendFormat(" FBILLTYPEID ,");
            strTemp2.AppendFormat(" FStockOrgID ,");
            strTemp2.AppendFormat(" FSTOCKID,");
            strTemp2.AppendFormat(" FSTOCKLOCID ,");
            strTemp2.AppendFormat(" FStockDirect  ,");
            strTemp2.AppendFormat(" FMATERIALID ,");
            strTemp2.AppendFormat(" FMaterialNO ,");
            strTemp2.AppendFormat(" FMaterialName,");
            strTemp2.AppendFormat(" FMODEL ,");
            strTemp2.AppendFormat(" FMaterialGroupid, ");
            strTemp2.AppendFormat(" FDEPTID ,");
            strTemp2.AppendFormat(" FINOUTINDEX, ");
            strTemp2.AppendFormat(" FCategoryID,");
            strTemp2.AppendFormat(" FUNITID,");
            strTemp2.AppendFormat(" FPRICE ,");
            strTemp2.AppendFormat(" FAMOUNT ,");
            strTemp2.AppendFormat(" FACCTGRANGENO, ");
            strTemp2.AppendFormat(" FACCTGRANGENAME, ");
            strTemp2.AppendFormat(" FMTONO ,");
            strTemp2.AppendFormat(" FLOT ,");
            strTemp2.AppendFormat(" FBOMID, ");
            strTemp2.AppendFormat(" FAUXPROPID, ");
            strTemp2.AppendFormat(" FPRSrcBillNo, ");
            strTemp2.AppendFormat(" FPRSrcBillTypeId, ");
            strTemp2.AppendFormat(" FGiveAway ,");
            strTemp2.AppendFormat(" FNOTE ,");
            strTemp2.AppendFormat(" FBaseUNITID,  ");
            strTemp2.AppendFormat(" FBaseCurrId ,");
            strTemp2.AppendFormat(" FSTOCKSTATUSID, ");
            strTemp2.AppendFormat(" FStockerGroupId, ");
            strTemp2.AppendFormat(" FQTY  ,");
            strTemp2.AppendFormat(" FBASEQTY, ");
            strTemp2.AppendFormat(" FSNUNIT ,");
            strTemp2.AppendFormat(" FSNQTY ,");
            strTemp2.AppendFormat(" FExpiryDate, ");
            strTemp2.AppendFormat(" FEXTAUXUNIT ,");
            strTemp2.AppendFormat(" FEXTAUXUNITQTY, ");
            strTemp2.AppendFormat(" FSECQTY ,");
            strTemp2.AppendFormat(" FJOINQTY ,");
            strTemp2.AppendFormat(" FJOINBASEQTY, ");
            strTemp2.AppendFormat(" FSECUNITID,");
            strTemp2.AppendFormat(" FKEEPERID ,");
            strTemp2.AppendFormat(" FKEEPERTYPEID,");
            strTemp2.AppendFormat(" FMODIFIERID ,");
            strTemp2.AppendFormat(" FMODIFYDATE ,");
            strTemp2.AppendFormat(" FCREATORID ,");
            strTemp2.AppendFormat(" FCREATEDATE ,");
            strTemp2.AppendFormat(" FAPPROVERID ,");
            strTemp2.AppendFormat(" FAPPROVEDATE ,");
            strTemp2.AppendFormat(" FSTOCKERID ,");

            // Present on both passes of expense mode; BuilSelect supplies expense values on the
            // detail pass and the subtotal label on the isSum pass.
            if (chxExpense)
            {
                strTemp2.AppendFormat(" FEXPENSEID, FEXPENSENAME,");
                strTemp2.AppendFormat(" FISTOTAL,");
            }
            strTemp2.AppendFormat(" FHbaseqty,");
            strTemp2.AppendFormat(" FBizType,");
            strTemp2.AppendFormat(" FCustID ,");
            strTemp2.AppendFormat(" FPICKERID ,");
            strTemp2.AppendFormat(" FPickOrgId )");
            return strTemp2.ToString();
        }
        /// <summary>
        /// 统计列重写
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // 按费用查询
            if (chxExpense && !hasExpense)
            {
                // With subtotal rows present, summing only FISTOTAL = 1 counts each sequence row
                // once; summing detail rows as well would add the same amount twice.
                filter.SumFilter = " FISTOTAL = 1 ";
            }
            else
            {
                filter.SumFilter = " FISTOTAL = 0 ";
            }
            // Clears the flag set in BuilderReportSqlAndTempTable, so it must run after the build
            // for the same query.
            hasExpense = false;

            // Quantities and the amount are summed; prices are BLANK because a sum of unit prices
            // has no meaning, and GetSummaryColumsSQL recomputes them.
            return new List<SummaryField>()
                            { new SummaryField("FHBASEQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM), 
                              new SummaryField("FAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                              new SummaryField("FSNQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM), 
                              new SummaryField("FStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM) ,
                              new SummaryField("FPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.BLANK),
                              new SummaryField("FStockPrice", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.BLANK),
                              new SummaryField("FSNUNITPrice", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.BLANK),
                              new SummaryField("FSecStockPrice", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.BLANK),
                              new SummaryField("FSecStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)                     
                             };
        }

        /// <summary>
        /// Appends recomputed prices to the base summary SQL: each is total amount over total
        /// quantity, rounded to the user price precision, and 0 when the quantity total is 0. For
        /// amounts 100 and 50 on quantities 3 and 2, FPRICE is 150 / 5 = 30.
        /// </summary>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" ,case Sum(FHBASEQTY)    when 0 then 0 else Round(to_decimal(Sum(FAMOUNT),28,10)   /Sum(FHBASEQTY),{0})    end as FPRICE ", base.UserPriceDigit);
            strSql.AppendFormat(" ,case Sum(FStockQty) when 0 then 0 else Round(to_decimal(Sum(FAMOUNT),28,10)/Sum(FStockQty),{0}) end as FStockPrice ", base.UserPriceDigit);
            strSql.AppendFormat(" ,case Sum(FSNQTY)    when 0 then 0 else Round(to_decimal(Sum(FAMOUNT),28,10)   /Sum(FSNQTY),{0})    end as FSNUNITPrice ", base.UserPriceDigit);
            strSql.AppendFormat(" ,case Sum(FSecStockQty)     when 0 then 0 else Round(to_decimal(Sum(FAMOUNT),28,10)    /Sum(FSecStockQty),{0})     end as FSecStockPrice ", base.UserPriceDigit);
            return base.GetSummaryColumsSQL(summaryFields) + strSql.ToString();
        }
        /// <summary>
        /// Builds the select list of the staging insert for one bill table; isSum switches between
        /// per-expense rows and subtotal rows.
        /// </summary>
        private string BuilSelect(string OtherTypeID,bool  isSum=false)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" select ");
            strSql.AppendFormat(" t1.FDATE , ");
            strSql.AppendFormat(" t1.FID , ");
            // Owner type codes become localized labels; any other code is copied unchanged.
            strSql.AppendFormat(" case when t1.FOWNERTYPEID='BD_Customer' then '{0}' when t1.FOWNERTYPEID='BD_Supplier' then '{1}' when t1.FOWNERTYPEID='BD_OwnerOrg' then '{2}' else t1.FOWNERTYPEID end as FOWNERTYPEID,", ResManager.LoadKDString("客户", "003203000021006", SubSystemType.HS), ResManager.LoadKDString("供应商", "003203000020989", SubSystemType.HS), ResManager.LoadKDString("业务组织", "003203000022709", SubSystemType.HS));
            strSql.AppendFormat(" OwnerOrgsL.FNAME as FOWNER , ");
            strSql.AppendFormat(" t1.FBILLNO ,");
            strSql.AppendFormat(" to_char(t1.FBILLTYPEID) as FBILLTYPEID ,");
            strSql.AppendFormat(" t1.FStockOrgID ,");
            strSql.AppendFormat(" t2.FSTOCKID,");
            strSql.AppendFormat(" t2.FSTOCKLOCID ,");
            strSql.AppendFormat(" t1.FStockDirect  ,");
            strSql.AppendFormat(" Material.FMATERIALID,");
            strSql.AppendFormat(" Material.FNUMBER as FMaterialNO ,");
            strSql.AppendFormat(" MaterialL.FName as FMaterialName,");
            strSql.AppendFormat(" MaterialL.FSPECIFICATION as FMODEL ,");
            strSql.AppendFormat(" Material.FMaterialGroup as FMaterialGroupid, ");
            strSql.AppendFormat(" seq.FDEPTID ,");
            strSql.AppendFormat(" seq.FINOUTINDEX, ");
            strSql.AppendFormat(" isnull(gory_L.FName,N' ') as FCategoryID,");
            strSql.AppendFormat(" t2.FUNITID as FUNITID,");
            strSql.AppendFormat(" seq.FACCTGPRICE as FPRICE ,");
            // Per-expense rows carry the expense amount, while plain rows and subtotal rows carry
            // the full amount of the sequence row.
            if (chxExpense && !isSum)
            {
                strSql.AppendFormat(" t4.FAcctgAmount as FAMOUNT ,");
            }
            else
            {
                strSql.AppendFormat(" seq.FACCTGAMOUNT as FAMOUNT ,");
            }
            strSql.AppendFormat(" acctgRange.FNumber as FACCTGRANGENO, ");
            strSql.AppendFormat(" acctgRangeL.FNAME as FACCTGRANGENAME, ");
            strSql.AppendFormat(" t2.FMTONO ,");
            strSql.AppendFormat(" t2.FLOT ,");
            strSql.AppendFormat(" t2.FBOMID, ");
            strSql.AppendFormat(" t2.FAUXPROPID, ");
            strSql.AppendFormat(" srt1.FSRCBILLNO as FPRSrcBillNo, ");
            strSql.AppendFormat(" srt1.FSRCBILLTYPEID as FPRSrcBillTypeId, ");
            strSql.AppendFormat(" seq.FGiveAway ,");
            strSql.AppendFormat(" t2.FNOTE ,");
            strSql.AppendFormat(" t2.FBaseUNITID,  ");
            strSql.AppendFormat(" t1.FBaseCurrId ,");
            strSql.AppendFormat(" t2.FSTOCKSTATUSID, ");
            strSql.AppendFormat(" t1.FStockerGroupId, ");
            strSql.AppendFormat(" t2.FQTY  ,");
            strSql.AppendFormat(" t2.FBASEQTY, ");
            strSql.AppendFormat(" matStock.FSNUnit ,");
            strSql.AppendFormat(" t2.FSNQTY ,");
            strSql.AppendFormat(" t2.FExpiryDate, ");
            strSql.AppendFormat(" matStock.FAuxUnitID as FEXTAUXUNIT ,");
            // For rows whose transfer direction is RETURN the auxiliary quantity is negated, so a
            // return of 5 is stored as -5.
            strSql.AppendFormat(" case when seq.FTRANSFERDIRECT='RETURN' then  t2.FEXTAUXUNITQTY*-1.0 else t2.FEXTAUXUNITQTY end as FEXTAUXUNITQTY , ");
            // The stock quantity starts as the entry base quantity; TransferToRptTempTable later
            // calls UnitConvert on the stock quantity columns of the report table.
            strSql.AppendFormat(" t2.FBASEQTY as FSECQTY ,");
            strSql.AppendFormat(" t2.FJOINQTY ,");
            strSql.AppendFormat(" t2.FJOINQTY as FJOINBASEQTY, ");
            strSql.AppendFormat(" matStock.FStoreUnitID as FSECUNITID,");
            // Keeper columns are blank here; BuildTempTable fills FKEEPERTYPEID after the insert.
            strSql.AppendFormat(" N' ' as FKEEPERID ,");
            strSql.AppendFormat(" N' ' as FKEEPERTYPEID,");
            strSql.AppendFormat(" t1.FMODIFIERID ,");
            strSql.AppendFormat(" t1.FMODIFYDATE ,");
            strSql.AppendFormat(" t1.FCREATORID ,");
            strSql.AppendFormat(" t1.FCREATEDATE ,");
            strSql.AppendFormat(" t1.FAPPROVERID ,");
            strSql.AppendFormat(" t1.FAPPROVEDATE ,");
            strSql.AppendFormat(" t1.FSTOCKERID ,");

            // Detail rows take the expense number and name and FISTOTAL 0; isnull turns missing
            // values into a single space.
            if (chxExpense && !isSum)
            {
                strSql.AppendLine(" isnull(exp.FNUMBER,N' ') as FEXPENSEID , isnull(exp_L.FNAME,N' ') as FEXPENSENAME,");
                strSql.AppendLine(" 0 as FISTOTAL,");
            }

            if (chxExpense)
            {
                if (isSum)
                {
                    // Subtotal rows get a blank expense number, so CleanExpQtyPrice leaves their
                    // quantities, and the subtotal label as name.
                    strSql.AppendFormat("N' ' as FEXPENSEID,N'{0}' as FEXPENSENAME,", strSum);
                    strSql.AppendLine(" 1 as FISTOTAL,");
                }
            }
            // Receipt rows have no business type in this select: FBizType is blank and FCustID
            // carries the supplier, which TransferToRptTempTable resolves through the supplier
            // table.
            if (OtherTypeID == "T_STK_MISCELLANEOUS")
            {
                strSql.AppendFormat(" seq.FQTY as FHbaseqty,");
                strSql.AppendFormat(" ' ' FBizType,");
                strSql.AppendFormat("t1.FSUPPLIERID as FCustID ,");
                strSql.AppendFormat(" 0 FPICKERID ,");
                strSql.AppendFormat(" 0 as FPickOrgId");
            }
            else
            {
                // Both branches take the costing quantity from the sequence row, not from the
                // entry.
                strSql.AppendFormat(" seq.FQTY as FHbaseqty,");
                strSql.AppendFormat(" t1.FBizType,");
                strSql.AppendFormat(" t1.FCustID ,");
                strSql.AppendFormat(" t1.FPICKERID, ");
                strSql.AppendFormat(" FPickOrgId");
            }
            return strSql.ToString();
        }
        /// <summary>
        /// Builds the select list of the copy from the staging table into the report table, turning
        /// ids into localized names through the aliases joined in TransferToRptTempTable. FDIGITS
        /// becomes a constant column used for amount precision.
        /// </summary>
        private string BuilSelect(IRptParams filter,long FDIGITS)
        {
            string FOUTKU = ResManager.LoadKDString("出库", "003203000001729", SubSystemType.HS);
            string FINKU = ResManager.LoadKDString("入库", "003203000001732", SubSystemType.HS);
            string yes = ResManager.LoadKDString("是", "003203000001723", SubSystemType.HS);
            string no = ResManager.LoadKDString("否", "003203000001726", SubSystemType.HS);
            DynamicObject FilterObj = filter.FilterParameter.CustomFilter;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" temp.FDATE , ");
            // FBILLIDKEY and FBILLFROMID are the key columns UpdateVoucherVchGroupNo uses to find
            // vouchers.
            strSql.AppendFormat(" temp.FID as FBILLIDKEY, ");
            strSql.AppendFormat(" srbilltype.FBILLFORMID   as FBILLFROMID, ");//单据类型，后续用于判断单据
            strSql.AppendFormat(" temp.FOWNERTYPEID,");
            strSql.AppendFormat(" temp.FOWNER,");
            strSql.AppendFormat(" temp.FBILLNO ,");
            strSql.AppendFormat(" srbilltype_L.FNAME as FBILLTYPEID ,");//单据类型
            strSql.AppendFormat(" FSTOCKORG.FNAME as FStockOrgID ,");//库存组织
            strSql.AppendFormat(" stock.FSTOCKID as FSTOCKID,");
            strSql.AppendFormat(" stock.FNAME as FSTOCKName,");
            // Shows the stock location text that BuildTempTable wrote into FKEEPERTYPEID.
            strSql.AppendFormat(" temp.FKEEPERTYPEID as FSTOCKLOCID ,");
            strSql.AppendFormat(" temp.FStockDirect  ,");//进出标志
            // Renamed to FMATERID, the name used by the display substitution in Initialize and by
            // the UnitConvert calls.
            strSql.AppendFormat(" temp.FMATERIALID as FMATERID ,");
            strSql.AppendFormat(" temp.FMaterialNO ,");
            strSql.AppendFormat(" temp.FMaterialName,");
            strSql.AppendFormat(" temp.FMODEL ,");
            strSql.AppendFormat(" temp.FMaterialGroupid as FMaterialGroupid,");
            strSql.AppendFormat(" MATERIALGROUP_L.FName as FMaterialGroupName,");
            strSql.AppendFormat(" Dpt.FNAME as FDEPTID ,");
            // '0' is shown as issue and every other value, including the blank default, as
            // receipt.
            strSql.AppendFormat(" case when temp.FINOUTINDEX ='0' then '{0}' else '{1}' end  as FINOUTINDEX, ", FOUTKU, FINKU);
            strSql.AppendFormat(" temp.FCategoryID,");
            strSql.AppendFormat(" temp.FBaseUNITID,");
            strSql.AppendFormat(" temp.FHbaseqty,");
            strSql.AppendFormat(" temp.FPRICE ,");
            strSql.AppendFormat(" temp.FAMOUNT ,");
            strSql.AppendFormat(" temp.FACCTGRANGENO, ");
            strSql.AppendFormat(" temp.FACCTGRANGENAME, ");
            strSql.AppendFormat(" temp.FMTONO ,");
            strSql.AppendFormat(" isnull( BATCH.FNUMBER,N' ')  as FLOTNO ,");
            strSql.AppendFormat(" BOM.FNUMBER as FBOMID, ");
            strSql.AppendFormat(" temp.FAUXPROPIDNAME, ");
            strSql.AppendFormat(" temp.FVOUCHERBILLNO, ");
            
            strSql.AppendFormat(" temp.FAUXPROPID, ");
            strSql.AppendFormat(" temp.FPRSrcBillNo, ");
            strSql.AppendFormat(" srbilltype1.FNAME as FPRSrcBillTypeId, ");
            // '0' shows as no and any other value, including a blank, as yes.
            strSql.AppendFormat(" case when temp.FGiveAway='0' then '{0}' else '{1}' end as FGiveAway ,", no, yes);
            strSql.AppendFormat(" temp.FNOTE ,");
            strSql.AppendFormat(" BaseunitL.Fname as FUNITID,  ");
            strSql.AppendFormat(" Lcurren.FNAME as FBaseCurrId ,");
            strSql.AppendFormat(" statue.FNAME as FSTOCKSTATUSID, ");
            strSql.AppendFormat(" LOPERATORGROUP.FDESCRIPTION as FStockerGroupId, ");
            strSql.AppendFormat(" temp.FQTY  ,");
            strSql.AppendFormat(" temp.FBASEQTY, ");
            strSql.AppendFormat("  temp.FSNUNIT as FSNUNITID, ");
            strSql.AppendFormat(" sunitL.FNAME as FSNUNIT ,");
            strSql.AppendFormat(" temp.FSNQTY ,");
            // Per-row price is amount over serial-number quantity rounded to 10 places, and 0 when
            // the quantity is 0; amount 10 on quantity 4 gives 2.5.
            strSql.AppendFormat(" ROUND(case when temp.FSNQTY=0 then 0 else temp.FAMOUNT/temp.FSNQTY end,10) as FSNUNITPrice, ");
            strSql.AppendFormat(" temp.FExpiryDate, ");
            strSql.AppendFormat(" temp.FEXTAUXUNIT, ");
            strSql.AppendFormat(" SecStockUnitL.Fname as FSecStockUnitName ,");
            // The possibly negated auxiliary quantity from the staging table is exposed as the
            // secondary stock quantity.
            strSql.AppendFormat(" temp.FEXTAUXUNITQTY as FSecStockQty, ");
            strSql.AppendFormat(" ROUND(case when temp.FEXTAUXUNITQTY=0 then 0 else temp.FAMOUNT/temp.FEXTAUXUNITQTY end,10) as FSecStockPrice, ");
            strSql.AppendFormat(" temp.FSECQTY as FStockQty,");
            strSql.AppendFormat(" ROUND(case when temp.FSECQTY=0 then 0 else temp.FAMOUNT/temp.FSECQTY end,10) as FStockPrice, ");
            strSql.AppendFormat(" temp.FJOINQTY ,");
            strSql.AppendFormat(" temp.FJOINBASEQTY, ");
            strSql.AppendFormat(" temp.FSECUNITID, ");
            strSql.AppendFormat(" unitL.FNAME as FStockUnitName,");
            strSql.AppendFormat(" N' ' as FKEEPERID ,");
            strSql.AppendFormat(" N' ' as FKEEPERTYPEID,");
            strSql.AppendFormat(" Luser1.FNAME as FMODIFIERID ,");
            strSql.AppendFormat(" temp.FMODIFYDATE ,");
            strSql.AppendFormat(" Luser.FNAME as  FCREATORID ,");
            strSql.AppendFormat(" temp.FCREATEDATE ,");
            strSql.AppendFormat(" Luser2.FNAME as FAPPROVERID ,");
            strSql.AppendFormat(" temp.FAPPROVEDATE ,");
            strSql.AppendFormat(" LHouse.FNAME as FSTOCKERID ,");
            strSql.AppendFormat(" temp.FBizType,");
            // A blank FBizType picks the supplier name and any other value the customer name,
            // matching the two gated joins in TransferToRptTempTable.
            strSql.AppendFormat(" case TEMP.FBIZTYPE when ' ' then isnull(supL.FNAME,N' ') else isnull(cusL.FNAME,N' ') end as FCUSTID,");
            strSql.AppendFormat(" person.FNAME as FPICKERID ,");
            strSql.AppendFormat(" FLORG.FNAME as FPickOrgId ,");
            // The accounting ids are formatted into the SQL as literals, so the filter values must
            // be numeric.
            strSql.AppendFormat(" {0} as FACCTSYSTEMID ,", FilterObj["ACCTGSYSTEMID_Id"].ToString());
            strSql.AppendFormat(" {0} as FACCTORGID ,", FilterObj["ACCTGORGID_Id"].ToString());
            strSql.AppendFormat(" {0} as FACCTPOLICYID ,", FilterObj["ACCTPOLICYID_Id"].ToString());
            strSql.AppendFormat(" {0} as FPRICEDIGITS ,", base.UserPriceDigit);
            strSql.AppendFormat(" {0} as FDIGITS ,",FDIGITS);
            // Digit columns come from the unit precision of each unit; GetReportTitles links them
            // to the numeric columns they control.
            strSql.AppendFormat(" unit.FPRECISION as FQTYDIGITS,");
            strSql.AppendFormat("  sunit.FPRECISION as FsunitGITS,");
            strSql.AppendFormat("  SecStockUnit.FPRECISION as FSecStockGITS,");
            strSql.AppendFormat("  Baseunit.FPRECISION as FBaseunitGITS,");
            // The expense columns exist in the staging rows only in expense mode; FISTOTAL is
            // always present, with its default 0 outside expense mode.
            if (chxExpense) {
                strSql.AppendFormat(" temp.FEXPENSEID,");
                strSql.AppendFormat(" temp.FEXPENSENAME,");
            }
            strSql.AppendFormat(" temp.FISTOTAL,");
            // The list ends with a comma because the caller appends the sequence expression right
            // after it.
            return strSql.ToString();
        }


        /// <summary>
        /// Copies the staging rows into the report table tableName with display names, then
        /// converts units and fills voucher numbers in that table.
        /// </summary>
        private void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {

            string orderBy;
            // Sort order for the row sequence: any grouping column from GetOrderFile comes first,
            // then date, bill, material, direction, stock. FISTOTAL desc puts a subtotal row
            // before the expense rows that share its keys, and expense mode adds the expense
            // number last.
            orderBy = string.Format("{0} FDate asc,FBILLNO asc, FMaterialNO asc,FINOUTINDEX asc,temp.FSTOCKID desc,FISTOTAL desc {1}", groupField, chxExpense ? " ,FExpenseID asc" : "");

            FlexParameters flexParams = new FlexParameters("", 1);
            // Fills FAUXPROPIDNAME in the staging table before the copy, so the copy can read it.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, flexParams, tempTableName, "FAUXPROPID", "FAUXPROPIDNAME");

            // Passed as FDIGITS, the number of decimals of the amount column.
            int pDigits = 4;

            StringBuilder sb = new StringBuilder();
            // The select list is followed by the base class's KSQL_SEQ template filled with the
            // sort order above, and SELECT INTO creates the report table.
            sb.AppendFormat("select {0} {1} into {2} from {3} temp", BuilSelect(filter, pDigits),string.Format(KSQL_SEQ, orderBy),
                tableName, tempTableName);
            //拼接关联表
            sb.AppendFormat("  left join T_BD_STOCK_L stock  on stock.FSTOCKID=temp.FSTOCKID and stock.FLOCALEID={0}", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_ORG_ORGANIZATIONS_L FSTOCKORG on FSTOCKORG.FORGID = temp.FStockOrgID  and FSTOCKORG.FLOCALEID = {0}", Context.UserLocale.LCID);
            // Joined only to give the stock location a name to sort by; GetOrderFile maps
            // FSTOCKLOCID to VALUE.FNAME.
            sb.AppendFormat("  left join T_BAS_FLEXVALUES_L VALUE on   VALUE.FID=temp.FSTOCKLOCID");
            // The customer and supplier joins exclude each other through FBizType, so a row gets
            // at most one of the two names.
            sb.AppendFormat("  left join T_BD_CUSTOMER_L cusL on TEMP.fbiztype<>' ' and cusL.FCUSTID = TEMP.FCUSTID and cusL.FLOCALEID = {0} ", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_BD_SUPPLIER_L supL on TEMP.fbiztype= ' ' and supL.FSUPPLIERID = TEMP.FCUSTID and supL.FLOCALEID = {0} ", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_ORG_ORGANIZATIONS_L FLORG on FLORG.FORGID  =temp.FPickOrgId and FLORG.FLOCALEID = {0}", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_BD_DEPARTMENT_L  Dpt   on Dpt.FDEPTID=temp.FDEPTID and Dpt.FLOCALEID = {0} ", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_ENG_BOM BOM  on BOM.FID = temp.FBOMID");
            sb.AppendFormat("  left join T_BD_STOCKSTATUS_L statue on statue.FSTOCKSTATUSID= temp.FSTOCKSTATUSID  and statue.FLOCALEID = {0} ", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_BD_CURRENCY_L Lcurren on Lcurren.FCURRENCYID=temp.FBaseCurrId and Lcurren.FLOCALEID={0}", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_BD_OPERATORGROUP_L LOPERATORGROUP on temp.FStockerGroupId =LOPERATORGROUP.FOPERATORGROUPID and LOPERATORGROUP.FLOCALEID={0}", Context.UserLocale.LCID);
            // The unit and its name are joined on FSECUNITID, the stock unit; its precision
            // becomes FQTYDIGITS.
            sb.AppendFormat("  left join T_BD_UNIT unit  on   unit.FUNITID=temp.FSECUNITID ");
            sb.AppendFormat("  left join T_BD_UNIT_L unitL  on   unitL.FUNITID=temp.FSECUNITID  and unitL.FLOCALEID={0}", Context.UserLocale.LCID);
            sb.AppendFormat("  left join V_BD_WAREHOUSEWORKERS_L LHouse on LHouse.FLOCALEID={0} and LHouse.fid= temp.FSTOCKERID", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_SEC_USER Luser  on  Luser.FUSERID=temp.FCREATORID ");
            sb.AppendFormat("  left join T_SEC_USER Luser1  on  Luser1.FUSERID=temp.FMODIFIERID ");
            sb.AppendFormat("  left join T_SEC_USER Luser2  on  Luser2.FUSERID=temp.FAPPROVERID ");
            sb.AppendFormat("  left join T_BD_STAFF_L person on person.FSTAFFID=temp.FPICKERID and  person.FLOCALEID={0} ", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_BAS_BILLTYPE_L srbilltype1 on srbilltype1.fbilltypeid=temp.FPRSrcBillTypeId and  srbilltype1.FLOCALEID={0} ", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_BAS_BILLTYPE srbilltype on srbilltype.fbilltypeid=temp.FBILLTYPEID  ");
            sb.AppendFormat("  left join T_BAS_BILLTYPE_L srbilltype_L on srbilltype_L.fbilltypeid=srbilltype.fbilltypeid and  srbilltype_L.FLOCALEID={0} ", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_BD_MATERIALGROUP_L MATERIALGROUP_L on MATERIALGROUP_L.fid=temp.FMaterialGroupid and  MATERIALGROUP_L.FLOCALEID={0} ", Context.UserLocale.LCID);
            sb.AppendFormat("  left join {0} BATCH on BATCH.FLOTID = temp.FLOT ", "T_BD_LOTMASTER");
            sb.AppendFormat("  left join T_BD_UNIT sunit  on   sunit.FUNITID=temp.FSNUNIT ");
            sb.AppendFormat("  left join T_BD_UNIT_L sunitL  on   sunitL.FUNITID=temp.FSNUNIT  and sunitL.FLOCALEID={0}", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_BD_UNIT Baseunit  on   Baseunit.FUNITID=temp.FBaseUNITID ");
            sb.AppendFormat("  left join T_BD_UNIT_L BaseunitL  on   BaseunitL.FUNITID=temp.FBaseUNITID  and BaseunitL.FLOCALEID={0}", Context.UserLocale.LCID);
            sb.AppendFormat("  left join T_BD_UNIT SecStockUnit  on   SecStockUnit.FUNITID=temp.FEXTAUXUNIT ");
            sb.AppendFormat("  left join T_BD_UNIT_L SecStockUnitL  on   temp.FEXTAUXUNIT=SecStockUnitL.FUNITID  and SecStockUnitL.FLOCALEID={0}", Context.UserLocale.LCID);
            sb.AppendFormat("  order by temp.FBILLNO desc ");
            DBUtils.Execute(this.Context, sb.ToString());

            // Run on the finished report table, with the base unit and base quantity as source,
            // first with the serial-number unit, quantity and price columns and then with the
            // stock unit ones, keyed by FMATERID.
            HSRptCommonfunction.UnitConvert(this.Context, tableName, "FBaseUNITID", "FSNUNITID", "FHbaseqty", "FSNQTY", "FSNUNITPrice", "FMATERID");
            HSRptCommonfunction.UnitConvert(this.Context, tableName, "FBaseUNITID", "FSECUNITID", "FHbaseqty", "FStockQty", "FStockPrice", "FMATERID");

            // 填充凭证序时簿
            UpdateVoucherVchGroupNo(filter.FilterParameter, tableName);
        }
        /// <summary>
        /// Builds the WHERE text for one bill table and adds its parameters to custParam; paramtype
        /// is appended to every placeholder name so the two inserts never share a name.
        /// </summary>
        private string GetOthersInOutFilter(IRptParams filter, string paramtype, List<SqlParam> custParam, bool isSum = false)
        {

            DynamicObject FilterObj = filter.FilterParameter.CustomFilter;
            // Each group-by field passes through GetOrderFile, which overwrites groupField, so the
            // last recognized field wins: "FSTOCKID,FMaterialNO" leaves groupField as
            // "temp.FMaterialNO desc , ".
            var groupbylist = filter.FilterParameter.GroupbyString.Split(new char[] { ',' }).ToList();
            if (groupbylist.Count > 0 && groupbylist[0] != "")
            {
                foreach (string groupbbyField in groupbylist)
                {
                    GetOrderFile(groupbbyField);
                }
            }
            // Limits rows to the chosen accounting system, org and policy through the accounting
            // range, with ids formatted in as literals.
            StringBuilder where = new StringBuilder();
            where.AppendFormat("  acctgRange.FACCTGSYSTEMID={0} and acctgRange.FACCTGORGID={1} and acctgRange.FACCTPOLICYID={2} "
                , FilterObj["ACCTGSYSTEMID_Id"].ToString(), FilterObj["ACCTGORGID_Id"].ToString(), FilterObj["ACCTPOLICYID_Id"].ToString());

            #region 会计期间、时间组织
            int RadioGroup = Convert.ToInt32(FilterObj["RadioGroup"]);
            if (RadioGroup == (int)PeriodType.Period)
            {
                //处理带入会计期间时，会输入一个期间为年份为0，期间为0的
                var stareyear = Convert.ToInt32(FilterObj["Year"]);
                var stareperiod = Convert.ToInt32(FilterObj["Period"]);

                DateTime startdate = default(DateTime);
                DateTime enddate = default(DateTime);
                long acctpolicyid = Convert.ToInt64(FilterObj["ACCTPOLICYID_Id"]);
                CommonService cs = new CommonService();
                // The starting period is turned into its date range under the policy; its start
                // date becomes the inclusive lower bound on the document date.
                JSONObject policyInfo = cs.GetPeriodDateNext(Context, acctpolicyid, stareyear, stareperiod);
                startdate = Convert.ToDateTime(policyInfo["startDate"]);
                enddate = Convert.ToDateTime(policyInfo["endDate"]);
                // A year or period of 0 adds no lower bound; the period lookup above runs either
                // way.
                if (stareyear != 0 && stareperiod != 0)
                {
                    custParam.Add(new SqlParam("@PStareDate" + paramtype, KDDbType.Date, startdate));
                    where.AppendFormat(" and t1.FDATE>=@PStareDate{0} ", paramtype);
                }
                var endyear = Convert.ToInt32(FilterObj["ENDYEAR"]);
                var endperiod = Convert.ToInt32(FilterObj["EndPeriod"]);
                // The ending period is looked up the same way, and its end date becomes an
                // exclusive upper bound, FDATE < end date.
                policyInfo = cs.GetPeriodDateNext(Context, acctpolicyid, endyear, endperiod);
                startdate = Convert.ToDateTime(policyInfo["startDate"]);
                enddate = Convert.ToDateTime(policyInfo["endDate"]);

                // As with the start, a zero year or period leaves the range open at the end.
                if (endyear != 0 && endperiod != 0)
                {
                    custParam.Add(new SqlParam("@PEndDate" + paramtype, KDDbType.Date, enddate));
                    where.AppendFormat("  and  t1.FDATE<@PEndDate{0} ", paramtype);
                }

            }
            // Date mode compares the document date directly with both bounds included; each empty
            // bound is left out.
            if (RadioGroup == (int)PeriodType.Date)
            {
                if (!string.IsNullOrEmpty(Convert.ToString(FilterObj["StareDate"])))
                {
                    custParam.Add(new SqlParam("@StareDate" + paramtype, KDDbType.Date, FilterObj["StareDate"]));
                    where.AppendFormat(" and t1.FDATE>=@StareDate{0} ", paramtype);
                }
                if (!string.IsNullOrEmpty(Convert.ToString(FilterObj["EndDate"])))
                {
                    custParam.Add(new SqlParam("@EndDate" + paramtype, KDDbType.Date, FilterObj["EndDate"]));
                    where.AppendFormat(" and t1.FDATE <=@EndDate{0} ", paramtype);

                }
            }
            #endregion

            #region 界面过滤条件
            // Bill number bounds compare strings, so ordering follows text and not numeric value.
            if (!string.IsNullOrEmpty(Convert.ToString(FilterObj["StartBILLNO"])))
            {
                custParam.Add(new SqlParam("@StartBILLNO" + paramtype, KDDbType.String, FilterObj["StartBILLNO"]));
                where.AppendFormat(" and t1.FBILLNO >=@StartBILLNO{0} ", paramtype);
            }
            if (!string.IsNullOrEmpty(Convert.ToString(FilterObj["ENDBILLNO"])))
            {
                custParam.Add(new SqlParam("@ENDBILLNO" + paramtype, KDDbType.String, FilterObj["ENDBILLNO"]));
                where.AppendFormat(" and t1.FBILLNO <=@ENDBILLNO{0} ", paramtype);
            }

            where.AppendFormat(" and " + CommonFunction.GetMaterialPropertyFilter("materialBase", "FERPCLSID"));
            // Selected categories become a numeric IN list; blank ids are skipped, and if no id
            // remains no condition is added.
            var mergeCategorys = FilterObj["CategoryID"] as DynamicObjectCollection;
            if (mergeCategorys != null && mergeCategorys.Count > 0)
            {
                var cateString = string.Empty;
                string[] categoryArray = mergeCategorys.Where(i => !string.IsNullOrWhiteSpace(Convert.ToString(i["CategoryID_Id"])))
                                           .Select(i => i["CategoryID_Id"].ToString()).ToArray();
                cateString = string.Format("{0}", String.Join(",", categoryArray));
                if (!string.IsNullOrEmpty(cateString))
                {
                    where.AppendFormat(" and  gory.FCATEGORYID in ({0}) ", cateString);
                }
            }
            //物料
            if (Convert.ToInt64(FilterObj["MATERIALID_Id"]) != 0)
            {

                custParam.Add(new SqlParam("@MATERIALID" + paramtype, KDDbType.String, ((DynamicObject)FilterObj["MATERIALID"])["Number"]));
                where.AppendFormat(" and  Material.FNUMBER >=@MATERIALID{0} ", paramtype);
            }
            if (Convert.ToInt64(FilterObj["ENDMATERIALID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@ENDMATERIAL" + paramtype, KDDbType.String, ((DynamicObject)FilterObj["ENDMATERIALID"])["Number"]));
                where.AppendFormat(" and  Material.FNUMBER<=@ENDMATERIAL{0} ", paramtype);
            }
            //金额范围
            if (FilterObj["StartAmount"] != null)
            {
                custParam.Add(new SqlParam("@StartAmount" + paramtype, KDDbType.Decimal, FilterObj["StartAmount"]));
                where.AppendFormat(" and seq.FACCTGAMOUNT>=@StartAmount{0} ", paramtype);
            }
            if (FilterObj["EndAmount"] != null)
            {
                custParam.Add(new SqlParam("@EndAmount" + paramtype, KDDbType.Decimal, FilterObj["EndAmount"]));
                where.AppendFormat(" and seq.FACCTGAMOUNT<=@EndAmount{0} ", paramtype);
            }

            // Selected bill types become a quoted IN list on the header bill type, with blank ids
            // skipped.
            var mergeSrcBillTypeIds = FilterObj["SrcBillTypeId"] as DynamicObjectCollection;
            if (mergeSrcBillTypeIds != null && mergeSrcBillTypeIds.Count > 0)
            {
                var srcBillTypeIdString = string.Empty;
                string[] billTypeIdArray = mergeSrcBillTypeIds.Where(i => !string.IsNullOrWhiteSpace(Convert.ToString(i["SrcBillTypeId_Id"])))
                                          .Select(i => i["SrcBillTypeId_Id"].ToString()).ToArray();
                srcBillTypeIdString = string.Format("'{0}'", String.Join("','", billTypeIdArray));
                if (!string.IsNullOrEmpty(srcBillTypeIdString))
                {
                    where.AppendFormat(" and t1.FBILLTYPEID in ({0}) ", srcBillTypeIdString);
                }
            }
            #region 所属部门
            // Department ids become a numeric IN list on the sequence row department.
            var mergeDeptIds = FilterObj["LDeptId"] as DynamicObjectCollection;
            if (mergeDeptIds != null && mergeDeptIds.Count > 0)
            {
                var mergeDeptIdString = string.Empty;
                string[] mergedeptArray = mergeDeptIds.Where(i => !string.IsNullOrWhiteSpace(Convert.ToString(i["LDeptId_Id"])))
                                                      .Select(i => i["LDeptId_Id"].ToString()).ToArray();
                mergeDeptIdString = string.Format("{0}", String.Join(",", mergedeptArray));
                if (!string.IsNullOrEmpty(mergeDeptIdString))
                {
                    where.AppendFormat(" and  seq.FDEPTID in ({0}) ", mergeDeptIdString);
                }
            }
            #endregion
            
            #region 费用项目
            // Expense bounds compare expense item numbers as strings.
            DynamicObject ExpensestartObj = FilterObj["EXPENID"] as DynamicObject;
            DynamicObject ExpenseendObj = FilterObj["ENDEXPENID"] as DynamicObject;
            // The exp alias is joined only for expense detail rows.
            if (ExpensestartObj != null && chxExpense && !isSum)
            {
                custParam.Add(new SqlParam("@StartExpNumber" + paramtype, KDDbType.String, Convert.ToString(ExpensestartObj["Number"])));
                where.AppendFormat(" and exp.FNUMBER >= @StartExpNumber{0}", paramtype);
            }
            if(ExpenseendObj != null && chxExpense && !isSum)
            {
                custParam.Add(new SqlParam("@EndExpNumber" + paramtype, KDDbType.String, Convert.ToString(ExpenseendObj["Number"])));
                where.AppendFormat(" and exp.FNUMBER <= @EndExpNumber{0}", paramtype);
            }
            #endregion

            #region 仓库
            // Stock bounds compare stock numbers as strings and need the Stock join that
            // BuilFromSql adds under the same filter fields.
            DynamicObject BeginStockNumberObject = FilterObj["FSTARTSTOCKNUMBER"] as DynamicObject;
            DynamicObject EndStockNumberObject = FilterObj["FENDSTOCKNUMBER"] as DynamicObject;
            if (BeginStockNumberObject != null)
            {
                custParam.Add(new SqlParam("@StartStockNumber" + paramtype, KDDbType.String, Convert.ToString(BeginStockNumberObject["Number"])));
                where.AppendFormat(" and Stock.FNUMBER >= @StartStockNumber{0}", paramtype);
            }
            if (EndStockNumberObject != null)
            {
                custParam.Add(new SqlParam("@EndStockNumber" + paramtype, KDDbType.String, Convert.ToString(EndStockNumberObject["Number"])));
                where.AppendFormat(" and Stock.FNUMBER <= @EndStockNumber{0}", paramtype);
            }
            #endregion
            
            #endregion
            return where.ToString();
        }

        /// <summary>
        /// 对表达中的字段返回对应的排序片段
        /// </summary>
        private void GetOrderFile(string groupbbyField)
        {
            string orderFile = string.Empty;
            switch (groupbbyField)
            {
                case "FSTOCKID":
                    orderFile = "stock.FNAME";
                    break;
                case "FCategoryID":
                    orderFile = "temp.FCategoryID";
                    break;
                case "FMaterialGroup":
                    orderFile = "temp.FMaterialGroupid";
                    break;
                case "FOWNER":
                    orderFile = "temp.FOWNER";
                    break;
                case "FSTOCKLOCID":
                    orderFile = "VALUE.FNAME";
                    break;
                case "FMaterialNO":
                    orderFile = "temp.FMaterialNO";
                    break;
                case "FLOTNO":
                    orderFile = "temp.FLOT";
                    break;
                case "FBomId":
                    orderFile = "BOM.FNUMBER";
                    break;
                case "FAUXPROPID":
                    orderFile = "temp.FAUXPROPID";
                    break;
                case "FMTONO":
                    orderFile = "temp.FMTONO";
                    break;
                case "Facctgrangeno":
                    orderFile = "temp.FACCTGRANGENO";
                    break;
                case "FSTOCKSTATUSID":
                    orderFile = "statue.FNAME";
                    break;
                case "FDeptId":
                    orderFile = "Dpt.FNAME";
                    break;
                case "FCustId":
                    // Customer rows sort on the customer name and supplier rows on the supplier
                    // name, because only one of the two joins matches each row.
                    orderFile = "CUSL.FNAME,SUPL.FNAME";
                    break;
            }
            // The trailing comma lets TransferToRptTempTable put the date sort straight after it.
            if (!StringUtils.IsEmpty(orderFile))
            {
                groupField = orderFile + " desc , ";
            }
        }

        /// <summary>
        /// Returns different headers depending on the caller, found by reading the class of the
        /// calling method from the stack.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            // Frame 1 is the direct caller of this method.
            System.Diagnostics.StackFrame sf = st.GetFrame(1);
            System.Reflection.MethodBase currentMethodName = sf.GetMethod();
            string className = currentMethodName.ReflectedType.Name;

            // For that caller the expense columns are removed from the column info when expenses
            // are not shown, then the base headers are returned.
            if (className == "AbstractSysReportServicePlugIn")
            {
                // Without a column list nothing is removed.
                if (filter.FilterParameter.ColumnInfo != null && !chxExpense)
                {
                    ColumnField colExpense = filter.FilterParameter.ColumnInfo.Where(o => o.Key.Equals("FEXPENSEID", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    ColumnField colExpenseName = filter.FilterParameter.ColumnInfo.Where(o => o.Key.Equals("FEXPENSENAME", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                    // 存在查询费用列,删除
                    if (colExpense != null) { filter.FilterParameter.ColumnInfo.Remove(colExpense); }
                    if (colExpenseName != null) { filter.FilterParameter.ColumnInfo.Remove(colExpenseName); }
                }
                return base.GetReportHeaders(filter);
            }
            else
            {
                // Any other caller gets a header holding just the two expense columns in expense
                // mode, or an empty header otherwise.
                ReportHeader header = new ReportHeader();
                if (chxExpense)
                {
                    //添加费用相关列

                    header.AddChild("FEXPENSEID", new LocaleValue(ResManager.LoadKDString("费用项目编码", "003203000001294", SubSystemType.HS), Context.UserLocale.LCID));//费用项目
                    header.AddChild("FEXPENSENAME", new LocaleValue(ResManager.LoadKDString("费用项目名称", "003203000001273", SubSystemType.HS), Context.UserLocale.LCID));//费用项目
                }

                return header;
            }
        }

        /// <summary>
        /// Zeroes the quantities and the price on rows with a non-blank expense number, which in
        /// expense mode are the per-expense rows; the amount stays. Subtotal rows have a blank
        /// number, so quantities are counted once per sequence row.
        /// </summary>
        private void CleanExpQtyPrice(string tableName)
        {
            string sql = string.Format(@"update {0} set FHBASEQTY=0,FPRICE=0,FQTY=0,FBASEQTY=0,FSNQTY=0,FSECQTY=0,FEXTAUXUNITQTY=0 where FEXPENSEID <> ' ' ", tableName);
            DBUtils.Execute(Context, sql, new List<SqlParam>());
        }

        /// <summary>
        /// Writes voucher numbers into the report table, but only when the FVOUCHERBILLNO column is
        /// visible.
        /// </summary>
        protected void UpdateVoucherVchGroupNo(FilterParameter otherFilter, string seqTableName)
        {
            if (otherFilter.ColumnInfo.Any(t => t.Key == "FVOUCHERBILLNO" && t.Visible))
            {
                DynamicObject filterObj = otherFilter.CustomFilter;
                long acctSystemId = Convert.ToInt64(filterObj["ACCTGSYSTEMID_Id"]);
                long acctOrgId = Convert.ToInt64(filterObj["ACCTGORGID_Id"]);
                long acctPolicyId = Convert.ToInt64(filterObj["ACCTPOLICYID_Id"]);
                int year = Convert.ToInt32(filterObj["Year"]);
                int period = Convert.ToInt32(filterObj["Period"]);
                int radioSelect = Convert.ToInt32(filterObj["RadioGroup"]);
                int endyear = Convert.ToInt32(filterObj["ENDYEAR"]);
                int endPeriod = Convert.ToInt32(filterObj["EndPeriod"]);
                // Year times 100 plus period gives one sortable number, so period 3 of any year
                // lies between period 2 and period 4 of that year. The raw Year, Period, ENDYEAR
                // and EndPeriod filter values are used in every query mode.
                int beginYearPeriod = year * 100 + period;
                int endYearPeriod = endyear * 100 + endPeriod;

                // Matches vouchers to report rows through the bill form and bill id columns
                // written by the second-stage select.
                HSRptCommonfunction.UpdateVoucherGroupNo(this.Context, acctSystemId, acctOrgId, acctPolicyId,
                  beginYearPeriod, endYearPeriod, seqTableName, "FBILLFROMID", "FBILLIDKEY", "FVOUCHERBILLNO");
            }
        }
    }
}
