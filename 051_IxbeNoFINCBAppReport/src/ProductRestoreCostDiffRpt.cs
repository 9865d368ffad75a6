/*
 * Builds a product restore-cost comparison report: one row per product and cost line, with cost
 * for a current range of periods, cost for a comparison range, and the quantity, price and total
 * differences between them. BuilderReportSqlAndTempTable drives the work. It parses the custom
 * filter into FilterCondition, then either recomputes the data through a chain of temporary tables
 * or reloads rows saved earlier under a named scheme, and finally copies the shaped result into
 * the report table. When it recomputes, it can also save the result under that scheme.
 * GetReportTitles and GetReportHeaders read FilterCondition, which the build replaces, so their
 * output follows the last parsed filter. The decimal settings tie every numeric column to either a
 * price-digits field or an amount-digits field.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using IDBService = Kingdee.BOS.Contracts.IDBService;

namespace IxbeNo.FIN.CB.App.Report
{
    [Description("产品成本还原对比分析")]
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        /// <summary>
        /// Parsed report filter. Set in the constructor and replaced on every build, so the getters
        /// below never see null in normal use.
        /// </summary>
        protected ProReStoreCostDiffFilterCon FilterCondition { get; set; }

        /// <summary>
        /// Parameter object built from the context and the current FilterCondition. It is rebuilt
        /// after each filter parse so it never describes a stale filter.
        /// </summary>
        protected ProductResDiffRptPara ProductResDiffRptPara { get; set; }

        /// <summary>
        /// 获取保存方案数据头表名
        /// </summary>
        protected string SaveDiffDataHeadTable { get; set; }

        /// <summary>
        /// 保存方案数据体表名
        /// </summary>
        protected string SaveDiffDataEntryTable { get; set; }

        /// <summary>
        /// 是否需要保存方案数据
        /// </summary>
        protected bool NeedSaveDiffData { get; set; }

        /// <summary>
        /// Flag for whether restore data taken from calculation results is saved.
        /// </summary>
        protected bool SaveRestoreFromCalData { get; set; }
        /// <summary>
        /// Digit count used for prices. It is taken from the report parameter FPRICEDIGITS; a
        /// negative value falls back to the decimals of the accounting policy's currency.
        /// </summary>
        protected int PriceDigits { get; set; }
        /// <summary>
        /// Name of a temporary table returned by getBackOrderInfoId. It is reset to empty on each
        /// build and only filled on the recompute path.
        /// </summary>
        protected string backOrderInfoTempTable { get; set; }

        /// <summary>
        /// 产品过滤
        /// </summary>
        protected bool IsProductFilter
        {
            // Product range filtering applies only when both the start and end product numbers are
            // non-blank; a single bound is ignored.
            get
            {
                // Guards the case where a derived class or caller clears FilterCondition.
                if (this.FilterCondition == null)
                {
                    return false;
                }
                return !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FilterCondition.StartProductNumber) //起始产品编码不为空
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FilterCondition.EndProductNumber); //结束产品编码不为空
            }
        }

        /// <summary>
        /// 是否启用分表
        /// </summary>
        public bool EnableSplitTable { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductRestoreCostDiffRpt()
        {
            // Gives the properties a non-null default before any build has run, so IsProductFilter
            // and GetReportTitles can be called safely.
            this.FilterCondition = new ProReStoreCostDiffFilterCon();
        }

        /// <summary>
        /// Virtual, so a derived report can store scheme data in different head and entry tables.
        /// It must run before the scheme row count and deletes below.
        /// </summary>
        protected virtual void SetDiffDataTable()
        {
            this.SaveDiffDataHeadTable = "T_CB_PRORESTCOSTDIFFDATA";
            this.SaveDiffDataEntryTable = "T_CB_PRORESTCOSTDIFFDATAENTRY";
        }

        /// <summary>
        /// When NeedSaveDiffData is false, the build always recomputes and never deletes or writes
        /// scheme tables.
        /// </summary>
        protected virtual void SetDiffDataProperties()
        {
            this.NeedSaveDiffData = true;
        }

        /// <summary>
        /// Fills tableName with the report rows. It either recomputes them or reloads a saved
        /// scheme, then applies display options, copies the result, and drops the work tables.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);

            // Read per call, so the split-table setting of the current context is used for this
            // build.
            this.EnableSplitTable = CostTableUtil.EnableSplitTable(this.Context);

            DynamicObject customFilter = filter.FilterParameter.CustomFilter;

            // Cleared here so a value from a previous build is not reused when the saved-scheme
            // branch skips getBackOrderInfoId.
            this.backOrderInfoTempTable = string.Empty;

            //报表没有设置金额小数点位数的话，则通过会计政策的币别获取
            this.PriceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            // A negative FPRICEDIGITS means the report itself sets no precision. For example, -1
            // leads to the currency of the selected accounting policy, and that currency's decimal
            // count (say 2) becomes PriceDigits.
            if (this.PriceDigits < 0)
            {
                int currencyDecimal = 0;
                long moneyCode = CommonFunction.GetCurrencyIDByAcctPolicy(this.Context,
                        customFilter.GetValue<long>("ACCTPOLICYID_Id"));
                CommonFunction.GetCurrencyDecimal(this.Context, moneyCode, out currencyDecimal);
                this.PriceDigits = currencyDecimal;
            }
            // Re-created before conversion so no field from an earlier filter survives into this
            // run.
            this.FilterCondition = new ProReStoreCostDiffFilterCon();
            this.ConvertCustomFilterToCondition(filter, this.FilterCondition);

            // Both hooks must run before the table names and the save flag are used in the count
            // query and branch test.
            this.SetDiffDataTable();
            this.SetDiffDataProperties();
            // Built after ConvertCustomFilterToCondition so it sees the parsed values.
            this.ProductResDiffRptPara = new ProductResDiffRptPara(this.Context, this.FilterCondition);
            List<ProdInfo> calcLevelList = null;

            List<string> tableNames = new List<string>();
            List<string> listSql = new List<string>();

            //同时创建多张临时表
            string[] tableNameArray = AppServiceContext.DBService.CreateTemporaryTableName(this.Context, 9);

            //公共临时表
            string tabletmpProdInfomation = tableNameArray[0];
            // Only the first of the nine reserved tables is created unconditionally, because both
            // branches write their rows into it.
            listSql.Add(string.Format("CREATE TABLE {0}{1}",
                        tabletmpProdInfomation, this.CreateBillTempTable()));
            tableNames.Add(tableNameArray[0]);

            // The result table must exist before either branch inserts into it, so this batch is
            // executed at once and the list is cleared for reuse.
            AppServiceContext.DBService.ExecuteBatch(this.Context, listSql);
            listSql.Clear();
            // Single quotes are doubled because the scheme name is embedded as a string literal.
            // For example, O'Neil becomes O''Neil. A null name becomes empty.
            string schemeName = (this.FilterCondition.SchemeName ?? string.Empty).Replace("'", "''");
            // Counts saved head rows for this scheme and comparison period. A count above zero is
            // what allows reuse of saved data.
            string getDataCountSql = string.Format("SELECT COUNT(*) FROM {0} WHERE FSCHEMA='{1}' AND FCURRDIFFYEARPRIEOD='{2}' ",
                this.SaveDiffDataHeadTable, schemeName, this.FilterCondition.CurrDiffYearPrieod);

            // Falls back to 0 as the default when the scalar is empty.
            int count = DBUtils.ExecuteScalar<int>(this.Context, getDataCountSql, 0, (SqlParam[])null);
            bool NeedGetLastData = true;
            // The first two tests together reduce to IsGetLastData. Saved data is reused only when
            // all of these hold: refresh is not requested, saved rows exist, saving is enabled,
            // and NeedGetDataByNewFilterCon is false. Every other combination recomputes.
            if ((this.FilterCondition.IsGetLastData && count > 0) || //重新获取最新数据，且此前已经生成数据，则删除原历史数据，然后重新保存
                 (this.FilterCondition.IsGetLastData && count <= 0) || //重新获取最新数据，且此前没有生成数据
                 (!this.FilterCondition.IsGetLastData && count <= 0) || //不重新获取最新数据，此前没有计算出数据，需要重新计算，以便保存方案数据
                 !this.NeedSaveDiffData ||
                 (this.FilterCondition.NeedGetDataByNewFilterCon))   //不重新获取最新数据，要求更新旧方案数据，此前没有计算出数据，需要重新计算，以便保存方案数据
            {
                //删除历史数据
                if (!string.IsNullOrWhiteSpace(this.FilterCondition.SchemeName) && this.NeedSaveDiffData)
                {
                    // Old scheme rows are removed only when a scheme name is given and saving is
                    // enabled, which is the same test used before saving below.
                    StringBuilder deleteSchemeSql = new StringBuilder();
                    //定义执行的sql
                    List<string> sqlList = new List<string>();
                    //清空原来的数据：
                    deleteSchemeSql.AppendFormat(" DELETE FROM {0} WHERE FID IN(SELECT FID FROM {1} WHERE FSCHEMA='{2}' AND FCURRDIFFYEARPRIEOD='{3}') ",
                        SaveDiffDataEntryTable, this.SaveDiffDataHeadTable, schemeName, this.FilterCondition.CurrDiffYearPrieod);
                    // Entry rows are deleted first because their FID subquery reads the head
                    // table. Deleting head rows first would leave orphan entries that no query
                    // could find.
                    sqlList.Add(deleteSchemeSql.ToString());
                    deleteSchemeSql.Clear();
                    deleteSchemeSql.AppendFormat(" DELETE FROM {0} WHERE FSCHEMA='{1}' AND FCURRDIFFYEARPRIEOD='{2}' ",
                        this.SaveDiffDataHeadTable, schemeName, this.FilterCondition.CurrDiffYearPrieod);
                    sqlList.Add(deleteSchemeSql.ToString());
                    // Both deletes run in one transaction, so either both tables are cleared for
                    // the scheme and period, or neither is.
                    using (KDTransactionScope trans = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                    {
                        FINDBUtils.ExecuteBatchWithTime(this.Context, sqlList, sqlList.Count);
                        trans.Complete();
                    }
                }
                // Fills the field so the table name can be added to the drop list further down.
                this.backOrderInfoTempTable = this.getBackOrderInfoId(this.Context);
                //本期的数据集
                string tabletmpCurrDiffWorkHourInfo = tableNameArray[1];
                listSql.Add(string.Format("CREATE TABLE {0}{1}",
                    tabletmpCurrDiffWorkHourInfo, this.CreateCurrDiffWorkHour()));

                //本期的数据集
                string tabletmpMaterialUsedInfo = tableNameArray[2];
                listSql.Add(string.Format("CREATE TABLE {0}{1}",
                    tabletmpMaterialUsedInfo, this.CreateMaterialUsed()));
                //物料分组
                string tabletmpProductGroupTable = tableNameArray[3];
                listSql.Add(string.Format("CREATE TABLE {0}{1}",
                    tabletmpProductGroupTable, this.CreateProductGroupTable()));
                //分类清单
                string tmpProductRange = tableNameArray[4];
                listSql.Add(string.Format("CREATE TABLE {0}{1}",
                    tmpProductRange, @"(FPRODUCTID               INT                  NOT NULL    DEFAULT 0)"));
                //分阶ID
                string tmpProductIDByCcID = tableNameArray[5];
                listSql.Add(string.Format("CREATE TABLE {0}{1}",
                    tmpProductIDByCcID, @"(FPRODUCTID  INT       NOT NULL    DEFAULT 0)"));
                //日志追溯表
                string tabletmpCCProductRecurTable = tableNameArray[6];
                listSql.Add(string.Format("CREATE TABLE {0}{1}", tabletmpCCProductRecurTable, this.CreateCCProductRecurTable()));
                //分阶ID
                string tabletmpCCProductInfo = tableNameArray[7];
                listSql.Add(string.Format("CREATE TABLE {0}{1}", tabletmpCCProductInfo, this.CreateCostCenterProductTable()));

                string tabletmpRetstorProductInfo = tableNameArray[8];
                listSql.Add(string.Format("CREATE TABLE {0}{1}", tabletmpRetstorProductInfo, this.CreateRetstorProductTable()));

                // Creates the eight work tables in a single batch. The inserts below assume all of
                // them exist.
                AppServiceContext.DBService.ExecuteBatch(this.Context, listSql);

                //存储临时表名
                tableNames.Add(tableNameArray[1]); //本期的临时数据集
                tableNames.Add(tableNameArray[2]); //本期的临时数据集
                tableNames.Add(tableNameArray[3]); //物料分组清单
                tableNames.Add(tableNameArray[4]); //分类
                tableNames.Add(tableNameArray[5]); //分阶产品
                tableNames.Add(tableNameArray[6]); //审计记录
                tableNames.Add(tableNameArray[7]); //分阶临时表
                tableNames.Add(tableNameArray[8]); //还原产品清单表
                // The table from getBackOrderInfoId joins the drop list only on this branch,
                // matching the branch where it is filled.
                tableNames.Add(backOrderInfoTempTable);

                // The product range table must be filled first, because the insert and trace steps
                // below take it as their product filter.
                this.GetProductRangeByRecursive(tmpProductRange);

                //插入临时表
                this.InsertDataToTempTable(tabletmpProdInfomation, tabletmpCurrDiffWorkHourInfo,
                    tabletmpMaterialUsedInfo, tmpProductRange);

                //明细追溯
                this.InsertRestoreDataFromCalData(tabletmpProdInfomation, tabletmpCCProductRecurTable,
                    tabletmpCCProductInfo, tmpProductRange, tmpProductIDByCcID,
                    tabletmpCurrDiffWorkHourInfo, tabletmpMaterialUsedInfo, tabletmpRetstorProductInfo);
                // Restore levels are read after the trace step, from the data that step wrote into
                // the result table.
                calcLevelList = this.GetCalcLevelInfo(tabletmpProdInfomation);

                //插入暂估费用分摊数据用于分摊
                this.InsertTempSubExpenseDataForNoNeedRestore(tabletmpProdInfomation, tmpProductRange);
                //分析表
                CommonFunction.GetAnalyzeTableStat(this.Context, tabletmpCurrDiffWorkHourInfo);
                // Statistics are refreshed after the bulk inserts and before the update and
                // restore queries that join these tables.
                CommonFunction.GetAnalyzeTableStat(this.Context, tabletmpMaterialUsedInfo);
                CommonFunction.GetAnalyzeTableStat(this.Context, tabletmpProductGroupTable);
                CommonFunction.GetAnalyzeTableStat(this.Context, tmpProductRange);
                CommonFunction.GetAnalyzeTableStat(this.Context, tmpProductIDByCcID);
                CommonFunction.GetAnalyzeTableStat(this.Context, tabletmpCCProductRecurTable);
                CommonFunction.GetAnalyzeTableStat(this.Context, tabletmpCCProductInfo);
                CommonFunction.GetAnalyzeTableStat(this.Context, tabletmpRetstorProductInfo);
                
                // Runs before UpdateDataToTempTable, so the update works on rows this call has
                // already added.
                this.InsertCurRestDataFromDiff(tabletmpProdInfomation, tabletmpCurrDiffWorkHourInfo,
                    tabletmpMaterialUsedInfo);

                //数据更新
                this.UpdateDataToTempTable(tabletmpProdInfomation, tabletmpCurrDiffWorkHourInfo,
                   tabletmpMaterialUsedInfo);

                //还原
                //是否需要做还原
                if (calcLevelList != null && calcLevelList.Count() > 0)
                {
                    //插入物料分组数据
                    this.InsertDataIntoProductGroup(tabletmpProdInfomation, tabletmpProductGroupTable);

                    // Restoration runs only when GetCalcLevelInfo returned at least one level; a
                    // null or empty list skips grouping, restore and restore merging.
                    this.CalcRestore(calcLevelList, tabletmpProdInfomation, tabletmpProductGroupTable);
                    //合并还原成本
                    this.MergerRestoreCost(tabletmpProdInfomation);
                }

                // Merging by cost item runs on both the restored and unrestored paths, before the
                // result is saved or shaped.
                this.MergerByCostItem(tabletmpProdInfomation);

                if (!string.IsNullOrWhiteSpace(this.FilterCondition.SchemeName) && this.NeedSaveDiffData)
                {
                    // Reserves exactly one new key from the head table's sequence. The scheme
                    // insert receives it as pkidAry.
                    IDBService svc = ServiceHelper.GetService<IDBService>();
                    int[] pkidAry = svc.GetSequenceInt32(
                         this.Context,              //(现有Context)
                         this.SaveDiffDataHeadTable,
                         1);
                    // NeedGetLastData is still true on this path, telling the insert that the data
                    // was freshly computed.
                    this.InsertTempDateIntoSechmeTable(tabletmpProdInfomation, NeedGetLastData, pkidAry);
                }
            }
            else //不重新获取最新数据，直接读取已保存的方案数据
            {
                // Reloading saved rows creates none of the work tables. Only the result table from
                // the top of the method is filled.
                NeedGetLastData = false;
                //从方案题头临时表来创建数据
                this.InsertTempDateFromSechmeTable(tabletmpProdInfomation, NeedGetLastData);
            }

            // Rolls expense detail up to product level only in material-expense mode when child
            // materials are hidden. Other modes keep their rows.
            if (this.FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.MatExpense && !this.FilterCondition.IsShowMaterial)
            {
                //按照费用汇总到产品级别
                this.MergerByExp(tabletmpProdInfomation);
            }
            // Runs after the recompute-or-reload choice, so saved scheme data is trimmed the same
            // way as fresh data.
            if (!this.FilterCondition.IsShowDetailMaterial)
            {
                //未选中“显示详细明细信息”时不给显示显示物料和材料
                this.DeleteNotIsShowDetailMaterial(tabletmpProdInfomation);
            }
            //将临时表数据直接返回
            this.TurnDataInToRptTable(tabletmpProdInfomation, tableName);
            // These post-steps act on the report table, not the work table, so they must follow
            // TurnDataInToRptTable.
            this.UpdateExpTypeForProductLine(tableName);
            // Optional step controlled by the report parameter FPrdInfoToSubRow.
            if (filter.ParameterData.GetValue<bool>("FPrdInfoToSubRow"))
            {
                this.UpdatePrdInfoToSubRow(tableName);
            }
            // After this call the work tables are dropped. The list holds only the result table on
            // the reload path, but all nine work tables plus the getBackOrderInfoId table on the
            // recompute path.
            this.UpdateRptTable(tableName);

            //上面创建的表数据已经转到报表结果表中，可以删除，仅保留当前方案数据和报表展示数据即可（读取旧方案不计算不保存的情况，也不删除创建的所有临时表）
            CommonFunction.DropTempTable(this.Context, tableNames.ToArray(), true);

        }

        /// <summary>
        /// Returns no titles at all when FilterCondition fails IsValid.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitle = new ReportTitles();
            if (!this.FilterCondition.IsValid())
            {
                return reportTitle;
            }

            // Each of the four base-data objects must be present in the custom filter with a Name.
            // Their names fill the organisation, system, policy and currency titles.
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            reportTitle.AddTitle("FACCTGSYSTEMNAME", customFilter.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());
            reportTitle.AddTitle("FACCTGORGNAME", customFilter.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());
            reportTitle.AddTitle("FACCTPOLICYNAME", customFilter.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());
            reportTitle.AddTitle("FCurrencyNAME", customFilter.GetValue<DynamicObject>("CurrencyID")["Name"].ToString());

            //修改右边的标题为 年-期间
            reportTitle.AddTitle("FPERIOD", string.Format(
                ResManager.LoadKDString("{0}年{1}期-{2}年{3}期", "003215000009708", SubSystemType.CB),
                this.FilterCondition.Year, this.FilterCondition.Period, this.FilterCondition.EndYear, this.FilterCondition.EndPeriod));
            //修改右边的标题为 年-期间
            reportTitle.AddTitle("FDIFFPERIOD", string.Format(
                ResManager.LoadKDString("{0}年{1}期-{2}年{3}期", "003215000009708", SubSystemType.CB),
                this.FilterCondition.DiffYear, this.FilterCondition.DiffPeriod, this.FilterCondition.DiffEndYear, this.FilterCondition.DiffEndPeriod));
            return reportTitle;
        }

        /// <summary>
        /// Returns the column headers for the report. The four product columns are always present.
        /// Other columns depend on ShowWay, IsShowMaterial and IsShowDetailByExpense. Three grouped
        /// headers follow: current period, comparison period, difference.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader reportHeaders = new ReportHeader();

            reportHeaders.AddChild("FPRODUCTID_FNUMBER", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.CB), base.LCID));
            reportHeaders.AddChild("FPRODUCTID_FNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.CB), base.LCID));
            reportHeaders.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.CB), base.LCID));
            reportHeaders.AddChild("FBASICUNITFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.CB), base.LCID));
            // Expense type and cost item columns appear only in cost-item mode.
            if (this.FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.CostItem)
            {
                reportHeaders.AddChild("FEXPTYPENAME", new LocaleValue(ResManager.LoadKDString("费用类型", "003215000017885", SubSystemType.CB), base.LCID));
                reportHeaders.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.CB), base.LCID));
                reportHeaders.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.CB), base.LCID));
            }
            // Child material columns match IsShowMaterial, the same flag that decides whether rows
            // are merged by expense in the build.
            if (this.FilterCondition.IsShowMaterial)
            {
                reportHeaders.AddChild("FMATERIALFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("子项物料编码", "003215000009712", SubSystemType.CB), base.LCID));
                reportHeaders.AddChild("FMATERIALFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("子项物料名称", "003215000009713", SubSystemType.CB), base.LCID));
            }
            // Expense item columns appear when either the detail-by-expense option is on or
            // material-expense mode is chosen.
            if (this.FilterCondition.IsShowDetailByExpense || this.FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.MatExpense)
            {
                reportHeaders.AddChild("FEXPENSEITEMFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("费用项目编码", "003215000009082", SubSystemType.CB), base.LCID));
                reportHeaders.AddChild("FEXPENSEITEMFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("费用项目名称", "003215000009085", SubSystemType.CB), base.LCID));
            }

            //本月
            ListHeader head = reportHeaders.AddChild(5);
            // The current and comparison groups use the same five child fields in the same order,
            // so values line up column by column.
            head.Caption = new LocaleValue(ResManager.LoadKDString("本期", "003215000011620", SubSystemType.CB));
            head.AddChild("FCURRUSEDHOUR", new LocaleValue(ResManager.LoadKDString("单位耗用量/工时", "003215000011621", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head.AddChild("FCURRPRICE", new LocaleValue(ResManager.LoadKDString("单价/费率", "003215000011622", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head.AddChild("FCURRCOSTAMOUNT", new LocaleValue(ResManager.LoadKDString("本期成本", "003215000011623", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head.AddChild("FCURRCOMPLETEQTY", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head.AddChild("FCURRAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);

            //上月
            ListHeader head1 = reportHeaders.AddChild(5);
            head1.Caption = new LocaleValue(ResManager.LoadKDString("对比期间", "003215000011624", SubSystemType.CB));
            head1.AddChild("FDIFFUSEDHOUR", new LocaleValue(ResManager.LoadKDString("单位耗用量/工时", "003215000011621", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head1.AddChild("FDIFFPRICE", new LocaleValue(ResManager.LoadKDString("单价/费率", "003215000011622", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head1.AddChild("FDIFFCOSTAMOUNT", new LocaleValue(ResManager.LoadKDString("对比成本", "003215000011625", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head1.AddChild("FDIFFCOMPLETEQTY", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head1.AddChild("FDIFFAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);

            //差异
            ListHeader head2 = reportHeaders.AddChild();
            // The difference group holds quantity difference, price difference, total difference
            // and difference rate.
            head2.Caption = new LocaleValue(ResManager.LoadKDString("差异", "003215000011626", SubSystemType.CB));
            head2.AddChild("FQUANTITYDIFF", new LocaleValue(ResManager.LoadKDString("量差", "003215000011627", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head2.AddChild("FPRICEDIFF", new LocaleValue(ResManager.LoadKDString("价差", "003215000011628", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head2.AddChild("FTOTALDIFFAMOUNT", new LocaleValue(ResManager.LoadKDString("总差异", "003215000011629", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);
            head2.AddChild("FDIFFRATE", new LocaleValue(ResManager.LoadKDString("差异率%", "003215000022586", SubSystemType.CB)), SqlStorageType.Sqldecimal, true);

            // Column headers and decimal rules are set together, so every header refresh also
            // resets digit control.
            GenerateDecimalControlField();

            return reportHeaders;
        }

        /// <summary>
        /// 小数控制位设置
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            //单价
            List<DecimalControlField> decimalList = new List<DecimalControlField>();
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FCURRPRICE", DecimalControlFieldName = "FPRICEDIGITS" });//本月单价
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FDIFFPRICE", DecimalControlFieldName = "FPRICEDIGITS" });//上月单价
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRICEDIFF", DecimalControlFieldName = "FPRICEDIGITS" });//上月本月价差

            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FCURRCOMPLETEQTY", DecimalControlFieldName = "FPRICEDIGITS" });//本月数量
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FDIFFCOMPLETEQTY", DecimalControlFieldName = "FPRICEDIGITS" });//上月数量

            //成本
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FCURRCOSTAMOUNT", DecimalControlFieldName = "FPRICEDIGITS" });//本期成本
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FDIFFCOSTAMOUNT", DecimalControlFieldName = "FPRICEDIGITS" });//对比期间成本
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FTOTALDIFFAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });//总差异
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FDIFFRATE", DecimalControlFieldName = "FPRICEDIGITS" });//差异率

            //金额
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FCURRAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });//本期金额
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FDIFFAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });//对比期间金额


            //工时
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FCURRUSEDHOUR", DecimalControlFieldName = "FAMOUNTDIGITS" });//本期工时
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FDIFFUSEDHOUR", DecimalControlFieldName = "FAMOUNTDIGITS" });//对比期间工时
            decimalList.Add(new DecimalControlField { ByDecimalControlFieldName = "FQUANTITYDIFF", DecimalControlFieldName = "FAMOUNTDIGITS" });//量差

            // Replaces any earlier list instead of appending to it.
            this.ReportProperty.DecimalControlFieldList = decimalList;
            this.IsDevelopByCustomer = false;

            // Virtual hook that runs after the list is set, so an override can adjust digits or
            // the list.
            this.UpdatePriceDigits();
        }

        /// <summary>
        /// The default override only resets IsDevelopByCustomer to false.
        /// </summary>
        protected virtual void UpdatePriceDigits()
        {
            this.IsDevelopByCustomer = false;
        }
    }
}
