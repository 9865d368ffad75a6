/*
 * Builds a cost calculation report in which each selected cost item gets its own set of columns,
 * laid out for a pivot view. When the filter carries an accounting system,
 * BuilderReportSqlAndTempTable turns the custom filter into a CostCalBillFilterCondition and loads
 * the chosen cost items. It then fills two temporary tables in a fixed order: a main table with
 * one row per order entry, and a detail table with one row per entry and cost item. Detail sums
 * are merged back into the main table's totals and into its per-item columns. The result is then
 * selected into the report table with names, numbers and units joined in, and the pivot headers
 * are built. FieldProjects and CostItemDic together decide the per-item column names (prefix plus
 * cost item id), so they must not change between creating, updating and reading the main table.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PivotReport;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 成本计算单报表——横向展示核心逻辑，透视表版本 
    /// </summary>
    [Description("成本计算单（横向展示，透视表版本）")]
    public class CostCalHorizontalRpt : SysReportBaseService
    {
        /// <summary>
        /// 查询条件
        /// </summary>
        protected CostCalBillFilterCondition FilterCondition { get; set; }
        /// <summary>
        /// 成本项目字典
        /// </summary>
        public IEnumerable<KeyValuePair<long, string>> CostItemDic { get; set; }
        /// <summary>
        /// 报表表头表体字典
        /// </summary>
        public Dictionary<int, DecimalFieldProperty> FieldProjects { get; set; }

        /// <summary>
        /// Sets up the report: disables the list's context-menu query items, runs base
        /// initialisation, then fills FieldProjects. FieldProjects must exist before
        /// BuilderReportSqlAndTempTable runs, because CreateTempMainTable and InsertRptTableName
        /// both read it.
        /// </summary>
        public override void Initialize()
        {
            //禁用报表列表上下文菜单的功能项
            CommonFunction.SetReportPropertyDisableQueryContext(Context, ReportProperty);
            base.Initialize();
            // Every later column-building step reads FieldProjects, so it has to be filled here
            // rather than per query.
            InitalFieldProperty();
        }

        /// <summary>
        /// Entry point for report data. The steps below depend on each other in order: cost items
        /// are loaded first, then the main table, then the detail table, then the two merges, and
        /// the copy into tableName comes before the temporary tables are dropped.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // With no custom filter or no accounting system, the base builder is used and none of
            // this class's tables are created. The || short-circuits, so the indexer is never read
            // on a null filter.
            if (filter.FilterParameter.CustomFilter == null || filter.FilterParameter.CustomFilter["ACCTGSYSTEMID"] == null)
            {
                base.BuilderReportSqlAndTempTable(filter, tableName);
                return;
            }
            // 查询条件
            FilterCondition = new CostCalBillFilterCondition();
            // FilterCondition is assigned before this call because GetStartAcctgId, GetEndAcctgId
            // and GetAmountDigits read the property, not the cond argument.
            ConvertCustomFilterToCondition(filter, FilterCondition);
            // CostItemDic has to be set before the main table is created, because its columns
            // depend on it. With no cost items chosen, the table has only the fixed columns.
            BuildCostItemDic(FilterCondition);
            // 创建2张临时表
            var tempTableNames = AppServiceContext.DBService.CreateTemporaryTableName(this.Context, 2);
            string strMainTempTable = tempTableNames[0];
            string strDetailTable = tempTableNames[1];
            // 创建主表
            CreateTempMainTable(strMainTempTable);
            // 查询符合条件的工单行
            var entryIDItem = BuildOrderInfoRows(strMainTempTable, FilterCondition);
            // 查询工单行成本项目并生成明细表
            BuildCostItemRows(entryIDItem, strMainTempTable, strDetailTable);
            // 更新到汇总
            UpdateMainTableAmount(strMainTempTable, strDetailTable);
            // 更新成本项目列数据
            UpdateMainTableCostItemAmount(strMainTempTable, strDetailTable);
            // 更新取数对象关系
            InsertRptTableName(strMainTempTable, tableName);
            // 删除无用临时表
            AppServiceContext.DBService.DeleteTemporaryTableName(this.Context, tempTableNames);
            //生成报表间的层级关系和报表头
            this.SettingInfo = BuildReportHeaders(filter, tableName);
        }

        /// <summary>
        /// 构建报表头
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected virtual PivotReportSettingInfo BuildReportHeaders(IRptParams filter, string tableName)
        {
            // Six text fields become row titles and five decimal fields become summed data fields.
            // Each field is added to SelectedFields as well, so it is shown.
            var settingInfo = new PivotReportSettingInfo();

            //年期
            var fyearPeriod = new TextField();
            // Key and FieldName must equal a column alias in the report table; FYearPeriod is the
            // alias built from year and period in InsertRptTableName.
            fyearPeriod.Key = "FYearPeriod";
            fyearPeriod.FieldName = "FYearPeriod";
            fyearPeriod.Name = new LocaleValue(ResManager.LoadKDString("年期", "003215000010514", SubSystemType.GL), Context.UserLocale.LCID);
            var colSettingField = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateColumnSettingField(fyearPeriod, 0);
            settingInfo.RowTitleFields.Add(colSettingField);
            settingInfo.SelectedFields.Add(colSettingField);

            // 生产类型
            var produncType = new TextField();
            // Matches the FPRODUCTEDTYPE column copied from the main table.
            produncType.Key = "FPRODUCTEDTYPE";
            produncType.FieldName = "FPRODUCTEDTYPE";
            produncType.Name = new LocaleValue(ResManager.LoadKDString("生产类型", "003215000008935", SubSystemType.GL), Context.UserLocale.LCID);
            var produncTypeCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateColumnSettingField(produncType, 0);
            settingInfo.RowTitleFields.Add(produncTypeCol);
            settingInfo.SelectedFields.Add(produncTypeCol);
            // 工单编号
            var proOrderInfo = new TextField();
            // Matches the FPRODUCTNO column, which BuildOrderInfoRows fills from T1.FPRODUCTNO.
            proOrderInfo.Key = "FPRODUCTNO";
            proOrderInfo.FieldName = "FPRODUCTNO";
            proOrderInfo.Name = new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.GL), Context.UserLocale.LCID);
            var proOrderInfoCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateColumnSettingField(proOrderInfo, 0);
            settingInfo.RowTitleFields.Add(proOrderInfoCol);
            settingInfo.SelectedFields.Add(proOrderInfoCol);
            // 工单行号
            var proOrderInfoSEQ = new TextField();
            // Matches the FBILLSeq column of the main table.
            proOrderInfoSEQ.Key = "FBILLSeq";
            proOrderInfoSEQ.FieldName = "FBILLSeq";
            proOrderInfoSEQ.Name = new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.GL), Context.UserLocale.LCID);
            var proOrderInfoSEQCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateColumnSettingField(proOrderInfoSEQ, 0);
            settingInfo.RowTitleFields.Add(proOrderInfoSEQCol);
            settingInfo.SelectedFields.Add(proOrderInfoSEQCol);
            // 产品编码
            var productFNumber = new TextField();
            // Matches the material number alias produced from TM.FNUMBER in InsertRptTableName.
            productFNumber.Key = "FPRODUCTID_FNUMBER";
            productFNumber.FieldName = "FPRODUCTID_FNUMBER";
            productFNumber.Name = new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.GL), Context.UserLocale.LCID);
            var productFNumberCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateColumnSettingField(productFNumber, 0);
            settingInfo.RowTitleFields.Add(productFNumberCol);
            settingInfo.SelectedFields.Add(productFNumberCol);
            // 成本中心编码
            var costCenterFNumber = new TextField();
            // Matches the cost center number alias produced from CC.FNUMBER.
            costCenterFNumber.Key = "FCOSTCENTERNUMBER";
            costCenterFNumber.FieldName = "FCOSTCENTERNUMBER";
            costCenterFNumber.Name = new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.GL), Context.UserLocale.LCID);
            var costCenterFNumberColCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateColumnSettingField(costCenterFNumber, 0);
            settingInfo.RowTitleFields.Add(costCenterFNumberColCol);
            settingInfo.SelectedFields.Add(costCenterFNumberColCol);

            // 计划产量
            var FPlanQty = new DecimalField();
            // Matches the FPLANQTY alias; the pivot sums it over every entry that falls under a
            // row title.
            FPlanQty.Key = "FPlanQty";
            FPlanQty.FieldName = "FPlanQty";
            FPlanQty.Name = new LocaleValue(ResManager.LoadKDString("计划产量", "003215000009711", SubSystemType.GL), Context.UserLocale.LCID);
            // The N10 format shows ten decimals, the same scale as the decimal(28,10) temporary
            // columns.
            var FPlanQtyCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateDataSettingField(FPlanQty, 0, Kingdee.BOS.Core.Metadata.GroupElement.GroupSumType.SUM, "N10");
            settingInfo.AggregateFields.Add(FPlanQtyCol);
            settingInfo.SelectedFields.Add(FPlanQtyCol);

            // 期初在产品数量
            var FBeginQty = new DecimalField();
            // Key and FieldName must name a column of the report table, as with the fields above.
            FBeginQty.Key = "FBeginQty";
            FBeginQty.FieldName = "FBeginQty";
            FBeginQty.Name = new LocaleValue(ResManager.LoadKDString("期初在产品数量", "003215000018835", SubSystemType.GL), Context.UserLocale.LCID);
            var FBeginQtyCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateDataSettingField(FBeginQty, 0, Kingdee.BOS.Core.Metadata.GroupElement.GroupSumType.SUM, "N10");
            settingInfo.AggregateFields.Add(FBeginQtyCol);
            settingInfo.SelectedFields.Add(FBeginQtyCol);
            // 期初在产品金额
            var FBeginAmount = new DecimalField();
            FBeginAmount.Key = "FBeginAmount";
            FBeginAmount.FieldName = "FBeginAmount";
            FBeginAmount.Name = new LocaleValue(ResManager.LoadKDString("期初在产品金额", "003215000018836", SubSystemType.GL), Context.UserLocale.LCID);
            var FBeginAmountCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateDataSettingField(FBeginAmount, 0, Kingdee.BOS.Core.Metadata.GroupElement.GroupSumType.SUM, "N10");
            settingInfo.AggregateFields.Add(FBeginAmountCol);
            settingInfo.SelectedFields.Add(FBeginAmountCol);
            // 期初调整数量
            var FAdjCurrInputQty = new DecimalField();
            FAdjCurrInputQty.Key = "FAdjCurrInputQty";
            FAdjCurrInputQty.FieldName = "FAdjCurrInputQty";
            FAdjCurrInputQty.Name = new LocaleValue(ResManager.LoadKDString("期初调整数量", "003215000018837", SubSystemType.GL), Context.UserLocale.LCID);
            var FAdjCurrInputQtyCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateDataSettingField(FAdjCurrInputQty, 0, Kingdee.BOS.Core.Metadata.GroupElement.GroupSumType.SUM, "N10");
            settingInfo.AggregateFields.Add(FAdjCurrInputQtyCol);
            settingInfo.SelectedFields.Add(FAdjCurrInputQtyCol);
            // 期初调整金额
            var FAdjCurrInputAmount = new DecimalField();
            FAdjCurrInputAmount.Key = "FAdjCurrInputAmount";
            FAdjCurrInputAmount.FieldName = "FAdjCurrInputAmount";
            FAdjCurrInputAmount.Name = new LocaleValue(ResManager.LoadKDString("期初调整金额", "003215000018838", SubSystemType.GL), Context.UserLocale.LCID);
            var FAdjCurrInputAmountCol = Kingdee.BOS.Core.Report.PivotReport.PivotReportSettingInfo.CreateDataSettingField(FAdjCurrInputAmount, 0, Kingdee.BOS.Core.Metadata.GroupElement.GroupSumType.SUM, "N10");
            settingInfo.AggregateFields.Add(FAdjCurrInputAmountCol);
            settingInfo.SelectedFields.Add(FAdjCurrInputAmountCol);
            // Only the period, order and product titles and five quantity or amount fields are
            // configured here; the per-item columns are not added to the pivot settings.
            return settingInfo;
        }

        #region 私有方法

        /// <summary>
        /// The caller passes a CostCalBillFilterCondition; the as cast gives null for any other
        /// type. The method copies the filter form's values into the condition and resolves the
        /// dimension, the period ids and the amount digits.
        /// </summary>
        private void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            CostCalBillFilterCondition cond = condition as CostCalBillFilterCondition;
            // With no filter data the condition keeps its default values.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }
            var customFilter = filter.FilterParameter.CustomFilter;
            // Keys ending in _Id carry the ids of the referenced base data.
            cond.AcntSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id");
            cond.AcntOrgId = customFilter.GetValue<long>("ACCTGORGID_Id");
            cond.AcntPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id");
            cond.CurrencyId = customFilter.GetValue<long>("CurrencyID_Id");
            cond.Year = customFilter.GetValue<int>("Year");
            cond.Period = customFilter.GetValue<int>("Period");
            cond.EndYear = customFilter.GetValue<int>("ENDYEAR");
            cond.EndPeriod = customFilter.GetValue<int>("ENDPERIOD");
            // The dimension id keys both the accounting-period lookup below and the @FDIMEID
            // parameter in BuildOrderInfoRows.
            cond.DimeId = CommonFunction.GetDimensionIDByAcctPolicy(Context, cond.AcntSystemId, cond.AcntOrgId, cond.AcntPolicyId);
            cond.IsShowMaterial = customFilter.GetValue<bool>("FISSHOWMATERIA", false);
            // The stored integer is cast to the enum; a missing value gives 0.
            cond.ShowWay = (CBCA_RptCostShowType)customFilter.GetValue<int>("FSHOWWAY", 0);
            cond.IsShowDetailByExpense = customFilter.GetValue<bool>("ISSHOWDETAIL", false);
            cond.ShowIndirectExpenseDetial = customFilter.GetValue<bool>("FShowIndirectExpenseDetial", false);
            cond.SumGist = customFilter.GetValue<string>("FSumGist", "");
            // A bound is set only when an object is chosen (id > 0). Its Number is kept and later
            // compared as a string. For example, "CC01" to "CC05" keeps centers whose number sorts
            // between them, inclusive.
            if (customFilter.GetValue<long>("STARTCOSTCID_Id") > 0)
            {
                cond.StartCostCenterNo = ((customFilter["STARTCOSTCID"] as DynamicObject)["Number"]).ToString();
            }
            if (customFilter.GetValue<long>("ENDCOSTCID_Id") > 0)
            {
                cond.EndCostCenterNo = ((customFilter["ENDCOSTCID"] as DynamicObject)["Number"]).ToString();
            }
            // A null or empty multi-select leaves CostItems unset, and BuildCostItemDic then
            // produces an empty cost item list.
            if (!ListUtils.IsEmpty(customFilter.GetValue<DynamicObjectCollection>("CostItems")))
            {
                // Each selected row contributes its CostItems_Id, converted to long.
                cond.CostItems = ((customFilter["CostItems"] as DynamicObjectCollection).Select(o => Convert.ToInt64(o["CostItems_Id"]))).ToList();
            }
            if (customFilter.GetValue<long>("STARTMATERIALID_Id") > 0)
            {
                cond.StartProductNumber = ((customFilter["STARTMATERIALID"] as DynamicObject)["Number"]).ToString();

            }
            if (customFilter.GetValue<long>("ENDMATERIALID_Id") > 0)
            {
                cond.EndProductNumber = ((customFilter["ENDMATERIALID"] as DynamicObject)["Number"]).ToString();
            }
            cond.StartBillNo = customFilter.GetValue<string>("STARTPROORDERID");
            cond.EndBillNo = customFilter.GetValue<string>("ENDPROORDERID");
            // The value is a comma-separated list. Each part has its single quotes doubled and is
            // wrapped in quotes, so "1,2" becomes '1','2'. ProductionTypeFilter places that text
            // directly into an IN list.
            if (customFilter.GetValue<string>("PROORDERTYPE", string.Empty).Length > 0)
            {
                var proOrderType = customFilter["PROORDERTYPE"].ToString().Split(',').Select(t => t.Replace("'", "''"));
                cond.ProductionType = "'" + string.Join("','", proOrderType) + "'";
            }
            // Loads every accounting period of the dimension. The start and end lookups treat the
            // first and last array elements as the earliest and latest periods.
            var allAcctgInfos = CommonFunction.GetOrmInfos<Hs_OutAcctgTable>(Context, string.Format("FDIMENSIONID={0} ", cond.DimeId));
            cond.StartAcctgId = GetStartAcctgId(allAcctgInfos);
            cond.EndAcctgId = GetEndAcctgId(allAcctgInfos);

            // Reads the amount precision of the chosen currency; it is 0 when the currency is not
            // found.
            cond.AmountDigits = GetAmountDigits();

        }
        /// <summary>
        /// 创建主报表临时表
        /// </summary>
        /// <param name="tableName"></param>
        private void CreateTempMainTable(string tableName)
        {
            // Writes the CREATE TABLE for the main table: fixed quantity and amount columns, then
            // one column per FieldProjects entry and cost item. Columns such as FOrderBillNo,
            // FPRODUCTEDTYPE and FBOMID are declared here but are not filled by
            // BuildOrderInfoRows.
            var sb = new StringBuilder();
            sb.AppendFormat(" create table {0}", tableName);
            sb.AppendLine(" (");
            sb.AppendLine(" FENTRYID int,");
            sb.AppendLine(" FYEAR  int,");
            sb.AppendLine(" FPERIOD int,");
            sb.AppendLine(" FOrderBillNo nvarchar(255),");
            sb.AppendLine(" FOrderBillSeq int,");
            sb.AppendLine(" FPRODUCTEDTYPE char(1),");
            sb.AppendLine(" FBILLSeq int,");
            sb.AppendLine(" FCOSTCENTERID int,");
            sb.AppendLine(" FPRODUCTID int,");
            sb.AppendLine(" FPRODUCTNO nvarchar(255),");
            sb.AppendLine(" FMTONO nvarchar(255),");
            sb.AppendLine(" FBOMID int,");
            sb.AppendLine(" FPLANQTY decimal(28,10),");
            sb.AppendLine(" FBEGINQTY decimal(28,10),");
            sb.AppendLine(" FBEGINAMOUNT decimal(28,10),");
            sb.AppendLine(" FADJCURRINPUTQTY decimal(28,10),");
            sb.AppendLine(" FADJCURRINPUTAMOUNT decimal(28,10),");
            sb.AppendLine(" FCURRINPUTQTY decimal(28,10),");
            sb.AppendLine(" FCURRINPUTAMOUNT decimal(28,10),");
            sb.AppendLine(" FSUMINPUTQTY decimal(28,10),");
            sb.AppendLine(" FSUMINPUTAMOUNT decimal(28,10),");
            sb.AppendLine(" FENDQTY decimal(28,10),");
            sb.AppendLine(" FENDAMOUNT decimal(28,10),");
            sb.AppendLine(" FCOMPLETEQTY decimal(28,10),");
            sb.AppendLine(" FCOMPLETEAMOUNT decimal(28,10),");
            sb.AppendLine(" FSUMQUALIFIEDINQTY decimal(28,10),");
            sb.AppendLine(" FSUMQUALIFIEDINAMOUNT decimal(28,10),");
            sb.AppendLine(" FSUMDYSINQTY decimal(28,10),");
            sb.AppendLine(" FSUMDYSINAMOUNT decimal(28,10),");
            sb.AppendLine(" FSUMWASTEINQTY decimal(28,10),");
            sb.AppendLine(" FSUMWASTEINAMOUNT decimal(28,10),");
            // Each column is named prefix plus cost item id with the entry's DataType. For
            // example, prefix FBEGIN and item 101 give FBEGIN101, and 7 entries times 3 items give
            // 21 columns.
            foreach (var projectItem in FieldProjects)
            {
                foreach (var costItem in CostItemDic)
                {
                    sb.AppendFormat(" {0}{1} {2},", projectItem.Value.PreFix, costItem.Key, projectItem.Value.DataType);
                }
            }
            // The loop leaves a trailing comma after each column, so a fixed column must follow.
            // The last column has no comma.
            sb.AppendLine(" FSUMCOMPLETEQTY decimal(28,10),");
            sb.AppendLine(" FSUMCOMPLETEAMOUNT decimal(28,10)");
            sb.AppendLine(" )");
            AppServiceContext.DBService.Execute(Context, sb.ToString());

        }
        /// <summary>
        /// Inserts one main-table row per expense record inside the period range and filters, then
        /// returns the entry ids read back from the table. The per-item columns stay null until
        /// UpdateMainTableCostItemAmount fills them.
        /// </summary>
        private List<long> BuildOrderInfoRows(string strTempTable, CostCalBillFilterCondition filterCondition)
        {
            List<long> entryItem = new List<long>();
            var sb = new StringBuilder();
            // 过滤条件
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FDIMEID", DbType.Int64, filterCondition.DimeId));
            // Periods are compared as year*100+period. For example, 2023 period 3 gives 202303, so
            // a range of 2023/1 to 2023/12 covers 202301 to 202312. The resolved StartAcctgId and
            // EndAcctgId are not used here.
            paras.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, (filterCondition.Year * 100 + filterCondition.Period)));
            paras.Add(new SqlParam("@FENDACCTGID", DbType.Int64, (filterCondition.EndYear * 100 + filterCondition.EndPeriod)));

            sb.AppendFormat(" INSERT INTO {0} (FENTRYID,FYEAR,FPERIOD,FCOSTCENTERID,FPRODUCTID,FPRODUCTNO, ", strTempTable);
            sb.AppendLine(" FMTONO,FPLANQTY,FBEGINQTY,FBEGINAMOUNT,FADJCURRINPUTQTY,FADJCURRINPUTAMOUNT,");
            sb.AppendLine(" FCURRINPUTQTY,FCURRINPUTAMOUNT,FSUMINPUTQTY,FSUMINPUTAMOUNT,");
            sb.AppendLine(" FENDQTY,FENDAMOUNT,");
            sb.AppendLine(" FCOMPLETEQTY,FCOMPLETEAMOUNT,");
            sb.AppendLine(" FSUMQUALIFIEDINQTY,FSUMQUALIFIEDINAMOUNT,");
            sb.AppendLine(" FSUMDYSINQTY,FSUMDYSINAMOUNT,");
            sb.AppendLine(" FSUMWASTEINQTY,FSUMWASTEINAMOUNT,");
            sb.AppendLine(" FSUMCOMPLETEQTY,FSUMCOMPLETEAMOUNT) ");
            sb.AppendLine(" SELECT T2.FENTRYID,T3.FYEAR,T3.FPERIOD,T1.FCOSTCENTERID,T1.FPRODUCTID,T1.FPRODUCTNO,T1.FMTONO,T0.FPLANQTY,");
            sb.AppendLine(" --期初在产");
            sb.AppendLine(" T2.FBEGINQTY,T2.FBEGINAMOUNT,");
            sb.AppendLine(" --本期调整");
            sb.AppendLine(" T2.FADJCURRINPUTQTY,T2.FADJCURRINPUTAMOUNT,");
            sb.AppendLine(" --本期投入");
            sb.AppendLine(" T2.FCURRINPUTQTY,T2.FCURRINPUTAMOUNT,");
            sb.AppendLine(" --累积投入");
            sb.AppendLine(" T2.FSUMCURRINPUTQTY AS FSUMINPUTQTY,T2.FSUMCURRINPUTAMOUNT AS FSUMINPUTAMOUNT,");
            sb.AppendLine(" --期末在产");
            sb.AppendLine(" T2.FENDQTY,T2.FENDAMOUNT,");
            sb.AppendLine(" --本期完工");
            // Completed values are qualified plus defective plus waste; for example, 80 + 5 + 2
            // gives 87.
            sb.AppendLine(" T2.FQUALIFIEDINQTY+T2.FDYSINQTY+T2.FWASTEINQTY as FCOMPLETEQTY,T2.FQUALIFIEDINAMOUNT+T2.FDYSINAMOUNT+T2.FWASTEINAMOUNT AS FCOMPLETEAMOUNT,");
            sb.AppendLine(" --累积合格品");
            sb.AppendLine(" T2.FSUMQUALIFIEDINQTY,T2.FSUMQUALIFIEDINAMOUNT,");
            sb.AppendLine(" --累积不良品");
            sb.AppendLine(" T2.FSUMDYSINQTY,T2.FSUMDYSINAMOUNT,");
            sb.AppendLine(" --累积废品");
            sb.AppendLine(" T2.FSUMWASTEINQTY,T2.FSUMWASTEINAMOUNT,");
            sb.AppendLine(" --累积完工");
            sb.AppendLine(" T2.FSUMQUALIFIEDINQTY+T2.FSUMDYSINQTY+T2.FSUMWASTEINQTY AS FSUMCOMPLETEQTY,T2.FSUMQUALIFIEDINAMOUNT+T2.FSUMDYSINAMOUNT+T2.FSUMWASTEINAMOUNT AS FSUMCOMPLETEAMOUNT");
            // The inner joins drop records that lack a product dimension, an expense row, a period
            // or a material. The left join keeps records without a cost center, but any cost
            // center bound then excludes them, because comparing a null number yields no match.
            sb.AppendLine(" FROM T_CB_PROORDERINFO T0 ");
            sb.AppendLine(" INNER JOIN T_CB_PROORDERDIME T1 ON T0.FPRODUCTDIMEID = T1.FPRODUCTDIMEID");
            sb.AppendLine(" INNER JOIN T_CB_CostCalExpense T2 ON T2.FID = T0.FID");
            sb.AppendLine(" INNER JOIN T_HS_OUTACCTG T3 ON T0.FACCTGID = T3.FID ");
            sb.AppendLine(" LEFT JOIN T_CB_COSTCENTER center ON T1.FCOSTCENTERID = center.FCOSTCENTERID");
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL product_M ON T1.FPRODUCTID = product_M.FMATERIALID");
            // Only records with FENDINITKEY '1' are taken, restricted to the chosen dimension.
            sb.AppendLine(" WHERE T0.FENDINITKEY = '1' AND T3.FDIMENSIONID = @FDIMEID");
            // 核算期间过滤
            sb.AppendLine(" AND T3.FYEAR*100+T3.FPERIOD >= @FSTARTACCTGID AND T3.FYEAR*100+T3.FPERIOD <= @FENDACCTGID");
            // Each appended condition starts with "and", so it extends this WHERE clause and adds
            // its own parameters.
            JoinFilterSql(sb, paras);
            AppServiceContext.DBService.Execute(Context, sb.ToString(), paras);
            // Reads the ids back from the table so that later steps work on exactly the rows
            // inserted.
            using (var rdr = DBUtils.ExecuteReader(Context, string.Format("SELECT FENTRYID FROM {0}", strTempTable)))
            {
                while (rdr.Read())
                {
                    entryItem.Add(Convert.ToInt64(rdr[0]));
                }
            }
            return entryItem;

        }

        /// <summary>
        /// 构建工单行成本项目并生成明细表
        /// </summary>
        /// <param name="entryIDItem">工单行Id集合</param>
        /// <param name="mainTempTable">主表临时表</param>
        /// <param name="detailTable">明细表</param>
        private void BuildCostItemRows(List<long> entryIDItem, string mainTempTable, string detailTable)
        {
            // The detail table is created even when no entries were found, so the later MERGE
            // statements have a table to read.
            CreateDetailTable(detailTable);
            if (ListUtils.IsEmpty(entryIDItem))
            {
                return;
            }
            // Only the cost items in CostItemDic are kept, which limits both the detail rows and
            // the merged totals to the chosen items.
            List<long> itemIds = CostItemDic.Select(o => o.Key).Distinct().ToList();
            // Builds a table expression over the @FID list parameter; it is joined on its FID
            // column below.
            string inputSql = StringUtils.GetSqlWithCardinality(entryIDItem.Distinct().ToList().Count,
                                                        "@FID", 1, true);
            string inputSql2 = StringUtils.GetSqlWithCardinality(itemIds.Count,
                                                        "@FID2", 1, true);
            List<SqlParam> paras = new List<SqlParam>();
            // Ids are made distinct; a duplicated id in the joined list would repeat the matching
            // detail rows and inflate the sums.
            paras.Add(new SqlParam("@FID", KDDbType.udt_inttable, entryIDItem.Distinct().ToArray()));
            paras.Add(new SqlParam("@FID2", KDDbType.udt_inttable, itemIds.ToArray()));

            var sb = new StringBuilder();
            sb.AppendFormat(" INSERT INTO {0} (FENTRYID,FCOSTITEMID,FBEGINAMOUNT,FADJCURRINPUTAMOUNT,FCURRINPUTAMOUNT,FENDAMOUNT,FSUMINPUTAMOUNT,FCOMPLETEAMOUNT,FSUMCOMPLETEAMOUNT) ", detailTable);
            sb.AppendLine(" SELECT U0.FENTRYID AS FENTRYID,");
            sb.AppendLine(" U0.FCOSTITEMID AS FCOSTITEMID,");
            sb.AppendLine(" SUM(U0.FBEGINAMOUNT) AS FBEGINAMOUNT,");
            sb.AppendLine(" SUM(U0.FADJCURRINPUTAMOUNT) AS FADJCURRINPUTAMOUNT,");
            sb.AppendLine(" SUM(U0.FCURRINPUTAMOUNT) AS FCURRINPUTAMOUNT,");
            sb.AppendLine(" SUM(U0.FENDAMOUNT) AS FENDAMOUNT,");
            sb.AppendLine(" SUM(U0.FSUMCURRINPUTAMOUNT) AS FSUMINPUTAMOUNT,");
            // Per-item completed amount for the period is qualified plus defective plus waste; the
            // next line sums the cumulative counterparts.
            sb.AppendLine(" SUM(U0.FQUALIFIEDINAMOUNT+U0.FDYSINAMOUNT+U0.FWASTEINAMOUNT) AS FCOMPLETEAMOUNT,");
            sb.AppendLine(" SUM(U0.FSUMDYSINAMOUNT+U0.FSUMQUALIFIEDINAMOUNT+U0.FSUMWASTEINAMOUNT) AS FSUMCOMPLETEAMOUNT ");
            sb.AppendFormat(" FROM T_CB_COSTCALEXPENSEDETAIL U0 INNER JOIN {0} U1 ON U0.FENTRYID = U1.FID", inputSql);
            sb.AppendFormat(" INNER JOIN {0} U2 ON U0.FCOSTITEMID = U2.FID", inputSql2);
            // Grouping leaves exactly one detail row per entry and cost item.
            sb.AppendLine(" GROUP BY U0.FENTRYID,U0.FCOSTITEMID ");
            AppServiceContext.DBService.Execute(Context, sb.ToString(), paras);
        }


        /// <summary>
        /// 将明细表的数据更新到主表
        /// </summary>
        /// <param name="mainTempTable">主表</param>
        /// <param name="detailTable">明细表</param>
        private void UpdateMainTableAmount(string mainTempTable, string detailTable)
        {
            // Adds up the detail rows of each entry across its cost items and overwrites the seven
            // amount totals. For example, items 101 and 102 with beginning amounts 30 and 20 set
            // FBEGINAMOUNT to 50, even if the expense record held other items. Entries without
            // detail rows keep the amounts from BuildOrderInfoRows, and quantities are not
            // touched.
            var sb = new StringBuilder();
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

        }

        /// <summary>
        /// Turns the detail rows into columns. For each entry, SUM over CASE picks each item's
        /// amount into its own column; for example, detail rows (item 101, 30) and (item 102, 20)
        /// give FBEGIN101 = 30 and FBEGIN102 = 20. The source column is PreFix followed by
        /// AmountKey, which has to name a column of the detail table.
        /// </summary>
        private void UpdateMainTableCostItemAmount(string mainTempTable, string detailTable)
        {
            var updateFieldItems = new List<string>();
            var unionSelectFieldItems = new List<string>();
            foreach (var project in FieldProjects)
            {
                foreach (var item in CostItemDic)
                {
                    updateFieldItems.Add(string.Format(" T0.{1}{0} = T1.{1}{0} ", item.Key, project.Value.PreFix));
                    unionSelectFieldItems.Add(string.Format(" SUM(CASE FCOSTITEMID WHEN {0} THEN {1}{2} ELSE 0 END) AS {1}{0} ", item.Key, project.Value.PreFix, project.Value.AmountKey));
                }
            }
            // With no cost items there is no column to set, and the MERGE would have an empty SET
            // list.
            if (updateFieldItems.Count == 0)
            {
                return;
            }
            var sb = new StringBuilder();
            // If CostItemDic is empty, the select and update lists are empty and there is nothing
            // to update.
            sb.AppendFormat(" MERGE INTO {0} T0 USING(SELECT FENTRYID,{1} ", mainTempTable, string.Join(",", unionSelectFieldItems));
            sb.AppendFormat(" FROM {0} GROUP BY FENTRYID) T1 ON (T1.FENTRYID = T0.FENTRYID)", detailTable);
            sb.AppendFormat(" WHEN MATCHED THEN UPDATE SET {0} ", string.Join(",", updateFieldItems));
            AppServiceContext.DBService.Execute(Context, sb.ToString());


        }
        /// <summary>
        /// Selects the main table into the report table, adding display names and numbers. For year
        /// 2023 and period 3, FYearPeriod is 2023 followed by the loaded year word, then 3 followed
        /// by the loaded period word.
        /// </summary>
        private void InsertRptTableName(string mainTempTable, string tableName)
        {
            var sb = new StringBuilder();
            sb.AppendFormat(" SELECT CONVERT(VARCHAR(4),T0.FYEAR)  || N'{0}' || CONVERT(VARCHAR(2),T0.FPERIOD) ||  N'{1}' AS FYearPeriod,", ResManager.LoadKDString("年", "003215000010515", SubSystemType.GL), ResManager.LoadKDString("期", "003215000010516", SubSystemType.GL));
            sb.AppendLine(" T0.FOrderBillNo AS FOrderBillNo,");
            sb.AppendLine(" T0.FOrderBillSeq AS FOrderBillSeq,");
            sb.AppendLine(" T0.FPRODUCTEDTYPE AS FPRODUCTEDTYPE,");
            sb.AppendLine(" T0.FPRODUCTNO AS FPRODUCTNO,");
            sb.AppendLine(" T0.FBILLSeq AS FBILLSeq,");
            // Empty batch name column, emitted so the report table carries that field.
            sb.AppendLine(" '' AS FBATCHFIELD_FNAME,");
            sb.AppendLine(" TM.FNUMBER AS FPRODUCTID_FNUMBER,");
            sb.AppendLine(" TML.FNAME AS FPRODUCTID_FNAME,");
            sb.AppendLine(" CC.FNUMBER AS FCOSTCENTERNUMBER,");
            sb.AppendLine(" CCL.FNAME AS FCOSTCENTERNAME,");
            sb.AppendLine(" TUL.FNAME AS FBASICUNITFIELD_FNAME,");
            sb.AppendLine(" TML.FSPECIFICATION AS FSPECIFICATION,");
            sb.AppendLine(" BOM.FNUMBER AS FBOMNUMBERFIELD_FNUMBER,");
            sb.AppendLine(" T0.FPLANQTY AS FPLANQTY,");
            // FieldProjects is read by keys 1 to 6 and 10, the Index values set in
            // InitalFieldProperty; any other key would throw. Each group writes its quantity, then
            // its per-item columns, then its amount.
            sb.AppendFormat(" T0.FBEGINQTY AS {0}{1},", FieldProjects[1].PreFix, FieldProjects[1].QtyKey);
            BuildInsertTemp(sb, FieldProjects[1]);
            sb.AppendFormat(" T0.FBEGINAMOUNT {0}{1},", FieldProjects[1].PreFix, FieldProjects[1].AmountKey);
            sb.AppendFormat(" T0.FADJCURRINPUTQTY AS {0}{1},", FieldProjects[2].PreFix, FieldProjects[2].QtyKey);
            BuildInsertTemp(sb, FieldProjects[2]);
            sb.AppendFormat(" T0.FADJCURRINPUTAMOUNT AS {0}{1},", FieldProjects[2].PreFix, FieldProjects[2].AmountKey);
            sb.AppendFormat(" T0.FCURRINPUTQTY AS {0}{1},", FieldProjects[3].PreFix, FieldProjects[3].QtyKey);
            BuildInsertTemp(sb, FieldProjects[3]);
            sb.AppendFormat(" T0.FCURRINPUTAMOUNT AS {0}{1},", FieldProjects[3].PreFix, FieldProjects[3].AmountKey);
            // Key 5 (cumulative input) is written before key 4 (ending), which fixes that column
            // order in the report table.
            sb.AppendFormat(" T0.FSUMINPUTQTY AS {0}{1},", FieldProjects[5].PreFix, FieldProjects[5].QtyKey);
            BuildInsertTemp(sb, FieldProjects[5]);
            sb.AppendFormat(" T0.FSUMINPUTAMOUNT AS {0}{1},", FieldProjects[5].PreFix, FieldProjects[5].AmountKey);
            sb.AppendFormat(" T0.FENDQTY AS {0}{1},", FieldProjects[4].PreFix, FieldProjects[4].QtyKey);
            BuildInsertTemp(sb, FieldProjects[4]);
            sb.AppendFormat(" T0.FENDAMOUNT AS {0}{1},", FieldProjects[4].PreFix, FieldProjects[4].AmountKey);
            sb.AppendFormat(" T0.FCOMPLETEQTY AS {0}{1},", FieldProjects[6].PreFix, FieldProjects[6].QtyKey);
            BuildInsertTemp(sb, FieldProjects[6]);
            sb.AppendFormat(" T0.FCOMPLETEAMOUNT AS {0}{1},", FieldProjects[6].PreFix, FieldProjects[6].AmountKey);
            sb.AppendLine(" T0.FSUMQUALIFIEDINQTY AS FSUMQUALIFIEDINQTY,");
            sb.AppendLine(" T0.FSUMQUALIFIEDINAMOUNT AS FSUMQUALIFIEDINAMOUNT,");
            sb.AppendLine(" T0.FSUMDYSINQTY AS FSUMDYSINQTY,");
            sb.AppendLine(" T0.FSUMDYSINAMOUNT AS FSUMDYSINAMOUNT,");
            sb.AppendLine(" T0.FSUMWASTEINQTY AS FSUMWASTEINQTY,");
            sb.AppendLine(" T0.FSUMWASTEINAMOUNT AS FSUMWASTEINAMOUNT,");
            sb.AppendFormat(" T0.FSUMCOMPLETEQTY {0}{1},", FieldProjects[10].PreFix, FieldProjects[10].QtyKey);
            BuildInsertTemp(sb, FieldProjects[10]);
            sb.AppendFormat(" T0.FSUMCOMPLETEAMOUNT AS {0}{1},", FieldProjects[10].PreFix, FieldProjects[10].AmountKey);
            // KSQL_SEQ is formatted with the order field list from GetOrderFielde.
            sb.AppendFormat(KSQL_SEQ, GetOrderFielde());
            sb.AppendFormat(" INTO {0} ", tableName);
            sb.AppendFormat(" FROM {0} T0 ", mainTempTable);
            // The inner joins to cost center, material and material base drop main rows that lack
            // them. The left joins for localized names, unit and BOM leave nulls instead.
            sb.AppendLine(" INNER JOIN T_CB_COSTCENTER CC ON T0.FCOSTCENTERID = CC.FCOSTCENTERID");
            // The user's locale id is written into the SQL as a number to pick the localized cost
            // center name.
            sb.AppendFormat(" LEFT JOIN T_CB_COSTCENTER_L CCL ON T0.FCOSTCENTERID = CCL.FCOSTCENTERID AND CCL.FLOCALEID = {0}", Context.UserLocale.LCID);
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID = T0.FPRODUCTID");
            sb.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L TML ON TML.FMATERIALID = T0.FPRODUCTID AND TML.FLOCALEID = {0}", Context.UserLocale.LCID);
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID = TMB.FMATERIALID");
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L TUL ON TMB.FBASEUNITID = TUL.FUNITID AND TUL.FLOCALEID = {0}", Context.UserLocale.LCID);
            sb.AppendLine(" LEFT JOIN T_ENG_BOM BOM on T0.FBOMID = BOM.FID");
            AppServiceContext.DBService.Execute(Context, sb.ToString());
        }

        /// <summary>
        /// Defines the seven column groups, keyed by Index 1 to 6 and 10; InsertRptTableName reads
        /// exactly these keys. ToDictionary throws if two entries share an Index.
        /// </summary>
        private void InitalFieldProperty()
        {
            List<DecimalFieldProperty> tmpList = new List<DecimalFieldProperty>();
            tmpList.Add(new DecimalFieldProperty { PreFix = "FBEGIN", Description = ResManager.LoadKDString("期初", "003215000018801", SubSystemType.GL), Name = "FBEGIN", Index = 1 });
            tmpList.Add(new DecimalFieldProperty { PreFix = "FAdjCurrInput", Description = ResManager.LoadKDString("期初调整", "003215000014711", SubSystemType.GL), Name = "FAdjCurrInput", Index = 2 });
            tmpList.Add(new DecimalFieldProperty { PreFix = "FCurrInput", Description = ResManager.LoadKDString("本期投入", "003215000009715", SubSystemType.GL), Name = "FCurrInput", Index = 3 });
            tmpList.Add(new DecimalFieldProperty { PreFix = "FEND", Description = ResManager.LoadKDString("期末", "003215000018802", SubSystemType.GL), Name = "FEND", Index = 4 });
            tmpList.Add(new DecimalFieldProperty { PreFix = "FSumInput", Description = ResManager.LoadKDString("累积投入", "003215000018803", SubSystemType.GL), Name = "FSumInput", Index = 5 });
            tmpList.Add(new DecimalFieldProperty { PreFix = "FComplete", Description = ResManager.LoadKDString("本期完工", "003215000009718", SubSystemType.GL), Name = "FComplete", Index = 6 });
            tmpList.Add(new DecimalFieldProperty { PreFix = "FSumComplete", Description = ResManager.LoadKDString("累积完工", "003215000018804", SubSystemType.GL), Name = "FSumComplete", Index = 10 });
            FieldProjects = tmpList.ToDictionary(o => o.Index, o => o);
        }


        /// <summary>
        /// Detail table with one row per entry and cost item, holding amounts only; quantities
        /// exist only in the main table.
        /// </summary>
        private void CreateDetailTable(string detailTable)
        {
            var sb = new StringBuilder();
            sb.AppendFormat(" create table {0}", detailTable);
            sb.AppendLine(" (");
            sb.AppendLine(" FENTRYID INT,");
            sb.AppendLine(" FCOSTITEMID INT,");
            sb.AppendLine(" FBEGINAMOUNT DECIMAL(28,10),");
            sb.AppendLine(" FADJCURRINPUTAMOUNT DECIMAL(28,10),");
            sb.AppendLine(" FCURRINPUTAMOUNT DECIMAL(28,10),");
            sb.AppendLine(" FENDAMOUNT DECIMAL(28,10),");
            sb.AppendLine(" FSUMINPUTAMOUNT DECIMAL(28,10),");
            sb.AppendLine(" FCOMPLETEAMOUNT DECIMAL(28,10),");
            sb.AppendLine(" FSUMCOMPLETEAMOUNT DECIMAL(28,10)");
            sb.AppendLine(" )");
            AppServiceContext.DBService.Execute(Context, sb.ToString());
        }

        /// <summary>
        /// Reads the id and the name in the user's locale for each chosen cost item. Ids not found
        /// in T_HS_COSTITEM are dropped, and a missing name becomes a single space. With no items
        /// selected, an empty list is still assigned, so later loops over it run zero times.
        /// </summary>
        private void BuildCostItemDic(CostCalBillFilterCondition filterCondition)
        {
            List<KeyValuePair<long, string>> dic = new List<KeyValuePair<long, string>>();
            if (!ListUtils.IsEmpty(filterCondition.CostItems))
            {
                string inputSql = StringUtils.GetSqlWithCardinality(filterCondition.CostItems.Distinct().ToList().Count,
                                                          "@FID", 1, true);
                List<SqlParam> paras = new List<SqlParam>();
                paras.Add(new SqlParam("@FID", KDDbType.udt_inttable, filterCondition.CostItems.Distinct().ToArray()));
                var costSql = string.Format("SELECT T00.FCOSTITEMID,ISNULL(T0.FNAME,' ') AS FNAME FROM T_HS_COSTITEM T00 INNER JOIN {0} T1 ON T00.FCOSTITEMID = T1.FID " +
                            " LEFT JOIN T_HS_COSTITEM_L T0 ON T00.FCOSTITEMID=T0.FCOSTITEMID AND T0.FLOCALEID = {1} ", inputSql, Context.UserLocale.LCID);
                using (var rdr = AppServiceContext.DBService.ExecuteReader(Context, costSql, paras))
                {
                    while (rdr.Read())
                    {
                        dic.Add(new KeyValuePair<long, string>(Convert.ToInt64(rdr[0]), rdr[1].ToString()));
                    }
                }
            }
            CostItemDic = dic;
        }

        /// <summary>
        /// 结束会计期
        /// </summary>
        /// <param name="acctgs"></param>
        /// <returns></returns>
        private long GetEndAcctgId(Hs_OutAcctgTable[] acctgs)
        {
            long endAccgId = 0;
            // 结束期间存在，则取该核算期间；结束期间不存在，则在结束期间晚于最后一个核算期间时取最后一个核算期间
            if (acctgs.Any(r => r.Year == FilterCondition.EndYear && r.Period == FilterCondition.EndPeriod))
            {
                // Any has already confirmed a match, so FirstOrDefault does not return null here.
                endAccgId = acctgs.Where(r => r.Year == FilterCondition.EndYear && r.Period == FilterCondition.EndPeriod).FirstOrDefault().AcctgId;
            }
            else
            {
                // 最后一个核算期间
                var lastAcctg = acctgs.LastOrDefault();
                // An empty period array gives 0.
                if (lastAcctg == null)
                {
                    return 0;
                }
                // Compares year first, then period within the same year; this relies on the array
                // being in ascending order.
                if (FilterCondition.EndYear > lastAcctg.Year || (FilterCondition.EndYear == lastAcctg.Year && FilterCondition.EndPeriod > lastAcctg.Period))
                {
                    endAccgId = lastAcctg.AcctgId;
                }
            }
            return endAccgId;
        }
        /// <summary>
        /// 开始会计期
        /// </summary>
        /// <param name="acctgs"></param>
        /// <returns></returns>
        private long GetStartAcctgId(Hs_OutAcctgTable[] acctgs)
        {
            //有开始期间找开始期间，没有开始期间就找最小期间
            long startAccgId = 0;
            // Finds the period id for the start year and period. When that period is missing, it
            // returns the first period's id if the start lies before it, otherwise 0. For example,
            // with periods 2023/1 to 2023/6, start 2022/10 gives the 2023/1 id.
            if (acctgs.Any(r => r.Year == FilterCondition.Year && r.Period == FilterCondition.Period))
            {
                startAccgId = acctgs.Where(r => r.Year == FilterCondition.Year && r.Period == FilterCondition.Period).FirstOrDefault().AcctgId;
            }
            else
            {
                var firstAcctg = acctgs.FirstOrDefault();
                if (firstAcctg == null)
                {
                    return 0;
                }
                // A start inside or after the stored range that matches no period keeps 0.
                if (FilterCondition.Year < firstAcctg.Year || (FilterCondition.Year == firstAcctg.Year && FilterCondition.Period < firstAcctg.Period))
                {
                    startAccgId = firstAcctg.AcctgId;
                }
            }
            return startAccgId;
        }

        /// <summary>
        /// 构建金额控制
        /// </summary>
        /// <param name="decFields"></param>
        /// <param name="headList"></param>
        private void SetDecimalControls(List<DecimalControlField> decFields, Dictionary<int, DecimalFieldProperty> headList)
        {
            // Registers every per-item column (prefix plus cost item id) so that its decimals
            // follow the FAMOUNTDIGITS column.
            foreach (var projectItem in headList)
            {
                foreach (var costItem in CostItemDic)
                {
                    string key = string.Format("{0}{1}", projectItem.Value.PreFix, costItem.Key);
                    decFields.Add(new DecimalControlField() { ByDecimalControlFieldName = key, DecimalControlFieldName = "FAMOUNTDIGITS" });
                }
            }
        }

        /// <summary>
        /// 构建列表表头
        /// </summary>
        /// <param name="head"></param>
        /// <param name="fieldProperty"></param>
        private void BuildSplitHead(ListHeader head, DecimalFieldProperty fieldProperty)
        {
            // Adds one decimal child column per cost item under the given header; the key is
            // prefix plus id and the caption is the cost item's name.
            foreach (var item in CostItemDic)
            {
                head.AddChild(string.Format("{0}{1}", fieldProperty.PreFix, item.Key),
                    new LocaleValue(item.Value, Context.UserLocale.LCID),
                    SqlStorageType.SqlDecimal, true);
            }
        }

        /// <summary>
        /// 插入临时表的成本项目字段
        /// </summary>
        /// <param name="strBuilder"></param>
        /// <param name="fieldProperty"></param>
        private void BuildInsertTemp(StringBuilder strBuilder, DecimalFieldProperty fieldProperty)
        {
            // Appends one column per cost item, each ending in a comma, so the caller must follow
            // with another column.
            foreach (var item in CostItemDic)
            {
                strBuilder.AppendFormat(" T0.{0}{1} AS {0}{1},", fieldProperty.PreFix, item.Key);
            }
        }

        /// <summary>
        /// 获取金额精度
        /// </summary>
        /// <returns></returns>
        private int GetAmountDigits()
        {
            // Queries the currency named by FilterCondition.CurrencyId, which
            // ConvertCustomFilterToCondition sets before calling this.
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
            queryParam.FormId = "BD_Currency";
            queryParam.SelectItems = SelectorItemInfo.CreateItems("FAMOUNTDIGITS as FAMOUNTDIGITS");
            queryParam.FilterClauseWihtKey = string.Format("FCURRENCYID={0}", FilterCondition.CurrencyId);
            var queryService = ServiceHelper.GetService<IQueryService>();
            DynamicObjectCollection bdCurrencys = queryService.GetDynamicObjectCollection(Context, queryParam, null);
            int formatDigits = 0;     //格式化金额
            if (bdCurrencys.Count > 0)
            {
                // The first match's digits are used; a missing value reads as 0.
                formatDigits = Convert.ToInt32(bdCurrencys.FirstOrDefault().GetValue<int>("FAMOUNTDIGITS", 0));
            }
            return formatDigits;
        }

        /// <summary>
        /// Ordering field list passed into KSQL_SEQ; subclasses can override it.
        /// </summary>
        protected virtual string GetOrderFielde()
        {
            return " FYear,FPeriod ";
        }
        /// <summary>
        /// 成本中心过滤
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void CostCenterFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Adds inclusive string bounds on the left-joined center alias; either bound may be
            // absent.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostCenterNo))
            {
                sb.AppendLine(" and center.FNumber>=@FStartCostCenterNo ");
                paras.Add(new SqlParam("@FStartCostCenterNo", DbType.String, FilterCondition.StartCostCenterNo));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostCenterNo))
            {
                sb.AppendLine(" and center.FNumber<=@FEndCostCenterNo ");
                paras.Add(new SqlParam("@FEndCostCenterNo", DbType.String, FilterCondition.EndCostCenterNo));
            }
        }
        /// <summary>
        /// 成本项目过滤
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void CostItemFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Adds inclusive bounds on a costitem alias, so it works only in a query that defines
            // that alias.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostItemNo))
            {
                sb.AppendLine(" and costitem.FNumber>=@FStartCostItemNo ");
                paras.Add(new SqlParam("@FStartCostItemNo", DbType.String, FilterCondition.StartCostItemNo));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostItemNo))
            {
                sb.AppendLine(" and costitem.FNumber<=@FEndCostItemNo ");
                paras.Add(new SqlParam("@FEndCostItemNo", DbType.String, FilterCondition.EndCostItemNo));
            }
        }

        /// <summary>
        /// Adds inclusive bounds on the product_M material alias of BuildOrderInfoRows.
        /// </summary>
        protected virtual void ProductFilter(StringBuilder sb, List<SqlParam> paras)
        {
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartProductNumber))
            {
                sb.AppendLine(" and product_M.FNumber>=@FStartProductNumber");
                paras.Add(new SqlParam("@FStartProductNumber", DbType.String, FilterCondition.StartProductNumber));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndProductNumber))
            {
                sb.AppendLine(" and product_M.FNumber<=@FEndProductNumber ");
                paras.Add(new SqlParam("@FEndProductNumber", DbType.String, FilterCondition.EndProductNumber));
            }
        }

        /// <summary>
        /// The order number bounds compare T1.FPRODUCTNO, the same column shown as the order
        /// number.
        /// </summary>
        protected virtual void BillNoFilter(StringBuilder sb, List<SqlParam> paras)
        {
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartBillNo))
            {
                sb.AppendLine(" and T1.FPRODUCTNO>=@FStartBillNo ");
                paras.Add(new SqlParam("@FStartBillNo", DbType.String, FilterCondition.StartBillNo));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndBillNo))
            {
                sb.AppendLine(" and T1.FPRODUCTNO<=@FEndBillNo ");
                paras.Add(new SqlParam("@FEndBillNo", DbType.String, FilterCondition.EndBillNo));
            }
        }
        protected virtual void ProductionTypeFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // ProductionType arrives already quoted and comma-joined from
            // ConvertCustomFilterToCondition, so it is inserted as SQL text rather than as a
            // parameter.
            if (!string.IsNullOrWhiteSpace(FilterCondition.ProductionType))
            {
                sb.AppendFormat(" and T1.FPROORDERTYPE in ({0}) ", FilterCondition.ProductionType);
            }

        }
        /// <summary>
        /// Appends the cost center, product, order number and production type conditions in that
        /// order. Their parameter names differ, so all four can be combined in one statement.
        /// </summary>
        protected virtual void JoinFilterSql(StringBuilder sb, List<SqlParam> paras)
        {
            CostCenterFilter(sb, paras);
            ProductFilter(sb, paras);
            BillNoFilter(sb, paras);
            ProductionTypeFilter(sb, paras);
        }

        #endregion

    }
}
