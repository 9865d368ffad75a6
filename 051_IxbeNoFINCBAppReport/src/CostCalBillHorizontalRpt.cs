/*
 * Builds a horizontal cost calculation report for production orders. Each row is one order or one
 * summary group, with quantity, amount and unit cost for opening work in process, opening
 * adjustment, current input, cumulative input, closing work in process, current completion and
 * cumulative completion, and each amount is split into one column per cost item.
 * BuilderReportSqlAndTempTable drives the work: it turns the filter into a
 * CostCalBillFilterCondition, stages order rows and per-cost-item detail in temporary tables,
 * pivots the detail into prefix-plus-cost-item columns, and writes the result into the report
 * table. GetReportHeaders, GetSummaryColumnInfo and GenerateDecimalControlField then describe
 * those same columns from the FilterCondition, onlyShowCurInfo, FieldProjects and CostItemDic
 * state the data build left behind, so they must run after it.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using System.Data;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using Kingdee.BOS.App.Data;
using IxbeNo.FIN.Core;
using System.ComponentModel;
using IxbeNo.FIN.Core.Object.Acctg;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// Report service whose members share state across framework calls. Initialize fills
    /// FieldProjects once. Each data build resets FilterCondition, CostItemDic, CostItemIds,
    /// PriceDigits, EnabledActiveCost and onlyShowCurInfo, and the header, summary and precision
    /// methods then read those values.
    /// </summary>
    [Description("成本计算单横向展示报表")]
    public class CostCalBillHorizontalRpt : AbstractCBReportService
    {
        #region 环境------------------------------------------------------
        /// <summary>
        /// 过滤条件
        /// </summary>
        protected CostCalBillFilterCondition FilterCondition { get; set; }
        /// <summary>
        /// Supplies the source table names (CB_PROORDERINFO, CB_CostCalExpense,
        /// CB_CostCalExpenseDetail) that the staging queries select from; it is rebuilt from
        /// FilterCondition on every data build.
        /// </summary>
        protected CostCalBillRptPara CostCalRptPara { get; set; }
        /// <summary>
        /// 成本项目字典，key值为成本项目id，value值为成本项目名称
        /// </summary>
        public IEnumerable<KeyValuePair<long, string>> CostItemDic { get; set; }
        /// <summary>
        /// 成本项目id
        /// </summary>
        public List<long> CostItemIds { get; set; }
        /// <summary>
        /// Filter expression taken from the filter parameter. BuildConditionTabFilter applies it as
        /// a SQL WHERE clause over the staged rows, and when it is empty that step is skipped
        /// entirely.
        /// </summary>
        protected string FilterString = string.Empty;
        /// <summary>
        /// 分拆列属性
        /// </summary>
        public Dictionary<int, DecimalFieldProperty> FieldProjects { get; set; }
        private string assiPropSpliteTable = string.Empty;
        /// <summary>
        /// 单位成本进度数
        /// </summary>
        protected int PriceDigits { get; set; }
        /// <summary>
        /// 是否启用作业成本
        /// </summary>
        protected bool EnabledActiveCost { get; set; }
        /// <summary>
        /// 仅展示当期，本期投入列
        /// </summary>
        private bool onlyShowCurInfo = false;
        #endregion

        /// <summary>
        /// Runs before any data build. The split-column definitions must exist from here on,
        /// because the header, summary and SQL builders index FieldProjects directly by the keys 1
        /// to 6 and 10.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Columns are not taken from a designer layout. GetReportHeaders builds them on every
            // call, since their number depends on the cost items found by the last data build.
            this.ReportProperty.IsUIDesignerColumns = false;
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_NORMAL;
            // Fills FieldProjects. A subclass may override InitalFieldProperty to change prefixes,
            // but it must keep the keys 1 to 6 and 10, which are looked up by number throughout
            // this class.
            InitalFieldProperty();
            assiPropSpliteTable = string.Empty;
        }

        #region 报表据
        /// <summary>
        /// 根据前台传回来的小抬头的条件参数，设置报表大抬头内容
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitles = new ReportTitles();
            // FilterCondition is the object filled by the last data build. When its IsValid check
            // fails, the title set is returned with no entries and the custom filter is not read.
            if (!FilterCondition.IsValid())
            {
                return reportTitles;
            }
            // Each title takes the Name of a base-data object held in the custom filter: the
            // accounting system, the accounting organization, the policy and the currency chosen
            // on the filter screen.
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            
            //core账簿方案参数设置
            reportTitles.AddTitle("FACCTGSYSTEMNAME",
                customFilter.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());
            reportTitles.AddTitle("FACCTGORGNAME",
                customFilter.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());
            reportTitles.AddTitle("FACCTPOLICYNAME",
                customFilter.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());
            reportTitles.AddTitle("FCurrencyNAME",
                customFilter.GetValue<DynamicObject>("CurrencyID")["Name"].ToString());

            // The period title shows start and end year and period from FilterCondition, formatted
            // by a localized template that takes these four arguments in order.
            reportTitles.AddTitle("FPERIOD",
                string.Format(ResManager.LoadKDString("{0}年{1}期-{2}年{3}期", "003215000009708",
                SubSystemType.FIN), FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod));
            return reportTitles;

        }
        /// <summary>
        /// Copies the custom filter into a CostCalBillFilterCondition and derives the values the
        /// SQL needs: dimension id, accounting-period ids, amount digits and the onlyShowCurInfo
        /// flag. BuilderReportSqlAndTempTable passes FilterCondition itself as condition, so the
        /// later reads of FilterCondition in this method see the values just written.
        /// </summary>
        public override void ConvertCustomFilterToCondition(IRptParams filter,
            AbstractFilterCondition condition)
        {
            // Cleared first so an expression from a previous run is not reused when this call
            // returns early.
            FilterString = string.Empty;
            var befilter = condition as CostCalBillFilterCondition;
            // With no custom filter, the condition keeps whatever values it had and FilterString
            // stays empty.
            if (filter == null ||
                filter.FilterParameter == null ||
                filter.FilterParameter.CustomFilter == null)
            {
                return;
            }
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // The *_Id properties hold the selected base-data ids. The property of the same name
            // without _Id holds the object itself, which is read below for its Number.
            befilter.AcntSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id");
            befilter.AcntOrgId = customFilter.GetValue<long>("ACCTGORGID_Id");
            befilter.AcntPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id");
            befilter.CurrencyId = customFilter.GetValue<long>("CurrencyID_Id");
            befilter.Year = customFilter.GetValue<int>("Year");
            befilter.Period = customFilter.GetValue<int>("Period");
            befilter.EndYear = customFilter.GetValue<int>("ENDYEAR");
            befilter.EndPeriod = customFilter.GetValue<int>("ENDPERIOD");
            // The cost dimension is resolved from system, organization and policy. It selects the
            // accounting periods loaded below and the T_HS_OUTACCTG rows in BuildOrderInfoRows.
            befilter.DimeId = IxbeNo.FIN.App.Core.CommonFunction.GetDimensionIDByAcctPolicy(this.Context, befilter.AcntSystemId,
                befilter.AcntOrgId, befilter.AcntPolicyId);

            // SumGist picks the grouping in InsertSumRows. Empty means detail rows, "1" means by
            // product, "2" means by cost center and product, and "3" means by cost center.
            befilter.SumGist = customFilter.GetValue<string>("SumGist", string.Empty);

            // When true, BuildOrderInfoRows keeps only rows with a nonzero current input or
            // completion.
            befilter.NoInCompNoShow = customFilter.GetValue<bool>("NOINCOMPNOSHOW", false);

            // Range bounds are stored as Number codes and compared as strings in SQL. An id of 0
            // means no bound was chosen, and the bound is left unset.
            if (customFilter.GetValue<long>("STARTCOSTCID_Id") > 0)
            {
                befilter.StartCostCenterNo = ((DynamicObject)customFilter["STARTCOSTCID"])["Number"].ToString();
            }
            if (customFilter.GetValue<long>("ENDCOSTCID_Id") > 0)
            {
                befilter.EndCostCenterNo = ((DynamicObject)customFilter["ENDCOSTCID"])["Number"].ToString();
            }
            // CostItems becomes the id list that restricts the split columns. When the selection
            // is empty the property is left as it is, and BuildCostItemDic then loads every cost
            // item.
            if (!customFilter.GetValue<DynamicObjectCollection>("CostItems").IsEmpty())
            {
                befilter.CostItems = (customFilter["CostItems"] as DynamicObjectCollection).Select(o => Convert.ToInt64(o["CostItems_Id"])).ToList();
            }
            if (customFilter.GetValue<long>("STARTMATERIALID_Id") > 0)
            {
                befilter.StartProductNumber = ((DynamicObject)customFilter["STARTMATERIALID"])["Number"].ToString();
            }
            if (customFilter.GetValue<long>("ENDMATERIALID_Id") > 0)
            {
                befilter.EndProductNumber = ((DynamicObject)customFilter["ENDMATERIALID"])["Number"].ToString();
            }
            befilter.StartBillNo = customFilter.GetValue<string>("STARTPROORDERID");
            befilter.EndBillNo = customFilter.GetValue<string>("ENDPROORDERID");
            // A comma-separated type list such as A,B is turned into the SQL literal list 'A','B'.
            // Embedded single quotes are doubled, and the result is inserted into the IN clause
            // built by ProductionTypeFilter.
            if (customFilter.GetValue<string>("PROORDERTYPE", string.Empty).Length > 0)
            {
                var list = (customFilter["PROORDERTYPE"]).ToString().Split(',');
                befilter.ProductionType = "'" + string.Join("','", list.Select(o => o.Replace("'", "''"))) + "'";
            }
            befilter.OutSrcProductionType = customFilter.GetValue<string>("FOUTSRCMULCOMBOX", string.Empty);
            // Loads the accounting periods of the dimension. The start and end ids below are
            // chosen from this array in the order it is returned.
            var acctgs = IxbeNo.FIN.App.Core.CommonFunction.GetOrmInfos<Hs_OutAcctgTable>(Context
                , string.Format("FDIMENSIONID={0} ", befilter.DimeId));
            befilter.StartAcctgId = GetStartAcctgId(acctgs);
            befilter.EndAcctgId = GetEndAcctgId(acctgs);
            // Only stored once the filter parameter is known to be present.
            FilterString = filter.FilterParameter.FilterString;

            // Amount precision comes from the selected currency. InsertRptTableName writes it into
            // every report row as FAMOUNTDIGITS.
            befilter.AmountDigits = GetAmountDigits();

            // Looks for a FYearPeriod column among the columns the filter keeps for display; the
            // key comparison ignores case.
            var yearPeriodColumn = filter.FilterParameter.ColumnInfo.Where(o => o.Key.Equals("FYearPeriod", StringComparison.OrdinalIgnoreCase)).ToList();
            onlyShowCurInfo = false;
            // onlyShowCurInfo becomes true only when the year-period column is absent and a
            // SumGist grouping is chosen. Headers then keep just current input and current
            // completion, and grouping no longer splits by year and period.
            if (yearPeriodColumn == null || yearPeriodColumn.Count <= 0)   //当期未选择期间列时，为仅展示本期投入
            {
                if (!string.IsNullOrWhiteSpace(FilterCondition.SumGist))
                {
                    onlyShowCurInfo = true;
                }
            }
        }
        /// <summary>
        /// Declares SUM totals for every quantity, amount and split column. The split entries are
        /// named by BuildSummaryFields from a FieldProjects entry and CostItemDic, so CostItemDic
        /// must already hold the cost items kept by the last data build.
        /// </summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            List<SummaryField> summaryColumnInfo = new List<SummaryField>();
            summaryColumnInfo.Add(new SummaryField("FPlanQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));

            //统计分拆列
            summaryColumnInfo.Add(new SummaryField("FBeginQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            // Adds one SUM entry per cost item with the FBEGIN prefix; for example, cost item 7
            // gives FBEGIN7.
            BuildSummaryFields(summaryColumnInfo, FieldProjects[1]);
            summaryColumnInfo.Add(new SummaryField("FBeginAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));

            summaryColumnInfo.Add(new SummaryField("FAdjCurrInputQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            BuildSummaryFields(summaryColumnInfo, FieldProjects[2]);
            summaryColumnInfo.Add(new SummaryField("FAdjCurrInputAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));

            summaryColumnInfo.Add(new SummaryField("FCurrInputQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            BuildSummaryFields(summaryColumnInfo, FieldProjects[3]);
            summaryColumnInfo.Add(new SummaryField("FCurrInputAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));

            summaryColumnInfo.Add(new SummaryField("FSumInputQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            BuildSummaryFields(summaryColumnInfo, FieldProjects[4]);
            summaryColumnInfo.Add(new SummaryField("FSumInputAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));

            summaryColumnInfo.Add(new SummaryField("FEndQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            BuildSummaryFields(summaryColumnInfo, FieldProjects[5]);
            summaryColumnInfo.Add(new SummaryField("FEndAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));

            summaryColumnInfo.Add(new SummaryField("FCompleteQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            BuildSummaryFields(summaryColumnInfo, FieldProjects[6]);
            summaryColumnInfo.Add(new SummaryField("FCompleteAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));

            summaryColumnInfo.Add(new SummaryField("FSumCompleteQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            BuildSummaryFields(summaryColumnInfo, FieldProjects[10]);
            summaryColumnInfo.Add(new SummaryField("FSumCompleteAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            return summaryColumnInfo;
        }

        /// <summary>
        /// 设置报表列头内容，标题/单据类型/品名/成本中心
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // Headers depend on FilterCondition, onlyShowCurInfo and CostItemDic from the last
            // data build. Every column key must equal a column name written by InsertRptTableName.
            ReportHeader reportHeader = new ReportHeader();

            // The year-period column is always offered. ConvertCustomFilterToCondition checks
            // whether the user kept it when it sets onlyShowCurInfo.
            reportHeader.AddChild("FYearPeriod", new LocaleValue(ResManager.LoadKDString("年期", "003215000010514",
                SubSystemType.FIN)));

            // Order-level columns are shown only for detail rows, because with a SumGist grouping
            // InsertSumRows writes them as blanks or zeros.
            if (string.IsNullOrWhiteSpace(FilterCondition.SumGist))
            {
                reportHeader.AddChild("FOrderBillNo", new LocaleValue(ResManager.LoadKDString("销售订单号", "003215000009709",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FOrderBillSeq", new LocaleValue(ResManager.LoadKDString("销售订单行号", "003215000009710",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FPROORDERTYPE", new LocaleValue(ResManager.LoadKDString("生产类型", "003215000008935",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FBILLTYPENAME", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FPRODUCTNO", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FBILLSeq", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FBOMNUMBERFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497",
                SubSystemType.FIN), LCID));
                reportHeader.AddChild("FBATCHFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FAIDPROPERTYFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FMTONO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003215000010899",
                 SubSystemType.FIN), LCID));
            }
            // Cost center columns are dropped when grouping only by product ("1"), since those
            // rows carry cost center 0.
            if (!FilterCondition.SumGist.Equals("1"))
            {
                reportHeader.AddChild("FCOSTCENTERNUMBER", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926",
                SubSystemType.FIN), LCID));
                reportHeader.AddChild("FCOSTCENTERNAME", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929",
                SubSystemType.FIN), LCID));
            }
            // Product columns are dropped when grouping only by cost center ("3"), since those
            // rows carry product 0.
            if (!FilterCondition.SumGist.Equals("3"))
            {
                reportHeader.AddChild("FPRODUCTID_FNUMBER", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FPRODUCTID_FNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950",
                 SubSystemType.FIN), LCID));
                reportHeader.AddChild("FBASICUNITFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073",
                 SubSystemType.FIN), LCID));
            }
            // Planned quantity is hidden in current-only mode, and so are the opening, adjustment,
            // cumulative-input, closing and cumulative-completion groups below.
            if (!onlyShowCurInfo)
            {
                reportHeader.AddChild("FPlanQty", new LocaleValue(ResManager.LoadKDString("计划产量", "003215000009711",
                    SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            }
            if (!onlyShowCurInfo)
            {
                //期初在产品
                var beginInfo = reportHeader.AddChild();
                // Each group is a parent header whose children are quantity, one column per cost
                // item, unit cost and amount, in that order.
                beginInfo.Caption = new LocaleValue(ResManager.LoadKDString("期初在产品", "003215000009714",
                SubSystemType.FIN), LCID);
                beginInfo.AddChild("FBeginQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                // Inserts one child per cost item. Each child is captioned with the cost item name
                // and keyed with the prefix plus the cost item id.
                BuildSplitHead(beginInfo, FieldProjects[1]);
                beginInfo.AddChild("FBeginUnitCost", new LocaleValue(ResManager.LoadKDString("单位成本", "003215000013792",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                beginInfo.AddChild("FBeginAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);

                //期初调整
                var localtotAdj = reportHeader.AddChild();
                localtotAdj.Caption = new LocaleValue(ResManager.LoadKDString("期初调整", "003215000014711",
                SubSystemType.FIN), LCID);
                localtotAdj.AddChild("FAdjCurrInputQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                // The adjustment group has no unit cost column. InsertRptTableName computes no
                // adjustment unit cost either.
                BuildSplitHead(localtotAdj, FieldProjects[2]);
                localtotAdj.AddChild("FAdjCurrInputAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            }
            //本期投入
            var currInputInfo = reportHeader.AddChild();
            // Current input is always shown, including in current-only mode.
            currInputInfo.Caption = new LocaleValue(ResManager.LoadKDString("本期投入", "003215000009715",
            SubSystemType.FIN), LCID);
            currInputInfo.AddChild("FCurrInputQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956",
            SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            BuildSplitHead(currInputInfo, FieldProjects[3]);
            currInputInfo.AddChild("FCurrInputUnitCost", new LocaleValue(ResManager.LoadKDString("单位成本", "003215000013792",
            SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            currInputInfo.AddChild("FCurrInputAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088",
            SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);

            if (!onlyShowCurInfo)
            {
                //累计投入
                var sumInputInfo = reportHeader.AddChild();
                sumInputInfo.Caption = new LocaleValue(ResManager.LoadKDString("累计投入", "003215000009716",
                SubSystemType.FIN), LCID);
                sumInputInfo.AddChild("FSumInputQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                // The split columns of this group use the FSumInput prefix (key 5). The closing
                // group below uses the FEND prefix (key 4).
                BuildSplitHead(sumInputInfo, FieldProjects[5]);
                sumInputInfo.AddChild("FSumInputUnitCost", new LocaleValue(ResManager.LoadKDString("单位成本", "003215000013792",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                sumInputInfo.AddChild("FSumInputAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                //期末在产品
                var endInfo = reportHeader.AddChild();
                endInfo.Caption = new LocaleValue(ResManager.LoadKDString("期末在产品", "003215000009717",
                SubSystemType.FIN), LCID);
                endInfo.AddChild("FEndQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                BuildSplitHead(endInfo, FieldProjects[4]);
                endInfo.AddChild("FEndUnitCost", new LocaleValue(ResManager.LoadKDString("单位成本", "003215000013792",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                endInfo.AddChild("FEndAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            }
            //本期完工
            var completeInfo = reportHeader.AddChild();
            // Current completion is always shown, including in current-only mode.
            completeInfo.Caption = new LocaleValue(ResManager.LoadKDString("本期完工", "003215000009718",
            SubSystemType.FIN), LCID);
            completeInfo.AddChild("FCompleteQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956",
            SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            BuildSplitHead(completeInfo, FieldProjects[6]);
            // Completion unit cost is keyed FProductUseCost and cumulative completion
            // FSumProductUseCost, not the UnitCost-style names the other groups use.
            completeInfo.AddChild("FProductUseCost", new LocaleValue(ResManager.LoadKDString("单位成本", "003215000013792",
            SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            completeInfo.AddChild("FCompleteAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088",
            SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);

            if (!onlyShowCurInfo)
            {
                //累计完工
                var sumCompleteInfo = reportHeader.AddChild();
                sumCompleteInfo.Caption = new LocaleValue(ResManager.LoadKDString("累计完工", "003215000009722",
                SubSystemType.FIN), LCID);
                sumCompleteInfo.AddChild("FSumCompleteQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                BuildSplitHead(sumCompleteInfo, FieldProjects[10]);
                sumCompleteInfo.AddChild("FSumProductUseCost", new LocaleValue(ResManager.LoadKDString("单位成本", "003215000013792",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
                sumCompleteInfo.AddChild("FSumCompleteAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088",
                SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            }
            // Precision bindings are rebuilt here because they hold one entry per split column and
            // so depend on the current CostItemDic.
            GenerateDecimalControlField();
            return reportHeader;
        }

        /// <summary>
        /// 生成数量/金额/单价精度
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            // Each entry binds a displayed column to the per-row column holding its number of
            // decimals. FQTYDIGITS comes from the product's base unit precision, FAMOUNTDIGITS
            // from the currency, and FPRICEDIGITS from PriceDigits; InsertRptTableName writes all
            // three.
            List<DecimalControlField> decFields = new List<DecimalControlField>();
            //数量
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FPlanQty", DecimalControlFieldName = "FQTYDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FBeginQty", DecimalControlFieldName = "FQTYDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FCurrInputQty", DecimalControlFieldName = "FQTYDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FAdjCurrInputQty", DecimalControlFieldName = "FQTYDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSumInputQty", DecimalControlFieldName = "FQTYDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FEndQty", DecimalControlFieldName = "FQTYDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FCompleteQty", DecimalControlFieldName = "FQTYDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSumCompleteQty", DecimalControlFieldName = "FQTYDIGITS" });
            //金额
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FBeginAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FCurrInputAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FAdjCurrInputAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSumInputAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FEndAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            // Completion unit costs use price precision even though they are listed among the
            // amounts.
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FProductUseCost", DecimalControlFieldName = "FPRICEDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FCompleteAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSumProductUseCost", DecimalControlFieldName = "FPRICEDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSumCompleteAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            //单位成本
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FBeginUnitCost", DecimalControlFieldName = "FPRICEDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FCurrInputUnitCost", DecimalControlFieldName = "FPRICEDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSumInputUnitCost", DecimalControlFieldName = "FPRICEDIGITS" });
            decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FEndUnitCost", DecimalControlFieldName = "FPRICEDIGITS" });

            // Every split column, for all seven prefixes and all cost items, is an amount and uses
            // FAMOUNTDIGITS.
            SetDecimalControls(decFields, FieldProjects);

            this.ReportProperty.DecimalControlFieldList = decFields;
        }

        /// <summary>
        /// Overridable hook called after the staged rows are final and before the report table is
        /// written. Here it leaves PriceDigits unchanged.
        /// </summary>
        protected virtual void UpdatePriceDigits()
        {

        }
        /// <summary>
        /// 根据查询条件加工数据
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Call order matters throughout this method. The cost item dictionary must exist
            // before the temp tables are created, the detail table must be filled before the main
            // table is updated from it, and rows must be marked FROWTYPE 1 before InsertSumRows,
            // which reads only those rows.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            var condition = filter.FilterParameter.CustomFilter;
            // FPRICEDIGITS from the report parameters sets the unit cost precision. A negative
            // value falls back to the decimal precision of the accounting policy's currency.
            PriceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            if (PriceDigits < 0)
            {
                var precision = 0;
                var currencyId = IxbeNo.FIN.App.Core.CommonFunction.GetCurrencyIDByAcctPolicy(Context, condition.GetValue<long>("ACCTPOLICYID_Id"));
                IxbeNo.FIN.App.Core.CommonFunction.GetCurrencyDecimal(Context, currencyId, out precision);
                PriceDigits = precision;
            }
            //获取过滤条件对象
            FilterCondition = new CostCalBillFilterCondition();
            //过滤条件赋值
            ConvertCustomFilterToCondition(filter, FilterCondition);
            //检查是否启用了作业成本
            EnabledActiveCost = AppServiceContext.GetService<ICBServiceForHS>()
                .CheckEnableActivityCost(Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId);
            //配置穿透预缴报表标识
            this.ReportProperty.DetailReportId = "CB_MATERIALCOSTRPT";
            // Built after the condition is filled, because its source table names are derived from
            // the condition.
            CostCalRptPara = new CostCalBillRptPara(Context, FilterCondition);
            // First pass with isFilter true loads the selected cost items, or all cost items when
            // none are selected. This gives the temp tables a column for every candidate item.
            BuildCostItemDic(FilterCondition.CostItems, true);
            // Three temporary table names: index 0 is the main staging table, 2 is the pre-filter
            // order table, and 1 is the per-cost-item detail table. All three are dropped at the
            // end.
            string[] tempTables = AppServiceContext.DBService.CreateTemporaryTableName(Context, 3);
            string tempMainTable = tempTables[0];
            string tempMainTableOrder = tempTables[2];
            string tempDetailTable = tempTables[1];
            // Both main tables share one schema because rows are copied between them column by
            // column.
            CreateTempMainTable(tempMainTable);
            CreateTempMainTable(tempMainTableOrder);
            // Returns the FENTRYID of every row left in the main staging table; the detail query
            // below is restricted to these entries.
            var entryIds = BuildOrderInfoRows(tempMainTable, tempMainTableOrder, FilterCondition);
            // Also fills CostItemIds with the cost items that carry amounts, or with all
            // candidates when that display option is off.
            BuildCostItemRows(filter, entryIds, tempDetailTable);
            //分拆列仅取切换出现过
            BuildCostItemDic(CostItemIds);
            // CostItemDic now holds the narrowed set, whose ids are a subset of the columns
            // created above. The totals and then the pivot below loop over this narrowed set only.
            UpdateMainTableAmount(tempMainTable, tempDetailTable);
            UpdateMainTableCostItemAmount(tempMainTable, tempDetailTable);//更新主表成本项目
            FlexParameters flexParam = new FlexParameters("1");
            // Fills FAIDPROPERTYFIELD_FNAME with a display value derived from FAuxPropId for the
            // staged rows.
            CommonFunction.GetAuxPropShowValueUseCache(Context, flexParam, tempMainTable, "FAuxPropId", "FAIDPROPERTYFIELD_FNAME");
            // Marks the rows to report as FROWTYPE 1. When activity cost is enabled, it also adds
            // merged rows for process-tracked orders.
            SumSFCCostRow(tempMainTable, FilterCondition);
            UpdatePriceDigits();
            // With a filter expression, rows are first copied into a filtered table that also
            // carries the looked-up display columns the expression may name.
            if (!StringUtils.IsEmpty(FilterString))
            {
                string tempMainTableFilter = string.Empty;
                BuildConditionTabFilter(tempMainTable, out tempMainTableFilter);
                InsertSumRows(tempMainTableFilter, tableName);
            }
            else
            {
                InsertSumRows(tempMainTable, tableName);
            }
            CommonFunction.DropTempTable(this.Context, tempTables, true);
        }

        /// <summary>
        /// 创建主数据临时表
        /// </summary>
        /// <param name="tableName"></param>
        private void CreateTempMainTable(string tableName)
        {
            // Numeric columns default to 0 and text columns to a single space, and all are NOT
            // NULL. Later SUM, MAX and comparisons such as FBILLSEQ<>' ' therefore never meet
            // NULL.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" create table {0}", tableName);
            strSql.AppendLine(" (");
            strSql.AppendLine(" FENTRYID int  not null default 0,");
            strSql.AppendLine(" FYEAR  int  not null default 0,");
            strSql.AppendLine(" FPERIOD int  not null default 0,");
            strSql.AppendLine(" FOrderBillNo nvarchar(510)  not null default ' ',");
            strSql.AppendLine(" FOrderBillSeq nvarchar(160)  not null default ' ',");
            strSql.AppendLine(" FPROORDERTYPE nvarchar(80)  not null default ' ',");
            strSql.AppendLine(" FBILLSeq nvarchar(160)  not null default ' ',");
            strSql.AppendLine(" FBILLSeqOrderBy nvarchar(160)  not null default ' ',");
            strSql.AppendLine(" FCOSTCENTERID int  not null default 0,");
            strSql.AppendLine(" FBILLENTRYID  int  not null default 0,");
            strSql.AppendLine(" FPRODUCTID  int  not null default 0,");
            strSql.AppendLine(" FPRODUCTNO nvarchar(255) not null default ' ',");
            strSql.AppendLine(" FMTONO nvarchar(255) not null default ' ',");
            strSql.AppendLine(" FBOMID int not null default 0,");
            strSql.AppendLine(" FLOT int not null default 0,");
            strSql.AppendLine(" FAuxPropId int not null default 0,");
            strSql.AppendLine(" FAIDPROPERTYFIELD_FNAME nvarchar(255) not null default ' ',");
            // FPROCESSTRACK '1' marks process-tracked orders. UpdateProOrderProcessTrackInfo sets
            // it and SumSFCCostRow reads it.
            strSql.AppendLine(" FPROCESSTRACK char(1) not null default '0',");
            // FROWTYPE 0 is a staged row and 1 is a row to report. Only rows with 1 reach the
            // report table.
            strSql.AppendLine(" FROWTYPE INT not null default 0,");
            strSql.AppendLine(" FORDERCOSTCENTERID int  not null default 0,");//工单对应的成本中心

            strSql.AppendLine(" FPLANQTY decimal(28,10) not null default 0,");

            strSql.AppendLine(" FBEGINQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FBEGINAMOUNT decimal(28,10) not null default 0,");
            strSql.AppendLine(" FADJCURRINPUTQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FADJCURRINPUTAMOUNT decimal(28,10) not null default 0,");
            strSql.AppendLine(" FCURRINPUTQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FCURRINPUTAMOUNT decimal(28,10) not null default 0,");
            strSql.AppendLine(" FSUMINPUTQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FSUMINPUTAMOUNT decimal(28,10) not null default 0,");
            strSql.AppendLine(" FENDQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FENDAMOUNT decimal(28,10) not null default 0,");
            strSql.AppendLine(" FCOMPLETEQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FCOMPLETEAMOUNT decimal(28,10) not null default 0,");
            strSql.AppendLine(" FSUMQUALIFIEDINQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FSUMQUALIFIEDINAMOUNT decimal(28,10) not null default 0,");
            strSql.AppendLine(" FSUMDYSINQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FSUMDYSINAMOUNT decimal(28,10) not null default 0,");
            strSql.AppendLine(" FSUMWASTEINQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FSUMWASTEINAMOUNT decimal(28,10) not null default 0,");
            strSql.AppendLine(" FQTYDIGITS int not null default 0,");
            strSql.AppendLine(" FAMOUNTDIGITS int not null default 0,");

            // Adds one column per prefix and cost item, typed by the prefix's DataType. For
            // example, prefixes FBEGIN and FEND with cost items 7 and 9 give FBEGIN7, FBEGIN9,
            // FEND7 and FEND9.
            foreach (var prefix in FieldProjects)
            {
                foreach (var keyValue in CostItemDic)
                {
                    strSql.AppendFormat(" {0}{1} {2} not null default 0,", prefix.Value.PreFix, keyValue.Key, prefix.Value.DataType);
                }
            }

            strSql.AppendLine(" FSUMCOMPLETEQTY decimal(28,10) not null default 0,");
            strSql.AppendLine(" FSUMCOMPLETEAMOUNT decimal(28,10) not null default 0,");
            // The last column has no trailing comma. That is why the split columns, each ending in
            // a comma, are placed before it.
            strSql.AppendLine(" FBILLTYPENAME nvarchar(255)  not null default ' '");
            strSql.AppendLine(" )");

            AppServiceContext.DBService.Execute(Context, strSql.ToString());
        }

        /// <summary>
        /// 构建订单信息行
        /// </summary>
        /// <param name="mainTable"></param>
        /// <param name="tmpMainTable"></param>
        /// <param name="filterCondition"></param>
        /// <returns></returns>
        private List<long> BuildOrderInfoRows(string mainTable, string tmpMainTable, CostCalBillFilterCondition filterCondition)
        {
            // Stages one row per cost calculation expense entry within the period range and
            // filters. It then returns the FENTRYIDs left in the main table.
            List<long> entryIds = new List<long>();
            StringBuilder strSql = new StringBuilder();
            var paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FDIMEID", System.Data.DbType.Int64, filterCondition.DimeId));
            // Periods are compared as year*100+period. Year 5 period 3 gives 503 and year 5 period
            // 11 gives 511, which keeps numeric order across years.
            paras.Add(new SqlParam("@FSTARTACCTGID", System.Data.DbType.Int64, (FilterCondition.Year * 100 + FilterCondition.Period)));
            paras.Add(new SqlParam("@FENDACCTGID", System.Data.DbType.Int64, (FilterCondition.EndYear * 100 + FilterCondition.EndPeriod)));

            // With activity cost enabled, the cost center range cannot be applied in the first
            // insert, because process-tracked orders later get the order's own cost center. Rows
            // then go to the order table first and are filtered on the replaced value.
            bool hasCostCenterFilter = EnabledActiveCost && (!string.IsNullOrWhiteSpace(FilterCondition.StartCostCenterNo) || !string.IsNullOrWhiteSpace(FilterCondition.EndCostCenterNo));
            strSql.AppendFormat(" INSERT INTO {0} (FENTRYID,FYEAR,FPERIOD,FOrderBillNo,FOrderBillSeq,FPROORDERTYPE,FBILLENTRYID, ", hasCostCenterFilter ? tmpMainTable : mainTable);
            strSql.AppendLine(" FCOSTCENTERID,FPRODUCTID,FPRODUCTNO,FBILLSeq,FMTONO,FBOMID,FLOT,FAuxPropId,FPROCESSTRACK,FROWTYPE,FORDERCOSTCENTERID,");

            strSql.AppendLine(" FPLANQTY,FBEGINQTY,FBEGINAMOUNT,FADJCURRINPUTQTY,FADJCURRINPUTAMOUNT,");
            strSql.AppendLine(" FCURRINPUTQTY,FCURRINPUTAMOUNT,FSUMINPUTQTY,FSUMINPUTAMOUNT,");
            strSql.AppendLine(" FENDQTY,FENDAMOUNT,");
            strSql.AppendLine(" FCOMPLETEQTY,FCOMPLETEAMOUNT,");
            strSql.AppendLine(" FSUMQUALIFIEDINQTY,FSUMQUALIFIEDINAMOUNT,");
            strSql.AppendLine(" FSUMDYSINQTY,FSUMDYSINAMOUNT,");
            strSql.AppendLine(" FSUMWASTEINQTY,FSUMWASTEINAMOUNT,");
            strSql.AppendLine(" FSUMCOMPLETEQTY,FSUMCOMPLETEAMOUNT,FBILLTYPENAME) ");
            strSql.AppendLine(" SELECT T2.FENTRYID,T3.FYEAR,T3.FPERIOD,T0.FORDERBILLNO as FOrderBillNo,");
            // Order line numbers of zero are written as a blank instead of "0".
            strSql.AppendLine(" (case when T0.FOrderBillSeq=0 then ' ' else tochar(T0.FOrderBillSeq) end) as FOrderBillSeq,T1.FPROORDERTYPE,T1.FBILLENTRYID,T1.FCOSTCENTERID, T1.FPRODUCTID as FPRODUCTID,");
            strSql.AppendLine(" T1.FPRODUCTNO,case when T1.FBILLSeq=0 then ' ' else tochar(T1.FBILLSeq) end as FBILLSeq,");
            // FORDERCOSTCENTERID starts equal to FCOSTCENTERID. Process-tracked orders may get a
            // different value later.
            strSql.AppendLine(" ISNULL(T1.FMTONO,N' ') as FMTONO,T0.FBOMId AS FBOMID,T0.FLOT,T0.FAUXPROPID,'0' as FPROCESSTRACK,0 AS FROWTYPE,T1.FCOSTCENTERID AS FORDERCOSTCENTERID,");
            strSql.AppendLine(" T0.FPLANQTY,T2.FBEGINQTY,T2.FBEGINAMOUNT,");
            strSql.AppendLine(" T2.FADJCURRINPUTQTY,T2.FADJCURRINPUTAMOUNT,");
            strSql.AppendLine(" T2.FCURRINPUTQTY,T2.FCURRINPUTAMOUNT,");
            strSql.AppendLine(" T2.FSUMCURRINPUTQTY AS FSUMINPUTQTY,T2.FSUMCURRINPUTAMOUNT AS FSUMINPUTAMOUNT,");
            strSql.AppendLine(" T2.FENDQTY,T2.FENDAMOUNT,");
            // Completion adds the FQUALIFIEDIN, FDYSIN and FWASTEIN quantities and amounts; for
            // example, 8 + 1 + 1 gives 10 units. Cumulative completion below adds their cumulative
            // counterparts the same way.
            strSql.AppendLine(" T2.FQUALIFIEDINQTY+T2.FDYSINQTY+T2.FWASTEINQTY as FCOMPLETEQTY,T2.FQUALIFIEDINAMOUNT+T2.FDYSINAMOUNT+T2.FWASTEINAMOUNT AS FCOMPLETEAMOUNT,");
            strSql.AppendLine(" T2.FSUMQUALIFIEDINQTY,T2.FSUMQUALIFIEDINAMOUNT,");
            strSql.AppendLine(" T2.FSUMDYSINQTY,T2.FSUMDYSINAMOUNT,");
            strSql.AppendLine(" T2.FSUMWASTEINQTY,T2.FSUMWASTEINAMOUNT,");
            strSql.AppendLine(" T2.FSUMQUALIFIEDINQTY+T2.FSUMDYSINQTY+T2.FSUMWASTEINQTY AS FSUMCOMPLETEQTY,T2.FSUMQUALIFIEDINAMOUNT+T2.FSUMDYSINAMOUNT+T2.FSUMWASTEINAMOUNT AS FSUMCOMPLETEAMOUNT");
            strSql.AppendLine(" ,ISNULL(btype_l.FNAME,N' ') AS FBILLTYPENAME");
            strSql.AppendFormat(" FROM {0} T0 ", CostCalRptPara.CB_PROORDERINFO);
            strSql.AppendLine(" INNER JOIN T_CB_PROORDERDIME T1 ON T0.FPRODUCTDIMEID = T1.FPRODUCTDIMEID");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL product_M ON product_M.FMATERIALID = T1.FPRODUCTID");
            strSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FID = T0.FID", CostCalRptPara.CB_CostCalExpense);
            strSql.AppendLine(" INNER JOIN T_HS_OUTACCTG T3 ON T0.FACCTGID = T3.FID ");
            strSql.AppendLine(" LEFT JOIN T_CB_COSTCENTER center ON T1.FCOSTCENTERID = center.FCOSTCENTERID");
            strSql.AppendFormat(" LEFT JOIN {0} btype_l on btype_l.FBILLTYPEID=T0.FBILLTYPEID and btype_l.FLOCALEID={1} ", "T_BAS_BILLTYPE_L", Context.UserLocale.LCID);
            // Only entries whose FENDINITKEY is '1' are taken, and only periods of the resolved
            // dimension.
            strSql.AppendLine(" WHERE T0.FENDINITKEY = '1' AND T3.FDIMENSIONID = @FDIMEID");
            if (FilterCondition.NoInCompNoShow == true)
            {
                // Keeps rows with any nonzero current input or completion quantity, or with a
                // nonzero sum of the current input and completion amounts.
                strSql.AppendLine(" AND (T2.FCURRINPUTQTY<>0 or T2.FQUALIFIEDINQTY<>0 or T2.FDYSINQTY<>0 or T2.FWASTEINQTY<>0  ");
                strSql.AppendLine("  or  T2.FCurrInputAmount+T2.FQualifiedInAmount+T2.FDysInAmount+T2.FWasteInAmount<>0  )");
            }
            strSql.AppendLine(" and T3.FYEAR*100+T3.FPERIOD >= @FSTARTACCTGID and T3.FYEAR*100+T3.FPERIOD <= @FENDACCTGID ");

            // Appends the product, order number, production type and outsourcing conditions, plus
            // the cost center range when activity cost is off. Their parameters are added to
            // paras.
            JoinFilterSql(strSql, paras);

            AppServiceContext.DBService.Execute(Context, strSql.ToString(), paras);
            //更新工单成本中心
            UpdateProOrderProcessTrackInfo(hasCostCenterFilter ? tmpMainTable : mainTable);

            // This second pass copies only rows whose replaced cost center lies in the range.
            // CostCenterFilter adds its parameters to the same list, which still holds the first
            // query's parameters.
            if (hasCostCenterFilter)
            {
                strSql.Clear();
                strSql.AppendFormat(" INSERT INTO {0} (FENTRYID,FYEAR,FPERIOD,FOrderBillNo,FOrderBillSeq,FPROORDERTYPE,FBILLENTRYID, ", mainTable);
                strSql.AppendLine(" FCOSTCENTERID,FPRODUCTID,FPRODUCTNO,FBILLSeq,FMTONO,FBOMID,FLOT,FAuxPropId,FPROCESSTRACK,FROWTYPE,FORDERCOSTCENTERID,");

                strSql.AppendLine(" FPLANQTY,FBEGINQTY,FBEGINAMOUNT,FADJCURRINPUTQTY,FADJCURRINPUTAMOUNT,");
                strSql.AppendLine(" FCURRINPUTQTY,FCURRINPUTAMOUNT,FSUMINPUTQTY,FSUMINPUTAMOUNT,");
                strSql.AppendLine(" FENDQTY,FENDAMOUNT,");
                strSql.AppendLine(" FCOMPLETEQTY,FCOMPLETEAMOUNT,");
                strSql.AppendLine(" FSUMQUALIFIEDINQTY,FSUMQUALIFIEDINAMOUNT,");
                strSql.AppendLine(" FSUMDYSINQTY,FSUMDYSINAMOUNT,");
                strSql.AppendLine(" FSUMWASTEINQTY,FSUMWASTEINAMOUNT,");
                strSql.AppendLine(" FSUMCOMPLETEQTY,FSUMCOMPLETEAMOUNT,FBILLTYPENAME) ");
                strSql.AppendLine(" SELECT t0.FENTRYID,t0.FYEAR,t0.FPERIOD,t0.FOrderBillNo,t0.FOrderBillSeq,t0.FPROORDERTYPE,t0.FBILLENTRYID,");
                strSql.AppendLine(" t0.FCOSTCENTERID,t0.FPRODUCTID,t0.FPRODUCTNO,t0.FBILLSeq,t0.FMTONO,t0.FBOMID,t0.FLOT,t0.FAuxPropId,t0.FPROCESSTRACK,t0.FROWTYPE,t0.FORDERCOSTCENTERID,");

                strSql.AppendLine(" t0.FPLANQTY,t0.FBEGINQTY,t0.FBEGINAMOUNT,t0.FADJCURRINPUTQTY,t0.FADJCURRINPUTAMOUNT,");
                strSql.AppendLine(" t0.FCURRINPUTQTY,t0.FCURRINPUTAMOUNT,t0.FSUMINPUTQTY,t0.FSUMINPUTAMOUNT,");
                strSql.AppendLine(" t0.FENDQTY,t0.FENDAMOUNT,");
                strSql.AppendLine(" t0.FCOMPLETEQTY,t0.FCOMPLETEAMOUNT,");
                strSql.AppendLine(" t0.FSUMQUALIFIEDINQTY,t0.FSUMQUALIFIEDINAMOUNT,");
                strSql.AppendLine(" t0.FSUMDYSINQTY,t0.FSUMDYSINAMOUNT,");
                strSql.AppendLine(" t0.FSUMWASTEINQTY,t0.FSUMWASTEINAMOUNT,");
                strSql.AppendLine(" t0.FSUMCOMPLETEQTY,t0.FSUMCOMPLETEAMOUNT, ");
                strSql.AppendLine(" t0.FBILLTYPENAME ");
                strSql.AppendFormat(" FROM {0} t0 ", tmpMainTable);
                strSql.AppendLine(" INNER JOIN T_CB_COSTCENTER center on center.FCOSTCENTERID=t0.FCOSTCENTERID");
                // WHERE 1=1 lets CostCenterFilter append conditions that each begin with "and".
                strSql.AppendLine(" WHERE 1=1 ");
                CostCenterFilter(strSql, paras);
                DBUtils.Execute(Context, strSql.ToString(), paras);
            }

            // Refreshes table statistics on both staging tables before the merges that follow.
            CommonFunction.GetAnalyzeTableStat(Context, mainTable);
            CommonFunction.GetAnalyzeTableStat(Context, tmpMainTable);

            //更新成本对象
            UpdateProductIdByUseOrgId(mainTable);

            // Entry ids are read after product ids are remapped. Rows rejected by the cost center
            // pass are not in the main table and are not returned.
            using (var reader = DBUtils.ExecuteReader(Context, string.Format("SELECT FENTRYID FROM {0}", mainTable)))
            {
                while (reader.Read())
                {
                    entryIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            return entryIds;
        }

        #region 未过滤前更新批生产工单类型表的成本中心
        /// <summary>
        /// 更新工单的工序跟踪标识及成本中心
        /// </summary>
        /// <param name="strTempTable"></param>
        private void UpdateProOrderProcessTrackInfo(string strTempTable)
        {
            // Applies only with activity cost. Otherwise the track flag stays '0' and cost centers
            // stay as read.
            if (!EnabledActiveCost)
            {
                return;
            }
            var strSql = new StringBuilder();
            // Matches staged rows to T_CB_PROORDERTYPE by order entry and type, but only for
            // PROORDER rows whose type record has FPROCESSTRACK '1'. Both cost center columns then
            // take the record's cost center.
            strSql.AppendFormat(" MERGE INTO {0} A USING T_CB_PROORDERTYPE B  ", strTempTable);
            strSql.AppendFormat(" ON (B.FPROORDERENTRYID=A.FBILLENTRYID AND B.FPROORDERTYPE=A.FPROORDERTYPE) ");
            strSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET A.FPROCESSTRACK=B.FPROCESSTRACK,A.FORDERCOSTCENTERID=B.FCOSTCENTERID,A.FCOSTCENTERID=B.FCOSTCENTERID");
            strSql.AppendFormat(" WHERE A.FPROORDERTYPE='{0}' AND B.FPROCESSTRACK='1' ", ProOrderType.PROORDER.ToString());
            FINDBUtils.ExecuteWithTime(Context, strSql.ToString());
        }
        /// <summary>
        /// 更新产品Id为对应使用组织的产品Id
        /// </summary>
        /// <param name="strTempTable"></param>
        public virtual void UpdateProductIdByUseOrgId(string strTempTable)
        {
            // Organizations tied to the accounting organization. When there are none, product ids
            // stay unchanged.
            List<long> allConcernedOrgIds = CommonFunction.GetOrgIdsdByAccountOrgId(Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId);
            if (allConcernedOrgIds.Count == 0)
            {
                return;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("  merge into {0} T0 using", strTempTable);
            // For each entry, picks the product id from T_CB_PROORDERTYPE whose material shares
            // the staged product's master id and belongs to one of those organizations. The match
            // also uses order type, entry, order number and order cost center. MAX keeps one id
            // when several match, and rows already holding that id are skipped.
            strSql.AppendFormat(" (  select t0.FENTRYID,Max(ORDERTYPE.FPRODUCTID) as FPRODUCTID ");
            strSql.AppendFormat("     from {0} t0 ", strTempTable);
            strSql.AppendFormat("     inner join T_BD_MATERIAL product_M on product_M.FMASTERID = T0.FPRODUCTID and product_M.FUSEORGID IN ({0}) ", String.Join(",", allConcernedOrgIds));
            strSql.AppendFormat("     inner join T_CB_PROORDERTYPE ORDERTYPE on T0.FPROORDERTYPE = ORDERTYPE.FPROORDERTYPE and T0.FBILLENTRYID=ORDERTYPE.FPROORDERENTRYID and T0.FPRODUCTNO=ORDERTYPE.FNUMBER ");
            strSql.AppendFormat("     and product_M.FMATERIALID=ORDERTYPE.FPRODUCTID and T0.FORDERCOSTCENTERID=ORDERTYPE.FCOSTCENTERID ");
            strSql.AppendFormat("     where t0.FPRODUCTID <>ORDERTYPE.FPRODUCTID ");
            strSql.AppendFormat("     group by t0.FENTRYID");
            strSql.AppendFormat("  ) T1  on (T1.FENTRYID=T0.FENTRYID)");
            strSql.AppendFormat(" when matched then update set T0.FPRODUCTID=T1.FPRODUCTID ");
            FINDBUtils.ExecuteWithTime(Context, strSql.ToString());
        }
        #endregion
        /// <summary>
        /// 构建成本项目明细行
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="entryIds"></param>
        /// <param name="detailTable"></param>
        private void BuildCostItemRows(IRptParams filter, List<long> entryIds, string detailTable)
        {
            // CostItemIds is reset here. With no entries it stays empty, so the later dictionary
            // rebuild yields no split columns. The empty detail table is still created so the
            // later merges can run against it.
            CostItemIds = new List<long>();
            CreateDetailTable(detailTable);
            if (ListUtils.IsEmpty(entryIds))
            {
                return;
            }
            // Defaults to keeping only cost items that carry an amount. The NoShowWithOutAmount
            // filter field overrides this default when the filter type has that field and it holds
            // a value.
            bool isOnlyShowAmountCost = true;
            var cus = filter.FilterParameter.CustomFilter;
            if (cus.DynamicObjectType.Properties.ContainsKey("NoShowWithOutAmount") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter.FilterParameter.CustomFilter["NoShowWithOutAmount"]))
            {
                isOnlyShowAmountCost = Convert.ToBoolean(cus["NoShowWithOutAmount"]);
            }
            var costItemIds = CostItemDic.Select(o => o.Key).Distinct().ToList();
            // Entry ids and cost item ids are passed as table-valued parameters and joined as
            // tables instead of being written out in an IN list.
            var orderSql = StringUtils.GetSqlWithCardinality(entryIds.Distinct().ToList().Count,
                                "@FID", 1, true);

            var costItemSql = StringUtils.GetSqlWithCardinality(costItemIds.Count,
                "@FID2", 1, true);
            var paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FID", KDDbType.udt_inttable, entryIds.Distinct().ToArray()));
            paras.Add(new SqlParam("@FID2", KDDbType.udt_inttable, costItemIds.ToArray()));
            StringBuilder strSql = new StringBuilder();
            // Aggregates the expense detail per entry and cost item, restricted to the candidate
            // cost items.
            strSql.AppendLine(" SELECT U0.FENTRYID AS FENTRYID,");
            strSql.AppendLine(" U0.FCOSTITEMID AS FCOSTITEMID,");
            strSql.AppendLine(" SUM(U0.FBEGINAMOUNT) AS FBEGINAMOUNT,");
            strSql.AppendLine(" SUM(U0.FADJCURRINPUTAMOUNT) AS FADJCURRINPUTAMOUNT,");
            strSql.AppendLine(" SUM(U0.FCURRINPUTAMOUNT) AS FCURRINPUTAMOUNT,");
            strSql.AppendLine(" SUM(U0.FENDAMOUNT) AS FENDAMOUNT,");
            strSql.AppendLine(" SUM(U0.FSUMCURRINPUTAMOUNT) AS FSUMINPUTAMOUNT,");
            // Completion amount combines the FQUALIFIEDIN, FDYSIN and FWASTEIN amounts, the same
            // way the main table does.
            strSql.AppendLine(" SUM(U0.FQUALIFIEDINAMOUNT+U0.FDYSINAMOUNT+U0.FWASTEINAMOUNT) AS FCOMPLETEAMOUNT,");
            strSql.AppendLine(" SUM(U0.FSUMDYSINAMOUNT+U0.FSUMQUALIFIEDINAMOUNT+U0.FSUMWASTEINAMOUNT) AS FSUMCOMPLETEAMOUNT ");
            strSql.AppendFormat(" FROM {0} U0 INNER JOIN {1} U1 ON U0.FENTRYID = U1.FID", CostCalRptPara.CB_CostCalExpenseDetail, orderSql);
            strSql.AppendFormat(" INNER JOIN {0} U2 ON U0.FCOSTITEMID = U2.FID", costItemSql);
            strSql.AppendLine(" GROUP BY U0.FENTRYID,U0.FCOSTITEMID ");

            var cols = AppServiceContext.DBService.ExecuteDynamicObject(Context, strSql.ToString(), null, null, System.Data.CommandType.Text, paras.ToArray());

            // Rows are collected in a DataTable named after the detail table and bulk-inserted in
            // one call.
            DataTable dt = new DataTable(detailTable);
            dt.Columns.Add(new DataColumn("FENTRYID", typeof(int)));
            dt.Columns.Add(new DataColumn("FCOSTITEMID", typeof(int)));
            dt.Columns.Add(new DataColumn("FBEGINAMOUNT", typeof(decimal)));
            dt.Columns.Add(new DataColumn("FADJCURRINPUTAMOUNT", typeof(decimal)));
            dt.Columns.Add(new DataColumn("FCURRINPUTAMOUNT", typeof(decimal)));
            dt.Columns.Add(new DataColumn("FENDAMOUNT", typeof(decimal)));
            dt.Columns.Add(new DataColumn("FSUMINPUTAMOUNT", typeof(decimal)));
            dt.Columns.Add(new DataColumn("FCOMPLETEAMOUNT", typeof(decimal)));
            dt.Columns.Add(new DataColumn("FSUMCOMPLETEAMOUNT", typeof(decimal)));
            foreach (var data in cols)
            {
                decimal beginAmount = Convert.ToDecimal(data["FBEGINAMOUNT"]);
                decimal currInputAmount = Convert.ToDecimal(data["FCURRINPUTAMOUNT"]);
                decimal endAmount = Convert.ToDecimal(data["FENDAMOUNT"]);
                decimal sumCurrInputAmount = Convert.ToDecimal(data["FSUMINPUTAMOUNT"]);
                decimal completeAmount = Convert.ToDecimal(data["FCOMPLETEAMOUNT"]);
                decimal sumCompleteAmount = Convert.ToDecimal(data["FSUMCOMPLETEAMOUNT"]);
                // Pairs whose six tested amounts are all zero are neither stored nor counted as
                // used cost items.
                if (beginAmount != 0 || currInputAmount != 0 || endAmount != 0 || sumCurrInputAmount != 0 || completeAmount != 0 || sumCompleteAmount != 0)
                {
                    var costItemId = Convert.ToInt64(data["FCOSTITEMID"]);
                    var row = dt.NewRow();
                    row[0] = Convert.ToInt64(data["FENTRYID"]);
                    row[1] = Convert.ToInt64(data["FCOSTITEMID"]);
                    row[2] = beginAmount;
                    row[3] = Convert.ToDecimal(data["FADJCURRINPUTAMOUNT"]);
                    row[4] = currInputAmount;
                    row[5] = endAmount;
                    row[6] = sumCurrInputAmount;
                    row[7] = completeAmount;
                    row[8] = sumCompleteAmount;
                    dt.Rows.Add(row);
                    // Each used cost item is recorded once, and only while the amount-only option
                    // is on.
                    if (isOnlyShowAmountCost && !CostItemIds.Contains(costItemId))
                    {
                        CostItemIds.Add(costItemId);
                    }
                }
            }
            //勾选"只显示有成本的成本项目"是False，直接返回原成本项目List
            if (!isOnlyShowAmountCost)
            {
                // With the option off, every candidate cost item keeps a column, including items
                // with no detail rows.
                CostItemIds = costItemIds;
            }
            // The DataTable columns follow the schema created by CreateDetailTable, in the same
            // order.
            DBUtils.BulkInserts(Context, dt);
            CommonFunction.GetAnalyzeTableStat(Context, detailTable);
        }

        /// <summary>
        /// 更新主表金额
        /// </summary>
        /// <param name="mainTempTable"></param>
        /// <param name="detailTable"></param>
        private void UpdateMainTableAmount(string mainTempTable, string detailTable)
        {
            // Overwrites the main table amounts with the per-entry sums of the detail rows, so the
            // amounts reflect only the candidate cost items. Entries with no detail row keep the
            // amounts read from the expense header.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" MERGE INTO {0} T0 USING(SELECT FENTRYID,SUM(FBEGINAMOUNT) AS FBEGINAMOUNT,", mainTempTable);
            sb.AppendLine(" SUM(FADJCURRINPUTAMOUNT) AS FADJCURRINPUTAMOUNT, ");
            sb.AppendLine(" SUM(FCURRINPUTAMOUNT) AS FCURRINPUTAMOUNT, ");
            sb.AppendLine(" SUM(FENDAMOUNT) AS FENDAMOUNT, ");
            sb.AppendLine(" SUM(FSUMINPUTAMOUNT) AS FSUMINPUTAMOUNT, ");
            sb.AppendLine(" SUM(FCOMPLETEAMOUNT) AS FCOMPLETEAMOUNT, ");
            sb.AppendLine(" SUM(FSUMCOMPLETEAMOUNT) AS FSUMCOMPLETEAMOUNT ");
            sb.AppendFormat(" FROM {0} GROUP BY FENTRYID) T1 ON (T1.FENTRYID = T0.FENTRYID)", detailTable);
            sb.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            sb.AppendLine(" T0.FBEGINAMOUNT = T1.FBEGINAMOUNT,");
            sb.AppendLine(" T0.FADJCURRINPUTAMOUNT = T1.FADJCURRINPUTAMOUNT,");
            sb.AppendLine(" T0.FCURRINPUTAMOUNT = T1.FCURRINPUTAMOUNT,");
            sb.AppendLine(" T0.FENDAMOUNT = T1.FENDAMOUNT,");
            sb.AppendLine(" T0.FSUMINPUTAMOUNT = T1.FSUMINPUTAMOUNT,");
            sb.AppendLine(" T0.FCOMPLETEAMOUNT = T1.FCOMPLETEAMOUNT,");
            sb.AppendLine(" T0.FSUMCOMPLETEAMOUNT = T1.FSUMCOMPLETEAMOUNT");
            AppServiceContext.DBService.Execute(Context, sb.ToString());

            //删除成本项目过滤没有结果的单据
            if (!ListUtils.IsEmpty(FilterCondition.CostItems))
            {
                // When cost items were selected, entries with no detail row are removed; such an
                // entry has no nonzero amount for any selected item.
                sb.Clear();
                sb.AppendFormat("DELETE FROM  {0}  ", mainTempTable);
                sb.AppendFormat(" WHERE FENTRYID NOT IN (SELECT T1.FENTRYID FROM {0} T1)", detailTable);
                AppServiceContext.DBService.Execute(Context, sb.ToString());
            }
        }

        /// <summary>
        /// 更新主表成本项目分拆列金额
        /// </summary>
        /// <param name="mainTempTable"></param>
        /// <param name="detailTable"></param>
        private void UpdateMainTableCostItemAmount(string mainTempTable, string detailTable)
        {
            // Pivots detail rows into the split columns. For each prefix and cost item, a
            // conditional SUM takes that item's value from the detail column named by the prefix
            // plus its AmountKey; for example, cost item 7 with prefix FBEGIN fills FBEGIN7.
            List<string> sumColumns = new List<string>();
            List<string> selColumns = new List<string>();

            foreach (var prefix in FieldProjects)
            {
                foreach (var keyValue in CostItemDic)
                {
                    sumColumns.Add(string.Format(" T0.{1}{0} = T1.{1}{0} ", keyValue.Key, prefix.Value.PreFix));
                    selColumns.Add(string.Format(" SUM(CASE FCOSTITEMID WHEN {0} THEN {1}{2} ELSE 0 END) AS {1}{0} ", keyValue.Key, prefix.Value.PreFix, prefix.Value.AmountKey));
                }
            }

            // With no cost items in the dictionary, no split columns exist and the merge is
            // skipped.
            if (!ListUtils.IsEmpty(selColumns))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(" MERGE INTO {0} T0 USING(SELECT FENTRYID,{1} "
                        , mainTempTable, string.Join(",", selColumns));
                sb.AppendFormat(" FROM {0} GROUP BY FENTRYID) T1 ON (T1.FENTRYID = T0.FENTRYID)", detailTable);
                sb.AppendFormat(" WHEN MATCHED THEN UPDATE SET {0} ", string.Join(",", sumColumns));
                AppServiceContext.DBService.Execute(Context, sb.ToString());
            }

        }

        /// <summary>
        /// 汇总工序跟踪工单行
        /// </summary>
        /// <param name="mainTable"></param>
        /// <param name="filterCondition"></param>
        private void SumSFCCostRow(string mainTable, CostCalBillFilterCondition filterCondition)
        {

            StringBuilder sb = new StringBuilder();

            // With activity cost, process-tracked rows that share order, product, period and order
            // cost center are merged into a new FROWTYPE 1 row keyed on the order cost center. The
            // original rows stay at FROWTYPE 0, so they are never reported.
            if (EnabledActiveCost)
            {
                var strSqls = new List<string>();
                sb.Clear();
                sb.AppendFormat(" INSERT INTO {0} (FYEAR,FPERIOD,FOrderBillNo,FOrderBillSeq,", mainTable);
                sb.AppendLine(" FPROORDERTYPE , FBILLSeq , FCOSTCENTERID, FPRODUCTID ,");
                sb.AppendLine(" FPRODUCTNO, FMTONO , FBOMID, FLOT, FAuxPropId,");
                sb.AppendLine(" FAIDPROPERTYFIELD_FNAME, FPROCESSTRACK , FROWTYPE ,");
                sb.AppendLine(" FPLANQTY, FBEGINQTY , FBEGINAMOUNT , FADJCURRINPUTQTY,");
                sb.AppendLine(" FADJCURRINPUTAMOUNT, FCURRINPUTQTY , FCURRINPUTAMOUNT,");
                sb.AppendLine(" FSUMINPUTQTY , FSUMINPUTAMOUNT , FENDQTY, FENDAMOUNT,");
                sb.AppendLine(" FCOMPLETEQTY , FCOMPLETEAMOUNT , FSUMQUALIFIEDINQTY,");
                sb.AppendLine(" FSUMQUALIFIEDINAMOUNT, FSUMDYSINQTY, FSUMDYSINAMOUNT,");
                sb.AppendLine(" FSUMWASTEINQTY, FSUMWASTEINAMOUNT, FQTYDIGITS, FAMOUNTDIGITS,");
                foreach (var field in FieldProjects)
                {
                    foreach (var keyValue in CostItemDic)
                    {
                        sb.AppendFormat(" {0}{1} ,", field.Value.PreFix, keyValue.Key);
                    }
                }

                sb.AppendLine(" FSUMCOMPLETEQTY , FSUMCOMPLETEAMOUNT  ");
                sb.AppendLine(" ,FBILLTYPENAME");

                sb.AppendLine(" ) ");

                sb.AppendLine(" SELECT  FYEAR , FPERIOD , FOrderBillNo , FOrderBillSeq ,");
                // The merged row reports the order's cost center, not the cost center of each
                // staged row.
                sb.AppendLine(" FPROORDERTYPE , FBILLSeq ,FORDERCOSTCENTERID AS FCOSTCENTERID, FPRODUCTID ,");
                sb.AppendLine(" FPRODUCTNO, FMTONO , FBOMID, FLOT, FAuxPropId,");
                sb.AppendLine(" FAIDPROPERTYFIELD_FNAME, FPROCESSTRACK , 1 AS FROWTYPE ,");

                // Quantities are taken with MAX or AVG while amounts are summed. Two rows with
                // completion quantity 10 each and amounts 30 and 20 give quantity 10 and amount
                // 50.
                sb.AppendLine(" MAX(FPLANQTY) AS FPLANQTY,MAX(FBEGINQTY) AS FBEGINQTY ,SUM(FBEGINAMOUNT) AS FBEGINAMOUNT ,MAX(FADJCURRINPUTQTY) AS FADJCURRINPUTQTY,");

                sb.AppendLine(" SUM(FADJCURRINPUTAMOUNT) AS FADJCURRINPUTAMOUNT,MAX(FCURRINPUTQTY) AS FCURRINPUTQTY ,SUM(FCURRINPUTAMOUNT) AS FCURRINPUTAMOUNT,");

                sb.AppendLine(" MAX(FSUMINPUTQTY) AS FSUMINPUTQTY ,SUM(FSUMINPUTAMOUNT) AS  FSUMINPUTAMOUNT ,AVG(FENDQTY) AS FENDQTY,SUM(FENDAMOUNT) AS  FENDAMOUNT,");

                sb.AppendLine(" AVG(FCOMPLETEQTY) AS FCOMPLETEQTY ,SUM(FCOMPLETEAMOUNT) AS FCOMPLETEAMOUNT ,AVG(FSUMQUALIFIEDINQTY) AS FSUMQUALIFIEDINQTY,");
                sb.AppendLine(" SUM(FSUMQUALIFIEDINAMOUNT) AS FSUMQUALIFIEDINAMOUNT,AVG(FSUMDYSINQTY) AS FSUMDYSINQTY,SUM(FSUMDYSINAMOUNT) AS FSUMDYSINAMOUNT,");
                sb.AppendLine(" AVG(FSUMWASTEINQTY) AS FSUMWASTEINQTY,SUM(FSUMWASTEINAMOUNT) AS FSUMWASTEINAMOUNT,AVG(FQTYDIGITS) AS FQTYDIGITS,AVG(FAMOUNTDIGITS) AS FAMOUNTDIGITS,");

                foreach (var field in FieldProjects)
                {
                    foreach (var keyValue in CostItemDic)
                    {
                        // Split amount columns are summed across the merged rows.
                        sb.AppendFormat(" SUM({0}{1}) AS {0}{1} ,", field.Value.PreFix, keyValue.Key);
                    }
                }

                sb.AppendLine(" AVG(FSUMCOMPLETEQTY) AS FSUMCOMPLETEQTY ,SUM(FSUMCOMPLETEAMOUNT) AS FSUMCOMPLETEAMOUNT  ");
                sb.AppendLine(",FBILLTYPENAME ");
                // The inserted rows leave FENTRYID at its default 0.
                sb.AppendFormat(" FROM {0} WHERE FROWTYPE = 0 AND FPROCESSTRACK = '1' "+
                                        @"
                                        GROUP BY  FYEAR, FPERIOD , FOrderBillNo , FOrderBillSeq ,FPROORDERTYPE , 
                                        FBILLSeq , FPRODUCTID ,FPRODUCTNO, FMTONO , 
                                        FBOMID, FLOT, FAuxPropId,FAIDPROPERTYFIELD_FNAME, FPROCESSTRACK,FORDERCOSTCENTERID,FBILLTYPENAME", mainTable);
                strSqls.Add(sb.ToString());


                sb.Clear();
                // Runs after the insert in the same batch. The new rows already have FROWTYPE 1,
                // and this step promotes the rows that are not process-tracked so they are
                // reported too.
                sb.AppendFormat("update {0} set FROWTYPE = 1 WHERE FPROCESSTRACK = '0' AND FROWTYPE = 0 ", mainTable);
                strSqls.Add(sb.ToString());
                DBUtils.ExecuteBatch(Context, strSqls, 1);
            }
            else
            {
                sb.Clear();
                // Without activity cost, every staged row is reported as it is.
                sb.AppendFormat("update {0} set FROWTYPE = 1 WHERE FROWTYPE = 0 ", mainTable);
                DBUtils.Execute(Context, sb.ToString());
            }
        }

        /// <summary>
        /// 创建过滤条件后的表
        /// </summary>
        /// <param name="mainTable"></param>
        /// <param name="tempMainTable"></param>
        private void BuildConditionTabFilter(string mainTable, out string tempMainTable)
        {
            //创建条件过滤后的临时表
            tempMainTable = AppServiceContext.DBService.CreateTemporaryTableName(Context);
            // The filter expression can name display columns (cost center, product, production
            // type, BOM, lot) that the staged table does not hold. Each one the expression
            // mentions is added through a lookup join before the expression is applied.
            StringBuilder strSql = new StringBuilder();
            //分组字段需要重新创建临时表
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterString))
            {
                StringBuilder additionStrSql = new StringBuilder();
                StringBuilder joinStrSql = new StringBuilder();
                additionStrSql.AppendFormat(" select TMP.*");
                joinStrSql.AppendFormat(" from {0} TMP", mainTable);
                // Contains is a plain substring test, so naming FCOSTCENTERNAME does not also add
                // FCOSTCENTERNUMBER.
                if (FilterString.Contains("FCOSTCENTERNUMBER"))
                {
                    additionStrSql.AppendFormat(" ,ISNULL(cc.FNUMBER,N' ' )as FCOSTCENTERNUMBER");
                    joinStrSql.AppendFormat(" left join {0} cc on cc.FCOSTCENTERID=TMP.FCOSTCENTERID",
                        "T_CB_COSTCENTER");
                }
                if (FilterString.Contains("FCOSTCENTERNAME"))
                {
                    additionStrSql.AppendFormat(" ,ISNULL(ccL.FNAME,N' ') as FCOSTCENTERNAME");
                    joinStrSql.AppendFormat(" left join {0} ccL on ccL.FCOSTCENTERID=TMP.FCOSTCENTERID and ccL.FLOCALEID={1}",
                        "T_CB_COSTCENTER_L", Context.UserLocale.LCID);
                }
                if (FilterString.Contains("FPRODUCTID_FNUMBER"))
                {
                    additionStrSql.AppendFormat(" ,ISNULL(mat.FNUMBER,N' ' )as FPRODUCTID_FNUMBER");
                    joinStrSql.AppendFormat(" left join {0} mat ON mat.FMATERIALID = TMP.FPRODUCTID",
                        "t_bd_Material");
                }
                if (FilterString.Contains("FPRODUCTID_FNAME"))
                {
                    additionStrSql.AppendFormat(" ,ISNULL(matL.FNAME,N' ') as FPRODUCTID_FNAME");
                    joinStrSql.AppendFormat(" left join {0} matL on matL.FMATERIALID=TMP.FPRODUCTID and matL.FLOCALEID={1}",
                        "t_bd_Material_l", Context.UserLocale.LCID);
                }
                if (FilterString.Contains("FSPECIFICATION"))
                {
                    additionStrSql.AppendFormat(" ,ISNULL(matLS.FSPECIFICATION,N' ') as FSPECIFICATION");
                    joinStrSql.AppendFormat(" left join {0} matLS on matLS.FMATERIALID=TMP.FPRODUCTID and matLS.FLOCALEID={1}",
                        "t_bd_Material_l", Context.UserLocale.LCID);
                }
                // Production type is turned into its localized name with a CASE. Types other than
                // the three listed map to the outsourcing label.
                if (FilterString.Contains("FPROORDERTYPE_NAME"))
                {
                    CBInternationalConst _internationalConst = new CBInternationalConst();
                    additionStrSql.AppendFormat(" ,case when TMP.FPROORDERTYPE='{0}' then N'{1}' when TMP.FPROORDERTYPE='{2}' then N'{3}' when TMP.FPROORDERTYPE='{4}' then N'{5}' else N'{6}' end as FPROORDERTYPE_NAME",
                        ProOrderType.PROORDER, _internationalConst.Producted_Comm
                        , ProOrderType.SimpOrder, _internationalConst.Producted_Sim
                        , ProOrderType.REMOULDSOLO, _internationalConst.Producted_Rem
                        , _internationalConst.Producted_WW);
                }
                if (FilterString.Contains("FBOMNUMBERFIELD_FNUMBER"))
                {
                    additionStrSql.AppendFormat(" ,ISNULL(BOM.FNUMBER,N' ') as FBOMNUMBERFIELD_FNUMBER");
                    joinStrSql.AppendFormat(" left join T_ENG_BOM BOM on TMP.FBOMID = BOM.FID");
                }
                if (FilterString.Contains("FBATCHFIELD_FNAME"))
                {
                    additionStrSql.AppendFormat(" ,ISNULL(lot.FNumber,' ') AS FBATCHFIELD_FNAME");
                    joinStrSql.AppendFormat(" left join {0} lot on TMP.FLOT=lot.FLOTID",
                                                           "T_BD_LOTMASTER");
                }

                strSql.AppendFormat(" select T0.* ");
                strSql.AppendFormat(" into {0}", tempMainTable);
                // The joined select is wrapped as a derived table so the expression can use the
                // added aliases. The result is stored with SELECT INTO.
                strSql.AppendFormat(" from ( select * from ({0}) T where {1} ) T0", additionStrSql.ToString() + joinStrSql.ToString(), FilterString);
            }
            else
            {
                // With no expression, the rows are copied unchanged into the new table.
                strSql.AppendFormat(" select T0.* into {0} from {1} T0", tempMainTable, mainTable);
            }
            DBUtils.Execute(Context, strSql.ToString());
            // Refreshes statistics on the new table before it is grouped and read.
            IxbeNo.FIN.App.Core.CommonFunction.GetAnalyzeTableStat(Context, tempMainTable);
        }

        /// <summary>
        /// 按汇总依据插入报表数据
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="tableName"></param>
        protected virtual void InsertSumRows(string strTempTable, string tableName)
        {
            // Detail mode copies rows one to one. Grouping modes sum FROWTYPE 1 rows by product,
            // by cost center or by both.
            string groupSeg = ""; string orderby = "";
            if (FilterCondition.SumGist == "1")    //按产品分组汇总
            {
                groupSeg = " FPRODUCTID";
                // The id that is not grouped is written as 0 so the report table still has both
                // columns. Lookups on that id then find nothing.
                orderby = " FPRODUCTID,0 as FCOSTCENTERID";
            }
            else if (FilterCondition.SumGist == "2")    //按成本中心展开
            {
                groupSeg = "FCOSTCENTERID,FPRODUCTID";
                orderby = " FCOSTCENTERID,FPRODUCTID";
            }
            else if (FilterCondition.SumGist == "3")    //按成本中心汇总
            {
                groupSeg = "FCOSTCENTERID";
                orderby = " FCOSTCENTERID,0 as FPRODUCTID";
            }
            else
            {
                // Detail mode pads order line numbers for sorting and then copies rows one to one.
                UpdateBillSeqFormateString(strTempTable);
                InsertRptTableName(strTempTable, tableName);
                return;
            }

            StringBuilder sb1 = new StringBuilder();
            // Order-level columns are written as blanks or zeros because they differ within a
            // group. Year and period stay in the select and the group by unless onlyShowCurInfo is
            // on, in which case all periods collapse into one row.
            sb1.AppendFormat(" {0} {1} ,FROWTYPE,' ' as FOrderBillNo,0 as FOrderBillSeq,N' ' as FPROORDERTYPE,0 as FBILLSeq,' ' as FPRODUCTNO,' ' as FBILLSeqOrderBy,", orderby, onlyShowCurInfo ? string.Empty : ",FYEAR,FPERIOD");
            sb1.AppendLine(" ' ' as FMTONO,0 as FBOMID,0 as FLOT,' ' as FAIDPROPERTYFIELD_FNAME ");
            sb1.AppendLine(" ,' ' as FBILLTYPENAME ");

            StringBuilder sb3 = new StringBuilder();
            sb3.AppendFormat(" {0} {1} ,FROWTYPE ", groupSeg, onlyShowCurInfo ? string.Empty : ",FYEAR,FPERIOD");
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" select {0} ", sb1.ToString());
            strSql.AppendLine(" ,sum(FPlanQty) as FPlanQty");
            strSql.AppendLine(" ,sum(FBeginQty) as FBeginQty,sum(FBeginAmount) as FBeginAmount");
            strSql.AppendLine(" ,sum(FAdjCurrInputQty) as FAdjCurrInputQty,sum(FAdjCurrInputAmount) as FAdjCurrInputAmount");
            strSql.AppendLine(" ,sum(FCurrInputQty) as FCurrInputQty,sum(FCurrInputAmount) as FCurrInputAmount");
            strSql.AppendLine(" ,sum(FSumInputQty) as FSumInputQty,sum(FSumInputAmount) as FSumInputAmount");
            strSql.AppendLine(" ,sum(FEndQty) as FEndQty,sum(FEndAmount) as FEndAmount");
            strSql.AppendLine(" ,sum(FCompleteQty) as FCompleteQty,sum(FCompleteAmount) as FCompleteAmount");
            strSql.AppendLine(" ,sum(FSumCompleteQty) as FSumCompleteQty,sum(FSumCompleteAmount) as FSumCompleteAmount ");
            // Split columns are summed for every prefix key.
            BuildSelectSql(strSql, FieldProjects[1]);
            BuildSelectSql(strSql, FieldProjects[2]);
            BuildSelectSql(strSql, FieldProjects[3]);
            BuildSelectSql(strSql, FieldProjects[4]);
            BuildSelectSql(strSql, FieldProjects[5]);
            BuildSelectSql(strSql, FieldProjects[6]);
            BuildSelectSql(strSql, FieldProjects[10]);
            // Only FROWTYPE 1 rows are summed.
            strSql.AppendFormat(" from {0} where FROWTYPE = 1 ", strTempTable);
            strSql.AppendFormat(" group by {0} ", sb3.ToString());
            // The grouped select is passed as a parenthesized derived table in place of a table
            // name.
            InsertRptTableName(string.Format(" ({0}) ", strSql.ToString()), tableName);
        }

        /// <summary>
        /// 工单行号排序特殊处理
        /// </summary>
        /// <param name="strTempTable"></param>
        private void UpdateBillSeqFormateString(string strTempTable)
        {
            StringBuilder strSql = new StringBuilder();
            //更新为右对齐
            strSql.Clear();
            // Left-pads the line number to five characters so text order matches numeric order: 7
            // becomes 00007 and sorts before 00012. Longer values keep only their last five
            // characters.
            strSql.AppendFormat(" UPDATE {0} SET FBILLSeqOrderBy = RIGHT('00000' || tochar(FBILLSEQ),5) WHERE FBILLSEQ<>' ' ",
                        strTempTable);
            FINDBUtils.ExecuteWithTime(Context, strSql.ToString());
        }

        /// <summary>
        /// 将最终的临时表数据写入报表表
        /// </summary>
        /// <param name="mainTempTable"></param>
        /// <param name="tableName"></param>
        private void InsertRptTableName(string mainTempTable, string tableName)
        {
            // Writes the final rows, with lookup names, precisions and unit costs, into tableName.
            // mainTempTable may be a table name or a parenthesized select.
            CBInternationalConst _internationalConst = new CBInternationalConst();
            var strSql = new StringBuilder();
            strSql.AppendFormat(" SELECT ");
            // Detail mode also writes product, cost center, the accounting ids and a numeric
            // FYearPeriodSeq equal to year*100+period.
            if (FilterCondition.SumGist == string.Empty)
            {
                strSql.AppendFormat(" T0.FPRODUCTID,T0.FCOSTCENTERID,T0.FYEAR*100+T0.FPERIOD as FYearPeriodSeq,CONVERT(VARCHAR(4),T0.FYEAR)  || N'{0}' || CONVERT(VARCHAR(2),T0.FPERIOD) || N'{1}' AS FYearPeriod,",
               ResManager.LoadKDString("年", "003215000010515", SubSystemType.FIN), ResManager.LoadKDString("期", "003215000010516", SubSystemType.FIN));
                strSql.AppendFormat(" {0} as FAcctgSysId,{1} as FAcctgOrgId,{2} as FAcctPolicyId,", FilterCondition.AcntSystemId, FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId);
            }
            else if (!onlyShowCurInfo)
            {
                // With a grouping, the period label is written only when rows still split by
                // period.
                strSql.AppendFormat(" CONVERT(VARCHAR(4),T0.FYEAR)  || N'{0}' || CONVERT(VARCHAR(2),T0.FPERIOD) || N'{1}' AS FYearPeriod,",
               ResManager.LoadKDString("年", "003215000010515", SubSystemType.FIN), ResManager.LoadKDString("期", "003215000010516", SubSystemType.FIN));
            }

            strSql.AppendLine(" T0.FOrderBillNo AS FOrderBillNo,");
            strSql.AppendLine(" T0.FOrderBillSeq AS FOrderBillSeq,");
            // Production type codes become localized names. Unknown codes pass through unchanged.
            strSql.AppendFormat(" case when T0.FPROORDERTYPE='{0}' then N'{1}' when T0.FPROORDERTYPE='{2}' then N'{3}' when T0.FPROORDERTYPE='{4}' then N'{5}' when T0.FPROORDERTYPE='{6}' then N'{7}' else T0.FPROORDERTYPE end as FPROORDERTYPE,",
                ProOrderType.PROORDER, _internationalConst.Producted_Comm
                , ProOrderType.SimpOrder, _internationalConst.Producted_Sim
                , ProOrderType.REMOULDSOLO, _internationalConst.Producted_Rem
                , ProOrderType.OUTSRC, _internationalConst.Producted_WW);
            strSql.AppendLine(" T0.FPRODUCTNO AS FPRODUCTNO,");
            strSql.AppendLine(" T0.FBILLSeq AS FBILLSeq,");
            strSql.AppendLine(" T0.FMTONO AS FMTONO,");
            strSql.AppendLine(" isnull(T0.FAIDPROPERTYFIELD_FNAME,' ') AS FAIDPROPERTYFIELD_FNAME,");
            strSql.AppendLine(" isnull(lot.FNumber,' ') AS FBATCHFIELD_FNAME,");
            strSql.AppendLine(" TM.FNUMBER AS FPRODUCTID_FNUMBER,");
            strSql.AppendLine(" TML.FNAME AS FPRODUCTID_FNAME,");
            strSql.AppendLine(" CC.FNUMBER AS FCOSTCENTERNUMBER,");
            strSql.AppendLine(" CCL.FNAME AS FCOSTCENTERNAME,");
            strSql.AppendLine(" TUL.FNAME AS FBASICUNITFIELD_FNAME,");
            strSql.AppendLine(" TML.FSPECIFICATION AS FSPECIFICATION,");
            strSql.AppendLine(" BOM.FNUMBER AS FBOMNUMBERFIELD_FNUMBER,");
            // Quantity precision comes from the product's base unit. Amount precision comes from
            // FilterCondition.AmountDigits.
            strSql.AppendFormat(" T0.FPLANQTY AS FPLANQTY,TU.FPrecision as FQTYDIGITS,{0} as FAMOUNTDIGITS,", FilterCondition.AmountDigits);
            // Quantity and amount columns are named as prefix plus the QtyKey or AmountKey of each
            // FieldProjects entry, so changing a key renames the report column.
            strSql.AppendFormat(" T0.FBEGINQTY AS {0}{1},", FieldProjects[1].PreFix, FieldProjects[1].QtyKey);
            BuildInsertTemp(strSql, FieldProjects[1]);
            // Unit cost is amount divided by quantity, rounded to 10 places, and 0 when quantity
            // is 0. Amount 100 over quantity 3 gives 33.3333333333.
            strSql.AppendFormat(" (case when T0.FBEGINQTY=0 then 0 else round(T0.FBEGINAMOUNT/T0.FBEGINQTY,10) end) AS FBeginUnitCost,");
            strSql.AppendFormat(" T0.FBEGINAMOUNT {0}{1},", FieldProjects[1].PreFix, FieldProjects[1].AmountKey);
            strSql.AppendFormat(" T0.FADJCURRINPUTQTY AS {0}{1},", FieldProjects[2].PreFix, FieldProjects[2].QtyKey);
            BuildInsertTemp(strSql, FieldProjects[2]);
            strSql.AppendFormat(" T0.FADJCURRINPUTAMOUNT AS {0}{1},", FieldProjects[2].PreFix, FieldProjects[2].AmountKey);
            strSql.AppendFormat(" T0.FCURRINPUTQTY AS {0}{1},", FieldProjects[3].PreFix, FieldProjects[3].QtyKey);
            BuildInsertTemp(strSql, FieldProjects[3]);
            strSql.AppendFormat(" (case when T0.FCURRINPUTQTY=0 then 0 else round(T0.FCURRINPUTAMOUNT/T0.FCURRINPUTQTY,10) end) AS FCurrInputUnitCost,");
            strSql.AppendFormat(" T0.FCURRINPUTAMOUNT AS {0}{1},", FieldProjects[3].PreFix, FieldProjects[3].AmountKey);
            strSql.AppendFormat(" T0.FSUMINPUTQTY AS {0}{1},", FieldProjects[5].PreFix, FieldProjects[5].QtyKey);
            BuildInsertTemp(strSql, FieldProjects[5]);
            strSql.AppendFormat(" (case when T0.FSUMINPUTQTY=0 then 0 else round(T0.FSUMINPUTAMOUNT/T0.FSUMINPUTQTY,10) end) AS FSumInputUnitCost,");
            strSql.AppendFormat(" T0.FSUMINPUTAMOUNT AS {0}{1},", FieldProjects[5].PreFix, FieldProjects[5].AmountKey);
            strSql.AppendFormat(" T0.FENDQTY AS {0}{1},", FieldProjects[4].PreFix, FieldProjects[4].QtyKey);
            BuildInsertTemp(strSql, FieldProjects[4]);
            strSql.AppendFormat(" (case when T0.FENDQTY=0 then 0 else round(T0.FENDAMOUNT/T0.FENDQTY,10) end) AS FEndUnitCost,");
            strSql.AppendFormat(" T0.FENDAMOUNT AS {0}{1},", FieldProjects[4].PreFix, FieldProjects[4].AmountKey);
            strSql.AppendFormat(" T0.FCOMPLETEQTY AS {0}{1},", FieldProjects[6].PreFix, FieldProjects[6].QtyKey);
            BuildInsertTemp(strSql, FieldProjects[6]);
            strSql.AppendFormat(" (case when T0.FCOMPLETEQTY=0 then 0 else round(T0.FCOMPLETEAMOUNT/T0.FCOMPLETEQTY,10) end) AS FProductUseCost,");
            strSql.AppendFormat(" T0.FCOMPLETEAMOUNT AS {0}{1},", FieldProjects[6].PreFix, FieldProjects[6].AmountKey);
            strSql.AppendFormat(" T0.FSUMCOMPLETEQTY {0}{1},", FieldProjects[10].PreFix, FieldProjects[10].QtyKey);
            BuildInsertTemp(strSql, FieldProjects[10]);
            strSql.AppendFormat(" (case when T0.FSUMCOMPLETEQTY=0 then 0 else round(T0.FSUMCOMPLETEAMOUNT/T0.FSUMCOMPLETEQTY,10) end) AS FSumProductUseCost,");
            strSql.AppendFormat(" T0.FSUMCOMPLETEAMOUNT AS {0}{1},", FieldProjects[10].PreFix, FieldProjects[10].AmountKey);
            // PriceDigits is written as the same constant in every row.
            strSql.AppendFormat("  {0}   AS FPRICEDIGITS,",PriceDigits);
            strSql.AppendLine(" T0.FBILLTYPENAME, ");

            // Rows are ordered by period (unless in current-only mode), then production type,
            // order number, padded line number and raw line number.
            string strOrderByField = string.Format(" {0} FPROORDERTYPE,FPRODUCTNO,FBILLSeqOrderBy,FBILLSEQ", onlyShowCurInfo ? "" : "FYear,FPeriod,");

            // KSQL_SEQ from the base class is filled with that order list.
            strSql.AppendFormat(KSQL_SEQ, strOrderByField);
            // SELECT INTO creates the report table named by tableName.
            strSql.AppendFormat(" INTO {0}", tableName);
            strSql.AppendFormat(" FROM {0} T0 ", mainTempTable);
            strSql.AppendLine(" LEFT JOIN T_CB_COSTCENTER CC ON T0.FCOSTCENTERID = CC.FCOSTCENTERID");
            strSql.AppendFormat(" LEFT JOIN T_CB_COSTCENTER_L CCL ON T0.FCOSTCENTERID = CCL.FCOSTCENTERID AND CCL.FLOCALEID = {0} ",
                     Context.UserLocale.LCID);
            strSql.AppendLine(" LEFT JOIN T_BD_MATERIAL TM ON TM.FMATERIALID = T0.FPRODUCTID");
            strSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L TML ON TML.FMATERIALID = T0.FPRODUCTID AND TML.FLOCALEID = {0} ",
                      Context.UserLocale.LCID);
            // The base unit is reached through T_BD_MATERIALBASE, which gives both the unit name
            // and FQTYDIGITS.
            strSql.AppendLine(" LEFT JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID = TMB.FMATERIALID");
            strSql.AppendLine(" LEFT JOIN T_BD_UNIT TU ON TMB.FBASEUNITID = TU.FUNITID ");
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L TUL ON TMB.FBASEUNITID = TUL.FUNITID AND TUL.FLOCALEID = {0} ",
                     Context.UserLocale.LCID);
            strSql.AppendLine(" LEFT JOIN T_ENG_BOM BOM on T0.FBOMID = BOM.FID");
            strSql.AppendFormat(" LEFT JOIN {0} lot on T0.FLOT=lot.FLOTID \n",
                                                   "T_BD_LOTMASTER");
            // Only FROWTYPE 1 rows are written, which drops the process-tracked rows that were
            // merged earlier.
            strSql.AppendLine(" WHERE T0.FROWTYPE = 1 ");
            AppServiceContext.DBService.Execute(Context, strSql.ToString());
        }
        #endregion

        #region 公共方法----------------------------------------------

        /// <summary>
        /// 初始化分拆列属性
        /// </summary>
        protected virtual void InitalFieldProperty()
        {
            // Keys 1 to 6 and 10 are looked up directly elsewhere. PreFix is both the stem of each
            // split column and part of the detail column name the pivot reads.
            List<DecimalFieldProperty> headList = new List<DecimalFieldProperty>()
            { new DecimalFieldProperty() {PreFix ="FBEGIN", Description  =ResManager.LoadKDString("期初", "003215000018801",
                       SubSystemType.FIN),Name="FBEGIN"
             ,Index =1}/*期初*/
              ,
              new DecimalFieldProperty(){ PreFix ="FAdjCurrInput" ,Description =ResManager.LoadKDString("期初调整", "003215000014711",
                       SubSystemType.FIN),Name="FAdjCurrInput"
              ,Index =2}/*期初调整*/
              ,
              new DecimalFieldProperty(){ PreFix ="FCurrInput" ,Description =ResManager.LoadKDString("本期投入", "003215000009715",
                       SubSystemType.FIN),Name="FCurrInput"
              ,Index =3}
               ,
              new DecimalFieldProperty(){ PreFix ="FEND" ,Description =ResManager.LoadKDString("期末", "003215000018802",
                       SubSystemType.FIN),Name="FEND"
              ,Index =4}
               ,
              new DecimalFieldProperty(){ PreFix ="FSumInput" ,Description =ResManager.LoadKDString("累计投入", "003215000009716",
                       SubSystemType.FIN),Name="FSumInput"
              ,Index =5}
                ,
              new DecimalFieldProperty(){ PreFix ="FComplete" ,Description =ResManager.LoadKDString("本期完工", "003215000009718",
                       SubSystemType.FIN),Name="FComplete"
              ,Index =6}
               ,
              new DecimalFieldProperty(){ PreFix ="FSumComplete" ,Description =ResManager.LoadKDString("累计完工", "003215000009722",
                       SubSystemType.FIN),Name="FSumComplete"
              ,Index =10}
            };
            // ToDictionary throws on a repeated Index, so every entry needs its own key.
            FieldProjects = headList.ToDictionary(o => o.Index, o => o);
        }
        /// <summary>
        /// 创建成本项目明细临时表
        /// </summary>
        /// <param name="tableName"></param>
        private void CreateDetailTable(string tableName)
        {
            // Holds one row per entry and cost item, with amounts only; quantities stay in the
            // main table.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" create table {0}", tableName);
            strSql.AppendLine(" (");
            strSql.AppendLine(" FENTRYID INT,");
            strSql.AppendLine(" FCOSTITEMID INT,");
            strSql.AppendLine(" FBEGINAMOUNT DECIMAL(28,10),");
            strSql.AppendLine(" FADJCURRINPUTAMOUNT DECIMAL(28,10),");
            strSql.AppendLine(" FCURRINPUTAMOUNT DECIMAL(28,10),");
            strSql.AppendLine(" FENDAMOUNT DECIMAL(28,10),");
            strSql.AppendLine(" FSUMINPUTAMOUNT DECIMAL(28,10),");
            strSql.AppendLine(" FCOMPLETEAMOUNT DECIMAL(28,10),");
            strSql.AppendLine(" FSUMCOMPLETEAMOUNT DECIMAL(28,10)");
            strSql.AppendLine(" )");
            AppServiceContext.DBService.Execute(Context, strSql.ToString());
        }
        /// <summary>
        /// 构建成本项目字典
        /// </summary>
        /// <param name="costItemIds"></param>
        /// <param name="isFilter"></param>
        private void BuildCostItemDic(IEnumerable<long> costItemIds,bool isFilter=false)
        {
            var result = new List<KeyValuePair<long, string>>();

            // For an empty id list, isFilter true loads every cost item name in the user's locale.
            // isFilter false leaves the dictionary empty, which removes all split columns.
            if (ListUtils.IsEmpty(costItemIds)&&isFilter!=false)
            {
                // In this case, only cost items that have a name row for the locale are included.
                var strSql = string.Format(
               "SELECT FCOSTITEMID,FNAME FROM T_HS_COSTITEM_L WHERE FLOCALEID = {0} ", LCID);

                using (var reader = AppServiceContext.DBService.ExecuteReader(Context, strSql))
                {
                    while (reader.Read())
                    {
                        result.Add(new KeyValuePair<long, string>(Convert.ToInt64(reader[0]),
                            reader[1].ToString()));
                    }
                }
            }
            else if(!ListUtils.IsEmpty(costItemIds))
            {
                var costItemIdCollection = StringUtils.GetSqlWithCardinality(costItemIds.Distinct().ToList().Count,
                                "@FID", 1, true);
                var paras = new List<SqlParam>();
                paras.Add(new SqlParam("@FID", KDDbType.udt_inttable, costItemIds.Distinct().ToArray()));

                // Here the id list drives the query and the name comes from a left join. An item
                // without a localized name still appears, with a blank name.
                var strSql = string.Format(
               @"SELECT T00.FCOSTITEMID,ISNULL(T0.FNAME,' ') AS FNAME FROM T_HS_COSTITEM T00 INNER JOIN {0} T1 ON T00.FCOSTITEMID = T1.FID 
                 LEFT JOIN T_HS_COSTITEM_L T0 ON T00.FCOSTITEMID=T0.FCOSTITEMID AND T0.FLOCALEID = {1} "
                        , costItemIdCollection, LCID);

                using (var reader = AppServiceContext.DBService.ExecuteReader(Context, strSql, paras))
                {
                    while (reader.Read())
                    {
                        result.Add(new KeyValuePair<long, string>(Convert.ToInt64(reader[0]),
                            reader[1].ToString()));
                    }
                }
            }
            // Replaces the whole dictionary; nothing from the previous pass is kept.
            CostItemDic = result;
        }
        /// <summary>
        /// 获取结束会计期的会计期ID
        /// </summary>
        /// <param name="acctgs"></param>
        /// <returns></returns>
        private long GetEndAcctgId(Hs_OutAcctgTable[] acctgs)
        {
            // An exact end-period match returns its id. Otherwise, if the requested end lies after
            // the last element of acctgs, that element's id is used; any other case gives 0. For
            // example, a last element of year 5 period 12 and a requested year 6 period 1 give the
            // last id.
            long result = 0;
            if (acctgs.Any(r => r.Year == FilterCondition.EndYear && r.Period == FilterCondition.EndPeriod))
            {
                result = acctgs
                    .Where(r => r.Year == FilterCondition.EndYear && r.Period == FilterCondition.EndPeriod)
                    .FirstOrDefault().AcctgId;
            }
            else
            {
                var endAcct = acctgs.LastOrDefault();
                if (endAcct == null)
                    return 0;
                if (FilterCondition.EndYear > endAcct.Year ||
                    (FilterCondition.EndYear == endAcct.Year && FilterCondition.EndPeriod > endAcct.Period))
                {
                    result = endAcct.AcctgId;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取开始会计期的会计期
        /// </summary>
        /// <param name="acctgs"></param>
        /// <returns></returns>
        private long GetStartAcctgId(Hs_OutAcctgTable[] acctgs)
        {
            // Mirror of GetEndAcctgId for the start. An exact match returns its id. A requested
            // start before the first element of acctgs takes that element's id, and any other case
            // gives 0.
            long result = 0;
            if (acctgs.Any(r => r.Year == FilterCondition.Year && r.Period == FilterCondition.Period))
            {
                result = acctgs
                    .Where(r => r.Year == FilterCondition.Year && r.Period == FilterCondition.Period)
                    .FirstOrDefault().AcctgId;
            }
            else
            {
                var firstAcct = acctgs.FirstOrDefault();
                if (firstAcct == null)
                    return 0;
                if (FilterCondition.Year < firstAcct.Year ||
                    (FilterCondition.Year == firstAcct.Year && FilterCondition.Period < firstAcct.Period))
                {
                    result = firstAcct.AcctgId;
                }
            }
            return result;
        }
        /// <summary>
        /// Adds an FAMOUNTDIGITS binding for every prefix and cost item pair, matching the split
        /// columns of the current dictionary.
        /// </summary>
        private void SetDecimalControls(List<DecimalControlField> decFields, Dictionary<int, DecimalFieldProperty> headList)
        {
            foreach (var prefix in headList)
            {
                foreach (var keyValue in CostItemDic)
                {
                    string byDecimalControlFieldName = string.Format("{0}{1}", prefix.Value.PreFix, keyValue.Key);
                    decFields.Add(new DecimalControlField()
                    { ByDecimalControlFieldName = byDecimalControlFieldName, DecimalControlFieldName = "FAMOUNTDIGITS" });
                }
            }
        }
        private void BuildSplitHead(ListHeader head, DecimalFieldProperty fieldProperty)
        {
            foreach (var keyValue in CostItemDic)
            {
                // The caption is the cost item name in the report's locale, and the key matches
                // the temp table column.
                head.AddChild(string.Format("{0}{1}", fieldProperty.PreFix, keyValue.Key), new LocaleValue(keyValue.Value, this.LCID), SqlStorageType.SqlDecimal, true);
            }
        }
        private void BuildInsertTemp(StringBuilder strBuilder, DecimalFieldProperty fieldProperty)
        {
            foreach (var keyValue in CostItemDic)
            {
                // Copies each split column under its own name. Each fragment ends with a comma, so
                // the caller always appends another column after it.
                strBuilder.AppendFormat(" T0.{0}{1} AS {0}{1},", fieldProperty.PreFix, keyValue.Key);
            }
        }
        private void BuildSummaryFields(List<SummaryField> summaryFields, DecimalFieldProperty fieldProperty)
        {
            foreach (var keyValue in CostItemDic)
            {
                // Each split column is totalled with SUM.
                summaryFields.Add(new SummaryField(string.Format("{0}{1}", fieldProperty.PreFix, keyValue.Key), Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            }
        }
        private void BuildSelectSql(StringBuilder strBuilder, DecimalFieldProperty fieldProperty)
        {
            foreach (var keyValue in CostItemDic)
            {
                // Each fragment starts with a comma, so it must follow at least one selected
                // column.
                strBuilder.AppendFormat(" ,SUM({0}{1}) AS {0}{1} ", fieldProperty.PreFix, keyValue.Key);
            }
        }
        private int GetAmountDigits()
        {
            // Queries the currency form for FAMOUNTDIGITS of FilterCondition.CurrencyId, so
            // CurrencyId must be set before this call. Returns 0 when the currency is not found.
            var query = new QueryBuilderParemeter
            {
                FormId = "BD_Currency",
                SelectItems = SelectorItemInfo.CreateItems("FAMOUNTDIGITS as FAMOUNTDIGITS")
            };
            query.FilterClauseWihtKey = (string.Format("FCURRENCYID={0}", FilterCondition.CurrencyId));

            var queryService = ServiceHelper.GetService<IQueryService>();
            var data = queryService.GetDynamicObjectCollection(Context, query);
            int digits = 0;
            if (data.Count > 0)
            {
                digits = Convert.ToInt32(data.FirstOrDefault().GetValue<int>("FAMOUNTDIGITS", 0));
            }
            return digits;
        }

        protected virtual string GetOrderFielde()
        {
            // Default sort field list, with periods first and line numbers last.
            return " FYear,FPeriod,FPROORDERTYPE,FPRODUCTNO,FBILLSeqOrderBy,FBILLSEQ ";
        }
        /// <summary>
        /// 工作中心过滤条件
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void CostCenterFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Adds inclusive string bounds on center.FNumber. The SQL being extended must alias
            // the cost center table as center, which both BuildOrderInfoRows queries do.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostCenterNo))
            {
                sb.AppendLine(" and center.FNumber>=@FStartCostCenterNo ");
                paras.Add(new SqlParam("@FStartCostCenterNo", System.Data.DbType.String, FilterCondition.StartCostCenterNo));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostCenterNo))
            {
                sb.AppendLine(" and center.FNumber<=@FEndCostCenterNo ");
                paras.Add(new SqlParam("@FEndCostCenterNo", System.Data.DbType.String, FilterCondition.EndCostCenterNo));
            }

        }
        /// <summary>
        /// 成本项目过滤条件
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void CostItemFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Adds inclusive string bounds on costitem.FNumber. The SQL being extended must alias
            // a cost item table as costitem.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostItemNo))
            {
                sb.AppendLine(" and costitem.FNumber>=@FStartCostItemNo ");
                paras.Add(new SqlParam("@FStartCostItemNo", System.Data.DbType.String, FilterCondition.StartCostItemNo));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostItemNo))
            {
                sb.AppendLine(" and costitem.FNumber<=@FEndCostItemNo ");

                paras.Add(new SqlParam("@FEndCostItemNo", System.Data.DbType.String, FilterCondition.EndCostItemNo));
            }
        }
        /// <summary>
        /// 产品过滤条件
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void ProductFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Bounds use the product_M alias joined in BuildOrderInfoRows. They are inclusive and
            // compared as strings.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartProductNumber))
            {
                sb.AppendLine(" and product_M.FNumber>=@FStartProductNumber");
                paras.Add(new SqlParam("@FStartProductNumber", System.Data.DbType.String, FilterCondition.StartProductNumber));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndProductNumber))
            {
                sb.AppendLine(" and product_M.FNumber<=@FEndProductNumber ");

                paras.Add(new SqlParam("@FEndProductNumber", System.Data.DbType.String, FilterCondition.EndProductNumber));
            }
        }
        /// <summary>
        /// 工单号过滤条件
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void BillNoFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Bounds apply to the order number T1.FPRODUCTNO. They are inclusive and compared as
            // strings.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartBillNo))
            {
                sb.AppendLine(" and T1.FPRODUCTNO>=@FStartBillNo ");
                paras.Add(new SqlParam("@FStartBillNo", System.Data.DbType.String, FilterCondition.StartBillNo));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndBillNo))
            {
                sb.AppendLine(" and T1.FPRODUCTNO<=@FEndBillNo ");
                paras.Add(new SqlParam("@FEndBillNo", System.Data.DbType.String, FilterCondition.EndBillNo));
            }
        }
        /// <summary>
        /// 生产类型过滤条件
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void ProductionTypeFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // ProductionType is already a quoted list built in ConvertCustomFilterToCondition, so
            // it is inserted as text rather than as a parameter.
            if (!string.IsNullOrWhiteSpace(FilterCondition.ProductionType))
            {
                sb.AppendFormat(" and T1.FPROORDERTYPE in ({0}) ", FilterCondition.ProductionType);
            }
        }
        /// <summary>
        /// 委外过滤条件
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void OutsrcProductionTypeFilter(StringBuilder sb, List<SqlParam> paras)
        {
            if (!string.IsNullOrWhiteSpace(FilterCondition.OutSrcProductionType))
            {
                // "OUTSRCIN" keeps rows whose T1.FFORMID is PRD_MO, and "OUTSRCOUT" keeps all
                // other forms. Any other value adds no condition.
                if (FilterCondition.OutSrcProductionType == "OUTSRCIN")
                {
                    sb.AppendFormat(" and T1.FFORMID ='PRD_MO' ");
                }
                else if (FilterCondition.OutSrcProductionType == "OUTSRCOUT")
                {
                    sb.AppendFormat(" and T1.FFORMID !='PRD_MO' ");
                }
            }
        }
        /// <summary>
        /// 拼接数据过滤条件子句
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void JoinFilterSql(StringBuilder sb, List<SqlParam> paras)
        {
            // The cost center is filtered here only without activity cost. With activity cost,
            // BuildOrderInfoRows filters it after the cost centers are replaced.
            if (!EnabledActiveCost)
            {
                CostCenterFilter(sb, paras);
            }
            ProductFilter(sb, paras);
            BillNoFilter(sb, paras);
            ProductionTypeFilter(sb, paras);

            OutsrcProductionTypeFilter(sb, paras);
        }

        #endregion
    }
}
