/*
 * Selects which materials take part in the MRP run. OnPrepareQueryObject limits the material query
 * to the plan areas' organisations and adds the plan strategy filter. Unless all plan objects are
 * calculated, it inner-joins the materials referenced by this computation's rows in
 * T_MRP_COMPUTEDATA, optionally adding materials with negative stock. OnPrepareQueryParameter
 * makes joins inner by default, so materials lacking a joined record drop out. After loading,
 * BeforeProcessDataEntities rewrites the plan safe stock quantity into the base unit, and
 * OnInitializeDataPolicy caches flags from the global context beforehand.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope
{
    /// <summary>
    /// 取自制相关物料策略类
    /// </summary>
    [MrpProgressItem("P0029", "30")]
    [StartLog("L0019")]
    [EndLog("L0020")]
    public class GetIndMaterialDataPolicy : AbstractMaterialDataPolicy
    {
        /// <summary>
        /// Holds the decimal text of Enu_PlanStrategy.KdNone, filled in OnInitializeDataPolicy and
        /// empty until then.
        /// </summary>
        private string planStrategyNone = string.Empty;

        private bool isMpsAndMrp;

        /// <summary>
        /// Assigned only when IsMrpPlan is true; otherwise it keeps the default false.
        /// </summary>
        private bool isOnlyMpsPl;
        #region 覆写方法        
        protected override void OnInitializeDataPolicy()
        {
            base.OnInitializeDataPolicy();

            // 获取订货策略 None
            this.planStrategyNone = Enums.Enu_PlanStrategy.KdNone.ToString("D");

            //是否同时勾选MPS计划和MRP计划
            this.isMpsAndMrp = this.MrpGlobalDataContext.IsMrpPlan && this.MrpGlobalDataContext.IsMpsPlan;

            //判断是否只选了MPS计划
            if (this.MrpGlobalDataContext.IsMrpPlan)
            {
                // True when at least one selected demand source option has form type MPS_MPSSplit;
                // OnPrepareQueryObject repeats the same test.
                this.isOnlyMpsPl = this.MrpGlobalDataContext.SchemaDataView.DSOptionList.Where(c => c.FormType == ((int)Enums.Enu_MrpCalcDemSource.MPS_MPSSplit).ToString() && c.IsSelect).Count() > 0;
            }

        }

        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            base.BeforeProcessDataEntities(processObjects);

            #region 将安全库存计划量转为主计量单位的数量，这个工作原本应该在查询参数的时候做，但是没有SQL视图隐射，只能后续进行
            // Only rows with a positive plan safe stock and a stock unit different from the base
            // unit need converting; zero quantities and same-unit rows keep their value.
            var materialList = processObjects.Where(c => c.GetDynamicObjectItemValue("PlanSafeStockQty", 0.0m) > 0.0m && c.GetDynamicObjectItemValue<long>("BaseUnitId_Id") != c.GetDynamicObjectItemValue<long>("StoreUnitID_Id"));
            foreach (DynamicObject obj in materialList)
            {
                // The BD_UNIT metadata supplies the dynamic object type used to load the two unit
                // records by id for each matching row.
                var unitMetaData = AppServiceContext.MetadataService.Load(this.Context, "BD_UNIT", true) as FormMetadata;

                long matId = obj.GetDynamicObjectItemValue<long>("MaterialId");
                long baseUnitId = obj.GetDynamicObjectItemValue<long>("BaseUnitId_Id");
                long storeUnitId = obj.GetDynamicObjectItemValue<long>("StoreUnitID_Id");
                DynamicObject baseUnit = AppServiceContext.ViewService.LoadSingle(this.Context, baseUnitId, unitMetaData.BusinessInfo.GetDynamicObjectType());
                DynamicObject storeUnit = AppServiceContext.ViewService.LoadSingle(this.Context, storeUnitId, unitMetaData.BusinessInfo.GetDynamicObjectType());
                decimal qty = obj.GetDynamicObjectItemValue<decimal>("PlanSafeStockQty");
                // Passing storeUnit before baseUnit converts the stock-unit quantity into the
                // material's base unit.
                decimal planSafeStockQty = MFGQtyConvertUtil.getToBasePrecisionQty(this.Context, matId, storeUnit, baseUnit, qty);
                // The value is overwritten in place, so later processing sees only the base-unit
                // quantity.
                obj.SetDynamicObjectItemValue("PlanSafeStockQty", planSafeStockQty);
            }
            #endregion
        }
        protected override void OnPrepareQueryParameter(QueryBuilderParemeter para)
        {
            base.OnPrepareQueryParameter(para);
            // With inner joins as the default, a material with no matching row in any joined table
            // is left out rather than returned with nulls.
            para.DefaultJoinOption = QueryBuilderParemeter.JoinOption.InnerJoin;
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // 每个计划组织的需求组织 
            string demandOrgIds = string.Join(",", this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.DemandOrgId_Id).Union(this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.SupplyOrgId_Id)));
            // Union merges demand and supply organisation ids without duplicates, e.g. demand 1,2
            // and supply 2,3 give "1,2,3"; with no plan-area rows the list falls back to "0" so
            // the IN clause stays valid.
            if (string.IsNullOrWhiteSpace(demandOrgIds))
            {
                demandOrgIds = "0";
            }
            EntityTable mpsFormTable = queryInfo.GetEntityTable("FBillHead");
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.AppendFormat(" and {0}.FUseOrgId in ({1}) \r\n", mpsFormTable.TableNameAs, demandOrgIds);
            sbWhere.AppendFormat(this.GetMaterialPlanStrategyFilterString(queryInfo));

            // 查物料主数据以优化配置信息
            if (!this.MrpGlobalDataContext.IsAllPlanObjects)
            {
                // Joins the material table through FMasterId so that the compute-data subquery can
                // be matched on its FMaterialId.
                sbWhere.AppendFormat(" inner join {0} on {0}.FMasterId={1}.FMasterId ", "T_BD_MATERIAL", mpsFormTable.TableNameAs);
                StringBuilder sbSub = new StringBuilder();
                // 存在需求单据则取对应物料
                sbSub.AppendFormat(" select FRelationMaterialId,FRelationFormId from {0} ", this.MrpGlobalDataContext.T_MRP_COMPUTEDATA);
                // Compute-data rows are scoped to the current ComputeId, and each one yields a
                // related material with the form it came from.
                sbSub.AppendFormat(" where fcomputeid='{0}' \r\n", this.MrpGlobalDataContext.ComputeId);
                // 如果计算所有计划对象或启用允许倒冲组件为负数原物料（需要根据库存进行计算），需要将负库存倒冲组件维度的物料找出来参与计算
                var data = ExtendServiceProvider.GetService<DSGlobalDataContext>();
                // Inside this branch IsAllPlanObjects is already false, so the negative-stock
                // union depends on a DSGlobalDataContext service being present with
                // IsCsdNegativeStockMtrl set.
                if (this.MrpGlobalDataContext.IsAllPlanObjects || (data != null && data.IsCsdNegativeStockMtrl))
                {
                    sbSub.AppendLine(" union ");
                    // These rows carry the constant form id STK_Inventory, so the planned-order
                    // exclusion below never removes them; only inventory in this scheme's used
                    // stocks for this computation with a negative base quantity qualifies.
                    sbSub.AppendFormat(" select mtrl.fmaterialid,'STK_Inventory' from t_stk_inventory inv ");
                    sbSub.AppendFormat(" inner join t_bd_material mtrl on inv.fmaterialid=mtrl.fmasterid and inv.fstockorgid=mtrl.fuseorgid ");
                    sbSub.AppendFormat(" inner join t_pln_mrpstockoption stko on inv.fstockid=stko.fstockid and stko.fid={0} and stko.fisusedstock='1' ", this.MrpGlobalDataContext.SchemaDataView.Id);
                    sbSub.AppendFormat(" inner join t_pln_mrpoption head on head.fid=stko.fid and head.fcomputeid=N'{0}' ", this.MrpGlobalDataContext.ComputeId);
                    sbSub.AppendLine(" where inv.fbaseqty<0 \r\n");
                }

                // 与 msc设置为内联模式
                sbWhere.AppendFormat(" inner join ({0}) msc  on msc.FRelationMaterialId = {1}.FMaterialId ",
                    sbSub.ToString(), "T_BD_MATERIAL");
                // 此处按需求单据,物料过滤
                bool isAnySelectDSOption = this.MrpGlobalDataContext.SchemaDataView.DSOptionList.Where(c => c.FormType == ((int)Enums.Enu_MrpCalcDemSource.MPS_MPSSplit).ToString() && c.IsSelect).Count() > 0;
                // When no MPS_MPSSplit demand source is selected, compute-data rows from
                // PLN_PLANORDER are excluded, so a material referenced only by planned orders is
                // not selected.
                if (!isAnySelectDSOption)
                {
                    sbWhere.AppendFormat(" and msc.FRelationFormId<>'{1}' \r\n",
                        this.MrpGlobalDataContext.T_MRP_COMPUTEDATA,
                              "PLN_PLANORDER");
                }
            }

            // The fragment opens with " and", continuing whatever SQLFrom the base call left, so
            // base.OnPrepareQueryObject must run first.
            queryObj.SQLFrom += "\r\n" + sbWhere.ToString();
        }

        protected override bool IsNeedCalc(MaterialData materialRow)
        {
            // Adds no behaviour of its own and returns the base decision.
            return base.IsNeedCalc(materialRow);
        }

        /// <summary>
        /// Builds a UNION of material ids from open forecast entries, open sales order entries and
        /// negative inventory in the scheme's used stocks, and UNION drops duplicate ids. Forecasts
        /// and sales orders count only when their bill type is selected in the scheme's demand
        /// source options and that option belongs to the current ComputeId.
        /// </summary>
        private string GetDemandBillInfoSql()
        {
            // 根据MPS计划组织取需求单据
            var demandOrgIds = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.DemandOrgId_Id);
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.AppendLine(" select m1.fmaterialid from t_pln_forecastentry m1 ");
            sbSQL.AppendLine(" inner join t_pln_forecast m2 on m1.fid=m2.fid ");

            if (!ListUtils.IsEmpty(demandOrgIds))
            {
                // 需求组织与fores组织存在关联
                sbSQL.AppendFormat(" and m2.fforeorgid in ({0}) ", string.Join(",", demandOrgIds));
            }
            else
            {
                // With no plan-area rows the organisation test becomes = -1 instead of an empty IN
                // list.
                sbSQL.AppendLine(" and m2.fforeorgid =-1 ");
            }

            // 需求单据条件
            sbSQL.AppendFormat(" inner join t_pln_mrpdsoptionentry dso on dso.fisselect='1' ");
            sbSQL.AppendFormat(" and dso.fformid='{0}' ", "PLN_FORECAST");
            sbSQL.AppendFormat(" and dso.fbilltypeid=m2.fbilltypeid and dso.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);
            // 单据审核或通过审批
            sbSQL.AppendFormat(" and (dso.fcsdnoapprove='0' and m2.fdocumentstatus='{0}' " +
                " or dso.fcsdnoapprove='1' and m2.fdocumentstatus<>'{1}') \r\n", 'C', 'Z');
            sbSQL.AppendFormat(" inner join t_pln_mrpoption ho on dso.fid=ho.fid and ho.fcomputeid=N'{0}' \r\n", this.MrpGlobalDataContext.ComputeId);

            // 未关闭且未作废
            sbSQL.AppendFormat(" where m1.fclosestatus='{0}' and m2.fcancelstatus='{1}' ", Enums.Enu_ClosedStatus.A, Enums.Enu_ClientStatus.A);
            // An entry counts only while it still has unordered quantity: base 100, ordered 60 and
            // written off 30 qualifies (100 > 90), while written off 40 does not (100 > 100 is
            // false).
            sbSQL.AppendLine(" and m1.fbaseqty>m1.fbaseorderqty+m1.fbasewriteoffqty ");

            sbSQL.AppendLine(" union ");

            sbSQL.AppendLine(" select m1.fmaterialid from t_sal_orderentry m1 ");
            sbSQL.AppendLine(" inner join t_sal_orderentry_r m3 on m3.fentryid=m1.fentryid ");
            sbSQL.AppendLine(" inner join t_sal_order m2 on m1.fid=m2.fid ");
            if (!ListUtils.IsEmpty(demandOrgIds))
            {
                // 需求组织与fores组织存在关联
                sbSQL.AppendFormat(" and m2.fsaleorgid in ({0}) ", string.Join(",", demandOrgIds));
            }
            else
            {
                sbSQL.AppendLine(" and m2.fsaleorgid =-1 ");
            }
            // 需求单据条件
            sbSQL.AppendFormat(" inner join t_pln_mrpdsoptionentry dso on dso.fisselect='1' ");
            sbSQL.AppendFormat(" and dso.fformid='{0}' ", "SAL_SaleOrder");
            sbSQL.AppendFormat(" and dso.fbilltypeid=m2.fbilltypeid and dso.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);

            // 单据审核或通过审批
            sbSQL.AppendFormat(" and (dso.fcsdnoapprove='0' and m2.fdocumentstatus='{0}' " +
                " or dso.fcsdnoapprove='1' and m2.fdocumentstatus<>'{1}') \r\n", 'C', 'Z');
            sbSQL.AppendFormat(" inner join t_pln_mrpoption ho on dso.fid=ho.fid and ho.fcomputeid=N'{0}' \r\n", this.MrpGlobalDataContext.ComputeId);
            // 未作废且未关闭
            sbSQL.AppendFormat(" where m2.fcancelstatus='{0}' and m2.fclosestatus='{1}' and m3.fbaseremainoutqty>0 \r\n", Enums.Enu_ClientStatus.A, Enums.Enu_ClosedStatus.A);

            // 添加负库存物料参与计算
            sbSQL.AppendLine(" union ");
            sbSQL.AppendFormat(" select mtrl.fmaterialid from t_stk_inventory inv ");
            sbSQL.AppendFormat(" inner join t_bd_material mtrl on inv.fmaterialid=mtrl.fmasterid and inv.fstockorgid=mtrl.fuseorgid ");
            sbSQL.AppendFormat(" inner join t_pln_mrpstockoption stko on inv.fstockid=stko.fstockid and stko.fid={0} and stko.fisusedstock='1' ", this.MrpGlobalDataContext.SchemaDataView.Id);
            sbSQL.AppendFormat(" inner join t_pln_mrpoption head on head.fid=stko.fid and head.fcomputeid=N'{0}' ", this.MrpGlobalDataContext.ComputeId);
            // Same negative-stock selection as in OnPrepareQueryObject, tied to this scheme's used
            // stocks and the current computation.
            sbSQL.AppendLine(" where inv.fbaseqty<0 \r\n");

            return sbSQL.ToString();
        }
        #endregion
    }
}
