/*
 * Logic unit for the MRP stage that gathers demand data, wrapping the base execution with steps of
 * its own. Before base execution it flushes the log service and zeroes order quantities on ATO
 * forecast entries. After base execution it backfills source fields on demand rows that come from
 * MPS production orders, then expands ATO close demand. It then flushes the log again, may abort
 * the run when a demand bill's BOM is invalid, and finally calls SetTableOptimization. The ATO
 * steps run only when the global context reports both ATO materials and multi-org write-off.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.ATOWriteOffStrategy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    /// <summary>
    /// 获取需求数据
    /// </summary>
    [MrpProgressItem("P0002", "30")]
    [StartLog("L0001")]
    [EndLog("L0002")]
    public class GetDemandDataLogicUnit : AbstractMrpLogicUnit
    {
        #region 属性
        /// <summary>
        /// 描述
        /// </summary>
        public override string Description
        {
            get
            {
                // The text is loaded by resource key for the PLN subsystem, so the shown Chinese
                // string is the fallback text.
                return ResManager.LoadKDString("主要完成对MRP计算过程涉及到的需求数据的获取", "015095000003000", SubSystemType.PLN);
            }
        }
        #endregion

        public override bool InDependentPolicy { get => true; }

        /// <summary>
        /// 获取优化的表名集合
        /// </summary>
        /// <returns></returns>
        protected override HashSet<string> GetOptimizationTableNames()
        {
            // A new set is built on each call, holding the demand table and its _F and _W
            // companion tables named on the global context.
            HashSet<string> removeTableNames = new HashSet<string> {
                this.MrpGlobalDataContext.T_MRP_DEMANDDATA,
                this.MrpGlobalDataContext.T_MRP_DEMANDDATA_F,
                this.MrpGlobalDataContext.T_MRP_DEMANDDATA_W
            };

            return removeTableNames;
        }

        protected override void OnExecuteLogicUnit()
        {
            // Flushes pending log entries before the forecast quantities are rewritten.
            this.ExtendServiceProvider.GetService<IMrpLogService>().Flush();
            // This runs before base.OnExecuteLogicUnit, so the zeroed ATO forecast quantities are
            // already in the database when base execution runs.
            this.UpdateAtoFoOrderQty();

            base.OnExecuteLogicUnit();
        }

        /// <summary>
        /// 后处理
        /// </summary>
        protected override void AfterExecuteLogicUnit()
        {
            base.AfterExecuteLogicUnit();
            // The post steps run in sequence after base.AfterExecuteLogicUnit: source backfill,
            // then ATO expansion, then log flush, then the BOM abort check.
            this.UpdateDemandDataInfo();
            this.ExpandCloseDemandForAto();

            this.ExtendServiceProvider.GetService<IMrpLogService>().Flush();
            // Because the flush comes first, log entries written so far are persisted before this
            // check can throw and end the run.
            this.CalAbortWhenDSBomInvalid();
            this.SetTableOptimization();
        }

        /// <summary>
        /// 更新需求数据信息
        /// </summary>
        private void UpdateDemandDataInfo()
        {
            List<string> sqls = new List<string>();
            sqls.Add(GetMoIndDemandSql());
            if (sqls.Count > 0)
            {
                AppServiceContext.DBService.ExecuteBatch(this.Context, sqls);
            }
        }

        /// <summary>
        /// 更新需求数据中，生产订单的来源信息
        /// </summary>
        /// <returns></returns>
        private string GetMoIndDemandSql()
        {
            // Builds an UPDATE on the demand table (alias u1), linked to production order entries
            // (v1) joined to their order headers (v2) on fid.
            SqlUpdateStatement indMoStatement = new SqlUpdateStatement(this.Context);
            indMoStatement.MasterTable.Name = this.MrpGlobalDataContext.T_MRP_DEMANDDATA;
            indMoStatement.MasterTable.AliasName = "u1";
            //关联条件
            indMoStatement.LinkTables.Add(new SqlTableItem() { Name = "t_prd_moentry_a", AliasName = "v1", IsMasterTable = true });
            indMoStatement.LinkTables.Add(new SqlTableItem() { Name = "t_prd_mo", AliasName = "v2", JoinTypeString = "inner join", JoinOnString = "on v1.fid=v2.fid" });

            // Each matched row gets the form id literal 'PRD_MO' plus the order's header id, entry
            // id and bill number as its source.
            indMoStatement.Fields = new SqlFieldItemCollection()
            {
                new SqlFieldItem(){ Name="fsrcformid",Value=string.Format("'{0}'","PRD_MO"),AllowNull=true},
                new SqlFieldItem(){ Name="fsrcinterid",Value="v1.fid",AllowNull=true},
                new SqlFieldItem(){ Name="fsrcentryid",Value="v1.fentryid",AllowNull=true},
                new SqlFieldItem(){ Name="fsrcbillno",Value="v2.fbillno",AllowNull=true}
            };

            // Matches only demand rows whose parent is a PRD_MO entry whose request type is MPS;
            // ToString("D") writes the enum as its numeric value.
            indMoStatement.WhereCondition = string.Format(" where u1.fparentinterid=v1.fid and u1.fparententryid=v1.fentryid and u1.fparentformid='{0}' ", "PRD_MO");
            indMoStatement.WhereCondition += string.Format(" and v1.freqtype='{0}' ", IxbeNo.Core.MFG.EnumConst.Enums.Enu_RequestType.MPS.ToString("D"));

            // The rendered SQL text is returned to UpdateDemandDataInfo, which runs it through
            // ExecuteBatch.
            return indMoStatement.ToKSqlString();
        }

        /// <summary>
        /// 更新ATO配置件的虚拟需求单据（ATO生成的虚拟订单）的订单数量
        /// </summary>
        public virtual void UpdateAtoFoOrderQty()
        {
            //启用多组织核销
            if (!this.MrpGlobalDataContext.IsHasAtoMaterial || !this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff)
            {
                return;
            }

            StringBuilder sbSql = new StringBuilder();
            // Selects forecast entries with a positive base order quantity whose material is
            // flagged ATO in this run's material tables, whose compute id matches the current
            // schema's MRP option, and whose form and bill type are selected in that schema's
            // demand source options.
            sbSql.AppendLine(" SELECT t1.FENTRYID FROM T_PLN_FORECAST t0  INNER JOIN  T_PLN_FORECASTENTRY t1 on t0.fid=t1.fid AND t1.FBASEORDERQTY >0");
            //ATO预测单
            sbSql.AppendFormat(" inner join {0} mtrl on  mtrl.fmaterialid={1}.FMATERIALID \r\n", this.MrpGlobalDataContext.T_MRP_MATERIALDATA, "t1");
            sbSql.AppendFormat(" inner join {0} mtrlc on  mtrl.FENTRYID=mtrlc.FENTRYID and mtrlc.FISATO='1' \r\n", this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);

            sbSql.AppendFormat(" inner join t_pln_mrpoption ho on ho.fcomputeid=mtrl.fcomputeid and ho.FID={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);
            //单据需求
            sbSql.AppendFormat(" inner join T_PLN_MRPDSOPTIONENTRY mdo on mdo.fisselect='1' ");
            sbSql.AppendFormat(" and mdo.fformid={0}.fformid ", "t0");
            sbSql.AppendFormat(" and mdo.fbilltypeid={0}.FBILLTYPEID ", "t0");
            sbSql.AppendFormat(" and mdo.fid=ho.fid and mdo.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);

            List<long> entryIds = new List<long>();
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sbSql.ToString()))
            {
                while (reader.Read())
                {
                    // The join can return the same entry more than once, so ids are collected here
                    // first and deduplicated below.
                    entryIds.Add(Convert.ToInt64(reader[0]));
                }
            }

            //预测单ID为空，说明没有涉及的预测单
            if (ListUtils.IsEmpty(entryIds))
            {
                // With no matching forecast entries, nothing is updated.
                return;
            }
            // Duplicates are dropped before binding; for example, ids [5, 5, 7] become [5, 7].
            long[] recIds = entryIds.Distinct().ToArray();

            //性能优化
            string sqlWhere = StringUtils.GetSqlWithCardinality(recIds.Length, "@FID");

            // Clears the builder so it can be reused for the UPDATE statement.
            sbSql.Length = 0;
            // Sets both the base-unit and order-unit quantities to zero for every selected entry.
            sbSql.AppendLine(" Update T_PLN_FORECASTENTRY SET FBASEORDERQTY=0,FORDERQTY=0 ");
            sbSql.AppendFormat("  WHERE EXISTS ( {0}  WHERE T_PLN_FORECASTENTRY.FENTRYID=FID)", sqlWhere);

            // The ids are bound as a udt_inttable parameter instead of being concatenated into the
            // SQL text.
            AppServiceContext.DBService.Execute(Context, sbSql.ToString(), new List<Kingdee.BOS.SqlParam>() {
                    new Kingdee.BOS.SqlParam("@FID",KDDbType.udt_inttable,recIds)
                });
        }

        /// <summary>
        /// 扩展库存冲抵的ATO预测
        /// </summary>
        public virtual void ExpandCloseDemandForAto()
        {
            //未启用多组织核销 跳过
            if (!this.MrpGlobalDataContext.IsHasAtoMaterial || !this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff)
            {
                return;
            }
            //未选择全部计划物料 跳过
            if (!this.MrpGlobalDataContext.IsAllPlanObjects)
            {
                return;
            }

            // The expansion is handed to CloseVirtualDemandForAtoPolicy, which shares this unit's
            // service provider.
            var impl = new CloseVirtualDemandForAtoPolicy(this.ExtendServiceProvider);
            impl.ExpandCloseDemand();
        }

        /// <summary>
        /// 检查 BOM无效时是否终止MRP运算以及需求单据的BOM是否无效
        /// </summary>
        private void CalAbortWhenDSBomInvalid()
        {
            // Reads the MFG_PLNParam profile at org 0, defaulting to false when the parameter is
            // not set.
            var CalAbortWhenDSBomInvalid = AppServiceContext.CommonService.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "CalAbortWhenDSBomInvalid", false);

            // The run aborts only when the parameter is on and the context has flagged an invalid
            // demand-source BOM; the exception carries a fixed error code.
            if (CalAbortWhenDSBomInvalid && this.MrpGlobalDataContext.ExistsDSBomInvalid)
            {
                var errMsg = ResManager.LoadKDString("存在需求单据录入BOM版本未审核或已禁用，MRP运算已终止！", "0151515153522000029624", SubSystemType.PLN);
                throw new KDBusinessException("MRP-CalAbortWhenDSBomInvalid", errMsg);
            }
        }
    }
}
