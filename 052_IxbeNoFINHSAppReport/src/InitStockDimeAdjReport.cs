/*
 * Builds a report of opening stock balance rows whose quantity is zero but whose amount is not,
 * limited to accounting dimensions that also hold rows with non-zero quantity, for a chosen
 * accounting system, organization, policy, year and period. BuilderReportSqlAndTempTable drives
 * the work inside one session scope: CreateTempTable makes a scratch table, BuildTempTable fills
 * it, UpdateSpecialField adds display text and links to adjustment bills, and
 * TransferToRptTempTable copies the enriched rows into the report table. BuildTempTable calls
 * GetFilterSQL, which sets AcctgID and refills custParam, so UpdateSpecialField must run after it.
 * Optional expense breakdown rows are excluded from the group totals.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 期初库存维度调整报表
    /// </summary>
    [Description("期初库存维度调整服务端插件")]
    public class InitStockDimeAdjReport : AbstratCostReport
    {
        #region 变量        
        /// <summary>
        /// Shared parameter list. GetFilterSQL clears and refills it for the insert in
        /// BuildTempTable, and UpdateSpecialField clears it again for the merge, so its contents
        /// depend on which method ran last.
        /// </summary>
        protected List<SqlParam> custParam = new List<SqlParam>();
        /// <summary>
        /// Stays zero until GetFilterSQL resolves it. UpdateSpecialField reads it, so it only holds
        /// a real id after BuildTempTable has passed its guards.
        /// </summary>
        private long AcctgID { get; set; }
        /// <summary>
        /// Comes from the currency as an out value, unless the FPRICEDIGITS parameter overrides it.
        /// Written into every row as FPRICEDIGITS.
        /// </summary>
        private int priceDigit = 0;
        /// <summary>
        /// Amount decimal count for the selected currency, written into every row as FAMOUNTDIGITS.
        /// </summary>
        private int amountDigit = 0;
        #endregion

        public override void Initialize()
        {
            base.Initialize();
            // Turns on group summaries. The summed columns and the row filter for them come from
            // GetSummaryColumnInfo.
            this.ReportProperty.IsGroupSummary = true;
            // The grid shows the material number column in place of the raw material id, and the
            // range number in place of the range id on the next line.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FACCTGRANGEID", "FACCTGRANGENUMBER");
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            // Each pair links a value column to the column holding its decimal count.
            // TransferToRptTempTable produces FQTYDIGITS, FPRICEDIGITS and FAMOUNTDIGITS for every
            // row.
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            this.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }
        /// <summary>
        /// 分表功能，重写以下方法确定需要分表的表有哪些
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // The false flag matches the GetSplitTable(name, false) calls in BuildTempTable, so
            // those calls resolve to the split tables registered here.
            List<Tuple<string, bool?>> tabel = new List<Tuple<string, bool?>>();
            tabel.Add(new Tuple<string, bool?>("T_HS_InivBalance", false));//期初余额明细表T_HS_InivBalance (期初库存余额表T_HS_InivBalanceEntry分表有关联此表的用到，故此表需分表)
            tabel.Add(new Tuple<string, bool?>("T_HS_InivBalanceExp", false));//期初费用余额表
            return tabel;
        }
        /// <summary>
        /// 设置报表标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Returns no titles when there is no filter or no accounting system is chosen, the
            // same guard BuildTempTable uses.
            if (filter == null) return null;
            if (filter.FilterParameter.CustomFilter == null) return null;
            if (Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) == 0) return null;
            DynamicObject obj = filter.FilterParameter.CustomFilter;
            int year = Convert.ToInt32(obj["Year"]);
            int period = Convert.ToInt32(obj["Period"]);

            ReportTitles title = new ReportTitles();
            // Each referenced base-data object must be loaded in the custom filter, because the
            // cast result is indexed without a check.
            title.AddTitle("FAcctSysName", (obj["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
            title.AddTitle("FAcctOrgName", (obj["ACCTGORGID"] as DynamicObject)["Name"].ToString());
            title.AddTitle("FACCTPOLICYNAME", (obj["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
            title.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FIN), year, period));
            title.AddTitle("FCURRENCYID", (obj["CURRENCYID"] as DynamicObject)["Name"].ToString());

            return title;
        }
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            // Amount digits are the return value and price digits come back through the out
            // argument, both from the currency chosen in the filter.
            amountDigit = CommonFunction.GetCurrencyDecimal(this.Context, Convert.ToInt64(filter.FilterParameter.CustomFilter["CURRENCYID_ID"]), out priceDigit);

            // A non-negative FPRICEDIGITS replaces the currency's price digits; a negative one
            // keeps them. For example, a currency price precision of 4 with the parameter set to 6
            // gives 6.
            int prcDigit = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            if (prcDigit >= 0)
            {
                priceDigit = prcDigit;
            }

            // The session scope holds the session temp table for the four steps, which must run in
            // order. Filling sets AcctgID before the merge uses it, and the transfer reads the
            // finished scratch table.
            using (SessionScope ss = new SessionScope())
            {
                //创建一个临时表
                string tempTableName = CreateTempTable();
                //构建临时表
                BuildTempTable(tempTableName, filter);
                //更新特殊列，如调整单
                UpdateSpecialField(tempTableName, filter);
                //转储到报表临时表中
                TransferToRptTempTable(tableName, tempTableName, filter);
            }
        }
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Totals count only rows without an expense item. Each balance row already carries the
            // full amount, and its expense rows break that amount down, so summing both would
            // count it twice.
            filter.SumFilter = " FEXPENSEID = 0 ";
            return new List<SummaryField>() {
                new SummaryField("FQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
            };
        }

        #region 私有方法
        private string CreateTempTable()
        {
            // Every column is NOT NULL with a default. Columns an insert leaves out become 0 or a
            // single space, so expense rows get FQTY 0 and unlinked rows get FADJUSTBILLID 0.
            string tempTableScript = string.Format(
            @"(
            FENTRYID            INT                 NOT NULL DEFAULT(0),
            FDIMEENTRYID        INT                 NOT NULL DEFAULT(0),
            FACCTGDIMEENTRYID   INT                 NOT NULL DEFAULT(0),
            FMATERIALID         INT                 NOT NULL DEFAULT(0),
            FMATERIALNUMBER     NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FACCTGRANGEID       INT                 NOT NULL DEFAULT(0),
            FSTOCKSTATUSID      INT                 NOT NULL DEFAULT(0),
            FSTOCKID            INT                 NOT NULL DEFAULT(0),
            FSTOCKLOCID         INT                 NOT NULL DEFAULT(0),
            FSTOCKLOC           NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FSTOCKORGID         INT                 NOT NULL DEFAULT(0),
            FLOTID              INT                 NOT NULL DEFAULT(0),
            FBOMID              INT                 NOT NULL DEFAULT(0),
            FMTONO              NVARCHAR(255)       NOT NULL DEFAULT(' '),   
            FAUXPROPID          INT                 NOT NULL DEFAULT(0),
            FAUXPROP            NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FUNITID             INT                 NOT NULL DEFAULT(0),
            FEXPENSEID          INT                 NOT NULL DEFAULT(0),
            FEXPENSENUMBER      NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FEXPENSENAME        NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FQTY                DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FAMOUNT             DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FADJUSTBILLID       INT                 NOT NULL DEFAULT(0),
            FADJUSTBILLNO       NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FADJUSTBILLSEQ      INT                 NOT NULL DEFAULT(0),
            FADJUSTENTRYID      INT                 NOT NULL DEFAULT(0))");

            // Returns the session table name created from the given prefix; later steps must use
            // this returned name.
            string tempTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_INITSTOCKDIMEADJ", tempTableScript);
            // The clustered index is on FDIMEENTRYID, the key the merge in UpdateSpecialField
            // matches on.
            string indexSql = string.Format(" create clustered index {0} ON {1} (FDIMEENTRYID)", CommonFunction.GetTempTableIndexName(tempTableName), tempTableName);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, indexSql);
            return tempTableName;
        }
        /// <summary>
        /// 构建临时表数据
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void BuildTempTable(string tempTableName, IRptParams filter)
        {
            // When there is no filter or no accounting system, the table stays empty and
            // GetFilterSQL is never called.
            if (filter == null) return;
            if (filter.FilterParameter.CustomFilter == null) return;
            if (Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) == 0) return;

            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
            sql.AppendFormat(" (FENTRYID,FDIMEENTRYID,FACCTGDIMEENTRYID,FMATERIALID,FMATERIALNUMBER,FACCTGRANGEID,FSTOCKSTATUSID,FSTOCKID,FSTOCKLOCID,FSTOCKORGID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FEXPENSENAME,FUNITID,FQTY,FAMOUNT) ");
            sql.AppendFormat(" select bal.FENTRYID,bal.FDIMEENTRYID,bal.FACCTGDIMEENTRYID,mat.FMATERIALID,mat.FNUMBER,dime.FACCTGRANGEID,inivdime.FSTOCKSTATUSID,inivdime.FSTOCKID,inivdime.FSTOCKLOCID,inivdime.FSTOCKORGID,", tempTableName);
            // The balance row's expense-name column gets the localized subtotal label, which marks
            // it as the total over its expense rows. The unit is the material's base unit.
            sql.AppendFormat(" inivdime.FLOT,inivdime.FBOMID,inivdime.FMTONO,inivdime.FAUXPROPID,'{0}',matb.FBASEUNITID, bal.FQTY,bal.FAMOUNT ", ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FIN));
            sql.AppendFormat(" from  {0} bal ", this.GetSplitTable("T_HS_InivBalance", false));
            sql.AppendFormat(" inner join {0} inivDime on bal.FDIMEENTRYID = inivDime.FENTRYID ", "T_HS_InivStockDimension");
            sql.AppendFormat(" inner join {0} dime on bal.FACCTGDIMEENTRYID = dime.FENTRYID ", "T_HS_StockDimension");
            sql.AppendFormat(" inner join {0} mat on inivDime.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
            sql.AppendFormat(" inner join {0} matb on matb.FMATERIALID = mat.FMATERIALID ", "T_BD_MATERIALBASE");
            // The inner join to the stock table keeps only rows with a stock record and supplies
            // the stock alias used by the stock number range in GetFilterSQL.
            sql.AppendFormat(" inner join {0} stock on inivDime.FSTOCKID = stock.FSTOCKID ", "t_BD_Stock");
            sql.AppendFormat(" where  bal.FID = @FACCTGID1 and bal.FENDINITKEY='0' and bal.FQTY = 0 and bal.FAMOUNT <> 0 and dime.FVALUATIONMETHOD in ('0','1') ");//金额不为0 库存单据件数为0 (关闭负在途核算 因为负在途会冲销) 动平均加权平均
            // For example, a dimension with rows (qty 0, amount 50) and (qty 10, amount 100) keeps
            // the first row. A dimension whose rows all have qty 0 yields nothing.
            sql.AppendFormat(" and bal.FACCTGDIMEENTRYID in (select distinct FACCTGDIMEENTRYID from {0} ba  ", this.GetSplitTable("T_HS_InivBalance", false));
            sql.AppendFormat(" where ba.FID = @FACCTGID2 and ba.FENDINITKEY='0' and ba.FQty<>0 ) ");//该核算维度下存在库存单据件数不为0的单据,也就是该核算维度在期内是有发生库存单据的        
            // The filter text uses the aliases MAT, dime, inivdime and stock from this query.
            // Building it also fills custParam with @FACCTGID1 and @FACCTGID2, so it must happen
            // before the execute call below.
            sql.AppendLine(GetFilterSQL(filter));
            FINDBUtils.ExecuteWithTime(this.Context, sql.ToString(), custParam);

            // When expense detail is requested, each balance row already in the scratch table gets
            // one extra row per expense entry with the same FENTRYID.
            if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXEXPENSE"]))
            {
                sql.Clear();
                sql.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
                sql.AppendFormat(" (FENTRYID,FDIMEENTRYID,FACCTGDIMEENTRYID,FMATERIALID,FMATERIALNUMBER,FACCTGRANGEID,FSTOCKSTATUSID,FSTOCKID,FSTOCKLOCID,FSTOCKORGID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FEXPENSEID,FEXPENSENUMBER,FEXPENSENAME,FUNITID,FAMOUNT) ");
                // Dimension columns are copied from the balance rows in the scratch table, so
                // expense rows share their parent's FDIMEENTRYID. FQTY is left at its default of
                // 0.
                sql.AppendFormat(" select bal.FENTRYID,bal.FDIMEENTRYID,bal.FACCTGDIMEENTRYID,bal.FMATERIALID,bal.FMATERIALNUMBER,bal.FACCTGRANGEID,bal.FSTOCKSTATUSID,bal.FSTOCKID,bal.FSTOCKLOCID,bal.FSTOCKORGID,bal.FLOTID,bal.FBOMID,bal.FMTONO,bal.FAUXPROPID,balE.FEXPENSESITEMID,exp.FNUMBER,expL.FNAME,bal.FUNITID,balE.FEXPENSESAMOUNT ");
                sql.AppendFormat(" from  {0} bal ", tempTableName);
                sql.AppendFormat(" inner join {0} balE on bal.FENTRYID=balE.FENTRYID ", this.GetSplitTable("T_HS_InivBalanceExp", false));
                sql.AppendFormat(" inner join {0} exp on balE.FEXPENSESITEMID=exp.FEXPID ", "T_BD_EXPENSE");
                sql.AppendFormat(" left join {0} expL on exp.FEXPID=expL.FEXPID and expL.FLOCALEID = {1} ", "T_BD_EXPENSE_L", this.Context.UserLocale.LCID);
                // This insert has no parameters because the locale id is formatted into the text.
                FINDBUtils.ExecuteWithTime(this.Context, sql.ToString(), null);
            }

            //执行动态分析表
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTableName);
        }
        /// <summary>
        /// 更新特殊列：如调整单
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        protected virtual void UpdateSpecialField(string tempTableName, IRptParams filter)
        {
            //核算辅助属性
            FlexParameters oParameters = new FlexParameters("", 1);
            // Writes display text for each auxiliary property id into FAUXPROP in the scratch
            // table. The next call does the same for stock locations.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, oParameters, tempTableName, "FAUXPROPID", "FAUXPROP");
            //库存仓位
            FlexParameters Loc = new FlexParameters("", 2);
            CommonFunction.GetFlexShowName(this.Context, Loc, tempTableName, "FSTOCKLOCID", "FSTOCKLOC");

            StringBuilder sql = new StringBuilder();
            // Matches on FDIMEENTRYID, so a balance row and its expense rows all get the same
            // adjustment bill fields.
            sql.AppendFormat(" merge into {0} T0 using ", tempTableName);
            sql.AppendFormat(" (select adj.FID,adjE.FENTRYID,adj.FBILLNO,adjE.FDIMEENTRYID,adjE.FSEQ ");
            sql.AppendFormat(" from {0} adj ", "T_HS_AdjustmentBill");
            sql.AppendFormat(" inner join {0} adjE on adj.FID = adjE.FID ", "T_HS_AdjustmentBillEntry");
            // Only bills of the initial dimension adjustment source type under the resolved
            // accounting id are considered.
            sql.AppendFormat(" where adj.FACCTGID = @FACCTGID and adj.FFROMTYPE='{0}') T on (T0.FDIMEENTRYID=T.FDIMEENTRYID) ", Convert.ToInt32(AdjustFromType.InitDimeAdj));//只更新关联了该核算组织/会计政策/会计期间的,但是状态为创建/审核看调整原因,如果为冲销,则不更新
            sql.AppendFormat(" when matched then update set T0.FADJUSTBILLID = T.FID,T0.FADJUSTBILLNO = T.FBILLNO,T0.FADJUSTENTRYID=T.FENTRYID,T0.FADJUSTBILLSEQ = T.FSEQ ");

            // The insert parameters are discarded here and replaced by the single @FACCTGID
            // parameter this merge needs.
            custParam.Clear();
            custParam.Add(new SqlParam("@FACCTGID", KDDbType.Int64, AcctgID));
            DBUtils.Execute(this.Context, sql.ToString(), custParam);
        }
        /// <summary>
        /// Besides returning the WHERE fragment, this resolves AcctgID and rebuilds custParam.
        /// Every fragment starts with " and", and with no optional filters only the two
        /// accounting-id parameters are produced.
        /// </summary>
        protected virtual string GetFilterSQL(IRptParams filter)
        {
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            StringBuilder sbWhere = new StringBuilder();
            custParam.Clear();
            //当前会计主体
            long acctgSystemID = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]);
            long org = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGORGID_Id"]);
            long policy = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTPOLICYID_Id"]);
            int year = Convert.ToInt32(filter.FilterParameter.CustomFilter["Year"]);
            int period = Convert.ToInt32(filter.FilterParameter.CustomFilter["Period"]);
            // The accounting id is looked up from system, organization, policy, year and period.
            // Both balance-table conditions filter on it.
            AcctgID = CommonFunction.GetAcctgID(this.Context, acctgSystemID, org, policy, year, period);

            // The same value is bound twice because the main query and its subquery use different
            // parameter names.
            custParam.Add(new SqlParam("@FACCTGID1", KDDbType.Int64, AcctgID));
            custParam.Add(new SqlParam("@FACCTGID2", KDDbType.Int64, AcctgID));

            if (Convert.ToInt64(customFilter["MATERIALID_Id"]) != 0)
            {
                // An inclusive range on material number, compared as text. Either bound may be
                // given alone.
                custParam.Add(new SqlParam("@FBEGINMATERIAL", KDDbType.String, (customFilter["MATERIALID"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" and  MAT.FNUMBER>=@FBEGINMATERIAL ");
            }
            if (Convert.ToInt64(customFilter["ENDMATERIALID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@FENDMATERIAL", KDDbType.String, (customFilter["ENDMATERIALID"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" and  MAT.FNumber<=@FENDMATERIAL ");
            }

            if (!ListUtils.IsEmpty((customFilter["ACCTGRANGEIDS"] as DynamicObjectCollection)))
            {
                // The selected ids are joined into an IN list; for example, ids 101 and 102 give
                // "in (101,102)". The next block does the same for stock organizations.
                List<string> acctgrangeIds = ((customFilter["ACCTGRANGEIDS"] as DynamicObjectCollection)).Select(i => Convert.ToString(i["ACCTGRANGEIDS_ID"])).ToList();
                sbWhere.AppendFormat(" and dime.FACCTGRANGEID in ({0}) ", string.Join(",", acctgrangeIds));
            }
            if (!ListUtils.IsEmpty((customFilter["STOCKORGIDS"] as DynamicObjectCollection)))
            {
                List<string> stockorgIds = ((customFilter["STOCKORGIDS"] as DynamicObjectCollection)).Select(i => Convert.ToString(i["STOCKORGIDS_ID"])).ToList();
                sbWhere.AppendFormat(" and inivdime.FSTOCKORGID in ({0}) ", string.Join(",", stockorgIds));
            }

            if (Convert.ToInt64(customFilter["STOCKID_Id"]) != 0)
            {
                // An inclusive text range on stock number through the stock alias joined in
                // BuildTempTable. Either bound may be given alone.
                custParam.Add(new SqlParam("@FBEGINSTOCK", KDDbType.String, (customFilter["STOCKID"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" and  stock.FNUMBER >=@FBEGINSTOCK ");
            }
            if (Convert.ToInt64(customFilter["ENDSTOCKID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@FENDSTOCK", KDDbType.String, (customFilter["ENDSTOCKID"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" and stock.FNUMBER <=@FENDSTOCK ");
            }
            return sbWhere.ToString();
        }
        /// <summary>
        /// 转储到报表临时表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        protected virtual void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            // Uses the user's sort when one is set; otherwise it sorts by material, then by stock
            // dimension entry.
            string seqSort = string.IsNullOrWhiteSpace(filter.FilterParameter.SortString) ? "FMATERIALID asc,FDIMEENTRYID asc " : filter.FilterParameter.SortString;
            // The base class sequence template, formatted with the sort, gives the row-number
            // column added to the report table.
            string seqFld = string.Format(KSQL_SEQ, seqSort);

            StringBuilder sql = new StringBuilder();
            // select into creates the report table from the derived query, so the table has
            // exactly the columns projected below.
            sql.AppendFormat(" select T.*,{0} into {1} from ( ", seqFld, tableName);
            sql.AppendFormat(" select T0.FENTRYID,T0.FDIMEENTRYID,T0.FACCTGDIMEENTRYID,T0.FMATERIALID,T0.FMATERIALNUMBER,T1.FNAME FMATERIALNAME,T1.FSPECIFICATION FMODEL,T0.FEXPENSEID,T0.FEXPENSENUMBER,T0.FEXPENSENAME,T2.FNAME FUNIT,T0.FQTY,T0.FAMOUNT,", tempTableName);
            // Zero quantity gives price 0 instead of a division by zero. Otherwise the price is
            // the amount divided by the quantity, rounded to 6 places; for example, 50 / 4 gives
            // 12.5.
            sql.AppendFormat(" case T0.FQTY when 0 then 0  else Round(T0.FAMOUNT / T0.FQTY, 6) end FPRICE,T3.FNAME FSTOCK,T0.FSTOCKLOC,T4.FNUMBER FLOT,T5.FNUMBER FBOM,T0.FAUXPROP,T0.FMTONO,T6.FNAME FSTOCKORG,T10.FNAME FSTOCKSTATUS,");
            // Quantity digits come from each unit's precision. Price and amount digits are the
            // same literal values on every row.
            sql.AppendFormat(" T0.FACCTGRANGEID,T7.FNUMBER FACCTGRANGENUMBER,T8.FNAME FACCTGRANGENAME,T0.FADJUSTBILLID,T0.FADJUSTBILLSEQ,T0.FADJUSTBILLNO,T0.FADJUSTENTRYID,T9.FPRECISION FQTYDIGITS,{0} FPRICEDIGITS,{1} FAMOUNTDIGITS ", priceDigit, amountDigit);
            sql.AppendFormat(" from {0} T0 ", tempTableName);
            sql.AppendFormat(" left join {0} T1 on T0.FMATERIALID = T1.FMATERIALID and T1.FLOCALEID = {1} ", "t_bd_Material_l", this.Context.UserLocale.LCID);
            sql.AppendFormat(" left join {0} T2 on T0.FUNITID = T2.FUNITID and T2.FLOCALEID = {1} ", "T_BD_UNIT_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" left join {0} T3 on T0.FSTOCKID = T3.FSTOCKID and T3.FLOCALEID = {1}  ", "t_BD_Stock_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" left join {0} T4 on T0.FLOTID = T4.FLOTID ", "T_BD_LOTMASTER");
            sql.AppendFormat(" left join {0} T5 on T0.FBOMID = T5.FID ", "t_eng_bom");
            sql.AppendFormat(" left join {0} T6 on T0.FSTOCKORGID = T6.FORGID and T6.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            // Inner joins to the accounting range and unit tables drop rows whose range or unit
            // has no master record. The other lookups are left joins and only leave names empty.
            sql.AppendFormat(" inner join {0} T7 on T0.FACCTGRANGEID = T7.FACCTGRANGEID ", "T_HS_ACCTGRANGE");
            sql.AppendFormat(" left join  {0} T8 on T0.FACCTGRANGEID = T8.FACCTGRANGEID and T8.FLOCALEID = {1} ", "T_HS_ACCTGRANGE_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" inner join {0} T9 on T0.FUNITID = T9.FUNITID ", "T_BD_UNIT");
            sql.AppendFormat(" left join {0} T10 on T0.FSTOCKSTATUSID = T10.FSTOCKSTATUSID and T10.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" ) T where 1= 1 ");
            // Keeps only rows not linked to an adjustment bill; unlinked rows still hold the
            // default FADJUSTBILLID of 0.
            if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXNOADJUST"]))
            {
                sql.AppendFormat(" and FADJUSTBILLID = 0 ", tempTableName);
            }
            // The filter is applied to the outer projection, so it can refer to the computed and
            // renamed columns such as FPRICE and FSTOCK.
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                sql.AppendFormat(" and {0} ", filter.FilterParameter.FilterString);
            }

            FINDBUtils.ExecuteWithTime(this.Context, sql.ToString(), null);
        }
        #endregion 私有方法
    }

}
