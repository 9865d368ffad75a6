/*
 * Builds a cost-restore comparison report between a current year/period range and a comparison
 * range. ConvertCustomFilterToCondition first copies the user's filter into the condition object:
 * IDs, both period ranges, display flags, cost-center, product, cost-item and expense ranges,
 * accounting-table boundaries and split-table names. The remaining helpers then work on session
 * temp tables through SQL. They index the tables, insert the detail rows through one ordered
 * batch, update restore flags, costs, usage and rates, and back-fill product details onto child
 * rows. Finally they roll product-cost rows up per product into a group table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.App;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Contracts;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.CB.Common.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 说明：产品成本还原对比联合报表
    /// 产品成本还原
    /// </summary>
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        #region IAbstractReportService
        /// <summary>
        /// Reads the custom filter object field by field into the report condition; when the
        /// filter, its parameter or its custom filter is null, the condition is left untouched.
        /// </summary>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            // The condition is used through this typed reference for most assignments, while some
            // values below are read from and written to the FilterCondition property instead.
            ProReStoreCostDiffFilterCon filterCondition = condition as ProReStoreCostDiffFilterCon;
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
                return;
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // IDs come from the referenced fields' "_Id" entries, so an unselected reference
            // yields 0 rather than an object.
            filterCondition.AcntSystemId = customFilter.GetValue<Int64>("ACCTGSYSTEMID_Id");
            filterCondition.AcntOrgId = customFilter.GetValue<Int64>("ACCTGORGID_Id");
            filterCondition.AcntPolicyId = customFilter.GetValue<Int64>("ACCTPOLICYID_Id");
            filterCondition.CurrencyId = customFilter.GetValue<Int64>("CurrencyID_Id");
            // Year/Period to EndYear/EndPeriod is the current range; the Diff-prefixed four values
            // below form the comparison range.
            filterCondition.Year = customFilter.GetValue<int>("Year");
            filterCondition.Period = customFilter.GetValue<int>("Period");
            filterCondition.EndYear = customFilter.GetValue<int>("ENDYEAR");
            filterCondition.EndPeriod = customFilter.GetValue<int>("ENDPERIOD");
            filterCondition.DiffYear = customFilter.GetValue<int>("DIFFYEAR");
            filterCondition.DiffPeriod = customFilter.GetValue<int>("DIFFPeriod");
            filterCondition.DiffEndYear = customFilter.GetValue<int>("DIFFENDYEAR");
            filterCondition.DiffEndPeriod = customFilter.GetValue<int>("DIFFENDPERIOD");
            // Boolean flags default to false and the display mode to enum value 0 when the custom
            // filter has no value for them.
            filterCondition.IsShowMaterial = customFilter.GetValue<bool>("FISSHOWMATERIA", false);
            filterCondition.ShowWay = (CBCA_RptCostShowType_Restore)customFilter.GetValue<int>("FSHOWWAY", 0);
            filterCondition.IsShowDetailByExpense = customFilter.GetValue<bool>("ISSHOWDETAIL", false);
            filterCondition.IsGetLastData = customFilter.GetValue<bool>("GETLASTDATA", false);
            filterCondition.SchemeName = customFilter.GetValue<string>("SCHEMNAME");
            filterCondition.OnlyRestoreCompletData = customFilter.GetValue<bool>("ONLYRESTORCPTDATA", false);
            // Joins the eight range values with commas in fixed order; for example 2023/1–2023/3
            // against 2022/1–2022/3 gives "2023,1,2023,3,2022,1,2022,3".
            filterCondition.CurrDiffYearPrieod = this.FilterCondition.Year.ToString().Trim() + "," +
                                                 this.FilterCondition.Period.ToString().Trim() + "," +
                                                 this.FilterCondition.EndYear.ToString().Trim() + "," +
                                                 this.FilterCondition.EndPeriod.ToString().Trim() + "," +
                                                 this.FilterCondition.DiffYear.ToString().Trim() + "," +
                                                 this.FilterCondition.DiffPeriod.ToString().Trim() + "," +
                                                 this.FilterCondition.DiffEndYear.ToString().Trim() + "," +
                                                 this.FilterCondition.DiffEndPeriod.ToString().Trim();
            FilterCondition.removeBackOrder = customFilter.GetValue<bool>("FREMOVEBACKORDER", false);
            
            // A bound is taken only when its referenced ID is positive; the number is then read
            // from the referenced object's "Number" field, so an empty selection leaves the bound
            // unset.
            if (customFilter.GetValue<Int64>("STARTCOSTCID_Id") > 0)
            {
                filterCondition.StartCostCenterNumber = (customFilter["STARTCOSTCID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<Int64>("ENDCOSTCID_Id") > 0)
            {
                filterCondition.EndCostCenterNumber = (customFilter["ENDCOSTCID"] as DynamicObject)["Number"].ToString();
            }
            // Resolves cost-center IDs (including child centers) only when at least one bound is
            // non-blank; with both blank, IncludedCostCenterIds is not assigned here.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartCostCenterNumber)
               || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndCostCenterNumber))
            {
                filterCondition.IncludedCostCenterIds = GetCostCenterIdsIncludeChilds(this.Context, filterCondition.StartCostCenterNumber, filterCondition.EndCostCenterNumber);
            }
            filterCondition.IsRestoreJointConsumedMat = customFilter.GetValue<bool>("FRestoreJointConsumedMat", false);

            filterCondition.IsShowDetailMaterial = customFilter.GetValue<bool>("FChkShowDetailMaterial", false);
            // Product, cost-item and expense-item bounds follow the same rule: set only when the
            // matching "_Id" is greater than zero.
            if (customFilter.GetValue<Int64>("STARTMATERIALID_Id") > 0)
            {
                filterCondition.StartProductNumber = (customFilter["STARTMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<Int64>("ENDMATERIALID_Id") > 0)
            {
                filterCondition.EndProductNumber = (customFilter["ENDMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<Int64>("STARTCOSTITEMID_Id") > 0)
            {
                filterCondition.StartCostItemNumber = (customFilter["STARTCOSTITEMID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<Int64>("ENDCOSTITEMID_Id") > 0)
            {
                filterCondition.EndCostItemNumber = (customFilter["ENDCOSTITEMID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<Int64>("STARTEXPENSEID_Id") > 0)
            {
                filterCondition.StartExpenseItemNumber = (customFilter["STARTEXPENSEID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<Int64>("ENDEXPENSEID_Id") > 0)
            {
                filterCondition.EndExpenseItemNumber = (customFilter["ENDEXPENSEID"] as DynamicObject)["Number"].ToString();
            }

            #region 取得维度和表
            // The accounting dimension is looked up from system, organization and policy; the
            // accounting-table query below depends on it.
            filterCondition.DimeId = CommonFunction.GetDimensionIDByAcctPolicy(this.Context, filterCondition.AcntSystemId, filterCondition.AcntOrgId, filterCondition.AcntPolicyId);

            // Loads every accounting-table record for that dimension; the start/end lookups below
            // pick the boundary IDs out of this array for each range.
            Hs_OutAcctgTable[] hsAccgTables =
                CommonFunction.GetOrmInfos<Hs_OutAcctgTable>(this.Context,
                string.Format("FDIMENSIONID={0} ", filterCondition.DimeId));
            FilterCondition.StartAcctgId = this.GetStartAcctgId(hsAccgTables, isDiff: false);
            FilterCondition.EndAcctgId = this.GetEndAcctgId(hsAccgTables, isDiff: false);
            FilterCondition.DiffStartAcctgId = this.GetStartAcctgId(hsAccgTables, isDiff: true);
            FilterCondition.DiffEndAcctgId = this.GetEndAcctgId(hsAccgTables, isDiff: true);
            // The overall minimum and maximum are taken before the zero resets below, so a zero
            // boundary still takes part; for example Start=5, DiffStart=3 gives 3, and End=8,
            // DiffEnd=10 gives 10.
            FilterCondition.FilterMinSAcctgId = FilterCondition.StartAcctgId < FilterCondition.DiffStartAcctgId ? FilterCondition.StartAcctgId : FilterCondition.DiffStartAcctgId;
            FilterCondition.FilterMAXSAcctgId = FilterCondition.EndAcctgId > FilterCondition.DiffEndAcctgId ? FilterCondition.EndAcctgId : FilterCondition.DiffEndAcctgId;
            // A range is kept only as a complete pair: if either boundary was not found (0), both
            // are cleared so the range is treated as absent.
            if (FilterCondition.StartAcctgId == 0 || FilterCondition.EndAcctgId == 0)
            {
                FilterCondition.StartAcctgId = 0;
                FilterCondition.EndAcctgId = 0;
            }
            if (FilterCondition.DiffStartAcctgId == 0 || FilterCondition.DiffEndAcctgId == 0)
            {
                FilterCondition.DiffStartAcctgId = 0;
                FilterCondition.DiffEndAcctgId = 0;
            }
            #region 增加分表参数
            // When split tables are enabled, each of five base tables is resolved to its physical
            // table for the current range and again for the comparison range. Organization, system
            // and policy are taken from the report's own properties here, not from the condition.
            if (this.EnableSplitTable)
            {
                FilterCondition.SplitInfoTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_PROORDERINFO", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                   FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod, true);
                FilterCondition.SplitCostMaterialTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_CostMatterial", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                   FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod, true);
                FilterCondition.SplitCostMaterialDetailTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_CostMatterialDetail", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                   FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod, true);
                FilterCondition.SplitCostCalExpenseTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_CostCalExpense", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                   FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod, true);
                FilterCondition.SplitCostCalExpenseDetailTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_CostCalExpenseDetail", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                   FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod, true);

                // The comparison-range set repeats the same five base tables as the current-range
                // set, passing the Diff year/period values instead.
                FilterCondition.SplitDiffInfoTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_PROORDERINFO", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                  FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod, true);
                FilterCondition.SplitDiffCostMaterialTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_CostMatterial", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                   FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod, true);
                FilterCondition.SplitDiffCostMaterialDetailTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_CostMatterialDetail", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                   FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod, true);
                FilterCondition.SplitDiffCostCalExpenseTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_CostCalExpense", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                   FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod, true);
                FilterCondition.SplitDiffCostCalExpenseDetailTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_CostCalExpenseDetail", this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId,
                   FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod, true);

            }
            #endregion
            #endregion

            // The raw filter string is kept alongside the parsed fields.
            FilterCondition.FilterString = filter.FilterParameter.FilterString;
            FilterCondition.NeedGetDataByNewFilterCon = customFilter.GetValue<bool>("FNeedGetDataByNewFilterCon", false);//是否需要根据新的过滤条件提取数据
        }
        /// <summary>
        /// 获取包含成本中心以及子成本中心的ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="startCostCenterNumber">起始成本中心</param>
        /// <param name="endCostCenterNumber">截止成本中心</param>
        /// <returns>数组</returns>
        public static long[] GetCostCenterIdsIncludeChilds(Context ctx, string startCostCenterNumber, string endCostCenterNumber)
        {
            // The service is obtained per call and closed in the finally block, so it is released
            // even when the lookup throws.
            ICBCommonService commonService = ServiceFactory.GetService<ICBCommonService>(ctx);
            try
            {
                return commonService.GetCostCenterIdsIncludeChilds(ctx, startCostCenterNumber, endCostCenterNumber);
            }
            finally
            {
                ServiceFactory.CloseService(commonService);
            }
        }

        /// <summary>
        /// 为临时表建立索引，供关联使用
        /// </summary>
        /// <param name="strTempTable">表名</param>
        private void CreateTempDiffTableIndex(Context ctx, string strTempTable)
        {
            // Builds two separate single-column indexes, on FPRODUCTID and on FMATERIALID, so
            // joins on either key can use one; each statement asks GetTempTableIndexName for its
            // index name.
            string tbSql = string.Format(" CREATE INDEX {0} ON {1} (FPRODUCTID)",
                CommonFunction.GetTempTableIndexName(string.Empty),
                strTempTable);
            // Index creation runs against this.Context; the ctx argument is not used in this
            // method or the sibling index helpers.
            DBUtils.CreateSessionTemplateTableIndex(this.Context, tbSql);
            tbSql = string.Format(" CREATE INDEX {0} ON {1} (FMATERIALID)",
                 CommonFunction.GetTempTableIndexName(string.Empty),
                 strTempTable);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, tbSql);

        }
        /// <summary>
        /// Indexes the work-hour table on FPRODUCTID, the key other statements use to test whether
        /// an ID is a produced item.
        /// </summary>
        private void CreateTempCurDiffWorkHourTableIndex(Context ctx, string strCurrDiffWorkHour)
        {
            string tbSql = string.Format(" CREATE INDEX {0} ON {1} (FPRODUCTID)",
                CommonFunction.GetTempTableIndexName(string.Empty),
                strCurrDiffWorkHour);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, tbSql);
        }
        private void CreateTempMaterialUsedTableIndex(Context ctx, string strMaterialUsed)
        {
            // Composite index on (FPRODUCTID, FMATERIALID) to match lookups on the
            // product–material pair.
            string tbSql = string.Format(" CREATE INDEX {0} ON {1} (FPRODUCTID,FMATERIALID)",
                CommonFunction.GetTempTableIndexName(string.Empty),
                strMaterialUsed);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, tbSql);
        }
        private void CreateTempGroupTableIndex(Context ctx, string strGroupTable)
        {
            string tbSql = string.Format(" CREATE INDEX {0} ON {1} (FPRODUCTID)",
                CommonFunction.GetTempTableIndexName(string.Empty),
                strGroupTable);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, tbSql);
        }
        private void CreateTempProductRangeTableIndex(Context ctx, string strProductRangeTable)
        {
            string tbSql = string.Format(" CREATE INDEX {0} ON {1} (FPRODUCTID)",
                CommonFunction.GetTempTableIndexName(string.Empty),
                strProductRangeTable);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, tbSql);
        }
        /// <summary>
        /// 直接成本和间接费用单独一行时，去掉直接成本和间接费用
        /// </summary>
        /// <param name="strTempTable">表</param>
        private void UpdateExpTypeForProductLine(string strTempTable)
        {
            StringBuilder sbSql = new StringBuilder();
            // Sets the expense-type name to a single space on product-cost, cost-item-sum and
            // material-sum rows, so those summary lines show no expense type.
            sbSql.AppendFormat(" update {0} set FEXPTYPENAME=' ' where FLINEDATATYPE in({1},{2},{3}) ",
                strTempTable,
                Convert.ToString((int)CBCA_RptLineDataType_Restore.PrdCost),
                Convert.ToString((int)CBCA_RptLineDataType_Restore.CostItemSum),
                Convert.ToString((int)CBCA_RptLineDataType_Restore.MaterialSum));
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());
        }
        /// <summary>
        /// 产品直接成本明细行回填产品信息
        /// </summary>
        /// <param name="strTempTable">表</param>
        private void UpdatePrdInfoToSubRow(string strTempTable)
        {
            StringBuilder sbSql = new StringBuilder();
            // Copies product number, name, specification and unit from each product's product-cost
            // row onto all of that product's other rows.
            sbSql.AppendFormat(" merge into {0} t0 using (", strTempTable);
            // DISTINCT collapses repeated product-cost rows into one source row per product when
            // their descriptive columns agree.
            sbSql.AppendFormat(" select distinct t.FPRODUCTID,t.FPRODUCTID_FNUMBER,t.FPRODUCTID_FNAME,t.FSPECIFICATION,t.FBASICUNITID,t.FBASICUNITFIELD_FNAME ");
            sbSql.AppendFormat(" from {0} t where t.FLINEDATATYPE={1}", strTempTable, (int)CBCA_RptLineDataType_Restore.PrdCost);
            // The match excludes product-cost rows themselves, so only child rows are overwritten.
            sbSql.AppendFormat(" ) t1 on t0.FPRODUCTID=t1.FPRODUCTID and t0.FLINEDATATYPE!={0}", (int)CBCA_RptLineDataType_Restore.PrdCost);
            sbSql.AppendFormat(" when matched then update set ");
            sbSql.AppendFormat(" t0.FPRODUCTID_FNUMBER=t1.FPRODUCTID_FNUMBER");
            sbSql.AppendFormat(" ,t0.FPRODUCTID_FNAME=t1.FPRODUCTID_FNAME");
            sbSql.AppendFormat(" ,t0.FSPECIFICATION=t1.FSPECIFICATION");
            sbSql.AppendFormat(" ,t0.FBASICUNITID=t1.FBASICUNITID");
            sbSql.AppendFormat(" ,t0.FBASICUNITFIELD_FNAME=t1.FBASICUNITFIELD_FNAME");
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());
        }
        /// <summary>
        /// 把数据插入到汇总表
        /// </summary>
        /// <param name="strTempTable">表</param>
        /// <param name="strCurrDiffWorkHour">表</param>
        /// <param name="strMaterialUsed">表</param>
        /// <param name="strProductRangeTable">表</param>
        private void InsertDataToTempTable(string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed, string strProductRangeTable)
        {
            // Each helper receives this list; the collected statements run together in a single
            // batch at the end, in the order they were added.
            List<SqlObject> lstSql = new List<SqlObject>();
            #region 取工时和数量
            // Work hours/quantities and material usage come first, followed by product, cost-item,
            // material-sum, material and material-detail rows in that order.
            InsertCompleteWorkHourAndQtyToTable(lstSql, strCurrDiffWorkHour, strProductRangeTable);
            #endregion
            #region 取材料使用明细
            InsertMaterialUsedToTable(lstSql, strMaterialUsed, strProductRangeTable);
            #endregion
            #region 取本期和对比期产品信息
            InsertSumProductToTable(lstSql, strTempTable, strProductRangeTable);
            #endregion
            #region 取合计按成本项目(合计)
            InsertCostItemToTable(lstSql, strTempTable, strProductRangeTable);
            #endregion
            #region 取合计按材料按成本项目(合计)
            InsertSumForMaterialToTable(lstSql, strTempTable, strProductRangeTable);
            #endregion
            #region 取材料按成本项目(耗用材料转移费用)
            InsertMaterialToTable(lstSql, strTempTable, strProductRangeTable);
            #endregion
            #region 取材料明细按成本项目按费用（材料费用和辅工）
            InsertMaterialDetailToTable(lstSql, strTempTable, strProductRangeTable);
            #endregion
            //金额精度处理
            UpdatestrTempTableAmout(lstSql, strTempTable);
            FINDBUtils.ExecuteBatchWithTime(this.Context, lstSql);
        }
        /// <summary>
        /// 更新Diff表的费用成本
        /// </summary>
        /// <param name="strTempTable">临时表名</param>
        /// <param name="strCurrDiffWorkHour">本期对比数据工时表</param>
        /// <param name="strMaterialUsed">材料转移费用表</param>
        private void UpdateDataToTempTable(string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed)
        {
            // Runs immediately in its own batch, so restore flags are settled before the cost,
            // usage and rate statements below are built and run.
            UpdateNoNeedRestoreFlag(strTempTable, strCurrDiffWorkHour);
            #region 更新行数据并计算
            List<string> lstSql = new List<string>();
            // Runs before the queued statements execute, so the updates below see the merged cost
            // items.
            MergerProductTwoCostItem(strTempTable);
            // Cost, usage and rate updates are queued in this order and executed together; rates
            // are last so they are calculated from the updated cost and usage values.
            UpdateCostToTempTable(lstSql, strTempTable, strCurrDiffWorkHour);
            UpdateUsedToTempTable(lstSql, strTempTable, strCurrDiffWorkHour, strMaterialUsed);
            UpdateRateToTempTable(lstSql, strTempTable);
            // The queued statements are executed with 100 passed as the batch argument.
            FINDBUtils.ExecuteBatchWithTime(this.Context, lstSql, 100);
            #endregion
        }
        /// <summary>
        /// 更新临时表中的ENoNeedRestore字段值
        /// </summary>
        /// <param name="strTempTable">临时表名</param>
        /// <param name="strCurrDiffWorkHour">本期对比数据工时表</param>
        private void UpdateNoNeedRestoreFlag(string strTempTable, string strCurrDiffWorkHour)
        {
            // Clears FNeedRestore on flagged rows whose material never appears as a product in the
            // work-hour table, so those materials are not broken down further.
            List<SqlObject> lstSqlObjectFour = new List<SqlObject>();
            // The MERGE terminator depends on the database in use, which is why it is fetched
            // rather than written into the statement.
            string mergeEndChar = CommonFunction.GetCharForMergeInto(this.Context);
            StringBuilder zSql = new StringBuilder();
            zSql.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            zSql.AppendFormat(" select t0.FPRODUCTID,t0.FMATERIALID,t0.FEXPTYPE,t0.FLINEDATATYPE,t0.FCOSTITEMID,t0.FEXPENSEITEMID ");
            zSql.AppendFormat(" from {0} t0 ", strTempTable);
            zSql.AppendFormat(" where t0.FNeedRestore=1 ");
            // A material that is also listed as a product in the work-hour table (both a finished
            // and a semi-finished item) keeps its flag.
            zSql.AppendFormat(" and not exists(select 1 from {0} where FPRODUCTID=t0.FMATERIALID)", strCurrDiffWorkHour);//同时成品、半成品
            // The source is the same table, so the six-column key matches each selected row back
            // to itself.
            zSql.AppendFormat(" )t1 on(t1.FPRODUCTID=t0.FPRODUCTID and t1.FMATERIALID=t0.FMATERIALID and t1.FEXPTYPE=t0.FEXPTYPE and t1.FLINEDATATYPE=t0.FLINEDATATYPE and t1.FCOSTITEMID=t0.FCOSTITEMID and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID) ");
            zSql.AppendFormat(" when matched then update set t0.FNeedRestore=0 {0} ", mergeEndChar);
            lstSqlObjectFour.Add(new SqlObject(zSql.ToString(), new List<SqlParam>()));
            FINDBUtils.ExecuteBatchWithTime(this.Context, lstSqlObjectFour);
        }
        /// <summary>
        /// 把数据插入到产品组汇总表
        /// </summary>
        /// <param name="strTempTable">来源表</param>
        /// <param name="strGroupTable">汇总表</param>
        private void InsertDataIntoProductGroup(string strTempTable, string strGroupTable)
        {
            // Sums product-cost rows per product into the group table, then deletes products whose
            // totals are all zero.
            List<string> lstSql = new List<string>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" INSERT /*+append*/  INTO {0} (", strGroupTable);
            sbSql.AppendFormat(" FPRODUCTID,FCURRUSEDHOUR,FCURRCOSTAMOUNT,FDIFFUSEDHOUR,FDIFFCOSTAMOUNT,FCHECKVALUE) \n");
            sbSql.AppendFormat(" SELECT SS.FPRODUCTID, \n");
            sbSql.AppendFormat(" SUM(FCURRUSEDHOUR) AS FCURRUSEDHOUR,SUM(FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(FDIFFUSEDHOUR) AS FDIFFUSEDHOUR,SUM(FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            // FCHECKVALUE adds the absolute value of each of the four totals, so opposite signs
            // cannot cancel. For example, current cost 5 and comparison cost -5 give 10 and the
            // row is kept; it becomes 0 only when all four totals are zero.
            sbSql.AppendFormat(" ABS(SUM(FCURRUSEDHOUR)) + ABS(SUM(FCURRCOSTAMOUNT)) + ABS(SUM(FDIFFUSEDHOUR)) + ABS(SUM(FDIFFCOSTAMOUNT)) AS FCHECKVALUE \n");
            sbSql.AppendFormat(" FROM {0} SS \n", strTempTable);
            sbSql.AppendFormat(" WHERE SS.FLINEDATATYPE={0}", (int)CBCA_RptLineDataType_Restore.PrdCost);
            sbSql.AppendFormat(" GROUP BY SS.FPRODUCTID ");
            lstSql.Add(sbSql.ToString());
            sbSql.Clear();
            // The delete must follow the insert in the same batch, because it depends on the
            // FCHECKVALUE written there.
            sbSql.AppendFormat(" DELETE FROM {0} WHERE FCHECKVALUE=0", strGroupTable);
            lstSql.Add(sbSql.ToString());
            // Both statements are passed together, with the list's count of two as the batch
            // argument.
            FINDBUtils.ExecuteBatchWithTime(this.Context, lstSql, lstSql.Count);
        }
        #endregion IAbstractReportService
    }
}
