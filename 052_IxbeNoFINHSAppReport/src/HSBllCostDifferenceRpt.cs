/*
 * Builds a cost difference report that, for each accounting process row in the chosen accounting
 * system, organization and policy, compares the amount from the in/out stock sequence table with
 * the row's own accounting amount, and stores the difference and the ratio.
 * BuilderReportSqlAndTempTable drives the work in a fixed order: it creates a session table, fills
 * it through BuildTempTable, resolves auxiliary property and location names in UpdateFlexItem,
 * copies the rows with localized names into the report table, and then drops the session table.
 * GetReportHeaders registers which per-row digit columns format which value columns.
 * GetReportTitles turns the same filter object into header titles. The currencyId field is set
 * while the rows are being built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using System.Data;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// Report class that hooks into AbstratCostReport through overrides. The three name properties
    /// give the filter keys for the policy, the year and the period, and the other overrides supply
    /// titles, precision, summaries and the report table.
    /// </summary>
    [Description("核算单据成本差异表")]
    public class HSBllCostDifferenceRpt : AbstratCostReport
    {
        /// <summary>
        /// Set in BuildTempTable from the selected accounting policy. GetReportTitles declares its
        /// own local with the same name and does not touch this field.
        /// </summary>
        private long currencyId;

        /// <summary>
        /// 初始化方法
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            #region 产品特性校验（演示版不校验）
            ProductModelContainer model = ProductModelContainerFactory.TryGetCurrent(base.Context);
            KDProduct kdProduct = model.KDProduct;
            // The JSCBHS feature check runs only when product information is available and the
            // build is not a demo version. In every other case initialization ends after the base
            // call.
            if (kdProduct != null && !kdProduct.BOS.IsDemoVersion)
            {
                FeatureVerifier.CheckFeature(base.Context, "JSCBHS");
            }
            #endregion
        }
        /// <summary>
        /// 会计政策ID字段名称
        /// </summary>
        public override string AcctPolicyName
        {
            // Key used to read the accounting policy id from the filter data.
            get { return "ACCTGPOLICYID_ID"; }
        }


        /// <summary>
        /// 会计年份字段名称
        /// </summary>
        public override string YearName
        {
            get { return "FCurrentYear"; }
        }

        /// <summary>
        /// 会计期间字段名称
        /// </summary>
        public override string PeriodName
        {
            get { return "FCurrentPeriod"; }
        }
        /// <summary>
        /// 取报表头信息
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // The precision mapping is rebuilt each time headers are requested, after the base has
            // built them. The report's digit columns then control how prices, amounts and the
            // ratio are shown.
            ReportHeader header = base.GetReportHeaders(filter);
            GenerateDecimalControlField();
            return header;
        }

        /// <summary>
        /// 增加需要拆分的对应表
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Marks the in/out stock sequence table as split. BuildTempTable resolves its physical
            // name through GetSplitTable before joining it.
            return new List<Tuple<string, bool?>>()
                {
                    new Tuple<string,bool?>("T_HS_OutInStockSeq",null)
                };
        }

        #region 显示控制
        /// <summary>
        /// 构造报表字段显示精度信息
        /// </summary>
        private void GenerateDecimalControlField()
        {
            // Each entry pairs a per-row digits column with the value column it formats.
            // FDIFFRATIODIGITS is not stored in the session table; TransferToRptTempTable derives
            // it as FAMOUNTDIGITS minus 2.
            List<DecimalControlField> dcFields = new List<DecimalControlField>();
            dcFields.Add(new DecimalControlField("FPRICEDIGITS", "FPRICE"));
            dcFields.Add(new DecimalControlField("FPRICEDIGITS", "FACCTGPRICE"));
            dcFields.Add(new DecimalControlField("FAMOUNTDIGITS", "FDIFFERENCE"));
            dcFields.Add(new DecimalControlField("FAMOUNTDIGITS", "FAMOUNT"));
            dcFields.Add(new DecimalControlField("FAMOUNTDIGITS", "FACCTGAMOUNT"));
            dcFields.Add(new DecimalControlField("FDIFFRATIODIGITS", "FDIFFERENCERATIO"));

            // Assigning a new list replaces any mapping from an earlier request rather than adding
            // to it.
            ReportProperty.DecimalControlFieldList = dcFields;
        }
        #endregion
        

        #region 报表抬头

        /// <summary>
        /// 获取报表抬头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles headerTitles = new ReportTitles();
            // Titles are filled only when an accounting system is selected. A null filter, a null
            // custom filter or a system id of 0 returns an empty title set. The system,
            // organization and policy entries are then read as referenced objects to get their
            // names.
            if (filter != null && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]) != 0)
            {
                DynamicObject condition = filter.FilterParameter.CustomFilter;
                long acctPolicyId = Convert.ToInt64(condition["AcctgPolicyId_Id"]);
                headerTitles.AddTitle("FHeadAcctgSystem", ((condition["AcctgSystemId"] as DynamicObject)["Name"]).ToString());
                headerTitles.AddTitle("FHeadAcctgOrg", ((condition["AcctgOrgId"] as DynamicObject)["Name"]).ToString());
                headerTitles.AddTitle("FHeadAcctgPolicy", ((condition["AcctgPolicyId"] as DynamicObject)["Name"]).ToString());
                headerTitles.AddTitle("FHeadPeriod", GetDateTitle(condition));
                // The currency comes from the accounting policy, the same way BuildTempTable gets
                // it.
                long currencyId = IxbeNo.FIN.App.Core.CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, acctPolicyId);
                Dictionary<long, string> currenyDic = IxbeNo.FIN.App.Core.CommonFunction.GetCurrentyNameDic(this.Context, currencyId.ToString());
                string currencyName = string.Empty;
                // The currency title is added only when the lookup returns a name for this exact
                // id. An empty dictionary or a missing key leaves the title out.
                if (!Kingdee.BOS.Util.ListUtils.IsEmpty(currenyDic)
                    && currenyDic.TryGetValue(currencyId, out currencyName))
                {
                    headerTitles.AddTitle("FHeadCurrency", currencyName);
                }
            }
            return headerTitles;
        }

        #endregion
        #region 创建临时表
        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base setup runs first. After that, all session table work stays inside one
            // SessionScope.
            base.BuilderReportSqlAndTempTable(filter, tableName);

            using (new SessionScope())
            {
                // CreateTempTable supplies only the column list. The platform returns the real
                // session table name that every later step must use.
                string tempTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_BllCostDifference", CreateTempTable());

                // The order matters here. Names can only be resolved after the ids are inserted,
                // and the copy reads those resolved name columns.
                BuildTempTable(tempTableName, filter);
                UpdateFlexItem(tempTableName, filter);
                TransferToRptTempTable(tableName, tempTableName, filter);

                // The session table is dropped only after the SELECT INTO has already copied its
                // rows into the report table.
                AppServiceContext.DBService.DropSessionTemplateTable(this.Context, tempTableName);
            }
        }

        /// <summary>
        /// Only quantity and the three amount columns are totalled. Prices and the difference ratio
        /// are left out of the summary rows.
        /// </summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            return new List<SummaryField>()
                            {
                                new SummaryField("FQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                new SummaryField("FAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                new SummaryField("FACCTGAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                new SummaryField("FDIFFERENCE",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
                            };
        }



        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <returns></returns>
        private string CreateTempTable()
        {
            // Column list for the session table. FID holds the process entry id. FAUXPROPNAME and
            // FSTOCKLOCNAME stay null until UpdateFlexItem fills them, and the two digits columns
            // repeat the same values on every row.
            string sql = string.Format(
@" ( 
            FID                   INT                 NOT NULL DEFAULT(0),
            FBILLDATE             DATETIME            NULL,
            FACCTGTIME            DATETIME            NULL,
            FBILLFORMID           VARCHAR(80)         NOT NULL DEFAULT(' '),
            FBILLID               INT                 NOT NULL DEFAULT(0), 
            FBILLENTRYID          INT                 NOT NULL DEFAULT(0), 
            FBILLSEQ              INT                 NOT NULL DEFAULT(0), 
            FINIVDIMEENTRYID      INT                 NOT NULL DEFAULT(0),
            FBILLNO               VARCHAR(80)         NOT NULL DEFAULT(' '),
            FMASTERID             INT                 NOT NULL DEFAULT(0),   
            FMATERIALID           INT                 NOT NULL DEFAULT(0), 
            FSTOCKORGID           INT                 NOT NULL DEFAULT(0), 
            FCARGOOWNERID         INT                 NOT NULL DEFAULT(0), 
            FSTOCKID              INT                 NOT NULL DEFAULT(0), 
            FSTOCKLOCID           INT                 NOT NULL DEFAULT(0),  
            FSTOCKLOCNAME         NVARCHAR(255)        NULL,
            FMTO                  NVARCHAR(255)        NULL,
            FLOT                  INT                 NOT NULL DEFAULT(0),
            FBOMID                INT                 NOT NULL DEFAULT(0),  
            FAUXPROPID            INT                 NOT NULL DEFAULT(0), 
            FAUXPROPNAME          NVARCHAR(255)        NULL ,
            FSTOCKSTATUSID        INT                 NOT NULL DEFAULT(0), 
            FOPERATETYPE          CHAR(1)             NOT NULL DEFAULT(' '), 
            FACCTGUNITID          INT                 NOT NULL DEFAULT(0),
            FQTY                  DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FPRICE                DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FAMOUNT               DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FACCTGPRICE           DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FACCTGAMOUNT          DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FDIFFERENCE           DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FDIFFERENCERATIO      DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FPRICEDIGITS          INT                 NOT NULL DEFAULT(0),
            FAMOUNTDIGITS         INT                 NOT NULL DEFAULT(0))");

            return sql;
        }
        #endregion
        #region 构建（插入）临时表
        /// <summary>
        /// 构建（插入）临时表
        /// <param name="tempTableName">临时表名</param>
        /// </summary>
        /// <param name="filter"></param>
        private void BuildTempTable(string tempTableName, IRptParams filter)
        {
            // Without an accounting system, nothing is inserted. The later steps then work on an
            // empty table.
            if (filter != null && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                int rate = 2;
                int currDigits = 4;
                DynamicObject para = null;
                para = filter.FilterParameter.CustomFilter;

                int currentPeriod = 0;
                int currentYear = 0;
                long acctSysId = 0;
                long acctOrgId = 0;
                long acctPolicyId = 0;

                acctSysId = Convert.ToInt64(para["ACCTGSYSTEMID_Id"]);
                acctOrgId = Convert.ToInt64(para["ACCTGORGID_Id"]);
                acctPolicyId = Convert.ToInt64(para["ACCTGPOLICYID_Id"]);
                currentPeriod = Convert.ToInt32(para["FCurrentYear"]);
                currentYear = Convert.ToInt32(para["FCurrentPeriod"]);
                // This accounting id limits which sequence rows the LEFT JOIN below can match.
                long acctingId = IxbeNo.FIN.App.Core.CommonFunction.GetAcctgID(this.Context, acctSysId, acctOrgId, acctPolicyId, currentPeriod, currentYear);
                currencyId = IxbeNo.FIN.App.Core.CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, acctPolicyId);
                // A price digits parameter of 0 or more overrides the currency's price digits,
                // while the amount digits always come from the currency. For example, a parameter
                // of 2 with a currency price precision of 6 gives FPRICEDIGITS = 2.
                int digitals = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
                rate = IxbeNo.FIN.App.Core.CommonFunction.GetCurrencyDecimal(this.Context, currencyId, out currDigits);
                if (digitals >= 0)
                {
                    currDigits = digitals;
                }
                StringBuilder insertSql = new StringBuilder();
                // The insert column order must match the SELECT list term by term. FBILLSEQ, FID
                // and FBILLNO take their values from FACCTGBILLSEQ, FEntryId and FACCTGBILLNO.
                insertSql.AppendFormat(" insert /*+append*/  into {0}  ", tempTableName);
                insertSql.AppendLine(" (FBILLFORMID, FBILLID,FBILLENTRYID,FBILLSEQ, FID,FBILLDATE,FACCTGTIME,FBILLNO,FINIVDIMEENTRYID,FMASTERID,FMATERIALID,FACCTGUNITID, ");
                insertSql.AppendLine(" FSTOCKORGID,FCARGOOWNERID, ");
                insertSql.AppendLine(" FSTOCKID,FSTOCKLOCID,FMTO,FLOT,FBOMID, ");
                insertSql.AppendLine(" FAUXPROPID,FSTOCKSTATUSID,FOPERATETYPE, ");
                insertSql.AppendLine(" FQTY,FPRICE,FAMOUNT,FACCTGPRICE,FACCTGAMOUNT,FDIFFERENCE,FDIFFERENCERATIO,FAMOUNTDIGITS,FPRICEDIGITS) ");
                insertSql.AppendLine(" SELECT  ");
                insertSql.AppendLine(" C.FBILLFORMID, C.FBILLID,C.FBILLENTRYID,C.FACCTGBILLSEQ AS FBILLSEQ,C.FEntryId,C.FBILLDATE,C.FACCTGDATE,C.FACCTGBILLNO,A.FINIVDIMEENTRYID,B.FMASTERID,MAT.FMATERIALID,C.FACCTGUNITID, ");
                insertSql.AppendLine(" B.FSTOCKORGID,B.FCARGOOWNERID,B.FSTOCKID, ");
                insertSql.AppendLine(" B.FSTOCKLOCID,ISNULL(B.FMTO,' ') AS FMTO,ISNULL(B.FLOT,0) AS FLOT,B.FBOMID, ");
                insertSql.AppendLine(" B.FAUXPROPID,B.FSTOCKSTATUSID, C.FOPERATETYPE, ");
                // Quantity is negated under the same condition that FieldAcctgAmount uses. For
                // example, FSEQFLAG = 0 with FACCTGQTY = 5 gives FQTY = -5.
                insertSql.AppendLine(" CASE WHEN (C.FSEQFLAG=0 OR (C.FBILLFORMID = 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1) ) THEN C.FACCTGQTY*-1    ELSE C.FACCTGQTY END  AS FQTY,");
                // FPRICE comes from the sequence table and is 0 when no sequence row matched.
                insertSql.AppendLine(" ISNULL(D.FAcctgPrice,0) AS FPRICE, ");
                insertSql.AppendFormat(" {0} AS FAMOUNT,", FieldAmount);
                insertSql.AppendLine(" C.FACCTGPRICE,");
                insertSql.AppendFormat(" {0} AS FACCTGAMOUNT,", FieldAcctgAmount);
                // The difference is sequence amount minus accounting amount. For example, 100 and
                // 90 give FDIFFERENCE = 10 and FDIFFERENCERATIO = 10/100*100 = 10. A sequence
                // amount of 0 gives a ratio of 0 instead of dividing by zero.
                insertSql.AppendFormat(" {0}-{1} AS FDIFFERENCE,", FieldAmount, FieldAcctgAmount);
                insertSql.AppendFormat(" CASE {0} WHEN 0 then 0 else ({0}-{1})/{0}*100   END  AS FDIFFERENCERATIO,", FieldAmount, FieldAcctgAmount);
                insertSql.AppendFormat(" {0} AS FAMOUNTDIGITS , {1} AS FPRICEDIGITS ", rate, currDigits);
                // The inner joins keep only balance rows that have a stock dimension, a process
                // row and a material master. The process row supplies the bill, quantity and
                // accounting amount.
                insertSql.AppendLine(" FROM   T_HS_TIMELYBALANCE A ");
                insertSql.AppendLine(" INNER JOIN T_HS_TIMELYSTOCKDIMENSION B  ON A.FINIVDIMEENTRYID = B.FENTRYID ");
                insertSql.AppendLine(" INNER JOIN T_HS_TIMELYPROCESS C ON C.FID = A.FID  ");
                insertSql.AppendLine(" INNER JOIN T_BD_MATERIAL MAT ON MAT.FMATERIALID=C.FMATERIALID ");

                // A row matches only when the bill form, bill, entry, accounting id and in/out
                // index (equal to FSEQFLAG) all agree. Rows with no match keep D null, so FPRICE
                // and FAMOUNT become 0.
                insertSql.AppendFormat(" LEFT JOIN {0} D ", GetSplitTable("T_HS_OutInStockSeq"));
                insertSql.AppendFormat(" ON D.FBILLFROMID=C.FBILLFORMID   AND D.FBILLID=C.FBILLID  AND D.FBILLENTRYID=C.FBILLENTRYID AND C.FSEQFLAG=D.FINOUTINDEX AND D.FACCTGID={0}  ", acctingId);
                int year = Convert.ToInt32(para["FCurrentYear"]);
                int startPeriod = Convert.ToInt32(para["FCurrentPeriod"]);
                // The start date defaults to the system date. It is replaced by the period start
                // whenever GetPeriodDateNext returns a period.
                DateTime startDate = AppServiceContext.GetSysDate(Context);
                CommonService cogaldero = new CommonService();
                var period = cogaldero.GetPeriodDateNext(this.Context, acctPolicyId, year, startPeriod);
                if (period != null)
                {
                    startDate = Convert.ToDateTime(period["startDate"].ToString());
                }

                // The window ends at the current system time, and that upper bound is exclusive.
                DateTime endDate = AppServiceContext.GetSysDate(Context);

                // Rows whose accounting bill number is 'AcctgInital' are excluded. The dates are
                // passed as formatted text into to_date.
                insertSql.AppendFormat(" WHERE C.FACCTGBILLNO <> 'AcctgInital' AND  C.FBILLDATE>=to_date('{0}','YYYY-MM-DD HH24:MI:SS') ", startDate.ToString("yyyy-MM-dd HH:mm:ss"));

                insertSql.AppendFormat(" AND C.FBILLDATE<to_date('{0}','YYYY-MM-DD HH24:MI:SS') ", endDate.ToString("yyyy-MM-dd HH:mm:ss"));

                // Balance rows are restricted to the selected system, organization and policy.
                // These values are long ids built directly into the text.
                insertSql.AppendFormat(" AND A.FACCTGSYSTEMID={0} ", acctSysId);
                insertSql.AppendFormat(" AND A.FACCTGORGID ={0} ", acctOrgId);
                insertSql.AppendFormat(" AND A.FACCTGPOLICYID={0} ", acctPolicyId);
                List<SqlParam> custParam = new List<SqlParam>();
                // Bill number and material bounds are added as named parameters and run together
                // with the insert. Source bill types are written directly into the text.
                GetOthersInOutFilter(para, insertSql, custParam);
                AppServiceContext.DBService.Execute(this.Context, insertSql.ToString(), custParam);
            }
        }
        /// <summary>
        /// Only operate type '3' rows carry a sequence amount. For example, a return adjustment
        /// with D amount 50 gives -50, and any other operate type gives 0, which makes the ratio 0
        /// for those rows.
        /// </summary>
        private string FieldAmount
        {
            get
            {
                string exp = string.Format(" (CASE WHEN C.FOPERATETYPE='3' THEN (CASE WHEN {0} THEN   ISNULL(D.FAcctgAmount,0)*-1 ELSE ISNULL(D.FAcctgAmount,0) END) ELSE 0 END)  ", AmountFilter);
                return exp;
            }
        }

        /// <summary>
        /// Uses the same condition as the FQTY sign, so the quantity and the accounting amount are
        /// negated together.
        /// </summary>
        private string FieldAcctgAmount
        {
            get
            {
                string exp = string.Format(" (CASE WHEN {0} THEN C.FACCTGAMOUNT*-1 ELSE C.FACCTGAMOUNT END) ", AcctgAmountFilter);
                return exp;
            }
        }

        /// <summary>
        /// Tests the return direction on the sequence row as the text 'RETURN'. AcctgAmountFilter
        /// tests the process row's direction as 1 instead.
        /// </summary>
        private string AmountFilter
        {
            get
            {
                string exp = "(D.FBillFromId='HS_AdjustmentBill' AND D.FTransferDirect='RETURN')";
                return exp;
            }
        }
        private string AcctgAmountFilter
        {
            get
            {
                string exp = "(C.FSEQFLAG=0 OR (C.FBILLFORMID = 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1))";
                return exp;
            }
        }

        #endregion
        #region 更新临时表中辅助属性的显示名称字段
        /// <summary>
        /// 更新临时表中辅助属性的显示名称字段
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void UpdateFlexItem(string tempTableName, IRptParams filter)
        {
            //辅助属性
            FlexParameters fp1 = new FlexParameters("", 1);
            // Reads the ids in FAUXPROPID and writes display text into FAUXPROPNAME, and the next
            // call does the same for locations. Both must run after the insert has filled the ids.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context,fp1, tempTableName, "FAUXPROPID", "FAUXPROPNAME");

            FlexParameters fp = new FlexParameters("", 2);
            CommonFunction.GetFlexShowName(this.Context, fp, tempTableName, "FSTOCKLOCID", "FSTOCKLOCNAME");
        }
        #endregion
        #region 转移临时表

        /// <summary>
        /// 将临时表转移到本地临时表中
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            // Builds a single SELECT INTO that copies the session rows into the report table and
            // replaces ids with numbers and localized names.
            StringBuilder sql = new StringBuilder();

            // FMASTERID is replaced by the material number, and names that are missing become a
            // single space through ISNULL.
            sql.AppendFormat(" SELECT T.FBILLFORMID, T.FBILLID,T.FBILLENTRYID,T.FBILLSEQ, T.FBILLDATE,T.FBILLNO, MAT.FNUMBER AS FMASTERID,ISNULL(MATL.FNAME,' ') AS FMASTERNAME,");
            sql.AppendFormat(" ISNULL(MATL.FSPECIFICATION,' ') AS FSPECIFICATION,ISNULL(STORG.FNAME,' ') AS FSTOCKORGNAME,ISNULL(ORG.FNAME,' ') AS FCARGOOWNERNAME,ISNULL(STOCK.FNAME,' ') AS FSTOCKNAME,");
            sql.AppendFormat(" T.FSTOCKLOCNAME,FSTOCKLOCID,ISNULL(MATYPE.FNAME,' ') AS FCATEGORYNAME,FMTO,LOT.FNUMBER AS FLOT,FBOMID,ISNULL(BOM.FNUMBER,' ') AS FBOMNUMBER,");
            sql.AppendFormat(" T.FAUXPROPNAME,T.FAUXPROPID,ISNULL(STSTATU.FNAME,' ') AS FSTOCKSTATUSNAME,");
            sql.AppendFormat(" META.FNAME AS FOPERATETYPENAME, ");
            sql.AppendFormat(" ISNULL(UNITL.FNAME,' ') AS FUNITNAME,T.FQTY,T.FPRICE,T.FAMOUNT,T.FACCTGPRICE,T.FACCTGAMOUNT,T.FDIFFERENCE,T.FDIFFERENCERATIO,");
            // FDIFFRATIODIGITS is two fewer than the amount digits. For example, FAMOUNTDIGITS = 2
            // gives 0 decimals for the ratio. KSQL_SEQ is formatted with T.FID to add the sequence
            // column.
            sql.AppendFormat(" T.FPRICEDIGITS,T.FAMOUNTDIGITS,T.FAMOUNTDIGITS-2 as FDIFFRATIODIGITS, {0}", string.Format(KSQL_SEQ, "T.FID"));
            // SELECT INTO creates the report table under the name passed in by the caller.
            sql.AppendFormat(" INTO   {0}", tableName);
            sql.AppendFormat(" FROM   {0} T", tempTableName);
            // Each name join uses the current user's locale LCID, so names appear in the user's
            // language.
            sql.AppendFormat(" LEFT JOIN {0} MATL ON MATL.FMATERIALID=T.FMATERIALID AND MATL.FLOCALEID = {1} ", "t_bd_Material_l", this.Context.UserLocale.LCID);
            // This is an inner join, so rows whose material has no master record are dropped from
            // the report.
            sql.AppendFormat(" INNER JOIN {0} MAT ON MAT.FMATERIALID=T.FMATERIALID ", "t_bd_Material");
            sql.AppendFormat(" LEFT JOIN {0} STORG ON STORG.FORGID=T.FSTOCKORGID AND STORG.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" LEFT JOIN {0} ORG ON ORG.FORGID=T.FCARGOOWNERID AND ORG.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" LEFT JOIN {0} STOCK ON STOCK.FSTOCKID=T.FSTOCKID AND STOCK.FLOCALEID = {1} ", "t_BD_Stock_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" LEFT JOIN {0} MATBASE ON MATBASE.FMATERIALID=T.FMATERIALID", "t_BD_MaterialBase");
            sql.AppendFormat(" LEFT JOIN {0} MATYPE ON MATYPE.FCATEGORYID=MATBASE.FCATEGORYID AND MATYPE.FLOCALEID = {1} ", "T_BD_MATERIALCATEGORY_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" LEFT JOIN {0} BOM  ON BOM.FID = T.FBOMID ", "t_eng_bom");
            sql.AppendFormat(" LEFT JOIN {0} STSTATU ON STSTATU.FStockStatusId=T.FSTOCKSTATUSID AND STSTATU.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" LEFT JOIN {0} UNITL ON UNITL.FUNITID=T.FACCTGUNITID AND UNITL.FLOCALEID = {1} ", "T_BD_UNIT_L", this.Context.UserLocale.LCID);
            sql.AppendFormat(" LEFT JOIN {0} META ON META.FID = T.FBILLFORMID AND META.FLOCALEID = {1} ", "t_meta_objecttype_L", this.Context.UserLocale.LCID);
            // The lot id is replaced by the lot number, and a lot with no master record gives
            // null.
            sql.AppendFormat("LEFT JOIN {0} LOT ON T.FLOT=LOT.FLOTID  ", "T_BD_LOTMASTER");
            AppServiceContext.DBService.Execute(this.Context, sql.ToString());
        }

        /// <summary>
        /// Formats the year and the period through the localized resource pattern. For example,
        /// period 3 shows the year followed by period 3.
        /// </summary>
        private string GetDateTitle(DynamicObject filterObject)
        {
            string stringDate = string.Empty;
            int year = Convert.ToInt32(filterObject["FCurrentYear"]);
            int startPeriod = Convert.ToInt32(filterObject["FCurrentPeriod"]);
            stringDate = string.Format(ResManager.LoadKDString("{0}年{1}期", "003203000020481", SubSystemType.FIN), year, startPeriod);
            return stringDate;
        }

        /// <summary>
        /// Appends optional filters to the insert SQL. Each bound is added only when its filter
        /// value is present.
        /// </summary>
        private static void GetOthersInOutFilter(DynamicObject para, StringBuilder insertSql, List<SqlParam> custParam)
        {
            // The bill number bounds are inclusive text comparisons on FACCTGBILLNO, passed as
            // parameters.
            if (!string.IsNullOrEmpty(Convert.ToString(para["FStartBILLNO"])))
            {
                insertSql.AppendFormat(" AND C.FACCTGBILLNO>=@FStartBILLNO ");
                custParam.Add(new SqlParam("@FStartBILLNO", KDDbType.String, para["FStartBILLNO"]));
            }
            if (!string.IsNullOrEmpty(Convert.ToString(para["FENDBILLNO"])))
            {
                insertSql.AppendFormat(" AND C.FACCTGBILLNO<=@FENDBILLNO ");
                custParam.Add(new SqlParam("@FENDBILLNO", KDDbType.String, para["FENDBILLNO"]));
            }
            DynamicObjectCollection srcBill = para["SrcBillTypeId"] as DynamicObjectCollection;

            if (srcBill != null && srcBill.Count > 0)
            {
                string srcBillType = string.Empty;
                // Blank type ids are skipped, and single quotes are doubled before each id is
                // embedded in the quoted IN list.
                string[] srcArr = srcBill.Where(i => !string.IsNullOrWhiteSpace(Convert.ToString(i["SrcBillTypeId_Id"])))
                    .Select(i => ((DynamicObject)i)["SrcBillTypeId_Id"].ToString().Replace("'", "''"))
                    .ToArray();
                srcBillType = string.Format("'{0}'", string.Join("','", srcArr));
                if (!string.IsNullOrEmpty(srcBillType))
                {
                    insertSql.AppendFormat(" AND C.FBILLFORMID in ({0}) ", srcBillType);
                }
            }

            // An id of "0" means no bound was chosen. Otherwise the selected material's Number is
            // compared, as an inclusive text range, against MAT.FNUMBER.
            if (Convert.ToString(para["FMATERIALID_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@MATERIALID", KDDbType.String, (para["FMATERIALID"] as DynamicObject)["Number"]));
                insertSql.AppendLine(" AND MAT.FNUMBER >=@MATERIALID ");
            }
            if (Convert.ToString(para["FENDMATERIALID_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@ENDMATERIALID", KDDbType.String, (para["FENDMATERIALID"] as DynamicObject)["Number"]));
                insertSql.AppendLine(" AND MAT.FNUMBER <=@ENDMATERIALID ");
            }
        }
        #endregion
    }
}
