/*
 * Builds an in-stock cost maintenance report from in/out stock sequence data for one accounting
 * system, accounting organization, policy and period, and can refresh amounts once costs have been
 * written back. BuilderReportSqlAndTempTable runs first: it fixes price and amount precision,
 * reads the bill form ids and the cost dimension, and fills a session table through the sequence
 * service and its plugin. It then indexes that table, fills the flex display names and copies the
 * rows into the report table with master-data names joined in. When the DimensionID custom option
 * is present, GetReportData merges cost amounts and prices into that report table before the base
 * class reads it. Summaries rebuild the price from the summed amount and quantity, and the temp
 * tables are kept while a drill-through report id is set.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.OutAcctgConfig;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.PlugIn;
using IxbeNo.FIN.HS.App.Core;
using IxbeNo.FIN.HS.App.Report.PlugIn;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.App.Report
{
    [Description("入库成本维护（报表）服务插件")]
    public class InStockEstimateRptReport : AbstratCostReport
    {
        /// <summary>
        /// Cost dimension resolved from the system, organization and policy in
        /// BuilderReportSqlAndTempTable; it must be set before BuildInOutSeqData, which copies it
        /// into the plugin.
        /// </summary>
        protected long CalDimensionId { get; private set; }
        /// <summary>
        /// Bill form ids parsed from the filter by BuildFormIds and handed to the sequence plugin;
        /// an empty list comes back when no form filter is given.
        /// </summary>
        protected List<string> FormIds { get; private set; }
        /// <summary>
        /// Decimal places for price, written as a constant FPRICEDIGITS column on every report row;
        /// it comes from the currency unless the FPRICEDIGITS parameter overrides it.
        /// </summary>
        private int priceDigit;
        /// <summary>
        /// Decimal places for amount from the report currency, written as the constant
        /// FAMOUNTDIGITS column.
        /// </summary>
        private int amountDigit;
        private List<string> billFormList;
        protected List<SqlParam> custParam = new List<SqlParam>();

        protected string Yes
        {
            // Localized yes text, used for FGIVEAWAYNAME when the giveaway flag is '1'.
            get { return ResManager.LoadKDString("是", "003203000001723", SubSystemType.FI); }
        }
        protected string No
        {
            // Localized no text, used for FGIVEAWAYNAME on every row whose giveaway flag is not
            // '1'.
            get { return ResManager.LoadKDString("否", "003203000001726", SubSystemType.FI); }
        }

        /// <summary>
        /// 待拆分的表（不含临时表），包含表名(不带“T_HS_Out_%”)和带不带账套id一起数据分表(true带账套id，false不带账套id)，以及自定义数据是否需要分表
        /// true，账套组织分表，false，公司分表
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // The list is returned empty, so this report registers no tables for splitting.
            List<Tuple<string, bool?>> needSplits = new List<Tuple<string, bool?>>();

            return needSplits;
        }
        /// <summary>
        /// 汇总列SQL
        /// </summary>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            // With no summary fields there is no price column to rewrite, so the base SQL is
            // returned as is.
            if (ListUtils.IsEmpty(summaryFields))
            {
                return base.GetSummaryColumsSQL(summaryFields);
            }
            foreach (SummaryField summaryField in summaryFields)
            {
                // Summing unit prices has no meaning, so the price field's summary type is cleared
                // and the price is rebuilt below from the totals.
                if (summaryField.Key == "FPRICE")// 单价不汇总
                {
                    summaryField.SummaryType = BOSEnums.Enu_SummaryType.NULL;//替换汇总类型
                }
            }
            string sqlString = base.GetSummaryColumsSQL(summaryFields);
            StringBuilder sqlBuilder = new StringBuilder();
            // Weighted price: rows with qty 2 and amount 10 and with qty 3 and amount 30 give 40/5
            // = 8, where summing the prices would give 15; a zero quantity total yields 0 instead
            // of dividing by zero, and the result is rounded to UserPriceDigit places.
            sqlBuilder.AppendFormat(" case Sum(FQTY) when 0 then 0 else Round(to_decimal(Sum(FAMOUNT),28,10)/Sum(FQTY),{0}) end as FPRICE ", UserPriceDigit);
            // The whole base SQL is upper-cased before the replace, so the swap takes effect only
            // where that output contains exactly SUM(FPRICE) AS FPRICE; otherwise only the case
            // changes.
            return (sqlString.ToUpperInvariant().Replace("SUM(FPRICE) AS FPRICE", sqlBuilder.ToString()));
        }
        /// <summary>
        /// 删除当前报表的相关临时表，若点“穿透”则不删除临时表（为二级报表提供数据源）
        /// </summary>
        public override void DropTempTable()
        {
            // While a drill-through detail report id is set the temp tables stay, because the
            // second-level report reads from them; GetReportData clears that id on a write-back
            // refresh so a later drop goes ahead.
            if (string.IsNullOrWhiteSpace(this.ReportProperty.DetailReportId))
            {
                base.DropTempTable();
            }
        }
        /// <summary>
        /// 获取报表数据
        /// </summary>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            object objDimensionID = null;
            // The DimensionID custom option marks a return from entering bills by price
            // back-calculation; only then are imported costs merged into the existing temp table
            // before it is read.
            if (filter.FilterParameter.CustomOption.TryGetValue("DimensionID", out objDimensionID))
            {
                // Clearing the detail report id lets DropTempTable delete the temp tables again
                // after this refresh.
                this.ReportProperty.DetailReportId = null;
                // 采用【点击单价反算】方式录入单据后返回
                long dimensionId = Convert.ToInt64(objDimensionID);
                object objBillFormList = null;
                List<string> billFormList = null;
                if (filter.FilterParameter.CustomOption.TryGetValue("UpdateBillFormList", out objBillFormList))
                {
                    // A value that is not a List<string> becomes null here, and
                    // UpdateAmountAfterImport then returns without doing anything.
                    billFormList = objBillFormList as List<string>;
                }
                UpdateAmountAfterImport(tablename, dimensionId, billFormList);
            }
            return base.GetReportData(tablename, filter);
        }
        /// <summary>
        /// 反算导入成本后相关成本索引的入库和出库单据体对应的存货核算【单据体差异成本表】的金额和单价更新到当前报表（临时表）
        /// </summary>
        /// <param name="tempTableName">当前报表临时表</param>
        /// <param name="dimensionId">成本计算法对应的核算维度</param>
        /// <param name="billFormList">导入成本的业务单据FormId集合</param>
        protected virtual void UpdateAmountAfterImport(string tempTableName, long dimensionId, List<string> billFormList)
        {
            // Nothing is done when the report table no longer exists or no bill forms were
            // imported.
            if (!DBUtils.IsExistTable(Context, tempTableName) || ListUtils.IsEmpty(billFormList))
            {
                return;
            }
            OutInStockIndexService outInStockIndexService = new OutInStockIndexService();
            // Reads the accounting index configuration only for the imported forms; single quotes
            // in each form id are doubled so the ids stay inside the SQL literals of the IN list.
            List<OutAcctgSeqConfig> seqConfigs = outInStockIndexService.GetAcctgIndexData(Context, 0, 0, string.Format(" FBILLFROMID IN('{0}') ", string.Join("','", billFormList.Select(f => (f ?? string.Empty).Replace("'", "''")).ToArray())));
            if (ListUtils.IsEmpty(seqConfigs))
            {
                return;
            }
            StringBuilder sqlBuilder = new StringBuilder();
            // One MERGE is run per form id that has a configuration; forms without one are
            // skipped, and a repeated form id only repeats the same update.
            foreach (var billFormId in billFormList)
            {
                // Only the first configuration matching the form is used, which supplies the cost
                // accounting table to read from.
                OutAcctgSeqConfig config = seqConfigs.Where(p => p.BillFromId == billFormId).FirstOrDefault();
                if (config != null)
                {
                    sqlBuilder.Clear();
                    sqlBuilder.AppendFormat("MERGE INTO {0} U0 USING ( ", tempTableName);
                    // Entries whose transfer direction is RETURN take the negated local amount, so
                    // a cost of 100 is stored as -100, while the price is copied unsigned.
                    sqlBuilder.AppendFormat("SELECT T0.FBILLENTRYID,T0.FBILLFROMID,CASE T0.FTransferDirect WHEN 'RETURN' THEN  -1*T1.FAMOUNT_LC ELSE T1.FAMOUNT_LC END AS FAMOUNT_LC ,T1.FPRICE ");
                    sqlBuilder.AppendFormat(" FROM {0} T0 ", tempTableName);
                    // The cost rows are restricted to the given dimension, so costs from other
                    // accounting dimensions never reach the report.
                    sqlBuilder.AppendFormat("INNER JOIN {0} T1 ON T0.FBILLENTRYID = T1.FENTRYID AND T1.FDIMENSIONID = {2} WHERE T0.FBILLFROMID = '{1}'  ) U1 ",
                        config.CostAcctgTable, (billFormId ?? string.Empty).Replace("'", "''"), dimensionId);
                    // Only report rows matched on both entry id and form id are updated; rows
                    // without a cost record keep their current amount and price.
                    sqlBuilder.AppendFormat("ON (U0.FBILLENTRYID = U1.FBILLENTRYID AND U0.FBILLFROMID = U1.FBILLFROMID) WHEN MATCHED THEN UPDATE SET U0.FAMOUNT = U1.FAMOUNT_LC,U0.FPRICE = U1.FPRICE ");
                    DBUtils.Execute(Context, sqlBuilder.ToString());
                    sqlBuilder.Clear();
                }
            }
        }
        /// <summary>
        ///初始化
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs first so the column and precision settings below are
            // added to the report property it prepares.
            base.Initialize();
            //替换代码项
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBILLTYPEID", "FBILLTYPENAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBASEUNITID", "FBASEUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERID", "FOWNERNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKORGID", "FSTOCKORGNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FWORKSHOPID", "FWORKSHOPNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSUPPLIERID", "FSUPPLIERNAME");
            //控制小数精度的字段
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            // Each value column takes its decimal places from a companion column on the same row;
            // TransferToRptTempTable supplies FQTYDIGITS from the unit precision and the other two
            // from priceDigit and amountDigit.
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            this.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }
        /// <summary>
        /// 取表头标题
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are built only when an accounting system is chosen; otherwise null is
            // returned and no titles are shown.
            if (filter != null && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                //会计年度、期间
                int year = Convert.ToInt32(customFilter["Year"]);
                int period = Convert.ToInt32(customFilter["Period"]);
                ReportTitles reportTitles = new ReportTitles();
                // The system, organization, policy and currency filter entries are read as objects
                // with a Name, so all four must be filled when a system is set.
                reportTitles.AddTitle("FAcctSysName", (customFilter["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
                reportTitles.AddTitle("FAcctOrgName", (customFilter["ACCTGORGID"] as DynamicObject)["Name"].ToString());
                reportTitles.AddTitle("FACCTPOLICYNAME", (customFilter["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
                reportTitles.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FI), year, period));
                reportTitles.AddTitle("FCURRENCYID", (customFilter["CURRENCYID"] as DynamicObject)["Name"].ToString());
                List<long> orgIds = new List<long>();
                // The closed check uses the base class organization, policy and system properties
                // rather than the filter values read above.
                orgIds.Add(AcctgOrgId);
                List<long> acctPolicys = new List<long>();
                acctPolicys.Add(AcctPolicyId);
                if (CommonFunction.CheckOrgAllClosed(Context, AcctgSystemId, orgIds, acctPolicys))
                {
                    reportTitles.AddTitle("FIsAllClosed", ResManager.LoadKDString("是", "003192000009383", SubSystemType.FI));
                }
                else
                {
                    reportTitles.AddTitle("FIsAllClosed", ResManager.LoadKDString("否", "003192000009384", SubSystemType.FI));
                }
                return reportTitles;
            }
            return null;
        }
        /// <summary>
        /// 获取单据类型条件
        /// </summary>
        protected virtual List<string> BuildFormIds(IRptParams filter)
        {
            List<string> formIds = new List<string>();
            // A missing filter or custom parameters gives an empty list, meaning no form
            // restriction is passed to the plugin.
            if (filter == null || filter.CustomParams == null)
            {
                return formIds;
            }
            object obj = filter.FilterParameter.CustomFilter["FBILLFORMID"];
            if (obj == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj.ToString()))
            {
                return formIds;
            }
            var val = obj.ToString();
            // Splits on commas only, with no trimming: "A,B" gives A and B, while "A, B" keeps the
            // leading space and "A,,B" yields an empty entry.
            formIds = val.Split(',').ToList();
            return formIds;
        }
        /// <summary>
        /// BuilderReportSqlAndTempTable
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            long acctgSystemId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]);
            long acctgOrgId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgOrgId_Id"]);
            long acctPolicyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctPolicyId_Id"]);
            //计算金额和单价精度，设置一下（使用单位按币别的精度）
            amountDigit = CommonFunction.GetCurrencyDecimal(Context, Convert.ToInt64(filter.FilterParameter.CustomFilter["CURRENCYID_ID"]), out priceDigit);
            int costPriceDigit = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            // A negative FPRICEDIGITS parameter, such as -1, keeps the currency's price precision,
            // and zero or more replaces it.
            if (costPriceDigit >= 0)
            {
                priceDigit = costPriceDigit;
            }
            base.BuilderReportSqlAndTempTable(filter, tableName);
            // FormIds and CalDimensionId are set before the sequence data is built because
            // BuildInOutSeqData passes both to the plugin.
            FormIds = this.BuildFormIds(filter);
            CalDimensionId = AppServiceContext.CommonService.GetDimensionIDByAcctPolicy(this.Context, acctgSystemId, acctgOrgId, acctPolicyId);
            using (SessionScope session = new SessionScope())
            {
                // Returns only the column definition; the session table named from it by the
                // service receives the sequence rows.
                string seqTableName = this.BuildInOutSeq(filter, tableName);
                string sessionTableName = AppServiceContext.DBService.CreateSessionTemplateTable(Context, "TM_HS_InStockEsitimate", seqTableName);
                // Fills the session table before it is indexed, then the flex names are added and
                // the rows are copied into the report table.
                this.BuildInOutSeqData(filter, sessionTableName);
                // Indexes on bill id with form and on material serve the joins in the following
                // flex update and transfer.
                string sql = string.Format(" create index {0} ON {1} (FBILLID,FBILLFROMID)", CommonFunction.GetTempTableIndexName(sessionTableName), sessionTableName);
                DBUtils.CreateSessionTemplateTableIndex(Context, sql);
                string sql1 = string.Format(" create index {0} ON {1} (FMATERIALID)", CommonFunction.GetTempTableIndexName(sessionTableName), sessionTableName);
                DBUtils.CreateSessionTemplateTableIndex(Context, sql1);
                this.UpdateFlexItem(sessionTableName, filter);
                this.TransferToRptTempTable(tableName, sessionTableName, filter);
                // The session table is dropped once its rows have been copied into the report
                // table.
                this.DeleteSeqTableName(sessionTableName);
            }
        }
        private void UpdateFlexItem(string tempTableName, IRptParams filter)
        {
            //物料属性
            FlexParameters flexParameters = new FlexParameters("", 1);
            // Writes the auxiliary property display text from FAUXPROPID into FAidPropertyName of
            // the session table, which the transfer then selects.
            CommonFunction.GetAuxPropShowValue(Context, flexParameters, tempTableName, "FAUXPROPID", "FAidPropertyName");
            //仓位
            flexParameters = new FlexParameters("", 2);
            // Writes the stock location display name from FSTOCKLOCID into FSTOCKPLACENAME,
            // likewise read by the transfer.
            CommonFunction.GetFlexShowName(Context, flexParameters, tempTableName, "FSTOCKLOCID", "FSTOCKPLACENAME");

        }
        /// <summary>
        /// 构建存储序时簿数据的临时表创建语句
        /// </summary>
        protected virtual string BuildInOutSeq(IRptParams filter, string seqTableName)
        {
            // Produces only the parenthesised column list that CreateSessionTemplateTable
            // receives; neither parameter is used to build it.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendLine("(FENTRYID INT,");
            sqlBuilder.AppendLine("FINOUTINDEX CHAR(1),");
            sqlBuilder.AppendLine("FOUTINSTOCKTYPE varchar(2),");
            sqlBuilder.AppendLine("FBILLTYPEID varchar(36),");
            sqlBuilder.AppendLine("FBILLFROMID varchar(36),");
            sqlBuilder.AppendLine("FBILLID INT,");
            sqlBuilder.AppendLine("FBILLNO VARCHAR(80),");
            sqlBuilder.AppendLine("FBILLDATE datetime,");
            sqlBuilder.AppendLine("FBILLENTRYID INT,");
            sqlBuilder.AppendLine("FBILLSEQID INT,");
            sqlBuilder.AppendLine("FBASEUNITID INT,");
            // Quantity, price and amount keep ten decimal places here; rounding for display is
            // left to the digit columns of the report.
            sqlBuilder.AppendLine("FQTY DECIMAL(28,10),");
            sqlBuilder.AppendLine("FPRICE DECIMAL(28,10),");
            sqlBuilder.AppendLine("FAMOUNT DECIMAL(28,10),");
            sqlBuilder.AppendLine("FExchangeRate DECIMAL(28,10),");
            sqlBuilder.AppendLine("FTRANSFERDIRECT VARCHAR(30),");
            sqlBuilder.AppendLine("FTRANSFERMODE VARCHAR(30),");
            sqlBuilder.AppendLine("FTRANSFERBIZTYPE VARCHAR(30),");
            sqlBuilder.AppendLine("FISOTHERACCTG CHAR(1),");

            sqlBuilder.AppendLine("FORDERNUMBER VARCHAR(510),");
            sqlBuilder.AppendLine("FORDERNUMBERSEQ INT,");
            sqlBuilder.AppendLine("FProOrderNo VARCHAR(510),");
            sqlBuilder.AppendLine("FProOrderSeq INT,");

            sqlBuilder.AppendLine("FPRODUCTID INT,");
            sqlBuilder.AppendLine("FDEPTID INT,");
            sqlBuilder.AppendLine("FGIVEAWAY CHAR(1),");
            sqlBuilder.AppendLine("FORDERENTRYID INT,");
            sqlBuilder.AppendLine("FISGENFORIOS CHAR(1),");
            sqlBuilder.AppendLine("FMATERIALID INT,");
            sqlBuilder.AppendLine("FSTOCKORGID INT,");
            sqlBuilder.AppendLine("FBOMID INT,");
            sqlBuilder.AppendLine("FMTONO NVARCHAR(510),");
            sqlBuilder.AppendLine("FPROJECTNO varchar(30),");
            sqlBuilder.AppendLine("FSTOCKID INT,");
            sqlBuilder.AppendLine("FSTOCKLOCID INT,");
            sqlBuilder.AppendLine("FSTOCKSTATUSID INT,");
            sqlBuilder.AppendLine("FLOT INT,");
            sqlBuilder.AppendLine("FAUXPROPID INT,");
            sqlBuilder.AppendLine("FOWNERTYPE varchar(30),");
            sqlBuilder.AppendLine("FOWNERID INT,");
            sqlBuilder.AppendLine("FSUPPLIERID INT,");
            sqlBuilder.AppendLine("FCreateDate DATETIME,");
            sqlBuilder.AppendLine("FExtendControl INT, "); //计价标识
            sqlBuilder.AppendLine("FCOMPUTEID varchar(36),");//计算ID
            sqlBuilder.AppendLine("FVOUCHERBILLNO NVARCHAR(60),");
            sqlBuilder.AppendLine("FISVOUCHER INT, "); // 是否生成凭证
            //仓位信息
            sqlBuilder.AppendLine("FSTOCKPLACENAME nvarchar(2000),");
            sqlBuilder.AppendLine("FAidPropertyName nvarchar(2000),");

            //备注
            sqlBuilder.AppendLine("FREMARK  NVARCHAR(510) NOT NULL DEFAULT(' ')");
            sqlBuilder.AppendLine(")");
            return sqlBuilder.ToString();
        }
        /// <summary>
        /// 构建序时簿数据的临时表
        /// </summary>
        protected virtual void BuildInOutSeqData(IRptParams filter, string seqTableName)
        {
            long acctgSystemId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]);
            long acctgOrgId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgOrgId_Id"]);
            long acctPolicyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctPolicyId_Id"]);
            //账期开始日期和结束日期
            DateTime startDate = new DateTime();
            DateTime endDate = new DateTime();
            List<long> bizOrgIds = AppServiceContext.CommonService.GetOrgIdsdByAccountOrgId(Context, acctgSystemId, acctgOrgId);
            // Looks up the start and end dates of the selected year and period under the policy;
            // if no period is found both dates keep the default DateTime value.
            JSONObject obj = CommonFunction.GetPeriodDateNext(Context, acctPolicyId, Year, Period);
            if (obj != null)
            {
                startDate = Convert.ToDateTime(obj["startDate"]);
                endDate = Convert.ToDateTime(obj["endDate"]);
            }
            // A new compute id is generated for every build, and the field configuration key
            // chooses which sequence fields this report uses.
            OutInSeqParam seqParam = new OutInSeqParam
            {
                AcctgSystemId = acctgSystemId,
                AcctgOrgId = acctgOrgId,
                AcctgPolicyId = acctPolicyId,
                StartDate = startDate,
                EndDate = endDate,
                FieldConfigKey = "InStockEstimateRptReport",
                ComputeId = Guid.NewGuid().ToString()
            };
            OperateOption option = OperateOption.Create();
            // The report id, the business organizations under the accounting organization and the
            // filter text key reach the sequence service through the operate option.
            option.SetVariableValue("ReportId", base.ReportId);
            option.SetVariableValue("BizOrgId", bizOrgIds);
            option.SetVariableValue("ConfigFilterKey", "FFilterText");
            // The plugin receives the form ids, filter, year, period and cost dimension, so all of
            // them must be set before this call.
            AbstractOutInStockSeqPlugIn plugIn = new GetInStockEstimateSeqRptPlugIn
            {
                FormIds = this.FormIds,
                Context = this.Context,
                RptFilter = filter,
                SelectYear = base.Year,
                SelectPeriod = base.Period,
                DimensionID = CalDimensionId
            };
            seqParam.Option = option;
            seqParam.PlugIns.Add(plugIn);
            OutInStockSeqService seqService = new OutInStockSeqService();
            // Writes the sequence rows for the period into the session table named by
            // seqTableName.
            seqService.BuildInOutStockSeqData(Context, seqParam, seqTableName);
        }
        /// <summary>
        /// 结果转换
        /// </summary>
        protected virtual void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            // Without a user sort the rows are ordered by form, bill type, bill number and entry
            // sequence.
            string sortString = string.IsNullOrWhiteSpace(filter.FilterParameter.SortString)
                ? "FBILLFROMID asc,FBILLTYPEID asc,FBILLNO asc,FBILLSEQID "
                : filter.FilterParameter.SortString;
            // The base KSQL_SEQ template is formatted with the sort order and added as an extra
            // column of the report table.
            string orderBy = string.Format(KSQL_SEQ, sortString);
            StringBuilder sqlBuilder = new StringBuilder();
            // SELECT INTO creates the report table from the joined result, so tableName must not
            // exist yet.
            sqlBuilder.AppendFormat(" select T.*,{0} into {1} from ( ", orderBy, tableName);
            sqlBuilder.AppendFormat(" select T0.FBILLTYPEID,isnull(T1.FNAME,N' ') FBILLTYPENAME,T0.FBILLFROMID,T0.FBILLID,T0.FExchangeRate,T0.FBILLNO,T0.FBILLENTRYID,T0.FBILLSEQID,T0.FBILLDATE,");
            sqlBuilder.AppendFormat(" T0.FMATERIALID,MAT.FNUMBER FMATERIALNUMBER,isnull(T2.FNAME,N' ') FMATERIALNAME,isnull(T3.FNAME,N' ') FMATERIALTYPE,T0.FBASEUNITID,isnull(T4.FNAME,N' ') FBASEUNITNAME,");
            sqlBuilder.AppendFormat(" T0.FQTY,T0.FAMOUNT,T0.FPRICE,T0.FSTOCKID,isnull(T5.FNAME,N' ') FSTOCKNAME,T0.FSTOCKLOCID,T0.FSTOCKPLACENAME,isnull(T6.FNUMBER,N' ') FLOTNO,isnull(T7.FNUMBER,N' ') FBOMVERSION,");
            sqlBuilder.AppendFormat(" T0.FVOUCHERBILLNO,T0.FAUXPROPID,T0.FAidPropertyName,T0.FMTONO,T0.FOWNERID,isnull(T8.FNAME,N' ') FOWNERNAME,T0.FSTOCKORGID,isnull(T9.FNAME,N' ') FSTOCKORGNAME,");
            sqlBuilder.AppendFormat(" T0.FSTOCKSTATUSID,isnull(T10.FNAME,N' ') FSTOCKSTATUS,T0.FDEPTID AS FWORKSHOPID,isnull(T12.FNAME,N' ') FWORKSHOPNAME,T0.FREMARK,isnull(T2.FSPECIFICATION,N' ') FMODEL,");
            // Quantity digits come per row from the base unit precision, while price and amount
            // digits are the same constants on every row.
            sqlBuilder.AppendFormat(" T0.FSUPPLIERID,isnull(T13.FNAME,N' ') AS FSUPPLIERNAME,isnull(GROUPL.FNAME,N' ') AS FMATERIALGROUP,T14.FPRECISION FQTYDIGITS,{0} FPRICEDIGITS,{1} FAMOUNTDIGITS,T0.FGIVEAWAY,", priceDigit, amountDigit);
            // FORDERNUMBER and its sequence are exposed as FProOrderNo and FProOrderSeq, null
            // becoming a blank or 0; FTRANSFERDIRECT is kept for the RETURN check in
            // UpdateAmountAfterImport.
            sqlBuilder.AppendFormat(" CASE WHEN T0.FGIVEAWAY='1' THEN '{0}' ELSE '{1}' END AS FGIVEAWAYNAME,ISNULL(T0.FORDERNUMBER,' ') AS FProOrderNo,ISNULL(T0.FORDERNUMBERSEQ,0) AS FProOrderSeq,T0.FTRANSFERDIRECT  ", Yes, No);
            sqlBuilder.AppendFormat(" from {0} T0 ", tempTableName);
            // The unit and material joins are inner joins, so sequence rows whose unit or material
            // has no master record are left out of the report.
            sqlBuilder.AppendFormat(" inner join {0} T14 on T0.FBASEUNITID = T14.FUNITID ", "T_BD_UNIT");
            sqlBuilder.AppendFormat(" inner join {0} MAT ON T0.FMATERIALID = MAT.FMATERIALID ", "t_bd_Material");
            sqlBuilder.AppendFormat(" inner join {0} MATBASE ON MATBASE.FMATERIALID = MAT.FMATERIALID ", "t_BD_MaterialBase");
            // Name lookups use left joins in the user's locale, and missing names become a single
            // space through isnull.
            sqlBuilder.AppendFormat(" left join {0} T1 on T0.FBILLTYPEID = T1.FBILLTYPEID and T1.FLOCALEID = {1} ", "T_BAS_BILLTYPE_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} T2 on T0.FMATERIALID = T2.FMATERIALID and T2.FLOCALEID = {1} ", "t_bd_Material_l", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} T3 on MATBASE.FCATEGORYID = T3.FCATEGORYID and T3.FLOCALEID = {1} ", "T_BD_MATERIALCATEGORY_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} GROUPL ON MAT.FMATERIALGROUP=GROUPL.FID AND GROUPL.FLOCALEID= {1} ", "T_BD_MATERIALGROUP_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} T4 on T0.FBASEUNITID = T4.FUNITID and T4.FLOCALEID = {1} ", "T_BD_UNIT_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} T5 on T0.FSTOCKID = T5.FSTOCKID and T5.FLOCALEID = {1}  ", "t_BD_Stock_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} T6 on T0.FLOT = T6.FLOTID ", "T_BD_LOTMASTER");
            sqlBuilder.AppendFormat(" left join {0} T7 on T0.FBOMID = T7.FID ", "t_eng_bom");
            sqlBuilder.AppendFormat(" left join {0} T8 on T0.FOWNERID = T8.FORGID and T8.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} T9 on T0.FSTOCKORGID = T9.FORGID and T9.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} T10 on T0.FSTOCKSTATUSID = T10.FSTOCKSTATUSID and T10.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} T12 on T0.FDEPTID = T12.FDEPTID and T12.FLOCALEID = {1} ", "T_BD_DEPARTMENT_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" left join {0} T13 on T0.FSUPPLIERID = T13.FSUPPLIERID and T13.FLOCALEID = {1} ", "T_BD_SUPPLIER_L", Context.UserLocale.LCID);
            sqlBuilder.AppendFormat(" ) T ");
            // The user filter applies to the outer derived table, so it can refer to joined
            // columns such as FMATERIALNUMBER or FSTOCKNAME.
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                sqlBuilder.AppendFormat(" where {0} ", filter.FilterParameter.FilterString);
            }
            FINDBUtils.ExecuteWithTime(Context, sqlBuilder.ToString(), null);
        }

        /// <summary>
        /// 删除存储序时簿数据的临时表
        /// </summary>
        protected virtual void DeleteSeqTableName(string seqTableName)
        {
            // Removes the session table that held the sequence rows once they have been copied
            // into the report table.
            AppServiceContext.DBService.DropSessionTemplateTable(Context, seqTableName);
        }
    }
}
