/*
 * Base class for cost reports built from a stock in/out sequence. BuilderReportSqlAndTempTable
 * reads the accounting system, org and policy ids from the custom filter, collects the chosen
 * source form ids and looks up the cost calculation dimension. Inside one SessionScope it then
 * creates a session temp table with the columns from BuildInOutSeq, has OutInStockSeqService fill
 * it through a GetOutInStockSeqRptPlugIn that carries FormIds, passes it to BuildReportData so
 * subclasses can write report rows into tableName, and drops it. GetReportTitles and
 * GetSummaryColumnInfo shape the grid, and the remaining protected helpers are for subclasses to
 * call on their own tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.PlugIn;
using IxbeNo.FIN.HS.App.Core;
using IxbeNo.FIN.HS.App.Report.PlugIn;


namespace IxbeNo.FIN.HS.App.Report
{
        /// <summary>
        /// 出入库序列报表基类
        /// </summary>
        [Description("出入库序列报表基类")]
        public abstract class AbstractOutInStockRpt : AbstratCostReport
        {
        /// <summary>
        /// Returns the custom-filter key that holds the accounting policy id, the same key
        /// GetReportTitles and BuildInOutSeqData read the policy from.
        /// </summary>
        public override string AcctPolicyName
        {
             get{
        return "AcctgPolicyId_Id";
        }
        }
              /// <summary>
              /// Turns on group summaries and registers two display substitutions: the stock id
              /// column is shown through FSTOCKNAME and the material id column through
              /// FMaterialNumber.
              /// </summary>
              public override void Initialize()
        {
            base.Initialize();
            base.ReportProperty.IsGroupSummary = true;
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNAME"); 
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMaterialNumber");
        }

        /// <summary>
        /// Names the sequence table and the expense table, each paired with a null flag, as the
        /// tables this report declares for split-table handling.
        /// </summary>
        protected override List<Tuple<string,bool?>> AddNeedSplitTable()
          {
            return new List<Tuple<string, bool?>>()
            {
                new Tuple<string, bool?>("T_HS_OutInStockSeq", null),
                new Tuple<string, bool?>("T_HS_Expenses", null)
            };
           }

        #region 公共属性

        /// <summary>
        /// 成本计算维度Id
        /// </summary>
        protected long calDimensionId { get; private set; }

        /// <summary>
        /// Set from the CHXEXPENSE filter value at the start of every build; Convert.ToBoolean
        /// turns a null filter value into false.
        /// </summary>
        protected bool chxExpense = false;

        /// <summary>
        /// Filled by BuildFormIds before the sequence data is fetched and handed to the plug-in; it
        /// is an empty list when no source bill types were selected.
        /// </summary>
        protected List<string> FormIds { get; private set; }

        /// <summary>
        /// Stays false until BuildReportData finds an expense bound in the filter.
        /// </summary>
        protected bool hasExpense = false;

        #region 外部客户

        /// <summary>
        /// These label properties load their localized text on every read, so they follow the
        /// current resource language.
        /// </summary>
        protected string OutCustomer
        {
            get { return ResManager.LoadKDString("外部客户", "003203000020960", SubSystemType.FIN); }
        }

        #endregion

        #region 内部客户

        protected string InnerCustomer
        {
            get { return ResManager.LoadKDString("内部客户", "003203000020961", SubSystemType.FIN); }
        }

        #endregion

        #region 外部供应商

        protected string OutSupplier
        {
            get { return ResManager.LoadKDString("外部供应商", "003203000020962", SubSystemType.FIN); }
        }

        #endregion

        #region 内部供应商

        protected string InnerSupplier
        {
            get { return ResManager.LoadKDString("内部供应商", "003203000020963", SubSystemType.FIN); }
        }

        #endregion

        #region 是

        protected string Yes
        {
            get { return ResManager.LoadKDString("是", "003203000001723", SubSystemType.FIN); }
        }

        #endregion

        #region 否

        protected string No
        {
            get { return ResManager.LoadKDString("否", "003203000001726", SubSystemType.FIN); }
        }

        #endregion

        #region 小计

        /// <summary>
        /// Unlike the label properties above, this subtotal text is loaded once, when the report
        /// object is constructed.
        /// </summary>
        protected string strSum = ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FIN);

        #endregion

        #endregion

        #region 重写基类方法

        /// <summary>
        /// 报表标头
        /// </summary>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are only added when the filter carries a non-zero accounting system id;
            // otherwise an empty title set is returned, but precision is still configured below.
            ReportTitles titles = new ReportTitles();
            if (filter != null && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]) != 0)
            {
                DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
                long acctgPolicyId = Convert.ToInt64(dyFilter["AcctgPolicyId_Id"]);
                // Each header title takes the Name of the referenced system, org and policy object
                // held in the filter.
                titles.AddTitle("FHeadAcctgSystem", ((dyFilter["AcctgSystemId"] as DynamicObject)["Name"]).ToString());
                titles.AddTitle("FHeadAcctgOrg", ((dyFilter["AcctgOrgId"] as DynamicObject)["Name"]).ToString());
                titles.AddTitle("FHeadAcctgPolicy", ((dyFilter["AcctgPolicyId"] as DynamicObject)["Name"]).ToString());
                titles.AddTitle("FHeadPeriod", GetDateTitle(dyFilter));
                //取当前核算体系的本位汇。
                long baseCurrencyId = CommonFunction.GetCurrencyIDByAcctPolicy(Context, acctgPolicyId);
                Dictionary<long, string> currencyDic = CommonFunction.GetCurrentyNameDic(Context, baseCurrencyId.ToString());
                string baseCurrencyName = string.Empty;
                if (!ListUtils.IsEmpty(currencyDic) && currencyDic.TryGetValue(baseCurrencyId, out baseCurrencyName))
                {
                    titles.AddTitle("FHeadCurrency", baseCurrencyName);
                }
            }
            //精度
            SetDecimalPrecision();

            return titles;
        }

        /// <summary>
        /// 设置精度
        /// </summary>
        protected virtual void SetDecimalPrecision()
        {
            // Each pair links a precision column to the value column it formats; the three price
            // columns share FPriceDigits, while each quantity column has its own precision column.
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            decimalControlFieldList.Add(new DecimalControlField("FPrecision", "FQty"));
            decimalControlFieldList.Add(new DecimalControlField("FStockQtyPrecision", "FStockQty"));
            decimalControlFieldList.Add(new DecimalControlField("FSecStockQtyPrecision", "FSecStockQty"));
            decimalControlFieldList.Add(new DecimalControlField("FPriceDigits", "FPrice"));
            decimalControlFieldList.Add(new DecimalControlField("FPriceDigits", "FStockPrice"));
            decimalControlFieldList.Add(new DecimalControlField("FPriceDigits", "FSecStockPrice"));
            decimalControlFieldList.Add(new DecimalControlField("FAmountDigits", "FAmount"));
            base.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }

        /// <summary>
        /// 获取汇总列信息
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <returns>合计列信息</returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Only the three quantity columns and the amount are summed; prices are left out
            // because a sum of unit prices has no meaning.
            List<SummaryField> summaryFields = new List<SummaryField>();
            summaryFields.Add(new SummaryField("FQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("FStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("FSecStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("FAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            return summaryFields;
        }

        /// <summary>
        /// 构建报表数据：
        /// 1.根据过滤条件确定单据列表和成本计算维度
        /// 2.创建出入库序列临时表(TM_HS_OutInStockSeq)并取数
        /// 3.由子类根据出入库序列临时表生成报表数据，最后删除出入库序列临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter
            , string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            // The three ids read here are needed to resolve the cost calculation dimension before
            // the sequence table is built.
            this.chxExpense = Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXEXPENSE"]);
            long curAcctgSysId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]);
            long currAcctgOrgId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgOrgId_Id"]);
            long currPolicyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgPolicyId_Id"]);
            base.BuilderReportSqlAndTempTable(filter, tableName);

            //要查阅的单据列表
            this.FormIds = this.BuildFormIds(filter);

            //成本计算维度用于确定单位换算
            this.calDimensionId = IxbeNo.FIN.App.Core.AppServiceContext
                .CommonService.GetDimensionIDByAcctPolicy(this.Context, curAcctgSysId
                , currAcctgOrgId, currPolicyId);

            // Creating, filling, reading and dropping the sequence table all happen inside this
            // session scope, so the temp table is used only within it.
            using (new SessionScope())
            {
                // BuildInOutSeq returns only a parenthesized column list; the actual table name
                // comes back from CreateSessionTemplateTable, and that returned name, not the
                // fixed prefix, is what every later step uses.
                string createSql = this.BuildInOutSeq(filter, tableName);
                string seqTable = IxbeNo.FIN.App.Core.AppServiceContext
                                          .DBService.CreateSessionTemplateTable(this.Context, "TM_HS_OutInStockSeq", createSql);

                //从出入库序列表取数并获取价格将数据插入到临时表中
                this.BuildInOutSeqData(filter, seqTable);
                // The base BuildReportData only sets hasExpense; an override that does not call it
                // leaves that flag false.
                this.BuildReportData(seqTable, filter, tableName);
                //删除出入库序列临时表
                this.DeleteSeqTableName(seqTable);
            }
        }

        #endregion

        #region 更新凭证组号
        /// <summary>
        /// 更新凭证组号
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="seqTableName"></param>
        protected void UpdateVoucherVchGroupNo(IRptParams filter,string seqTableName)
        {
            // All ids and period parts default to zero when the filter has no accounting system
            // id, and the update below still runs with those zeros.
            long acctgSysId = 0;//方案
            long acctgSOrgId = 0;//会计主册
            long acctgSPolicyId = 0;//会计政策
            int staYear = 0;
            int staPeriod = 0;
            int endYear = 0;
            int endPeriod = 0;
            if (filter != null && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
                acctgSysId = Convert.ToInt64(dyFilter["ACCTGSYSTEMID_Id"]);//方案
                acctgSOrgId = Convert.ToInt64(dyFilter["ACCTGORGID_Id"]);//会计主册
                acctgSPolicyId= Convert.ToInt64(dyFilter["ACCTGPOLICYID_Id"]);//会计政策
                staYear = Convert.ToInt32(dyFilter["Year"]);
                staPeriod = Convert.ToInt32(dyFilter["Period"]);
                endYear= Convert.ToInt32(dyFilter["ENDYEAR"]);
                endPeriod = Convert.ToInt32(dyFilter["EndPeriod"]);
            }
            // Year and period are packed into one sortable integer: period 3 of year N becomes
            // N*100+3, and period 12 of year N (N*100+12) sorts below period 1 of year N+1
            // (N*100+101).
            int startperiod = staYear * 100 + staPeriod;
            int endperiod=endYear*100+endPeriod;
            // Passes the sequence table together with the names of three of its columns and the
            // packed period range.
            HSRptCommonfunction.UpdateVoucherGroupNo(this.Context,
                                                     acctgSysId,
                                                     acctgSOrgId, 
                                                     acctgSPolicyId, 
                                                     startperiod, 
                                                     endperiod,
                                                     seqTableName,
                                                     "FBILLFORMID", 
                                                     "FBILLID", 
                                                     "FVOUCHERBILLNO",
                                                     -1,"");
        }
        #endregion

        /// <summary>
        /// 构建单据Id列表
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected virtual List<string> BuildFormIds(IRptParams filter)
        {
            // Returns an empty list, never null, when no source bill types are selected.
            List<string> formIds = new List<string>();
            DynamicObjectCollection srcBillTypeIds = filter.FilterParameter.CustomFilter["SrcBillTypeId"]  as DynamicObjectCollection;
            if (ListUtils.IsEmpty(srcBillTypeIds))
            {
                return formIds;
            }
            // Rows whose id is null, empty or whitespace are skipped, while duplicates and order
            // are kept: ids "A", "", "B" give ["A", "B"].
            List<string> ids = srcBillTypeIds.Where(i=> !string.IsNullOrWhiteSpace(Convert.ToString(i["SrcBillTypeId_Id"]))).Select(i => i["SrcBillTypeId_Id"].ToString()).ToList();
            foreach (var id in ids)
            {
                formIds.Add(id);
            }
            return formIds;
        }

        /// <summary>
        /// 构建出入库序列sql
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="seqTableName"></param>
        /// <returns></returns>
        protected virtual string BuildInOutSeq(IRptParams filter, string seqTableName)
        {
            // The column list is appended after the table name by CreateSessionTemplateTable.
            // FCOMPUTEID is varchar(36), which fits the hyphenated Guid string set as ComputeId in
            // BuildInOutSeqData. Quantity, price and amount use DECIMAL(28,10).
            var builder = new StringBuilder();
            builder.AppendLine("(FENTRYID INT,");
            builder.AppendLine("FINOUTINDEX CHAR(1),");
            builder.AppendLine("FOUTINSTOCKTYPE varchar(2),");
            builder.AppendLine("FBILLTYPEID varchar(36),");
            builder.AppendLine("FBILLFROMID varchar(36),");
            builder.AppendLine("FBILLID INT,");
            builder.AppendLine("FBILLNO VARCHAR(80),");
            builder.AppendLine("FBILLDATE datetime,");
            builder.AppendLine("FBILLENTRYID INT,");
            builder.AppendLine("FBILLSEQID INT,");
            builder.AppendLine("FBASEUNITID INT,");
            builder.AppendLine("FQTY DECIMAL(28,10),");
            builder.AppendLine("FPRICE DECIMAL(28,10),");
            builder.AppendLine("FAMOUNT DECIMAL(28,10),");
            builder.AppendLine("FTRANSFERDIRECT VARCHAR(30),");
            builder.AppendLine("FTRANSFERMODE VARCHAR(30),");
            builder.AppendLine("FTRANSFERBIZTYPE VARCHAR(30),");
            builder.AppendLine("FISOTHERACCTG CHAR(1),");
            builder.AppendLine("FORDERNUMBER VARCHAR(510),");
            builder.AppendLine("FORDERNUMBERSEQ INT,");
            builder.AppendLine("FPRODUCTID INT,");
            builder.AppendLine("FDEPTID INT,");
            builder.AppendLine("FGIVEAWAY CHAR(1),");
            builder.AppendLine("FORDERENTRYID INT,");
            builder.AppendLine("FISGENFORIOS CHAR(1),");
            builder.AppendLine("FMATERIALID INT,");
            builder.AppendLine("FSTOCKORGID INT,");
            builder.AppendLine("FBOMID INT,");
            builder.AppendLine("FMTONO NVARCHAR(510),");
            builder.AppendLine("FPROJECTNO varchar(30),");
            builder.AppendLine("FSTOCKID INT,");
            builder.AppendLine("FSTOCKLOCID INT,");
            builder.AppendLine("FLOT INT,");
            builder.AppendLine("FAUXPROPID INT,");
            builder.AppendLine("FOWNERTYPE varchar(30),");
            builder.AppendLine("FOWNERID INT,");
            builder.AppendLine("FCreateDate DATETIME,");
            builder.AppendLine("FExtendControl INT, ");
            builder.AppendLine("FCOMPUTEID varchar(36)");
            builder.AppendLine(")");
            return builder.ToString();
        }

        /// <summary>
        /// 从序时簿取出入库数据并把数据插入到出入库序列临时表中
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="seqTableName"></param>
        protected virtual void BuildInOutSeqData(IRptParams filter, string seqTableName)
        {
            //先根据过滤条件获取出入库数据并插入到序曲表中
            long acctgSysId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]);
            // The business orgs under the accounting org are resolved here and passed to the
            // plug-in through the option below.
            long accOrgId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgOrgId_Id"]);
            long acctPolicyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgPolicyId_Id"]);
            List<long> bizOrgIds = IxbeNo.FIN.App.Core.AppServiceContext
                .CommonService.GetOrgIdsdByAccountOrgId(this.Context, acctgSysId, accOrgId);
            // The list is indexed at 0 and 1, so both bounds must be present. In period mode an
            // entry is only added when its year and period are non-zero, and in date mode only
            // when its date field is filled.
            List<DateTime> dateAreas = GetDateArea(filter.FilterParameter.CustomFilter);
            //构造出入库序列参数
            var parame = new OutInSeqParam()
            {
                AcctgSystemId = acctgSysId,
                AcctgOrgId = accOrgId,
                AcctgPolicyId = acctPolicyId,
                StartDate = dateAreas[0], //开始日期
                EndDate = dateAreas[1], //结束日期
                FieldConfigKey = "AbstractOutInStockRpt",
                ComputeId = Guid.NewGuid().ToString() //标识出入库序列临时表是哪次计算生成的
            };

            // ReportId and the business org id list travel in the option so the plug-in can read
            // them.
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("ReportId", this.ReportId);
            //额外把业务组织数据放到option里面带给单据插件使用
            option.SetVariableValue("BizOrgId", bizOrgIds);
            // The plug-in receives the form id list built earlier and the current context.
            AbstractOutInStockSeqPlugIn plugIn = new GetOutInStockSeqRptPlugIn()
            {
                FormIds = this.FormIds,
                Context = this.Context
            };
            parame.Option = option;
            parame.PlugIns.Add(plugIn);

            //开始获取序列数据，并插入到临时表中
            OutInStockSeqService outInSeqService = new OutInStockSeqService();
            // The service writes the sequence rows into the session table whose name was returned
            // when it was created.
            outInSeqService.BuildInOutStockSeqData(this.Context, parame, seqTableName);
        }

        /// <summary>
        /// 生成报表数据
        /// </summary>
        /// <param name="seqTableName"></param>
        protected virtual void BuildReportData(string seqTableName, IRptParams filter, string tableName)
        {
            // Either the start or the end expense bound being non-null is enough to mark the
            // report as expense-bearing.
            if (filter.FilterParameter.CustomFilter["EXPENID"] != null || filter.FilterParameter.CustomFilter["ENDEXPENID"] != null)
            {
                this.hasExpense = true;
            }
        }

        /// <summary>
        /// 出入库报表最后删除出入库序列TM表
        /// </summary>
        /// <param name="seqTableName"></param>
        protected virtual void DeleteSeqTableName(string seqTableName)
        {
            // Drops the session temp table created in BuilderReportSqlAndTempTable.
            IxbeNo.FIN.App.Core.AppServiceContext.DBService.DropSessionTemplateTable(this.Context, seqTableName);
        }

        /// <summary>
        /// 获取起始日期
        /// </summary>
        /// <param name="filterObject"></param>
        /// <returns></returns>
        private List<DateTime> GetDateAreaForGetAcctgId(DynamicObject filterObject)
        {
            // Builds the same kind of start/end list as GetDateArea. In period mode, however, the
            // end value is the start date of the end period, whereas GetDateArea uses that
            // period's end date.
            List<DateTime> dateList = new List<DateTime>();
            long acctgSysId = Convert.ToInt64(filterObject["AcctgSystemId_Id"]);
            long acctgOrgId = Convert.ToInt64(filterObject["AcctgOrgId_Id"]);
            long acctgPolicyId = Convert.ToInt64(filterObject["AcctgPolicyId_Id"]);
            // RadioGroup 0 means the user filtered by year and period; any other value means
            // explicit start and end dates.
            if (Convert.ToInt32(filterObject["RadioGroup"]) == 0)
            {
                int startYear = Convert.ToInt32(filterObject["Year"]);
                int startPeriod = Convert.ToInt32(filterObject["Period"]);
                DateTime startDate = new DateTime();
                DateTime endDate = new DateTime();
                CommonService cs = new CommonService();
                // If no period data comes back, startDate stays at DateTime.MinValue, and it is
                // still added whenever year and period are non-zero.
                JSONObject minStartDateNext = cs.GetPeriodDateNext(this.Context, acctgPolicyId, startYear, startPeriod);
                if (minStartDateNext != null)
                {
                    startDate = Convert.ToDateTime(minStartDateNext["startDate"]);
                }
                if (startYear!= 0 && startPeriod!= 0)
                      dateList.Add(Convert.ToDateTime(startDate));

                int endYear = Convert.ToInt32(filterObject["ENDYEAR"]);
                int endPeriod = Convert.ToInt32(filterObject["EndPeriod"]);
                minStartDateNext = cs.GetPeriodDateNext(this.Context, acctgPolicyId, endYear, endPeriod);
                if (minStartDateNext != null)
                {
                    endDate = Convert.ToDateTime(minStartDateNext["startDate"]);
                }
                if (endYear!= 0 && endPeriod != 0)
                dateList.Add(Convert.ToDateTime(endDate));
            }

            else
            {
                if (!string.IsNullOrEmpty(Convert.ToString(filterObject["StartDate"])))
                    dateList.Add(Convert.ToDateTime(filterObject["StartDate"]));

                if (!string.IsNullOrEmpty(Convert.ToString(filterObject["EndDate"])))
                    dateList.Add(Convert.ToDateTime(filterObject["EndDate"]).AddSeconds(1));
            }
            return dateList;
        }

        /// <summary>
        /// 获取起始日期
        /// </summary>
        /// <param name="filterObject"></param>
        /// <returns></returns>
        private List<DateTime> GetDateArea(DynamicObject filterObject)
        {
            List<DateTime> dateList = new List<DateTime>();
            long acctgSysId = Convert.ToInt64(filterObject["AcctgSystemId_Id"]);
            long acctgOrgId = Convert.ToInt64(filterObject["AcctgOrgId_Id"]);
            long acctgPolicyId = Convert.ToInt64(filterObject["AcctgPolicyId_Id"]);
            // In period mode the start date is the start of the first period and the end date is
            // the end of the last period, both read from the JSON that GetPeriodDateNext returns
            // for the policy.
            if (Convert.ToInt32(filterObject["RadioGroup"]) == 0)
            {
                int startYear = Convert.ToInt32(filterObject["Year"]);
                int startPeriod = Convert.ToInt32(filterObject["Period"]);
                DateTime startDate = new DateTime();
                DateTime endDate = new DateTime();
                CommonService cs = new CommonService();
                JSONObject minStartDateNext = cs.GetPeriodDateNext(this.Context, acctgPolicyId, startYear, startPeriod);
                if (minStartDateNext != null)
                {
                    startDate = Convert.ToDateTime(minStartDateNext["startDate"]);
                }
                if (startYear!= 0 && startPeriod!= 0)
                dateList.Add(Convert.ToDateTime(startDate));

                int endYear = Convert.ToInt32(filterObject["ENDYEAR"]);
                int endPeriod = Convert.ToInt32(filterObject["EndPeriod"]);
                minStartDateNext = cs.GetPeriodDateNext(this.Context, acctgPolicyId, endYear, endPeriod);
                if (minStartDateNext != null)
                {
                    // Reads "endDate" from the end period's data; if no data is returned, the
                    // value stays DateTime.MinValue yet is still added when year and period are
                    // non-zero.
                    endDate = Convert.ToDateTime(minStartDateNext["endDate"]);
                }
                if (endYear!= 0 && endPeriod != 0)
                dateList.Add(Convert.ToDateTime(endDate));
            }

            else
            {
                if (!string.IsNullOrEmpty(Convert.ToString(filterObject["StartDate"])))
                    dateList.Add(Convert.ToDateTime(filterObject["StartDate"]));

                // In date mode each bound is added only when its field is non-empty, so a missing
                // start date shifts the end date into the first slot.
                if (!string.IsNullOrEmpty(Convert.ToString(filterObject["EndDate"])))
                    dateList.Add(Convert.ToDateTime(filterObject["EndDate"]).AddSeconds(1));
            }
            return dateList;
        }

        /// <summary>
        /// 查询标头需要显示的日期范围
        /// 标头日期查找：实例(("FHeadPeriod", string.Format("{0}年{1}期--{2}年{3}期",
        ///                                       staYear, staPeriod,
        ///                                       endYear, endPeriod))
        /// </summary>
        /// <param name="filterObject"></param>
        /// <returns></returns>
        private string GetDateTitle(DynamicObject filterObject)
        {
            // Produces the header period text. Period mode fills the localized year/period pattern
            // with the four numbers, and date mode joins the two dates in short format for the
            // current culture.
            string headPeriod = string.Empty;
            if (Convert.ToInt32(filterObject["RadioGroup"]) == 0)
            {
                int startYear = Convert.ToInt32(filterObject["Year"]);
                int startPeriod = Convert.ToInt32(filterObject["Period"]);
                int endYear = Convert.ToInt32(filterObject["ENDYEAR"]);
                int endPeriod = Convert.ToInt32(filterObject["EndPeriod"]);
                headPeriod = string.Format(ResManager.LoadKDString("{0}年{1}期--{2}年{3}期",
                                                                             "003203000020986", SubSystemType.FIN),
                                                            startYear, startPeriod, endYear, endPeriod);
            }
            else
            {
                DateTime startDate = Convert.ToDateTime(filterObject["StartDate"]);
                DateTime endDate = Convert.ToDateTime(filterObject["EndDate"]);
                headPeriod = string.Format("{0}--{1}", startDate.ToShortDateString(), endDate.ToShortDateString());
            }
            return headPeriod;
        }

        #region 出入库结转一次性费用序列报表

        /// <summary>
        /// Fills the display-name columns of the given temp table: aux property names from
        /// FAuxPropId through the cached lookup, and stock location names from FSTOCKLOCId, each
        /// with an empty first FlexParameters argument.
        /// </summary>
        protected void UpdateFlexItem(string tempTableName)
        {
            FlexParameters auxPropParas = new FlexParameters("", (int) FlexInfoEnum.AuxProp);
            CommonFunction.GetAuxPropShowValueUseCache(Context, auxPropParas, tempTableName, "FAuxPropId", "FAuxPropName");
            FlexParameters stockLocParas = new FlexParameters("", (int)FlexInfoEnum.StockLoc);
            CommonFunction.GetFlexShowName(Context, stockLocParas, tempTableName, "FSTOCKLOCId", "FSTOCKLOCName");
        }

        /// <summary>
        /// The statement is guarded by a KSQL_INDEXES lookup, so calling it twice with the same
        /// index name does not create a second index. All three arguments are formatted straight
        /// into the SQL, so they must be plain identifiers.
        /// </summary>
        protected void CreateIndexForTempTable(string idxName,string tableName, string fieldName)
        {
            string sql = string.Format(
                @" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}')
                                  CREATE INDEX {0} ON {1} ({2})", idxName,tableName, fieldName);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, sql);
        }

        /// <summary>
        /// Turns the filter into a start and end year/period and asks ReportCommonFunction to
        /// choose among the current table, the history table and the view for that range; the
        /// chosen name is then mapped through GetSplitTable. In period mode any missing year or
        /// period field stays 0.
        /// </summary>
        protected string ExchangeHistoryTable(DynamicObject filter, string curTable, string hisTable, string view)
        {
            long acctgSysId = Convert.ToInt64(filter["ACCTGSYSTEMID_Id"]);
            long acctgOrgId = Convert.ToInt64(filter["ACCTGORGID_Id"]);
            long acctPolicyId = Convert.ToInt64(filter["AcctgPolicyId_Id"]);
            int staYear = 0;
            int staPeriod = 0;
            int endYear = 0;
            int endPeriod = 0;
            bool isChooseDate = Convert.ToInt32(filter["RadioGroup"]) == 0;
            DateTime startDate;
            DateTime endDate;
            List<YearPeriod> yps;
            List<YearPeriod> ype;
            if (isChooseDate)
            {
                if (filter["Year"] != null)
                {
                    staYear = Convert.ToInt32(filter["Year"]);
                }
                if (filter["Period"] != null)
                {
                    staPeriod = Convert.ToInt32(filter["Period"]);
                }
                if (filter["EndYear"] != null)
                {
                    endYear = Convert.ToInt32(filter["EndYear"]);
                }
                if (filter["EndPeriod"] != null)
                {
                    endPeriod = Convert.ToInt32(filter["EndPeriod"]);
                }
            }
            else
            {
                startDate = Convert.ToDateTime(filter["StartDate"]);
                endDate = Convert.ToDateTime(filter["EndDate"]);
                // Each date is mapped to its own period by passing it as both bounds; if either
                // date has no period, the view is returned unchanged and no split-table mapping is
                // applied.
                yps = CommonFunction.GetYearPeriodByDates(Context, acctPolicyId, startDate, startDate);
                ype = CommonFunction.GetYearPeriodByDates(Context, acctPolicyId, endDate, endDate);
                if (!ListUtils.IsEmpty(yps) && !ListUtils.IsEmpty(ype))
                {
                    staYear = yps[0].Year;
                    staPeriod = yps[0].Period;
                    endYear = ype[0].Year;
                    endPeriod = ype[0].Period;
                }
                else
                {
                    return view;
                }
            }

            YearPeriod startYearPeriod = new YearPeriod { Year = staYear, Period = staPeriod};
            YearPeriod endYearPeriod = new YearPeriod{Year = endYear, Period = endPeriod};

            // The three candidate sources are passed as a (current, history, view) tuple, in that
            // order.
            string table = ReportCommonFunction.ExchangeHistoryTable(Context, acctgSysId, acctgOrgId, acctPolicyId, startYearPeriod, endYearPeriod, new Tuple<string, string, string>(curTable, hisTable, view));
            return this.GetSplitTable(table, null);
        }

        #endregion
        }
    }
