/*
 * Builds a sales-order profit report, tracing each order line from the order through out-stock,
 * return and receivable entries to its revenue, product cost and allocated expenses.
 * BuilderReportSqlAndTempTable reads the filter into FilterCondition, then fills a session temp
 * table in stages: order-entry range, business-flow link table, one row per order entry and
 * expense item, expense subtotal rows, revenue and cost updates, currency conversion and group sum
 * rows. TurnDataInToRptTable then copies that table into the report table, computing prices and
 * rates and, in horizontal mode, turning each expense item into its own column. FilterCondition
 * and ExpItemNumberNameIds are shared state: the header, summary and decimal-control methods read
 * them. Their columns therefore match the data only after the build step has set both.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 描述：销售毛利分析报表
    /// </summary>
    [Description("销售订单利润分析报表实现")]
    public class SalesProfitRpt : AbstractCBReportService
    {
        #region 属性
        /// <summary>
        /// Localized label that vertical mode writes into FEXPNAME on subtotal rows.
        /// GetSummaryColumnInfo compares fexpname to this same text in its SumFilter, so both
        /// places must produce the same string or vertical totals find no rows.
        /// </summary>
        private string SubTotalDescription
        {
            get
            {
                return ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// Localized label written into FSALEORDERNO on group sum rows by TurnSrcDataInToRptTable,
        /// in place of the order number those rows do not have.
        /// </summary>
        private string SumDescription
        {
            get
            {
                return ResManager.LoadKDString("合计", "003215000009731", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// 收入统计范围的开始期间日期
        /// </summary>
        public string AmountStartDate { get; set; }

        /// <summary>
        /// 收入统计范围的结束期间日期
        /// </summary>
        public string AmountEndDate { get; set; }

        // 价格精度
        private int PriceDigits { get; set; }

        // 费用项目集合
        private List<NumberNameId> ExpItemNumberNameIds = new List<NumberNameId>();

        #endregion

        #region 变量

        /// <summary>
        /// Name pattern for the per-expense-item columns, e.g. item Id 12 gives F12EXPITEMNAME. The
        /// header, summary fields, decimal control, column list, SELECT placeholders and UPDATE
        /// statements all build names from this constant, so every one of them keeps matching the
        /// same column.
        /// </summary>
        private const string FHEXPITEMNAME = "F{0}EXPITEMNAME";

        /// <summary>
        /// Set from the FGETCBFROMAR filter flag. When true, UpdateSalesReceiveAndCost adds the
        /// receivable-based cost statement after the stock-based one, so for order entries it
        /// matches, cost from receivables replaces the out-stock and return cost.
        /// </summary>
        private bool GetCBFromAR;

        /// <summary>
        /// Set from the FISARAPINFO filter flag. When false, every receivable query in the revenue
        /// and cost statements adds FSETACCOUNTTYPE &lt;&gt; '2', leaving receivables of that
        /// settlement type out of revenue and cost.
        /// </summary>
        private bool IsARAPInfo;

        /// <summary>
        /// Holds the parsed filter for the current run. It is replaced at the start of each build
        /// and read by almost every method, including the header and summary methods.
        /// </summary>
        private SalesProfitCondition FilterCondition = new SalesProfitCondition();

        /// <summary>
        /// 动态列过滤语句
        /// </summary>
        protected string FilterString = string.Empty;

        #endregion

        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        public SalesProfitRpt()
        {
            FilterCondition = new SalesProfitCondition();
        }
        #endregion

        #region 实现方法

        #region SummaryField
        /// <summary>
        /// 获取合计项
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // SumFilter limits which rows feed the grand total. In horizontal mode only
            // OriginalData rows count: group sum rows are left out, and UpdateOriAndSumRowEmpty
            // has already turned subtotal rows into OriginalData. In vertical mode only rows
            // labelled with the subtotal text count, which is one row per order entry, so per-item
            // detail rows and sum rows do not double the totals.
            if (FilterCondition.ShowType == SaleProfitShowType.HorizontalShow)
            {
                filter.SumFilter = string.Format(" FLINEDATATYPE ={0}", (int)LineDataType.OriginalData);
            }
            else if (FilterCondition.ShowType == SaleProfitShowType.VerticalShow)
            {
                filter.SumFilter = string.Format(" fexpname ='{0}'", this.SubTotalDescription);
            }
            // Plain quantity and amount columns are totalled by SUM over the rows SumFilter
            // admits.
            List<SummaryField> fields = new List<SummaryField>();
            fields.Add(new SummaryField("FSALEORDERQTY", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FSALEORDERAMOUNT", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FOUTSALEQTY", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FOUTSALEAMOUNT", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FRETSALEQTY", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FRETSALEAMOUNT", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FSALEQTY", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FSALEAMOUNT", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FCOSTAMOUNT", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FSALESPROFIT", BOSEnums.Enu_SummaryType.SUM));
            fields.Add(new SummaryField("FTOTALCOSTAMOUNT", BOSEnums.Enu_SummaryType.SUM));            
            fields.Add(new SummaryField("FSALENETINCOME", BOSEnums.Enu_SummaryType.SUM));
            
            // The expense columns added here must match those GetReportHeaders creates for the
            // same ShowType, or the summary names columns the grid does not have.
            if (FilterCondition.ShowType == SaleProfitShowType.HorizontalShow)
            {
                fields.Add(new SummaryField("FEXPSUBAMOUNT", BOSEnums.Enu_SummaryType.SUM));
                if (FilterCondition.ShowPeriodExpDetail)
                {
                    // One summed column per expense item; the list comes from
                    // GetExpItemNumberNameIds and is filled only in horizontal mode.
                    foreach (NumberNameId expItem in ExpItemNumberNameIds)
                    {
                        fields.Add(new SummaryField(string.Format(FHEXPITEMNAME, expItem.Id), BOSEnums.Enu_SummaryType.SUM));
                    }
                }
            }
            else if (FilterCondition.ShowType == SaleProfitShowType.VerticalShow)
            {
                fields.Add(new SummaryField("FPRIODAMOUNT", BOSEnums.Enu_SummaryType.SUM));
            }
            // The two rates use Customize because summing row percentages would be wrong.
            // GetSummaryColumsSQL computes them from summed amounts instead: rows of 100 with
            // profit 20 and 300 with profit 30 give 50/400*100 = 12.5, not 20+10.
            fields.Add(new SummaryField("FPROFITRATE", BOSEnums.Enu_SummaryType.Customize));
            fields.Add(new SummaryField("FNETINCOMERATE", BOSEnums.Enu_SummaryType.Customize));
            return fields;
        }

        /// <summary>
        /// 获取合计项Sql的合并格式化语句
        /// </summary>
        /// <param name="summaryFields"></param>
        /// <returns></returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder sbCols = new StringBuilder();
            // Both ratio columns divide by Sum(FSALEAMOUNT) and return 0 when that sum is zero,
            // which avoids a division by zero on groups with no revenue.
            sbCols.Append(" ,case Sum(FSALEAMOUNT)     when 0 then 0 else Round(Sum(FSALESPROFIT)    /Sum(FSALEAMOUNT)*100,2)     end as FPROFITRATE ");
            sbCols.Append(" ,case Sum(FSALEAMOUNT)     when 0 then 0 else Round(Sum(FSALENETINCOME)    /Sum(FSALEAMOUNT)*100,2)     end as FNETINCOMERATE ");

            // The custom rate expressions start with a comma, so they are appended after the base
            // column list rather than before it.
            return base.GetSummaryColumsSQL(summaryFields) + sbCols.ToString();
        }

        #endregion

        #region BuilderReportSqlAndTempTable
        /// <summary>
        /// 构建SQL
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base build runs first. PriceDigits is read next from the FPRICEDIGITS parameter;
            // GetBillData uses it instead of the currency's price digits when it is zero or more.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            PriceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            // A fresh condition is built for every run so values from an earlier run on the same
            // instance cannot leak into this one.
            FilterCondition = new SalesProfitCondition();
            this.ConvertCustomFilterToCondition(filter, FilterCondition);
            // The session temp tables used below are created inside this scope, so they live only
            // while the scope is open.
            using (var sessionScope = new SessionScope())
            {
                // CreateBillTempTable is called without a name, so it returns only the
                // parenthesised column list that CreateSessionTemplateTable expects.
                string tempOrderInformationTable = DBUtils.CreateSessionTemplateTable(this.Context, "TM_CB_SALESPROFITRPT", CreateBillTempTable());

                // With an invalid filter the temp table stays empty. TurnDataInToRptTable still
                // runs afterwards, so the report table is created with its expected columns and
                // simply has no rows.
                if (FilterCondition.IsValid())
                {
                    InsertDataToTempTable(tempOrderInformationTable);
                    FlexParameters param = new FlexParameters("1", 1);
                    // Fills FAIDPROPERTYFIELD_FNAME from FAUXPROPID on the finished temp table.
                    // GetBillData's filtered branch does not copy that column over, so this step
                    // is needed in both branches.
                    CommonFunction.GetAuxPropShowValueUseCache(this.Context, param, tempOrderInformationTable, "FAUXPROPID", "FAIDPROPERTYFIELD_FNAME");
                }

                TurnDataInToRptTable(tempOrderInformationTable, tableName);
            }
            
            Logger.Info(LogSubSystem.CB.ToString(), string.Format("SalesProfitRpt-rptTable:{0}", tableName));
        }
        #endregion

        #region GetReportHeaders

        /// <summary>
        /// 获取报表头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            //根据当前界面或工作流传入的条件获取报表头明细信息列表
            ReportHeader header = new ReportHeader();

            #region 组织信息字段
            

            
            // Fixed descriptive columns come first. Each AddChild with a key makes one grid column
            // bound to the report-table column of the same name.
            header.AddChild(
                "FSETTLEORGNAME",
                new LocaleValue(
                    ResManager.LoadKDString("结算组织", "003215000010907", SubSystemType.FIN),
                    LCID));
            #endregion

            #region 订单信息
            // FDATE is declared as a date column, unlike the text columns around it, so the grid
            // formats it as a date.
            header.AddChild(
                "FDATE",
                new LocaleValue(
                    ResManager.LoadKDString("单据日期", "003215000009783", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Date,
                true);
            header.AddChild(
                "FSALEORDERNO",
                new LocaleValue(
                    ResManager.LoadKDString("销售订单号", "003215000009709", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FSALEORDERSEQ",
                new LocaleValue(
                    ResManager.LoadKDString("销售订单行号", "003215000009710", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FSALEDEPTNAME",
                new LocaleValue(
                    ResManager.LoadKDString("销售部门", "003215000010908", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FSALERNAME",
                new LocaleValue(
                    ResManager.LoadKDString("销售员", "003215000010909", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FCUSTOMERNAME", 
                new LocaleValue(
                    ResManager.LoadKDString("客户", "003215000010910", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FCUSTOMERCOUNTORY",
                new LocaleValue(
                    ResManager.LoadKDString("客户国家", "003215000010911", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FCUSTOMERAREA",
                new LocaleValue(
                    ResManager.LoadKDString("客户地区", "003215000010912", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FCUSTOMERGROUP",
                new LocaleValue(
                    ResManager.LoadKDString("客户分组", "003215000010913", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FCUSTOMERTYPE",
                new LocaleValue(
                    ResManager.LoadKDString("客户分类", "003215000010914", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FPRODUCTNUMBER",
                new LocaleValue(
                    ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FPRODUCTNAME",
                new LocaleValue(
                    ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FPRODUCTMODEL",
                new LocaleValue(
                    ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FBASEUNITNAME",
                new LocaleValue(
                    ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FBOMNUMBERFIELD_FNUMBER",
                new LocaleValue(
                    ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FBATCHFIELD_FNAME",
                new LocaleValue(
                    ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FMTONO",
                new LocaleValue(
                    ResManager.LoadKDString("计划跟踪号", "003215000010899", SubSystemType.FIN),
                    LCID));
            header.AddChild(
                "FAIDPROPERTYFIELD_FNAME",
                new LocaleValue(
                    ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FIN),
                    LCID));
            #endregion

            #region 订单
            // AddChild without a key creates a caption-only group header; the keyed AddChild calls
            // on it become that group's sub-columns.
            ListHeader orderHeader = header.AddChild();
            orderHeader.Caption =
                new LocaleValue(
                ResManager.LoadKDString("订单", "003215000010915", SubSystemType.FIN),
                    LCID);
            orderHeader.AddChild(
                "FSALEORDERQTY",
                new LocaleValue(
                    ResManager.LoadKDString("订单数量", "003215000010900", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            orderHeader.AddChild(
                "FSALEORDERPRICE",
                new LocaleValue(
                    ResManager.LoadKDString("订单价格", "003215000010916", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            orderHeader.AddChild(
                "FSALEORDERAMOUNT",
                new LocaleValue(
                    ResManager.LoadKDString("订单金额", "003215000010917", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            #endregion
            #region 出库
            ListHeader outHeader = header.AddChild();
            outHeader.Caption =
                new LocaleValue(
                ResManager.LoadKDString("出库", "003215000010918", SubSystemType.FIN),
                    LCID);
            outHeader.AddChild(
                "FOUTSALEQTY",
                new LocaleValue(
                    ResManager.LoadKDString("出库数量", "003215000010919", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            outHeader.AddChild(
                "FOUTSALEPRICE",
                new LocaleValue(
                    ResManager.LoadKDString("出库价格", "003215000010920", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            outHeader.AddChild(
                "FOUTSALEAMOUNT",
                new LocaleValue(
                    ResManager.LoadKDString("出库金额", "003215000010921", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            #endregion
            #region 退货
            ListHeader returnHeader = header.AddChild();
            returnHeader.Caption =
                new LocaleValue(
                ResManager.LoadKDString("退货", "003215000010922", SubSystemType.FIN),
                    LCID);
            returnHeader.AddChild(
                "FRETSALEQTY",
                new LocaleValue(
                    ResManager.LoadKDString("退货数量", "003215000010923", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            returnHeader.AddChild(
                "FRETSALEPRICE",
                new LocaleValue(
                    ResManager.LoadKDString("退货价格", "003215000010924", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            returnHeader.AddChild(
                "FRETSALEAMOUNT",
                new LocaleValue(
                    ResManager.LoadKDString("退货金额", "003215000010925", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            #endregion
            #region 收入
            ListHeader importHeader = header.AddChild();
            importHeader.Caption =
                new LocaleValue(
                ResManager.LoadKDString("收入", "003215000010926", SubSystemType.FIN),
                    LCID);
            importHeader.AddChild(
                "FSALEQTY",
                new LocaleValue(
                    ResManager.LoadKDString("销售数量", "003215000010927", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            importHeader.AddChild(
                "FSALEPRICE",
                new LocaleValue(
                    ResManager.LoadKDString("销售价格", "003215000010928", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            importHeader.AddChild(
                "FSALEAMOUNT",
                new LocaleValue(
                    ResManager.LoadKDString("销售金额", "003215000010929", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            #endregion
            #region 成本
            ListHeader costHeader = header.AddChild();
            costHeader.Caption =
                new LocaleValue(
                ResManager.LoadKDString("成本", "003215000010930", SubSystemType.FIN),
                    LCID);
            costHeader.AddChild(
                "FCOSTAMOUNT",
                new LocaleValue(
                    ResManager.LoadKDString("产品成本", "003215000010931", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            costHeader.AddChild(
                "FCOSTPRICE",
                new LocaleValue(
                    ResManager.LoadKDString("成本单价", "003215000010932", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            #endregion
            #region 毛利
            ListHeader profitHeader = header.AddChild();
            profitHeader.Caption =
                new LocaleValue(
                ResManager.LoadKDString("毛利", "003215000010933", SubSystemType.FIN),
                    LCID);
            profitHeader.AddChild(
                "FSALESPROFIT",
                new LocaleValue(
                    ResManager.LoadKDString("销售毛利", "003215000010934", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            // The profit rate is a percentage already rounded to 2 places in SQL, so it has no
            // entry in GenerateDecimalControlField.
            profitHeader.AddChild(
                "FPROFITRATE",
                new LocaleValue(
                    ResManager.LoadKDString("毛利率%",  "003215000010935", SubSystemType.FIN),
                    LCID),
                SqlStorageType.Sqlserver_Decimal,
                true);
            #endregion
            #region 费用
            ListHeader costExpense = header.AddChild();
            costExpense.Caption =
                new LocaleValue(
                ResManager.LoadKDString("费用", "003215000010936", SubSystemType.FIN),
                    LCID);
            // The expense group depends on ShowType. Horizontal mode shows a subtotal, a unit
            // price and optional per-item columns; vertical mode shows the item name, a unit price
            // and that row's expense amount.
            if (FilterCondition.ShowType == SaleProfitShowType.HorizontalShow)
            {
                costExpense.AddChild(
                   "FEXPSUBAMOUNT",
                   new LocaleValue(
                    ResManager.LoadKDString("费用小计", "003215000010937", SubSystemType.FIN),
                        LCID),
                    SqlStorageType.Sqlserver_Decimal,
                    true);
                costExpense.AddChild(
                    "FEXPPRICE",
                    new LocaleValue(
                    ResManager.LoadKDString("费用单价", "003215000010938", SubSystemType.FIN),
                        LCID),
                    SqlStorageType.Sqlserver_Decimal,
                    true);
                // Per-item columns are added only when period expense detail is on; each takes its
                // caption from the expense item's name.
                if (FilterCondition.ShowPeriodExpDetail)
                {
                    foreach (NumberNameId expItem in ExpItemNumberNameIds)
                    {
                        costExpense.AddChild(
                            string.Format(FHEXPITEMNAME, expItem.Id),
                            new LocaleValue(expItem.Name,LCID),
                            SqlStorageType.Sqlserver_Decimal,
                            true);
                    }
                }
            }
            else
            {
                // In vertical mode each expense item is its own row, so a single name column and a
                // single amount column (FPRIODAMOUNT) hold the item data.
                costExpense.AddChild(
                    "FEXPNAME",
                    new LocaleValue(
                        ResManager.LoadKDString("费用项目", "003215000010939", SubSystemType.FIN),
                        LCID));
                costExpense.AddChild(
                       "FEXPPRICE",
                       new LocaleValue(
                        ResManager.LoadKDString("费用单价", "003215000010938", SubSystemType.FIN),
                            LCID),
                        SqlStorageType.Sqlserver_Decimal,
                        true);
                costExpense.AddChild(
                    "FPRIODAMOUNT",
                    new LocaleValue(
                        ResManager.LoadKDString("期间费用", "003215000010940", SubSystemType.FIN),
                        LCID),
                    SqlStorageType.Sqlserver_Decimal,
                    true);
            }
            #endregion

            {// 所有列到此结束

                #region 总成本
                ListHeader totalCostHeader = header.AddChild();
                totalCostHeader.Caption =
                    new LocaleValue(
                    ResManager.LoadKDString("总成本", "003215000010941", SubSystemType.FIN),
                        LCID);
                totalCostHeader.AddChild(
                    "FTOTALCOSTAMOUNT",
                    new LocaleValue(
                        ResManager.LoadKDString("总成本", "003215000010941", SubSystemType.FIN),
                        LCID),
                    SqlStorageType.Sqlserver_Decimal,
                    true);
                totalCostHeader.AddChild(
                    "FTOTALCOSTPRICE",
                    new LocaleValue(
                        ResManager.LoadKDString("总成本单价", "003215000010942", SubSystemType.FIN),
                        LCID),
                    SqlStorageType.Sqlserver_Decimal,
                    true);
                #endregion

                #region 净利
                ListHeader netincome = header.AddChild();
                netincome.Caption =
                    new LocaleValue(
                    ResManager.LoadKDString("净利", "003215000010943", SubSystemType.FIN),
                        LCID);
                netincome.AddChild(
                    "FSALENETINCOME",
                    new LocaleValue(
                        ResManager.LoadKDString("销售净利", "003215000010944", SubSystemType.FIN),
                        LCID),
                    SqlStorageType.Sqlserver_Decimal,
                    true);
                netincome.AddChild(
                    "FNETINCOMERATE",
                    new LocaleValue(
                        ResManager.LoadKDString("净利率%", "003215000010945", SubSystemType.FIN),
                        LCID),
                    SqlStorageType.Sqlserver_Decimal,
                    true);
                #endregion

                // Decimal control is set here so that its list of per-item columns is built from
                // the same ShowType and ExpItemNumberNameIds as the header.
                GenerateDecimalControlField();
            }

            // Adds the dynamic expense-item columns to the filter's visible column list after the
            // header is built.
            SetColumnIndex(filter);
            return header;
        }

        /// <summary>
        /// Maps each numeric column to a per-row digits column that the report table carries:
        /// FQTYDIGITS comes from the unit's precision, and FPRICEDIGITS and FAMOUNTDIGITS come from
        /// the temp table. Each value is then shown with its own row's precision.
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            //由大到小控制精度
            List<DecimalControlField> decimalFields = new List<DecimalControlField>();
            #region 数量字段
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALEORDERQTY", DecimalControlFieldName = "FQTYDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FOUTSALEQTY", DecimalControlFieldName = "FQTYDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FRETSALEQTY", DecimalControlFieldName = "FQTYDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALEQTY", DecimalControlFieldName = "FQTYDIGITS" });
            #endregion

            #region 价格字段
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALEORDERPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FOUTSALEPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FRETSALEPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALEPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FCOSTPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FTOTALCOSTPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FEXPPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            #endregion

            #region 金额字段
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALEORDERAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FOUTSALEAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FRETSALEAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALEAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FCOSTAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FTOTALCOSTAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALESPROFIT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            #endregion
            // Per-item amount columns get amount precision in horizontal mode whether or not
            // detail is shown. In vertical mode only the single FPRIODAMOUNT column needs it.
            if (FilterCondition.ShowType == SaleProfitShowType.HorizontalShow)
            {
                decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FEXPSUBAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
                foreach (NumberNameId expItem in ExpItemNumberNameIds)
                {
                    decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = string.Format(FHEXPITEMNAME, expItem.Id), DecimalControlFieldName = "FAMOUNTDIGITS" });
                }
            }
            else
            {
                decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRIODAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            }
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALENETINCOME", DecimalControlFieldName = "FAMOUNTDIGITS" });
            this.ReportProperty.DecimalControlFieldList = decimalFields;
        }

        /// <summary>
        /// 设置需要从业务分析库查询的明细表
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Lists the expense- and cost-allocation result tables that GetExpenseAllocatedSql
            // later resolves through GetSplitTable to the actual tables to query.
            List<Tuple<string, bool?>> resultList = new List<Tuple<string, bool?>>();
            resultList.Add(Tuple.Create<string, bool?>("T_CB_EXPALLORESULTSEND", null));
            resultList.Add(Tuple.Create<string, bool?>("T_CB_EXPALLORESULTREC", null));
            resultList.Add(Tuple.Create<string, bool?>("T_CB_COSTALLORESULTSEND", null));
            resultList.Add(Tuple.Create<string, bool?>("T_CB_COSTALLORESULTREC", null));
            resultList.Add(Tuple.Create<string, bool?>("T_CB_COSTALLORESULTRECEXP", null));

            return resultList;
        }

        /// <summary>
        /// 获取报表抬头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            //构造单据名称
            ReportTitles title = new ReportTitles();

            // With an invalid filter no titles are added, so the filter objects and dates read
            // below are never touched.
            if (!FilterCondition.IsValid())
            {
                return title;
            }
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // Titles show the Name of the selected accounting system, organization and policy,
            // taken from the reference objects in the custom filter.
            title.AddTitle("FACCTGSYSTEMNAME", customFilter.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());
            title.AddTitle("FACCTGORGNAME", customFilter.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());
            title.AddTitle("FACCTPOLICYNAME", customFilter.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());
            // The date range uses the short date format of the current culture and reads
            // StartDateTime.Value and EndDateTime.Value, relying on IsValid having passed above.
            title.AddTitle("FDATERANGE", string.Format(ResManager.LoadKDString("{0} 至 {1}", "003215000010898", SubSystemType.FIN), FilterCondition.StartDateTime.Value.ToShortDateString(), FilterCondition.EndDateTime.Value.ToShortDateString()));

            return title;
        }

        #endregion

        #region ConvertCustomFilterToCondition
        /// <summary>
        /// 将自定义条件转换为查询条件
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="condition"></param>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            // The as-cast gives null for any other condition type, and the method then returns
            // early. FilterString is cleared before that check, so even an early return leaves no
            // predicate from an earlier run behind.
            SalesProfitCondition targetCondition = condition as SalesProfitCondition;
            this.FilterString = string.Empty;
            //报表过滤条件数据
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null || targetCondition == null)
            {
                return;
            }

            #region 取自定义过滤条件
            // The keys below are field keys of the report's filter form; *_Id keys return the
            // stored id of a reference field.
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            //核算体系
            targetCondition.AcntSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id");
            //核算组织
            targetCondition.AcntOrgId = customFilter.GetValue<long>("ACCTGORGID_Id");
            //会计政策
            targetCondition.AcntPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id");
            //币别
            targetCondition.CurrencyId = customFilter.GetValue<long>("CurrencyID_Id");
            //订单时间段见
            targetCondition.StartDateTime = customFilter.GetValue<DateTime>("STARTDATE");
            // These two dates bound which sales orders are selected (SO.FDATE in
            // GetSalesOrderRangeTable) and where revenue counting starts (GetAmountDate).
            targetCondition.EndDateTime = customFilter.GetValue<DateTime>("ENDDATE");

            //期间 
            targetCondition.StartYear = customFilter.GetValue<int>("Year");
            targetCondition.StartPeriod = customFilter.GetValue<int>("Period");

            // 期间有空时默认为会计政策的期初
            if (targetCondition.StartYear * targetCondition.StartPeriod == 0)
            {
                JSONObject startYearPeriodInfo = CommonFunction.GetYearPeriodInfoByPolicy(Context, targetCondition.AcntPolicyId, targetCondition.StartDateTime);
                if (startYearPeriodInfo != null)
                {
                    targetCondition.StartYear = Convert.ToInt32(startYearPeriodInfo.Get("FYear"));
                    targetCondition.StartPeriod = Convert.ToInt32(startYearPeriodInfo.Get("FPeriod"));
                }
            }

            // The end period has no fallback. GetAmountDate and GetPeriodFilter use these values
            // as they are read here.
            targetCondition.EndYear = customFilter.GetValue<int>("ENDYEAR");
            targetCondition.EndPeriod = customFilter.GetValue<int>("ENDPERIOD");

            targetCondition.StartMaterial = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTMATERIALID"));
            targetCondition.EndMaterial = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDMATERIALID"));

            // The bill number is taken only when the reference id is positive. Otherwise
            // StartBillNo stays unset and GetSalesOrderRangeTable adds no lower bound on order
            // numbers.
            if (customFilter.GetValue<long>("FSTARTORDERID_Id") > 0)
            {
                targetCondition.StartBillNo = ((customFilter["FSTARTORDERID"] as DynamicObject)["Number"]).ToString();
            }

            if (customFilter.GetValue<long>("FENDORDERID_Id") > 0)
            {
                targetCondition.EndBillNo = ((customFilter["FENDORDERID"] as DynamicObject)["Number"]).ToString();
            }
            
            targetCondition.StartCustomer = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTCUSTOMER"));
            targetCondition.EndCustomer = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDCUSTOMER"));

            targetCondition.StartSalesDept = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTSALEDEPT"));
            targetCondition.EndSalesDept = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDSALEDEPT"));

            targetCondition.StartSaler = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTSALER"));
            targetCondition.EndSaler = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDSALER"));

            // The stored integer is cast straight to the display-mode enum. Every later branch
            // tests only for HorizontalShow or VerticalShow.
            targetCondition.ShowType = (SaleProfitShowType)(customFilter.GetValue<int>("SHOWTYPE"));
            targetCondition.ShowPeriodExpDetail = customFilter.GetValue<Boolean>("ISSHOWDETAIL");
            targetCondition.OnTime = customFilter.GetValue<Boolean>("ISONTIMEGET");

            // Defaults to -1 when the key is absent. A value that GetGroupByKey does not map
            // yields an empty key, so no group sum rows or sum-row expense updates are produced.
            int groupBy = customFilter.GetValue<int>("GROUPBY", -1);
            targetCondition.GroupBy = (SaleProfitGroupBy)groupBy;

            // Both flags default to false when the filter lacks them, which means stock-based cost
            // only and the settlement-type exclusion applied.
            this.GetCBFromAR = customFilter.GetValue<Boolean>("FGETCBFROMAR", false);
            this.IsARAPInfo = customFilter.GetValue<Boolean>("FISARAPINFO", false);
            #endregion

            #region 赋值
            this.FilterCondition = targetCondition;
            // FilterString is a raw SQL predicate from the filter. GetBillData applies it in a
            // WHERE clause over a view that also exposes name columns, so it can test display
            // names as well as ids.
            this.FilterString = filter.FilterParameter.FilterString;
            #endregion
        }
        #endregion

        #endregion

        /// <summary>
        /// Runs only in horizontal mode with expense detail on, the one case where per-item columns
        /// exist.
        /// </summary>
        private void SetColumnIndex(IRptParams filter)
        {
            if (FilterCondition.ShowType != SaleProfitShowType.HorizontalShow || !FilterCondition.ShowPeriodExpDetail)
            {
                return;
            }
            // ColumnInfo is the list of columns the grid will display. Each missing item column is
            // created by cloning the FEXPNAME column, which must therefore be in this list, and
            // then setting its caption, field name and key.
            List<ColumnField> columns = filter.FilterParameter.ColumnInfo;

            ColumnField expNameColumn = columns.Where(o => o.FieldName == "FEXPNAME").FirstOrDefault();
            ColumnField expItemColumn = null;
            foreach (NumberNameId item in ExpItemNumberNameIds)
            {
                // The existence check stops repeated calls from adding the same item column twice.
                if (!columns.Any(o => o.FieldName == string.Format(FHEXPITEMNAME, item.Id)))
                {
                    expItemColumn = expNameColumn.Clone() as ColumnField;
                    expItemColumn.Caption = new LocaleValue(item.Name, LCID);
                    expItemColumn.FieldName = string.Format(FHEXPITEMNAME, item.Id);
                    expItemColumn.Key = string.Format(FHEXPITEMNAME, item.Id);
                    columns.Add(expItemColumn);
                }
            }
        }

        /// <summary>
        /// 将整理好的数据写入报表数据临时表。
        /// 使用销售订单利润明细临时表，生成List/Chart报表临时表TM_TABLENAME。
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="rptTableName"></param>
        private void TurnDataInToRptTable(string tempTable, string rptTableName)
        {
            #region 构建报表数据集 不重复创建字段，不重复查询数据
            #region 费用项目行 抛砖引玉
            // The item list must be loaded before TurnSrcDataInToRptTable, because that SELECT
            // emits one placeholder column per item. In vertical mode the list is not reloaded
            // here.
            if (FilterCondition.ShowType == SaleProfitShowType.HorizontalShow)
            {
                GetExpItemNumberNameIds(tempTable);
            }
            // SELECT INTO creates the report table. The row-type fix and the per-item updates
            // below both need that table to exist, so they run after it.
            TurnSrcDataInToRptTable(tempTable, rptTableName);
            #endregion
            // Row types are adjusted before the horizontal updates so each later step works on the
            // final OriginalData, subtotal and sum classification.
            UpdateOriAndSumRowEmpty(rptTableName);
            #region 所有费用项目行横表   与已处理过订单信息的报表进一步处理，否则耗时很大。
            UpdateRptTableByHorizontal(tempTable, rptTableName);
            #endregion
            #endregion
        }

        /// <summary>
        /// 将处理好的数据放入报表表，调整其格式
        /// </summary>
        private void TurnSrcDataInToRptTable(string tempTable, string rptTableName)
        {
            // Builds one SELECT ... INTO that derives every display column from the temp table.
            // Prices and rates are computed from each row's amounts here rather than stored
            // earlier.
            StringBuilder sbql = new StringBuilder();
            sbql.AppendFormat("SELECT ORGL.FNAME AS FSETTLEORGNAME,TEMP.FDATE,");
            // Sum rows get the total label in place of an order number, and a blank line number on
            // the next line.
            sbql.AppendFormat("CASE TEMP.FLINEDATATYPE WHEN {0} THEN N'{1}' ELSE TEMP.FSALEORDERNO END AS FSALEORDERNO, ",(int)LineDataType.SumLine,this.SumDescription);
            sbql.AppendFormat("CASE TEMP.FLINEDATATYPE WHEN {0} THEN N' ' ELSE TEMP.FSALEORDERSEQ END AS FSALEORDERSEQ, ",(int)LineDataType.SumLine);
            sbql.AppendLine(" CUSTL.FNAME AS FCUSTOMERNAME,ASSCOU.FDATAVALUE AS FCUSTOMERCOUNTORY ,");
            sbql.AppendLine("ASSPRO.FDATAVALUE AS FCUSTOMERAREA,GRPL.FNAME AS FCUSTOMERGROUP,");
            sbql.AppendLine("ASSCUST.FDATAVALUE AS FCUSTOMERTYPE,DEPL.FNAME AS FSALEDEPTNAME,");
            sbql.AppendLine("SALERL.FNAME AS FSALERNAME,MAT.FNUMBER AS FPRODUCTNUMBER,");
            sbql.AppendLine("MATL.FNAME AS FPRODUCTNAME,MATL.FSPECIFICATION  AS FPRODUCTMODEL,");
            sbql.AppendLine("UNITL.FNAME AS FBASEUNITNAME,BOM.FNumber AS FBOMNUMBERFIELD_FNUMBER,LOT.FNumber AS FBATCHFIELD_FNAME,TEMP.FMTONO,TEMP.FAIDPROPERTYFIELD_FNAME,TEMP.FSALEORDERQTY,TEMP.FSALEORDERAMOUNT,TEMP.FSALEORDERPRICE,");

            sbql.AppendLine("TEMP.FOUTSALEQTY,TEMP.FOUTSALEAMOUNT,");
            sbql.AppendLine("TEMP.FRETSALEQTY,TEMP.FRETSALEAMOUNT,");
            sbql.AppendLine("TEMP.FSALEQTY,TEMP.FSALEAMOUNT AS FSALEAMOUNT,");

            // Each price is its amount divided by its quantity, rounded to the row's price digits,
            // and 0 when the quantity is 0. For example, out amount 1000 over quantity 8 with 2
            // digits gives 125.00.
            sbql.AppendLine("(CASE WHEN TEMP.FOUTSALEQTY=0 THEN 0 ELSE ROUND(TEMP.FOUTSALEAMOUNT/TEMP.FOUTSALEQTY,TEMP.FPRICEDIGITS) END) AS FOUTSALEPRICE,");
            sbql.AppendLine("(CASE WHEN TEMP.FRETSALEQTY=0 THEN 0 ELSE ROUND(TEMP.FRETSALEAMOUNT/TEMP.FRETSALEQTY,TEMP.FPRICEDIGITS) END) AS FRETSALEPRICE,");
            sbql.AppendLine("(CASE WHEN FSALEQTY=0 THEN 0 ELSE ROUND(FSALEAMOUNT/FSALEQTY,TEMP.FPRICEDIGITS) END) AS FSALEPRICE,");


            sbql.AppendLine("TEMP.FCOSTAMOUNT,");

            // Cost price uses the net shipped quantity, out minus returned. Quantity 10 out, 2
            // returned and cost 400 gives 400/8 = 50. The price is 0 when the net quantity is 0.
            sbql.AppendLine("(CASE WHEN (TEMP.FOUTSALEQTY-TEMP.FRETSALEQTY)=0 THEN 0 ELSE ROUND(TEMP.FCOSTAMOUNT/(TEMP.FOUTSALEQTY-TEMP.FRETSALEQTY),TEMP.FPRICEDIGITS) END) AS FCOSTPRICE,");
            // Returned amounts are stored as positive values, so gross profit is out amount minus
            // return amount minus net cost. For example, 1000 - 200 - 500 = 300.
            sbql.AppendLine("(TEMP.FOUTSALEAMOUNT-TEMP.FRETSALEAMOUNT-TEMP.FCOSTAMOUNT) AS FSALESPROFIT,");
            sbql.AppendLine("CASE WHEN (TEMP.FOUTSALEAMOUNT=TEMP.FRETSALEAMOUNT) THEN 0 ");
            // The profit rate is profit over net revenue times 100, rounded to 2 places:
            // 300/800*100 = 37.5. It is 0 when out and return amounts are equal, which avoids a
            // zero divisor.
            sbql.AppendLine("ELSE ROUND((TEMP.FOUTSALEAMOUNT-TEMP.FRETSALEAMOUNT-TEMP.FCOSTAMOUNT)/(TEMP.FOUTSALEAMOUNT-TEMP.FRETSALEAMOUNT)*100,2) END AS FPROFITRATE,");

            if (FilterCondition.ShowType == SaleProfitShowType.HorizontalShow)
            {
                // In horizontal mode only item-0 rows reach the report. Their FPRIODAMOUNT is 0
                // for lines without expenses, the items' total on subtotal rows and the group
                // total on sum rows, so it becomes the expense subtotal.
                sbql.AppendLine("TEMP.FPRIODAMOUNT AS FEXPSUBAMOUNT,");
                sbql.AppendLine("(CASE WHEN (TEMP.FOUTSALEQTY-TEMP.FRETSALEQTY)=0 THEN 0 ELSE ROUND(TEMP.FPRIODAMOUNT/(TEMP.FOUTSALEQTY-TEMP.FRETSALEQTY),TEMP.FPRICEDIGITS) END) AS FEXPPRICE,");
                foreach (NumberNameId expItem in ExpItemNumberNameIds)
                {
                    // Each item column starts as a typed zero decimal(28,10), so SELECT INTO
                    // creates it with a numeric type that the later per-item UPDATEs can write
                    // into.
                    sbql.AppendFormat("convert(decimal(28,10),0) AS {0},",
                        string.Format(FHEXPITEMNAME, expItem.Id));
                }

                // Total cost is expenses plus product cost, and net income is net revenue minus
                // that. Continuing the example with expenses of 100: total cost 600, net income
                // 800 - 600 = 200, net rate 25.
                sbql.AppendLine("(TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT) AS FTOTALCOSTAMOUNT,");
                sbql.AppendLine("(CASE WHEN TEMP.FSALEQTY=0 THEN 0 ELSE ROUND((TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT)/TEMP.FSALEQTY,TEMP.FPRICEDIGITS) END) AS FTOTALCOSTPRICE,");
                sbql.AppendLine("(TEMP.FOUTSALEAMOUNT-TEMP.FRETSALEAMOUNT)- (TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT) AS FSALENETINCOME,");
                sbql.AppendFormat("CASE WHEN TEMP.FOUTSALEAMOUNT=TEMP.FRETSALEAMOUNT THEN 0 ELSE ");
                sbql.AppendLine(@"ROUND(((TEMP.FOUTSALEAMOUNT-TEMP.FRETSALEAMOUNT)-(TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT))/
                                (TEMP.FOUTSALEAMOUNT-TEMP.FRETSALEAMOUNT)*100,2) END AS FNETINCOMERATE,");
            }
            else
            {
                // The subtotal label goes on item-0 rows that are not sum rows. Every other row
                // shows the expense item's name from EXPL, and sum rows, whose item id is 0, get
                // no EXPL match.
                sbql.AppendFormat("(CASE WHEN TEMP.FEXPENSEITEMID=0 AND TEMP.FLINEDATATYPE<>{0} THEN N'{1}' ",(int)LineDataType.SumLine,this.SubTotalDescription);
                sbql.AppendFormat("ELSE EXPL.FNAME END) AS FEXPNAME,",(int)LineDataType.SumLine);
                sbql.AppendLine("TEMP.FPRIODAMOUNT,");
                // In vertical mode unit expense, total cost, net income and net rate are filled
                // only on item-0 rows. Per-item rows get 0 there, so totalling a line's rows does
                // not count its expense twice.
                sbql.AppendLine("(CASE WHEN TEMP.FEXPENSEITEMID=0 AND TEMP.FSALEQTY>0 THEN ROUND(TEMP.FPRIODAMOUNT/TEMP.FSALEQTY,TEMP.FPRICEDIGITS) ELSE 0 END) AS FEXPPRICE,");//费用单价
                sbql.AppendLine("(CASE WHEN TEMP.FEXPENSEITEMID=0 THEN (TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT) ELSE 0 END) AS FTOTALCOSTAMOUNT,");
                sbql.AppendLine("(CASE WHEN TEMP.FEXPENSEITEMID=0 AND TEMP.FSALEQTY>0 THEN ROUND((TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT)/TEMP.FSALEQTY,TEMP.FPRICEDIGITS) ELSE 0 END) AS FTOTALCOSTPRICE,");
                sbql.AppendLine("(CASE WHEN TEMP.FEXPENSEITEMID=0 THEN (TEMP.FOUTSALEAMOUNT-TEMP.FRETSALEAMOUNT)-(TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT) ELSE 0 END) AS FSALENETINCOME,");
                sbql.AppendLine("(CASE WHEN TEMP.FEXPENSEITEMID=0 AND TEMP.FOUTSALEAMOUNT<>TEMP.FRETSALEAMOUNT THEN ");
                sbql.AppendLine(@"ROUND(((TEMP.FOUTSALEAMOUNT-TEMP.FRETSALEAMOUNT)-(TEMP.FPRIODAMOUNT+TEMP.FCOSTAMOUNT))/
                                (TEMP.FOUTSALEAMOUNT-TEMP.FRETSALEAMOUNT)*100,2) ELSE 0 END) AS FNETINCOMERATE,");
            }
            // Ids, line type and digit columns are carried into the report table for the later
            // per-item UPDATEs, the grouping and the decimal control.
            sbql.AppendLine("TEMP.FSALEORDERBILLID,TEMP.FSALEORDERBILLENTRYID,TEMP.FLINEDATATYPE,TEMP.FEXPENSEITEMID,");
            sbql.AppendLine("TEMP.FPRODUCTID,TEMP.FCUSTOMERID,TEMP.FSALERID,TEMP.FSALEDEPTID,");
            sbql.AppendLine("TEMP.FAMOUNTDIGITS,TEMP.FPRICEDIGITS, unit.FPRECISION AS FQTYDIGITS,");
            // KSQL_SEQ is filled with the ORDER BY from GetOrderBy, so the sequence column numbers
            // rows in the report's display order.
            sbql.AppendFormat("{0} ",string.Format(KSQL_SEQ,GetOrderBy()));
            sbql.AppendFormat("INTO {0} ",rptTableName);
            sbql.AppendFormat("FROM {0} TEMP ",tempTable);
            // Name lookups are LEFT JOINs filtered by the report locale, so a missing translation
            // leaves the name null instead of dropping the row.
            sbql.AppendFormat("LEFT JOIN {0} ORGL ON ORGL.FORGID=TEMP.FSETTLEORGID AND ORGL.FLOCALEID={1} ","T_ORG_ORGANIZATIONS_L",this.LCID);
            sbql.AppendFormat("LEFT JOIN {0} MAT ON TEMP.FPRODUCTID=MAT.FMATERIALID  ", "t_bd_Material");
            sbql.AppendFormat("LEFT JOIN {0} MATL ON MATL.FMATERIALID=MAT.FMATERIALID AND MATL.FLOCALEID={1} ", "t_bd_Material_l",this.LCID);
            sbql.AppendFormat("LEFT JOIN {0} UNITL ON UNITL.FUNITID=TEMP.FBASEUNITID AND UNITL.FLOCALEID={1} ", "T_BD_UNIT_L",this.LCID);
            sbql.AppendFormat("LEFT JOIN T_BD_CUSTOMER_L CUSTL ON CUSTL.FCUSTID=TEMP.FCUSTOMERID AND CUSTL.FLOCALEID={0} ", this.LCID);
            sbql.AppendFormat("LEFT JOIN {0} CUST ON CUSTL.FCUSTID=CUST.FCUSTID ", "T_BD_CUSTOMER");
            sbql.AppendFormat("LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L ASSCOU ON ASSCOU.FENTRYID=CUST.FCOUNTRY AND ASSCOU.FLOCALEID={0} ", this.LCID);
            sbql.AppendFormat("LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L ASSPRO ON ASSPRO.FENTRYID=CUST.FPROVINCIAL AND ASSPRO.FLOCALEID={0} ", this.LCID);
            sbql.AppendFormat("LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L ASSCUST ON ASSCUST.FENTRYID=CUST.FCUSTTYPEID AND ASSCUST.FLOCALEID={0} ", this.LCID);
            sbql.AppendFormat("LEFT JOIN T_BD_CUSTOMERGROUP_L GRPL ON GRPL.FID=CUST.FPRIMARYGROUP AND GRPL.FLOCALEID={0} ", this.LCID);
            sbql.AppendFormat("LEFT JOIN T_BD_DEPARTMENT_L DEPL ON DEPL.FDEPTID=TEMP.FSALEDEPTID AND DEPL.FLOCALEID={0} ", this.LCID);
            sbql.AppendFormat("LEFT JOIN V_BD_SALESMAN_l SALERL ON SALERL.FID=TEMP.FSALERID AND SALERL.FLOCALEID={0} ", this.LCID);
            sbql.AppendFormat("LEFT JOIN {0} EXPL ON EXPL.FEXPID=TEMP.FEXPENSEITEMID AND EXPL.FLOCALEID={1} ", "T_BD_EXPENSE_L", this.LCID);
            sbql.AppendFormat("LEFT JOIN {0} unit ON TEMP.FBASEUNITID=unit.FUNITID ","T_BD_UNIT");
            sbql.AppendFormat(" LEFT JOIN {0} BOM on TEMP.FBOMID=BOM.FID \n", "t_eng_bom");
            sbql.AppendFormat(" LEFT JOIN {0} LOT on TEMP.FLOT=LOT.FLOTID \n", "T_BD_LOTMASTER");
            // Horizontal mode keeps only item-0 rows, because item amounts are added later as
            // columns. Vertical mode without detail also keeps only item-0 rows; vertical mode
            // with detail keeps every row, one per expense item.
            if (FilterCondition.ShowType == SaleProfitShowType.HorizontalShow)
            {
                sbql.AppendFormat(" WHERE TEMP.FEXPENSEITEMID=0");
            }
            else if (!FilterCondition.ShowPeriodExpDetail)
            {
                sbql.AppendFormat(" WHERE TEMP.FEXPENSEITEMID=0");
            }

            FINDBUtils.ExecuteWithTime(Context, sbql.ToString());
        }

        /// <summary>
        /// 修正原始记录行和合计行的空值 与TurnDataInToRptTable分成两部分，避免先行更新消耗更多时间。
        /// </summary>
        /// <param name="tempTable"></param>
        private void UpdateOriAndSumRowEmpty(string tempTable)
        {
            // The parameter receives the report table name, not the temp table, from
            // TurnDataInToRptTable.
            List<string> listSql = new List<string>();

            #region 垂直显示列报表
            StringBuilder sbql = new StringBuilder();
            // In vertical mode, an order entry without expenses has one OriginalData row with item
            // 0. Retyping it as a subtotal row gives every order entry exactly one subtotal-type
            // row, which matches the subtotal-label SumFilter.
            if (FilterCondition.ShowType == SaleProfitShowType.VerticalShow)
            {
                // 将无费用项目的原始记录行类型修改为费用小计行
                sbql.AppendFormat("UPDATE {0} SET ",tempTable);
                sbql.AppendFormat("FLINEDATATYPE={0}",(int)LineDataType.ExpenseSubtotalLine);
                sbql.AppendFormat(" WHERE FLINEDATATYPE={0} AND FEXPENSEITEMID=0",(int)LineDataType.OriginalData);
                listSql.Add(sbql.ToString());

                sbql.Clear();
                // Per-item detail rows inherited the order, revenue and cost values of their line,
                // including costs that UpdateCostAmount wrote to every row of the entry. These are
                // blanked so the detail rows show only the item and its expense, beneath the
                // subtotal row that carries the line's figures.
                sbql.AppendFormat("UPDATE {0} SET ",tempTable);
                sbql.AppendLine("FSETTLEORGNAME=' ',FDATE=NULL,FSALEORDERNO=' ',FSALEORDERSEQ=' ',");
                sbql.AppendLine("FCUSTOMERNAME=' ',FCUSTOMERCOUNTORY=' ',FCUSTOMERAREA=' ',FCUSTOMERGROUP=' ',");
                sbql.AppendLine("FCUSTOMERTYPE=' ',FSALEDEPTNAME=' ',FSALERNAME=' ',FPRODUCTNUMBER=' ',");
                sbql.AppendLine("FPRODUCTNAME=' ',FPRODUCTMODEL=' ',FBASEUNITNAME=' ',");
                sbql.AppendLine("FSALEORDERPRICE=0,FSALEORDERQTY=0,FSALEORDERAMOUNT=0,");
                sbql.AppendLine("FOUTSALEQTY=0,FOUTSALEPRICE=0,FOUTSALEAMOUNT=0,");
                sbql.AppendLine("FRETSALEQTY=0,FRETSALEPRICE=0,FRETSALEAMOUNT=0,");
                sbql.AppendLine("FSALEQTY=0,FSALEPRICE=0,FSALEAMOUNT=0,");
                sbql.AppendLine("FCOSTAMOUNT=0,FCOSTPRICE=0,FSALESPROFIT=0,FPROFITRATE=0,FSALENETINCOME=0,");
                sbql.AppendLine("FNETINCOMERATE=0 ");
                sbql.AppendFormat(" WHERE FEXPENSEITEMID > 0 AND FLINEDATATYPE={0}", (int)LineDataType.OriginalData);
                listSql.Add(sbql.ToString());
            }
            #endregion
            #region 水平显示列报表
            else
            {
                // In horizontal mode subtotal rows become OriginalData, so the SumFilter
                // (FLINEDATATYPE = OriginalData) totals them together with lines that had no
                // expenses.
                sbql.Clear();
                sbql.AppendFormat("UPDATE {0} SET ",tempTable);
                sbql.AppendFormat("FLINEDATATYPE={0}",(int)LineDataType.OriginalData);//原始数据行
                sbql.AppendFormat(" WHERE FLINEDATATYPE={0}",(int)LineDataType.ExpenseSubtotalLine);
                listSql.Add(sbql.ToString());
            }
            #endregion
            // The statements run as a batch in list order, with a batch size of 100.
            FINDBUtils.ExecuteBatchWithTime(Context, listSql, 100);
        }

        /// <summary>
        /// 更新水平费用
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="rptTableName"></param>
        private void UpdateRptTableByHorizontal(string tempTable, string rptTableName)
        {
            #region 垂直显示费用时无处理
            // Vertical mode already has one row per expense item, so no columns need filling.
            if (FilterCondition.ShowType == SaleProfitShowType.VerticalShow)
            {
                return;
            }
            #endregion

            StringBuilder sbql = new StringBuilder();
            List<string> listSql = new List<string>();

            #region 更新订单原始记录行的费用
            // One correlated UPDATE per item copies that item's amount from the temp table's
            // OriginalData row for the same order entry. GetExpenseAllocatedSql groups by item and
            // entry, so at most one row can match. Rows with no match, including sum rows whose
            // entry id is 0, get NULL from the subquery.
            foreach (NumberNameId expItem in ExpItemNumberNameIds)//按费用项目循环更新
            {
                string fieldName = string.Format(FHEXPITEMNAME, expItem.Id);
                sbql.Clear();
                sbql.AppendFormat(" UPDATE {0} AS t0 SET ({1}) =( ", rptTableName,fieldName);
                sbql.AppendFormat(" SELECT t1.FPRIODAMOUNT");
                sbql.AppendFormat(" FROM {0} t1 ", tempTable);
                sbql.AppendFormat(" WHERE t1.FSALEORDERBILLENTRYID=t0.FSALEORDERBILLENTRYID");
                sbql.AppendFormat(" AND   t1.FEXPENSEITEMID={0}",expItem.Id);
                sbql.AppendFormat(" AND   t1.FLINEDATATYPE={0})", (int)LineDataType.OriginalData);
                listSql.Add(sbql.ToString());
            }
            #endregion

            #region 更新合计行的所有费用项目

            // Sum-row statements are added after the per-entry ones so they run later in the same
            // batch.
            listSql.AddRange(UpdateSumExpByHorizontal(tempTable, rptTableName));

            #endregion
            FINDBUtils.ExecuteBatchWithTime(Context, listSql, 100);
        }

        /// <summary>
        /// 更新合计行费用
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="rptTableName"></param>
        /// <returns></returns>
        private List<string> UpdateSumExpByHorizontal(string tempTable, string rptTableName)
        {
            StringBuilder sbql = new StringBuilder();
            List<string> listSql = new List<string>();
            // No group key means InsertSummation added no sum rows, so there is nothing to update.
            string group = GetGroupByKey();
            if (string.IsNullOrWhiteSpace(group))
            {
                return listSql;
            }
            // For each item, the subquery sums that item's FPRIODAMOUNT over the temp table's
            // OriginalData rows grouped by the group-key column. It then matches a report row
            // whose line type is SumLine by the same key value.
            foreach (NumberNameId expItem in ExpItemNumberNameIds)//按费用项目循环更新
            {
                string fieldName = string.Format(FHEXPITEMNAME, expItem.Id);
                sbql.Clear();
                sbql.AppendFormat(" UPDATE {0} AS t0 SET ({1}) =( ", rptTableName,fieldName);
                sbql.AppendFormat(" SELECT t1.FPRIODAMOUNT",fieldName);
                sbql.AppendFormat(" FROM (SELECT {0},FEXPENSEITEMID,SUM(FPRIODAMOUNT) AS FPRIODAMOUNT",group);
                sbql.AppendFormat(" FROM {0}",tempTable);
                sbql.AppendFormat(" WHERE FLINEDATATYPE={0} ", (int)LineDataType.OriginalData);
                sbql.AppendFormat(" GROUP BY  {0},FEXPENSEITEMID", group);
                sbql.AppendFormat(" ) t1 ");
                sbql.AppendFormat(" WHERE t1.{0}=t0.{0}",group);
                sbql.AppendFormat(" AND   t1.FEXPENSEITEMID={0}",expItem.Id);
                sbql.AppendFormat(" AND   t0.FLINEDATATYPE={0})", (int)LineDataType.SumLine);
                listSql.Add(sbql.ToString());
            }
            return listSql;
        }

        /// <summary>
        /// 插入数据到报表临时表
        /// </summary>
        /// <param name="tempTable"></param>
        private void InsertDataToTempTable(string tempTable)
        {
            // Runs the data stages in a fixed order inside its own scope for the helper temp
            // tables. Each stage relies on the rows or columns the previous one produced.
            using (var sessionScope = new SessionScope())
            {
                //创建销售订单范围临时表
                string strSalesOrder = DBUtils.CreateSessionTemplateTable(Context, "TM_CB_SALESPROFITRPTSOR", "(FID INT NOT NULL DEFAULT 0)");

                // Fills the range table with the FENTRYID of every order entry that passes the
                // filter; all later queries start from these ids.
                GetSalesOrderRangeTable(strSalesOrder);

                //获取销售订单与单据存货短表
                string strSalesOrderBizFlowTable = GetSalesOrderBusinessFlowTable(strSalesOrder);
                CommonFunction.GetAnalyzeTableStat(Context, strSalesOrderBizFlowTable);

                #region 直销出库可用于生成应收单的单据，不计入销售成本。
                // Must run before the revenue and cost queries read the link table. Once the
                // out-stock entry id is set to 0, the joins to out-stock tables match nothing for
                // those rows.
                ClearInnerIosBillEntryID(strSalesOrderBizFlowTable);
                #endregion

                // An empty name means the tracker returned no table, and the temp table is left
                // empty.
                if (strSalesOrderBizFlowTable.IsNullOrEmptyOrWhiteSpace())
                {
                    return;
                }
                #region 插入数据
                GetBillData(tempTable, strSalesOrder, strSalesOrderBizFlowTable);
                #region 插入费用小计
                // Subtotals must be inserted after GetBillData, since they aggregate its per-item
                // rows. They must come before the revenue updates, which target item-0 rows,
                // subtotal rows included.
                InsertExpSubtotal(tempTable);
                CommonFunction.GetAnalyzeTableStat(Context, tempTable);

                #endregion
                // Revenue and cost are filled next, then converted to the target currency. Sums
                // come last so they aggregate converted values.
                UpdateSalesReceiveAndCost(tempTable, strSalesOrderBizFlowTable);

                UpdateAmountByDefCur(tempTable);
                InsertSummation(tempTable);
                #endregion
            }
        }

        /// <summary>
        /// 清除直销出库的应收协作单关联ID
        /// </summary>
        /// <param name="strSalesOrderBizFlowTable">销售订单与应收单存货短表</param>
        private void ClearInnerIosBillEntryID(string strSalesOrderBizFlowTable)
        {
            // Builds a MERGE that zeroes the out-stock entry id in link-table rows whose out-stock
            // entry is costed under the selected accounting system, organization and policy and is
            // flagged FISGENFORIOS='1' and FISSETTLE='0'.
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.AppendFormat(" MERGE INTO {0} A USING ", strSalesOrderBizFlowTable);
            sbWhere.AppendLine(" (");
            sbWhere.AppendLine(" 	SELECT T0.FIDENTITYID");
            // DISTINCT collapses repeated link rows, so each tracker row id appears once in the
            // merge source.
            sbWhere.AppendFormat(" 	FROM (SELECT DISTINCT FIDENTITYID,T_SAL_ORDERENTRY AS FORDERENTRYID,T_SAL_OUTSTOCKENTRY AS FOUTENTRYID FROM {0} WHERE T_SAL_OUTSTOCKENTRY>0) T0 ", strSalesOrderBizFlowTable);
            sbWhere.AppendFormat(" 	INNER JOIN V_HS_OUTINSTOCKSEQ T1 ON T1.FBILLENTRYID=T0.FOUTENTRYID");
            sbWhere.AppendFormat(" 	INNER JOIN T_HS_OUTACCTG AG ON AG.FID=T1.FACCTGID");
            sbWhere.AppendFormat(" 	INNER JOIN T_HS_CALDIMENSIONS DIM ON DIM.FDIMENSIONID=AG.FDIMENSIONID");
            sbWhere.AppendFormat(" 	WHERE DIM.FACCTSYSTEMID={0} AND DIM.FFINORGID={1} AND FACCTPOLICYID={2} AND T1.FBILLFROMID='SAL_OUTSTOCK' AND (FISGENFORIOS='1' AND FISSETTLE='0')", FilterCondition.AcntSystemId, FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId);
            sbWhere.AppendLine(" )B ON (B.FIDENTITYID=A.FIDENTITYID)");
            sbWhere.AppendLine(" WHEN MATCHED THEN UPDATE SET A.T_SAL_OUTSTOCKENTRY=0");
            DBUtils.Execute(Context, sbWhere.ToString());
            sbWhere.Clear();
        }

        #region 获取数据

        #region 第一步 获取销售订单销售数量和成本数量 + FEXPENSEITEMID=0的费用金额
        /// <summary>
        /// 获取订单数量
        /// </summary>
        /// <returns></returns>
        private void GetBillData(string orderInfoTable, string strSalesOrderTemp, string strSalesOrderBizFlowTable)
        {
            // Inserts one row per order entry and allocated expense item, with revenue and cost
            // columns zeroed for the later UPDATEs to fill.
            StringBuilder sbql = new StringBuilder();
            /// 自定义过滤条件需先执行自定义字段的获取，因其需要动态创建表
            string strUseItemTable = string.Empty;
            // With a custom filter, rows go first into a separate table created with the same
            // schema. The filter is then evaluated over a joined view of it, and only the passing
            // rows are copied into the real temp table.
            if (!string.IsNullOrWhiteSpace(this.FilterString))
            {
                strUseItemTable = AppServiceContext.DBService.CreateTemporaryTableName(this.Context);
                DBUtils.Execute(Context, CreateBillTempTable(strUseItemTable));
            }
            // The target table depends on whether a custom filter is present.
            sbql.AppendFormat("INSERT /*+append*/ INTO {0}", string.IsNullOrWhiteSpace(this.FilterString) ? orderInfoTable : strUseItemTable);
            sbql.AppendFormat(" ( ");
            sbql.AppendFormat(" FSETTLEORGID,FDATE,FSALEORDERNO,");
            sbql.AppendFormat(" FSALEORDERSEQ,FSALEORDERBILLID,FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" FCUSTOMERID,FSALEDEPTID,FSALERID,");
            sbql.AppendFormat(" FPRODUCTID,FBASEUNITID,FBOMID,FLOT,FMTONO,FAUXPROPID,");//物料，计价单位，物料属性，批号 ，过程数量ID
            sbql.AppendFormat(" FSALEORDERAMOUNT,FSALEORDERQTY,FSALEORDERPRICE,");//销售订单金额，数量
            sbql.AppendFormat(" FOUTSALEAMOUNT,FOUTSALEQTY,FOUTSALEPRICE,");//销售出库金额，数量
            sbql.AppendFormat(" FRETSALEAMOUNT,FRETSALEQTY,FRETSALEPRICE,");//销售退货金额，数量
            sbql.AppendFormat(" FSALEAMOUNT,FSALEQTY,FSALEPRICE,");
            sbql.AppendFormat(" FCOSTAMOUNT,FCOSTPRICE,");
            sbql.AppendFormat(" FSALESPROFIT,FPROFITRATE,");
            sbql.AppendFormat(" FEXPENSEITEMID,FPRIODAMOUNT,FEXPPRICE,");
            sbql.AppendFormat(" FSALENETINCOME,FNETINCOMERATE,");
            sbql.AppendFormat(" FSRCCURRENCYID,FTAXRATE,FTARGETCURRENCYID,");
            sbql.AppendFormat(" FAMOUNTDIGITS,FPRICEDIGITS,FRATETYPEID,FLINEDATATYPE");
            sbql.AppendFormat(" ) ");
            sbql.AppendLine(" SELECT SOE_F.FSETTLEORGID,SO.FDATE,SO.FBILLNO AS FSALEORDERNO,");
            sbql.AppendLine(" SOE.FSEQ AS FSALEORDERSEQ,SO.FID AS FSALEORDERBILLID, SOE.FENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendLine(" SO.FCUSTID AS FCUSTOMERID,SO.FSALEDEPTID,SO.FSALERID,");
            sbql.AppendLine(" SOE.FMATERIALID AS FPRODUCTID, SOE.FBASEUNITID,SOE.FBOMID,SOE.FLOT,SOE.FMTONO,SOE.FAUXPROPID,");
            sbql.AppendLine(" SOE_F.FAMOUNT_LC AS FSALEORDERAMOUNT,SOE.FBASEUNITQTY AS FSALEORDERQTY,SOE_F.FPRICE AS FSALEORDERPRICE,");
            sbql.AppendLine(" 0 AS FOUTSALEAMOUNT,0 AS FOUTSALEQTY,0 AS FOUTSALEPRICE,");
            sbql.AppendLine(" 0 AS FRETSALEAMOUNT,0 AS FRETSALEQTY,0 AS FRETSALEPRICE,");
            sbql.AppendLine(" 0 AS FSALEAMOUNT,0 AS FSALEQTY,0 AS FSALEPRICE,");
            sbql.AppendLine(" 0 AS FCOSTAMOUNT,0 AS FCOSTPRICE,");
            sbql.AppendLine(" 0 AS FSALESPROFIT,0 AS FPROFITRATE,");
            // The LEFT JOIN to allocations gives one row per expense item. An entry with items 5
            // and 7 at 30 and 20 yields two rows; an entry with no allocation yields one row with
            // item 0 and amount 0.
            sbql.AppendLine(" ISNULL(ALLO.FEXPENSEITEMID,0) AS FEXPENSEITEMID,ISNULL(ALLO.FAMOUNT,0) AS FPRIODAMOUNT,0 AS FEXPPRICE,");
            sbql.AppendLine(" 0 AS FSALENETINCOME,0 AS FNETINCOMERATE,");
            // FTAXRATE starts at 1. UpdateAmountByDefCur replaces it with the exchange rate and
            // applies that rate to amounts only where source and target currencies differ.
            sbql.AppendLine(" SOF.FLOCALCURRID AS FSRCCURRENCYID,1 AS FTAXRATE,curr.FCURRENCYID AS FTARGETCURRENCYID,");
            // A non-negative PriceDigits parameter overrides the selected currency's price digits
            // for every row.
            if (this.PriceDigits >= 0)
            {
                sbql.AppendFormat(" curr.FAMOUNTDIGITS,{0} as FPRICEDIGITS,acctPolicy.FRATETYPEID,", PriceDigits);
            }
            else
            {
                sbql.AppendLine(" curr.FAMOUNTDIGITS,curr.FPRICEDIGITS,acctPolicy.FRATETYPEID,");
            }
            sbql.AppendFormat("{0} AS FLINEDATATYPE ", (int)LineDataType.OriginalData);
            sbql.AppendLine(" FROM T_SAL_ORDER SO ");
            sbql.AppendLine(" INNER JOIN T_SAL_ORDERFIN SOF ON SO.FID=SOF.FID");
            sbql.AppendLine(" INNER JOIN T_SAL_ORDERentry SOE ON SOE.FID=SO.FID");
            // The join to the range table restricts the rows to order entries chosen in
            // GetSalesOrderRangeTable.
            sbql.AppendFormat(" INNER JOIN {0} RANGE ON RANGE.FID=SOE.FENTRYID",strSalesOrderTemp);
            sbql.AppendLine(" INNER JOIN T_SAL_ORDERentry_F SOE_F ON SOE.FENTRYID=SOE_F.FENTRYID ");
            sbql.AppendFormat("INNER JOIN {0} MAT ON MAT.FMATERIALID=SOE.FMATERIALID ","t_bd_Material");
            sbql.AppendFormat("LEFT JOIN {0} CUS ON CUS.FCUSTID=SO.FCUSTID ","T_BD_CUSTOMER");
            // The department join is added only when department bounds exist, mirroring the range
            // query. As an INNER JOIN it also drops orders whose department id has no department
            // row.
            if(!FilterCondition.StartSalesDept.Number.IsNullOrEmptyOrWhiteSpace()||!FilterCondition.EndSalesDept.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.AppendFormat("INNER JOIN {0} DEP ON DEP.FDEPTID=SO.FSALEDEPTID ","T_BD_DEPARTMENT");  
            }            
            sbql.AppendFormat("LEFT JOIN V_BD_SALESMAN SALER ON SALER.FID=SO.FSALERID ");
            sbql.AppendFormat("LEFT JOIN ({0}) ALLO ON ALLO.FBILLENTRYID=SOE.FENTRYID ", GetExpenseAllocatedSql(strSalesOrderBizFlowTable));
            // The rate type comes from the accounting policy, and amount and price digits come
            // from the selected currency. Both joins use constant keys, so every row gets the same
            // values.
            sbql.AppendFormat("LEFT JOIN T_FA_ACCTPOLICY acctPolicy on acctPolicy.FACCTPOLICYID={0} ", FilterCondition.AcntPolicyId);
            sbql.AppendFormat("LEFT JOIN {0} curr ON curr.FCURRENCYID={1} ", "T_BD_CURRENCY", FilterCondition.CurrencyId);
            sbql.AppendLine("ORDER BY SO.FID,SOE.FENTRYID ");
            FINDBUtils.ExecuteWithTime(Context, sbql.ToString());

            if (!string.IsNullOrWhiteSpace(this.FilterString))
            {
                ///获取辅助属性显示值
                FlexParameters param = new FlexParameters("1",1);
                // Auxiliary-property names are filled on the intermediate table because the custom
                // filter may reference FAIDPROPERTYFIELD_FNAME.
                CommonFunction.GetAuxPropShowValueUseCache(this.Context, param, strUseItemTable, "FAUXPROPID", "FAIDPROPERTYFIELD_FNAME");
                sbql.Clear();
                sbql.AppendFormat("INSERT /*+append*/ INTO {0}", orderInfoTable);
                sbql.AppendFormat(" ( ");
                sbql.AppendFormat(" FSETTLEORGID,FDATE,FSALEORDERNO,");
                sbql.AppendFormat(" FSALEORDERSEQ,FSALEORDERBILLID,FSALEORDERBILLENTRYID,");
                sbql.AppendFormat(" FCUSTOMERID,FSALEDEPTID,FSALERID,");
                sbql.AppendFormat(" FPRODUCTID,FBASEUNITID,FBOMID,FLOT,FMTONO,FAUXPROPID,");//物料，计价单位，物料属性，批号 ，过程数量ID
                sbql.AppendFormat(" FSALEORDERAMOUNT,FSALEORDERQTY,FSALEORDERPRICE,");//销售订单金额，数量，订单价格
                sbql.AppendFormat(" FOUTSALEAMOUNT,FOUTSALEQTY,FOUTSALEPRICE,");//销售出库金额,数量，单价
                sbql.AppendFormat(" FRETSALEAMOUNT,FRETSALEQTY,FRETSALEPRICE,");//销售退货金额，数量
                sbql.AppendFormat(" FSALEAMOUNT,FSALEQTY,FSALEPRICE,");//销售金额，数量，价格
                sbql.AppendFormat(" FCOSTAMOUNT,FCOSTPRICE,");//成本金额，单价
                sbql.AppendFormat(" FSALESPROFIT,FPROFITRATE,");//销售毛利，毛利率
                sbql.AppendFormat(" FEXPENSEITEMID,FPRIODAMOUNT,FEXPPRICE,");//直接费用项，直接费用金额，平均单价
                sbql.AppendFormat(" FSALENETINCOME,FNETINCOMERATE,");//销售净利，净利率
                sbql.AppendFormat(" FSRCCURRENCYID,FTAXRATE,FTARGETCURRENCYID,");//原币，汇率，目标币
                sbql.AppendFormat(" FAMOUNTDIGITS,FPRICEDIGITS,FRATETYPEID,FLINEDATATYPE");//精度设置
                sbql.AppendFormat(" ) ");

                sbql.AppendFormat(" SELECT FSETTLEORGID,FDATE,FSALEORDERNO,");
                sbql.AppendFormat(" FSALEORDERSEQ,FSALEORDERBILLID,FSALEORDERBILLENTRYID,");
                sbql.AppendFormat(" FCUSTOMERID,FSALEDEPTID,FSALERID,");
                sbql.AppendFormat(" FPRODUCTID,FBASEUNITID,FBOMID,FLOT,FMTONO,FAUXPROPID,");//物料，计价单位，物料属性，批号 ，过程数量ID
                sbql.AppendFormat(" FSALEORDERAMOUNT,FSALEORDERQTY,FSALEORDERPRICE,");//销售订单金额，数量，订单价格
                sbql.AppendFormat(" FOUTSALEAMOUNT,FOUTSALEQTY,FOUTSALEPRICE,");//销售出库金额,数量，单价
                sbql.AppendFormat(" FRETSALEAMOUNT,FRETSALEQTY,FRETSALEPRICE,");//销售退货金额，数量
                sbql.AppendFormat(" FSALEAMOUNT,FSALEQTY,FSALEPRICE,");//销售金额，数量，价格
                sbql.AppendFormat(" FCOSTAMOUNT,FCOSTPRICE,");//成本金额，单价
                sbql.AppendFormat(" FSALESPROFIT,FPROFITRATE,");//销售毛利，毛利率
                sbql.AppendFormat(" FEXPENSEITEMID,FPRIODAMOUNT,FEXPPRICE,");//直接费用项，直接费用金额，平均单价
                sbql.AppendFormat(" FSALENETINCOME,FNETINCOMERATE,");//销售净利，净利率
                sbql.AppendFormat(" FSRCCURRENCYID,FTAXRATE,FTARGETCURRENCYID,");//原币，汇率，目标币
                sbql.AppendFormat(" FAMOUNTDIGITS,FPRICEDIGITS,FRATETYPEID,FLINEDATATYPE");//精度设置
                sbql.AppendFormat(" FROM (");
                // The inner SELECT adds display-name columns such as customer, department and
                // product names so the filter can use them. The outer SELECT copies back only the
                // storage columns, so those names are not written to the temp table.
                sbql.AppendFormat(" SELECT T0.FSETTLEORGID,ORGL.FNAME AS FSETTLEORGNAME,T0.FDATE,T0.FSALEORDERNO,");
                sbql.AppendFormat(" T0.FSALEORDERSEQ,T0.FSALEORDERBILLID,T0.FSALEORDERBILLENTRYID,");
                sbql.AppendFormat(" T0.FCUSTOMERID,CUSTL.FNAME AS FCUSTOMERNAME,ASSCOU.FDATAVALUE AS FCUSTOMERCOUNTORY,ASSPRO.FDATAVALUE AS FCUSTOMERAREA,GRPL.FNAME AS FCUSTOMERGROUP,ASSCUST.FDATAVALUE AS FCUSTOMERTYPE");
                sbql.AppendFormat(" ,T0.FSALEDEPTID,DEPL.FNAME AS FSALEDEPTNAME,T0.FSALERID,SALERL.FNAME AS FSALERNAME,");
                sbql.AppendFormat(" T0.FPRODUCTID,MAT.FNUMBER as FPRODUCTNUMBER,MATL.FNAME as FPRODUCTNAME,MATL.FSPECIFICATION  AS FPRODUCTMODEL,T0.FBASEUNITID,UNITL.FNAME AS FBASEUNITNAME");
                sbql.AppendFormat(" ,T0.FBOMID,BOM.FNumber AS FBOMNUMBERFIELD_FNUMBER,T0.FLOT,LOT.FNumber AS FBATCHFIELD_FNAME,T0.FMTONO,T0.FAUXPROPID,T0.FAIDPROPERTYFIELD_FNAME,");
                sbql.AppendFormat(" T0.FSALEORDERAMOUNT,T0.FSALEORDERQTY,T0.FSALEORDERPRICE,");//销售订单金额，数量，订单价格
                sbql.AppendFormat(" T0.FOUTSALEAMOUNT,T0.FOUTSALEQTY,T0.FOUTSALEPRICE,");//销售出库金额,数量，单价
                sbql.AppendFormat(" T0.FRETSALEAMOUNT,T0.FRETSALEQTY,T0.FRETSALEPRICE,");//销售退货金额，数量
                sbql.AppendFormat(" T0.FSALEAMOUNT,T0.FSALEQTY,T0.FSALEPRICE,");//销售金额，数量，价格
                sbql.AppendFormat(" T0.FCOSTAMOUNT,T0.FCOSTPRICE,");//成本金额，单价
                sbql.AppendFormat(" T0.FSALESPROFIT,T0.FPROFITRATE,");//销售毛利，毛利率
                sbql.AppendFormat(" T0.FEXPENSEITEMID,T0.FPRIODAMOUNT,T0.FEXPPRICE,");//直接费用项，直接费用金额，平均单价
                sbql.AppendFormat(" T0.FSALENETINCOME,T0.FNETINCOMERATE,");//销售净利，净利率
                sbql.AppendFormat(" T0.FSRCCURRENCYID,T0.FTAXRATE,T0.FTARGETCURRENCYID,");//原币，汇率，目标币
                sbql.AppendFormat(" T0.FAMOUNTDIGITS,T0.FPRICEDIGITS,T0.FRATETYPEID,T0.FLINEDATATYPE");//精度设置
                sbql.AppendFormat(" FROM {0} T0", strUseItemTable);
                sbql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L ORGL ON ORGL.FORGID=T0.FSETTLEORGID AND ORGL.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" LEFT JOIN T_BD_CUSTOMER_L CUSTL ON CUSTL.FCUSTID=T0.FCUSTOMERID AND CUSTL.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" INNER JOIN T_BD_CUSTOMER CUST ON CUSTL.FCUSTID=CUST.FCUSTID");
                sbql.AppendFormat(" LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L ASSCOU ON ASSCOU.FENTRYID=CUST.FCOUNTRY AND ASSCOU.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L ASSPRO ON ASSPRO.FENTRYID=CUST.FPROVINCIAL AND ASSPRO.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L ASSCUST ON ASSCUST.FENTRYID=CUST.FCUSTTYPEID AND ASSCUST.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" LEFT JOIN T_BD_CUSTOMERGROUP_L GRPL ON GRPL.FID=CUST.FPRIMARYGROUP AND GRPL.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" INNER JOIN t_bd_Material MAT ON MAT.FMATERIALID=T0.FPRODUCTID");
                sbql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L MATL ON MATL.FMATERIALID=T0.FPRODUCTID and MATL.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" LEFT JOIN T_BD_DEPARTMENT_L DEPL ON DEPL.FDEPTID=T0.FSALEDEPTID and DEPL.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" LEFT JOIN V_BD_SALESMAN_l SALERL ON SALERL.FID=T0.FSALERID  AND SALERL.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" LEFT JOIN T_BD_UNIT_L UNITL ON UNITL.FUNITID=T0.FBASEUNITID AND UNITL.FLOCALEID={0}", this.LCID);
                sbql.AppendFormat(" LEFT JOIN T_ENG_BOM BOM on T0.FBOMID=BOM.FID");
                sbql.AppendFormat(" LEFT JOIN T_BD_LOTMASTER LOT on T0.FLOT=LOT.FLOTID");
                sbql.AppendFormat(" ) T ");
                // FilterString is spliced in as SQL text and evaluated against the inner view's
                // columns.
                sbql.AppendFormat(" WHERE {0} ", FilterString);
                sbql.AppendFormat(" ORDER BY FSALEORDERBILLID,FSALEORDERBILLENTRYID");
                FINDBUtils.ExecuteWithTime(Context, sbql.ToString());

                ///清理临时表
                CommonFunction.DropTempTable(this.Context, strUseItemTable);
            }
        }
        #endregion
        #region 第二步 更新收入与成本
        /// <summary>
        /// 利用应收协作获取 销售金额，销售数量
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="strSalesOrderBizFlowTable"></param>
        private void UpdateSalesReceiveAndCost(string strTempTable, string strSalesOrderBizFlowTable)
        {
            // The statements are built here and run together at the end, in list order.
            List<string> listSql = new List<string>();
            // Must run first: every builder below splices AmountStartDate and AmountEndDate
            // directly into its SQL.
            GetAmountDate();
            listSql.Add(UpdateOutSaleAmount(strTempTable, strSalesOrderBizFlowTable));
            listSql.Add(UpdateReturnSaleAmount(strTempTable, strSalesOrderBizFlowTable));

            // Stock-based cost first. When GetCBFromAR is set, the receivable-based MERGE runs
            // after it and overwrites FCOSTAMOUNT for the order entries it matches.
            listSql.Add(UpdateCostAmount(strTempTable, strSalesOrderBizFlowTable));//通过关联到应收单中直销出库的关联字段找到应收单
            if (GetCBFromAR)
            {
                listSql.Add(UpdateCostAmountFromAR(strTempTable, strSalesOrderBizFlowTable));//通过关联单据找到应收单
            }
            listSql.Add(UpdateSaleQtyAndAmt(strTempTable, strSalesOrderBizFlowTable));//放到成本更新之后，目的是为了在应收单中用到直接出库关联字段时，也能关联到直接出库
            // The list runs with a batch size of 1.
            FINDBUtils.ExecuteBatchWithTime(this.Context, listSql, 1);
        }

        /// <summary>
        /// 收入数量和收入金额提供给应收单，直接出库
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="strSalesOrderBizFlowTable"></param>
        /// <returns></returns>
        private string UpdateSaleQtyAndAmt(string strTempTable, string strSalesOrderBizFlowTable)
        {
            // Revenue quantity and amount are the sum over three sources. The first is receivable
            // entries linked to the order entry. The second is adjustment entries found through
            // the match log, where the log's target is the linked entry and the adjustment is its
            // source row, on verified receivables. The third is adjustment entries whose source
            // bill number and source row equal the log's target.
            StringBuilder sbql = new StringBuilder();
            sbql.AppendFormat(" UPDATE {0} AS T0 SET (FSALEQTY,FSALEAMOUNT)=( ", strTempTable);
            sbql.AppendFormat(" SELECT T2.FSALEQTY,T2.FSALEAMOUNT");
            sbql.AppendFormat(" FROM (");
            sbql.AppendFormat(" SELECT FSALEORDERBILLENTRYID,SUM(FSALEAMOUNT) AS FSALEAMOUNT,sum(FSALEQTY) as FSALEQTY");
            sbql.AppendFormat(" FROM (");
            sbql.AppendFormat(" SELECT TMP.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" ARENTRY.FNOTAXAMOUNT AS FSALEAMOUNT,ARENTRY.FBASICUNITQTY as FSALEQTY");
            sbql.AppendFormat(" from ({0}) TMP ", SalesBizFlowReceiveChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN t_AR_receivableentry ARENTRY ON ARENTRY.FENTRYID=TMP.FRECENTRYID ");
            sbql.AppendFormat(" INNER JOIN t_AR_receivable ar ON ARENTRY.fid=ar.fid ");
            // Dates compare as start <= FDATE < end. The literals come from GetAmountDate.
            sbql.AppendFormat(" where ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" and ar.FSETACCOUNTTYPE <> '2'");
            }
            sbql.AppendFormat(" UNION ALL ");
            sbql.AppendFormat(" SELECT TMP.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" ISNULL(ARENTRYADJ.FNOTAXAMOUNT,0) AS FSALEAMOUNT,ISNULL(ARENTRYADJ.FBASICUNITQTY,0) AS FSALEQTY");
            sbql.AppendFormat(" from ({0}) TMP ", SalesBizFlowReceiveChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN t_AR_receivableentry ARENTRY ON ARENTRY.FENTRYID=TMP.FRECENTRYID ");
            sbql.AppendFormat(" inner join T_AR_BillingMatchLogentry ARMCHLOG ON ARMCHLOG.FTARGETENTRYID=ARENTRY.FENTRYID ");
            sbql.AppendFormat(" inner join t_AR_receivableentry ARENTRYADJ ON ARENTRYADJ.FENTRYID=ARMCHLOG.FSRCROWID ");
            sbql.AppendFormat(" inner join t_AR_receivable ar ON ARENTRYADJ.fid=ar.fid ");
            sbql.AppendFormat(" where ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            sbql.AppendFormat(" and ar.Fbyverify='1'");
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" and ar.FSETACCOUNTTYPE <> '2'");
            }
            sbql.AppendFormat(" UNION ALL ");
            sbql.AppendFormat(" SELECT TMP.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" ISNULL(ARENTRYADJ.FNOTAXAMOUNT,0) AS FSALEAMOUNT,ISNULL(ARENTRYADJ.FBASICUNITQTY,0) AS FSALEQTY");
            sbql.AppendFormat(" from ({0}) TMP ", SalesBizFlowReceiveChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN t_AR_receivableentry ARENTRY ON ARENTRY.FENTRYID=TMP.FRECENTRYID ");
            sbql.AppendFormat(" inner join T_AR_BillingMatchLogentry ARMCHLOG ON ARMCHLOG.FTARGETENTRYID=ARENTRY.FENTRYID ");
            sbql.AppendFormat(" inner join t_AR_receivableentry ARENTRYADJ ON ARENTRYADJ.FSOURCEBILLNO=ARMCHLOG.FTARGETBILLNO and ARENTRYADJ.FSRCROWID=ARMCHLOG.FTARGETENTRYID ");
            sbql.AppendFormat(" inner join t_AR_receivable ar ON ARENTRYADJ.fid=ar.fid ");
            sbql.AppendFormat(" where ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" and ar.FSETACCOUNTTYPE <> '2'");
            }

            sbql.AppendFormat(" ) AS TMP");
            sbql.AppendFormat(" GROUP BY TMP.FSALEORDERBILLENTRYID ) AS T2 ");
            sbql.AppendFormat("WHERE T0.FSALEORDERBILLENTRYID=T2.FSALEORDERBILLENTRYID ");
            // Only item-0 rows receive revenue: lines without expenses and subtotal rows. Per-item
            // rows keep 0.
            sbql.AppendFormat("AND T0.FEXPENSEITEMID=0)");


            return sbql.ToString();
        }

        /// <summary>
        /// 更新收入金额
        /// </summary>
        /// <returns></returns>
        private string UpdateOutSaleAmount(string strTempTable, string strSalesOrderBizFlowTable)
        {
            // Out revenue uses the same three sources as UpdateSaleQtyAndAmt but keeps only
            // positive FNOTAXAMOUNTFOR entries, which separates sales from returns by sign.
            StringBuilder sbql = new StringBuilder();
            sbql.AppendFormat(" UPDATE {0} AS T0 SET (FOUTSALEAMOUNT)=( ", strTempTable);
            sbql.AppendFormat(" SELECT T2.FOUTSALEAMOUNT");
            sbql.AppendFormat(" FROM (");
            sbql.AppendFormat(" SELECT FSALEORDERBILLENTRYID,SUM(FOUTSALEAMOUNT) AS FOUTSALEAMOUNT");
            sbql.AppendFormat(" FROM (");
            sbql.AppendFormat(" SELECT TMP.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" ARENTRY.FNOTAXAMOUNT AS FOUTSALEAMOUNT");
            sbql.AppendFormat(" from ({0}) TMP ", SalesBizFlowReceiveChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN t_AR_receivableentry ARENTRY ON ARENTRY.FENTRYID=TMP.FRECENTRYID ");
            sbql.AppendFormat(" INNER JOIN t_AR_receivable ar ON ARENTRY.fid=ar.fid ");
            sbql.AppendFormat(" where ARENTRY.FNOTAXAMOUNTFOR>0 and ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" and ar.FSETACCOUNTTYPE <> '2'");
            }
            sbql.AppendFormat(" UNION ALL ");
            sbql.AppendFormat(" SELECT TMP.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" ISNULL(ARENTRYADJ.FNOTAXAMOUNT,0) AS FOUTSALEAMOUNT");
            sbql.AppendFormat(" from ({0}) TMP ", SalesBizFlowReceiveChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN t_AR_receivableentry ARENTRY ON ARENTRY.FENTRYID=TMP.FRECENTRYID ");
            sbql.AppendFormat(" inner join T_AR_BillingMatchLogentry ARMCHLOG ON ARMCHLOG.FTARGETENTRYID=ARENTRY.FENTRYID ");
            sbql.AppendFormat(" inner join t_AR_receivableentry ARENTRYADJ ON ARENTRYADJ.FENTRYID=ARMCHLOG.FSRCROWID ");
            sbql.AppendFormat(" inner join t_AR_receivable ar ON ARENTRYADJ.fid=ar.fid ");
            sbql.AppendFormat(" where ARENTRYADJ.FNOTAXAMOUNTFOR>0 and ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            sbql.AppendFormat(" and ar.Fbyverify='1'");
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" and ar.FSETACCOUNTTYPE <> '2'");
            }
            sbql.AppendFormat(" UNION ALL ");
            sbql.AppendFormat(" SELECT TMP.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" ISNULL(ARENTRYADJ.FNOTAXAMOUNT,0) AS FOUTSALEAMOUNT");
            sbql.AppendFormat(" from ({0}) TMP ", SalesBizFlowReceiveChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN t_AR_receivableentry ARENTRY ON ARENTRY.FENTRYID=TMP.FRECENTRYID ");
            sbql.AppendFormat(" inner join T_AR_BillingMatchLogentry ARMCHLOG ON ARMCHLOG.FTARGETENTRYID=ARENTRY.FENTRYID ");
            sbql.AppendFormat(" inner join t_AR_receivableentry ARENTRYADJ ON ARENTRYADJ.FSOURCEBILLNO=ARMCHLOG.FTARGETBILLNO and ARENTRYADJ.FSRCROWID=ARMCHLOG.FTARGETENTRYID ");
            sbql.AppendFormat(" inner join t_AR_receivable ar ON ARENTRYADJ.fid=ar.fid ");
            sbql.AppendFormat(" where ARENTRY.FNOTAXAMOUNTFOR>0 and ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" and ar.FSETACCOUNTTYPE <> '2'");
            }

            sbql.AppendFormat(" ) AS TMP");
            sbql.AppendFormat(" GROUP BY TMP.FSALEORDERBILLENTRYID ) AS T2 ");
            sbql.AppendFormat("WHERE T0.FSALEORDERBILLENTRYID=T2.FSALEORDERBILLENTRYID ");
            sbql.AppendFormat("AND T0.FEXPENSEITEMID=0)");

            return sbql.ToString();
        }

        /// <summary>
        /// 更新退货金额
        /// </summary>
        /// <returns></returns>
        private string UpdateReturnSaleAmount(string strTempTable, string strSalesOrderBizFlowTable)
        {
            // Return revenue sums the negative-amount entries and negates the total, so it is
            // stored as a positive value. Entries of -150 and -50 sum to -200 and are stored as
            // 200, which the profit formulas then subtract.
            StringBuilder sbql = new StringBuilder();
            sbql.AppendFormat(" UPDATE {0} AS T0 SET (FRETSALEAMOUNT)=( ", strTempTable);
            sbql.AppendFormat(" SELECT (-1*T2.FRETSALEAMOUNT) AS FRETSALEAMOUNT");
            sbql.AppendFormat(" FROM (");
            sbql.AppendFormat(" SELECT FSALEORDERBILLENTRYID,SUM(FRETSALEAMOUNT) AS FRETSALEAMOUNT");
            sbql.AppendFormat(" FROM (");
            sbql.AppendFormat(" SELECT TMP.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" ARENTRY.FNOTAXAMOUNT AS FRETSALEAMOUNT ");
            sbql.AppendFormat(" from ({0}) TMP ", SalesBizFlowReceiveChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER join t_AR_receivableentry ARENTRY ON ARENTRY.FENTRYID=TMP.FRECENTRYID  ");
            sbql.AppendFormat(" INNER JOIN t_AR_receivable ar ON ARENTRY.fid=ar.fid ");
            sbql.AppendFormat(" where ARENTRY.FNOTAXAMOUNTFOR<0 and ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" and ar.FSETACCOUNTTYPE <> '2'");
            }
            sbql.AppendFormat(" UNION ALL ");
            sbql.AppendFormat(" SELECT TMP.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" ISNULL(ARENTRYADJ.FNOTAXAMOUNT,0) AS FRETSALEAMOUNT ");
            sbql.AppendFormat(" from ({0}) TMP ", SalesBizFlowReceiveChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN t_AR_receivableentry ARENTRY ON ARENTRY.FENTRYID=TMP.FRECENTRYID  ");
            sbql.AppendFormat(" INNER JOIN T_AR_BillingMatchLogentry ARMCHLOG ON ARMCHLOG.FTARGETENTRYID=ARENTRY.FENTRYID ");
            sbql.AppendFormat(" INNER JOIN t_AR_receivableentry ARENTRYADJ ON ARENTRYADJ.FENTRYID=ARMCHLOG.FSRCROWID ");
            sbql.AppendFormat(" INNER JOIN t_AR_receivable ar ON ARENTRYADJ.fid=ar.fid ");
            sbql.AppendFormat(" where ARENTRYADJ.FNOTAXAMOUNTFOR<0 and ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            sbql.AppendFormat(" and ar.Fbyverify='1'");
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" and ar.FSETACCOUNTTYPE <> '2'");
            }
            sbql.AppendFormat(" UNION ALL ");
            sbql.AppendFormat(" SELECT TMP.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" ISNULL(ARENTRYADJ.FNOTAXAMOUNT,0) AS FRETSALEAMOUNT");
            sbql.AppendFormat(" from ({0}) TMP ", SalesBizFlowReceiveChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN t_AR_receivableentry ARENTRY ON ARENTRY.FENTRYID=TMP.FRECENTRYID ");
            sbql.AppendFormat(" inner join T_AR_BillingMatchLogentry ARMCHLOG ON ARMCHLOG.FTARGETENTRYID=ARENTRY.FENTRYID ");
            sbql.AppendFormat(" inner join t_AR_receivableentry ARENTRYADJ ON ARENTRYADJ.FSOURCEBILLNO=ARMCHLOG.FTARGETBILLNO and ARENTRYADJ.FSRCROWID=ARMCHLOG.FTARGETENTRYID ");
            sbql.AppendFormat(" inner join t_AR_receivable ar ON ARENTRYADJ.fid=ar.fid ");
            sbql.AppendFormat(" where ARENTRY.FNOTAXAMOUNTFOR<0 and ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" and ar.FSETACCOUNTTYPE <> '2'");
            }
            sbql.AppendFormat(" ) AS TMP");
            sbql.AppendFormat(" GROUP BY TMP.FSALEORDERBILLENTRYID ) AS T2 ");
            sbql.AppendFormat(" WHERE T0.FSALEORDERBILLENTRYID=T2.FSALEORDERBILLENTRYID ");
            sbql.AppendFormat(" AND T0.FEXPENSEITEMID=0)");
            return sbql.ToString();
        }

        /// <summary>
        /// 获取按出库单和退货单更新成本、出库数量和退货数量的SQL语句
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="strSalesOrderBizFlowTable"></param>
        /// <returns></returns>
        private string UpdateCostAmount(string tempTable, string strSalesOrderBizFlowTable)
        {
            // Cost and both quantities come from one UPDATE. Out-stock entries add their local
            // cost and base quantity. Return entries add negated cost and a positive return
            // quantity. Out cost 600 for 10 units and return cost 120 for 2 units give cost 480,
            // out quantity 10, return quantity 2.
            StringBuilder sbql = new StringBuilder();
            sbql.AppendFormat("UPDATE {0} AS T0 SET (FCOSTAMOUNT,FOUTSALEQTY,FRETSALEQTY)=( ", tempTable);
            sbql.AppendFormat("SELECT T2.FCOSTAMOUNT,T2.FOUTSALEQTY,T2.FRETSALEQTY ");
            sbql.AppendFormat("FROM (");
            sbql.AppendFormat(" SELECT T1.FSALEORDERBILLENTRYID,SUM(T1.FCOSTAMOUNT) AS FCOSTAMOUNT,SUM(T1.FOUTSALEQTY) AS FOUTSALEQTY ");
            sbql.AppendFormat(" ,SUM(T1.FRETSALEQTY) AS FRETSALEQTY ");
            sbql.AppendFormat(" FROM (");
            sbql.AppendFormat(" SELECT tmp.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            // ISNULL guards the cost. The quantity sums are not wrapped, because a joined stock
            // entry always supplies a base quantity.
            sbql.AppendFormat(" SUM(ISNULL(SALOUTC.FAMOUNT_LC,0)) AS FCOSTAMOUNT,SUM(SALENTRY.FBASEUNITQTY) AS FOUTSALEQTY,0 AS FRETSALEQTY ");
            sbql.AppendFormat(" FROM ({0}) tmp ", SalesBizFlowOutChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN T_SAL_OUTSTOCKENTRY SALENTRY ON SALENTRY.FENTRYID=tmp.FOUTRETENTRYID ");
            sbql.AppendFormat(" INNER JOIN T_SAL_OUTSTOCK ar ON SALENTRY.FID=ar.FID");
            sbql.AppendFormat(" INNER JOIN T_SAL_OUTSTOCKentry_C SALOUTC ON SALENTRY.FENTRYID=SALOUTC.FENTRYID");
            // Only cost lines whose cost dimension matches the selected accounting system,
            // organization and policy count, so the cost belongs to the chosen books.
            sbql.AppendFormat(" INNER JOIN T_HS_CALDIMENSIONS HSCAL ON HSCAL.FDIMENSIONID=SALOUTC.FDIMENSIONID ");
            sbql.AppendFormat(" AND HSCAL.FACCTSYSTEMID={0} ", FilterCondition.AcntSystemId);
            sbql.AppendFormat(" AND HSCAL.FFINORGID={0} ", FilterCondition.AcntOrgId);
            sbql.AppendFormat(" AND HSCAL.FACCTPOLICYID={0} ", FilterCondition.AcntPolicyId);
            sbql.AppendFormat(" WHERE ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            sbql.AppendFormat(" GROUP BY tmp.FBILLENTRYID");
            sbql.AppendFormat(" UNION ALL ");
            sbql.AppendFormat(" SELECT tmp.FBILLENTRYID AS FSALEORDERBILLENTRYID,");
            sbql.AppendFormat(" -1 * SUM(ISNULL(SALRETC.FAMOUNT_LC,0)) AS FCOSTAMOUNT,0 AS FOUTSALEQTY,SUM(RETENTRY.FBASEUNITQTY) AS FRETSALEQTY ");
            sbql.AppendFormat(" FROM ({0}) tmp ", SalesBizFlowRetChildQuery(strSalesOrderBizFlowTable));
            sbql.AppendFormat(" INNER JOIN T_SAL_RETURNSTOCKENTRY RETENTRY ON RETENTRY.FENTRYID=tmp.FOUTRETENTRYID ");
            sbql.AppendFormat(" INNER JOIN T_SAL_RETURNSTOCK ar ON RETENTRY.FID=ar.FID");
            sbql.AppendFormat(" INNER JOIN T_SAL_RETURNSTOCKENTRY_C SALRETC ON RETENTRY.FENTRYID=SALRETC.FENTRYID");
            sbql.AppendFormat(" INNER JOIN T_HS_CALDIMENSIONS RETCAL ON RETCAL.FDIMENSIONID=SALRETC.FDIMENSIONID ");
            sbql.AppendFormat(" AND RETCAL.FACCTSYSTEMID={0} ", FilterCondition.AcntSystemId);
            sbql.AppendFormat(" AND RETCAL.FFINORGID={0} ", FilterCondition.AcntOrgId);
            sbql.AppendFormat(" AND RETCAL.FACCTPOLICYID={0} ", FilterCondition.AcntPolicyId);
            sbql.AppendFormat(" WHERE ar.FDATE >= {0} and ar.FDATE < {1} ", AmountStartDate, AmountEndDate);
            sbql.AppendFormat(" GROUP BY tmp.FBILLENTRYID");
            sbql.AppendFormat(" ) AS T1 ");
            sbql.AppendFormat(" GROUP BY T1.FSALEORDERBILLENTRYID ");
            sbql.AppendFormat(" ) AS T2 ");
            sbql.AppendFormat(" WHERE T0.FSALEORDERBILLENTRYID=T2.FSALEORDERBILLENTRYID ");
            // This UPDATE has no FEXPENSEITEMID condition, so every row of the order entry,
            // per-item rows included, receives cost and quantities.
            sbql.AppendFormat(" )");

            return sbql.ToString();
        }

        /// <summary>
        /// 根据单据关联更新成本（出口单据不一样）
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="strSalesOrderBizFlowTable"></param>
        /// <returns></returns>
        private string UpdateCostAmountFromAR(string tempTable, string strSalesOrderBizFlowTable)
        {
            // The MERGE sums the cost entries (T_AR_SOCCOSTENTRY.FCOSTAMT) recorded on receivable
            // entries linked to each order entry under the selected system and policy, within the
            // date range. Matched rows get this sum in place of the stock-based cost; unmatched
            // rows keep theirs.
            StringBuilder sbql = new StringBuilder();
            sbql.AppendFormat(" MERGE INTO {0} T0 USING( ", tempTable);
            sbql.AppendFormat(" SELECT tmp.FBILLENTRYID AS FSALEORDERBILLENTRYID,sum(T0.FCOSTAMT) AS FCOSTAMOUNT ");
            sbql.AppendFormat(" FROM ( ");
            // DISTINCT keeps a receivable entry from being counted twice for one order entry when
            // the link table repeats the pair.
            sbql.AppendFormat(" SELECT DISTINCT T_SAL_ORDERENTRY AS FBILLENTRYID,T_AR_RECEIVABLEENTRY AS FARENTRYID ");
            sbql.AppendFormat(" FROM {0} ", strSalesOrderBizFlowTable);
            sbql.AppendFormat(" ) tmp ");
            sbql.AppendFormat(" INNER JOIN T_AR_RECEIVABLEENTRY ARENTRY ON ARENTRY.FENTRYID=tmp.FARENTRYID ");
            sbql.AppendFormat(" INNER JOIN T_AR_RECEIVABLE AR ON AR.FID=ARENTRY.FID ");
            sbql.AppendFormat(" INNER JOIN T_AR_SOCCOSTENTRY T0 ON T0.FID = AR.FID and T0.FDENTRYID=ARENTRY.FENTRYID and T0.FACCTSYS={0} and T0.FACCTPOLICY={1} ", FilterCondition.AcntSystemId, FilterCondition.AcntPolicyId);
            sbql.AppendFormat(" WHERE AR.FDATE >= {0} and AR.FDATE < {1} ", AmountStartDate, AmountEndDate);
            if (!IsARAPInfo)
            {
                sbql.AppendFormat(" AND AR.FSETACCOUNTTYPE <> '2'");
            }
            sbql.AppendFormat(" GROUP BY tmp.FBILLENTRYID ");
            sbql.AppendFormat(" ) T1 ON T0.FSALEORDERBILLENTRYID=T1.FSALEORDERBILLENTRYID ");
            sbql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FCOSTAMOUNT=T1.FCOSTAMOUNT ");
            return sbql.ToString();
        }

        /// <summary>
        /// 更新（销售退货的单据）按本币金额和数量，重新计算销售价格和成本值、销售收入
        /// </summary>
        /// <returns></returns>
        private void UpdateAmountByDefCur(string strTempTable)
        {
            // Collects the distinct rate type, target currency and date combinations that need
            // conversion, so the exchange-rate batch covers only those.
            List<string> lstSqlBat = new List<string>();
            StringBuilder sbql = new StringBuilder();
            ///获取销售出库日期 + 销售退货日期 汇率表

            sbql.AppendFormat("select distinct t1.FRATETYPEID as FRateType,t1.FTARGETCURRENCYID as FCyForID,t1.FDATE ");
            // Only item-0 rows whose source currency differs from the target need a rate.
            sbql.AppendFormat(" from {0} t1 where t1.FEXPENSEITEMID=0 AND t1.FSRCCURRENCYID<>t1.FTARGETCURRENCYID", strTempTable);

            DynamicObjectCollection dyExChg = DBUtils.ExecuteDynamicObject(Context, sbql.ToString());
            if (dyExChg != null && dyExChg.Count > 0)
            {
                /// 获取当前日期和币别对应的最近汇率表
                string lstrExbat = CommonFunction.GetExchangeBatch(this.Context, dyExChg);

                sbql.Clear();
                ///原币汇率
                sbql.AppendFormat(" update {0} as t0 set (FTAXRATE) =( ", strTempTable);
                sbql.AppendFormat(" select t1.FCALRATE ");
                sbql.AppendFormat(" from {0} t1 ", lstrExbat);
                sbql.AppendFormat(" where t1.FCALCYFORID = t0.FSRCCURRENCYID and t1.FRateDate = t0.FDATE )");
                lstSqlBat.Add(sbql.ToString());


                sbql.Clear();
                ///金额 0-4；
                sbql.AppendFormat(" UPDATE {0} SET FSALEORDERAMOUNT=ROUND(FSALEORDERAMOUNT*FTAXRATE, FAMOUNTDIGITS),", strTempTable);
                sbql.AppendFormat(" FOUTSALEAMOUNT=ROUND(FOUTSALEAMOUNT*FTAXRATE, FAMOUNTDIGITS),");
                sbql.AppendFormat(" FRETSALEAMOUNT=ROUND(FRETSALEAMOUNT*FTAXRATE, FAMOUNTDIGITS),");
                sbql.AppendFormat(" FSALEAMOUNT=ROUND(FSALEAMOUNT*FTAXRATE, FAMOUNTDIGITS)");
                sbql.AppendFormat(" WHERE FEXPENSEITEMID=0 AND FSRCCURRENCYID<>FTARGETCURRENCYID");

                lstSqlBat.Add(sbql.ToString());
            }

            sbql.Clear();
            #region 第四步 销售价格 = 销售金额  /  销售数量
            ///价格 0，2，4，6； 注意：计算价格采用：价格精度
            sbql.AppendFormat(" UPDATE {0} SET FSALEORDERPRICE=(case FSALEORDERQTY when 0 then 0 else ROUND(FSALEORDERAMOUNT/FSALEORDERQTY, FPRICEDIGITS) end)", strTempTable);
            sbql.AppendFormat(" WHERE FEXPENSEITEMID=0  ");

            lstSqlBat.Add(sbql.ToString());
            #endregion



            // All statements run as one batch without a timeout.
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, lstSqlBat, lstSqlBat.Count);
        }
        #endregion
        /// <summary>
        /// 费用小计
        /// </summary>
        private void InsertExpSubtotal(string tempTable)
        {
            // Groups each entry's per-item rows by every column except item id and amount. At this
            // point those rows share all other values, so each order entry with expenses gets one
            // subtotal row with item 0, whose amount is the sum: items at 30 and 20 give 50.
            StringBuilder sbql = new StringBuilder();
            sbql.AppendFormat("INSERT /*+append*/ INTO {0}",tempTable);
            sbql.AppendFormat("( ");
            sbql.AppendFormat("FSETTLEORGID,FDATE,FSALEORDERNO,");
            sbql.AppendFormat("FSALEORDERSEQ,FSALEORDERBILLID,FSALEORDERBILLENTRYID,");
            sbql.AppendFormat("FCUSTOMERID,FSALEDEPTID,FSALERID,");
            sbql.AppendFormat("FPRODUCTID,FBASEUNITID,FBOMID,FLOT,FMTONO,FAUXPROPID,");
            sbql.AppendFormat("FSALEORDERAMOUNT,FSALEORDERQTY,FSALEORDERPRICE,");
            sbql.AppendFormat("FOUTSALEAMOUNT,FOUTSALEQTY,FOUTSALEPRICE,");
            sbql.AppendFormat("FRETSALEAMOUNT,FRETSALEQTY,FRETSALEPRICE,");
            sbql.AppendFormat("FSALEAMOUNT,FSALEQTY,FSALEPRICE,");
            sbql.AppendFormat("FCOSTAMOUNT,FCOSTPRICE,");
            sbql.AppendFormat("FSALESPROFIT,FPROFITRATE,");
            sbql.AppendFormat("FEXPENSEITEMID,FPRIODAMOUNT,FEXPPRICE,");
            sbql.AppendFormat("FSALENETINCOME,FNETINCOMERATE,");
            sbql.AppendFormat("FSRCCURRENCYID,FTAXRATE,FTARGETCURRENCYID,");
            sbql.AppendFormat("FAMOUNTDIGITS,FPRICEDIGITS,FRATETYPEID,FLINEDATATYPE");
            sbql.AppendFormat(") ");
            sbql.AppendFormat(" SELECT ");
            sbql.AppendFormat("FSETTLEORGID,FDATE,FSALEORDERNO,");
            sbql.AppendFormat("FSALEORDERSEQ,FSALEORDERBILLID,FSALEORDERBILLENTRYID,");
            sbql.AppendFormat("FCUSTOMERID,FSALEDEPTID,FSALERID,");
            sbql.AppendFormat("FPRODUCTID,FBASEUNITID,FBOMID,FLOT,FMTONO,FAUXPROPID,");
            sbql.AppendFormat("FSALEORDERAMOUNT,FSALEORDERQTY,FSALEORDERPRICE,");
            sbql.AppendFormat("FOUTSALEAMOUNT,FOUTSALEQTY,FOUTSALEPRICE,");
            sbql.AppendFormat("FRETSALEAMOUNT,FRETSALEQTY,FRETSALEPRICE,");
            sbql.AppendFormat("FSALEAMOUNT,FSALEQTY,FSALEPRICE,");
            sbql.AppendFormat("FCOSTAMOUNT,FCOSTPRICE,");
            sbql.AppendFormat("FSALESPROFIT,FPROFITRATE,");
            // Item id 0 is what makes later item-0 conditions treat the subtotal row as the line's
            // carrier of revenue and cost.
            sbql.AppendFormat("0 AS FEXPENSEITEMID,SUM(FPRIODAMOUNT) AS FPRIODAMOUNT,0 AS FEXPPRICE,");
            sbql.AppendFormat("FSALENETINCOME,FNETINCOMERATE,");
            sbql.AppendFormat("FSRCCURRENCYID,FTAXRATE,FTARGETCURRENCYID,");
            sbql.AppendFormat("FAMOUNTDIGITS,FPRICEDIGITS,FRATETYPEID,");
            sbql.AppendFormat("{0} AS FLINEDATATYPE ", (int)LineDataType.ExpenseSubtotalLine);
            sbql.AppendFormat(" FROM {0} ",tempTable);
            sbql.AppendFormat(" WHERE FEXPENSEITEMID>0 ");
            sbql.AppendFormat(" GROUP BY FSETTLEORGID,FDATE,FSALEORDERNO,");
            sbql.AppendFormat("FSALEORDERSEQ,FSALEORDERBILLID,FSALEORDERBILLENTRYID,");
            sbql.AppendFormat("FCUSTOMERID,FSALEDEPTID,FSALERID,");
            sbql.AppendFormat("FPRODUCTID,FBASEUNITID,FBOMID,FLOT,FMTONO,FAUXPROPID,");
            sbql.AppendFormat("FSALEORDERAMOUNT,FSALEORDERQTY,FSALEORDERPRICE,");
            sbql.AppendFormat("FOUTSALEAMOUNT,FOUTSALEQTY,FOUTSALEPRICE,");
            sbql.AppendFormat("FRETSALEAMOUNT,FRETSALEQTY,FRETSALEPRICE,");
            sbql.AppendFormat("FSALEAMOUNT,FSALEQTY,FSALEPRICE,");
            sbql.AppendFormat("FCOSTAMOUNT,FCOSTPRICE,");
            sbql.AppendFormat("FSALESPROFIT,FPROFITRATE,");
            sbql.AppendFormat("FSALENETINCOME,FNETINCOMERATE,");
            sbql.AppendFormat("FSRCCURRENCYID,FTAXRATE,FTARGETCURRENCYID,");
            sbql.AppendFormat("FAMOUNTDIGITS,FPRICEDIGITS,FRATETYPEID,FLINEDATATYPE ");
            FINDBUtils.ExecuteWithTime(Context,sbql.ToString());

        }

        /// <summary>
        /// 添加合计行
        /// </summary>
        /// <param name="tempTable"></param>
        private void InsertSummation(string tempTable)
        {
            // No grouping selected means no sum rows.
            string group = GetGroupByKey();
            if (string.IsNullOrWhiteSpace(group))
            {
                return;
            }
            StringBuilder sbql = new StringBuilder();
            sbql.AppendFormat("INSERT /*+append*/ INTO {0}", tempTable);
            sbql.AppendFormat("( ");
            // When grouping by order, the sum row also gets line number '0', so it shares the
            // order number with its detail rows and has its own line number.
            sbql.AppendFormat("{0},", string.Format("{0}{1}", group, FilterCondition.GroupBy.Equals(SaleProfitGroupBy.SalesOrderEntry) ? ",FSALEORDERSEQ" : string.Empty));
            sbql.AppendFormat("FSALEORDERAMOUNT,FSALEORDERQTY,FSALEORDERPRICE,");
            sbql.AppendFormat("FOUTSALEAMOUNT,FOUTSALEQTY,FOUTSALEPRICE,");
            sbql.AppendFormat("FRETSALEAMOUNT,FRETSALEQTY,FRETSALEPRICE,");
            sbql.AppendFormat("FSALEAMOUNT,FSALEQTY,FSALEPRICE,");
            sbql.AppendFormat("FCOSTAMOUNT,FPRIODAMOUNT,");
            sbql.AppendFormat("FSALENETINCOME,FLINEDATATYPE,FAMOUNTDIGITS,FPRICEDIGITS");
            sbql.AppendFormat(") ");
            sbql.AppendFormat("SELECT ");
            sbql.AppendFormat("{0},", string.Format("{0}{1}", group, FilterCondition.GroupBy.Equals(SaleProfitGroupBy.SalesOrderEntry) ? ",'0' as FSALEORDERSEQ" : string.Empty));
            sbql.AppendFormat("SUM(FSALEORDERAMOUNT),SUM(FSALEORDERQTY),");
            // Sum-row prices are recomputed from the summed amounts and quantities, not averaged,
            // and rounded to 10 places, the column scale. Lines of 100 for 1 unit and 300 for 2
            // units give 400/3 = 133.3333333333.
            sbql.AppendFormat(" case SUM(FSALEORDERQTY) when 0 then 0 else ROUND(SUM(FSALEORDERAMOUNT)/SUM(FSALEORDERQTY),10) end,");
            sbql.AppendFormat("SUM(FOUTSALEAMOUNT),SUM(FOUTSALEQTY),");
            sbql.AppendFormat("CASE SUM(FOUTSALEQTY) WHEN 0 THEN 0 ELSE ROUND(SUM(FOUTSALEAMOUNT)/SUM(FOUTSALEQTY),10) END,");
            sbql.AppendFormat("SUM(FRETSALEAMOUNT),SUM(FRETSALEQTY),");
            sbql.AppendFormat("CASE SUM(FRETSALEQTY) WHEN 0 THEN 0 ELSE ROUND(SUM(FRETSALEAMOUNT)/SUM(FRETSALEQTY),10) END,");
            sbql.AppendFormat("SUM(FSALEAMOUNT),SUM(FSALEQTY),");
            sbql.AppendFormat("CASE SUM(FSALEQTY) WHEN 0 THEN 0 ELSE ROUND(SUM(FSALEAMOUNT)/SUM(FSALEQTY),10) END,");
            sbql.AppendFormat("SUM(FCOSTAMOUNT),SUM(FPRIODAMOUNT),");
            sbql.AppendFormat("SUM(FSALENETINCOME),{0} AS FLINEDATATYPE, ", (int)LineDataType.SumLine);
            // The highest digits in the group carry over so the sum row has a precision to display
            // with. Columns not listed take the table defaults, so the item id and entry id are 0.
            sbql.AppendFormat(" max(FAMOUNTDIGITS),max(FPRICEDIGITS)");
            sbql.AppendFormat("FROM {0} ", tempTable);
            // Counts exactly one row per order entry: its item-0 original row or its subtotal row.
            // Per-item rows are left out so nothing is counted twice.
            sbql.AppendFormat("WHERE (FLINEDATATYPE={0} AND FEXPENSEITEMID =0) ", (int)LineDataType.OriginalData);
            sbql.AppendFormat("OR FLINEDATATYPE={0} ", (int)LineDataType.ExpenseSubtotalLine);
            sbql.AppendFormat("GROUP BY {0} ", group);
            FINDBUtils.ExecuteWithTime(this.Context, sbql.ToString());
        }

        /// <summary>
        /// 获取合计条件分组Sql
        /// </summary>
        /// <returns></returns>
        private string GetGroupByKey()
        {
            // Maps the grouping choice to a column present in both the temp and report tables. The
            // result is used as the GROUP BY and as the match key for sum-row expense updates.
            switch (FilterCondition.GroupBy)
            {
                case SaleProfitGroupBy.Material:
                    return "FPRODUCTID";
                case SaleProfitGroupBy.Customer:
                    return "FCUSTOMERID";
                case SaleProfitGroupBy.SalesMan:
                    return "FSALERID";
                case SaleProfitGroupBy.SalesDepartment:
                    return "FSALEDEPTID";
                case SaleProfitGroupBy.SalesOrderEntry:
                    return "FSALEORDERNO";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取排序语句部件
        /// </summary>
        /// <returns></returns>
        private string GetOrderBy()
        {
            // The report's row order sorts by the group column first, then by order entry, then by
            // line type. With no grouping it sorts by entry id and line type only.
            string group = string.Empty;
            switch (FilterCondition.GroupBy)
            {
                case SaleProfitGroupBy.Material:
                    group = "FPRODUCTID,FSALEORDERBILLENTRYID DESC,FLINEDATATYPE ASC";
                    break;
                case SaleProfitGroupBy.Customer:
                    group = "FCUSTOMERID,FSALEORDERBILLENTRYID DESC,FLINEDATATYPE ASC";
                    break;
                case SaleProfitGroupBy.SalesMan:
                    group = "FSALERID,FSALEORDERBILLENTRYID DESC,FLINEDATATYPE ASC";
                    break;
                case SaleProfitGroupBy.SalesDepartment:
                    group = "FSALEDEPTID,FSALEORDERBILLENTRYID DESC,FLINEDATATYPE ASC";
                    break;
                case SaleProfitGroupBy.SalesOrderEntry:
                    group = "FSALEORDERNO,FSALEORDERSEQ DESC,FLINEDATATYPE ASC";
                    break;
                default:
                    group = "FSALEORDERBILLENTRYID,FLINEDATATYPE ASC";
                    break;
            }
            return group;
        }

        /// <summary>
        /// 获取销售订单过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetPeriodFilter()
        {
            // Encodes year and period as year*100+period so one numeric range covers whole periods
            // across years. Start year 10 period 3 is 1003 and end year 10 period 12 is 1012; year
            // 11 period 1 is 1101 and falls outside. This holds only while periods stay below 100.
            StringBuilder sbql = new StringBuilder();

            // 根据会计政策的开始期间和结束期间 取包含订单时间末期间的有效期间
            sbql.AppendFormat(@" ACCTG.FYEAR*100+ACCTG.FPERIOD>={0} and ACCTG.FYEAR*100+ACCTG.FPERIOD<={1}", FilterCondition.StartYear * 100 + FilterCondition.StartPeriod, FilterCondition.EndYear * 100 + FilterCondition.EndPeriod);

            return sbql.ToString();
        }

        /// <summary>
        /// 费用分摊结果信息信息
        /// </summary>
        /// <param name="strSalesOrderBizFlowTable"></param>
        private string GetExpenseAllocatedSql(string strSalesOrderBizFlowTable)
        {
            // Resolves the current and history (_H) allocation tables through GetSplitTable. The
            // queries below read both so allocations from either are included.
            string strExpAllSend = base.GetSplitTable("T_CB_EXPALLORESULTSEND");
            string strExpAllRec = base.GetSplitTable("T_CB_EXPALLORESULTREC");
            string strCostAllSend = base.GetSplitTable("T_CB_COSTALLORESULTSEND");
            string strCostAllRec = base.GetSplitTable("T_CB_COSTALLORESULTREC");
            string strCostAllRecEXP = base.GetSplitTable("T_CB_COSTALLORESULTRECEXP");
            string strExpAllSendHis = base.GetSplitTable("T_CB_EXPALLORESULTSEND_H");
            string strExpAllRecHis = base.GetSplitTable("T_CB_EXPALLORESULTREC_H");
            string strCostAllSendHis = base.GetSplitTable("T_CB_COSTALLORESULTSEND_H");
            string strCostAllRecHis = base.GetSplitTable("T_CB_COSTALLORESULTREC_H");
            string strCostAllRecEXPHis = base.GetSplitTable("T_CB_COSTALLORESULTRECEXP_H");
            // Shared tail for every branch: the allocation's out-stock accounting record must fall
            // in the selected period range and belong to the selected accounting system,
            // organization and policy.
            string strSource = string.Format(
                          @"INNER JOIN T_HS_OUTACCTG ACCTG ON ACCTG.FID=SEN.FOUTACCTGID
                                                 INNER JOIN T_HS_CALDIMENSIONS CAL ON CAL.FDIMENSIONID=ACCTG.FDIMENSIONID and {3}
                                                 WHERE CAL.FACCTSYSTEMID={0} AND CAL.FFINORGID={1} AND CAL.FACCTPOLICYID={2}",
                                                    this.FilterCondition.AcntSystemId,
                                                    this.FilterCondition.AcntOrgId,
                                                    this.FilterCondition.AcntPolicyId,
                                                    GetPeriodFilter());

            //3-5库 直销出库与销售订单
            StringBuilder sbql = new StringBuilder();
            #region 所有费用分配结果（直接计入产品+基础费用+过程损耗）
            // Eight branches are combined by UNION ALL: expense allocations and the expense detail
            // of cost allocations, each from current and history tables, for out-stock ('TSO') and
            // return ('TSR') product dimensions. The outer GROUP BY leaves one row per expense
            // item and order entry.
            sbql.AppendLine("SELECT FEXPENSEITEMID,FBILLENTRYID,SUM(FAMOUNT) AS FAMOUNT");
            sbql.AppendLine(" FROM (");
            sbql.AppendLine(" SELECT REC.FEXPENSEITEMID,BIZOUT.FBILLENTRYID,SUM(REC.FAMOUNT) AS FAMOUNT");
            sbql.AppendFormat(" FROM {0} SEN", strExpAllSend);
            sbql.AppendFormat(" INNER JOIN {0} REC ON SEN.FSENDID=REC.FSENDID", strExpAllRec);
            sbql.AppendLine(" INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FPRODUCTDIMEID=REC.FPRODUCTDIMEID AND DIM.FPROORDERTYPE='TSO'");
            // BIZOUT maps the dimension's out-stock entry back to its sales order entry,
            // substituting child rows for parent rows as built in
            // SalesBizFlowOutChildQueryForAmount.
            sbql.AppendFormat(" INNER JOIN ({0}) BIZOUT ON DIM.FBILLENTRYID=BIZOUT.FOUTRETENTRYID",
                                    SalesBizFlowOutChildQueryForAmount(strSalesOrderBizFlowTable));

            sbql.AppendFormat(" {0}", strSource);
            sbql.AppendLine(" GROUP BY REC.FEXPENSEITEMID,BIZOUT.FBILLENTRYID");

            sbql.AppendLine(" UNION ALL ");

            sbql.AppendLine(" SELECT REC.FEXPENSEITEMID,BIZOUT.FBILLENTRYID,SUM(REC.FAMOUNT) AS FAMOUNT");
            sbql.AppendFormat(" FROM {0} SEN", strExpAllSendHis);
            sbql.AppendFormat(" INNER JOIN {0} REC ON SEN.FSENDID=REC.FSENDID", strExpAllRecHis);
            sbql.AppendLine(" INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FPRODUCTDIMEID=REC.FPRODUCTDIMEID AND DIM.FPROORDERTYPE='TSO'");
            sbql.AppendFormat(" INNER JOIN ({0}) BIZOUT ON DIM.FBILLENTRYID=BIZOUT.FOUTRETENTRYID",
                                    SalesBizFlowOutChildQueryForAmount(strSalesOrderBizFlowTable));

            sbql.AppendFormat(" {0}", strSource);
            sbql.AppendLine(" GROUP BY REC.FEXPENSEITEMID,BIZOUT.FBILLENTRYID");

            sbql.AppendLine(" UNION ALL");

            // Cost-allocation branches take the expense item and amount from the RECE detail table
            // joined by FRECID, not from REC itself.
            sbql.AppendLine(" SELECT RECE.FEXPENSEITEMID,BIZOUT.FBILLENTRYID,SUM(RECE.FAMOUNT) AS FAMOUNT");
            sbql.AppendFormat(" FROM {0} SEN", strCostAllSend);
            sbql.AppendFormat(" INNER JOIN {0} REC ON SEN.FSENDID=REC.FSENDID", strCostAllRec);
            sbql.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", strCostAllRecEXP);
            sbql.AppendLine(" INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FPRODUCTDIMEID=REC.FPRODUCTDIMEID AND DIM.FPROORDERTYPE='TSO'");
            sbql.AppendFormat(" INNER JOIN ({0}) BIZOUT ON DIM.FBILLENTRYID=BIZOUT.FOUTRETENTRYID",
                                    SalesBizFlowOutChildQueryForAmount(strSalesOrderBizFlowTable));

            sbql.AppendFormat(" {0}", strSource);
            sbql.AppendLine(" GROUP BY RECE.FEXPENSEITEMID,BIZOUT.FBILLENTRYID");

            sbql.AppendLine(" UNION ALL");

            sbql.AppendLine(" SELECT RECE.FEXPENSEITEMID,BIZOUT.FBILLENTRYID,SUM(RECE.FAMOUNT) AS FAMOUNT");
            sbql.AppendFormat(" FROM {0} SEN", strCostAllSendHis);
            sbql.AppendFormat(" INNER JOIN {0} REC ON SEN.FSENDID=REC.FSENDID", strCostAllRecHis);
            sbql.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", strCostAllRecEXPHis);
            sbql.AppendLine(" INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FPRODUCTDIMEID=REC.FPRODUCTDIMEID AND DIM.FPROORDERTYPE='TSO'");
            sbql.AppendFormat(" INNER JOIN ({0}) BIZOUT ON DIM.FBILLENTRYID=BIZOUT.FOUTRETENTRYID",
                                    SalesBizFlowOutChildQueryForAmount(strSalesOrderBizFlowTable));

            sbql.AppendFormat(" {0}", strSource);
            sbql.AppendLine(" GROUP BY RECE.FEXPENSEITEMID,BIZOUT.FBILLENTRYID ");

            sbql.AppendLine(" UNION ALL");

            sbql.AppendLine(" SELECT REC.FEXPENSEITEMID,BIZOUT.FBILLENTRYID,SUM(REC.FAMOUNT) AS FAMOUNT");
            sbql.AppendFormat(" FROM {0} SEN", strExpAllSend);
            sbql.AppendFormat(" INNER JOIN {0} REC ON SEN.FSENDID=REC.FSENDID", strExpAllRec);
            // Return branches use the same structure, but with 'TSR' dimensions and the
            // return-entry mapping.
            sbql.AppendLine(" INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FPRODUCTDIMEID=REC.FPRODUCTDIMEID AND DIM.FPROORDERTYPE='TSR'");
            sbql.AppendFormat(" INNER JOIN ({0}) BIZOUT ON DIM.FBILLENTRYID=BIZOUT.FOUTRETENTRYID",
                                    SalesBizFlowRetChildQueryForAmount(strSalesOrderBizFlowTable));

            sbql.AppendFormat(" {0}", strSource);
            sbql.AppendLine(" GROUP BY REC.FEXPENSEITEMID,BIZOUT.FBILLENTRYID");

            sbql.AppendLine(" UNION ALL ");

            sbql.AppendLine(" SELECT REC.FEXPENSEITEMID,BIZOUT.FBILLENTRYID,SUM(REC.FAMOUNT) AS FAMOUNT");
            sbql.AppendFormat(" FROM {0} SEN", strExpAllSendHis);
            sbql.AppendFormat(" INNER JOIN {0} REC ON SEN.FSENDID=REC.FSENDID", strExpAllRecHis);
            sbql.AppendLine(" INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FPRODUCTDIMEID=REC.FPRODUCTDIMEID AND DIM.FPROORDERTYPE='TSR'");
            sbql.AppendFormat(" INNER JOIN ({0}) BIZOUT ON DIM.FBILLENTRYID=BIZOUT.FOUTRETENTRYID",
                                    SalesBizFlowRetChildQueryForAmount(strSalesOrderBizFlowTable));

            sbql.AppendFormat(" {0}", strSource);
            sbql.AppendLine(" GROUP BY REC.FEXPENSEITEMID,BIZOUT.FBILLENTRYID");

            sbql.AppendLine(" UNION ALL");

            sbql.AppendLine(" SELECT RECE.FEXPENSEITEMID,BIZOUT.FBILLENTRYID,SUM(RECE.FAMOUNT) AS FAMOUNT");
            sbql.AppendFormat(" FROM {0} SEN", strCostAllSend);
            sbql.AppendFormat(" INNER JOIN {0} REC ON SEN.FSENDID=REC.FSENDID", strCostAllRec);
            sbql.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", strCostAllRecEXP);
            sbql.AppendLine(" INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FPRODUCTDIMEID=REC.FPRODUCTDIMEID AND DIM.FPROORDERTYPE='TSR'");
            sbql.AppendFormat(" INNER JOIN ({0}) BIZOUT ON DIM.FBILLENTRYID=BIZOUT.FOUTRETENTRYID",
                                    SalesBizFlowRetChildQueryForAmount(strSalesOrderBizFlowTable));

            sbql.AppendFormat(" {0}", strSource);
            sbql.AppendLine(" GROUP BY RECE.FEXPENSEITEMID,BIZOUT.FBILLENTRYID");

            sbql.AppendLine(" UNION ALL");

            sbql.AppendLine(" SELECT RECE.FEXPENSEITEMID,BIZOUT.FBILLENTRYID,SUM(RECE.FAMOUNT) AS FAMOUNT");
            sbql.AppendFormat(" FROM {0} SEN", strCostAllSendHis);
            sbql.AppendFormat(" INNER JOIN {0} REC ON SEN.FSENDID=REC.FSENDID", strCostAllRecHis);
            sbql.AppendFormat(" INNER JOIN {0} RECE ON REC.FRECID=RECE.FRECID", strCostAllRecEXPHis);
            sbql.AppendLine(" INNER JOIN T_CB_PROORDERDIME DIM ON DIM.FPRODUCTDIMEID=REC.FPRODUCTDIMEID AND DIM.FPROORDERTYPE='TSR'");
            sbql.AppendFormat(" INNER JOIN ({0}) BIZOUT ON DIM.FBILLENTRYID=BIZOUT.FOUTRETENTRYID",
                                    SalesBizFlowRetChildQueryForAmount(strSalesOrderBizFlowTable));

            sbql.AppendFormat(" {0}", strSource);
            sbql.AppendLine(" GROUP BY RECE.FEXPENSEITEMID,BIZOUT.FBILLENTRYID ");
            sbql.AppendLine(" ) AS TMP");
            sbql.AppendLine(" GROUP BY FEXPENSEITEMID,FBILLENTRYID");
            #endregion

            // The result is one row per expense item and order entry, which GetBillData joins on
            // FBILLENTRYID to emit one row per item.
            return sbql.ToString();//根据订单明细汇总费用分摊金额
        }

        #region 临时表
        /// <summary>
        /// 生成订单信息临时表，用于保存当前界面的筛选条件暂存数据
        /// </summary>
        private string CreateBillTempTable(string tempTable = null)
        {
            // Without a name, only the column list is returned, for CreateSessionTemplateTable.
            // With a name, a full CREATE TABLE is returned, so both temp tables share a schema and
            // INSERT ... SELECT between them lines up.
            StringBuilder sbql = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(tempTable))
                sbql.AppendFormat("create table {0} ", tempTable);
            sbql.AppendLine("(");
            // Every column other than FDATE defaults to 0 or a blank, so inserts that list only
            // some columns, such as InsertSummation, leave ids, item and amounts at 0.
            sbql.AppendLine("FSETTLEORGID         INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FDATE                DATETIME             NULL,");
            sbql.AppendLine("FSALEORDERNO         NVARCHAR(255)        NOT NULL    DEFAULT ' ',");
            sbql.AppendLine("FSALEORDERSEQ        VARCHAR(30)          NOT NULL    DEFAULT ' ',");
            sbql.AppendLine("FSALEORDERBILLID     INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FSALEORDERBILLENTRYID   INT               NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FCUSTOMERID          INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FSALEDEPTID          INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FSALERID             INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FPRODUCTID           INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FBASEUNITID          INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FBOMID                 INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FLOT                   INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FMTONO                 NVARCHAR(510)        NOT NULL    DEFAULT ' ',");
            sbql.AppendLine("FAUXPROPID             INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine("FAIDPROPERTYFIELD_FNAME      NVARCHAR(510)  NOT NULL    DEFAULT ' ',");//       /物料属性，批号FAUXPROPID，FLOT
            //订单
            sbql.AppendLine(            "FSALEORDERQTY        DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FSALEORDERPRICE      DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FSALEORDERAMOUNT     DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            //出库
            sbql.AppendLine(            "FOUTSALEQTY          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FOUTSALEPRICE        DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FOUTSALEAMOUNT       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            //退货
            sbql.AppendLine(            "FRETSALEQTY          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FRETSALEPRICE        DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FRETSALEAMOUNT       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            //收入（销售）
            sbql.AppendLine(            "FSALEQTY             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FSALEPRICE           DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FSALEAMOUNT          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            //成本
            sbql.AppendLine(            "FCOSTAMOUNT          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FCOSTPRICE           DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            //毛利
            sbql.AppendLine(            "FSALESPROFIT         DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FPROFITRATE          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            //费用
            sbql.AppendLine(            "FEXPENSEITEMID       INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FPRIODAMOUNT         DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FEXPPRICE            DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            //净利
            sbql.AppendLine(            "FSALENETINCOME       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FNETINCOMERATE       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            //原币
            sbql.AppendLine(            "FSRCCURRENCYID       INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FTAXRATE             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FTARGETCURRENCYID    INT                  NOT NULL    DEFAULT 0,");          
            sbql.AppendLine(            "FAMOUNTDIGITS        INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FPRICEDIGITS         INT                  NOT NULL    DEFAULT 0,");
            sbql.AppendLine(            "FRATETYPEID          INT                  NOT NULL    DEFAULT 0,");
            // FLINEDATATYPE tells original, expense-subtotal and sum rows apart, and many updates
            // and filters select rows by it.
            sbql.AppendLine(            "FLINEDATATYPE        INT                  NOT NULL    DEFAULT 0");
            sbql.AppendLine(")");
            return sbql.ToString();
        }

        /// <summary>
        /// 获取费用项目名称及编码
        /// </summary>
        /// <param name="tempTable"></param>
        private void GetExpItemNumberNameIds(string tempTable)
        {
            // The list is rebuilt on every call, so item columns reflect only the current temp
            // table.
            ExpItemNumberNameIds = new List<NumberNameId>();
            StringBuilder sbql = new StringBuilder();
            // DISTINCT gives one entry per expense item found in any temp-table row. The inner
            // join keeps only ids that exist in the expense master, and a missing localized name
            // becomes a single space.
            sbql.AppendFormat(" SELECT DISTINCT TMP.FEXPENSEITEMID, EX.FNUMBER,isnull(EX_L.FNAME,' ') as FNAME ");
            sbql.AppendFormat(" FROM {0} TMP",tempTable);
            sbql.AppendFormat(" INNER JOIN T_BD_EXPENSE EX ON TMP.FEXPENSEITEMID=EX.FEXPID");
            // There is no ORDER BY, so item columns appear in the order the database returns them.
            sbql.AppendFormat(" LEFT JOIN T_BD_EXPENSE_L EX_L ON EX.FEXPID=EX_L.FEXPID AND EX_L.FLOCALEID={0}",Context.UserLocale.LCID);

            NumberNameId item = null;
            using (IDataReader reader = DBUtils.ExecuteReader(Context, sbql.ToString()))
            {
                while (reader.Read())
                {
                    item = new NumberNameId();
                    item.Id = DBReaderUtils.GetValue<long>(reader, "FEXPENSEITEMID");
                    item.Name = DBReaderUtils.GetValue<string>(reader, "FNAME");
                    item.Number = DBReaderUtils.GetValue<string>(reader, "FNUMBER");
                    ExpItemNumberNameIds.Add(item);
                }
                reader.Close();
            }
        }
        #endregion

        #endregion

        #region 临时表

        /// <summary>
        /// 获取销售选中数据的临时表
        /// </summary>
        /// <param name="strSalesOrderTemp"></param>
        private void GetSalesOrderRangeTable(string strSalesOrderTemp)
        {
            // Selects the FENTRYID of each order entry in range. The order must be audited
            // (DocumentStatus.C) and not cancelled (ForbidStatus.A) and dated within the range,
            // and the line's row type must not be 'Son'.
            StringBuilder sbql = new StringBuilder();
            List<SqlParam> paramList = new List<SqlParam>();
            sbql.AppendFormat(" INSERT /*+append*/ INTO {0}(FID)", strSalesOrderTemp);
            sbql.AppendFormat(" SELECT SOE.FENTRYID AS FID");
            sbql.AppendFormat(" FROM T_SAL_ORDER SO ");
            sbql.AppendFormat(" INNER JOIN T_SAL_ORDERentry SOE ON SOE.FID=SO.FID");
            sbql.AppendFormat(" INNER JOIN T_SAL_ORDERentry_F SOE_F ON SOE.FENTRYID=SOE_F.FENTRYID ");
            sbql.AppendFormat(" INNER JOIN T_SAL_ORDERentry_E SOE_E ON SOE.FENTRYID=SOE_E.FENTRYID and  SOE_E.FROWTYPE<>'Son'  ");
            sbql.AppendFormat(" INNER JOIN {0} MAT ON MAT.FMATERIALID=SOE.FMATERIALID ", "t_bd_Material");
            sbql.AppendFormat(" LEFT JOIN {0} CUS ON CUS.FCUSTID=SO.FCUSTID ", "T_BD_CUSTOMER");
            if (!FilterCondition.StartSalesDept.Number.IsNullOrEmptyOrWhiteSpace() || !FilterCondition.EndSalesDept.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.AppendFormat("INNER JOIN {0} DEP ON DEP.FDEPTID=SO.FSALEDEPTID ", "T_BD_DEPARTMENT");
            }
            sbql.AppendFormat("LEFT JOIN V_BD_SALESMAN SALER ON SALER.FID=SO.FSALERID ");
            sbql.AppendFormat(" WHERE SO.FDOCUMENTSTATUS='{0}' ", DocumentStatus.C);
            sbql.AppendFormat(" AND SO.FCANCELSTATUS='{0}' ", ForbidStatus.A);
            sbql.AppendFormat(" AND SO.FDATE>={0} ", FilterCondition.StartDateTime.Value.ToKSQlFormat());
            sbql.AppendFormat(" AND SO.FDATE<={0} ", FilterCondition.EndDateTime.Value.ToKSQlFormat());
            // The text from GetAcctFilterForBizOrg is used as a format string. Its placeholder is
            // filled with the join condition on the line's settlement organization.
            sbql.AppendFormat(GetAcctFilterForBizOrg(FilterCondition), "SOE_F.FSETTLEORGID=acctSubOrg.FSUBORGID");
            // Each bound is added only when set, and passed as a parameter rather than spliced in.
            // Comparisons are on number strings, so they order by text: 'C10' sorts before 'C9'.
            if (!FilterCondition.StartMaterial.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND MAT.FNUMBER >= @StartMaterialNumber");
                paramList.Add(new SqlParam("@StartMaterialNumber", KDDbType.String, FilterCondition.StartMaterial.Number));
            }
            if (!FilterCondition.EndMaterial.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND MAT.FNUMBER <= @EndMaterialNumber");
                paramList.Add(new SqlParam("@EndMaterialNumber", KDDbType.String, FilterCondition.EndMaterial.Number));
            }
            if (!FilterCondition.StartBillNo.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND SO.FBILLNO >= @StartBillNo");
                paramList.Add(new SqlParam("@StartBillNo", KDDbType.String, FilterCondition.StartBillNo));
            }
            if (!FilterCondition.EndBillNo.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND SO.FBILLNO <= @EndBillNo");
                paramList.Add(new SqlParam("@EndBillNo", KDDbType.String, FilterCondition.EndBillNo));
            }
            if (!FilterCondition.StartCustomer.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND CUS.FNUMBER >= @StartCustomerNumber");
                paramList.Add(new SqlParam("@StartCustomerNumber", KDDbType.String, FilterCondition.StartCustomer.Number));
            }
            if (!FilterCondition.EndCustomer.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND CUS.FNUMBER <= @EndCustomerNumber");
                paramList.Add(new SqlParam("@EndCustomerNumber", KDDbType.String, FilterCondition.EndCustomer.Number));
            }
            if (!FilterCondition.StartSalesDept.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND DEP.FNUMBER >= @StartSalesDeptNumber");
                paramList.Add(new SqlParam("@StartSalesDeptNumber", KDDbType.String, FilterCondition.StartSalesDept.Number));
            }
            if (!FilterCondition.EndSalesDept.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND DEP.FNUMBER <= @EndSalesDeptNumber");
                paramList.Add(new SqlParam("@EndSalesDeptNumber", KDDbType.String, FilterCondition.EndSalesDept.Number));
            }
            if (!FilterCondition.StartSaler.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND SALER.FNUMBER >= @StartSalerNumber");
                paramList.Add(new SqlParam("@StartSalerNumber", KDDbType.String, FilterCondition.StartSaler.Number));
            }
            if (!FilterCondition.EndSaler.Number.IsNullOrEmptyOrWhiteSpace())
            {
                sbql.Append(" AND SALER.FNUMBER <= @EndSalerNumber");
                paramList.Add(new SqlParam("@EndSalerNumber", KDDbType.String, FilterCondition.EndSaler.Number));
            }

            FINDBUtils.ExecuteWithTime(Context, sbql.ToString(), paramList);
            // Statistics are refreshed after the bulk insert, since every later query joins this
            // table.
            CommonFunction.GetAnalyzeTableStat(this.Context, strSalesOrderTemp);
        }

        /// <summary>
        /// 获取销售订单业务流程（表结构为单个关联订单，实际是多个关联应收单，所以不能使用这的单，需要统计出来所有的关联应收单）
        /// </summary>
        /// <param name="strSalesOrderTemp"></param>
        private string GetSalesOrderBusinessFlowTable(string strSalesOrderTemp)
        {
            // Asks the business-flow service to build a table that links each order entry in the
            // range table to its related order, return, out-stock and receivable entries, one
            // column per listed table. OnTime comes from the filter.
            IBusinessFlowDataService businessFlowDataService = ServiceHelper.GetService<IBusinessFlowDataService>();
            BuildBFTrackerTempTableArgs args = new BuildBFTrackerTempTableArgs("SAL_SaleOrder", "FSaleOrderEntry", strSalesOrderTemp);
            args.FirstTableName = "T_SAL_ORDERENTRY";
            args.TableNames.Add("T_SAL_ORDERENTRY");
            args.TableNames.Add("T_SAL_RETURNSTOCKENTRY");
            args.TableNames.Add("T_SAL_OUTSTOCKENTRY");
            args.TableNames.Add("t_AR_receivableEntry");
            args.OnTime = this.FilterCondition.OnTime;
            args.IsNewTracker = true;

            BuildBFTrackerTempTableResult result = businessFlowDataService.BuildBFTrackerTempTable(this.Context, args);
            // A null result returns an empty name, and InsertDataToTempTable then stops before
            // inserting data.
            if (result == null)
            {
                return string.Empty;
            }

            string tempTableName = result.TempTableName;
            if (args.IsNewTracker)
            {
                // With the new tracker, an order entry linked to several receivable entries gets
                // extra alias columns. Each alias's distinct non-zero pairs are copied in as new
                // rows under the main t_AR_receivableEntry column, so queries that read only that
                // column still reach every receivable.
                if (result.RepeateColumnAlias.ContainsKey("t_AR_receivableEntry"))
                {
                    List<string> aliasList = result.RepeateColumnAlias["t_AR_receivableEntry"];
                    // The main column's own name is removed from the alias list so it is not
                    // copied onto itself.
                    aliasList.Remove("t_AR_receivableEntry");
                    if (aliasList != null && aliasList.Any())
                    {
                        foreach (string ciphertextItem in aliasList)
                        {
                            int rowConut = DBUtils.Execute(Context, string.Format("select count(*) from {0} ", tempTableName));
                            string _sql = string.Format(
                                    @"insert into {0} (t_Sal_Orderentry,t_Ar_Receivableentry)
                                   select distinct T_SAL_ORDERENTRY,{1} FROM {0}  WHERE {1}>0", tempTableName, ciphertextItem, rowConut);
                            DBUtils.Execute(Context, _sql);
                        }
                    }
                }
            }

            return tempTableName;
        }
        #endregion

        #region 中间方法
        private void GetAmountDate()
        {
            // The revenue window starts at the later of the order start date and the start of the
            // start period, with the time dropped. It ends at the end date of the end period. Both
            // become literal SQL timestamps such as {ts'yyyy-MM-dd'}, compared as start <= FDATE <
            // end.
            JSONObject startDate = AppServiceContext.CommonService.GetPeriodDateNext(this.Context, this.FilterCondition.AcntPolicyId, this.FilterCondition.StartYear, this.FilterCondition.StartPeriod);

            DateTime startPeriodDate = Convert.ToDateTime(startDate["startDate"]);
            DateTime orderStartDate = Convert.ToDateTime(this.FilterCondition.StartDateTime);
            if (orderStartDate > startPeriodDate)
            {
                this.AmountStartDate = "{ts'" + orderStartDate.ToString("yyyy-MM-dd") + "'}";
            }
            else
            {
                this.AmountStartDate = "{ts'" + startPeriodDate.ToString("yyyy-MM-dd") + "'}";
            }

            JSONObject endDate = AppServiceContext.CommonService.GetPeriodDateNext(this.Context, this.FilterCondition.AcntPolicyId, this.FilterCondition.EndYear, this.FilterCondition.EndPeriod);
            this.AmountEndDate = "{ts'" + Convert.ToDateTime(endDate["endDate"]).ToString("yyyy-MM-dd") + "'}";
        }

        /// <summary>
        /// Maps each order entry to out-stock entries for allocation matching. For a 'Parent' row
        /// the LEFT JOIN yields one row per child with the child's entry id; other rows keep their
        /// own id. A parent without children yields a null id, which matches no allocation.
        /// </summary>
        private string SalesBizFlowOutChildQueryForAmount(string strSalesOrderBizFlowTable)
        {
            return string.Format(@" SELECT DISTINCT BIZ.T_SAL_ORDERENTRY AS FBILLENTRYID,CASE P.FROWTYPE WHEN 'Parent' THEN C.FENTRYID ELSE P.FENTRYID END AS FOUTRETENTRYID 
                                         FROM {0} BIZ 
                                         INNER JOIN T_SAL_OUTSTOCKENTRY_F P ON BIZ.T_SAL_OUTSTOCKENTRY = P.FENTRYID
                                         LEFT JOIN T_SAL_OUTSTOCKENTRY_F C ON P.FROWID = C.FPARENTROWID ", strSalesOrderBizFlowTable);
        }

        /// <summary>
        /// The same parent-to-child substitution, applied to return-stock entries.
        /// </summary>
        private string SalesBizFlowRetChildQueryForAmount(string strSalesOrderBizFlowTable)
        {
            return string.Format(@" SELECT DISTINCT BIZ.T_SAL_ORDERENTRY AS FBILLENTRYID,CASE P.FROWTYPE WHEN 'Parent' THEN C.FENTRYID ELSE P.FENTRYID END AS FOUTRETENTRYID 
                                         FROM {0} BIZ 
                                         INNER JOIN T_SAL_RETURNSTOCKENTRY_F P ON BIZ.T_SAL_RETURNSTOCKENTRY = P.FENTRYID
                                         LEFT JOIN T_SAL_RETURNSTOCKENTRY_F C ON P.FROWID = C.FPARENTROWID ", strSalesOrderBizFlowTable);
        }

        /// <summary>
        /// Distinct order-to-out-stock pairs straight from the link table. Zero ids, including
        /// those cleared by ClearInnerIosBillEntryID, stay in but join to no out-stock entry.
        /// </summary>
        private string SalesBizFlowOutChildQuery(string strSalesOrderBizFlowTable)
        {
            return string.Format(@"SELECT DISTINCT T_SAL_ORDERENTRY AS FBILLENTRYID,T_SAL_OUTSTOCKENTRY AS FOUTRETENTRYID 
                                    FROM {0}", strSalesOrderBizFlowTable);
        }

        private string SalesBizFlowRetChildQuery(string strSalesOrderBizFlowTable)
        {
            return string.Format(@"SELECT DISTINCT T_SAL_ORDERENTRY AS FBILLENTRYID,T_SAL_RETURNSTOCKENTRY AS FOUTRETENTRYID 
                                    FROM {0}", strSalesOrderBizFlowTable);
        }

        /// <summary>
        /// Distinct order-to-receivable pairs, including the rows added for alias columns in
        /// GetSalesOrderBusinessFlowTable. These drive all three revenue statements.
        /// </summary>
        private string SalesBizFlowReceiveChildQuery(string strSalesOrderBizFlowTable)
        {
            return string.Format(@"SELECT DISTINCT T_SAL_ORDERENTRY AS FBILLENTRYID,t_AR_receivableEntry AS FRECENTRYID 
                                    FROM {0}", strSalesOrderBizFlowTable);
        }
        #endregion 
    }
}
