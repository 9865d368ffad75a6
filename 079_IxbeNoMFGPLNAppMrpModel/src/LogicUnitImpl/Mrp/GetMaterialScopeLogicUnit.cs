/*
 * Narrows the MRP material scope held in the run's scratch tables (T_MRP_MATERIALDATA and its
 * child table T_MRP_MATERIALDATA_C, joined on FENTRYID) and then loads that scope into the caches
 * on MrpGlobalDataContext. After the base work, AfterExecuteLogicUnit runs a fixed sequence. It
 * sets the low-level-code range, prunes rows to the selected plan areas, merges policy and option
 * flags into the child rows, and checks for overlap with other in-use computations. It then loads
 * material rows into memory and builds the stock, planner/purchaser, BOM, parent-BOM, PPBOM and
 * auxiliary-property caches. All state is shared through MrpGlobalDataContext, so the order
 * matters: LoadMaterialIntoMemory fills DSMaterialItems, MaterialDataPkIds and
 * MaterialDataPkIdsEx, which the later cache builders read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using Enu_ModelRunMode = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode;

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    /// <summary>
    /// 逻辑元子，获取计算范围物料集合
    /// </summary>
    [MrpProgressItem("P0004", "5")]
    [StartLog("L0005")]
    [EndLog("L0006")]
    public class GetMaterialScopeLogicUnit : AbstractMrpLogicUnit
    {
        #region property

        /// <summary>用户使用组织过滤条件</summary>
        protected string MtrlUseOrgFilter
        {
            // Returns a SQL fragment with no table alias, so callers prefix it (for example
            // "A.{1}" becomes "A.FUSEORGID=..."). With AllOrgInfo {100} it gives "FUSEORGID=100 ";
            // with {100,200} it gives "FUSEORGID IN (100,200) ". The trailing space lets callers
            // append further SQL directly.
            get
            {
                // Fallback when AllOrgInfo is empty; the filter then matches only rows whose use
                // org is 0.
                string useOrgFilter = "FUSEORGID=0 ";
                // 如果计算组织只选择了一个时，条件使用Equal
                if (MrpGlobalDataContext.AllOrgInfo.Count == 1)
                {
                    // A single calculation org uses equality instead of IN.
                    useOrgFilter = string.Format("FUSEORGID={0} ", MrpGlobalDataContext.AllOrgInfo.First());
                }
                else if (!ListUtils.IsEmpty(MrpGlobalDataContext.AllOrgInfo))
                {
                    // Several orgs are joined with commas into one IN list.
                    useOrgFilter = string.Format("FUSEORGID IN ({0}) ", string.Join(",", MrpGlobalDataContext.AllOrgInfo));
                }
                return useOrgFilter;
            }
        }

        /// <summary>
        /// Text shown for this logic unit, loaded from the resource table by its id for the MFG
        /// subsystem.
        /// </summary>
        public override string Description
        {
            get
            {
                return ResManager.LoadKDString("本逻辑实现对物料范围的计算与获取",
                    "015095000003002", SubSystemType.MFG);
            }
        }
        #endregion

        #region overrideFunction
        /// <summary>
        /// 加载需要使用索引优化的物料表
        /// </summary>
        protected override HashSet<string> GetOptimizationTableNames()
        {
            // The two scope tables are handed to the base class as the tables to optimise; every
            // query in this unit that touches the scope reads one or both of them.
            HashSet<string> tableNames = new HashSet<string>
            {
                //MRP结果物料表
                this.MrpGlobalDataContext.T_MRP_MATERIALDATA,
                //MRP结果物料子表
                this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C
            };
            return tableNames;
        }

        /// <summary>
        /// 处理后期的逻辑
        /// </summary>
        protected override void AfterExecuteLogicUnit()
        {
            // Base work runs first, then the steps run in a fixed order. Pruning by plan area
            // comes before the flag merges, so the updates only touch rows that are kept. The
            // conflict check comes before anything is cached. LoadMaterialIntoMemory must precede
            // BuildMtrlStockCache, BuildMtrlPlnPurCache and CollectPPBomMaterial, because they
            // read the id sets it fills.
            base.AfterExecuteLogicUnit();
            //  加载最大最小低阶码
            this.InitializeLowLevelCode();

            //  根据计划区方案重新过滤物料范围
            this.ReFilterMatirialByPlanArea();

            //  更新物料范围是否影响计划标识和是否影响MPS计划标识，及计算方案信息
            this.UpdateMaterialInfo();

            //  检查物料是否存在计算冲突
            this.CheckMaterialConflictInfo();
            //  加载物料数据
            this.LoadMaterialIntoMemory();
            //  加载物料的库存默认仓库仓位计划仓、生产领料出仓位仓库
            this.BuildMtrlStockCache();
            //  设置数据表的优化索引
            this.SetTableOptimization();
            //  加载物料计划员和采购员
            this.BuildMtrlPlnPurCache();
            //  缓存子项所在的bom的id
            this.CollectParentBomIds();
            //  收集ppbom行上的物料
            this.CollectPPBomMaterial();
            // 如果开启组织间生产，把按物料的明细计划方案，自由选用物料替代关系优先的范围放入到全局
            this.CollectMtrlAuxPropMaps();
        }

        /// <summary>
        /// 如果计算范围中，包含使用多个计划区，在应用中，物料的详细计划方案由物料控制，底层是传到计算表中的，为了将范围中的物料限制为计划区域相关的物料
        ///需要在计算完成之后，将物料在计划区域相关的完成之后，将计划区域中不相关的数据进行删除
        /// </summary>
        private void ReFilterMatirialByPlanArea()
        {
            // Runs only when plan-area data exists; without it the scope tables and compute data
            // are left untouched.
            if (MrpGlobalDataContext.MrpPlanAreaDataView != null && MrpGlobalDataContext.MrpPlanAreaDataView.Count() > 0)
            { 
                // The distinct plan-area ids become a literal IN list; for example, areas 5, 5 and
                // 9 give "5,9".
                string planIds =string.Join(",", MrpGlobalDataContext.MrpPlanAreaDataView.Select(o => o.PlanAreaId_Id).Distinct().ToList()); ;
                List<string> lstMultiSqls = new List<string>();
                StringBuilder sqlBuilder = new StringBuilder();
                StringBuilder sqlBuilderAll = new StringBuilder();
              
                // The shared material SELECT (aliases T0/T1) is followed by a NOT EXISTS filter.
                // It therefore returns the scope materials that have no material-plan row in any
                // selected area, which are the same rows the third DELETE below removes. They are
                // read before the deletes run.
                sqlBuilderAll.AppendLine(GetMaterialDataSql());
                sqlBuilderAll.AppendLine(" WHERE ");
                sqlBuilderAll.AppendFormat(" NOT exists ( select 1 from {0} mtrPlan  ", "t_BD_MaterialPlan");
                sqlBuilderAll.AppendLine(" where t0.FMaterialid = mtrPlan.FMaterialid  ");
                sqlBuilderAll.AppendFormat(" and mtrPlan.FPLANWORKSHOP  IN ({0})); ", planIds);
                //  所有的物料都保存起来，以便生成计划产生的需求使用
                IEnumerable<DynamicObject> dataObjs = AppServiceContext.DBService.ExecuteDynamicObject(
                      Context, sqlBuilderAll.ToString(), MrpMaterialDataForDSView.DynamicObjectType);
                // Each preserved row is stored in DSMaterialItemsForHierPlan keyed by its
                // MaterialId. DSMaterialItems stays separate from it and is rebuilt later from the
                // pruned tables.
                long materialId = 0;
                foreach (DynamicObject info in dataObjs)
                {
                    materialId = Convert.ToInt64(info["MaterialId"]);
                    MrpGlobalDataContext.DSMaterialItemsForHierPlan.Add(materialId, info);
                }
                // Removes compute-data rows whose related material has no material-plan row with
                // FPLANWORKSHOP among the selected plan areas.
                sqlBuilder.AppendFormat(" DELETE FROM {0} WHERE ", MrpGlobalDataContext.T_MRP_COMPUTEDATA);
                sqlBuilder.AppendFormat(" NOT exists(select 1 from {0} t1 where {2}.FRelationMaterialid = t1.FMaterialid  and t1.FPLANWORKSHOP  IN ({1})); "
                ,"t_BD_MaterialPlan", planIds,MrpGlobalDataContext.T_MRP_COMPUTEDATA);
                lstMultiSqls.Add(sqlBuilder.ToString());

                sqlBuilder.Clear();
                // A child row survives only when its parent entry (matched by fentryid) belongs to
                // a material planned in one of the selected areas.
                sqlBuilder.AppendFormat(" DELETE FROM {0} WHERE ", MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
                sqlBuilder.AppendFormat(" NOT exists(select 1 from {0} t1  ", MrpGlobalDataContext.T_MRP_MATERIALDATA);
                sqlBuilder.AppendFormat(" INNER JOIN {0} t2 ON t1.FMaterialid = t2.FMaterialid  ", "t_BD_MaterialPlan");
                sqlBuilder.AppendFormat(" where {0}.fentryid = t1.fentryid and t2.FPLANWORKSHOP  IN ({1}));  ", MrpGlobalDataContext.T_MRP_MATERIALDATA_C, planIds);
                lstMultiSqls.Add(sqlBuilder.ToString());

                sqlBuilder.Clear();
                // Removes the parent scope rows for materials not planned in any selected area;
                // these are the rows captured into DSMaterialItemsForHierPlan above.
                sqlBuilder.AppendFormat(" DELETE  FROM {0} WHERE ", MrpGlobalDataContext.T_MRP_MATERIALDATA);
                sqlBuilder.AppendFormat(" NOT exists ( select 1 from {0} t1  ", "t_BD_MaterialPlan");
                sqlBuilder.AppendFormat(" where {0}.FMaterialid = t1.FMaterialid  ", MrpGlobalDataContext.T_MRP_MATERIALDATA);
                sqlBuilder.AppendFormat(" and t1.FPLANWORKSHOP  IN ({0})); " , planIds);
                lstMultiSqls.Add(sqlBuilder.ToString());
                
                // The three DELETE statements go to the database as one batch, in the order they
                // were added.
                AppServiceContext.DBService.ExecuteBatch(Context,lstMultiSqls);
            }
        }

        /// <summary>
        /// 加载计算范围中物料的最大最小低阶码
        /// </summary>
        private void InitializeLowLevelCode()
        {
            // 模拟运算不需要处理低阶码
            if (MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KdRunSim)
            {
                // In simulation mode MinLLC and MaxLLC keep whatever values they already had.
                return;
            }
            // 0 and -1 form an empty range (minimum above maximum). It stays that way when
            // DSMaterialItems is empty or the policy returns no codes. The check below reads
            // DSMaterialItems before LoadMaterialIntoMemory clears and refills it later in the
            // sequence.
            MrpGlobalDataContext.MinLLC = 0;
            MrpGlobalDataContext.MaxLLC = -1;
            if (MrpGlobalDataContext.DSMaterialItems.IsCountGreaterThan(0))
            {
                // 获取超范围的低阶码列表
                List<long> outRangeLLCList = ExtendServiceProvider
                    .GetService<IMRPCustomizePolicy>().GetCurrentLowestCode(Context, MrpGlobalDataContext.T_MRP_MATERIALDATA, this.ExtendServiceProvider);
                if (!ListUtils.IsEmpty(outRangeLLCList))
                {
                    // The range spans the returned list; for example, codes [2, 0, 5] give MinLLC
                    // 0 and MaxLLC 5.
                    MrpGlobalDataContext.MinLLC = outRangeLLCList.Min<long>();
                    MrpGlobalDataContext.MaxLLC = outRangeLLCList.Max<long>();
                }
            }
        }

        /// <summary>
        /// 更新物料范围中的是否参照业务计算策略中参照物料业务控制策略进行更新
        /// 1、更新MRP专用物料业务控制子表生产和采购业务控制-是否影响计划；和生产和采购业务控制-是否影响MPS计划两个字段
        /// 2、更新MRP专用物料配置子表“是否影响计划”字段
        /// </summary>
        private void UpdateMaterialInfo()
        {
            //  2、更新物料的生产业务控制BOM或MTO是否影响计划和采购业务控制是否影响计划（取物料：组织、物料主档）
            //  3、更新物料的生产业务控制BOM或MTO是否影响MPS计划和采购业务控制是否影响MPS计划（取物料：组织、物料主档）
            string updateInvInfoSql = string.Format(" \r\n" +
                "MERGE INTO {0} TM USING( \r\n" +
                "    SELECT DISTINCT T0.FMATERIALID, T1.FISAFFECTPLAN AS FISMTOAFFECTPLAN, T2.FISAFFECTPLAN AS FISBOMAFFECTPLAN \r\n" +
                "    FROM {0} T0 \r\n" +
                "    INNER JOIN T_BD_MATERIALINVPTY T1 ON T0.FMATERIALID=T1.FMATERIALID AND T1.FINVPTYID=10006 AND T1.{1} \r\n" +
                "    INNER JOIN T_BD_MATERIALINVPTY T2 ON T0.FMATERIALID=T2.FMATERIALID AND T2.FINVPTYID=10003 AND T2.{1} \r\n" +
                ") TF ON TM.FMATERIALID=TF.FMATERIALID \r\n" +
                "WHEN MATCHED THEN UPDATE SET \r\n" +
                "TM.FISBOMAFFECTPLAN=TF.FISBOMAFFECTPLAN, \r\n" +
                "TM.FISMTOAFFECTPLAN=TF.FISMTOAFFECTPLAN \r\n", this.MrpGlobalDataContext.T_MRP_MATERIALDATA, MtrlUseOrgFilter);
            // For every scope material, this takes two inventory-property rows (FINVPTYID 10006
            // copied to FISMTOAFFECTPLAN, 10003 copied to FISBOMAFFECTPLAN), both restricted by
            // the use-org filter. Both joins are inner joins, so a material that lacks either row
            // keeps its existing flags.
            AppServiceContext.DBService.Execute(Context, updateInvInfoSql);
            
            //调整为一条SQL去执行，提升执行效率
            List<string> lstMultiSqls = new List<string>();
            // The policy merge is always queued. The forced-overwrite update is queued after it,
            // so within the batch its values for shared columns such as FCsdScrap replace the ones
            // copied from the manufacture policy.
            lstMultiSqls.Add(this.UpdateMfgPolicyInfo());
            //1、判断方案中的计算选项中的强制覆盖，如果强制覆盖为否，则后续所有的操作都不执行
            if (MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay)
            {
                // ForceOverlay is read from the first OtherOption entry; LINQ First throws if that
                // list is empty, so the scheme must carry at least one entry.
                lstMultiSqls.Add(this.OverwriteSchemeInfo());
            }
            // Both statements run in a single batch call. The ATO update that follows depends on
            // FISATO, which the policy merge has just written.
            AppServiceContext.DBService.ExecuteBatchWithTime(Context, lstMultiSqls, 300);
            //  处理计划启用ATO计划方案
            UpdateAtoSchemeId();
        }

        /// <summary>
        /// 更新物料范围中的生产策略中的策略类型和生产计划模式
        /// </summary>
        private string UpdateMfgPolicyInfo()
        {
            // A statement terminator is appended only when the database type is Oracle; other
            // databases get the MERGE without one.
            string sqlDuo = (Context.DatabaseType == DatabaseType.Oracle) ? ";" : "";
            //  1、采用更新语法，使用生产策略
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendLine("/*dialect*/");
            sqlBuilder.AppendFormat(" MERGE INTO {0} MC ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C).AppendLine();
            sqlBuilder.AppendLine("USING(");
            // The source pairs each parent scope row with its manufacture policy through
            // FMfgPolicyId. A row whose policy id matches no policy produces no source row, so its
            // child row is left unchanged.
            sqlBuilder.AppendFormat("SELECT A.FENTRYID,B.FCsdScrap,B.FCsdStock,B.FCsdYieldRate,B.FCsdSafeStock,B.FCsdWillQty,B.FCsdOrderStrategy,B.FPlanMode,B.FISATO FROM {0} A INNER JOIN T_PLN_MANUFACTUREPOLICY B ON A.FMfgPolicyId=B.FID ",
                MrpGlobalDataContext.T_MRP_MATERIALDATA).AppendLine();
            sqlBuilder.AppendLine(") MY ON (MC.FENTRYID=MY.FENTRYID)");
            // Eight consideration and mode columns, including FPlanMode and FISATO, are copied
            // onto the child row that shares the FENTRYID.
            sqlBuilder.AppendLine("WHEN MATCHED THEN UPDATE SET MC.FCsdScrap=MY.FCsdScrap,MC.FCsdStock=MY.FCsdStock,MC.FCsdYieldRate=MY.FCsdYieldRate,MC.FCsdSafeStock=MY.FCsdSafeStock,");
            sqlBuilder.AppendFormat("MC.FCsdWillQty=MY.FCsdWillQty,MC.FCsdOrderStrategy=MY.FCsdOrderStrategy,MC.FPlanMode=MY.FPlanMode,MC.FISATO=MY.FISATO{0}", sqlDuo);
            // The text is returned rather than executed; UpdateMaterialInfo runs it in its batch.
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// 更新ATO方案Id
        /// </summary>
        private void UpdateAtoSchemeId()
        {         
            // 如果没有启用多组织协同, 则无需处理
            if (!MrpGlobalDataContext.IsEnableMultiOrgWriteOff)
            {
                // Without multi-org write-off enabled, neither the ATO scheme fill nor the
                // shipped-quantity flag is applied.
                return;
            }

            StringBuilder sbSql = new StringBuilder();
            // 获取最新有效的ato业务方案Id
            DynamicObject ATOSchema = MrpGlobalDataContext.SchemaData.GetDynamicValue<DynamicObjectCollection>("OtherOption")
                .FirstOrDefault();
            // The scheme id comes from the first OtherOption row of the raw scheme data,
            // defaulting to 0 when the field is absent.
            long atoSchemeId = ATOSchema.GetDynamicValue<long>("ATOSchemeId_Id", 0);
            if (atoSchemeId > 0)
            {
                // 当ATO开关打开且ATO方案为空，则按当前选择的方案进行赋值			
                sbSql.Clear();
                // Only ATO rows without a scheme receive the selected one; for example, with
                // scheme 42 a row with FATOSCHEMEID 0 becomes 42, while a row already set to 7
                // stays 7.
                sbSql.AppendFormat("UPDATE {0} SET FATOSCHEMEID={1} WHERE FISATO='1' AND FATOSCHEMEID=0;",
                      this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C, atoSchemeId);
                AppServiceContext.DbUtils.Execute(Context, sbSql.ToString(), null
                    , 300);
            }

            // 如果多组织协同虚仓方案（T_REQ_WRITEOFFPARAM）启用生产完工“含车间在途”配置,
            // 判断计划单的ATO物料中存在配置方案，如果存在的话，则设置MRP数据表中的是否取出车间在途值
            sbSql.Clear();
            // This is an existence probe: at most one row is read. It asks whether any ATO row now
            // carries a scheme, including those filled just above.
            sbSql.AppendFormat(" select top 1 a.fentryid from {0} a WHERE a.fisato='1' AND a.FATOSCHEMEID>0 ",
                  this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, sbSql.ToString()))
            {
                while (reader.Read())
                {
                    // The flag is only ever set to true here, so a value that is already true
                    // stays true even when the probe finds nothing.
                    this.MrpGlobalDataContext.IsHasAtoMaterial = true;
                    break;
                }
            }
            if (!MrpGlobalDataContext.IsHasAtoMaterial)
            {
                // Without any ATO row that has a scheme, the write-off parameters are not
                // consulted.
                return;
            }
            sbSql.Clear();
            // Rows whose ATO scheme id matches a T_REQ_WRITEOFFPARAM record with
            // FATOWITHSHIPPEDQTY '1' get FISATOSHIPPEDQTY set to that value. Rows whose scheme has
            // any other value keep their current flag.
            sbSql.AppendFormat(" MERGE INTO {0} A USING(SELECT FID,FATOWITHSHIPPEDQTY FROM T_REQ_WRITEOFFPARAM WHERE FATOWITHSHIPPEDQTY='1' ) B ",
                this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
            sbSql.AppendLine(" ON (A.FATOSCHEMEID=B.FID) WHEN MATCHED THEN UPDATE  SET A.FISATOSHIPPEDQTY=B.FATOWITHSHIPPEDQTY; ");
            AppServiceContext.DbUtils.Execute(Context, sbSql.ToString(), null
                , 300);
        }

        /// <summary>
        /// 强制覆盖计划方案修改物料策略
        /// </summary>
        private string OverwriteSchemeInfo()
        {
            // 强制覆盖校验
            PlanSchemaDataView.CalcOption calcOption = MrpGlobalDataContext.SchemaDataView.CalcOptionList.First();
            // update sql, 强制覆盖为是时，按计算选项的值修改物料策略字段
            SqlUpdateStatement oSqlUpdateStatement = new SqlUpdateStatement(Context);
            // The update targets the child table (u1) and links the parent table (v1) so the two
            // can be tied by entry id.
            oSqlUpdateStatement.MasterTable.Name = MrpGlobalDataContext.T_MRP_MATERIALDATA_C;
            oSqlUpdateStatement.MasterTable.AliasName = "u1";
            oSqlUpdateStatement.LinkTables.Add(new SqlTableItem()
            {
                Name = MrpGlobalDataContext.T_MRP_MATERIALDATA,
                AliasName = "v1",
                IsMasterTable = true
            });
            // The only condition ties child to parent, so every child row that has a parent row is
            // overwritten, not just selected materials.
            oSqlUpdateStatement.WhereCondition = string.Format(" where u1.fentryid=v1.fentryid ");
            //  物料计算选项
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FCsdScrap", Value = string.Format("'{0}'", (calcOption.CsdScrapRate) ? 1 : 0), AllowNull = true });
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FCsdStock", Value = string.Format("'{0}'", (calcOption.CsdStockQty) ? 1 : 0), AllowNull = true });
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FCsdYieldRate", Value = string.Format("'{0}'", (calcOption.CsdYieldRate) ? 1 : 0), AllowNull = true });
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FCsdSafeStock", Value = string.Format("'{0}'", (calcOption.CsdSafeStockQty) ? 1 : 0), AllowNull = true });
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FCsdWillQty", Value = string.Format("'{0}'", (calcOption.CsdWillQty) ? 1 : 0), AllowNull = true });
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FCsdOrderStrategy", Value = string.Format("'{0}'", (calcOption.CsdOrderStrategy) ? 1 : 0), AllowNull = true });
            // Day counts are also written quoted; for example, AllowStockAheadDay 3 gives "'3'".
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FAllowStockAheadDay", Value = string.Format("'{0}'", calcOption.AllowStockAheadDay), AllowNull = true });
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FAllowStockDelayDay", Value = string.Format("'{0}'", calcOption.AllowStockDelayDay), AllowNull = true });
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FAllowPartAhead", Value = string.Format("'{0}'", (calcOption.AllowPartAhead) ? 1 : 0), AllowNull = true });
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FAllowPartDelay", Value = string.Format("'{0}'", (calcOption.AllowPartDelay) ? 1 : 0), AllowNull = true });
            // The option names differ from the columns: LeadExtendDay fills FAheadGraceDays and
            // DelayExtendDay fills FDelayGraceDays.
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FAheadGraceDays", Value = string.Format("'{0}'", calcOption.LeadExtendDay), AllowNull = true });
            oSqlUpdateStatement.Fields.Add(new SqlFieldItem() { Name = "FDelayGraceDays", Value = string.Format("'{0}'", calcOption.DelayExtendDay), AllowNull = true });
            // The statement is rendered to text for UpdateMaterialInfo's batch and is not executed
            // here.
            return oSqlUpdateStatement.ToKSqlString();
        }

        /// <summary>
        /// 检查物料冲突信息
        /// </summary>
        private void CheckMaterialConflictInfo()
        {
            // 模拟运算时不检查冲突
            if (MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KdRunSim)
            { 
                // Simulation runs never raise the conflict error.
                return;
            }
            //1 读取计算日志数据中的计划计算
            bool bSchemeInfoValid = CheckSchemeConflicInfo();
            // CheckSchemeConflicInfo returns true when another in-use computation's scheme
            // overlaps this one. Only then does the per-material comparison run; a false result
            // ends the check without any error.
            if (!bSchemeInfoValid)
            {
                return;
            }

            //2、读取正使用的表名
            List<string> lstTableName = GetMateialDataTableList();
            // With no in-use material tables there is nothing to compare against.
            if (ListUtils.IsEmpty(lstTableName))
            {
                return;
            }

            //3、根据有效的表获取计划计算结果期文件中的未删除物料数据
            DynamicObjectCollection oPlnMtrls = GetMrpMaterialInfo(lstTableName);

            //4、获取与本次计算的物料相一致的数据
            List<DynamicObject> lstSameComputeIdMaterial = oPlnMtrls.Where(p => p[2].ToString() == this.MrpGlobalDataContext.ComputeId).ToList();

            //5、按差集获取计算范围中的物料
            List<DynamicObject> lstDifferComputeIdMaterial = oPlnMtrls.Except(lstSameComputeIdMaterial).ToList();

            //6、查找本次范围物料中与其它计算中相一致的
            List<DynamicObject> results = lstSameComputeIdMaterial.Join(lstDifferComputeIdMaterial,
                p => Convert.ToInt64(p[0]),
                c => Convert.ToInt64(c[0]),
                (p, c) => p).Distinct().ToList();

            // GetMrpMaterialInfo yields [material id, material number, compute id] rows from every
            // in-use table, including this run's own. Rows with this run's ComputeId are joined by
            // material id to rows from other computations. For example, if this run and another
            // both contain material 501, then 501's row from this run is reported.
            StringBuilder sbMaterialInfoNames = new StringBuilder();

            // calcIndex counts the names written, starting at 1, and drives both line wrapping and
            // the cap.
            int calcIndex = 1;
            //  获取最多20个，如果大于20个，则使用省略号
            foreach (DynamicObject materialInfo in results)
            {
                // A comma is inserted only when text already exists and calcIndex is not a
                // multiple of five.
                if (sbMaterialInfoNames.Length > 0 && calcIndex % 5 != 0)
                {
                    sbMaterialInfoNames.Append(",");
                }
                sbMaterialInfoNames.Append(materialInfo[1].ToString());
                // A line break follows every fifth name.
                if (calcIndex % 5 == 0)
                {
                    sbMaterialInfoNames.AppendLine();
                }
                calcIndex++;
                // Once twenty names have been written, an ellipsis is appended and the loop stops,
                // so the message carries at most twenty names.
                if (calcIndex > 20)
                {
                    sbMaterialInfoNames.Append("...");
                    break;
                }
            }

            if (sbMaterialInfoNames.Length > 0)
            {
                // Any collected names are passed as the single argument of MrpConflictError
                // through ThrowAbortedMessageException.
                MrpServiceContainerUtil.ThrowAbortedMessageException(ExtendServiceProvider,
                    MFGErrorIdConst.PLNErrorId.MrpConflictError, new object[] { sbMaterialInfoNames.ToString()});
            }
        }

        /// <summary>
        ///   检查方案冲突, 由于目前只冲突供应计划类型为计划单的物料信息，
        ///   供应方案里只需要判断没有供应计划类型为计划单的条件的方案，
        ///   其它方案中存在计划单的物料信息都是有有效的不用判断，
        /// </summary>
        private bool CheckSchemeConflicInfo()
        {
            // 默认是不冲突的
            bool bSchemeConflict = false;
            // Each row describes one in-use table slot: its index (FTABLEINDEX), compute id and
            // plan scheme id.
            IEnumerable<DynamicObject> lstOtherPlanComputeIdMaterial = GetAllComputeInfo();
            if (ListUtils.IsEmpty(lstOtherPlanComputeIdMaterial))
            {
                return bSchemeConflict;
            }
            // This run's own table slot is excluded, and the schemes of the remaining computations
            // are de-duplicated.
            List<long> oSchemeIds = lstOtherPlanComputeIdMaterial.Where(
                w => w.GetDynamicValue<long>("FTABLEINDEX", 0) != MrpGlobalDataContext.TableIndex).Select(
                s => s.GetDynamicValue<long>("FSCHEMEID", 0)).Distinct().ToList();
            if (ListUtils.IsEmpty(oSchemeIds))
            {
                return bSchemeConflict;
            }

            //  1、获取和其它计算方案不冲突的信息
            //   1)其中生的数量选项的若覆盖为 否，则去过滤生的数量的变更产生的物料影响计划的物料
            //   2)获取未影响生产的物料范围
            object[] schemeIds = oSchemeIds.Select(s =>(object) s).ToArray();
            // The other schemes are loaded as PLN_PLANSCHEME_HIS objects by id.
            FormMetadata oPlanMetadata = AppMetadataContext.LoadWithNoVerCheck(Context, "PLN_PLANSCHEME_HIS");
            DynamicObject[] planSchemes = AppServiceContext.ViewService.Load(Context,
                schemeIds, oPlanMetadata.BusinessInfo.GetDynamicObjectType());

            if (ListUtils.IsEmpty(planSchemes))
            {
                return bSchemeConflict;
            }

            // 获取当前方案中的需求计划组织、供应计划组织集合
            HashSet<long> hasDemandOrgIds = new HashSet<long>();
            // These two sets collect the demand and supply org of every plan-area row of the
            // current scheme; the other schemes are tested against them below.
            HashSet<long> hasSupplyOrgIds = new HashSet<long>();
            // 需求计划组织、供应计划组织必须在方案字段中选择
            foreach (PlanSchemaDataView.PlanAreaOption oPlanAreaView in this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList)
            {
                hasDemandOrgIds.Add(oPlanAreaView.DemandOrgId_Id);
                hasSupplyOrgIds.Add(oPlanAreaView.SupplyOrgId_Id);
            }

            //存储选择的计划专业包含计划单的单据类型，在存储前先判断是否，在处理完专业的数据
            string planProfe = "";
            HashSet<string> checkSupplyOption = new HashSet<string>();

            // Selected supply form/bill-type pairs are recorded as "FormId|BillTypeId" keys only
            // under the same condition that makes isCalcWillSchemeValid true. The set is therefore
            // filled whenever it is consulted below.
            if (!this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay || this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdWillQty)
            {
                foreach (PlanSchemaDataView.SupplyOption supplyOption in this.MrpGlobalDataContext.SchemaDataView.SupplyOptionList)
                {
                    if (supplyOption.IsSelect)
                    {
                        planProfe = string.Format("{0}|{1}", supplyOption.FormId_Id, supplyOption.BillTypeId_Id);
                        checkSupplyOption.Add(planProfe);
                    }
                }
            }

            //  2、判断是否冲突
            bool isCalcStockSchemeValid = !MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay ||
                MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdStockQty;
            // The same rule applies to the will-quantity (CsdWillQty) option.
            bool isCalcWillSchemeValid = !MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay ||
                MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdWillQty;
            //  遍历计算方案中的每个方案
            foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject schemaInfo in planSchemes)
            {
                // The history scheme object is converted to PlanSchemaDataView so its option lists
                // can be read in the same way as the current scheme's.
                PlanSchemaDataView planSchemeView = (PlanSchemaDataView)(DynamicObject)schemaInfo;
                //  判断是否影响生产开关
                bool isSchemeStockValid = !planSchemeView.OtherOptionList.First().ForceOverlay  || 
                    planSchemeView.CalcOptionList.First().CsdStockQty;
                //  判断是否影响计划开关
                bool isSchemeWillValid = !planSchemeView.OtherOptionList.First().ForceOverlay ||
                    planSchemeView.CalcOptionList.First().CsdWillQty;
                
                // Sharing any demand org with another running scheme is a conflict, whatever the
                // options.
                foreach (PlanSchemaDataView.PlanAreaOption curOption in planSchemeView.PlanAreaOptionList)
                {
                    if (hasDemandOrgIds.Contains(curOption.DemandOrgId_Id))
                    {
                        bSchemeConflict = true;
                        return bSchemeConflict;
                    }
                }
                // Sharing a supply org is a conflict when both schemes count stock. Otherwise it
                // is a conflict when both count will quantity and both select the same supply form
                // and bill type. For example, both selecting the same planned-order form and bill
                // type yields the same key and returns true.
                foreach (PlanSchemaDataView.PlanAreaOption curOption in planSchemeView.PlanAreaOptionList)
                {
                    if (hasSupplyOrgIds.Contains(curOption.SupplyOrgId_Id))
                    {
                        if (isSchemeStockValid)
                        {
                            if (isCalcStockSchemeValid)
                            {
                                bSchemeConflict = true;
                                return bSchemeConflict;
                            }
                        }
                        if (isSchemeWillValid)
                        {
                            if (isCalcWillSchemeValid)
                            {
                                //目前计划单算供应的时候非计划单，计划单都处理，但是当计算出来带出源计划方案如果还有一条，会导致重新，触发重新分配源计划方案取不到所以再最后进行判断
                                foreach (PlanSchemaDataView.SupplyOption supplyoption in planSchemeView.SupplyOptionList)
                                {
                                    if (supplyoption.IsSelect)
                                    {
                                        planProfe = string.Format("{0}|{1}", supplyoption.FormId_Id, supplyoption.BillTypeId_Id);
                                        if (checkSupplyOption.Contains(planProfe))
                                        {
                                            bSchemeConflict = true;
                                            return bSchemeConflict;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // No overlap was found with any other scheme.
            return bSchemeConflict;
        }

        /// <summary>
        /// 获取已执行的物料数据表
        /// </summary>
        private List<string> GetMateialDataTableList()
        {
            // Each in-use row of the table manager identifies a numbered material scratch table.
            string sql = " select FID from T_MRP_MRPTABLEMANAGE where FISUSED='1'";
            List<string> lstTableName = new List<string>();
            using (IDataReader reader =
                AppServiceContext.DBService.ExecuteReader(Context, sql))
            {
                while (reader.Read())
                {
                    // The slot id is appended to the base name; for example, FID 3 gives "{0}3",
                    // which formats to "T_MRP_MATERIALDATA3".
                    lstTableName.Add(string.Format("{0}" + reader[0].ToString(), "T_MRP_MATERIALDATA"));
                }
            }
            return lstTableName;
        }

        /// <summary>
        /// 获取其中计划计算信息
        /// </summary>
        private IEnumerable<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetAllComputeInfo()
        {
            //  根据连表查询的表名集合和计算表名对应关系拼装查询的表名
            string sql = " \r\n" +
                "SELECT T1.FID AS FTABLEINDEX, T1.FCOMPUTEID, T2.FSCHEMEID  \r\n" +
                "FROM T_MRP_MRPTABLEMANAGE T1 \r\n" +
                "INNER JOIN T_PLN_MRPLOG T2 ON T2.FCOMPUTEID=T1.FCOMPUTEID \r\n" +
                "WHERE T1.FISUSED='1' ";
            // The inner join with the MRP log drops in-use slots that have no log row with a
            // matching compute id.
            DynamicObjectCollection dobjCollection = AppServiceContext.DBService
                .ExecuteDynamicObject(Context, sql, null, null, CommandType.Text);
            return dobjCollection;
        }

        /// <summary>
        /// 读取物料数据表中的物料数据
        /// </summary>
        private DynamicObjectCollection GetMrpMaterialInfo(List<string> lstTableName)
        {
            //  构造查询未删除的物料数据，2019-10-30：添加ComputeId查询为后续判断与其它计算同一范围影响计划的物料
            string sql = " SELECT DISTINCT FMATERIALID,FMATERIALNUMBER,FCOMPUTEID FROM {0} WITH(NOLOCK) ";
            // Column order matters: CheckMaterialConflictInfo reads material id, number and
            // compute id by position 0, 1 and 2.
            StringBuilder sqlBuilder = new StringBuilder();
            foreach (string tableName in lstTableName)
            {
                // Table queries are chained with UNION ALL; for example, two tables give "SELECT
                // ... FROM T_MRP_MATERIALDATA1 UNION ALL SELECT ... FROM T_MRP_MATERIALDATA3". An
                // empty list would give empty SQL, which the caller avoids by returning early.
                if (sqlBuilder.Length > 0)
                {
                    sqlBuilder.AppendLine();
                    sqlBuilder.Append(" UNION ALL ");
                    sqlBuilder.AppendLine();
                }

                sqlBuilder.AppendFormat(sql, tableName);
            }
            DynamicObjectCollection materialFileInfo = AppServiceContext.DbUtils
                .ExecuteDynamicObject(Context, sqlBuilder.ToString());
            return materialFileInfo;
        }

        #region	加载物料到内存中，包括计划部件，辅助属性

        /// <summary>
        /// 加载物料到内存中，包括计划部件，辅助属性
        /// </summary>
        private void LoadMaterialIntoMemory()
        {
            // Both collections are emptied before the reload so they mirror the pruned tables.
            // MaterialDataPkIdsEx is not cleared; its entries are set by key assignment below.
            this.MrpGlobalDataContext.MaterialDataPkIds.Clear();
            this.MrpGlobalDataContext.DSMaterialItems.Clear();

            string sql = this.GetMaterialDataSql();

            IEnumerable<DynamicObject> mtrlDatas = AppServiceContext.DBService.ExecuteDynamicObject(
                Context, sql, MrpMaterialDataForDSView.DynamicObjectType);

            long mtrlId;
            foreach (DynamicObject info in mtrlDatas)
            {
                // Each row is registered three ways. DSMaterialItems maps material id to row,
                // MaterialDataPkIds lists the ids, and MaterialDataPkIdsEx maps
                // "MasterId_UseOrgId" to the material id; for example, master 1001 in org 1 gives
                // "1001_1". BuildMtrlStockCache and CollectPPBomMaterial rely on that key shape.
                mtrlId = Convert.ToInt64(info["MaterialId"]);
                this.MrpGlobalDataContext.DSMaterialItems.Add(mtrlId, info);
                this.MrpGlobalDataContext.MaterialDataPkIds.Add(mtrlId);
                this.MrpGlobalDataContext.MaterialDataPkIdsEx[string.Format("{0}_{1}", info["MasterId"], info["UseOrgId"])] = mtrlId;
            }

            // With no ids, the method stops here, which also skips the demand-split, substitution,
            // auxiliary-property and load-all-material steps.
            long[] mmIds = MrpGlobalDataContext.MaterialDataPkIds.Distinct().ToArray();
            if (ListUtils.IsEmpty(mmIds))
            {
                return;
            }
            // The demand-split settings and the order substitution relations are both looked up
            // for the same distinct scope ids.
            SetDemandSplitDetCache(mmIds);
            SetSustitueDataDic(mmIds);
        
            //2、读取物料的辅助属性信息
            sql = string.Format(" \r\n" +
                "SELECT DISTINCT B.FMASTERID,A.FAUXPROPERTYID,A.FISAFFECTPLAN  \r\n" +
                "FROM T_BD_MATERIALAUXPTY A \r\n" +
                "INNER JOIN {0} TT ON TT.FMATERIALID=A.FMATERIALID\r\n" +
                "INNER JOIN T_BD_MATERIAL B ON A.FMATERIALID=B.FMATERIALID AND B.FUSEORGID=A.FUSEORGID \r\n" +
                "AND A.{1} AND B.{1} \r\n", this.MrpGlobalDataContext.T_MRP_MATERIALDATA, MtrlUseOrgFilter);
            // Rows come back as [master id, auxiliary property id, affects-plan flag], keyed by
            // master id rather than material id, and filtered by the use-org filter on both
            // tables.
            DynamicObjectCollection auxData = AppServiceContext.DbUtils.ExecuteDynamicObject(Context, sql);
            if (!ListUtils.IsEmpty(auxData))
            {
                // 根据物料Id进行分组
                IEnumerable<IGrouping<long, DynamicObject>> mtrlAuxIdGroups = auxData.GroupBy(p => Convert.ToInt64(p[0]));
                foreach (IGrouping<long, DynamicObject> mtrlAuxIdGorup in mtrlAuxIdGroups)
                {
                    List<long> auxIds = mtrlAuxIdGorup.Select(p => Convert.ToInt64(p[1])).ToList();
                    // Every auxiliary property of a master is cached, whatever its plan flag.
                    this.MrpGlobalDataContext.MaterialAllAuxIdCache[mtrlAuxIdGorup.Key] = auxIds;
                }
                List<DynamicObject> auxPlanData = new List<DynamicObject>();
                // 根据是否影响计划字段进行分组
                Dictionary<string, IGrouping<string, DynamicObject>> planFlagDics = auxData.GroupBy(p => p[2].ToString()).ToDictionary(o => o.Key, o => o);
                IGrouping<string, DynamicObject> planFlagDic;
                if (planFlagDics.TryGetValue("1", out planFlagDic))
                {
                    auxPlanData = planFlagDic.ToList();
                }
                IEnumerable<IGrouping<long, DynamicObject>> mtrlAuxIdPlanGroups = auxPlanData.GroupBy(d=>Convert.ToInt64(d[0]));
                foreach (IGrouping<long, DynamicObject> mtrlAuxIdPlanGorup in mtrlAuxIdPlanGroups)
                {
                    List<long> auxIds = mtrlAuxIdPlanGorup.Select(p => Convert.ToInt64(p[1])).ToList();
                    // Masters that have no flagged auxiliary property get no entry in
                    // MaterialPlanAuxIdCache.
                    this.MrpGlobalDataContext.MaterialPlanAuxIdCache[mtrlAuxIdPlanGorup.Key] = auxIds;
                }
            }

            // 如果有启用“加载全部物料”，则接下来的功能都需要基于物料记录再做处理（只要调用了MrpPurchasesUtil.Init方法则属于基于物料记录的处理）
            if (this.MrpMetadataContext.IsLoadAllMaterial)
            {
                //  1、检索所有物料的最大最小低阶码
                MrpServiceContainerUtil.LoadAllLowestMaterialToMemory(ExtendServiceProvider);
                // 2、加载物料的BOM
                MrpServiceContainerUtil.LoadLowestBomToMemory(ExtendServiceProvider, new List<long>());
            }             
        }
        #endregion

        /// <summary>
        /// 缓存物料的默认仓仓位信息
        /// </summary>
        private void BuildMtrlStockCache()
        {
            // Master ids are recovered by splitting the "MasterId_UseOrgId" keys; keys without an
            // underscore are skipped.
            List<long> lstMaterialId = new List<long>();
            // MaterialDataPkIdsEx: key=MasterId_UseOrgId, Value=FSEQ            
            foreach (KeyValuePair<string, long> materialIdEx in MrpGlobalDataContext.MaterialDataPkIdsEx)
            {
                string[] masterIdAndUseOrgIdArray = materialIdEx.Key.Split('_');
                if (ListUtils.IsEmpty(masterIdAndUseOrgIdArray) || masterIdAndUseOrgIdArray.Length < 2)
                {
                    continue;
                }
                long masterId = Convert.ToInt64(masterIdAndUseOrgIdArray[0]);
                lstMaterialId.Add(masterId);
            }
            if (ListUtils.IsEmpty(lstMaterialId))
            {
                return;
            }
            long[] maeterialIds = lstMaterialId.Distinct().ToArray();
            // The distinct master ids are passed as an integer table parameter; the fragment
            // returned here is joined as TT and matched on its FID column.
            string inWhere = StringUtils.GetSqlWithCardinality(maeterialIds.Length, "@MMaterialIds", 1, true);
            // Every material row belonging to those masters is read, with no use-org filter. The
            // production pick stock and the stock default are left-joined, so absent values arrive
            // as 0.
            string sql = string.Format(" \r\n" +
                "SELECT TMM.FMATERIALID, TMM.FMASTERID, TMM.FUSEORGID, \r\n" +
                "ISNULL(TMP.FPICKSTOCKID, 0) AS PRDSTOCKID, ISNULL(TMP.FPICKBINID, 0) AS PRDSTOCKPLACEID, \r\n" +
                "ISNULL(TMS.FSTOCKID, 0) AS STKSTOCKID, ISNULL(TMS.FSTOCKPLACEID, 0) AS STKSTOCKPLACEID, \r\n" +
                "ISNULL(TMP.FWORKSHOPID, 0) AS FWORKSHOPID \r\n" +
                "FROM T_BD_MATERIAL TMM \r\n" +
                "INNER JOIN {0} TT ON TT.FID=TMM.FMASTERID \r\n" +
                "LEFT JOIN T_BD_MATERIALPRODUCE TMP ON TMP.FMATERIALID = TMM.FMATERIALID AND (TMP.FPICKSTOCKID>0 OR TMP.FWORKSHOPID>0) \r\n" +
                "LEFT JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID = TMM.FMATERIALID AND TMS.FSTOCKID>0 \r\n", inWhere);

            SqlParam sqlParams = new SqlParam("@MMaterialIds", KDDbType.udt_inttable, maeterialIds);
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(this.Context, sql, new List<SqlParam>() { sqlParams }))
            {
                while (reader.Read())
                {
                    long masterId = Convert.ToInt64(reader["FMASTERID"]);
                    long useOrgId = Convert.ToInt64(reader["FUSEORGID"]);
                    // This key uses "|" between master and org, unlike the underscore key of
                    // MaterialDataPkIdsEx.
                    string issueOrgMtrlKey = string.Format("{0}|{1}", masterId, useOrgId);
                    long prdStockId = Convert.ToInt64(reader["PRDSTOCKID"]);
                    long prdStockPlaceId = Convert.ToInt64(reader["PRDSTOCKPLACEID"]);
                    // The production pick stock is preferred, and the stock default is used only
                    // when it is 0. For example, PRDSTOCKID 0 with STKSTOCKID 55 and place 8
                    // stores (55, 8). When both are 0, nothing is stored.
                    if (prdStockId == 0)
                    {
                        prdStockId = Convert.ToInt64(reader["STKSTOCKID"]);
                        prdStockPlaceId = Convert.ToInt64(reader["STKSTOCKPLACEID"]);
                    }
                    if (prdStockId > 0)
                    {
                        // Entries are set by key, so a later row for the same master and org
                        // replaces an earlier one.
                        this.MrpGlobalDataContext.IssueOrgMtrlStkInfoMaps[issueOrgMtrlKey] = new Tuple<long, long>(prdStockId, prdStockPlaceId);
                    }
                    long workShopId = Convert.ToInt64(reader["FWORKSHOPID"]);
                    // The workshop is cached independently of whether a stock was found.
                    if (workShopId > 0)
                    {
                        this.MrpGlobalDataContext.IssueOrgMtrlWorkShopMaps[issueOrgMtrlKey] = workShopId;
                    }
                }
            }
        }

        /// <summary>
        /// 获取物料的计划员与采购员
        /// </summary>
        private void BuildMtrlPlnPurCache()
        {
            // With no scope ids, the planner, purchaser and BOM caches are all left unfilled.
            long[] lstMaterialIds = MrpGlobalDataContext.MaterialDataPkIds.Distinct().ToArray();
            if (ListUtils.IsEmpty(lstMaterialIds))
            {
                return;
            }
            // The same table-parameter fragment and parameter object are reused by all three
            // queries below.
            string inWhere = StringUtils.GetSqlWithCardinality(lstMaterialIds.Length, "@MaterialIds", 1, true);
            // 1、计划员
            string sql = string.Format(" \r\n" +
                "SELECT TM.FMATERIALID, TM.FPLANERID \r\n" +
                "FROM T_BD_MATERIALPLAN TM \r\n" +
                "INNER JOIN {0} TT ON TT.FID=TM.FMATERIALID AND TM.FPLANERID>0 \r\n" +
                "INNER JOIN T_BD_OPERATORENTRY TOE ON TOE.FENTRYID=TM.FPLANERID AND TOE.FISUSE='1' \r\n" +
                "INNER JOIN T_BD_STAFF TST ON TST.FSTAFFID=TOE.FSTAFFID AND TST.FDOCUMENTSTATUS='C' AND TST.FFORBIDSTATUS='A' \r\n" +
                "AND TM.{1} \r\n", inWhere, this.MtrlUseOrgFilter);
            SqlParam sqlParams = new SqlParam("@MaterialIds", KDDbType.udt_inttable, lstMaterialIds);
            // Only planners whose operator entry is in use, and whose staff record has
            // FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A', are cached, keyed by material id; a later
            // row overwrites an earlier one.
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(this.Context, sql, new List<SqlParam>() { sqlParams }))
            {
                while (reader.Read())
                {
                    long materialId = Convert.ToInt64(reader["FMATERIALID"]);
                    long plannerId = Convert.ToInt64(reader["FPLANERID"]);
                    this.MrpGlobalDataContext.MtrlPlannerIds[materialId] = plannerId;
                }
            }
            // 2、采购员
            sql = string.Format(" \r\n" +
                "SELECT TM.FMATERIALID, TM.FPURCHASERID \r\n" +
                "FROM T_BD_MATERIALPURCHASE TM \r\n" +
                "INNER JOIN {0} TT ON TT.FID=TM.FMATERIALID AND TM.FPURCHASERID>0 \r\n" +
                "INNER JOIN T_BD_OPERATORENTRY TOE ON TOE.FENTRYID=TM.FPURCHASERID AND TOE.FISUSE='1' \r\n" +
                "INNER JOIN T_BD_STAFF TST ON TST.FSTAFFID=TOE.FSTAFFID AND TST.FDOCUMENTSTATUS='C' AND TST.FFORBIDSTATUS='A' \r\n" +
                "AND TM.{1} \r\n", inWhere, this.MtrlUseOrgFilter);
            // Purchasers are cached with the same operator and staff conditions as planners.
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(this.Context, sql, new List<SqlParam>() { sqlParams }))
            {
                while (reader.Read())
                {
                    long materialId = Convert.ToInt64(reader["FMATERIALID"]);
                    long purchaserId = Convert.ToInt64(reader["FPURCHASERID"]);
                    this.MrpGlobalDataContext.MtrlPurchaserIds[materialId] = purchaserId;
                }
            }
            // 3、生产BOM
            sql = string.Format(" \r\n" +
              "SELECT TBOM.FID, TBOM.FMASTERID, TBOM.FUSEORGID\r\n" +
              "FROM T_BD_MATERIAL TM \r\n" +
              "INNER JOIN {0} TT ON TT.FID=TM.FMATERIALID AND TM.{1} \r\n" +
              "INNER JOIN T_BD_MATERIAL TMS ON TMS.FMASTERID=TM.FMASTERID AND TMS.{1} \r\n" +
              "INNER JOIN T_ENG_BOM TBOM ON TBOM.FMATERIALID=TMS.FMATERIALID \r\n" +
              "AND TBOM.FDOCUMENTSTATUS='C' AND TBOM.FFORBIDSTATUS='A' \r\n", inWhere, this.MtrlUseOrgFilter);
            // For each scope material, every material sharing its master within the use-org filter
            // is found, and then the BOMs of those materials with status 'C'/'A' are collected as
            // ids.
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(this.Context, sql, new List<SqlParam>() { sqlParams }))
            {
                List<long> lstBomIds = new List<long>();
                while (reader.Read())
                {
                    long bomId = Convert.ToInt64(reader["FID"]);
                    lstBomIds.Add(bomId);
                }
                List<string> propList = new List<string>();
                propList.Add("FDocumentStatus");
                propList.Add("FForbidStatus");
                propList.Add("FBOMUSE");
                propList.Add("FUseOrgId");
                // The BOM objects are loaded with only the listed properties, taken from the BOM
                // metadata's business info.
                BusinessInfo bomViewBillBusinessInfo = this.MrpMetadataContext.BomMetadata
                    .BusinessInfo.GetSubBusinessInfo(propList);
                if (!ListUtils.IsEmpty(lstBomIds))
                { 
                    List<DynamicObject> bomCaches = MFGDataManagerUtil
                       .LoadData(Context, lstBomIds, bomViewBillBusinessInfo.GetDynamicObjectType()).OfType<DynamicObject>().ToList();
                    if (!ListUtils.IsEmpty(bomCaches))
                    {
                        foreach (DynamicObject bom in bomCaches)
                        {
                            string documentStatus = bom["DocumentStatus"].ToString();
                            string forbidStatus = bom["ForbidStatus"].ToString();
                            // The status is checked again on each loaded object before caching.
                            if (documentStatus.Equals("C") && forbidStatus.Equals("A"))
                            {
                                long bomId = Convert.ToInt64(bom["Id"]);
                                string key = string.Format("{0}|{1}", bom["msterID"], bom["UseOrgId_Id"]);
                                // BOMs are indexed both by "master|use org" and by id. When
                                // several BOMs share a key, the last one loaded is kept in
                                // BomUseKeyIdMaps.
                                this.MrpGlobalDataContext.BomUseKeyIdMaps[key] = bom;
                                this.MrpGlobalDataContext.BomCacheByIdMaps[bomId] = bom;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 按物料缓存需求拆分设置
        /// </summary>
        /// <param name="lstMaterialId">物料内码集合</param>
        private void SetDemandSplitDetCache(IEnumerable<long> lstMaterialId)
        {
            if (ListUtils.IsEmpty(lstMaterialId))
            {
                return;
            }

            DynamicObject[] splitItems = MrpDSDataUtil.GetDemandSplitSetByMtrId(Context, lstMaterialId, this.MrpMetadataContext.DemandSplitSetMetadata);
            if (!ListUtils.IsEmpty(splitItems))
            {
                // Settings are keyed by MaterialId_Id; ToDictionary throws if two settings carry
                // the same material. When none are found, the existing dictionary is left as it
                // was.
                MrpGlobalDataContext.DemandSplitSetDic = splitItems.ToDictionary(p => p.GetDynamicValue<long>("MaterialId_Id", 0));
            }
        }

        /// <summary>
        /// 按物料分类存储MO替代关系
        /// </summary>
        /// <param name="lstMaterialId">物料内码集合</param>
        private void SetSustitueDataDic(IEnumerable<long> lstMaterialId)
        {
            // The flag is reset first, so every early return leaves substitution handling off.
            this.MrpGlobalDataContext.IsNeedCsdOrderSub = false;
            if (ListUtils.IsEmpty(lstMaterialId))
            {
                return;
            }
            // Order substitution is only collected when the first calculation option enables
            // CsdSubsMtrl.
            if(!this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdSubsMtrl)
            {
                return;
            }
            DynamicObject[] MOSubRelationList = MrpDSDataUtil.GetOrderSustitueByMtrId(Context, lstMaterialId, this.MrpMetadataContext.SubRelationMetadata);
            if (!ListUtils.IsEmpty(MOSubRelationList))
            {
                Dictionary<long, List<DynamicObject>> dicOrderSustitueData = new Dictionary<long, List<DynamicObject>>();
                //  根据分录中的替代物料分组存储
                List<DynamicObject> lstMOSubRelation = null;
                DynamicObjectCollection MOSubRelationMainItem = null;
                long materialId;
                foreach (DynamicObject MOSubRelation in MOSubRelationList)
                {
                    // Each relation is indexed under every material listed in its main entries.
                    // For example, a relation listing materials 501 and 502 appears in both lists,
                    // and a material listed twice in one relation gets that relation twice.
                    MOSubRelationMainItem = MOSubRelation["EntityMainItems"] as DynamicObjectCollection;
                    foreach (DynamicObject substituteMtrlItem in MOSubRelationMainItem)
                    {
                        materialId = substituteMtrlItem.GetDynamicValue<long>("MaterialID_Id", 0);
                        lstMOSubRelation = new List<DynamicObject>();
                        if (dicOrderSustitueData.TryGetValue(materialId, out lstMOSubRelation))
                        {
                            lstMOSubRelation.Add(MOSubRelation);
                        }
                        else
                        {
                            lstMOSubRelation = new List<DynamicObject>();
                            lstMOSubRelation.Add(MOSubRelation);
                            dicOrderSustitueData[materialId] = lstMOSubRelation;
                        }
                    }
                }
                // The dictionary is published and the flag is set only when at least one relation
                // was found.
                MrpGlobalDataContext.DicOrderSustitueData = dicOrderSustitueData;
                MrpGlobalDataContext.IsNeedCsdOrderSub = true;
            }
        }

        private string GetMaterialDataSql()
        {
            // This is the shared SELECT used by ReFilterMatirialByPlanArea, which appends a WHERE
            // clause using alias T0, and by LoadMaterialIntoMemory. The inner join on FENTRYID
            // omits parent rows without a child row. The AS aliases, such as MaterialId, MasterId
            // and UseOrgId, are the names read back from the returned objects.
            string sql = string.Format("SELECT T0.FUseOrgId as UseOrgId,\r\n" +
                                      "                                      T0.FMaterialId as MaterialId,\r\n" +
                                      "                                      T1.FCsdYieldRate as CsdYieldRate,\r\n" +
                                      "                                      T0.FStartDate as StartDate,\r\n" +
                                      "                                      T0.FWorkCalId as WorkCalId,\r\n" +
                                      "                                      T1.FAllowStockAheadDay as AllowStockAheadDay,\r\n" +
                                      "                                      T1.FAllowStockDelayDay as AllowStockDelayDay,\r\n" +
                                      "                                      T0.FErpClsId as ErpClsId,\r\n" +
                                      "                                      T1.FCsdScrap as CsdScrap,\r\n" +
                                      "                                      T0.FSUPPLYMANAGERID as SupplyManagerId,\r\n" +
                                      "                                      T0.FMasterId as MasterId,\r\n" +
                                      "                                      T0.forderpolicy as OrderPolicy,  \r\n" +
                                      "                                      T0.FWORKSHOPID as WorkShopId,\r\n" +
                                      "                                      T0.FRESERVETYPE AS ReserveType,\r\n" +
                                      "                                      T0.FPLANNINGSTRATEGY AS PlanningStrategy,\r\n" +
                                      "                                      T1.FPLANMODE  AS PlanMode,\r\n" +
                                      "                                      T0.FCHECKLEADTIME AS CheckLeadTime,\r\n" +
                                      "                                      T0.FCHECKLEADTIMETYPE AS CheckLeadTimeType\r\n" +
                                      "                                      FROM {0} T0 INNER JOIN {1} T1 ON\r\n" +
                                      "                                      T0.FENTRYID = T1.FENTRYID ", 
                                      MrpGlobalDataContext.T_MRP_MATERIALDATA, 
                                      MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
            return sql;
        }

        /// <summary>
        /// 将子阶物料的所属的bom，单据体内码，bom信息写入
        /// </summary>
        private void CollectParentBomIds()
        {
            // The context is resolved from the service provider; collection runs only when
            // VirtualMtrlNoDemand is set.
            MrpGlobalDataContext mrpGlobalDataContext = ExtendServiceProvider.GetService<MrpGlobalDataContext>();
            if (!mrpGlobalDataContext.VirtualMtrlNoDemand)
            {
                return;
            }
            // Every BOM child row whose material is in scope maps its entry id to its BOM id;
            // reads are set by key.
            string sql = string.Format(" SELECT T1.FID, T1.FENTRYID FROM T_ENG_BOMCHILD T1 INNER JOIN {0} TT ON TT.FMATERIALID=T1.FMATERIALID ",
                this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, sql))
            {
                while (reader.Read())
                {
                    long entryId = Convert.ToInt64(reader["FENTRYID"]);
                    long bomId = Convert.ToInt64(reader["FID"]);
                    mrpGlobalDataContext.BomEntryIdBomIds[entryId] = bomId;
                }
            }
        }

        /// <summary>
        /// 开启了精确选单的情况下
        /// 计算又按照配套生成的需求，子项下阶需要确保能够产生需求
        /// </summary>
        private void CollectPPBomMaterial()
        {
            // PPBOM materials are collected only when precise bill selection is on.
            if (!MrpGlobalDataContext.IsPreciseSelBill)
            {
                return;
            }
            // A fresh list is assigned, so materials from an earlier call are discarded.
            MrpGlobalDataContext.LstPPBomSelMaterialId = new List<long>();
            List<string> parentFormId = new List<string>() { "PRD_MO", "SUB_SUBREQORDER", "PLN_PLANORDER" };
            // 如果需求中包含生产订单、工单委外、计划订单，则特殊处理
            if (MrpGlobalDataContext.ComputeDataObjects.Any(p => parentFormId.Contains(p.GetDynamicValue<string>("RelationFormId_Id", null))))
            {
                // 读取计算范围中的生产、工单委外、计划订单物料id
                List<long> lstPPBomSelMaterialId = new List<long>();
                // Compute data is grouped by related form. Planned orders are matched by their
                // header id (RelationInterId); production and subcontract orders are matched by
                // their entry id (RelationEntryId).
                var relateDatas = MrpGlobalDataContext.ComputeDataObjects.GroupBy(p => p.GetDynamicValue<string>("RelationFormId_Id", null));
                foreach (var item in relateDatas)
                {
                    if (StringUtils.EqualsIgnoreCase(item.Key, "PLN_PLANORDER"))
                    {
                        long[] interIds = item.Select(d => d.GetDynamicValue<long>("RelationInterId", 0)).Distinct().ToArray();
                        string inWhere = StringUtils.GetSqlWithCardinality(interIds.Length, "@FID", 1, true);
                        string sql = string.Format(" select a.fmaterialid from t_pln_plbomEntry a inner join {0} b on a.fid=b.FID ", inWhere); ;
                        List<SqlParam> sqlParams = new List<SqlParam>();
                        sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, interIds));
                        using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, sql, sqlParams))
                        {
                            while (reader.Read())
                            {
                                lstPPBomSelMaterialId.Add(Convert.ToInt64(reader[0]));
                            }
                        }
                    }
                    if (StringUtils.EqualsIgnoreCase(item.Key, "PRD_MO"))
                    {
                        long[] interIds = item.Select(d => d.GetDynamicValue<long>("RelationEntryId", 0)).Distinct().ToArray();
                        string inWhere = StringUtils.GetSqlWithCardinality(interIds.Length, "@FID", 1, true);
                        string sql = string.Format("select a.fmaterialid from t_prd_ppbomentry a inner join {0} b on a.fmoentryid=b.FID ", inWhere); ;
                        List<SqlParam> sqlParams = new List<SqlParam>();
                        sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, interIds));
                        using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, sql, sqlParams))
                        {
                            while (reader.Read())
                            {
                                lstPPBomSelMaterialId.Add(Convert.ToInt64(reader[0]));
                            }
                        }
                    }
                    if (StringUtils.EqualsIgnoreCase(item.Key, "SUB_SUBREQORDER"))
                    {
                        long[] interIds = item.Select(d => d.GetDynamicValue<long>("RelationEntryId", 0)).Distinct().ToArray();
                        string inWhere = StringUtils.GetSqlWithCardinality(interIds.Length, "@FID", 1, true);
                        string sql = string.Format("select a.fmaterialid from t_sub_ppbomentry a inner join {0} b on a.fsubreqentryid=b.FID ", inWhere); ;
                        List<SqlParam> sqlParams = new List<SqlParam>();
                        sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, interIds));
                        using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, sql, sqlParams))
                        {
                            while (reader.Read())
                            {
                                lstPPBomSelMaterialId.Add(Convert.ToInt64(reader[0]));
                            }
                        }
                    }
                }
                if(ListUtils.IsEmpty(lstPPBomSelMaterialId))
                {
                    return;
                }
                // Distinct material ids from all three sources are stored first.
                this.MrpGlobalDataContext.LstPPBomSelMaterialId.AddRange(lstPPBomSelMaterialId.Distinct().ToList());
                // 找出多个供应组织的数据集合
                var lstOrgId = this.MrpGlobalDataContext.AllOrgInfo.Distinct().ToList();
                // With one org or none there are no sibling materials to add.
                if (lstOrgId.Count <= 1)
                {
                    return;
                }
                // Each collected material is expanded to the same master in every calculation org.
                // For example, material 501 with master 1001 and orgs 1 and 2 looks up "1001_1"
                // and "1001_2" and adds any ids found that are not yet listed. Materials missing
                // from DSMaterialItems are skipped.
                foreach (long currentMatterialId in lstPPBomSelMaterialId)
                {
                    DynamicObject dobj = null;
                    if (this.MrpGlobalDataContext.DSMaterialItems.TryGetValue(currentMatterialId, out dobj))
                    {
                        long masterId = dobj.GetDynamicValue<long>("MasterId", 0);
                        foreach(long item in lstOrgId)
                        {
                           string currentKey=string.Format("{0}_{1}",masterId, item);
                            // 如果没有找到，可能物料不符合条件被过滤等情况
                            long materailBomId = 0;
                            if (this.MrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(currentKey, out materailBomId))
                            {
                                if (!this.MrpGlobalDataContext.LstPPBomSelMaterialId.Contains(materailBomId))
                                {
                                    this.MrpGlobalDataContext.LstPPBomSelMaterialId.Add(materailBomId);
                                }
                            }
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// 如果计算作用域有启用“按物料的明细计划方案”，则需要把“自由选用物料替代关系优先”的范围（MaterialId(master), FAUXPROPERTYID）放入到全局变量
        /// </summary>		
        protected virtual void CollectMtrlAuxPropMaps()
        {
            // Nothing is collected when no match option is set.
            if (ObjectUtils.IsNullOrEmpty(MrpGlobalDataContext.DSMatchOption))
            {
                return;
            }
            Dictionary<long, List<long>> materialIdPlanAuxIdMaps = new Dictionary<long, List<long>>();

            // 获取物料档案的按物料的明细计划方案
            string sql = string.Format(" SELECT T1.FMATERIALID, T1.FAUXPROPERTYID FROM T_BD_MATERIALAUXPTY T1 INNER JOIN {0} TT ON TT.FMATERIALID=T1.FMATERIALID AND T1.FISAFFECTPLAN='1' ",
                this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
            // Only auxiliary properties flagged '1' for scope materials are read, keyed by
            // material id. This differs from MaterialPlanAuxIdCache, which is keyed by master id.
            using (IDataReader dataReader = AppServiceContext.DBService.ExecuteReader(this.Context, sql))
            {
                while (dataReader.Read())
                {
                    long materialId = Convert.ToInt64(dataReader["FMATERIALID"]);
                    long auxId = Convert.ToInt64(dataReader["FAUXPROPERTYID"]);
                    if (materialIdPlanAuxIdMaps.ContainsKey(materialId))
                    {
                        materialIdPlanAuxIdMaps[materialId].Add(auxId);
                    }
                    else
                    {
                        materialIdPlanAuxIdMaps.Add(materialId, new List<long>() { auxId });
                    }

                }
            }
            // When no flagged property exists, the match option keeps whatever value the variable
            // already had.
            if (ListUtils.IsEmpty(materialIdPlanAuxIdMaps))
            {
                return;
            }
            // The map is stored on the match option under the variable name
            // "MaterialIdPlanAuxIdMaps".
            this.MrpGlobalDataContext.DSMatchOption.Option.SetVariableValue("MaterialIdPlanAuxIdMaps", materialIdPlanAuxIdMaps);
        }
        #endregion
    }
}
