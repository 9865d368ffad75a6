/*
 * Builds a product-level profit report. Sales quantities and amounts come from audited
 * receivables. Costs come either from sales outstock, sales return and stock transfer entries, or,
 * when GetCBFromAR is set, from receivable cost entries. BuilderReportSqlAndTempTable turns the
 * filter into FilterCondition and several flags, fills one session temp table in ordered SQL
 * batches, aggregates detail and total rows, and copies them into the report table with derived
 * prices, margins and rates. ExpenseItemDic and the flags set during that build also decide the
 * header, summary and temp-table columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using static IxbeNo.Core.BD.Enums;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Parameters;
using ProDimProfitFilterCondition = IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition.ProDimProfitFilterCondition;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Enu_SummaryType = Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 功能描述：产品维度利润分析报表实现
    /// </summary>
    [System.ComponentModel.Description("产品维度利润分析报表实现")]
    public class ProDimProfitRpt : AbstractCBReportService
    {
        /// <summary>
        /// 物料性质 entity--
        /// </summary>
        protected const string BD_MATERIALPROPERTY = "ac14913e-bd72-416d-a50b-2c7432bbff63";

        #region local variables
        /// <summary>
        /// 是否按期间段查询
        /// 设置为true， 表示按期间段查询
        /// 反之， 表示按日期段查询
        /// </summary>
        protected bool fromYearPeriod = true;

        /// <summary>
        /// 过滤条件实体
        /// </summary>
        protected ProDimProfitFilterCondition FilterCondition = new ProDimProfitFilterCondition();

        /// <summary>
        /// 是否显示费用项目
        /// </summary>
        private bool ShowExpenseItem;

        /// <summary>
        /// 是否从应收单获取成本
        /// </summary>
        private bool GetCBFromAR;

        /// <summary>
        /// 是否按照期间分组
        /// </summary>
        private bool IsDisplayPeriod;

        /// <summary>
        /// 是否应收单包含应收金额为0的记录
        /// </summary>
        private bool IsARAPInfo;
        #endregion
        #region constructor
        /// <summary>
        /// 功能描述：构造函数
        /// </summary>
        public ProDimProfitRpt()
        {
            // Gives the report a non-null condition before any build, so methods that call
            // FilterCondition.IsValid or read its fields have an object to work on.
            // BuilderReportSqlAndTempTable replaces it with a fresh instance on every run.
            this.FilterCondition = new ProDimProfitFilterCondition();
        }
        #endregion

        #region properties

        /// <summary>
        /// 费用项目
        /// </summary>
        public List<KeyValuePair<string, string>> ExpenseItemDic { get; set; }
        /// <summary>
        /// 单价小数位数
        /// </summary>
        private int PriceDigits { get; set; }
        /// <summary>
        /// 金额小数位数
        /// </summary>
        private int AmountDigits { get; set; }

        /// <summary>
        /// Localized label that TransferDataInToRptTable writes into FCUSTOMERTYPENAME for rows
        /// whose FCUSTOMERTYPEID is Enu_SalType.ExterCorp. It is loaded on each access, so it
        /// follows the current resource language.
        /// </summary>
        private string OutCustomer
        {
            get
            {
                return ResManager.LoadKDString("外部客户", "003215000017878", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// Localized label used in FCUSTOMERTYPENAME for rows of type Enu_SalType.InterCroP, which
        /// UpdateCustomerType assigns when the customer's organization has FACCTORGTYPE '1'.
        /// </summary>
        private string InnerLegalCustomer
        {
            get
            {
                return ResManager.LoadKDString("内部客户-法人", "003215000017879", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// Localized label used in FCUSTOMERTYPENAME for rows of type Enu_SalType.InterCroPNoCorp,
        /// which UpdateCustomerType assigns when the customer's organization has FACCTORGTYPE '2'.
        /// </summary>
        private string InneriLLegalCustomer
        {
            get
            {
                return ResManager.LoadKDString("内部客户-非法人", "003215000017880", SubSystemType.FIN);
            }
        }
        #endregion


        /// <summary>
        /// 需要进行分表处理的表数组（成本库操作的表）
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Registers the three cost-allocation result tables with the base service. When
            // CostTableUtil.EnableSplitTable is on, GetExpenseAllocatedSqlByOutRet and
            // GetExpenseAllocatedSqlByTP read these names through base.GetSplitTable. Otherwise
            // they read the fixed names together with their _H counterparts.
            return new List<Tuple<string, bool?>>() { 
                new Tuple<string,bool?>("T_CB_EXPALLORESULTREC",null),
                new Tuple<string,bool?>("T_CB_COSTALLORESULTREC",null),
                new Tuple<string,bool?>("T_CB_COSTALLORESULTRECEXP",null) };
        }

        /// <summary>
        /// 重写基类的Initialize方法
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Group summaries are turned on here. CreateGroupSummaryData is overridden below to
            // fill in name columns on those summary rows.
            this.ReportProperty.IsGroupSummary = true;
            // Pairs each id column with the companion column that TransferDataInToRptTable writes
            // next to it: product number, customer number, salesman name and department name. The
            // headers keep the id keys, and these pairs link each key to the text stored beside
            // it.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FPRODUCTID", "FPRODUCTNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FCUSTOMERID", "FCUSTOMERNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSALERID", "FSALERNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSALEDEPTID", "FSALEDEPTNAME");
        }

        /// <summary>
        /// 构建报表
        /// </summary>
        /// <param name="filter">过滤参数实体IRptParams</param>
        /// <param name="tableName">报表临时表名</param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base build runs first. The user digit settings are then copied into PriceDigits
            // and AmountDigits, which later steps write as literal values into the SQL.
            base.BuilderReportSqlAndTempTable(filter, tableName);

            // With PriceDigits >= 0, TransferDataInToRptTable rounds every price to this fixed
            // count instead of each row's FPRICEDIGITS. AmountDigits is written into the extra
            // period-expense rows that UpdateExpAllocatedAmount inserts.
            this.PriceDigits = this.UserPriceDigit;
            this.AmountDigits = this.UserAmountDigit;

            // A fresh condition on each build stops values from an earlier run from carrying over.
            // ConvertCustomFilterToCondition fills it and also sets fromYearPeriod,
            // ShowExpenseItem, IsDisplayPeriod, GetCBFromAR and IsARAPInfo, which every later step
            // reads.
            this.FilterCondition = new ProDimProfitFilterCondition();
            this.ConvertCustomFilterToCondition(filter, this.FilterCondition);

            using (new SessionScope())
            {
                // IsValid gates the whole build. When it fails, no temp table is created and no
                // report rows are written.
                if (this.FilterCondition.IsValid())
                {
                    // One session temp table holds every intermediate row. The steps run in order:
                    // create its columns, fill and aggregate it, copy into tableName, then fill
                    // quantity digits still missing. UpdateDigits reads this temp table, so the
                    // table is dropped only after that.
                    string tempTable = AppServiceContext.DBService.CreateTemporaryTableName(base.Context);
                    this.CreateBillTempTable(tempTable);
                    this.InsertDataToTempTable(filter, tempTable);
                    this.TransferDataInToRptTable(tempTable, tableName);
                    this.UpdateDigits(tempTable, tableName);
                    this.dropTempTable(tempTable);
                    dropTempTable(string.Empty);
                }
            }
            // Logs the report table name on every call, whether or not the filter was valid.
            Logger.Info(LogSubSystem.CbFin.ToString(), string.Format("ProDimProfitRpt-rptTable:{0}", tableName));
        }

        /// <summary>
        /// Drops one temp table through ITemporaryTableService. A null or empty name returns
        /// without calling the service. The method is virtual, so derived reports can change how
        /// cleanup is done.
        /// </summary>
        public virtual void dropTempTable(string tempTable)
        {

            if (!string.IsNullOrEmpty(tempTable))
            {
                ITemporaryTableService tempTablesrv = ServiceHelper.GetService<ITemporaryTableService>();
                tempTablesrv.DropTable(this.Context, new HashSet<string> { tempTable });
            }
        }

        /// <summary>
        /// //返回报表列头(用于报表生成报表列) ，类型：List<DynamicObject>
        /// </summary>
        /// <param name="filter">过滤参数实体IRptParams</param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // Columns are added in display order. FYearPeriod comes first only when
            // IsDisplayPeriod is set, which is also the only case in which GetSubTotalProductDate
            // writes a year-period value into it.
            ReportHeader header = new ReportHeader();
            if (this.IsDisplayPeriod)
            {
                header.AddChild("FYearPeriod", new LocaleValue(ResManager.LoadKDString("期间", "003215000021475", SubSystemType.FIN), this.LCID));
            }
            header.AddChild("FSETTLEORGNAME", new LocaleValue(ResManager.LoadKDString("结算组织", "003215000010907", SubSystemType.FIN), this.LCID));
            header.AddChild("FPRODUCTID", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FIN)));
            header.AddChild("FPRODUCTNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FIN), this.LCID));
            header.AddChild("FMATERIALGROUP", new LocaleValue(ResManager.LoadKDString("物料分组", "003215000032992", SubSystemType.FIN), this.LCID));
            header.AddChild("FPRODUCTMODEL", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FIN), this.LCID));
            header.AddChild("FAuxPropName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FIN)));
            header.AddChild("FBASEUNITNAME", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FIN), this.LCID));
            header.AddChild("FLOTNUMBER", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FIN), this.LCID));
            header.AddChild("FCUSTOMERID", new LocaleValue(ResManager.LoadKDString("客户编码", "003215000017881", SubSystemType.FIN)));
            header.AddChild("FCUSTOMERNAME", new LocaleValue(ResManager.LoadKDString("客户名称", "003215000017882", SubSystemType.FIN), this.LCID));
            header.AddChild("FCUSTOMERCOUNTORY", new LocaleValue(ResManager.LoadKDString("客户国家", "003215000010911", SubSystemType.FIN), this.LCID));
            header.AddChild("FCUSTOMERAREA", new LocaleValue(ResManager.LoadKDString("客户地区", "003215000010912", SubSystemType.FIN), this.LCID));
            header.AddChild("FCUSTOMERGROUP", new LocaleValue(ResManager.LoadKDString("客户分组", "003215000010913", SubSystemType.FIN), this.LCID));
            header.AddChild("FCUSTOMERTYPENAME", new LocaleValue(ResManager.LoadKDString("客户类型", "003215000017883", SubSystemType.FIN), this.LCID));
            header.AddChild("FSALEORGNAME", new LocaleValue(ResManager.LoadKDString("销售组织", "003215000023754", SubSystemType.FIN)));
            header.AddChild("FSALESGROUPNAME", new LocaleValue(ResManager.LoadKDString("销售组", "003215000023753", SubSystemType.FIN)));
            header.AddChild("FSALEDEPTID", new LocaleValue(ResManager.LoadKDString("销售部门", "003215000010908", SubSystemType.FIN), this.LCID));
            header.AddChild("FSALERID", new LocaleValue(ResManager.LoadKDString("销售员", "003215000010909", SubSystemType.FIN), this.LCID));
            header.AddChild("FMATERIALBASENAME", new LocaleValue(ResManager.LoadKDString("物料属性", "003215000022281", SubSystemType.FIN)));
            // A header added with no key and only a caption acts as a group above its children.
            // The groups follow in this order: income, cost, gross profit, optional expense items,
            // total cost, net profit. Their keys must match the column names
            // TransferDataInToRptTable produces.
            var incomeHeader = header.AddChild();
            incomeHeader.Caption = new LocaleValue(ResManager.LoadKDString("收入", "003215000010926", SubSystemType.FIN), this.LCID);
            incomeHeader.AddChild("FSALEQTY", new LocaleValue(ResManager.LoadKDString("销售数量", "003215000010927", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            incomeHeader.AddChild("FSALEPRICE", new LocaleValue(ResManager.LoadKDString("销售价格", "003215000010928", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            incomeHeader.AddChild("FSALEAMOUNT", new LocaleValue(ResManager.LoadKDString("销售金额", "003215000010929", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);

            var costHeader = header.AddChild();
            costHeader.Caption = new LocaleValue(ResManager.LoadKDString("成本", "003215000010930", SubSystemType.FIN), this.LCID);
            costHeader.AddChild("FCOSTQTY", new LocaleValue(ResManager.LoadKDString("成本数量", "003215000017884", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            costHeader.AddChild("FCOSTPRICE", new LocaleValue(ResManager.LoadKDString("成本单价", "003215000010932", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            costHeader.AddChild("FCOSTAMOUNT", new LocaleValue(ResManager.LoadKDString("产品成本", "003215000010931", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);

            var grossProfitHeader = header.AddChild();
            grossProfitHeader.Caption = new LocaleValue(ResManager.LoadKDString("毛利", "003215000010933", SubSystemType.FIN), this.LCID);
            grossProfitHeader.AddChild("FSALESPROFIT", new LocaleValue(ResManager.LoadKDString("销售毛利", "003215000010934", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            grossProfitHeader.AddChild("FPROFITRATE", new LocaleValue(ResManager.LoadKDString("毛利率%", "003215000010935", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);

            // Adds one child per expense item, keyed "FEXPEITEM" plus the item id by
            // BuildExpenseItemDic and titled with its name. ExpenseItemDic is only filled during a
            // build with ShowExpenseItem on. Before such a build, or when every item sums to zero,
            // the group has no children.
            if (this.ShowExpenseItem)
            {
                var expenseItemHeader = header.AddChild();
                expenseItemHeader.Caption = new LocaleValue(ResManager.LoadKDString("费用项目", "003215000010939", SubSystemType.FIN));

                if (ExpenseItemDic != null) { 
                    foreach (var expense in ExpenseItemDic)
                    {
                        expenseItemHeader.AddChild(string.Format("{0}", expense.Key), new LocaleValue(expense.Value, this.LCID), SqlStorageType.SqlDecimal, true);
                    }
                }
            }
            // FPRIODAMOUNT holds the period expense written by UpdateExpAllocatedAmount. That step
            // is skipped when GetCBFromAR is set, so the column then stays 0.
            header.AddChild("FPRIODAMOUNT", new LocaleValue(ResManager.LoadKDString("期间费用", "003215000010940", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            var totalCostHeader = header.AddChild();
            totalCostHeader.Caption = new LocaleValue(ResManager.LoadKDString("总成本", "003215000010941", SubSystemType.FIN), this.LCID);
            totalCostHeader.AddChild("FTOTALCOSTAMOUNT", new LocaleValue(ResManager.LoadKDString("总成本", "003215000010941", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            totalCostHeader.AddChild("FTOTALCOSTPRICE", new LocaleValue(ResManager.LoadKDString("总成本单价", "003215000010942", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);

            var netProfitHeader = header.AddChild();
            netProfitHeader.Caption = new LocaleValue(ResManager.LoadKDString("净利", "003215000010943", SubSystemType.FIN), this.LCID);
            netProfitHeader.AddChild("FSALENETINCOME", new LocaleValue(ResManager.LoadKDString("销售净利", "003215000010944", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            netProfitHeader.AddChild("FNETINCOMERATE", new LocaleValue(ResManager.LoadKDString("净利率%", "003215000010945", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            // Refreshed on every header request, so the precision mapping always sits next to the
            // column list it describes.
            GenerateDecimalControlField();
            return header;
        }

        public override void GenerateDecimalControlField()
        {
            // Links each value column to the column that holds its precision. Quantities use
            // FQTYDIGITS, taken from unit precision in TransferDataInToRptTable or UpdateDigits.
            // Prices use FPRICEDIGITS. Amounts and both rate columns use FAMOUNTDIGITS.
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSALEQTY", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FCOSTQTY", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSALEPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FCOSTPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FTOTALCOSTPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSALEAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FCOSTAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FTOTALCOSTAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSALESPROFIT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FPRIODAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSALENETINCOME", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FNETINCOMERATE", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FPROFITRATE", DecimalControlFieldName = "FAMOUNTDIGITS" });
            // Replaces the whole list on each call instead of appending, so repeated header
            // requests do not duplicate entries.
            this.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }

        /// <summary>
        /// 返回报表的表头(用于页面展现显示表头区域) ，类型：ReportTitles
        /// </summary>
        /// <param name="filter">过滤参数实体IRptParams</param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitle = new ReportTitles();
            // Titles depend on the parsed condition. With an invalid filter an empty title set is
            // returned and none of the lookups below are touched.
            if (!this.FilterCondition.IsValid())
            {
                return reportTitle;
            }
            // The accounting system, organization and policy objects must all be present on the
            // custom filter, since their Name values are read directly into the titles.
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter as DynamicObject;
            reportTitle.AddTitle("FACCTGSYSTEMNAME", dyFilter.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());
            reportTitle.AddTitle("FACCTGORGNAME", dyFilter.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());
            reportTitle.AddTitle("FACCTPOLICYNAME", dyFilter.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());
            if (this.fromYearPeriod)
            {
                // Period mode shows start year and period through end year and period, using the
                // localized format string.
                reportTitle.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期-{2}年{3}期","003215000009708",SubSystemType.FIN), this.FilterCondition.Year, this.FilterCondition.Period, this.FilterCondition.EndYear, this.FilterCondition.EndPeriod));
            }
            else
            {
                // In date mode EndDate holds the day after the chosen end date (see
                // ConvertCustomFilterToCondition), so one day is subtracted to show the inclusive
                // end the user picked. The start date is shown as stored.
                reportTitle.AddTitle("FPERIOD", string.Format("{0}/{1}/{2}-{3}/{4}/{5}", this.FilterCondition.StartDate.Year, this.FilterCondition.StartDate.Month, this.FilterCondition.StartDate.Day, this.FilterCondition.EndDate.Date.AddDays(-1).Year, this.FilterCondition.EndDate.Date.AddDays(-1).Month, this.FilterCondition.EndDate.Date.AddDays(-1).Day));
            }
            return reportTitle;
        }

        /// <summary>
        /// 将过滤条件实体的所有属性进行赋值或初始化
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="condition"></param>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            ProDimProfitFilterCondition cond = condition as ProDimProfitFilterCondition;
            // Returns without change when the filter, its parameter, its custom filter or the
            // condition type is missing or wrong. The caller then keeps the blank condition it
            // created just before.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null || cond == null)
            {
                return;
            }
            // GroupbyString is a comma-separated list of grouping columns. An empty string splits
            // into a single empty item, which the check below treats as no grouping.
            List<string> columnList = filter.FilterParameter.GroupbyString.Split(',').ToList();
            if (columnList.Count > 0 && columnList[0] != "")
            {
                // Reorders ColumnInfo so grouping columns come first. GetSubTotalProductDate later
                // walks ColumnInfo to decide which extra columns its detail rows group by.
                this.SetGroupByColumnVisiable(filter, columnList);
            }

            DynamicObject customParams = filter.FilterParameter.CustomFilter; //过滤方案
            // RADIOGROUP 1 switches to date-range mode and any other value to period mode. When
            // the value is empty, fromYearPeriod keeps its current value, which starts as true.
            if (!customParams["RADIOGROUP"].IsNullOrEmptyOrWhiteSpace())
            {
                if (Convert.ToInt32(customParams["RADIOGROUP"]) == 1)
                {
                    this.fromYearPeriod = false;
                } else {
                    this.fromYearPeriod = true; }
                }

            // These ids come from base-data fields through their _Id suffix. They drive every SQL
            // restriction on accounting system, organization, policy and reporting currency.
            cond.AcntSystemId = customParams.GetValue<long>("ACCTGSYSTEMID_Id");
            cond.AcntOrgId = customParams.GetValue<long>("ACCTGORGID_Id");
            cond.AcntPolicyId = customParams.GetValue<long>("ACCTPOLICYID_Id");
            cond.CurrencyId = customParams.GetValue<long>("CurrencyID_Id");//报表本位币

            if (fromYearPeriod)
            {
                cond.Year = customParams.GetValue<int>("Year");
                cond.Period = customParams.GetValue<int>("Period");
                cond.EndYear = customParams.GetValue<int>("ENDYEAR");
                cond.EndPeriod = customParams.GetValue<int>("ENDPERIOD");

                // Year and Period are read through this.FilterCondition. When
                // BuilderReportSqlAndTempTable is the caller, that is the same object as cond, so
                // the values just set above are the ones used.
                JSONObject start = CommonFunction.GetPeriodDateNext(this.Context, cond.AcntPolicyId, this.FilterCondition.Year, this.FilterCondition.Period);
                JSONObject end = CommonFunction.GetPeriodDateNext(this.Context, cond.AcntPolicyId, this.FilterCondition.EndYear, this.FilterCondition.EndPeriod);

                // Only start is checked before both start and end are read. The dates taken from
                // them become the StartDate and EndDate range used by every FDATE filter.
                if (start != null && fromYearPeriod)
                {
                    cond.StartDate = Convert.ToDateTime(start.Get("startDate"));
                    cond.EndDate = Convert.ToDateTime(end.Get("endDate"));
                }
            }
            else
            {
                cond.StartDate = customParams.GetValue<DateTime>("STARTDATE");
                DateTime tempEndDate = customParams.GetValue<DateTime>("ENDDATE");
                // Adding one day makes the end exclusive. SQL filters use FDATE < EndDate, so a
                // bill at any time on the chosen last day D still falls before midnight of D+1.
                cond.EndDate = tempEndDate.Date.AddDays(1);
                // Uses the inclusive end date to find the accounting periods the range covers. The
                // first and last of them fill Year/Period and EndYear/EndPeriod, which
                // BuildWhereSelect, GetExpenseAllocatedSqlByTP and the accounting-id lookup need
                // even in date mode. When no period is found, these fields are left unchanged.
                var yearperiods = CommonFunction.GetYearPeriodsByDates(this.Context, cond.AcntPolicyId, cond.StartDate, tempEndDate);
                if (yearperiods != null && yearperiods.Count > 0)
                {
                    cond.Year = yearperiods.FirstOrDefault().Year;
                    cond.Period = yearperiods.FirstOrDefault().Period;
                    cond.EndYear = yearperiods.LastOrDefault().Year;
                    cond.EndPeriod = yearperiods.LastOrDefault().Period;
                }
            }

            // All four flags read as false when absent. ShowExpenseItem adds the expense-item
            // columns. IsDisplayPeriod adds FYearPeriod to detail rows, grouping and ordering.
            // GetCBFromAR switches costs to receivable cost entries. IsARAPInfo keeps receivables
            // that GetARProductData would otherwise leave out.
            ShowExpenseItem = customParams.GetValue<bool>("ISSHOWDETAIL", false);
            IsDisplayPeriod = customParams.GetValue<bool>("IsDisplayPeriod", false);
            GetCBFromAR = customParams.GetValue<bool>("FGETCBFROMAR", false);
            IsARAPInfo = customParams.GetValue<bool>("FISARAPINFO", false);  // 是否包含应收金额为0即是调整单及为退货单介均无关联
            // Compares the chosen policy with the first default policy returned for this system
            // and organization, so at least one row must come back. A mismatch clears
            // isDefaultPoy. That makes GetARProductData read FNOTAXAMOUNTFOR and lets
            // UpdateAmountByDefCur convert it by exchange rate.
            cond.PolicyIds = CommonFunction.GetDefaultAccountPolicyIds(Context, cond.AcntSystemId, cond.AcntOrgId.ToString());
            if (Convert.ToInt64(cond.PolicyIds[0]["FACCTPOLICYID"]) != cond.AcntPolicyId)
            {
                cond.isDefaultPoy = false;
            }
            // Settlement organizations belonging to the accounting organization. Every source
            // query restricts FSETTLEORGID or FOWNERID to this list, so the list must not be empty
            // for the generated IN clauses to be valid.
            cond.AcctgOrgIds = CommonFunction.GetOrgIdsdByAccountOrgId(Context, this.FilterCondition.AcntSystemId, this.FilterCondition.AcntOrgId);

            // Costing dimension for the chosen system, organization and policy. It filters cost
            // rows through T_HS_CALDIMENSIONS, expense detail rows, and the out-accounting periods
            // used for allocated expense.
            cond.Dimeid = CommonFunction.GetDimensionIDByAcctPolicy(Context, this.FilterCondition.AcntSystemId, this.FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId);
            // Loads every out-accounting record of that dimension, so the requested period range
            // can be mapped to accounting ids below.
            var ob = CommonFunction.GetOrmInfos<Hs_OutAcctgTable>(Context, string.Format("FDIMENSIONID={0} ", cond.Dimeid));

            cond.StartAcctgId = GetStartAcctgId(ob);
            cond.EndAcctgId = GetEndAcctgId(ob);
            // Range bounds for material, customer, department and salesman. A bound whose Number
            // is blank adds no SQL condition and no extra join.
            cond.StartMaterial = new NumberNameId(customParams.GetValue<DynamicObject>("STARTMATERIALID"));
            cond.EndMaterial = new NumberNameId(customParams.GetValue<DynamicObject>("ENDMATERIALID"));
            cond.StartCustomer = new NumberNameId(customParams.GetValue<DynamicObject>("STARTCUSTOMER"));
            cond.EndCustomer = new NumberNameId(customParams.GetValue<DynamicObject>("ENDCUSTOMER"));
            cond.StartSalesDept = new NumberNameId(customParams.GetValue<DynamicObject>("STARTSALEDEPT"));
            cond.EndSalesDept = new NumberNameId(customParams.GetValue<DynamicObject>("ENDSALEDEPT"));
            cond.StartSaler = new NumberNameId(customParams.GetValue<DynamicObject>("STARTSALER"));
            cond.EndSaler = new NumberNameId(customParams.GetValue<DynamicObject>("ENDSALER"));
            // These defaults apply when the report is shown with summary rows: no custom grouping,
            // so InsertSummation adds no total rows, and CHXTotal is off.
            cond.GroupBy = SaleProfitGroupBy.UNGROUP;
            cond.CHXTotal = false;
            if (ListUtils.IsEmpty(filter.FilterParameter.SummaryRows))
            {
                // GROUPBY is only honoured when there are no summary rows. A missing value is read
                // as -1 and cast to SaleProfitGroupBy, and GetGroupByKey yields no key for any
                // value outside its listed cases.
                cond.GroupBy = (SaleProfitGroupBy)customParams.GetValue<int>("GROUPBY", -1);
                cond.CHXTotal = customParams.GetValue<bool>("CHXTotal", false);
            }
            string cusTypes = customParams.GetValue<string>("CUSTOMERTYPE");
            if (!string.IsNullOrWhiteSpace(cusTypes))
            {
                // Turns the comma list "1,3" into the SQL list '1','3', doubling any single quote.
                // GetSubTotalProductDate places the result in an IN clause on FCUSTOMERTYPEID.
                string[] arrayCus = cusTypes.Split(','); cond.CustomerType = string.Join(",", arrayCus.Select(t => "'" + t.Replace("'", "''") + "'"));
            }
            // Stores cond as the report's condition, so every later method reads the values set
            // here.
            this.FilterCondition = cond; }

        /// <summary>
        /// 获取ReportList中报表字段汇总方式
        /// 要与GetReportHeaders中字段名保持一致
        /// </summary>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // With CHXTotal the framework's sum filter selects rows with line type 2. Otherwise it
            // selects line type 1.
            if (this.FilterCondition.CHXTotal)
            {
                filter.SumFilter = " FLINEDATATYPE =2 ";
            }
            else
            {
                filter.SumFilter = " FLINEDATATYPE =1 ";
            }

            // Quantity and amount columns are summed. The two rate columns get summary type -1 so
            // they are not summed; GetSummaryColumsSQL appends their values computed from the
            // summed amounts.
            List<SummaryField> lst = new List<SummaryField>()
                {
                    new SummaryField("FSALEQTY", Enu_SummaryType.SUM),
                    new SummaryField("FSALEAMOUNT", Enu_SummaryType.SUM),
                    new SummaryField("FCOSTQTY", Enu_SummaryType.SUM),
                    new SummaryField("FCOSTAMOUNT", Enu_SummaryType.SUM),
                    new SummaryField("FPRIODAMOUNT", Enu_SummaryType.SUM),
                    new SummaryField("FSALESPROFIT", Enu_SummaryType.SUM),
                    new SummaryField("FSALENETINCOME", Enu_SummaryType.SUM),
                    new SummaryField("FTOTALCOSTAMOUNT", Enu_SummaryType.SUM),
                    new SummaryField("FPROFITRATE", (Enu_SummaryType)(-1)),
                    new SummaryField("FNETINCOMERATE", (Enu_SummaryType)(-1))
                };
            // Each expense-item column is also summed, using the same key as its header column.
            if (ShowExpenseItem && ExpenseItemDic != null)
            {
            foreach (var expenseItem in this.ExpenseItemDic)
            {
                    lst.Add(new SummaryField(expenseItem.Key, Enu_SummaryType.SUM));
                }
            }
            return lst;
        }
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder sbfields = new StringBuilder();
            // Rates are recomputed from group sums instead of adding row rates. Sales 200 and cost
            // 150 give (200-150)*100/200 = 25. With period expense 10, the net rate is
            // (200-150-10)*100/200 = 20. A zero sales sum yields 0 instead of dividing by zero.
            sbfields.Append(" , CASE SUM(FSALEAMOUNT) WHEN 0 THEN 0 else to_decimal((SUM(FSALEAMOUNT)-SUM(FCOSTAMOUNT))*100/SUM(FSALEAMOUNT),28,10) END AS FPROFITRATE ");
            sbfields.Append(" , CASE SUM(FSALEAMOUNT) WHEN 0 THEN 0 else to_decimal((SUM(FSALEAMOUNT)-SUM(FCOSTAMOUNT)-SUM(FPRIODAMOUNT))*100/SUM(FSALEAMOUNT),28,10) END AS FNETINCOMERATE  ");
            // The computed rate expressions start with a comma, so they are appended directly
            // after the base summary column list.
            return base.GetSummaryColumsSQL(summaryFields) + sbfields.ToString();
        }

        /// <summary>
        /// 获取期初会计期间主键
        /// </summary>
        /// <param name="acctgs"></param>
        /// <returns></returns>
        private long GetStartAcctgId(Hs_OutAcctgTable[] acctgs)
        {
            long startAcctID = 0;
            // An exact match on Year and Period wins. Otherwise the first array element is used
            // only when the requested start lies before it. If its first record is period 3 of
            // year Y, a request for period 1 of Y gets that record's id, while a request for
            // period 5 of Y that has no record gets 0.
            if (acctgs.Any(r => r.Year == FilterCondition.Year && r.Period == FilterCondition.Period))
            {
                startAcctID = acctgs.Where(r => r.Year == FilterCondition.Year && r.Period == FilterCondition.Period).FirstOrDefault().AcctgId;
            }
            else
            {
                var ot = acctgs.FirstOrDefault();
                if (ot == null)
                {
                    // An empty array gives 0, and so does a start that is neither matched nor
                    // earlier than the first record.
                    return 0;
                }
                if (FilterCondition.Year < ot.Year || (FilterCondition.Year == ot.Year && FilterCondition.Period < ot.Period))
                {
                    startAcctID = ot.AcctgId;
                }
            }
            return startAcctID;
        }

        /// <summary>
        /// 获取期末会计期间主键
        /// </summary>
        /// <param name="acctgs"></param>
        /// <returns></returns>
        private long GetEndAcctgId(Hs_OutAcctgTable[] acctgs)
        {

            long endAcctID = 0;

            // Mirrors GetStartAcctgId for the range end. An exact EndYear and EndPeriod match
            // wins; otherwise the last array element is used only when the requested end lies
            // after it, and every other case gives 0.
            if (acctgs.Any(r => r.Year == FilterCondition.EndYear&& r.Period == FilterCondition.EndPeriod))
            {
                endAcctID = acctgs.Where(r => r.Year == FilterCondition.EndYear && r.Period == FilterCondition.EndPeriod).FirstOrDefault().AcctgId;
            }
            else
            {
                var ot = acctgs.LastOrDefault();
                if (ot == null)
                {
                    return 0;
                }
                if (FilterCondition.EndYear > ot.Year || (FilterCondition.EndYear == ot.Year && FilterCondition.EndPeriod > ot.Period))
                {
                    endAcctID = ot.AcctgId;
                }
            }
            return endAcctID;
        }

        /// <summary>
        /// 插入数据至临时表中
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tempTable"></param>
        private void InsertDataToTempTable(Kingdee.BOS.Core.Report.IRptParams filter, string tempTable)
        {
            // sqlObject collects statements that are run in batches. paras receives @StartDate and
            // @EndDate from GetAndDetailFilter, and the same list is attached to every later
            // statement.
            List<SqlObject> sqlObject = new List<SqlObject>();
            List<SqlParam> paras = new List<SqlParam>();
            // GetCBFromAR picks the row source. Either receivable sales rows are paired with
            // receivable cost entries, or receivable sales rows are combined with outstock, return
            // and transfer cost rows.
            if (GetCBFromAR)
            {
            GetProductDataByDim2(filter, tempTable, sqlObject, paras, this.FilterCondition.AcctgOrgIds);
            }
            else
            {
                GetProductDataByDim(filter, tempTable, sqlObject, paras, this.FilterCondition.AcctgOrgIds);
            }

            // The first batch inserts the raw rows and, on the bill path, deletes parent rows. It
            // runs before the index and statistics so they describe a filled table.
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlObject);
            sqlObject.Clear();

            // The index on FFORMTYPE and FLINEDATATYPE serves the later steps, which join and
            // filter almost entirely by form type and line type.
            CreateTempTableIndex(tempTable);
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTable);

            // Customer type must be set before GetSubTotalProductDate, which both filters and
            // groups by FCUSTOMERTYPEID.
            UpdateCustomerType(tempTable, sqlObject, paras);
            // Expense allocation matches only SAL_OUTSTOCK and SAL_RETURNSTOCK rows. The
            // receivable-cost path never inserts those, so the step is skipped there.
            if (!GetCBFromAR)
            {
                UpdateExpAllocatedAmount(tempTable, sqlObject, paras);
            }
            // The second batch applies customer types and allocated expense before currency
            // conversion and aggregation are queued.
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlObject);
            sqlObject.Clear();

            // Conversion statements are only queued here. sqlObject keeps order, so they run in
            // the final batch ahead of the detail and total inserts.
            UpdateAmountByDefCur(tempTable, sqlObject, paras);
            //费用项目
            if (this.ShowExpenseItem)
            {
                //构建费用项目字典
                string[] listExpTempTable12 = AppServiceContext.DBService.CreateTemporaryTableName(Context, 2);
                // Two fresh names are used: the first holds the flat expense detail list, and the
                // second holds the per-entry pivot of item amounts.
                string listExpTempTable1 = listExpTempTable12[0];
                // ExpenseItemDic must be rebuilt before CreateExpenseTempTable, because that
                // method creates one column for each item.
                BuildExpenseItemDic(tempTable, listExpTempTable1);

                //构建费用项目中间表
                string expenseTempTable = listExpTempTable12[1];
                DBUtils.Execute(Context, CreateExpenseTempTable(expenseTempTable));
                InsertDataToExpenseTempTable(expenseTempTable, listExpTempTable1);
                // The report temp table was created from the previous ExpenseItemDic. Each current
                // item column is therefore added only when KSQL_USERCOLUMNS does not already list
                // it for this table. Names are upper-cased to match CreateBillTempTable.
                if (ExpenseItemDic != null && ExpenseItemDic.Count > 0)
                {
                    //给报表临时表添增加费用项目字段
                    StringBuilder strSQLUpdate = new StringBuilder();
                    foreach (var item in ExpenseItemDic)
                    {
                        strSQLUpdate.AppendFormat(" IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = '{0}' AND KSQL_COL_NAME ='{1}') ", tempTable, item.Key.ToUpperInvariant());
                        strSQLUpdate.AppendFormat(" ALTER TABLE {0} ADD ({1} DECIMAL(28,10)   DEFAULT 0   NOT NULL);", tempTable, item.Key.ToUpperInvariant());
                    }
                    DBUtils.Execute(Context, strSQLUpdate.ToString());
                }
                // Copies each item's pivoted amount into the matching temp rows by form type, bill
                // number and entry id.
                updateTempTableExpense(tempTable, sqlObject, paras, expenseTempTable);
            }

            //第四部 UPDATE 成本和生产信息
            updateTempTableCostAndProData(tempTable, sqlObject, paras);
            // Sales organization data for transfer rows comes from their receivables. The
            // receivable-cost path has no transfer rows, so this step is skipped there.
            if (!GetCBFromAR)
            {
                //更新内部销售情况
                UpdateDataFormSum(tempTable, sqlObject, paras);
            }
            //第五部 计算小计
            GetSubTotalProductDate(tempTable, sqlObject, paras, filter);

            //第七部 计算合计
            InsertSummation(tempTable, sqlObject, paras);

            // The final batch runs in queued order: currency conversion, expense-item merge, hook
            // statements, organization updates, detail rows, then total rows.
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlObject);
        }
        /// <summary>
        /// 创建报表临时表
        /// </summary>
        /// <param name="tempTable"></param>
        private void CreateBillTempTable(string tempTable)
        {
            // Every numeric column defaults to 0 and the id columns are NOT NULL, so each source
            // query may omit columns it has no value for. FLINEDATATYPE separates raw, detail and
            // total rows.
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendFormat("create table {0}(", tempTable);
            strSQL.AppendLine("FDATE                DATETIME             NULL,");
            strSQL.AppendLine("FSETTLEORGID         INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FCUSTOMERID          INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FCUSTOMERTYPEID      INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSALEDEPTID          INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSALERID             INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSRCBILLNO           VARCHAR(200)         NOT NULL    DEFAULT ' ',");
            strSQL.AppendLine("FENTRYID             INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FPRODUCTID           INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FBASEUNITID          INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FAUXPROPID           INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FAuxPropName         NVARCHAR(1024)       NOT NULL    DEFAULT ' ',");
            strSQL.AppendLine("FLOTNUMBER           NVARCHAR(510)        NOT NULL    DEFAULT ' ',");
            strSQL.AppendLine("FSALEORGID           INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSALESGROUPID        INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSALEQTY             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSALEPRICE           DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSALEAMOUNT          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FCOSTQTY             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FCOSTPRICE           DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FCOSTAMOUNT          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSALESPROFIT         DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FPROFITRATE          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FPRIODAMOUNT         DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSALENETINCOME       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FNETINCOMERATE       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSRCCURRENCYID       INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FTAXRATE             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FTARGETCURRENCYID    INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FAMOUNTDIGITS        INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FPRICEDIGITS         INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FRATETYPEID          INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FLINEDATATYPE        INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FFORMTYPE            VARCHAR(200)         NOT NULL    DEFAULT ' ',");
            strSQL.AppendLine("FCUSTOMERGROUPID     INT     NOT NULL    DEFAULT 0 ,");
            // The last fixed column has no trailing comma, which is why each optional expense
            // column below begins with one.
            strSQL.AppendLine(("FYearPeriod          VARCHAR(50)      NULL  "));
            // These columns come from the previous build's ExpenseItemDic. Columns missing for the
            // current build are added later by the ALTER TABLE step in InsertDataToTempTable.
            if (this.ExpenseItemDic != null)
            {
                foreach (var expense in this.ExpenseItemDic)
                {
                    strSQL.AppendFormat("  ,{0}   DECIMAL(28,10)     DEFAULT 0    NOT NULL", expense.Key.ToUpperInvariant());
                }
            }
            strSQL.AppendLine(")");

            DBUtils.Execute(this.Context, strSQL.ToString());
        }

        private void CreateTempTableIndex(string tempTable)
        {
            // The index name comes from CommonFunction.GetTempTableIndexName, so each call gets
            // its own name and creating it does not clash with earlier indexes.
            string Indexstr = string.Format(" CREATE INDEX {0} ON {1} (FFORMTYPE,FLINEDATATYPE)", CommonFunction.GetTempTableIndexName(""), tempTable);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, Indexstr.ToString());
        }

        /// <summary>
        /// 获取整单进销存结果表数据至临时表-- 降低连接数
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tempTable"></param>
        /// <param name="sqlObj"></param>
        /// <param name="paras"></param>
        /// <param name="bizOrgs"></param>
        protected virtual void GetProductDataByDim2(Kingdee.BOS.Core.Report.IRptParams filter, string tempTable, List<SqlObject> sqlObj, List<SqlParam> paras, List<long> bizOrgs)
        {
            StringBuilder strSQL = new StringBuilder();
            List<KeyValuePair<long, string>> sqlArray = new List<KeyValuePair<long, string>>();
            // Fills sqlArray with keyed filter fragments: key 1 for material, customer, status and
            // date, key 2 for department and salesman ranges. strSQL serves only as scratch space
            // for this and is cleared before the insert is built.
            GetAndDetailFilter(sqlArray, strSQL, paras);
            string empJoinSql = string.Empty; // 员工连接检索
            string departJoinSql = string.Empty; //部门连接检索
            // The department and salesman joins are added under the same conditions under which
            // GetAndDetailFilter adds the key-2 fragments naming DEP and SALER, so those aliases
            // always exist when a fragment uses them.
            if (!this.FilterCondition.StartSalesDept.Number.IsNullOrEmptyOrWhiteSpace() || !this.FilterCondition.EndSalesDept.Number.IsNullOrEmptyOrWhiteSpace())
            {
                departJoinSql = string.Format(" INNER JOIN {0} DEP ON DEP.FDEPTID=HEAD.FSALEDEPTID ", "T_BD_DEPARTMENT");
            }

            if (!this.FilterCondition.StartSaler.Number.IsNullOrEmptyOrWhiteSpace() || !this.FilterCondition.EndSaler.Number.IsNullOrEmptyOrWhiteSpace())
            {
                empJoinSql = string.Format(" INNER JOIN V_BD_SALESMAN SALER ON SALER.FID=HEAD.FSALEERID  "); //销售员
            }

            // Creates a session table of filtered receivable rows and returns its name. Both
            // branches below read from it.
            string strARSql = GetARProductData(bizOrgs, departJoinSql, empJoinSql, sqlArray);
            strSQL.Clear();
            strSQL.AppendFormat("INSERT /*+append*/ INTO {0}", tempTable);
            strSQL.AppendLine("( ");
            strSQL.AppendLine(
                "  FDATE,FSETTLEORGID,FCUSTOMERID,FSALESGROUPID,FSALEORGID, FSALEDEPTID,FSALERID,FSRCBILLNO,FENTRYID,FPRODUCTID,FBASEUNITID,FAUXPROPID,FLOTNUMBER,FSALEQTY,");
            strSQL.AppendLine(
                    "  FSALEAMOUNT,FCOSTQTY,FCOSTAMOUNT,FSRCCURRENCYID,FTAXRATE,FTARGETCURRENCYID,FAMOUNTDIGITS,");
            strSQL.AppendLine(
                    "  FPRICEDIGITS,FRATETYPEID,FLINEDATATYPE,FFORMTYPE ");
            strSQL.AppendLine(" ) ");

            // 应收成本
            strSQL.AppendFormat(" SELECT AR.FDATE,AR.FSETTLEORGID,AR.FCUSTOMERID,AR.FSALESGROUPID,AR.FSALEORGID,AR.FSALEDEPTID,AR.FSALEERID,AR.FBILLNO,AR.FENTRYID,");
            strSQL.AppendFormat(" AR.FMASTERID,AR.FBASICUNITID,AR.FAUXPROPID,AR.FLOTNUMBER,AR.FSALEQTY,AR.FSALEAMOUNT,",0);
            strSQL.AppendFormat(" 0 as FCOSTQTY,0 as FCOSTAMOUNT,AR.FCURRENCYID,AR.FTAXRATE,AR.FTARGETCURRENCYID,");
            strSQL.AppendFormat(" AR.FAMOUNTDIGITS,AR.FPRICEDIGITS,AR.FRATETYPEID,AR.FLINEDATATYPE,AR.FFORMTYPE ");
            strSQL.AppendFormat(" FROM {0} AR ", strARSql);
            strSQL.AppendFormat(" UNION ALL");
            strSQL.AppendFormat(" SELECT AR.FDATE,AR.FSETTLEORGID,AR.FCUSTOMERID,AR.FSALESGROUPID,AR.FSALEORGID,AR.FSALEDEPTID,AR.FSALEERID,AR.FBILLNO,AR.FENTRYID");
            strSQL.AppendFormat(" ,AR.FMASTERID,AR.FBASICUNITID,AR.FAUXPROPID,AR.FLOTNUMBER,0 as FSALEQTY,0 as FSALEAMOUNT");
            strSQL.AppendFormat(" ,sum(T0.FBASEQTY) AS FCOSTQTY,sum(T0.FCOSTAMT) AS FCOSTAMOUNT,AR.FCURRENCYID,AR.FTAXRATE,AR.FTARGETCURRENCYID");
            strSQL.AppendFormat(" ,AR.FAMOUNTDIGITS,AR.FPRICEDIGITS,AR.FRATETYPEID,AR.FLINEDATATYPE,AR.FFORMTYPE ");
            strSQL.AppendFormat(" FROM {0} AR ", strARSql);
            strSQL.AppendFormat(
                " INNER JOIN T_AR_SOCCOSTENTRY T0 ON T0.FID = AR.FID and T0.FDENTRYID=AR.FENTRYID and T0.FACCTSYS={0} and T0.FACCTPOLICY={1} ", this.FilterCondition.AcntSystemId, this.FilterCondition.AcntPolicyId);
            // Grouping by every receivable column collapses the cost entries of one receivable
            // entry into a single row of summed quantity and cost.
            strSQL.AppendFormat(" GROUP BY AR.FDATE,AR.FSETTLEORGID,AR.FCUSTOMERID,AR.FSALESGROUPID,AR.FSALEORGID,AR.FSALEDEPTID,AR.FSALEERID,AR.FBILLNO,AR.FENTRYID,AR.FMASTERID");
            strSQL.AppendFormat(" ,AR.FBASICUNITID,AR.FAUXPROPID,AR.FLOTNUMBER,AR.FCURRENCYID,AR.FTAXRATE,AR.FTARGETCURRENCYID, AR.FAMOUNTDIGITS,AR.FPRICEDIGITS,AR.FRATETYPEID,AR.FLINEDATATYPE,AR.FFORMTYPE");
            sqlObj.Add(new SqlObject(strSQL.ToString(), paras));
        }

        /// <summary>
        /// 获取按产品分组进销存结果表数据至临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tempTable"></param>
        /// <param name="sqlObj"></param>
        /// <param name="paras"></param>
        /// <param name="bizOrgs"></param>
        protected virtual void GetProductDataByDim(Kingdee.BOS.Core.Report.IRptParams filter, string tempTable, List<SqlObject> sqlObj, List<SqlParam> paras, List<long> bizOrgs)
        {
            StringBuilder strSQL = new StringBuilder();
            List<KeyValuePair<long, string>> sqlArray = new List<KeyValuePair<long, string>>();
            GetAndDetailFilter(sqlArray, strSQL, paras);
            string empJoinSql = string.Empty; // 员工连接检索
            string departJoinSql = string.Empty; //部门连接检索
            string empOutJoinSql = string.Empty; // 员工连接检索
            if (!this.FilterCondition.StartSalesDept.Number.IsNullOrEmptyOrWhiteSpace() || !this.FilterCondition.EndSalesDept.Number.IsNullOrEmptyOrWhiteSpace())
            {
                departJoinSql = string.Format(" INNER JOIN {0} DEP ON DEP.FDEPTID=HEAD.FSALEDEPTID ", "T_BD_DEPARTMENT");
            }

            if (!this.FilterCondition.StartSaler.Number.IsNullOrEmptyOrWhiteSpace() || !this.FilterCondition.EndSaler.Number.IsNullOrEmptyOrWhiteSpace())
            {
                empJoinSql = string.Format(" INNER JOIN V_BD_SALESMAN SALER ON SALER.FID=HEAD.FSALEERID  "); //销售员
                // Outstock and return headers name the salesman FSALESMANID, while receivables use
                // FSALEERID. That is why a second join string exists for the bill branches.
                empOutJoinSql = string.Format(" INNER JOIN V_BD_SALESMAN SALER ON SALER.FID=HEAD.FSALESMANID "); //销售员
            }

            string strARSql = GetARProductData(bizOrgs, departJoinSql, empJoinSql, sqlArray);

            //出库单部分 //普通出库 还有调拔出库移仓出库，委外出库
            strSQL.Clear();
            strSQL.AppendFormat("INSERT /*+append*/ INTO {0}", tempTable);
            strSQL.AppendLine("( ");
            strSQL.AppendLine(
                "  FDATE,FSETTLEORGID,FCUSTOMERID,FSALESGROUPID,FSALEORGID, FSALEDEPTID,FSALERID,FSRCBILLNO,FENTRYID,FPRODUCTID,FBASEUNITID,FAUXPROPID,FLOTNUMBER,FSALEQTY,");
            strSQL.AppendLine(
                    "  FSALEAMOUNT,FCOSTQTY,FCOSTAMOUNT,FSRCCURRENCYID,FTAXRATE,FTARGETCURRENCYID,FAMOUNTDIGITS,");
            strSQL.AppendLine(
                    "  FPRICEDIGITS,FRATETYPEID,FLINEDATATYPE,FFORMTYPE ");
            strSQL.AppendLine(" ) ");


            // 应收成本
            strSQL.AppendFormat(" SELECT AR.FDATE,AR.FSETTLEORGID,AR.FCUSTOMERID,AR.FSALESGROUPID,AR.FSALEORGID,AR.FSALEDEPTID,AR.FSALEERID,AR.FBILLNO,AR.FENTRYID,");
            strSQL.AppendFormat(" AR.FMASTERID,AR.FBASICUNITID,AR.FAUXPROPID,AR.FLOTNUMBER,AR.FSALEQTY,AR.FSALEAMOUNT,", 0);
            strSQL.AppendFormat(" 0 as FCOSTQTY,0 as FCOSTAMOUNT,AR.FCURRENCYID,AR.FTAXRATE,AR.FTARGETCURRENCYID,");
            strSQL.AppendFormat(" AR.FAMOUNTDIGITS,AR.FPRICEDIGITS,AR.FRATETYPEID,AR.FLINEDATATYPE,AR.FFORMTYPE ");
            strSQL.AppendFormat(" FROM {0} AR ", strARSql);
            strSQL.AppendFormat(" UNION ALL");
            // Outstock rows carry positive base quantity and local-currency cost for the report's
            // costing dimension, restricted to the settlement organizations and to key 1 or 2
            // fragments.
            strSQL.AppendFormat(
                " SELECT HEAD.FDATE,SOKF.FSETTLEORGID,HEAD.FCUSTOMERID,HEAD.FSALESGROUPID,HEAD.FSALEORGID,HEAD.FSALEDEPTID,HEAD.FSALESMANID,HEAD.FBILLNO,ENTRY.FENTRYID,");
            strSQL.AppendFormat(
                " mat1.FMASTERID,ENTRY.FBASEUNITID,ENTRY.FAUXPROPID,isnull(lot.FNUMBER,N' ') as FLOTNUMBER,0 AS FSALEQTY,0 AS FSALEAMOUNT,ENTRY.FBASEUNITQTY AS FCOSTQTY,COST.FAMOUNT_LC AS FCOSTAMOUNT,");
            // The three zeros fill FSRCCURRENCYID, FTAXRATE and FTARGETCURRENCYID. Source equals
            // target, so UpdateAmountByDefCur never converts these rows.
            strSQL.AppendFormat(" 0,0,0,CURR.FAMOUNTDIGITS,CURR.FPRICEDIGITS,ACCTPOLICY.FRATETYPEID,{0} AS FLINEDATATYPE,'{1}' AS FFORMTYPE ", (int)Enu_RowDataType.NORMAL, "SAL_OUTSTOCK");
            strSQL.AppendFormat(" FROM {0} HEAD ", "T_SAL_OUTSTOCK");
            strSQL.AppendFormat(" INNER JOIN {0} ENTRY ON HEAD.FID=ENTRY.FID", "T_SAL_OUTSTOCKENTRY");
            strSQL.AppendFormat(" INNER join T_BD_MATERIAL mat1 on ENTRY.FMATERIALID=mat1.FMATERIALID");
            strSQL.AppendFormat(" LEFT JOIN T_BD_LOTMASTER lot on lot.FLOTID=ENTRY.FLOT");
            strSQL.AppendFormat(" INNER JOIN {0} SOKF ON SOKF.FID=HEAD.FID", "T_SAL_OUTSTOCKFIN");
            strSQL.AppendFormat(" INNER JOIN {0} COST ON COST.FENTRYID=ENTRY.FENTRYID", "T_SAL_OUTSTOCKentry_C");
            strSQL.AppendFormat(" INNER JOIN T_SAL_OUTSTOCKENTRY_F ENTRY_F ON ENTRY_F.FENTRYID=ENTRY.FENTRYID ");
            strSQL.AppendFormat(" INNER JOIN {0} HSCAL ON HSCAL.FDIMENSIONID=COST.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            strSQL.AppendFormat(" AND HSCAL.FDIMENSIONID={0}", this.FilterCondition.Dimeid);
            strSQL.AppendFormat(" INNER JOIN {0} CUS ON CUS.FCUSTID=HEAD.FCUSTOMERID", "T_BD_CUSTOMER");
            //公用的连接
            strSQL.AppendFormat(" {0} {1} {2}", departJoinSql, empOutJoinSql, BaseJoinFilter());
            strSQL.AppendFormat(" WHERE SOKF.FSETTLEORGID IN ({0}) {1}", string.Join(",", bizOrgs), string.Join(" ", sqlArray.Where(o => o.Key == 1 || o.Key == 2).Select(o => o.Value)));
            // Keeps ordinary rows when an entry does not settle by child rows, and keeps only
            // child rows when it does. Parent rows that still pass are removed by the delete
            // statement at the end of this method.
            strSQL.AppendFormat(" AND (( ENTRY_F.FSettleBySon='0' and ENTRY_F.FROWTYPE<>'Son') or (ENTRY_F.FSettleBySon='1' and ENTRY_F.FROWTYPE='Son'))");

            //退货单部分 //退货入库单
            strSQL.AppendFormat(" UNION ALL");
            // Return rows negate quantity and cost, so a return of 5 units costing 40 adds -5 and
            // -40 and offsets outstock cost in the later sums.
            strSQL.AppendFormat(
                " SELECT HEAD.FDATE,SRKF.FSETTLEORGID,HEAD.FRETCUSTID,HEAD.FSALEGROUPID as FSALESGROUPID,HEAD.FSALEORGID,HEAD.FSALEDEPTID,HEAD.FSALESMANID,HEAD.FBILLNO,ENTRY.FENTRYID,");
            strSQL.AppendFormat(
                " mat1.FMASTERID,ENTRY.FBASEUNITID,ENTRY.FAUXPROPID,isnull(lot.FNUMBER,N' ') as FLOTNUMBER,0 AS FSALEQTY,0 AS FSALEAMOUNT,-1*ENTRY.FBASEUNITQTY AS FCOSTQTY,-1*COST.FAMOUNT_LC AS FCOSTAMOUNT,");
            strSQL.AppendFormat(" 0,0,0,CURR.FAMOUNTDIGITS,CURR.FPRICEDIGITS,ACCTPOLICY.FRATETYPEID,{0} AS FLINEDATATYPE,'{1}' AS FFORMTYPE ", (int)Enu_RowDataType.NORMAL, "SAL_RETURNSTOCK");
            strSQL.AppendFormat(" FROM {0} HEAD ", "T_SAL_RETURNSTOCK");
            strSQL.AppendFormat(" INNER JOIN {0} ENTRY ON ENTRY.FID=HEAD.FID", "T_SAL_RETURNSTOCKENTRY");
            strSQL.AppendFormat(" INNER join T_BD_MATERIAL mat1 on ENTRY.FMATERIALID=mat1.FMATERIALID");
            strSQL.AppendFormat(" LEFT JOIN T_BD_LOTMASTER lot on lot.FLOTID=ENTRY.FLOT");
            strSQL.AppendFormat(" INNER JOIN {0} SRKF ON SRKF.FID=HEAD.FID", "T_SAL_RETURNSTOCKFIN");
            strSQL.AppendFormat(" INNER JOIN {0} COST ON COST.FENTRYID=ENTRY.FENTRYID", "T_SAL_RETURNSTOCKENTRY_C");
            strSQL.AppendFormat(" INNER JOIN T_SAL_RETURNSTOCKENTRY_F ENTRY_F ON ENTRY_F.FENTRYID=ENTRY.FENTRYID ");
            strSQL.AppendFormat(" INNER JOIN {0} HSCAL ON HSCAL.FDIMENSIONID=COST.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            strSQL.AppendFormat(" AND HSCAL.FDIMENSIONID={0}", this.FilterCondition.Dimeid);
            strSQL.AppendFormat(" INNER JOIN {0} CUS ON CUS.FCUSTID=HEAD.FRETCUSTID", "T_BD_CUSTOMER");
            //公用的连接
            strSQL.AppendFormat(" {0} {1} {2}", departJoinSql, empOutJoinSql, BaseJoinFilter());
            strSQL.AppendFormat(" WHERE SRKF.FSETTLEORGID IN ({0}) {1}", string.Join(",", bizOrgs), string.Join(" ", sqlArray.Where(o => o.Key == 1 || o.Key == 2).Select(o => o.Value)));
            strSQL.AppendFormat(" AND (( ENTRY_F.FSettleBySon='0' and ENTRY_F.FROWTYPE<>'Son') or (ENTRY_F.FSettleBySon='1' and ENTRY_F.FROWTYPE='Son'))");
            // 移仓出库
            if (!sqlArray.Any(o => o.Key == 2))
            {
                //库存移库过来算销量的
                //FTransferDirect:GENERAL(直接调拨),PICK(拣货),ORDER(订单),RETURN(退货),RESTORE(还原),
                //只要不是退货，领退（退货）算销量
                strSQL.AppendFormat(" UNION ALL");
                // A transfer out is costed to the customer whose corresponding organization is the
                // receiving owner, with the sending owner as settlement organization. Department
                // and salesman are 0 until UpdateDataFormSum fills them.
                strSQL.AppendFormat(" SELECT  HEAD.FDATE,ENTRY.FOWNERID,CUS.FCUSTID, 0 as  FSALESGROUPID,");
                // The sales organization falls back in steps. It is the default related
                // organization from T; if there is none, the accounting organization itself when
                // its FORGFUNCTIONS contain '101'; otherwise 0.
                strSQL.AppendFormat(" CASE WHEN T.FORGID IS NULL THEN (CASE WHEN ACCTGORG.FORGFUNCTIONS LIKE '%101%' THEN ACCTGORG.FORGID ELSE 0 END) ELSE T.FORGID END AS FSALEORGID,");
                strSQL.AppendFormat(" 0 AS FSALEDEPTID,0 AS FSALESMANID,HEAD.FBILLNO,ENTRY.FENTRYID,");
                strSQL.AppendFormat(
                    " mat1.FMASTERID,ENTRY.FBASEUNITID,ENTRY.FAUXPROPID,isnull(lot.FNUMBER,N' ') as FLOTNUMBER,0 AS FSALEQTY,0 AS FSALEAMOUNT,ENTRY.FBASEQTY AS FCOSTQTY,COST.FAMOUNT_LC AS FCOSTAMOUNT,");
                strSQL.AppendFormat(" 0,0,0,CURR.FAMOUNTDIGITS,CURR.FPRICEDIGITS,ACCTPOLICY.FRATETYPEID,{0} AS FLINEDATATYPE,'{1}' AS FFORMTYPE ", (int)Enu_RowDataType.NORMAL, "STK_TRANSFEROUT");
                strSQL.AppendFormat(" FROM {0} HEAD ", "T_STK_STKTRANSFEROUT");
                strSQL.AppendFormat(" INNER JOIN {0} ENTRY ON ENTRY.FID=HEAD.FID", "T_STK_STKTRANSFEROUTENTRY");
                strSQL.AppendFormat(" INNER join T_BD_MATERIAL mat1 on ENTRY.FMATERIALID=mat1.FMATERIALID");
                strSQL.AppendFormat(" LEFT JOIN T_BD_LOTMASTER lot on lot.FLOTID=ENTRY.FLOT");
                strSQL.AppendFormat(" INNER JOIN {0} COST ON COST.FENTRYID=ENTRY.FENTRYID", "T_STK_STKTRANSFEROUTENTRY_C");
                strSQL.AppendFormat(" INNER JOIN {0} HSCAL ON HSCAL.FDIMENSIONID=COST.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
                strSQL.AppendFormat(" AND HSCAL.FDIMENSIONID={0}", this.FilterCondition.Dimeid);
                // When customer base data is not shared, the customer must also belong to the
                // sending owner organization, which narrows the match to that organization's copy.
                strSQL.AppendFormat(
                    " INNER JOIN {0} CUS ON CUS.FCORRESPONDORGID=HEAD.FOWNERINID {1}",
                    "T_BD_CUSTOMER", CommonFunction.IsBaseDataShare(this.Context, "BD_Customer") ? string.Empty : " and CUS.FUSEORGID=HEAD.FOWNEROUTID");
                //公用的连接
                strSQL.AppendFormat(BaseJoinFilter());
                //库存移库占用出出库组织
                strSQL.AppendFormat(" INNER JOIN T_ORG_ORGANIZATIONS HEADORG ON HEADORG.FORGID=HEAD.FSTOCKORGID"); //库存组织
                strSQL.AppendFormat(" LEFT JOIN (");
                strSQL.AppendFormat(" SELECT orgBizE.FRelationOrgID,FOrgId FROM T_ORG_BIZRELATION orgBiz");
                strSQL.AppendFormat(" INNER JOIN T_ORG_BIZRELATIONENTRY orgBizE ON orgBizE.FBIZRELATIONID=orgBiz.FBIZRELATIONID AND orgBiz.FBRTYPEID=106 AND orgBizE.FIsdefaultsOrg='1'");
                // The relation lookup and the accounting organization key on the stock
                // organization when its functions contain '107', and on the report's accounting
                // organization otherwise.
                strSQL.AppendFormat(" ) T ON T.FRelationOrgID=(CASE WHEN HEADORG.FORGFUNCTIONS LIKE '%107%' THEN HEAD.FSTOCKORGID ELSE {0} END)", this.FilterCondition.AcntOrgId);
                strSQL.AppendFormat(" INNER JOIN T_ORG_ORGANIZATIONS ACCTGORG on ACCTGORG.FORGID=(CASE WHEN HEADORG.FORGFUNCTIONS LIKE '%107%' THEN HEAD.FSTOCKORGID ELSE {0} END)", this.FilterCondition.AcntOrgId);
                // Only GENERAL-direction transfers leaving a listed owner for an owner outside the
                // list count as cost. Transfers between listed owners stay internal and are left
                // out.
                strSQL.AppendFormat(" WHERE HEAD.FTransferDirect = 'GENERAL' AND ENTRY.FOWNERID IN ({0}) AND ENTRY.FOWNERINID NOT IN ({0}) {1} ", string.Join(",", bizOrgs), string.Join(" ", sqlArray.Where(o => o.Key == 1 || o.Key == 3).Select(o => o.Value)));

                // 库存移库占用入入库组织
                strSQL.AppendFormat(" UNION ALL");
                // RETURN-direction transfers in are negated and costed to the customer that
                // corresponds to the sending owner organization, mirroring the transfer-out
                // branch.
                strSQL.AppendFormat(" SELECT  HEAD.FDATE,ENTRY.FOWNERID,CUS.FCUSTID, 0 as FSALESGROUPID,");
                strSQL.AppendFormat(" CASE WHEN T.FORGID IS NULL THEN (CASE WHEN ACCTGORG.FORGFUNCTIONS LIKE '%101%' THEN ACCTGORG.FORGID ELSE 0 END) ELSE T.FORGID END AS FSALEORGID,");
                strSQL.AppendFormat(" 0 AS FSALEDEPTID,0 AS FSALERID,HEAD.FBILLNO,ENTRY.FENTRYID,");
                strSQL.AppendFormat(" mat1.FMASTERID,ENTRY.FBASEUNITID,ENTRY.FAUXPROPID,isnull(lot.FNUMBER,N' ') as FLOTNUMBER,0 AS FSALEQTY,0 AS FSALEAMOUNT,-1*ENTRY.FBASEQTY AS FCOSTQTY,-1*COST.FAMOUNT_LC AS FCOSTAMOUNT,");
                strSQL.AppendFormat(" 0,0,0,CURR.FAMOUNTDIGITS,CURR.FPRICEDIGITS,ACCTPOLICY.FRATETYPEID,{0} AS FLINEDATATYPE,'{1}' AS FFORMTYPE ", (int)Enu_RowDataType.NORMAL, "STK_TRANSFERIN");
                strSQL.AppendFormat(" FROM {0} HEAD ", "T_STK_STKTRANSFERIN");
                strSQL.AppendFormat(" INNER JOIN {0} ENTRY ON ENTRY.FID=HEAD.FID", "T_STK_STKTRANSFERINENTRY");
                strSQL.AppendFormat(" INNER join T_BD_MATERIAL mat1 on ENTRY.FMATERIALID=mat1.FMATERIALID");
                strSQL.AppendFormat(" LEFT JOIN T_BD_LOTMASTER lot on lot.FLOTID=ENTRY.FLOT");
                strSQL.AppendFormat(" INNER JOIN {0} COST ON COST.FENTRYID=ENTRY.FENTRYID", "T_STK_STKTRANSFERINENTRY_C");
                strSQL.AppendFormat(" INNER JOIN {0} HSCAL ON HSCAL.FDIMENSIONID=COST.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
                strSQL.AppendFormat(" AND HSCAL.FDIMENSIONID={0}", this.FilterCondition.Dimeid);
                strSQL.AppendFormat(
                    " INNER JOIN {0} CUS ON CUS.FCORRESPONDORGID=HEAD.FOWNEROUTID {1}",
                    "T_BD_CUSTOMER", CommonFunction.IsBaseDataShare(this.Context, "BD_Customer") ? string.Empty : " and CUS.FUSEORGID=HEAD.FOWNERINID");
                strSQL.AppendFormat(BaseJoinFilter());
                strSQL.AppendFormat(" INNER JOIN T_ORG_ORGANIZATIONS HEADORG ON HEADORG.FORGID=HEAD.FSTOCKORGID");
                strSQL.AppendFormat(" LEFT JOIN (");
                strSQL.AppendFormat(" SELECT orgBizE.FRelationOrgID,FOrgId FROM T_ORG_BIZRELATION orgBiz");
                strSQL.AppendFormat(" INNER JOIN T_ORG_BIZRELATIONENTRY orgBizE ON orgBizE.FBIZRELATIONID=orgBiz.FBIZRELATIONID AND orgBiz.FBRTYPEID=106 AND orgBizE.FIsdefaultsOrg='1'");
                strSQL.AppendFormat(" ) T ON T.FRelationOrgID=(CASE WHEN HEADORG.FORGFUNCTIONS LIKE '%107%' THEN HEAD.FSTOCKORGID ELSE {0} END)", this.FilterCondition.AcntOrgId);
                strSQL.AppendFormat(" INNER JOIN T_ORG_ORGANIZATIONS ACCTGORG on ACCTGORG.FORGID=(CASE WHEN HEADORG.FORGFUNCTIONS LIKE '%107%' THEN HEAD.FSTOCKORGID ELSE {0} END)", this.FilterCondition.AcntOrgId);
                strSQL.AppendFormat(" WHERE HEAD.FTransferDirect = 'RETURN' AND ENTRY.FOWNERID IN ({0}) AND ENTRY.FOWNEROUTID NOT IN ({0}) {1}", string.Join(",", bizOrgs), string.Join(" ", sqlArray.Where(o => o.Key == 1 || o.Key == 3).Select(o => o.Value)));
            }
            // All branches form one INSERT ... SELECT ... UNION ALL statement, queued for the
            // first batch.
            sqlObj.Add(new SqlObject(strSQL.ToString(), paras));

            //排除掉合并表头行
            strSQL.Clear();
            // Deletes a temp row when the same bill also holds a child row that settles by itself
            // and whose parent row id points to it. Without this step, both the parent row and its
            // child rows would contribute cost.
            strSQL.AppendFormat(" delete from {0} where exists(", tempTable);
            strSQL.AppendFormat(" select 1 from {0} T0", tempTable);
            strSQL.AppendFormat(" inner join T_SAL_OUTSTOCKENTRY_F ENTRY_F0 ON T0.FFORMTYPE='{0}' and ENTRY_F0.FENTRYID=T0.FENTRYID and ENTRY_F0.FROWTYPE='Son' and ENTRY_F0.FSETTLEBYSON='1'", "SAL_OUTSTOCK");
            strSQL.AppendFormat(" inner join {0} T1 ON T1.FFORMTYPE='{1}' and T1.FSRCBILLNO=T0.FSRCBILLNO and T1.FENTRYID!=T0.FENTRYID", tempTable, "SAL_OUTSTOCK");
            strSQL.AppendFormat(" inner join T_SAL_OUTSTOCKENTRY_F ENTRY_F1 ON ENTRY_F1.FENTRYID=T1.FENTRYID and ENTRY_F1.FROWID=ENTRY_F0.FPARENTROWID and ENTRY_F1.FROWTYPE='Parent'");
            // Ties the inner match to the outer row by bill number, entry id and form type. Only
            // the parent rows themselves are removed, never their children.
            strSQL.AppendFormat(" where T1.FSRCBILLNO={0}.FSRCBILLNO and T1.FENTRYID={0}.FENTRYID and {0}.FFORMTYPE='{1}'", tempTable, "SAL_OUTSTOCK");
            // The same rule is repeated for sales returns, which use their own entry table.
            strSQL.AppendFormat(" union all");
            strSQL.AppendFormat(" select 1 from {0} T0", tempTable);
            strSQL.AppendFormat(" inner join T_SAL_RETURNSTOCKENTRY_F ENTRY_F0 ON T0.FFORMTYPE='{0}' and ENTRY_F0.FENTRYID=T0.FENTRYID and ENTRY_F0.FROWTYPE='Son' and ENTRY_F0.FSETTLEBYSON='1'", "SAL_RETURNSTOCK");
            strSQL.AppendFormat(" inner join {0} T1 ON T1.FFORMTYPE='{1}' and T1.FSRCBILLNO=T0.FSRCBILLNO and T1.FENTRYID!=T0.FENTRYID", tempTable, "SAL_RETURNSTOCK");
            strSQL.AppendFormat(" inner join T_SAL_RETURNSTOCKENTRY_F ENTRY_F1 ON ENTRY_F1.FENTRYID=T1.FENTRYID and ENTRY_F1.FROWID=ENTRY_F0.FPARENTROWID and ENTRY_F1.FROWTYPE='Parent'");
            strSQL.AppendFormat(" where T1.FSRCBILLNO={0}.FSRCBILLNO and T1.FENTRYID={0}.FENTRYID and {0}.FFORMTYPE='{1}'", tempTable, "SAL_RETURNSTOCK");
            strSQL.AppendFormat(" )");
            sqlObj.Add(new SqlObject(strSQL.ToString(), paras));
        }

        /// <summary>
        /// 获取应收成本数据
        /// </summary>
        /// <param name="bizOrgs"></param>
        /// <param name="strDepSql"></param>
        /// <param name="strSalArSql"></param>
        /// <param name="sqlKeys"></param>
        private string GetARProductData(List<long> bizOrgs, string strDepSql, string strSalArSql, List<KeyValuePair<long, string>> sqlKeys)
        {
            // Selects the receivable entries into a new session table named by CommonFunction,
            // then indexes it on FENTRYID and FID for the cost-entry join. The caller reads the
            // table by its returned name.
            string strTableName = CommonFunction.GetTempTableName(Context);
            StringBuilder strARSQL = new StringBuilder();
            strARSQL.AppendFormat(" SELECT HEAD.FID,HEAD.FDATE,HEAD.FSETTLEORGID,HEAD.FCUSTOMERID,HEAD.FSALEGROUPID as FSALESGROUPID,HEAD.FSALEORGID,HEAD.FSALEDEPTID,HEAD.FSALEERID,HEAD.FBILLNO,ENTRY.FENTRYID,");
            // Under the default policy the amount is taken as FNOTAXAMOUNT. Otherwise it is
            // FNOTAXAMOUNTFOR, which UpdateAmountByDefCur later converts into the report currency.
            strARSQL.AppendFormat(" MAT.FMASTERID,ENTRY.FBASICUNITID,ENTRYO.FAUXPROPID,isnull(ENTRYO.FLOT_TEXT,N' ') as FLOTNUMBER,ENTRY.FBASICUNITQTY AS FSALEQTY,ENTRY.{0} AS FSALEAMOUNT,", this.FilterCondition.isDefaultPoy ? "FNOTAXAMOUNT" : "FNOTAXAMOUNTFOR");
            // FTAXRATE starts at 1, and the target currency is the report currency. Rows whose
            // source and target currencies differ are the only ones that UpdateAmountByDefCur
            // converts.
            strARSQL.AppendFormat(" 0 AS FCOSTQTY,0 AS FCOSTAMOUNT,HEAD.FCURRENCYID,1 AS FTAXRATE,CURR.FCURRENCYID AS FTARGETCURRENCYID,");
            strARSQL.AppendFormat(" CURR.FAMOUNTDIGITS,CURR.FPRICEDIGITS,ACCTPOLICY.FRATETYPEID,{0} AS FLINEDATATYPE,'{1}' AS FFORMTYPE ", (int)Enu_RowDataType.NORMAL, "AR_receivable");
            strARSQL.AppendFormat(" INTO {0}", strTableName);
            strARSQL.AppendFormat(" FROM {0} HEAD ", "T_AR_RECEIVABLE");
            strARSQL.AppendFormat(" INNER JOIN {0} ENTRY ON HEAD.FID=ENTRY.FID", "T_AR_RECEIVABLEENTRY");
            strARSQL.AppendFormat(" INNER JOIN T_AR_RECEIVABLEENTRY_O ENTRYO on ENTRYO.FENTRYID=ENTRY.FENTRYID");
            strARSQL.AppendFormat(" INNER JOIN {0} CUS ON CUS.FCUSTID=HEAD.FCUSTOMERID", "T_BD_CUSTOMER");
            // BaseJoinFilter supplies the MAT, MAB, ACCTPOLICY and CURR aliases that the filter
            // fragments and the select list name.
            strARSQL.AppendFormat(" {0} {1} {2}", strDepSql, strSalArSql, BaseJoinFilter());
            // Leaves out one fixed bill type id and applies every fragment, key 1 and key 2 alike,
            // since the matching joins are passed in.
            strARSQL.AppendFormat(" WHERE HEAD.FBILLTYPEID!='545301011e96f8' {0}", string.Join(" ", sqlKeys.Select(o => o.Value)));
            // Accepts receivables with no accounting system (0) or the chosen one, settled by any
            // listed organization.
            strARSQL.AppendFormat(" and HEAD.FACCOUNTSYSTEM IN (0,{0}) AND HEAD.FSETTLEORGID IN ({1})", this.FilterCondition.AcntSystemId, string.Join(",", bizOrgs));
            // When IsARAPInfo is off, receivables whose FSETACCOUNTTYPE is '2' are left out.
            if (!IsARAPInfo)
            {
                strARSQL.AppendFormat(" and HEAD.FSETACCOUNTTYPE <> '2'");
            }
            DBUtils.Execute(Context, strARSQL.ToString());
            DBUtils.Execute(Context, string.Format("CREATE INDEX {0} ON {1}(FENTRYID,FID)", CommonFunction.GetTempTableIndexName(""), strTableName));
            return strTableName;
        }

        /// <summary>
        /// 进销存结果表其他同需连接的条件单独写
        /// </summary>
        /// <returns></returns>
        private string BaseJoinFilter()
        {
            // ACCTPOLICY and CURR are LEFT JOINs on fixed ids, so every row gets the same policy
            // rate type and the report currency's digits, and neither join can drop rows.
            StringBuilder sbResult = new StringBuilder();
            sbResult.AppendFormat(" INNER JOIN {0} MAT ON MAT.FMATERIALID=ENTRY.FMATERIALID", "t_bd_Material");//物料表
            sbResult.AppendFormat(" INNER JOIN {0} MAB ON MAB.FMATERIALID=ENTRY.FMATERIALID", "t_BD_MaterialBase");//物料表
            sbResult.AppendFormat(" LEFT JOIN {0} ACCTPOLICY ON ACCTPOLICY.FACCTPOLICYID={1}", "T_FA_ACCTPOLICY", this.FilterCondition.AcntPolicyId);//会计政策表
            sbResult.AppendFormat(" LEFT JOIN {0} CURR ON CURR.FCURRENCYID={1}", "T_BD_CURRENCY", this.FilterCondition.CurrencyId);
            return sbResult.ToString();
        }

        /// <summary>
        /// 设置columnInfo 的显示顺序
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="groupFieldList">分组字段</param>
        private void SetGroupByColumnVisiable(IRptParams filter, List<string> groupFieldList)
        {
            // Returns without reordering when there is no column information to work on.
            if (filter == null || filter.FilterParameter == null
                || filter.FilterParameter.CustomFilter == null
                || filter.FilterParameter.ColumnInfo == null
                || filter.FilterParameter.ColumnInfo.Count == 0)
            {
                return;
            }
            List<ColumnField> columnLsts = filter.FilterParameter.ColumnInfo;
            ColumnField item = null;
            int i = 0;
            // Removes every column, then rebuilds the list. Grouping keys come first with ColIndex
            // 0, 1 and so on. Each original key not already present, compared ignoring case,
            // follows them. Columns [A,B,C] with grouping "C,A" become [C,A,B]. The rebuilt
            // entries carry only Key and ColIndex.
            List<string> columnLstKeys = columnLsts.Select(o => o.Key).ToList();
            //清除分组字段
            foreach (var columnLstsKey in columnLstKeys)
            {
                var deleteItem = columnLsts.Where(o => o.Key.Equals(columnLstsKey)).FirstOrDefault();
                filter.FilterParameter.ColumnInfo.Remove(deleteItem);
            }
            //插入选择的分组字段
            foreach (var key in groupFieldList)
            {
                item = new ColumnField();
                item.Key = key;
                item.ColIndex = i;
                filter.FilterParameter.ColumnInfo.Insert(i, item);
                i++;
            }
            {
                // Continues numbering from where the grouping keys stopped, so ColIndex stays
                // consecutive over the whole list.
                var tempF = filter.FilterParameter.ColumnInfo;
                //插入按产品维度的字段标示
                foreach (var columnLstsKey in columnLstKeys)
                {
                    var y = tempF.Where(o => o.Key.Equals(columnLstsKey, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (y == null)
                    {
                        item = new ColumnField();
                        item.Key = columnLstsKey;
                        item.ColIndex = i;
                        filter.FilterParameter.ColumnInfo.Insert(i, item);
                        i++;
                    }
                }
            }
        }

        private void BuildExpenseItemDic(string tempTable, string listExpTempTable)
        {
            List<KeyValuePair<string, string>> expenseItemDic = new List<KeyValuePair<string, string>>();
           

            // Fills listExpTempTable with the expense detail rows of the entries already in the
            // report temp table.
            MailUnionAllTable(tempTable, listExpTempTable);
            // Keeps items whose local amounts do not sum to zero over all rows, ordered by item
            // number. Each becomes a column key "FEXPEITEM" plus FPKID, shown under FNAME.
            string strSql = string.Format(
                "SELECT DISTINCT FPKID,FNUMBER,FNAME FROM {0} tab  where FPKID NOT IN(SELECT  FPKID FROM {0} tab  group by  FPKID having SUM(FAMOUNT_LC)=0) order by FNUMBER",
                listExpTempTable);
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, strSql))
            {
                while (reader.Read())
                {
                    expenseItemDic.Add(new KeyValuePair<string, string>("FEXPEITEM" + Convert.ToString(reader["FPKID"]), reader["FNAME"].ToString()));
                }

            }
            // Replaces the list wholesale. Headers, summary fields and every SQL builder that adds
            // expense columns read it from here on.
            this.ExpenseItemDic = expenseItemDic;
        }

        /// <summary>
        /// 将销售出库单,销售退货单,调拨出库单,调拨入库单合并
        /// </summary>
        /// <param name="temTable"></param>
        /// <param name="listExpTempTable"></param>
        private void MailUnionAllTable(string temTable, string listExpTempTable)
        {

            StringBuilder sql = new StringBuilder();
            // Maps each head table to its form type. The entry, cost and cost-expense tables are
            // named by appending ENTRY, ENTRY_C and ENTRY_CE to the head table name.
            Dictionary<string, string> dic =
                new Dictionary<string, string>
                {
                    { "T_SAL_OUTSTOCK", "SAL_OUTSTOCK" },
                    { "T_SAL_RETURNSTOCK", "SAL_RETURNSTOCK" },
                    { "T_STK_STKTRANSFEROUT", "STK_TRANSFEROUT" },
                    { "T_STK_STKTRANSFERIN", "STK_TRANSFERIN" }
                };
            var i = 0;
            foreach (var item in dic)
            {
                if (i > 0)
                {
                    sql.AppendLine("UNION ALL");
                }
                sql.AppendFormat(" SELECT HEAD.FID,HEAD.FDATE,HEAD.FBILLNO,  ENT.FENTRYID,C.FDIMENSIONID,");
                // Returns and transfer-ins are negated, matching the sign these bills carry in
                // GetProductDataByDim.
                if (item.Value == "SAL_RETURNSTOCK" || item.Value == "STK_TRANSFERIN")//退货 
                {
                    sql.AppendFormat(" -1* C.FAMOUNT_LC as FAMOUNT_LC ,-1*CE.FAMOUNT_LC AS CEAMOUNT,EXP.FNUMBER, EXPL.FPKID,EXPL.FNAME,'{0}'  AS FFORMTYPE", item.Value);
                }
                else
                {
                    sql.AppendFormat(" C.FAMOUNT_LC,CE.FAMOUNT_LC AS CEAMOUNT,EXP.FNUMBER, EXPL.FPKID,EXPL.FNAME,'{0}'  AS FFORMTYPE", item.Value);
                }
                sql.AppendFormat(" FROM {0} HEAD ", item.Key);
                sql.AppendFormat(" INNER JOIN {0}ENTRY ENT ON ENT.FID=HEAD.FID", item.Key);
                sql.AppendFormat(" INNER JOIN {0}ENTRY_C C ON C.FENTRYID=ENT.FENTRYID", item.Key);
                sql.AppendFormat(" INNER JOIN {0}ENTRY_CE CE  ON C.FENTRYID=CE.FENTRYID AND C.FDIMENSIONID=CE.FDIMENSIONID ", item.Key);
                sql.AppendLine(" INNER JOIN T_BD_EXPENSE EXP ON EXP.FEXPID=CE.FEXPENSEID");
                // Joining the report temp table limits the list to entries already present there,
                // under the same form type.
                sql.AppendFormat(" INNER JOIN {0} TEMP ON (TEMP.FFORMTYPE='{1}' AND TEMP.FSRCBILLNO=HEAD.FBILLNO AND TEMP.FENTRYID=ENT.FENTRYID)", temTable, item.Value);
                // Names are taken in the user's locale. InsertDataToExpenseTempTable matches items
                // by this name.
                sql.AppendFormat(" INNER JOIN T_BD_EXPENSE_L EXPL ON EXPL.FEXPID=EXP.FEXPID AND EXPL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
                sql.AppendFormat(" WHERE C.FDIMENSIONID={0} ", this.FilterCondition.Dimeid);
                i++;
            }
            // Creates listExpTempTable with SELECT INTO and renames FBILLNO to FSRCBILLNO, so it
            // lines up with the temp-table columns it is later joined on.
            DBUtils.Execute(this.Context, string.Format(" SELECT FID,FDATE,FBILLNO as FSRCBILLNO,FENTRYID,FDIMENSIONID,FAMOUNT_LC,CEAMOUNT,FPKID,FNUMBER,FNAME,FFORMTYPE INTO {1} FROM ({0}) A ", sql.ToString(), listExpTempTable));
        }

        /// <summary>
        /// 创建费用项目临时表
        /// </summary>
        /// <param name="expenseTempTable"></param>
        private string CreateExpenseTempTable(string expenseTempTable)
        {
            // Pivot table: one row per bill entry and one column per current expense item. Keys
            // are used as they are, without upper-casing.
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendFormat(" create table {0}", expenseTempTable);
            strSQL.AppendLine("(");
            strSQL.AppendLine("FID               INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FENTRYID          INT                  NOT NULL    DEFAULT 0,");
            strSQL.AppendLine("FSRCBILLNO        VARCHAR(255)         NOT NULL    DEFAULT ' ',");
            strSQL.AppendLine("FFORMTYPE         VARCHAR(255)         NOT NULL     DEFAULT ' '");
            if (this.ExpenseItemDic != null)
            {
                foreach (var expense in this.ExpenseItemDic)
                {
                    strSQL.AppendFormat("  ,{0}   DECIMAL(28,10)     DEFAULT 0    NOT NULL", expense.Key);
                }
            }
            strSQL.AppendLine(")");
            return strSQL.ToString();
        }
        private void InsertDataToExpenseTempTable(string expenseTempTable, string listExpTempTable)
        {
            if (ShowExpenseItem && this.ExpenseItemDic != null)
            {
                StringBuilder listItemName = new StringBuilder();
                foreach (var expense in ExpenseItemDic)
                {
                    // One SUM(CASE ...) per item turns the detail list into one column per item.
                    // An entry with two detail rows of item X amounting to 30 and 20 gets X = 50
                    // in its group. Names are compared with single quotes doubled.
                    listItemName.AppendFormat(",SUM(CASE WHEN FNAME='{0}' THEN CEAMOUNT ELSE 0 END) AS {1}", expense.Value.Replace("'", "''"), expense.Key);
                }

                StringBuilder strSQL = new StringBuilder();
                strSQL.AppendFormat("INSERT /*+append*/ INTO {0}", expenseTempTable);
                strSQL.AppendLine("(FID,FFORMTYPE,FSRCBILLNO,FENTRYID");
                strSQL.Append(ExpeItemFiles());
                strSQL.AppendLine(" ) ");
                strSQL.AppendLine(" SELECT FID,FFORMTYPE, FSRCBILLNO,FENTRYID");
                strSQL.Append(listItemName);
                strSQL.AppendFormat(" FROM {0} TB ", listExpTempTable);
                // Rows are grouped per entry and also by FAMOUNT_LC, so entries with different
                // cost amounts stay in separate groups.
                strSQL.AppendFormat("  WHERE TB.FDIMENSIONID={0} GROUP BY FID, FFORMTYPE,FSRCBILLNO,FENTRYID,FAMOUNT_LC", this.FilterCondition.Dimeid);
                DBUtils.Execute(Context, strSQL.ToString());//将费用项目数据插入临时表中
            }
        }
        /// <summary>
        /// 获取物料性质过滤条件
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private string GetMaterialPropertyFilter(string tableName = "", string fieldName = "FERPCLSID")
        {
            var list = new List<int>();
            //既不是资产也不是费用
            Array allValues = Enum.GetValues(typeof(Enu_MtrlErpClsID));
            // Every value of Enu_MtrlErpClsID except 10 and 11 is kept.
            foreach (int value in allValues)
            {
                if (value != 10 && value != 11)
                {
                    list.Add(value);
                }
            }
            // A non-empty table name becomes a prefix, so "MAB" and "FERPCLSID" give
            // MAB.FERPCLSID.
            if (!StringUtils.IsEmpty(tableName))
            {
                fieldName = string.Format("{0}.{1}", tableName, fieldName);
            }

            // With kept values v1 and v2 the result is " MAB.FERPCLSID in ('v1','v2') ".
            return string.Format(" {0} in ('{1}') ", fieldName, string.Join("','", list));
        }

        /// <summary>
        /// ()物料,客户,销售部门,销售员,过滤条件;
        /// </summary>
        /// <param name="sqlArray">带key的sql片段</param>
        /// <param name="sb">sql拼接临时对象</param>
        /// <param name="paras">sql 参数</param>
        protected virtual void GetAndDetailFilter(List<KeyValuePair<long, string>> sqlArray, StringBuilder sb, List<SqlParam> paras)
        {
            // 物料类型只取正常的物料类型，排除资产、费用
            sqlArray.Add(new KeyValuePair<long, string>(1, string.Format(" AND {0}", GetMaterialPropertyFilter("MAB", "FERPCLSID"))));


            // The first fragment is appended without Clear because sb arrives empty from the
            // caller. Each later fragment clears it first, and every value is copied out through
            // ToString.
            if (!this.FilterCondition.StartMaterial.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sb.AppendFormat(" AND MAT.FNUMBER >='{0}' ", this.FilterCondition.StartMaterial.Number.Replace("'", "''"));
                sqlArray.Add(new KeyValuePair<long, string>(1, sb.ToString()));
            }

            if (!this.FilterCondition.EndMaterial.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sb.Clear();
                sb.AppendFormat(" AND MAT.FNUMBER <='{0}' ", this.FilterCondition.EndMaterial.Number.Replace("'", "''"));
                sqlArray.Add(new KeyValuePair<long, string>(1, sb.ToString()));
            }


            if (!this.FilterCondition.StartCustomer.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sb.Clear();
                sb.AppendFormat(" AND CUS.FNUMBER >='{0}' ", this.FilterCondition.StartCustomer.Number.Replace("'", "''"));
                sqlArray.Add(new KeyValuePair<long, string>(1, sb.ToString()));
            }

            if (!this.FilterCondition.EndCustomer.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sb.Clear();
                sb.AppendFormat(" AND CUS.FNUMBER <='{0}' ", this.FilterCondition.EndCustomer.Number.Replace("'", "''"));
                sqlArray.Add(new KeyValuePair<long, string>(1, sb.ToString()));
            }

            // Department and salesman bounds are keyed 2 because they name the DEP and SALER
            // aliases, which exist only when the data methods add those joins.
            if (!this.FilterCondition.StartSalesDept.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sb.Clear();
                sb.AppendFormat(" AND DEP.FNUMBER >='{0}' ", this.FilterCondition.StartSalesDept.Number.Replace("'", "''"));
                sqlArray.Add(new KeyValuePair<long, string>(2, sb.ToString()));
            }


            if (!this.FilterCondition.EndSalesDept.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sb.Clear();
                sb.AppendFormat(" AND DEP.FNUMBER <='{0}' ", this.FilterCondition.EndSalesDept.Number.Replace("'", "''"));
                sqlArray.Add(new KeyValuePair<long, string>(2, sb.ToString()));
            }

            if (!this.FilterCondition.StartSaler.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sb.Clear();
                sb.AppendFormat(" AND SALER.FNUMBER >='{0}' ", this.FilterCondition.StartSaler.Number.Replace("'", "''"));
                sqlArray.Add(new KeyValuePair<long, string>(2, sb.ToString()));
            }


            if (!this.FilterCondition.EndSaler.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sb.Clear();
                sb.AppendFormat(" AND SALER.FNUMBER <='{0}' ", this.FilterCondition.EndSaler.Number.Replace("'", "''"));
                sqlArray.Add(new KeyValuePair<long, string>(2, sb.ToString()));
            }

            // Named parameters used by the SQL Server branch of UpdateExpAllocatedAmount, the only
            // shown SQL that names them. The fragment below embeds the dates as literals instead.
            paras.Add(new SqlParam("@StartDate", KDDbType.Date, this.FilterCondition.StartDate));
            paras.Add(new SqlParam("@EndDate", KDDbType.Date, this.FilterCondition.EndDate));

            sb.Clear();
            // Requires audited (DocumentStatus.C) and uncancelled (ForbidStatus.A) heads. The
            // start date is inclusive and the end exclusive.
            sb.AppendFormat(" AND HEAD.FDOCUMENTSTATUS='{0}' AND HEAD.FCANCELSTATUS='{1}' AND HEAD.FDATE >={2} AND HEAD.FDATE <{3}", DocumentStatus.C, ForbidStatus.A,
                CBAppCommFunction.ConvertDate(this.Context, this.FilterCondition.StartDate),
                CBAppCommFunction.ConvertDate(this.Context, this.FilterCondition.EndDate)
                );
            sqlArray.Add(new KeyValuePair<long, string>(1, sb.ToString()));
        }

        /// <summary>
        /// 从出入库单上直接取值
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="sqlObj"></param>
        /// <param name="paras"></param>
        private void UpdateDataFormSum(string tempTable, List<SqlObject> sqlObj, List<SqlParam> paras)
        {
            // --调拨出入库获取销售组织
            StringBuilder strSQL = new StringBuilder();
            // Copies sales organization, group, department and salesman from receivable rows to
            // the transfer rows they settled, matched through settlement details whose source
            // entry id is set.
            strSQL.AppendFormat(" merge into {0} T0 using(", tempTable);
            strSQL.AppendFormat(
                " select distinct ardetail.FSRCBILLNO,ardetail.FSRCENTRYID,tm.FSALESGROUPID,tm.FSALEORGID,tm.FSALEDEPTID,tm.FSALERID");
            strSQL.AppendFormat("  from t_ar_receivableentry_lk lk inner join  t_ios_arsettlementdetail ardetail on lk.fsid=ardetail.FDETAILID ");
            strSQL.AppendFormat(
                "  inner join {0} tm on tm.FENTRYID=lk.FENTRYID and tm.FFORMTYPE='AR_receivable'", tempTable);
            // Only link rows coming from tables of the IOS_ARSettlement form count, which ties
            // each receivable entry to its settlement detail.
            strSQL.AppendFormat("  where lk.fstablename in (select FTABLENUMBER from t_bf_tabledefine where fformid = 'IOS_ARSettlement')");
            strSQL.AppendFormat(" and ardetail.FSRCFORMID in('{0}','{1}') and ardetail.FSRCENTRYID>0", "STK_TRANSFEROUT", "STK_TRANSFERIN");
            strSQL.AppendFormat(" ) T1 on T1.FSRCBILLNO=T0.FSRCBILLNO and T1.FSRCENTRYID=T0.FENTRYID when matched then update");
            strSQL.AppendFormat(" set T0.FSALESGROUPID=T1.FSALESGROUPID,T0.FSALEORGID=T1.FSALEORGID,T0.FSALEDEPTID=T1.FSALEDEPTID,T0.FSALERID=T1.FSALERID");
            sqlObj.Add(new SqlObject(strSQL.ToString(), paras));

            //--调拨出入库获取销售组织 形态转换单，委外结算租
            strSQL.Clear();
            strSQL.AppendFormat(" merge into {0} T0 using(", tempTable);
            strSQL.AppendFormat(
             " select distinct ardetail.FBIZBILLNO,ardetail.FBIZENTRYID,tm.FSALESGROUPID,tm.FSALEORGID,tm.FSALEDEPTID,tm.FSALERID");
            strSQL.AppendFormat(" from t_ar_receivableentry_lk lk inner join  t_ios_arsettlementdetail ardetail on lk.fsid=ardetail.FDETAILID ");
            strSQL.AppendFormat(
                " inner join {0} tm on tm.FENTRYID=lk.FENTRYID and tm.FFORMTYPE='AR_receivable' ", tempTable);
            strSQL.AppendFormat(" where lk.fstablename in (select FTABLENUMBER from t_bf_tabledefine where fformid = 'IOS_ARSettlement') ");
            // When the source entry id is 0, the business bill number and entry id are used as the
            // match instead.
            strSQL.AppendFormat(" and ardetail.FBIZFORMID in('{0}','{1}') and ardetail.FSRCENTRYID=0", "STK_TRANSFEROUT", "STK_TRANSFERIN");
            strSQL.AppendFormat(" ) T1 on T1.FBIZBILLNO=T0.FSRCBILLNO and T1.FBIZENTRYID=T0.FENTRYID when matched then update");
            strSQL.AppendFormat(" set T0.FSALESGROUPID=T1.FSALESGROUPID,T0.FSALEORGID=T1.FSALEORGID,T0.FSALEDEPTID=T1.FSALEDEPTID,T0.FSALERID=T1.FSALERID");
            sqlObj.Add(new SqlObject(strSQL.ToString(), paras));
        }

        /// <summary>
        /// 插入小计行
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="sqlObj"></param>
        /// <param name="paras"></param>
        /// <param name="filter"></param>
        private void GetSubTotalProductDate(string tempTable, List<SqlObject> sqlObj, List<SqlParam> paras, Kingdee.BOS.Core.Report.IRptParams filter)
        {
            StringBuilder strSQL = new StringBuilder();
            string noNullFieldFiles = string.Empty;
            // Customer-group grouping adds FCUSTOMERGROUPID to the insert, the select and the
            // GROUP BY together, so the three lists stay the same length.
            if (this.FilterCondition.GroupBy == SaleProfitGroupBy.CUSTOMGROUP)
            {
                noNullFieldFiles = ",FCUSTOMERGROUPID";
            }
            string strSelect1 = string.Empty;
            string strSelect2 = string.Empty;
            string strSelect3 = string.Empty;
            List<ColumnField> columnLsts = filter.FilterParameter.ColumnInfo;
            // Each chosen column maps to three fragments: the GROUP BY term, the select term and
            // the insert column, kept in the same order.
            foreach (ColumnField item in columnLsts)
            {
                switch (item.RealKey)
                {
                    case "FSALEDEPTID":
                        strSelect1 += " T0.FSALEDEPTID,";
                        strSelect2 += " T0.FSALEDEPTID,";
                        strSelect3 += " FSALEDEPTID,";
                        break;
                    case "FSALESGROUPNAME":
                        strSelect1 += "T0.FSALESGROUPID,";
                        strSelect2 += " T0.FSALESGROUPID,";
                        strSelect3 += " FSALESGROUPID,";
                        break;
                    case "FSALEORGNAME":
                        strSelect1 += "T0.FSALEORGID,";
                        strSelect2 += " T0.FSALEORGID,";
                        strSelect3 += " FSALEORGID,";
                        break;
                    case "FSALERID":
                        strSelect1 += "T0.FSALERID,";
                        strSelect2 += " T0.FSALERID,";
                        strSelect3 += " FSALERID,";
                        break;
                    case "FAuxPropName":
                        strSelect1 += "T0.FAUXPROPID,";
                        strSelect2 += " T0.FAUXPROPID,";
                        strSelect3 += " FAUXPROPID,";
                        break;
                    case "FLOTNUMBER":
                        strSelect1 += "T0.FLOTNUMBER,";
                        strSelect2 += " T0.FLOTNUMBER,";
                        strSelect3 += " FLOTNUMBER,";
                        break;
                }
            }
            strSQL.AppendFormat("INSERT /*+append*/ INTO {0}", tempTable);
            strSQL.AppendFormat(@" (FSETTLEORGID,FCUSTOMERID,FCUSTOMERTYPEID,{0} FPRODUCTID,FBASEUNITID,FSALEQTY,
                                    FSALEPRICE,FSALEAMOUNT,FCOSTQTY,FCOSTPRICE,FCOSTAMOUNT,FSALESPROFIT, FPROFITRATE,FPRIODAMOUNT,FSALENETINCOME,
                                    FNETINCOMERATE,FAMOUNTDIGITS,FPRICEDIGITS,FLINEDATATYPE ,FYearPeriod ", strSelect3);
            strSQL.AppendFormat("  {0}) ", CostItemFiles(true) + ExpeItemFiles() + noNullFieldFiles);
            // CUS.FMASTERID replaces the customer id, so copies of one customer held by different
            // organizations fold into one detail row.
            strSQL.AppendFormat(@" SELECT T0.FSETTLEORGID,CUS.FMASTERID AS FCUSTOMERID,T0.FCUSTOMERTYPEID,{0} T0.FPRODUCTID,T0.FBASEUNITID,
                                   SUM(T0.FSALEQTY) AS FSALEQTY,SUM(T0.FSALEPRICE) AS FSALEPRICE,SUM(T0.FSALEAMOUNT) AS FSALEAMOUNT,SUM(T0.FCOSTQTY) AS FCOSTQTY,
                                   SUM(T0.FCOSTPRICE) AS FCOSTPRICE,SUM(T0.FCOSTAMOUNT) AS FCOSTAMOUNT,SUM(T0.FSALESPROFIT) AS FSALESPROFIT,
                                   SUM(T0.FPROFITRATE) AS FPROFITRATE,SUM(T0.FPRIODAMOUNT) AS FPRIODAMOUNT,SUM(T0.FSALENETINCOME) AS FSALENETINCOME,
                                   MAX(T0.FNETINCOMERATE) AS FNETINCOMERATE,MAX(T0.FAMOUNTDIGITS) AS FAMOUNTDIGITS,MAX(T0.FPRICEDIGITS) AS FPRICEDIGITS,
                                   {1} AS FLINEDATATYPE,", strSelect2, (int)Enu_RowDataType.DETAIL);
            // FYearPeriod is formatted as year, dot and two-digit period, so period 3 gives
            // "Y.03". Without IsDisplayPeriod it is a single space.
            strSQL.AppendLine(IsDisplayPeriod ? @" TOCHAR(t2.fyear)||'.'||(case when len(T2.fperiod)=1 then '0'||TOCHAR(T2.fperiod) else TOCHAR(T2.fperiod) end) " : @"' ' ");
            strSQL.AppendLine(@"  as FYearPeriod ");
            // The inner join to T_BD_CUSTOMER drops rows whose FCUSTOMERID matches no customer.
            strSQL.AppendFormat(@"  {2} FROM {0} T0 
                                    INNER JOIN {1} CUS ON CUS.FCUSTID=T0.FCUSTOMERID ", tempTable, "T_BD_CUSTOMER", GetCostSum(true) + GetExpeSum() + noNullFieldFiles);

            // A row falls into a period when FDATE lies from the period start up to, but not
            // including, the day after the period end, so the whole last day is counted.
            if (this.IsDisplayPeriod)
            {
                strSQL.AppendLine("INNER JOIN (");
                strSQL.AppendLine(" \tSELECT c.FYEAR,c.FPERIOD,c.FPERIODSTARTDATE,(c.FPERIODENDDATE + 1) as FPERIODENDDATE");
                strSQL.AppendFormat(" \tFROM {0} a", "T_FA_ACCTPOLICY");
                strSQL.AppendFormat(" \tINNER JOIN {0} b ON a.FACCTCALENDARID=b.FID ", "T_BD_ACCOUNTCALENDAR");
                strSQL.AppendFormat(" \tINNER JOIN {0} c ON b.FID=c.FID", "T_BD_ACCOUNTPERIOD");
                strSQL.AppendFormat(" \twhere a.FACCTPOLICYID ={0} ", this.FilterCondition.AcntPolicyId);
                strSQL.AppendLine(" )t2 on T0.FDate>=t2.FPERIODSTARTDATE and T0.FDate<T2.FPERIODENDDATE");
            }

            // CustomerType is inserted verbatim, so a valid IN list is needed for this statement.
            strSQL.AppendFormat(" WHERE T0.FCUSTOMERTYPEID IN ({0}) ",
                                  this.FilterCondition.CustomerType);
            strSQL.AppendFormat(" GROUP BY T0.FSETTLEORGID,T0.FPRODUCTID,CUS.FMASTERID,T0.FCUSTOMERTYPEID,");
            if (IsDisplayPeriod)
            {
                strSQL.AppendLine(" t2.FYEAR,");
                strSQL.AppendLine(" t2.FPERIOD,");
            }
            strSQL.AppendFormat("  {1} T0.FBASEUNITID {0}", GroupByASSISTANTName() + noNullFieldFiles, strSelect1);
            sqlObj.Add(new SqlObject(strSQL.ToString(), paras));
        }

        /// <summary>
        /// indexby 
        /// </summary>
        /// <returns></returns>
        protected virtual string GroupByASSISTANTName()
        {
            // Hook for extra GROUP BY columns after FBASEUNITID. It adds none here.
            return string.Empty;
        }

        /// <summary>
        /// 成本sum
        /// </summary>
        /// <param name="usTemp"></param>
        /// <returns></returns>
        protected virtual string GetCostSum(bool usTemp)
        {
            // Hook for extra summed columns in the detail and total inserts. It adds none here.
            return string.Empty;
        }

        private string GetExpeSum()
        {
            // Produces ",SUM(k) as k" for each expense key, keeping the expense columns in the
            // detail and total rows.
            StringBuilder strSQL1 = new StringBuilder();
            if (ShowExpenseItem && this.ExpenseItemDic != null)
            {
                foreach (KeyValuePair<string, string> expense in ExpenseItemDic)
                {
                    strSQL1.AppendFormat(",SUM({0}) as {0} ", expense.Key);
                }
            }
            return strSQL1.ToString();
        }

        /// <summary>
        /// 插入合计行
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="sqlObj"></param>
        /// <param name="paras"></param>
        private void InsertSummation(string tempTable, List<SqlObject> sqlObj, List<SqlParam> paras)
        {
            // With no grouping key no total rows are inserted, and UpdateDigits also returns
            // early.
            string groupByKey = GetGroupByKey();
            if (string.IsNullOrWhiteSpace(groupByKey))
            {
                return;
            }
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendFormat("INSERT /*+append*/ INTO {0}", tempTable);
            strSQL.AppendFormat(" ( ");
            strSQL.AppendFormat(" {0},", groupByKey);
            // Product grouping also keeps a base unit on total rows, taking MAX over the group, so
            // quantity precision can resolve for them.
            if (this.FilterCondition.GroupBy == SaleProfitGroupBy.PRODUCTION)
            {
                strSQL.AppendFormat(" FBASEUNITID,");
            }
            strSQL.AppendFormat(" FSALEQTY,FSALEPRICE,FSALEAMOUNT,");
            strSQL.AppendFormat(" FCOSTQTY,FCOSTAMOUNT,FPRIODAMOUNT,");
            strSQL.AppendFormat(" FSALENETINCOME,FAMOUNTDIGITS,FPRICEDIGITS,FLINEDATATYPE");
            strSQL.AppendLine(CostItemFiles(false));
            strSQL.AppendLine(ExpeItemFiles());
            strSQL.AppendFormat(" ) ");
            strSQL.AppendFormat(" SELECT ");
            strSQL.AppendFormat(" {0},", groupByKey);
            if (this.FilterCondition.GroupBy == SaleProfitGroupBy.PRODUCTION)
            {
                strSQL.AppendFormat(" MAX(FBASEUNITID),");
            }
            // The total's sale price is amount over quantity: 300 over 4 gives 75. A zero quantity
            // gives 0.
            strSQL.AppendFormat(" SUM(FSALEQTY),CASE SUM(FSALEQTY) WHEN 0 THEN 0 ELSE ROUND(SUM(FSALEAMOUNT)/SUM(FSALEQTY),10) END,");
            strSQL.AppendFormat(" SUM(FSALEAMOUNT),SUM(FCOSTQTY),SUM(FCOSTAMOUNT),SUM(FPRIODAMOUNT),");
            strSQL.AppendFormat(" SUM(FSALENETINCOME),MAX(FAMOUNTDIGITS),MAX(FPRICEDIGITS),{0} AS FLINEDATATYPE ", (int)Enu_RowDataType.SUMMATION);
            strSQL.AppendLine(GetCostSum(false));
            strSQL.AppendLine(GetExpeSum());
            strSQL.AppendFormat(" FROM {0} ", tempTable);
            // Every DETAIL row is summed, including the period-expense rows that
            // UpdateExpAllocatedAmount inserts.
            strSQL.AppendFormat(" WHERE FLINEDATATYPE = {0} ", (int)Enu_RowDataType.DETAIL);
            strSQL.AppendFormat(" GROUP BY {0} ", groupByKey);
            sqlObj.Add(new SqlObject(strSQL.ToString(), paras));
        }

        /// <summary>
        /// 添加Temp表返回报表的查询分组数据
        /// 排序续存报表数据
        /// </summary>
        /// <returns></returns>
        protected virtual string GetGroupByKey()
        {
            // Maps the grouping choice to the temp-table column that InsertSummation groups by and
            // UpdateDigits joins on.
            string strGroupBy = string.Empty;
            switch (this.FilterCondition.GroupBy)
            {
                case SaleProfitGroupBy.PRODUCTION:
                    strGroupBy = "FPRODUCTID";
                    break;
                case SaleProfitGroupBy.CUSTOMER:
                    strGroupBy = "FCUSTOMERID";
                    break;
                case SaleProfitGroupBy.SALESMAN:
                    strGroupBy = "FSALERID";
                    break;
                case SaleProfitGroupBy.SALEDEPT:
                    strGroupBy = "FSALEDEPTID";
                    break;
                case SaleProfitGroupBy.CUSTOMERTYPE:
                    strGroupBy = "FCUSTOMERTYPEID";
                    break;
                case SaleProfitGroupBy.CUSTOMGROUP:
                    strGroupBy = "FCUSTOMERGROUPID";
                    break;
                default:
                    strGroupBy = string.Empty;
                    break;
            }
            // With periods shown, totals are kept per period. The leading space is harmless in
            // SQL, and UpdateDigits splits on the comma.
            if (!strGroupBy.IsNullOrEmptyOrWhiteSpace() && IsDisplayPeriod)
            {
                strGroupBy = string.Format(" FYearPeriod,{0}", strGroupBy);
            }
            return strGroupBy;
        }

        /// <summary>
        /// 添加Temp表返回报表查询的排序数据
        /// 排序续存报表数据
        /// </summary>
        /// <returns></returns>
        protected virtual string GetOrderBy()
        {
            // Orders rows by the grouping column, then by FLINEDATATYPE ascending, so each group's
            // rows stay together with its total. Without custom grouping, rows are ordered by
            // product.
            string strOrderBy = string.Empty;
            switch (this.FilterCondition.GroupBy)
            {
                case SaleProfitGroupBy.PRODUCTION:
                    strOrderBy = "FPRODUCTID,FLINEDATATYPE ASC";
                    break;
                case SaleProfitGroupBy.CUSTOMER:
                    strOrderBy = "FCUSTOMERID,FLINEDATATYPE ASC";
                    break;
                case SaleProfitGroupBy.SALESMAN:
                    strOrderBy = "FSALERID,FLINEDATATYPE ASC";
                    break;
                case SaleProfitGroupBy.SALEDEPT:
                    strOrderBy = "FSALEDEPTID,FLINEDATATYPE ASC";
                    break;
                case SaleProfitGroupBy.CUSTOMERTYPE:
                    strOrderBy = "FCUSTOMERTYPEID,FLINEDATATYPE ASC";
                    break;
                case SaleProfitGroupBy.CUSTOMGROUP:
                    strOrderBy = " FCUSTOMERGROUPID,FLINEDATATYPE ASC";
                    break;
                default:
                    strOrderBy = "FPRODUCTID,FLINEDATATYPE ASC";
                    break;
            }

            // With periods shown, FYearPeriod sorts first, so each period's groups appear
            // together.
            if (IsDisplayPeriod)
            {
                strOrderBy = string.Format(" FYearPeriod,{0}", strOrderBy);
            }
            return strOrderBy;
        }
        /// <summary>
        /// 更新客户类型，销售统计表中可能存在应收中客户为内部客户但客户管理中为外部客户
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="sqlObj"></param>
        /// <param name="paras"></param>
        private void UpdateCustomerType(string tempTable, List<SqlObject> sqlObj, List<SqlParam> paras)
        {
            StringBuilder strSQL = new StringBuilder();
            // Derives each row's customer type from the customer's corresponding organization
            // instead of the bill.
            strSQL.AppendFormat(" MERGE INTO {0} T0 USING ( ", tempTable);
            strSQL.AppendFormat(" SELECT DISTINCT CUS.FCUSTID,CUS.FCORRESPONDORGID,ORG.FACCTORGTYPE,CUS.FPRIMARYGROUP ");
            strSQL.AppendFormat(" FROM {0} CUS ", "T_BD_CUSTOMER");
            strSQL.AppendFormat(" LEFT JOIN {0} ORG ON ORG.FORGID=CUS.FCORRESPONDORGID ) T ", "T_ORG_ORGANIZATIONS");
            strSQL.AppendFormat(" ON (T0.FCUSTOMERID=T.FCUSTID)");
            strSQL.AppendFormat(" WHEN MATCHED THEN UPDATE SET ");
            // Only customer-group grouping needs FCUSTOMERGROUPID, so it is filled only then.
            if (this.FilterCondition.GroupBy == SaleProfitGroupBy.CUSTOMGROUP)
            {
                strSQL.AppendLine(" T0.FCUSTOMERGROUPID=T.FPRIMARYGROUP,");
            }
            // FACCTORGTYPE '1' gives InterCroP and '2' gives InterCroPNoCorp. Anything else,
            // including a customer with no corresponding organization, gives ExterCorp.
            strSQL.AppendFormat(" T0.FCUSTOMERTYPEID=CASE T.FACCTORGTYPE WHEN '1' THEN '{0}' WHEN '2' THEN '{1}' ELSE '{2}' END ", (int)Enu_SalType.InterCroP, (int)Enu_SalType.InterCroPNoCorp, (int)Enu_SalType.ExterCorp);
            sqlObj.Add(new SqlObject(strSQL.ToString(), paras));
        }
        /// <summary>
        /// 更新费用分摊金额
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="sqlObj"></param>
        /// <param name="paras"></param>
        private void UpdateExpAllocatedAmount(string tempTable, List<SqlObject> sqlObj, List<SqlParam> paras)
        {

            StringBuilder strSQL = new StringBuilder();
            List<SqlParam> listParam = new List<SqlParam>();//打储存需要参数的列表
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // DIM1 and DIM2 list the outstock and return entries present in the temp table
                // with their 'TSO' product dimension ids.
                strSQL.AppendFormat("/*dialect*/ WITH DIM1 AS ({0}),", this.InnerJoinSql(SelectFromSql("T_SAL_OUTSTOCK", "T_SAL_OUTSTOCKENTRY", "@StartDate", "@EndDate"), "TSO", "SAL_OUTSTOCK", tempTable));
                strSQL.AppendFormat(" DIM2 AS ({0}) ", this.InnerJoinSql(SelectFromSql("T_SAL_RETURNSTOCK", "T_SAL_RETURNSTOCKENTRY", "@StartDate", "@EndDate"), "TSO", "SAL_RETURNSTOCK", tempTable));
                strSQL.AppendFormat(" MERGE INTO {0} T0 USING ", tempTable);
                strSQL.AppendFormat(" ( SELECT T1.FBILLNO,T1.FBILLENTRYID,SUM(T1.FAMOUNT) AS FAMOUNT ");
                strSQL.AppendFormat(" FROM (");
                strSQL.AppendFormat(this.GetExpenseAllocatedSqlByOutRet(tempTable));
                strSQL.AppendFormat(" ) T1 ");
                strSQL.AppendFormat(" GROUP BY T1.FBILLNO,T1.FBILLENTRYID ) T ");
                strSQL.AppendFormat(" ON(T0.FSRCBILLNO=T.FBILLNO AND T0.FENTRYID=T.FBILLENTRYID ");
                strSQL.AppendFormat(" AND T0.FFORMTYPE IN('{0}','{1}')) ", "SAL_OUTSTOCK", "SAL_RETURNSTOCK");
                // Sets FPRIODAMOUNT on matched outstock and return rows to the expense summed per
                // bill number and entry id.
                strSQL.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FPRIODAMOUNT=T.FAMOUNT{0} ", CommonFunction.GetCharForMergeInto(this.Context)); //for sqlserver need insert row
                // Only this branch uses @StartDate and @EndDate, so only it passes the shared
                // parameter list.
                listParam = paras;
            }
            else
            {
                // This branch embeds the dates as to_date literals, formatted year-month-day,
                // instead of parameters.
                string strkStartTime =
                    string.Format("to_date('{0}','yyyy-mm-dd')", this.FilterCondition.StartDate.ToString("yyyy-MM-dd"));
                string strEndTime =
                    string.Format("to_date('{0}','yyyy-mm-dd')", this.FilterCondition.EndDate.ToString("yyyy-MM-dd"));
                strSQL.AppendFormat("/*dialect*/ MERGE INTO {0} T0 USING ( ", tempTable);
                strSQL.AppendFormat(" WITH DIM1 AS ({0}),", InnerJoinSql(SelectFromSql("T_SAL_OUTSTOCK", "T_SAL_OUTSTOCKENTRY", strkStartTime, strEndTime), "TSO", "SAL_OUTSTOCK", tempTable));
                strSQL.AppendFormat(" DIM2 AS ({0}) ", InnerJoinSql(SelectFromSql("T_SAL_RETURNSTOCK", "T_SAL_RETURNSTOCKENTRY", strkStartTime, strEndTime), "TSO", "SAL_RETURNSTOCK", tempTable));
                strSQL.AppendFormat(" SELECT T1.FBILLNO,T1.FBILLENTRYID,SUM(T1.FAMOUNT) AS FAMOUNT ");
                strSQL.AppendFormat(" FROM (");
                strSQL.AppendFormat(this.GetExpenseAllocatedSqlByOutRet(tempTable));
                strSQL.AppendFormat(" ) T1 ");
                strSQL.AppendFormat(" GROUP BY T1.FBILLNO,T1.FBILLENTRYID ) T ");
                strSQL.AppendFormat(" ON(T0.FSRCBILLNO=T.FBILLNO AND T0.FENTRYID=T.FBILLENTRYID ");
                strSQL.AppendFormat(" AND T0.FFORMTYPE IN('{0}','{1}')) ", "SAL_OUTSTOCK", "SAL_RETURNSTOCK");
                strSQL.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FPRIODAMOUNT=T.FAMOUNT{0} ", CommonFunction.GetCharForMergeInto(this.Context)); //for sqlserver need insert row
            }

            sqlObj.Add(new SqlObject(strSQL.ToString(), listParam));

            //根据时间段取整个月的（修复日期大于截止日期的数据）
            strSQL.Clear();
            // Adds product-level period-expense rows drawn from 'TP' dimensions. They are marked
            // DETAIL, have no customer, and carry the report's fixed amount and price digits.
            strSQL.AppendFormat("INSERT /*+append*/ INTO {0}", tempTable);
            strSQL.AppendFormat(" (FPRODUCTID,FPRIODAMOUNT,FSETTLEORGID,FLINEDATATYPE,FYEARPERIOD,FAMOUNTDIGITS,FPRICEDIGITS)");
            strSQL.AppendFormat(" SELECT T2.FPRODUCTID,T2.FPRIODAMOUNT,T2.FSETTLEORGID,T2.FLINEDATATYPE,");
            // FYEARPERIOD uses the same "Y.MM" format as GetSubTotalProductDate when periods are
            // shown.
            strSQL.AppendFormat(string.Format(" {0} AS FYEARPERIOD ", IsDisplayPeriod ? " TOCHAR(T2.FYEAR)||'.'||(case when len(T2.FPERIOD)=1 then '0'||TOCHAR(T2.FPERIOD) else TOCHAR(T2.FPERIOD) end) " : "' ' "));
            strSQL.AppendFormat(" ,{0},{1}", this.AmountDigits, this.PriceDigits);
            strSQL.AppendFormat(" FROM (SELECT T1.FPRODUCTID, SUM(T1.FAMOUNT) AS FPRIODAMOUNT,");
            strSQL.AppendFormat(" T1.FSETTLEORGID,{0} AS FLINEDATATYPE,T1.FYEAR,T1.FPERIOD ", (int)Enu_RowDataType.DETAIL);
            strSQL.AppendFormat(" FROM ( ");
            strSQL.AppendFormat(this.GetExpenseAllocatedSqlByTP(tempTable));
            strSQL.AppendFormat(" ) T1 GROUP BY T1.FSETTLEORGID,T1.FPRODUCTID,T1.FYEAR,T1.FPERIOD) T2 ");
            sqlObj.Add(new SqlObject(strSQL.ToString(), paras));

        }
        private string GetExpenseAllocatedSqlByOutRet(string tempTable) //查询库存业务凭证物料结果表
        {
            // Without split tables, both the live and _H tables of expense and cost allocation are
            // read, for outstock (DIM1) and returns (DIM2): eight selects joined by UNION ALL.
            if (!CostTableUtil.EnableSplitTable(this.Context))
            {
                StringBuilder builderNoSplit = new StringBuilder();
                builderNoSplit.AppendFormat(" SELECT /*+ LEADING(DIM1 REC) USE_HASH(DIM1 REC) */ DIM1.FBILLNO, DIM1.FBILLENTRYID,SUM(REC.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC");
                builderNoSplit.AppendLine(" FROM DIM1 ");
                builderNoSplit.AppendFormat(" INNER JOIN {0} REC ON DIM1.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", "T_CB_EXPALLORESULTREC");
                builderNoSplit.AppendFormat(" {0} ", this.BuildWhereSelect("DIM1"));
                builderNoSplit.AppendFormat(" UNION ALL ");
                builderNoSplit.AppendFormat(" SELECT /*+ LEADING(DIM1 REC) USE_HASH(DIM1 REC) */ DIM1.FBILLNO, DIM1.FBILLENTRYID,SUM(REC.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC_H");
                builderNoSplit.AppendLine(" FROM DIM1 ");
                builderNoSplit.AppendFormat(" INNER JOIN {0} REC ON DIM1.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", "T_CB_EXPALLORESULTREC_H");
                builderNoSplit.AppendFormat(" {0} ", this.BuildWhereSelect("DIM1"));
                builderNoSplit.AppendFormat(" UNION ALL", "T_CB_EXPALLORESULTREC");
                builderNoSplit.AppendFormat(" SELECT /*+ LEADING(DIM1 REC) USE_HASH(DIM1 REC) */ DIM1.FBILLNO, DIM1.FBILLENTRYID,SUM(RECE.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC");
                builderNoSplit.AppendLine(" FROM DIM1 ");
                builderNoSplit.AppendFormat(" INNER JOIN {0} REC ON DIM1.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", "T_CB_COSTALLORESULTREC");
                builderNoSplit.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", "T_CB_COSTALLORESULTRECEXP");
                builderNoSplit.AppendFormat(" {0} ", this.BuildWhereSelect("DIM1"));
                builderNoSplit.AppendFormat(" UNION ALL", "T_CB_EXPALLORESULTREC_H");
                builderNoSplit.AppendFormat(" SELECT /*+ LEADING(DIM1 REC) USE_HASH(DIM1 REC) */ DIM1.FBILLNO, DIM1.FBILLENTRYID,SUM(RECE.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC_H");
                builderNoSplit.AppendLine(" FROM DIM1 ");
                builderNoSplit.AppendFormat(" INNER JOIN {0} REC ON DIM1.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", "T_CB_COSTALLORESULTREC_H");
                builderNoSplit.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", "T_CB_COSTALLORESULTRECEXP_H");
                builderNoSplit.AppendFormat(" {0} ", this.BuildWhereSelect("DIM1"));
                builderNoSplit.AppendFormat(" UNION ALL ");
                builderNoSplit.AppendFormat(" SELECT /*+ LEADING(DIM2 REC) USE_HASH(DIM2 REC) */ DIM2.FBILLNO, DIM2.FBILLENTRYID,SUM(REC.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC");
                builderNoSplit.AppendLine(" FROM DIM2 ");
                builderNoSplit.AppendFormat(" INNER JOIN {0} REC ON DIM2.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", "T_CB_EXPALLORESULTREC");
                builderNoSplit.AppendFormat(" {0} ", this.BuildWhereSelect("DIM2"));
                builderNoSplit.AppendFormat(" UNION ALL ");
                builderNoSplit.AppendFormat(" SELECT /*+ LEADING(DIM2 REC) USE_HASH(DIM2 REC) */ DIM2.FBILLNO, DIM2.FBILLENTRYID,SUM(REC.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC_H");
                builderNoSplit.AppendLine(" FROM DIM2 ");
                builderNoSplit.AppendFormat(" INNER JOIN {0} REC ON DIM2.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", "T_CB_EXPALLORESULTREC_H");
                builderNoSplit.AppendFormat(" {0} ", this.BuildWhereSelect("DIM2"));
                builderNoSplit.AppendFormat(" UNION ALL", "T_CB_EXPALLORESULTREC");
                builderNoSplit.AppendFormat(" SELECT /*+ LEADING(DIM2 REC) USE_HASH(DIM2 REC) */ DIM2.FBILLNO, DIM2.FBILLENTRYID,SUM(RECE.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC");
                builderNoSplit.AppendLine(" FROM DIM2 ");
                builderNoSplit.AppendFormat(" INNER JOIN {0} REC ON DIM2.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", "T_CB_COSTALLORESULTREC");
                builderNoSplit.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", "T_CB_COSTALLORESULTRECEXP");
                builderNoSplit.AppendFormat(" {0} ", this.BuildWhereSelect("DIM2"));
                builderNoSplit.AppendFormat(" UNION ALL", "T_CB_EXPALLORESULTREC_H");
                builderNoSplit.AppendFormat(" SELECT /*+ LEADING(DIM2 REC) USE_HASH(DIM2 REC) */ DIM2.FBILLNO, DIM2.FBILLENTRYID,SUM(RECE.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC_H");
                builderNoSplit.AppendLine(" FROM DIM2 ");
                builderNoSplit.AppendFormat(" INNER JOIN {0} REC ON DIM2.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", "T_CB_COSTALLORESULTREC_H");
                builderNoSplit.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", "T_CB_COSTALLORESULTRECEXP_H");
                builderNoSplit.AppendFormat(" {0} ", this.BuildWhereSelect("DIM2"));
                return builderNoSplit.ToString();
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                // With split tables, the three registered names are resolved through
                // base.GetSplitTable and no _H tables are read: four selects.
                builder.AppendFormat(" SELECT /*+ LEADING(DIM1 REC) USE_HASH(DIM1 REC) */ DIM1.FBILLNO, DIM1.FBILLENTRYID,SUM(REC.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC");
                builder.AppendLine(" FROM DIM1 ");
                builder.AppendFormat(" INNER JOIN {0} REC ON DIM1.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", base.GetSplitTable("T_CB_EXPALLORESULTREC"));
                builder.AppendFormat(" {0} ", this.BuildWhereSelect("DIM1"));
                builder.AppendFormat(" UNION ALL", "T_CB_EXPALLORESULTREC");
                builder.AppendFormat(" SELECT /*+ LEADING(DIM1 REC) USE_HASH(DIM1 REC) */ DIM1.FBILLNO, DIM1.FBILLENTRYID,SUM(RECE.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC");
                builder.AppendLine(" FROM DIM1 ");
                builder.AppendFormat(" INNER JOIN {0} REC ON DIM1.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", base.GetSplitTable("T_CB_COSTALLORESULTREC"));
                builder.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", base.GetSplitTable("T_CB_COSTALLORESULTRECEXP"));
                builder.AppendFormat(" {0} ", this.BuildWhereSelect("DIM1"));
                builder.AppendFormat(" UNION ALL ");
                builder.AppendFormat(" SELECT /*+ LEADING(DIM2 REC) USE_HASH(DIM2 REC) */ DIM2.FBILLNO, DIM2.FBILLENTRYID,SUM(REC.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC");
                builder.AppendLine(" FROM DIM2 ");
                builder.AppendFormat(" INNER JOIN {0} REC ON DIM2.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", base.GetSplitTable("T_CB_EXPALLORESULTREC"));
                builder.AppendFormat(" {0} ", this.BuildWhereSelect("DIM2"));
                builder.AppendFormat(" UNION ALL", "T_CB_EXPALLORESULTREC");
                builder.AppendFormat(" SELECT /*+ LEADING(DIM2 REC) USE_HASH(DIM2 REC) */ DIM2.FBILLNO, DIM2.FBILLENTRYID,SUM(RECE.FAMOUNT) FAMOUNT", "T_CB_EXPALLORESULTREC");
                builder.AppendLine(" FROM DIM2 ");
                builder.AppendFormat(" INNER JOIN {0} REC ON DIM2.FPRODUCTDIMEID = REC.FPRODUCTDIMEID", base.GetSplitTable("T_CB_COSTALLORESULTREC"));
                builder.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", base.GetSplitTable("T_CB_COSTALLORESULTRECEXP"));
                builder.AppendFormat(" {0} ", this.BuildWhereSelect("DIM2"));
                return builder.ToString();
            }
        }


        /// <summary>
        /// Joins temp rows of one form type to the bill entries given in strSql by bill number and
        /// entry id, then to T_CB_PROORDERDIME of the given order type, yielding the product
        /// dimension id per entry.
        /// </summary>
        private string InnerJoinSql(string strSql, string orderType, string formType, string tempTable)
        {
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendFormat(" SELECT /*+  ORDERED USE_HASH(TEMP,BIZ DIM)*/");
            strSQL.AppendFormat(" BIZ.FBILLNO, BIZ.FBILLENTRYID, DIM.FPRODUCTDIMEID");
            strSQL.AppendFormat(" FROM {0} TEMP", tempTable);
            strSQL.AppendFormat(" INNER JOIN ({0}) BIZ ON (TEMP.FSRCBILLNO = BIZ.FBILLNO AND", strSql);
            strSQL.AppendFormat(" TEMP.FENTRYID = BIZ.FBILLENTRYID AND TEMP.FFORMTYPE = '{0}')", formType);
            strSQL.AppendFormat(" INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FBILLENTRYID = BIZ.FBILLENTRYID AND DIM.FPROORDERTYPE = '{0}'", orderType);
            return strSQL.ToString();
        }


        /// <summary>
        /// Restricts allocation rows to the report's dimension and period range, then groups per
        /// bill entry of the named CTE.
        /// </summary>
        private string BuildWhereSelect(string dimeName)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG ACCTG ON ACCTG.FID = REC.FOUTACCTGID");
            // Periods are compared as year*100+period, so year Y period 5 becomes Y*100+5, and
            // period 12 of Y sorts before period 1 of Y+1.
            strSql.AppendFormat(" WHERE  ACCTG.FYEAR*100+ACCTG.FPERIOD >= {0} AND  ACCTG.FYEAR*100+ACCTG.FPERIOD <= {1} AND ACCTG.FDIMENSIONID = {2}", (this.FilterCondition.Year * 100 + this.FilterCondition.Period), (this.FilterCondition.EndYear * 100 + this.FilterCondition.EndPeriod), this.FilterCondition.Dimeid);
            strSql.AppendFormat(" GROUP BY {0}.FBILLNO, {0}.FBILLENTRYID ", dimeName);
            return strSql.ToString();
        }


        /// <summary>
        /// Lists audited, uncancelled bill entries in the date range. startDate and endDate are SQL
        /// expressions, either parameter names or to_date literals, and the end is exclusive.
        /// </summary>
        private string SelectFromSql(string headTable, string entryTable, string startDate, string endDate)
        {
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine(" SELECT /*+ ORDERED USE_HASH(HEAD,ENTRY)*/HEAD.FBILLNO, ENTRY.FENTRYID AS FBILLENTRYID");
            strSQL.AppendFormat(" FROM {0} ENTRY", entryTable);
            strSQL.AppendFormat(" INNER JOIN {0} HEAD", headTable);
            strSQL.AppendLine(" ON HEAD.FID = ENTRY.FID");
            strSQL.AppendFormat(" WHERE HEAD.FDOCUMENTSTATUS = '{0}' AND HEAD.FCANCELSTATUS = '{1}'", DocumentStatus.C, ForbidStatus.A);
            strSQL.AppendFormat(" AND HEAD.FDATE >={0} AND HEAD.FDATE <{1} ", startDate, endDate);
            return strSQL.ToString();
        }

        private string GetExpenseAllocatedSqlByTP(string tempTable)//查询库存业务凭证表头结果表
        {
            // Shared tail: 'TP' dimensions for products already in the temp table, within the
            // period range and dimension, grouped by finance organization, product, year and
            // period.
            string strWhereSql = string.Format(@"INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FPRODUCTDIMEID=REC.FPRODUCTDIMEID AND DIM.FPROORDERTYPE='TP'
                                                      INNER JOIN T_HS_OUTACCTG ACCTG ON ACCTG.FID=REC.FOUTACCTGID
                                                      INNER JOIN T_HS_CALDIMENSIONS CAL ON CAL.FDIMENSIONID=ACCTG.FDIMENSIONID  
                                                      INNER JOIN (SELECT DISTINCT FPRODUCTID FROM {0}) T3 ON T3.FPRODUCTID=DIM.FPRODUCTID
                                                      WHERE  ACCTG.FYEAR*100+ACCTG.FPERIOD>={1} AND  ACCTG.FYEAR*100+ACCTG.FPERIOD<={2} AND CAL.FDIMENSIONID={3}
                                                      GROUP BY CAL.FFINORGID,DIM.FPRODUCTID,ACCTG.FYEAR,ACCTG.FPERIOD ",
                tempTable, (this.FilterCondition.Year * 100 + this.FilterCondition.Period),
                (this.FilterCondition.EndYear * 100 + this.FilterCondition.EndPeriod), FilterCondition.Dimeid);
            // With split tables, only the two resolved tables are read. Without them, both the
            // live and _H tables are read.
            if (CostTableUtil.EnableSplitTable(this.Context))
            {
                StringBuilder builder = new StringBuilder();
                //更新销售成本选择费用分摊导致的费用偏差 根据销售成本表的发出单生成的数据从直接分摊表取数
                builder.AppendFormat(" SELECT /*+ LEADING(REC DIM ACCTG CAL) USE_HASH(REC DIM) */ ACCTG.FYEAR,ACCTG.FPERIOD, CAL.FFINORGID AS FSETTLEORGID,DIM.FPRODUCTID,SUM(REC.FAMOUNT) AS FAMOUNT ", "T_CB_EXPALLORESULTREC");
                builder.AppendFormat(" FROM {0} REC ", base.GetSplitTable("T_CB_EXPALLORESULTREC"));
                builder.AppendFormat(strWhereSql);
                builder.AppendFormat(" UNION ALL");
                builder.AppendFormat(" SELECT /*+ LEADING(REC DIM ACCTG CAL) USE_HASH(REC DIM) */ ACCTG.FYEAR,ACCTG.FPERIOD, CAL.FFINORGID AS FSETTLEORGID,DIM.FPRODUCTID,SUM(RECE.FAMOUNT) AS FAMOUNT ", "T_CB_EXPALLORESULTREC");
                builder.AppendFormat(" FROM {0} REC ", base.GetSplitTable("T_CB_COSTALLORESULTREC"));
                builder.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID ", base.GetSplitTable("T_CB_COSTALLORESULTRECEXP"));
                builder.AppendFormat(strWhereSql);
                return builder.ToString();
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                //更新销售成本选择费用分摊导致的费用偏差 根据销售成本表的发出单生成的数据从直接分摊表取数
                builder.AppendFormat(" SELECT /*+ LEADING(REC DIM ACCTG CAL) USE_HASH(REC DIM) */ ACCTG.FYEAR,ACCTG.FPERIOD,CAL.FFINORGID AS FSETTLEORGID,DIM.FPRODUCTID,SUM(REC.FAMOUNT) AS FAMOUNT ", "T_CB_EXPALLORESULTREC");
                builder.AppendFormat(" FROM {0} REC ", "T_CB_EXPALLORESULTREC");
                builder.AppendFormat(strWhereSql);
                builder.AppendFormat(" UNION ALL ");
                builder.AppendFormat(" SELECT /*+ LEADING(REC DIM ACCTG CAL) USE_HASH(REC DIM) */ ACCTG.FYEAR,ACCTG.FPERIOD,CAL.FFINORGID AS FSETTLEORGID,DIM.FPRODUCTID,SUM(REC.FAMOUNT) AS FAMOUNT ", "T_CB_EXPALLORESULTREC_H");
                builder.AppendFormat(" FROM {0} REC ", "T_CB_EXPALLORESULTREC_H");
                builder.AppendFormat(strWhereSql);
                builder.AppendFormat(" UNION ALL");
                builder.AppendFormat(" SELECT /*+ LEADING(REC DIM ACCTG CAL) USE_HASH(REC DIM) */ ACCTG.FYEAR,ACCTG.FPERIOD,CAL.FFINORGID AS FSETTLEORGID,DIM.FPRODUCTID,SUM(RECE.FAMOUNT) AS FAMOUNT ", "T_CB_COSTALLORESULTREC");
                builder.AppendFormat(" FROM {0} REC ", "T_CB_COSTALLORESULTREC");
                builder.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID ", "T_CB_COSTALLORESULTRECEXP");
                builder.AppendFormat(strWhereSql);
                builder.AppendFormat(" UNION ALL");
                builder.AppendFormat(" SELECT /*+ LEADING(REC DIM ACCTG CAL RECE) USE_HASH(REC DIM RECE) */ ACCTG.FYEAR,ACCTG.FPERIOD,CAL.FFINORGID AS FSETTLEORGID,DIM.FPRODUCTID,SUM(RECE.FAMOUNT) AS FAMOUNT ", "T_CB_COSTALLORESULTREC_H");
                builder.AppendFormat(" FROM {0} REC ", "T_CB_COSTALLORESULTREC_H");
                builder.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID ", "T_CB_COSTALLORESULTRECEXP_H");
                builder.AppendFormat(strWhereSql);
                return builder.ToString();
            }

        }
        /// <summary>
        /// 按汇率折算非默认会计政策下的销售金额
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="sqlObj"></param>
        /// <param name="paras"></param>
        private void UpdateAmountByDefCur(string tempTable, List<SqlObject> sqlObj, List<SqlParam> paras)
        {
            //默认组织本位币没有汇率;
            if (!this.FilterCondition.isDefaultPoy)
            {
                //更新销售成本的汇率
                StringBuilder strSQL = new StringBuilder();
                // Collects each distinct rate type, target currency and date among rows whose
                // currencies differ. GetExchangeBatch turns them into a rate source.
                strSQL.AppendFormat("select distinct FRATETYPEID as FRateType,FTARGETCURRENCYID as FCyForID,FDATE ");
                strSQL.AppendFormat(" from {0} where FSRCCURRENCYID<>FTARGETCURRENCYID", tempTable);
                DynamicObjectCollection dbResult = DBUtils.ExecuteDynamicObject(base.Context, strSQL.ToString());
                // Runs only when rows needing conversion exist; otherwise nothing is queued.
                if (dbResult != null && dbResult.Count > 0)
                {
                    string sqlString = CommonFunction.GetExchangeBatch(Context, dbResult); //汇率
                    strSQL.Clear();
                    strSQL.AppendFormat(" MERGE INTO {0} T0 USING ", tempTable);
                    strSQL.AppendFormat(" {0} T", sqlString);
                    // Matches on source currency and bill date and stores the rate in FTAXRATE,
                    // which here serves as the exchange rate.
                    strSQL.AppendFormat(" ON( T.FCALCYFORID = T0.FSRCCURRENCYID and T.FRateDate = T0.FDATE )");
                    strSQL.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FTAXRATE=T.FCALRATE ");
                    sqlObj.Add(new SqlObject(strSQL.ToString(), paras));
                    strSQL.Clear();
                    // Only receivable rows are converted: amount 100 at rate 6.5 with 2 amount
                    // digits becomes 650.00.
                    strSQL.AppendFormat(" UPDATE {0} SET FSALEAMOUNT=ROUND(FSALEAMOUNT*FTAXRATE, FAMOUNTDIGITS)", tempTable);
                    strSQL.AppendFormat(" WHERE  FSRCCURRENCYID<>FTARGETCURRENCYID AND FFORMTYPE= '{0}' ", "AR_receivable");
                    sqlObj.Add(new SqlObject(strSQL.ToString(), paras));
                }
            }
        }
        /// <summary>
        /// 倒数插入到报表中；
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="rptTableName"></param>
        private void TransferDataInToRptTable(string tempTable, string rptTableName)
        {
            StringBuilder strSQL = new StringBuilder();
            // Adds localized names beside the ids and derives every price and rate from amounts
            // and quantities, after the temp table's aggregation.
            strSQL.AppendLine(" SELECT TEMP.FYearPeriod, ORGL.FNAME AS FSETTLEORGNAME,ORGL1.FNAME as FSALEORGNAME,   ORGLGROUP1.FNAME as FSALESGROUPNAME ,   MAT.FMATERIALID AS FPRODUCTID,MAT.FNUMBER AS FPRODUCTNUMBER,MATL.FNAME AS FPRODUCTNAME,MATL.FSPECIFICATION AS FPRODUCTMODEL,MATG.FNAME AS FMATERIALGROUP,UNITL.FNAME AS FBASEUNITNAME,isnull(TEMP.FAuxPropName,N' ') as FAuxPropName,TEMP.FAUXPROPID,TEMP.FLOTNUMBER,");
            strSQL.AppendLine(" TEMP.FCUSTOMERID,CUST.FNUMBER AS FCUSTOMERNUMBER,CUSTL.FNAME AS FCUSTOMERNAME,ASSCOU.FDATAVALUE AS FCUSTOMERCOUNTORY,ASSPRO.FDATAVALUE AS FCUSTOMERAREA,GRPL.FNAME AS FCUSTOMERGROUP,");
            // Maps customer type ids to the localized labels. Unmatched ids give an empty name.
            strSQL.AppendFormat(" CASE TEMP.FCUSTOMERTYPEID WHEN {0} THEN N'{1}' WHEN {2} THEN N'{3}' WHEN {4} THEN N'{5}' ELSE N'' END AS FCUSTOMERTYPENAME, TEMP.FCUSTOMERGROUPID,TEMP.FCUSTOMERTYPEID,enumL.FCAPTION as FMATERIALBASENAME,", (int)Enu_SalType.InterCroPNoCorp, InneriLLegalCustomer, (int)Enu_SalType.InterCroP, InnerLegalCustomer, (int)Enu_SalType.ExterCorp, this.OutCustomer);
            strSQL.AppendLine(" DEPL.FNAME AS FSALEDEPTNAME,SALERL.FNAME AS FSALERNAME,TEMP.FSALERID,TEMP.FSALEDEPTID,");
            // FQTYDIGITS comes from the base unit. Rows without a unit get it later from
            // UpdateDigits.
            strSQL.AppendFormat(" UNIT.FPRECISION AS FQTYDIGITS,{0} AS FPRICEDIGITS,TEMP.FAMOUNTDIGITS AS FAMOUNTDIGITS,", PriceDigits >= 0 ? PriceDigits.ToString() : "TEMP.FPRICEDIGITS");
            strSQL.AppendLine("TEMP.FSALEQTY AS FSALEQTY,");
            // Sales 1000 over quantity 8 gives price 125. A zero quantity gives 0.
            strSQL.AppendFormat(" (CASE WHEN TEMP.FSALEQTY=0 THEN 0 ELSE ROUND(TEMP.FSALEAMOUNT/TEMP.FSALEQTY,{0}) END) AS FSALEPRICE,", PriceDigits >= 0 ? PriceDigits.ToString() : "TEMP.FPRICEDIGITS");
            strSQL.AppendLine(" ROUND(TEMP.FSALEAMOUNT,TEMP.FAMOUNTDIGITS) AS FSALEAMOUNT,");
            strSQL.AppendLine(" TEMP.FCOSTQTY AS FCOSTQTY,");
            strSQL.AppendFormat(" (CASE WHEN TEMP.FCOSTQTY=0 THEN 0 ELSE ROUND(TEMP.FCOSTAMOUNT/TEMP.FCOSTQTY,{0}) END) AS FCOSTPRICE,", PriceDigits >= 0 ? PriceDigits.ToString() : "TEMP.FPRICEDIGITS");
            strSQL.AppendLine(" ROUND(TEMP.FCOSTAMOUNT,TEMP.FAMOUNTDIGITS) AS FCOSTAMOUNT,");
            strSQL.AppendLine(" ROUND((TEMP.FSALEAMOUNT-TEMP.FCOSTAMOUNT),TEMP.FAMOUNTDIGITS) AS FSALESPROFIT,");
            // Gross profit is sales minus cost: sales 1000 and cost 600 give 400 and rate 40.
            strSQL.AppendLine(" (CASE WHEN TEMP.FSALEAMOUNT=0 THEN 0 ELSE ROUND((TEMP.FSALEAMOUNT-TEMP.FCOSTAMOUNT)/(TEMP.FSALEAMOUNT)*100,TEMP.FAMOUNTDIGITS) END) AS FPROFITRATE,");
            strSQL.AppendLine(" ROUND(TEMP.FPRIODAMOUNT,TEMP.FAMOUNTDIGITS) AS FPRIODAMOUNT,");
            // With period expense 100, total cost is 700, net income 300 and net rate 30.
            strSQL.AppendLine(" ROUND((TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT),TEMP.FAMOUNTDIGITS) AS FTOTALCOSTAMOUNT,");
            strSQL.AppendFormat(" (CASE WHEN TEMP.FCOSTQTY=0 THEN 0 ELSE ROUND((TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT)/TEMP.FCOSTQTY,{0})   END) AS FTOTALCOSTPRICE,", PriceDigits >= 0 ? PriceDigits.ToString() : "TEMP.FPRICEDIGITS");
            strSQL.AppendLine(" ROUND((TEMP.FSALEAMOUNT-TEMP.FPRIODAMOUNT-TEMP.FCOSTAMOUNT),TEMP.FAMOUNTDIGITS) AS FSALENETINCOME,");
            strSQL.AppendLine("(CASE WHEN TEMP.FSALEAMOUNT=0 THEN 0 ELSE ROUND((TEMP.FSALEAMOUNT-(TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT))/\r\n                                (TEMP.FSALEAMOUNT)*100,TEMP.FAMOUNTDIGITS) END) AS FNETINCOMERATE,TEMP.FLINEDATATYPE, ");
            // The base KSQL_SEQ format receives GetOrderBy, followed by the hook and expense
            // columns. UpdateDigits later matches report rows by FIDENTITYID.
            strSQL.AppendFormat("{0} {1} ", string.Format(KSQL_SEQ, GetOrderBy()), CostItemFiles(true) + ExpeItemFiles());
            strSQL.AppendFormat(" INTO {0} ", rptTableName);
            strSQL.AppendFormat(" FROM {0} TEMP ", tempTable);
            strSQL.AppendFormat(" LEFT JOIN {0} ORGL ON ORGL.FORGID=TEMP.FSETTLEORGID AND ORGL.FLOCALEID={1} ", "T_ORG_ORGANIZATIONS_L", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN {0} MAT ON TEMP.FPRODUCTID=MAT.FMATERIALID   ", "t_bd_Material");//物料 
            strSQL.AppendFormat(" left join {0} mat_T  on MAT.FMATERIALID =mat_T.FMATERIALID  ", "T_BD_MATERIALBASE");//物料性质mat_t.FERPCLSID
            // The material property caption comes from the enum definition identified by
            // BD_MATERIALPROPERTY, in the user's locale.
            strSQL.AppendFormat(" left join {0} enum on enum.FID = '{1}' and enum.FValue  = mat_T.FERPCLSID  ", "T_META_FORMENUMITEM", BD_MATERIALPROPERTY);
            strSQL.AppendFormat(" left join {0} enumL on enum.FENUMID = enumL.FENUMID  and  enumL.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", this.Context.UserLocale.LCID);
            strSQL.AppendFormat(" LEFT JOIN {0} MATG ON MATG.FID = MAT.FMATERIALGROUP AND MATG.FLOCALEID = {1} ", "T_BD_MATERIALGROUP_L", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN {0} MATL ON MATL.FMATERIALID=MAT.FMATERIALID AND MATL.FLOCALEID={1} ", "t_bd_Material_l", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN {0} CUST ON TEMP.FCUSTOMERID=CUST.FCUSTID ", "T_BD_CUSTOMER");
            strSQL.AppendFormat(" LEFT JOIN T_BD_CUSTOMER_L CUSTL ON CUSTL.FCUSTID=CUST.FCUSTID AND CUSTL.FLOCALEID={0} ", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L ASSCOU ON ASSCOU.FENTRYID=CUST.FCOUNTRY AND ASSCOU.FLOCALEID={0} ", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L ASSPRO ON ASSPRO.FENTRYID=CUST.FPROVINCIAL AND ASSPRO.FLOCALEID={0} ", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L ASSCUST ON ASSCUST.FENTRYID=CUST.FCUSTTYPEID AND ASSCUST.FLOCALEID={0} ", this.LCID);
            // With customer-group grouping, the group name follows the row's FCUSTOMERGROUPID.
            // Otherwise it follows the customer's primary group.
            if (this.FilterCondition.GroupBy == SaleProfitGroupBy.CUSTOMGROUP)
            {
                strSQL.AppendFormat(" LEFT JOIN T_BD_CUSTOMERGROUP_L GRPL ON GRPL.FID=TEMP.FCUSTOMERGROUPID AND GRPL.FLOCALEID={0} ", this.LCID);
            }
            else
            {
                strSQL.AppendFormat(" LEFT JOIN T_BD_CUSTOMERGROUP_L GRPL ON GRPL.FID=CUST.FPRIMARYGROUP AND GRPL.FLOCALEID={0} ", this.LCID);
            }
            strSQL.AppendFormat(" LEFT JOIN {0} DEPL ON DEPL.FDEPTID=TEMP.FSALEDEPTID AND DEPL.FLOCALEID={1} ", "T_BD_DEPARTMENT_L", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN V_BD_SALESMAN_L SALERL ON SALERL.FID=TEMP.FSALERID AND SALERL.FLOCALEID={0} ", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN {0} UNIT ON TEMP.FBASEUNITID=UNIT.FUNITID ", "T_BD_UNIT");
            strSQL.AppendFormat(" LEFT JOIN {0} UNITL ON UNITL.FUNITID=TEMP.FBASEUNITID AND UNITL.FLOCALEID={1} ", "T_BD_UNIT_L", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN {0} ORGL1 ON ORGL1.FORGID=TEMP.FSALEORGID AND ORGL1.FLOCALEID={1} ", "T_ORG_ORGANIZATIONS_L", this.LCID);
            strSQL.AppendFormat(" LEFT JOIN {0} ORGLGROUP1 ON ORGLGROUP1.FENTRYID=TEMP.FSALESGROUPID AND ORGLGROUP1.FLOCALEID={1} ", "T_BD_OPERATORGROUPENTRY_L", this.LCID);
            // Only detail and total rows reach the report, or only totals when CHXTotal is set.
            // Raw rows stay in the temp table.
            if (this.FilterCondition.CHXTotal)
            {
                strSQL.AppendFormat(" WHERE TEMP.FLINEDATATYPE ={0}", (int)Enu_RowDataType.SUMMATION);
            }
            else
            {
                strSQL.AppendFormat(" WHERE TEMP.FLINEDATATYPE IN({0},{1})", (int)Enu_RowDataType.DETAIL, (int)Enu_RowDataType.SUMMATION);
            }
            FINDBUtils.ExecuteWithTime(this.Context, strSQL.ToString());
            FlexParameters para = new FlexParameters("1", 1);//去物料，辅助属性
            // Fills FAuxPropName in the report table from FAuxPropId, after the rows exist.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, para, rptTableName, "FAuxPropId", "FAuxPropName");
        }

        /// <summary>
        /// 精度
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="tableName"></param>
        private void UpdateDigits(string tempTable, string tableName)
        {
            string groupByKey = GetGroupByKey();
            if (string.IsNullOrWhiteSpace(groupByKey))
            {
                return;
            }
            // Splits the key on commas, so " FYearPeriod,FCUSTOMERID" gives two join columns.
            string[] groupByKeyEntity = groupByKey.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (ListUtils.IsEmpty(groupByKeyEntity))
            {
                return;
            }
            // Joins report rows to temp-table groups on every key column, for example
            // TMB.FCUSTOMERID=B.FCUSTOMERID.
            string strJoinSql = string.Join(" AND ", groupByKeyEntity.Select(o => string.Format("TMB.{0}=B.{0}", o)));
            string strFiles = string.Join(",", groupByKeyEntity.Select(o => string.Format(" T1.{0}", o)));
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendFormat(" MERGE INTO {0} T0 USING ( ", tableName);
           // Takes the largest unit precision per group: units with 2 and 4 digits under one
           // customer give 4. Only report rows with a null fqtydigits are updated.
           strSQL.AppendFormat("select  TMB.FIDENTITYID, B.fqtydigits from  (SELECT MAX(UNIT.FPRECISION) as fqtydigits,{0} ", groupByKey);
            strSQL.AppendFormat(" FROM {0} T1 ", tempTable);
            strSQL.AppendFormat(" LEFT JOIN {0} UNIT ON T1.FBASEUNITID=UNIT.FUNITID ", "T_BD_UNIT");
            strSQL.AppendFormat(" group by {0})B inner join {1}  TMB   ", strFiles, tableName);
            strSQL.AppendFormat(" ON {0} AND TMB.fqtydigits IS NULL  ", strJoinSql);
            strSQL.AppendFormat(" ) TEMP ");
            strSQL.AppendFormat(" ON (TEMP.FIDENTITYID=T0.FIDENTITYID)");
            strSQL.AppendFormat(" WHEN MATCHED THEN UPDATE SET ");
            strSQL.Append(" T0.fqtydigits=TEMP.fqtydigits ");
            DBUtils.Execute(this.Context, strSQL.ToString());
        }

        /// <summary>
        /// Hook for extra cost columns in the insert lists. It returns nothing here.
        /// </summary>
        protected virtual string CostItemFiles(bool addASSISTANTName)
        {
            return string.Empty;
        }

        private string ExpeItemFiles()
        {
            // Produces ",k" for each expense key when expense items are shown, so the insert and
            // select lists include the expense columns.
            StringBuilder strSQL = new StringBuilder();
            if (ShowExpenseItem && this.ExpenseItemDic != null)
            {
                foreach (KeyValuePair<string, string> expense in ExpenseItemDic)
                {
                    strSQL.AppendFormat(",{0}", expense.Key);
                }
            }
            return strSQL.ToString();
        }
        /// <summary>
        /// 跟新进销存结表
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="sqlObject"></param>
        /// <param name="paras"></param>
        protected virtual void updateTempTableCostAndProData(string tempTable, List<SqlObject> sqlObject, List<SqlParam> paras)
        {
            // Hook for extra cost and production updates. It queues nothing here.
            return;
        }

        private void updateTempTableExpense(string tempTable, List<SqlObject> sqlObject, List<SqlParam> paras, string listExpTempTable)
        {
            StringBuilder strSQL = new StringBuilder();
            // Runs only when there is at least one expense item, so the SET list is never empty.
            if (ExpenseItemDic != null && ExpenseItemDic.Count() > 0)
            {
                strSQL.AppendFormat("MERGE  INTO {0} TEM", tempTable);
                strSQL.AppendFormat(" USING  {0}  Exp ", listExpTempTable);
                strSQL.AppendLine(" ON (Exp.FFORMTYPE=TEM.FFORMTYPE AND Exp.FSRCBILLNO=TEM.FSRCBILLNO  AND Exp.FENTRYID=TEM.FENTRYID )");
                strSQL.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
                foreach (KeyValuePair<string, string> expense in ExpenseItemDic)//更新费用项目
                {
                    strSQL.AppendFormat("TEM.{0}=Exp.{0},", expense.Key);
                }
                string  str =strSQL.ToString();
                // Removes the trailing comma left by the last SET pair.
                str = str.Substring(0, str.Length - 1); //剔除，
                sqlObject.Add(new SqlObject(str, paras));
            }
        }

        protected override string CreateGroupSummaryData(IRptParams filter, string tablename)
        {
            //生成格式化辅助属性后的temp table，将过滤条件的辅助属性以及其他组合方式改变至合计行。
            //此种方式不影响合计行的组合方式。并为合计行设置指定辅助属性的格式化方式
            string groupsummary = base.CreateGroupSummaryData(filter, tablename);

            //格式化辅助属性
            List<string> groupSummaryBy = filter.FilterParameter.GroupbyString.Split(new char[] { ',' }).ToList();
            // Loads every summary row once, so names can be looked up without a query per row.
            DataTable tempDt = DBUtils.ExecuteDataSet(this.Context, " select * from " + groupsummary).Tables[0];
            foreach (string groupby in groupSummaryBy)
            {
                // For each grouping column, copies the related name columns onto summary rows that
                // lack them.
                switch (groupby)
                {
                    case "FPRODUCTID":
                        UpdateSummaryData(groupsummary, tempDt, "FPRODUCTID", "FPRODUCTNAME");
                        UpdateSummaryData(groupsummary, tempDt, "FPRODUCTID", "FMATERIALGROUP");
                        UpdateSummaryData(groupsummary, tempDt, "FPRODUCTID", "FPRODUCTMODEL");
                        UpdateSummaryData(groupsummary, tempDt, "FPRODUCTID", "FMATERIALBASENAME");
                        break;
                    case "FCUSTOMERID":
                        UpdateSummaryData(groupsummary, tempDt, "FCUSTOMERID", "FCUSTOMERNAME");
                        UpdateSummaryData(groupsummary, tempDt, "FCUSTOMERID", "FCUSTOMERCOUNTORY");
                        UpdateSummaryData(groupsummary, tempDt, "FCUSTOMERID", "FCUSTOMERAREA");
                        UpdateSummaryData(groupsummary, tempDt, "FCUSTOMERID", "FCUSTOMERGROUP");
                        UpdateSummaryData(groupsummary, tempDt, "FCUSTOMERID", "FCUSTOMERTYPENAME");
                        break;
                    case "FSALEDEPTID":
                        UpdateSummaryData(groupsummary, tempDt, "FSALEDEPTID", "FSALEDEPTNAME");
                        break;
                    case "FSALERID":
                        UpdateSummaryData(groupsummary, tempDt, "FSALERID", "FSALERNAME");
                        break;
                }
            }
            return groupsummary;
        }

        private void UpdateSummaryData(string dbname, DataTable dt, string id, string name)
        {
            Dictionary<int, string> dict = new Dictionary<int, string>();
            // Takes rows where the name column is set, and keeps one name per id through
            // AddWithoutExists.
            DataRow[] rows = dt.Select(string.Format(" {0} is not null  ", name));
            foreach (DataRow row in rows)
            {
                if (!row[name].IsNullOrEmptyOrWhiteSpace() && !row[id].IsNullOrEmptyOrWhiteSpace())
                {
                    // Ids must parse as integers, which holds for the id columns listed in
                    // CreateGroupSummaryData.
                    dict.AddWithoutExists(int.Parse(row[id].ToString()), row[name].ToString());
                }
            }

            foreach (KeyValuePair<int, string> deleteRow in dict)
            {
                List<SqlParam> listPatam = new List<SqlParam>();
                listPatam.Add(new SqlParam("@value", KDDbType.String, deleteRow.Value));
                listPatam.Add(new SqlParam("@key", KDDbType.Int32, deleteRow.Key));
                // Writes the name only where it is still null, with the value and key passed as
                // parameters.
                DBUtils.Execute(this.Context, string.Format("update {0} set {1}=@value where {2}=@key and {1} is null  ", dbname, name, id), listPatam);
            }
        }
    }
}
