/*
 * Builds an inventory receive/send summary report from the timely-balance tables. For each
 * material and stock dimension in the chosen accounting system, organization, policy and date
 * range, it reports opening, received, sent and closing quantity, price and amount.
 * BuilderReportSqlAndTempTable drives the work: it creates a session temp table and fills it
 * through one three-part UNION ALL (opening rows, movement rows, balance rows). It then writes
 * auxiliary-property and stock-location display names into it, groups it into the report table
 * with master-data names, and drops it. GetOthersInOutFilter supplies the WHERE fragment, joins
 * and bound parameters shared by all three parts, and the summary methods give total rows
 * amount-weighted prices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;

using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.Util;
using Kingdee.BOS.ProductModel;

using IxbeNo.BD.Contracts;
using System.Data.SqlClient;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 即时收发汇总表
    /// </summary>
    [Description("即时收发汇总表")]
    public class HSTimelyInOutSumRpt : SysReportBaseService
    {
        //本位币Ids
        private long currencyId;

        /// <summary>
        /// Pattern GetDateTitle uses to print both ends of the period at day precision with
        /// slashes.
        /// </summary>
        private string yyyyMMdd
        {
            get
            {
                return "yyyy/MM/dd";
            }
        }

        private string yyyyMM
        {
            get
            {
                return "yyyy/MM";
            }
        }

        /// <summary>
        /// 初始化方法
        /// 可以设置报表的表头是否显示启用禁用或者显示业务流程状态,设置默认快捷过滤方案,设置默认是否显示辅助属性,设置报表、单据双击跳转
        /// </summary>
        public override void Initialize()
        {
            #region 校验bug190467报表按组织过滤
            // Adjusts ReportProperty through the shared helper before the base initialization and
            // before the settings below are applied.
            CommonFunction.SetReportPropertyDisableQueryContext(this.Context, this.ReportProperty);
            #endregion

            base.Initialize();
            // The detail report opened from a row is named by that row's FDetailReportFormID
            // value, which TransferToRptTempTable sets to one constant form id for every row.
            ReportProperty.DetailReportFormIdFieldName = "FDetailReportFormID";
            //报表种类详情报表
            ReportProperty.DetailReportType = ReportType.REPORTTYPE_DETAIL;
            // Turns on group summary rows; their columns are described by GetSummaryColumnInfo and
            // GetSummaryColumsSQL.
            this.ReportProperty.IsGroupSummary = true;
            //增加替代
            ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALPKID", "FMATERIALNUMBER");
            ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKPKID", "FSTOCKNAME");

            #region V3.1增加计时商业版插件，不让使用功能
            // The feature check runs only when a product is present and it is not a demo version;
            // with a demo version, or a null KDProduct, initialization ends without it.
            ProductModelContainer container = ProductModelContainerFactory.TryGetCurrent(base.Context);
            if (container.KDProduct != null)
            {
                if (!container.KDProduct.BOS.IsDemoVersion)
                {
                    FeatureVerifier.CheckFeature(base.Context, "JSCBHS");
                }
            }
            #endregion
        }

        /// <summary>
        /// 设置金额/单价控制小数位字段
        /// </summary>
        private void GenerateDecimalControlField()
        {
            // Ties each price column to the per-row digit count in FPRICEDIGITS and each amount
            // column to FAMOUNTDIGITS; TransferToRptTempTable writes both digit columns as
            // constants into every row, so all rows of one report share one precision.
            var tempList = new List<DecimalControlField>();
            tempList.Add(new DecimalControlField("FPRICEDIGITS", "FRECEIVEPrice"));
            tempList.Add(new DecimalControlField("FPRICEDIGITS", "FSENDPrice"));
            tempList.Add(new DecimalControlField("FPRICEDIGITS", "FENDPrice"));
            tempList.Add(new DecimalControlField("FPRICEDIGITS", "FINITIALPrice"));
            tempList.Add(new DecimalControlField("FAMOUNTDIGITS", "FRECEIVEAmount"));
            tempList.Add(new DecimalControlField("FAMOUNTDIGITS", "FSENDAmount"));
            tempList.Add(new DecimalControlField("FAMOUNTDIGITS", "FENDAmount"));
            tempList.Add(new DecimalControlField("FAMOUNTDIGITS", "FINITIALAmount"));
            this.ReportProperty.DecimalControlFieldList = tempList;
        }

        /// <summary>
        /// 获取报表表头信息
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // The decimal-control list is rebuilt on each header request before the base builds
            // the headers, so it is in place whenever headers are produced.
            GenerateDecimalControlField();
            return base.GetReportHeaders(filter);
        }

        /// <summary>
        /// 设置表头显示等信息
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are filled only when a custom filter exists and names a non-zero accounting
            // system; otherwise an empty ReportTitles is returned.
            ReportTitles title = new ReportTitles();
            //表头列表赋值; 
            //核算体系 核算组织 编制期间 计价方法           
            if (filter != null && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]) != 0)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                long acctPolicyId = Convert.ToInt64(customFilter["AcctgPolicyId_Id"]);

                // The accounting system and organization objects are read without a null test, so
                // a non-zero system id is expected to come with both objects loaded; the policy
                // name is added only when its object is present.
                title.AddTitle("FACCTGSYSTEMNAME", (customFilter["AcctgSystemId"] as DynamicObject)["Name"].ToString());
                title.AddTitle("FACCTGORGNAME", (customFilter["AcctOrgId"] as DynamicObject)["Name"].ToString());
                if (customFilter["AcctgPolicyId"] != null)
                {
                    title.AddTitle("FACCTPOLICYNAME", (customFilter["AcctgPolicyId"] as DynamicObject)["Name"].ToString());
                }
                title.AddTitle("FHeadPeriod", GetDateTitle(customFilter));
                // The valuation-method title is the fixed localized text from FvaluaTionName, not
                // a value read from the filter.
                title.AddTitle("FValuationMethod", this.FvaluaTionName);
            }
            return title;
        }

        /// <summary>
        /// 取查询所得的数据临时表
        /// </summary>
        /// <param name="tableName">报表临时表表名</param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Base setup runs first; everything after it works in a session-scoped temp table and
            // writes the final rows into tableName.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            using (new SessionScope())
            {
                //创建临时表
                string sqlTabCode = CreateListTempTableSql();
                // CreateSessionTemplateTable returns the actual table name, which is passed to
                // every later step and dropped at the end; the column layout comes from
                // CreateListTempTableSql.
                string listtabName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_TimelyInOutSUM", sqlTabCode);

                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                // The accounting policy selects the currency whose decimal settings drive amount
                // rounding; the same id also filters the balance rows in GetOthersInOutFilter.
                long iPolicyID = Convert.ToInt64(customFilter["AcctgPolicyId_Id"]);

                currencyId = CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, iPolicyID);
                // Both defaults are overwritten by GetCurrencyDecimal: CurAmountDigits by its
                // return value and roundType through the out parameter.
                int CurAmountDigits = 2;
                int roundType = 4;
                int FPriceDigits = BillExtension.GetValue<int>(filter.ParameterData, "FPRICEDIGITS");
                CurAmountDigits = CommonFunction.GetCurrencyDecimal(this.Context, currencyId, out roundType);
                // A non-negative FPRICEDIGITS from the report parameters replaces the currency
                // value, and roundType then goes to TransferToRptTempTable as the price digit
                // count. For example, FPRICEDIGITS 6 rounds end prices to 6 places, while a
                // negative value keeps what GetCurrencyDecimal returned.
                if (FPriceDigits >= 0)
                {
                    roundType = FPriceDigits;
                }

                //插入不包括Begin的pk
                InsertDataToTempTableByDatarowFid(listtabName, filter, CurAmountDigits);
                //修正辅助属性字段
                UpdateFlexItem(listtabName, filter);
                //把数据插入报表临时表
                TransferToRptTempTable(tableName, listtabName, filter, CurAmountDigits, roundType);
                // Reached after insert, name fill and transfer, in that order. UpdateFlexItem
                // needs the inserted rows, and TransferToRptTempTable groups on the names it
                // writes. The working table is then dropped inside the same session scope.
                IxbeNo.FIN.App.Core.AppServiceContext.DBService.DropSessionTemplateTable(this.Context, listtabName);
            }
        }

        private string CreateTempTable()
        {
            return string.Empty;
        }

        /// <summary>
        /// 期初结存
        /// </summary>
        private string BeginningPeriod
        {
            get
            {
                return ResManager.LoadKDString("期初结存", "003203000001348", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// 期末结存
        /// </summary>
        private string EndPeriod
        {
            get
            {
                return ResManager.LoadKDString("期末结存", "003203000001357", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// 移动平均法
        /// </summary>
        private string FvaluaTionName
        {
            get
            {
                return ResManager.LoadKDString("移动平均法", "003203000020723", SubSystemType.FIN);
            }
        }

        private string UnitName = string.Empty;

        private void UpdateFlexItem(string tempTableName, IRptParams filter)
        {
            // Fills FASSIPROPNAME from each row's FAUXPROPID, using FlexParameters built with 1,
            // as GetAuxpropSql also does.
            FlexParameters FAssiParam = new FlexParameters("", 1);

            //辅助属性
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, FAssiParam, tempTableName, "FAUXPROPID", "FASSIPROPNAME");
            //仓位
            FlexParameters FSLParam = new FlexParameters("", 2);
            // Then fills FSTOCKPLACENAME from FSTOCKLOCID, using the set built with 2. Both name
            // columns are nullable and are left out of BuildInsertField, so they stay empty until
            // this runs.
            CommonFunction.GetFlexShowName(this.Context, FSLParam, tempTableName, "FSTOCKLOCID", "FSTOCKPLACENAME");

        }

        /// <summary>
        /// 根据各个表的单据标识将数 据插入到报表按各张单据的临时表
        /// </summary>
        /// <param name="listTempTable">各种单据类型的排序，汇总完行后的临时表</param>
        /// <param name="filter">报表条件</param>
        ///  <param name="FAmountDigits">报表条件</param>
        /// <returns></returns>
        private void InsertDataToTempTableByDatarowFid(string listTempTable, IRptParams filter, int FAmountDigits)
        {
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // With no custom filter nothing is inserted, so the working table stays empty and the
            // report has no rows.
            if (customFilter == null)
            {
                return;
            }

            StringBuilder sqlInsert = new StringBuilder();
            List<SqlParam> sqlParams = new List<SqlParam>();
            string joinMaster = string.Empty;
            string joinAuxprop = string.Empty;
            // The shared WHERE fragment can reference the aliases MAT, LOT and AUX. joinMaster,
            // customFilterSql and joinAuxprop supply those joins and are appended to each of the
            // three SELECTs together with it. sqlParams is filled here and bound once to the
            // single command.
            string condition = GetOthersInOutFilter(customFilter, sqlParams, out joinMaster, out joinAuxprop);

            string customFilterSql = string.Empty;
            // The lot join is added under the same test GetOthersInOutFilter uses for its
            // LOT.fnumber clause, so the alias exists whenever that clause is present. Being an
            // inner join, it also drops rows whose lot has no master record.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customFilter["FLot"]))
            {
                customFilterSql = string.Format(" inner JOIN {0} LOT ON B.FLOT=LOT.FLOTID  ", "T_BD_LOTMASTER");
            }
            // The column order of every SELECT below must match BuildInsertField: 19 dimension
            // columns, then receive, send, initial and end, each as quantity, price, amount.
            sqlInsert.AppendFormat("  INSERT INTO {0} {1} ", listTempTable, BuildInsertField());
            // First part: opening rows, marked by FACCTGBILLNO 'AcctgInital'. They get a null
            // FBILLDATE and FBILLID 0, so they leave MINBILLDATE and MAXBILLDATE untouched, and
            // only their initial columns are non-zero.
            sqlInsert.Append(" SELECT C.FID,NULL AS FBILLDATE,0 as FBILLID,C.FENTRYID,C.FACCTGINDEX, C.FACCTGBILLNO,C.FBILLDATE AS FACCTGDATE , C.FMATERIALID, C.FSEQFLAG,   ");
            sqlInsert.Append(" C.FBILLFORMID, B.FLOT, B.FAUXPROPID,B.FBOMID, B.FMTO, B.FCARGOOWNERID, B.FSTOCKORGID,    ");
            sqlInsert.Append(" B.FSTOCKID ,B.FSTOCKLOCID,B.FSTOCKSTATUSID ,");
            sqlInsert.Append(" 0  AS FRECEIVEQTY     ,");
            sqlInsert.Append(" 0  AS FRECEIVEPRICE   ,");
            sqlInsert.Append(" 0  AS FRECEIVEAMOUNT  ,");
            sqlInsert.Append(" 0  AS FSENDQTY        ,");
            sqlInsert.Append(" 0  AS FSENDPRICE      ,");
            sqlInsert.Append(" 0  AS FSENDAMOUNT     ,");
            sqlInsert.Append(" ISNULL(C.FACCTGQTY,0) AS FINITIALQTY ,");
            // Opening unit price is amount after divided by quantity, 0 when the quantity is 0.
            // For example, FAMOUNTAFTER 100 and FACCTGQTY 4 give 25. Only the amount is rounded,
            // to the currency digits.
            sqlInsert.Append(" ISNULL(CASE WHEN C.FACCTGQTY=0 THEN 0 ELSE C.FAMOUNTAFTER/C.FACCTGQTY END,0) AS FINITIALPRICE   ,");
            sqlInsert.AppendFormat(" ROUND(ISNULL(C.FAMOUNTAFTER,0),{0}) AS FINITIALAMOUNT, ", FAmountDigits);
            sqlInsert.Append(" 0  AS FENDQTY ,");
            sqlInsert.Append(" 0  AS FENDPRICE   ,");
            sqlInsert.Append(" 0  AS FENDAMOUNT");
            // All three parts join balance, stock dimension and process rows the same way; A.FID
            // links a balance row to its process rows.
            sqlInsert.Append(" FROM   T_HS_TIMELYBALANCE A ");
            sqlInsert.Append(" INNER JOIN T_HS_TIMELYSTOCKDIMENSION B  ON A.FINIVDIMEENTRYID = B.FENTRYID ");
            sqlInsert.Append(" INNER JOIN T_HS_TIMELYPROCESS C ON C.FID = A.FID  ");
            sqlInsert.Append(joinAuxprop);
            sqlInsert.Append(joinMaster + customFilterSql);
            // The date, organization and dimension clauses from GetOthersInOutFilter are ANDed
            // after this test in all three parts.
            sqlInsert.Append("  WHERE C.FACCTGBILLNO = 'AcctgInital' ");
            sqlInsert.Append(condition);
             #region 20120831报表兼容SQL2012，最多只能同时存在3个“+”或2个“-”，且“-”和“+”不能同时存在
            sqlInsert.AppendLine(" UNION ALL ");
            #endregion
            // Second part: every other process row, placed into the receive or the send columns by
            // one shared test.
            sqlInsert.Append(" SELECT C.FID,C.FBILLDATE AS FBILLDATE,C.FBILLID,C.FENTRYID,C.FACCTGINDEX, C.FACCTGBILLNO,C.FBILLDATE AS FACCTGDATE, C.FMATERIALID, C.FSEQFLAG,   ");
            sqlInsert.Append(" C.FBILLFORMID, B.FLOT, B.FAUXPROPID,B.FBOMID, B.FMTO, B.FCARGOOWNERID, B.FSTOCKORGID,  ");
            sqlInsert.Append(" B.FSTOCKID ,B.FSTOCKLOCID,B.FSTOCKSTATUSID ,");
            // A row counts as a send when FSEQFLAG is '0', or when it is an HS_AdjustmentBill with
            // FTRANSFERDIRECT 1; any other row counts as a receive. Each row fills one side and
            // zeroes the other.
            sqlInsert.Append(" CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN 0 ELSE C.FACCTGQTY     END AS FRECEIVEQTY     ,");
            sqlInsert.Append(" CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN 0 ELSE C.FACCTGPRICE   END AS FRECEIVEPRICE   ,");
            sqlInsert.AppendFormat(" ROUND(CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN 0 ELSE C.FACCTGAMOUNT  END,{0}) AS FRECEIVEAMOUNT  ,",FAmountDigits);
            // Send quantity and amount are multiplied by -1, while the send price is kept as
            // stored. For example, FACCTGQTY -5 and FACCTGAMOUNT -50 become FSENDQTY 5 and
            // FSENDAMOUNT 50, which the end formula initial + receive - send then subtracts.
            sqlInsert.Append(" CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN C.FACCTGQTY*-1    ELSE 0 END AS FSENDQTY      ,");
            sqlInsert.Append(" CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN C.FACCTGPRICE  ELSE 0 END AS FSENDPRICE       ,");
            sqlInsert.AppendFormat("ROUND(CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN C.FACCTGAMOUNT*-1 ELSE 0 END,{0}) AS FSENDAMOUNT   ,",FAmountDigits);
            sqlInsert.Append(" 0 AS FINITIALQTY ,");
            sqlInsert.Append(" 0 AS FINITIALPRICE ,");
            sqlInsert.Append(" 0 AS FINITIALAMOUNT, ");
            sqlInsert.Append(" 0 AS FENDQTY ,");
            sqlInsert.Append(" 0 AS FENDPRICE ,");
            sqlInsert.Append(" 0 AS FENDAMOUNT");
            sqlInsert.Append(" FROM   T_HS_TIMELYBALANCE A ");
            sqlInsert.Append(" INNER JOIN T_HS_TIMELYSTOCKDIMENSION B  ON A.FINIVDIMEENTRYID = B.FENTRYID ");
            sqlInsert.Append(" INNER JOIN T_HS_TIMELYPROCESS C ON C.FID = A.FID  ");
            sqlInsert.Append(joinAuxprop);
            sqlInsert.Append(joinMaster + customFilterSql);
            sqlInsert.AppendFormat("  WHERE C.FACCTGBILLNO <>'AcctgInital'", FAmountDigits);
            sqlInsert.Append(condition);

            #region 20120831报表兼容SQL2012，最多只能同时存在3个“+”或2个“-”，且“-”和“+”不能同时存在
            // After this UNION ALL comes the third part: one row per stock dimension and balance
            // value, tagged 'EndPeriod' with FSEQFLAG '2', a null bill date, and FENTRYID and
            // FACCTGINDEX one past the group's maximum. Only its end columns are filled. The
            // report's end columns are later recomputed from initial, receive and send rather than
            // read from these values.
            sqlInsert.AppendLine(" UNION ALL ");
            #endregion
            //期末
            sqlInsert.AppendLine(" SELECT 0,NULL,0,MAX(C.FENTRYID)+1, MAX(C.FACCTGINDEX)+1,N'EndPeriod',GETDATE() AS FACCTGDATE, C.FMATERIALID, '2', ' ', B.FLOT, B.FAUXPROPID,B.FBOMID, B.FMTO, B.FCARGOOWNERID, B.FSTOCKORGID, B.FSTOCKID ,B.FSTOCKLOCID,B.FSTOCKSTATUSID ,");
            sqlInsert.Append(" 0  AS FRECEIVEQTY     ,");
            sqlInsert.Append(" 0  AS FRECEIVEPRICE   ,");
            sqlInsert.Append(" 0  AS FRECEIVEAMOUNT  ,");
            sqlInsert.Append(" 0  AS FSENDQTY        ,");
            sqlInsert.Append(" 0  AS FSENDPRICE      ,");
            sqlInsert.Append(" 0  AS FSENDAMOUNT     ,");
            sqlInsert.Append(" 0  AS FINITIALQTY ,");
            sqlInsert.Append(" 0  AS FINITIALPRICE ,");
            sqlInsert.Append(" 0  AS FINITIALAMOUNT, ");
            sqlInsert.Append(" ISNULL(A.FQTY,0) AS FENDQTY ,");
            sqlInsert.Append(" ISNULL(A.FPRICE,0) AS FENDPRICE ,");
            sqlInsert.AppendFormat(" ROUND(ISNULL(A.FAMOUNT,0),{0}) AS FENDAMOUNT ", FAmountDigits);
            sqlInsert.Append(" FROM   T_HS_TIMELYBALANCE A ");
            sqlInsert.Append(" INNER JOIN T_HS_TIMELYSTOCKDIMENSION B  ON A.FINIVDIMEENTRYID = B.FENTRYID ");
            sqlInsert.Append(" INNER JOIN T_HS_TIMELYPROCESS C ON C.FID = A.FID  ");
            sqlInsert.Append(joinAuxprop);
            sqlInsert.Append(joinMaster + customFilterSql);
            sqlInsert.Append(" WHERE 1=1 ");
            sqlInsert.Append(condition);
            // The balance values are grouping keys too, so one dimension with differing A.FQTY,
            // A.FPRICE or A.FAMOUNT yields separate balance rows.
            sqlInsert.AppendFormat("  GROUP BY C.FMATERIALID,B.FLOT,B.FAUXPROPID,B.FBOMID, B.FMTO, B.FCARGOOWNERID, B.FSTOCKORGID, B.FSTOCKID ,B.FSTOCKLOCID,B.FSTOCKSTATUSID,A.FQTY,A.FPRICE,A.FAMOUNT  ");
            //插入不包括Begin的pk
            IxbeNo.FIN.App.Core.AppServiceContext.DBService.Execute(this.Context, sqlInsert.ToString(), sqlParams);
        }

        /// <summary>
        /// Builds the report rows with SELECT ... INTO tableName. It groups the working table per
        /// dimension through GorupTempTable, joins material, BOM, organization, stock, status, lot
        /// and unit names in the user's locale, and derives the end columns. The two digit
        /// arguments become the FAMOUNTDIGITS and FPRICEDIGITS columns that
        /// GenerateDecimalControlField refers to.
        /// </summary>
        private void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter, int FAmountDigits, int FPriceDigits)
        {
            //条件
            string where = string.Empty;
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;

            if (customFilter != null)
            {
                // With FNullNotShow set, only dimensions with a non-zero receive or send quantity
                // remain; rows holding only opening or balance values are dropped.
                if (Convert.ToBoolean(customFilter["FNullNotShow"]))
                {
                    where = @"  WHERE  (T.FRECEIVEQty IS NOT NULL AND  T.FRECEIVEQty <>0) OR  (T.FSENDQty IS NOT NULL AND  T.FSENDQty <>0) ";
                }
            }
            StringBuilder sqlText = new StringBuilder();
            // FSTOCKPKID and FMATERIALPKID are the key columns that the Initialize replacements
            // display as stock name and material number; missing names fall back to a single space
            // through ISNULL.
            sqlText.AppendFormat(" SELECT T.FSTOCKID AS FSTOCKPKID,T.FSTOCKLOCID,T.FMATERIALID AS FMATERIALPKID, MAT.FNUMBER AS FMATERIALNUMBER ,isnull(MATL.FNAME,' ') AS FMATERIALNAME,isnull(MATL.FSPECIFICATION,' ') AS FMODEL,LOT.FNUMBER AS FLOTNO ,T.FASSIPROPNAME AS FASSIPROPTEXT,T.FSTOCKPLACENAME,", tableName);
            sqlText.AppendFormat(" MATCAT_L.FNAME AS FMATERTYPE,ISNULL(BOM.FNUMBER,' ') AS FBOMNO ,T.FMTO AS FPLANNO , T.FBOMID,T.FLOT,ISNULL(ORG.FNAME,' ') AS FOWNERNAME ,T.FCARGOOWNERID,T.FAUXPROPID,", tableName);
            sqlText.AppendFormat(" ISNULL(STORG.FNAME,' ') AS FSTOCKORGNAME,T.FSTOCKORGID,ISNULL(STOCK.FNAME,' ') AS FSTOCKNAME,ISNULL(STSTATU.FNAME,' ') AS FSTOCKSTATUSNAME ,T.FSTOCKSTATUSID, ISNULL(BDUNIT.FNAME,' ') AS FBASEUNITName,MINBILLDATE,MAXBILLDATE,", tableName);
            sqlText.AppendFormat(" T.FRECEIVEQty,", tableName);
            sqlText.AppendFormat(" T.FRECEIVEPrice,", tableName);
            sqlText.AppendFormat(" T.FRECEIVEAmount,", tableName);
            sqlText.AppendFormat(" T.FSENDQty,", tableName);
            sqlText.AppendFormat(" T.FSENDPrice,", tableName);
            sqlText.AppendFormat(" T.FSENDAmount,", tableName);
            sqlText.AppendFormat(" T.FINITIALQty, ", tableName);
            sqlText.AppendFormat(" T.FINITIALPrice,", tableName);
            sqlText.AppendFormat(" T.FINITIALAmount,", tableName);
            // End quantity is computed from the grouped values as initial + receive - send, for
            // example 4 + 2 - 1 = 5.
            sqlText.AppendFormat(" (T.FINITIALQty+T.FRECEIVEQty-T.FSENDQty) as FENDQty, ", tableName);
            // End price is end amount over end quantity, rounded to FPriceDigits, and 0 when the
            // end quantity is 0. For example, amounts 100 + 50 - 30 = 120 over quantity 5 give 24.
            sqlText.AppendFormat(" (case when T.FINITIALQty+T.FRECEIVEQty-T.FSENDQty=0 then 0 else  ROUND((T.FINITIALAmount+T.FRECEIVEAmount-T.FSENDAmount)/(T.FINITIALQty+T.FRECEIVEQty-T.FSENDQty),{0}) end) as FENDPrice,", FPriceDigits);
            sqlText.AppendFormat(" (T.FINITIALAmount+T.FRECEIVEAmount-T.FSENDAmount) as FENDAmount,", tableName);
            // Every row gets the same digit counts and detail form id; the last item is the base
            // KSQL_SEQ template filled with T.FMATERIALID.
            sqlText.AppendFormat(" {0} FPRICEDIGITS,{1} FAMOUNTDIGITS,'HS_TIMELYINOUTSTOCKDETAIL' as FDetailReportFormID,T.FMATERIALID, {2}",FPriceDigits,FAmountDigits,string.Format(KSQL_SEQ, "T.FMATERIALID"));
            sqlText.AppendFormat(" INTO   {0}", tableName);
            // GorupTempTable gets 10 and 10 rather than the report digits, so the grouped sums
            // keep the working table's 10 decimal places.
            sqlText.AppendFormat(" FROM  ({0}) T ", GorupTempTable(tempTableName, 10, 10));
            // Material and material base are inner joins, so rows whose material has no record in
            // either table never reach the report; all other lookups are left joins.
            sqlText.AppendFormat(" INNER JOIN {0} MAT ON MAT.FMATERIALID=T.FMATERIALID ", "t_bd_Material");
            sqlText.AppendFormat(" INNER JOIN {0} MATB ON MATB.FMATERIALID=MAT.FMATERIALID ", "T_BD_MATERIALBASE");
            // Localized names are matched on the user's LCID; with no row for that locale, the
            // ISNULL fallbacks above give a space.
            sqlText.AppendFormat(" LEFT JOIN {0} MATL ON MATL.FMATERIALID=T.FMATERIALID AND MATL.FLOCALEID = {1} ", "t_bd_Material_l", this.Context.UserLocale.LCID);
            sqlText.AppendFormat(" LEFT JOIN {0} BOM  ON BOM.FID = T.FBOMID ", "t_eng_bom");
            sqlText.AppendFormat(" LEFT JOIN {0} MATBASE ON MATBASE.FMATERIALID=MAT.FMATERIALID", "t_BD_MaterialBase");
            sqlText.AppendFormat(" LEFT JOIN {0} MATCAT_L ON MATCAT_L.FCATEGORYID=MATBASE.FCATEGORYID AND MATCAT_L.FLOCALEID={1}", "T_BD_MATERIALCATEGORY_L", this.Context.UserLocale.LCID);
            sqlText.AppendFormat(" LEFT JOIN {0} ORG ON ORG.FORGID=T.FCARGOOWNERID AND ORG.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            sqlText.AppendFormat(" LEFT JOIN {0} STORG ON STORG.FORGID=T.FSTOCKORGID AND STORG.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            sqlText.AppendFormat(" LEFT JOIN {0} STOCK ON STOCK.FSTOCKID=T.FSTOCKID AND STOCK.FLOCALEID = {1} ", "t_BD_Stock_L", this.Context.UserLocale.LCID);
            sqlText.AppendFormat(" LEFT JOIN {0} STSTATU ON STSTATU.FStockStatusId=T.FSTOCKSTATUSID AND STSTATU.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", this.Context.UserLocale.LCID);
            sqlText.AppendFormat("LEFT JOIN {0} LOT ON T.FLOT=LOT.FLOTID  ", "T_BD_LOTMASTER");
            sqlText.AppendFormat(" LEFT JOIN {0} BDUNIT ON BDUNIT.FUNITID=MATB.FBASEUNITID AND BDUNIT.FLOCALEID = {1} ", "T_BD_UNIT_L", this.Context.UserLocale.LCID);
            // The optional filter applies after grouping, to the summed quantities of T.
            sqlText.Append(where);
            AppServiceContext.DBService.Execute(this.Context, sqlText.ToString());
        }

        private string GorupTempTable(string tempTableName, int FPriceDigits, int FAmountDigits)
        {
            // The grouping keys are the stock dimension ids plus the two display names from
            // UpdateFlexItem. Bill number, form id and dates are not keys, so the opening,
            // movement and balance rows of one dimension collapse into one row.
            string group =
                "TT.FMATERIALID,TT.FLOT,TT.FASSIPROPNAME,TT.FSTOCKPLACENAME,TT.FBOMID,TT.FMTO,TT.FCARGOOWNERID,TT.FSTOCKORGID,TT.FSTOCKID,TT.FSTOCKSTATUSID,TT.FAUXPROPID,TT.FSTOCKLOCID ";
            StringBuilder context = new StringBuilder();
            
            context.AppendLine(" SUM(TT.FRECEIVEQty) AS FRECEIVEQty, ");
            // Each price is recomputed as summed amount over summed quantity, 0 when the quantity
            // sums to 0, instead of summing row prices. For example, receipts of 2 at 10 and 3 at
            // 20 give 80 / 5 = 16.
            context.AppendFormat(" ROUND(CASE SUM(TT.FRECEIVEQty) WHEN 0 THEN 0 ELSE SUM(TT.FRECEIVEAmount)/SUM(TT.FRECEIVEQty) END,{0}) AS FRECEIVEPrice,    ", FPriceDigits);
            context.AppendFormat(" ROUND(SUM(TT.FRECEIVEAmount),{0}) AS FRECEIVEAmount,  ", FAmountDigits);

            context.AppendLine(" SUM(TT.FSENDQty) AS FSENDQty,              ");
            context.AppendFormat(" ROUND(CASE SUM(TT.FSENDQty) WHEN 0 THEN 0 ELSE SUM(TT.FSENDAmount)/SUM(TT.FSENDQty) END,{0})   AS FSENDPrice,         ", FPriceDigits);
            context.AppendFormat(" ROUND(SUM(TT.FSENDAmount),{0}) AS FSENDAmount,        ", FAmountDigits);

            context.AppendLine(" SUM(TT.FINITIALQty) AS FINITIALQty,        ");
            context.AppendFormat(" ROUND(CASE SUM(TT.FINITIALQty) WHEN 0 THEN 0 ELSE SUM(TT.FINITIALAmount)/SUM(TT.FINITIALQty) END,{0}) AS FINITIALPrice,    ", FPriceDigits);
            context.AppendFormat(" ROUND(SUM(TT.FINITIALAmount),{0}) AS FINITIALAmount,  ", FAmountDigits);

            context.AppendLine(" SUM(TT.FENDQty) AS FENDQty,                ");
            context.AppendFormat(" ROUND(CASE SUM(TT.FENDQty) WHEN 0 THEN 0 ELSE SUM(TT.FENDAmount)/SUM(TT.FENDQty) END,{0})  AS FENDPrice,            ", FPriceDigits);
            context.AppendFormat(" ROUND(SUM(TT.FENDAmount),{0}) AS FENDAmount,           ", FAmountDigits);

            // Opening and balance rows carry a null FBILLDATE, so this range comes only from
            // movement rows and is null for a group with none.
            context.AppendLine(" MIN(TT.FBILLDATE) AS MINBILLDATE ,MAX(TT.FBILLDATE) AS MAXBILLDATE ");
            
            // The key list serves both as the leading SELECT columns and as the GROUP BY list, so
            // the two stay identical.
            return string.Format(" SELECT {0},{1} FROM {2} TT GROUP BY {0} ", group, context.ToString(), tempTableName);
        }

        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Quantities and amounts total by plain SUM; prices are CUSTOMIZE, so their totals
            // come from GetSummaryColumsSQL rather than from adding row prices.
            return new List<SummaryField> {
                //SUM的字段
                new SummaryField ("FRECEIVEQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM), 
                new SummaryField ("FRECEIVEPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.CUSTOMIZE),
                new SummaryField ("FRECEIVEAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField ("FSENDQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField ("FSENDPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.CUSTOMIZE),
                new SummaryField ("FSENDAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField ("FENDQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField ("FENDPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.CUSTOMIZE),
                new SummaryField ("FENDAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField ("FINITIALQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField ("FINITIALPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.CUSTOMIZE),
                new SummaryField ("FINITIALAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
                };
        }

        /// <summary>
        /// 合计行取值公式
        /// </summary>
        /// <param name="summaryFields"></param>
        /// <returns></returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder summarySql = new StringBuilder();
            // Each total price is total amount over total quantity, rounded to 10 places, and 0
            // when the quantity total is 0. For example, send amounts 30 and 90 over quantities 1
            // and 3 give 120 / 4 = 30.
            summarySql.Append(" ,case Sum(FRECEIVEQTY) when 0 then 0 else Round(Sum(FRECEIVEAMOUNT)/Sum(FRECEIVEQTY),10) end as FRECEIVEPRICE ");
            summarySql.Append(" ,case Sum(FSENDQTY)    when 0 then 0 else Round(Sum(FSENDAMOUNT)   /Sum(FSENDQTY),10)    end as FSENDPRICE ");
            summarySql.Append(" ,case Sum(FENDQTY)     when 0 then 0 else Round(Sum(FENDAMOUNT)    /Sum(FENDQTY),10)     end as FENDPRICE ");
            summarySql.Append(" ,case Sum(FINITIALQty)    when 0 then 0 else Round(Sum(FINITIALAmount)   /Sum(FINITIALQty),10)    end as FINITIALPRICE ");


            // The fragments start with a comma, so they append directly to the column list the
            // base method returns.
            return base.GetSummaryColumsSQL(summaryFields) + summarySql.ToString();
        }

        private string GetDateTitle(DynamicObject filterObject)
        {
            string dateTitle = string.Empty;

            // A null date converts to DateTime.MinValue under Convert.ToDateTime and is printed as
            // that value.
            DateTime startDate = Convert.ToDateTime(filterObject["FStartDate"]);
            DateTime endDate = Convert.ToDateTime(filterObject["FEndDate"]);
            dateTitle = startDate.ToString(yyyyMMdd) + "—" + endDate.ToString(yyyyMMdd);
            return dateTitle;
        }

        private string GetOthersInOutFilter(DynamicObject filterObj, List<SqlParam> custParam, out string joinMaster, out string joinAuxprop)
        {
            // Returns AND clauses that are appended after each part's own WHERE test. It also adds
            // their bound values to custParam and reports, through the out strings, the extra
            // joins those clauses need (empty when none).
            joinMaster = string.Empty;
            joinAuxprop = string.Empty;
            bool isJoinMaterial = false;

            // Both dates default to the current system date when the filter leaves them null.
            DateTime FBeginDate = AppServiceContext.GetSysDate(this.Context);
            DateTime FEndDate = AppServiceContext.GetSysDate(this.Context);

            StringBuilder sb = new StringBuilder();
            long iSystemID = Convert.ToInt64(filterObj["AcctgSystemId_Id"]);
            long iOrgID = Convert.ToInt64(filterObj["AcctOrgId_Id"]);
            long iPolicyID = Convert.ToInt64(filterObj["AcctgPolicyId_Id"]);
            if (filterObj["FStartDate"] != null)
            {
                FBeginDate = Convert.ToDateTime(filterObj["FStartDate"].ToString());
            }
            if (filterObj["FEndDate"] != null)
            {
                FEndDate = Convert.ToDateTime(filterObj["FEndDate"].ToString());
            }
            // The three ids are long values formatted straight into the text; the optional filters
            // below go through bound parameters.
            sb.AppendFormat(" AND   A.FACCTGSYSTEMID={0} ", iSystemID);
            sb.AppendFormat(" AND   A.FACCTGORGID={0} ", iOrgID);
            sb.AppendFormat(" AND   A.FACCTGPOLICYID={0} ", iPolicyID);
            // Rows with a null FBILLDATE pass both date bounds.
            sb.AppendFormat(" AND  (C.FBILLDATE>=to_date('{0}','YYYY-MM-DD HH24:MI:SS') OR  C.FBILLDATE IS NULL) ", FBeginDate.ToString("yyyy-MM-dd HH:mm:ss"));
            // The end bound keeps only the date part and adds 23:59:59, so the whole end day is
            // included; the start bound keeps whatever time the filter value carries.
            sb.AppendFormat(" AND  (C.FBILLDATE<=to_date('{0}','YYYY-MM-DD HH24:MI:SS') OR  C.FBILLDATE IS NULL )  ", FEndDate.ToString("yyyy-MM-dd") + " 23:59:59");
            // Each optional dimension filter is added only when its object is set, and it compares
            // against the companion _ID value as a 64-bit parameter.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterObj["FSTOCKID"]))
            {
                sb.AppendFormat(" AND B.FSTOCKID=@FSTOCKID ");
                custParam.Add(new SqlParam("@FSTOCKID", KDDbType.Int64, filterObj["FSTOCKID_ID"]));
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterObj["FOwnerID"]))
            {
                sb.AppendFormat(" AND B.FCARGOOWNERID=@FOwnerID ");
                custParam.Add(new SqlParam("@FOwnerID", KDDbType.Int64, filterObj["FOwnerID_ID"]));
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterObj["FSTOCKSTATUSID"]))
            {
                sb.AppendFormat(" AND B.FSTOCKSTATUSID=@FSTOCKSTATUSID ");
                custParam.Add(new SqlParam("@FSTOCKSTATUSID", KDDbType.Int64, filterObj["FSTOCKSTATUSID_ID"]));
            }


            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterObj["FSTOCKORGID"]))
            {
                sb.AppendFormat(" AND B.FSTOCKORGID=@FSTOCKORGID ");
                custParam.Add(new SqlParam("@FSTOCKORGID", KDDbType.Int64, filterObj["FSTOCKORGID_ID"]));
            }

            //起始物料
            if (Convert.ToInt64(filterObj["FMATERIALID_Id"]) != 0)
            {
                // The material range compares material numbers, not ids, so either bound makes the
                // caller join t_bd_Material as MAT. Each bound is inclusive and can be used alone.
                isJoinMaterial = true;
                custParam.Add(new SqlParam("@MATERIALID", KDDbType.String, (filterObj["FMATERIALID"] as DynamicObject)["Number"]));
                sb.AppendLine(" AND MAT.FNUMBER >=@MATERIALID ");
            }

            //结束物料
            if (Convert.ToInt64(filterObj["FENDMATERIALID_Id"]) != 0)
            {
                isJoinMaterial = true;
                custParam.Add(new SqlParam("@ENDMATERIALID", KDDbType.String, (filterObj["FENDMATERIALID"] as DynamicObject)["Number"]));
                sb.AppendLine(" AND MAT.FNUMBER <=@ENDMATERIALID ");
            }
            if (isJoinMaterial)
            {
                // The join is built once even when both bounds are set.
                joinMaster = string.Format(" INNER JOIN {0} MAT ON MAT.FMATERIALID=C.FMATERIALID ", "t_bd_Material");
            }

            //批次Like过滤
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterObj["FLot"]))
            {
                // Lot matching is a contains search on the lot number: a filter lot numbered B1
                // matches lots numbered AB12 or B1X. The LOT alias comes from the join the caller
                // adds under the same test.
                sb.AppendFormat(" AND LOT.fnumber like @FLOT ");
                custParam.Add(new SqlParam("@FLOT", KDDbType.String, string.Format("%" + Convert.ToString((filterObj["FLot"] as DynamicObject)["Number"]) + "%")));
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterObj["FASSIPROPNAME"]))
            {
                // The auxiliary-property filter is a contains search on the concatenated show name
                // from GetAuxpropSql. When that builder returns nothing, AND 1=2 makes every part
                // return no rows instead of skipping the filter.
                joinAuxprop = GetAuxpropSql();
                if (!string.IsNullOrWhiteSpace(joinAuxprop))
                {
                    sb.AppendFormat(" AND AUX.fshowname LIKE @FASSIPROPNAME ");
                    custParam.Add(new SqlParam("@FASSIPROPNAME", KDDbType.String, string.Format("%" + Convert.ToString(filterObj["FASSIPROPNAME"] + "%"))));
                }
                else
                {
                    sb.AppendFormat(" AND 1=2 ");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <returns></returns>
        private string CreateListTempTableSql()
        {
            // Column layout of the working table. Every measure column is decimal(28,10) with
            // default 0, matching the 10-place rounding in GorupTempTable and GetSummaryColumsSQL.
            StringBuilder sqlTable = new StringBuilder();
            sqlTable.AppendFormat(" ( ");
            sqlTable.Append(" FID               int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FBILLDATE         DATETIME       NULL         ,          ");
            sqlTable.Append(" FBILLID           int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FENTRYID          int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FACCTGINDEX       int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FACCTGBILLNO      nvarchar(255)  NOT NULL DEFAULT(' '), ");
            sqlTable.Append(" FACCTGDATE        datetime       NULL,                  ");
            sqlTable.Append(" FMATERIALID       int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FSEQFLAG          char(1)        NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FBILLFORMID       varchar(36)    NOT NULL DEFAULT(' '), ");
            sqlTable.Append(" FLOT              int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FAUXPROPID        int            NOT NULL DEFAULT(0),   ");
            // FASSIPROPNAME and FSTOCKPLACENAME are nullable and absent from BuildInsertField;
            // UpdateFlexItem fills them after the insert.
            sqlTable.Append(" FASSIPROPNAME     nvarchar(255)  NULL, ");
            sqlTable.Append(" FBOMID            int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FMTO              nvarchar(255)  NOT NULL DEFAULT(' '), ");
            sqlTable.Append(" FCARGOOWNERID     int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FSTOCKORGID       int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FSTOCKID          int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FSTOCKLOCID       int            NOT NULL DEFAULT(0),   ");
            sqlTable.Append(" FSTOCKPLACENAME   nvarchar(255)   NULL ,                ");
            sqlTable.Append(" FSTOCKSTATUSID    int            NOT NULL DEFAULT(0),   ");

            sqlTable.Append(" FRECEIVEQTY       decimal(28,10)   NOT NULL DEFAULT(0), ");
            sqlTable.Append(" FRECEIVEPRICE     decimal(28,10)   NOT NULL DEFAULT(0), ");
            sqlTable.Append(" FRECEIVEAMOUNT    decimal(28,10)   NOT NULL DEFAULT(0), ");

            sqlTable.Append(" FSENDQTY          decimal(28,10)   NOT NULL DEFAULT(0), ");
            sqlTable.Append(" FSENDPRICE        decimal(28,10)   NOT NULL DEFAULT(0), ");
            sqlTable.Append(" FSENDAMOUNT       decimal(28,10)   NOT NULL DEFAULT(0), ");

            sqlTable.Append(" FINITIALQTY       decimal(28,10)   NOT NULL DEFAULT(0), ");
            sqlTable.Append(" FINITIALPRICE     decimal(28,10)   NOT NULL DEFAULT(0), ");
            sqlTable.Append(" FINITIALAMOUNT    decimal(28,10)   NOT NULL DEFAULT(0), ");

            sqlTable.Append(" FENDQTY           decimal(28,10)   NOT NULL DEFAULT(0), ");
            sqlTable.Append(" FENDPRICE         decimal(28,10)   NOT NULL DEFAULT(0), ");
            sqlTable.Append(" FENDAMOUNT        decimal(28,10)   NOT NULL DEFAULT(0)  ");
            sqlTable.Append(" )");
            return sqlTable.ToString();
        }

        /// <summary>
        /// 插入语句
        /// </summary>
        /// <returns></returns>
        private string BuildInsertField()
        {
            // Target column list for the INSERT in InsertDataToTempTableByDatarowFid. Its 31 names
            // must stay in the same order as each of the three SELECT lists there, since columns
            // are matched by position.
            StringBuilder filedSql = new StringBuilder();
            filedSql.Append(" ( ");
            filedSql.Append(" FID           ,  ");
            filedSql.Append(" FBILLDATE     ,  ");
            filedSql.Append(" FBILLID       ,  ");
            filedSql.Append(" FENTRYID      ,  ");
            filedSql.Append(" FACCTGINDEX   ,  ");
            filedSql.Append(" FACCTGBILLNO   , ");
            filedSql.Append(" FACCTGDATE     , ");
            filedSql.Append(" FMATERIALID    , ");
            filedSql.Append(" FSEQFLAG       , ");
            filedSql.Append(" FBILLFORMID    , ");
            filedSql.Append(" FLOT           , ");
            filedSql.Append(" FAUXPROPID     , ");
            filedSql.Append(" FBOMID         , ");
            filedSql.Append(" FMTO           , ");
            filedSql.Append(" FCARGOOWNERID  , ");
            filedSql.Append(" FSTOCKORGID    , ");
            filedSql.Append(" FSTOCKID       , ");
            filedSql.Append(" FSTOCKLOCID    , ");
            filedSql.Append(" FSTOCKSTATUSID , ");
            filedSql.Append(" FRECEIVEQTY    , ");
            filedSql.Append(" FRECEIVEPRICE  , ");
            filedSql.Append(" FRECEIVEAMOUNT , ");
            filedSql.Append(" FSENDQTY       , ");
            filedSql.Append(" FSENDPRICE     , ");
            filedSql.Append(" FSENDAMOUNT    , ");
            filedSql.Append(" FINITIALQTY    , ");
            filedSql.Append(" FINITIALPRICE  , ");
            filedSql.Append(" FINITIALAMOUNT , ");
            filedSql.Append(" FENDQTY        , ");
            filedSql.Append(" FENDPRICE      , ");
            filedSql.Append(" FENDAMOUNT       ");

            filedSql.Append(" )");
            return filedSql.ToString();
        }

        private string GetAuxpropSql()
        {
            // Builds a LEFT JOIN onto a derived table AUX that maps each auxiliary-property record
            // id to one show-name string, for the LIKE filter in GetOthersInOutFilter. It returns
            // an empty string when the property form has fewer than two fields.
            StringBuilder sbSql = new StringBuilder();

            //获取辅助属性档案
            FlexParameters param = new FlexParameters("", 1);
            var metaDataService = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            // Loads the form named by the flex parameters' FromId to read its field list.
            FormMetadata formRuntime = (FormMetadata)metaDataService.Load(Context, param.FromId, true);
            List<Field> list = formRuntime.BusinessInfo.GetFieldList();
            if (list.Count < 2)
            {
                return string.Empty;
            }
            else
            {
                string fValueColumnName;
                // Each field yields the column to read: assistant fields their FDataValue,
                // base-data fields their FName, and anything else its own key. Check boxes are
                // also recorded in ComboFieldKeys so they are rendered differently below.
                foreach (Field item in formRuntime.BusinessInfo.GetFieldList())
                {
                    fValueColumnName = "";
                    if (item is AssistantField)
                    {
                        fValueColumnName = item.Key + ".FDataValue";
                    }
                    else if (item is BaseDataField)
                    {
                        fValueColumnName = item.Key + ".FName";
                    }
                    else
                    {
                        fValueColumnName = (item as Field).Key;
                        if (item is CheckBoxField)
                        {
                            param.ComboFieldKeys.Add(fValueColumnName);
                        }
                    }
                    // FieldAsNames keeps the field order, which is also the order of the parts in
                    // the concatenated show name.
                    param.FieldAsNames.Add(fValueColumnName);
                }

                sbSql.AppendLine(" LEFT JOIN ");
                {
                    string fieldkeys = String.Join(",", param.FieldAsNames);
                    // FID is prepended so the query object can resolve the record id column that
                    // the join condition uses.
                    fieldkeys = "FID," + fieldkeys;
                    QueryBuilderParemeter querBuildType = new QueryBuilderParemeter { FormId = param.FromId, SelectItems = SelectorItemInfo.CreateItems(fieldkeys) };
                    {
                        IQueryService service = Kingdee.BOS.App.ServiceHelper.GetService<IQueryService>();
                        {
                            QueryObject queryObject = service.GetQueryObject(Context, querBuildType);
                            // GetSelectFieldName turns each key into the matching column
                            // expression of the query object's FROM clause.
                            sbSql.AppendFormat(" (select {0} as FID, ", queryObject.GetSelectFieldName("FID"));
                            foreach (var fieldQuryName in param.FieldAsNames)
                            {
                                // Check boxes contribute nothing when the value is '0' and 'true;'
                                // otherwise. Other fields contribute their value followed by ';',
                                // or nothing when null or empty. For example, a text value Red
                                // followed by a checked box gives Red;true;.
                                if (param.ComboFieldKeys.Any(o => o == fieldQuryName))
                                {
                                    sbSql.AppendFormat(" case when isnull({0},'')='0' then tochar('') else tochar('true')|| tochar(';') end ", queryObject.GetSelectFieldName(fieldQuryName));
                                }
                                else
                                {
                                    sbSql.AppendFormat(" case when isnull({0},'')='' then tochar('') else CONVERT(NVARCHAR(4000),{0})|| tochar(';') end ", queryObject.GetSelectFieldName(fieldQuryName));
                                }
                                sbSql.AppendLine("||");
                            }
                            // The trailing empty literal closes the chain of || left after the
                            // last field.
                            sbSql.AppendLine("tochar('') as FShowName ");
                            sbSql.AppendLine(" from ");
                            sbSql.AppendLine(queryObject.SQLFrom);
                            // AUX joins on B.FAUXPROPID, so every statement using this join must
                            // have the stock dimension table under alias B.
                            sbSql.AppendLine(" ) AUX on (AUX.FID=B.FAUXPROPID)");
                        }
                    }
                }
            }
            return sbSql.ToString();
        }

    }
}
