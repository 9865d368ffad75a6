/*
 * Base for policies that merge net demands into groups. IntializeContext must run first. It keeps
 * only rows not yet handled by a merge policy, pulls the context and services from the provider,
 * resolves the material, starts an empty result list and calls OnInitialize. Execute then runs
 * BeforeExecuteDataPolicy, OnExecuteDataPolicy and AfterExecuteDataPolicy in that order, and
 * subclasses fill MrpNetDemandContextGroupRows in OnExecuteDataPolicy. Afterwards, sales-order
 * links are cleared on plan orders that disagree inside a merged group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.Core.MFG;
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy
{
    /// <summary>
    /// 用于需求合并的扩展计算策略基类
    /// </summary>
    public abstract class AbstractMergeDemandPolicy
    {
        protected Context Context { get; private set; }
        protected MrpGlobalDataContext MrpGlobalDataContext { get; private set; }
        protected MrpMetadataContext MrpMetadataContext { get; private set; }
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }
        protected MrpComputePlugInProxy PlugInProxy { get; private set; }
        // 需要参与计算的需求集合
        protected IEnumerable<MrpNetDemandContext> DemandDataEntities { get; set; }
        protected MaterialData MaterialRowView { get; set; }
        // 计算结果集合
        protected IEnumerable<MrpNetDemandContextGroup> MrpNetDemandContextGroupRows { get; set; }

        /// <summary>
        /// 计算数据
        /// </summary>
        public virtual IEnumerable<MrpNetDemandContextGroup> Execute()
        {
            // When the pre-check returns true, both the calculation and the post-processing are
            // skipped. The list is returned as it stands, which is the empty one from
            // IntializeContext unless a subclass replaced it.
            if (BeforeExecuteDataPolicy()) return MrpNetDemandContextGroupRows;
            OnExecuteDataPolicy();
            AfterExecuteDataPolicy();
            return MrpNetDemandContextGroupRows;
        }

        /// <summary>
        /// 算法逻辑
        /// </summary>
        protected virtual void OnExecuteDataPolicy()
        {
        }

        public void IntializeContext(IEnumerable<MrpNetDemandContext> demandRows, IExtendServiceProvider serviceProvider)
        {
            //初始化上下文：只取未被合并策略处理过的需求参与计算
            var groupData = demandRows.GroupBy(o => o.IsProcessedByMergePolicy).ToDictionary(o => o.Key);
            // Rows are split by IsProcessedByMergePolicy, and only the false group is kept.
            // Example: five rows with two already processed leave three. If all five are processed
            // there is no false key, so an empty list is used.
            if (groupData.TryGetValue(false, out var eligibleData))
                DemandDataEntities = eligibleData;
            else
                DemandDataEntities = new List<MrpNetDemandContext>();

            ExtendServiceProvider = serviceProvider;
            Context = ExtendServiceProvider.GetService<Context>();
            PlugInProxy = ExtendServiceProvider.GetService<MrpComputePlugInProxy>();
            MrpMetadataContext = ExtendServiceProvider.GetService<MrpMetadataContext>();
            MrpGlobalDataContext = ExtendServiceProvider.GetService<MrpGlobalDataContext>();

            // 物料
            var supplyGoods = (MrpPlanOrderBillView)demandRows.First().MrpPlanOrder;
            // demandRows must be non-empty, because First throws otherwise. The material is looked
            // up by the supply material of the first unfiltered row's plan order. If the global
            // data has no such object, the first row's owner context material is used instead.
            var tmpMaterial = this.MrpGlobalDataContext.MaterialDataObject(supplyGoods.SupplyMaterialId_Id);
            MaterialRowView = (MaterialData)tmpMaterial;
            if (tmpMaterial == null)
            {
                // 如果对象都不存在了，那么就用当前对象
                MaterialRowView = (MaterialData)demandRows.First().OwnerDemandContext.MaterialDataEntity;
            }
            MrpNetDemandContextGroupRows = new List<MrpNetDemandContextGroup>();

            OnInitialize();
        }

        /// <summary>
        /// 前置检测
        /// 返回为true，则表明直接当前结果不需要参与计算，取MrpNetDemandContextGroupRows
        /// 默认为false
        /// </summary>
        protected virtual bool BeforeExecuteDataPolicy()
        {
            return false;
        }

        /// <summary>
        /// 后置处理
        /// </summary>
        protected virtual void AfterExecuteDataPolicy()
        {
            // 如果同一组里的计划单来源类型不一样，那么清空当前组里的计划单来源类型
            foreach (var drow in MrpNetDemandContextGroupRows)
            {
                // A single-row group has nothing to disagree with, so its links are kept.
                if (drow.MrpNetDemandContextRows.Count == 1) continue;
                var checkDemandType = drow.MrpNetDemandContextRows.GroupBy(g => g.MrpPlanOrder.GetDynamicValue<string>("DemandType"));
                // Checks run from broadest to narrowest, and a hit ends the work for the group.
                // Differing DemandType clears the demand type and every sales-order field.
                // Otherwise, differing SaleOrderId clears the order number, ids and sequence.
                // Otherwise, differing SaleOrderEntryId clears only the entry id and sequence.
                // Example: rows with the same DemandType but SaleOrderId 100 and 200 lose the
                // order fields but keep DemandType.
                if (checkDemandType.Count() > 1)
                {
                    foreach (var demandRow in drow.MrpNetDemandContextRows)
                    {
                        var tmpMrpPlanOrder = (MrpPlanOrderBillView)demandRow.MrpPlanOrder;
                        tmpMrpPlanOrder.DemandType = string.Empty;
                        tmpMrpPlanOrder.SaleOrderNo = string.Empty;
                        tmpMrpPlanOrder.SaleOrderId = 0;
                        tmpMrpPlanOrder.SaleOrderEntryId = 0;
                        tmpMrpPlanOrder.SaleOrderEntrySeq = 0;
                    }
                    //如果计划订单类型存在多个，那么不能保留关联给相应计划订单的销售订单id、分录id、单号等也需要清空。
                    continue;
                }

                var checkSaleOrderId = drow.MrpNetDemandContextRows.GroupBy(g => g.MrpPlanOrder.GetDynamicValue<long>("SaleOrderId"));
                if (checkSaleOrderId.Count() > 1)
                {
                    foreach (var demandRow in drow.MrpNetDemandContextRows)
                    {
                        var tmpMrpPlanOrder = (MrpPlanOrderBillView)demandRow.MrpPlanOrder;
                        tmpMrpPlanOrder.SaleOrderNo = string.Empty;
                        tmpMrpPlanOrder.SaleOrderId = 0;
                        tmpMrpPlanOrder.SaleOrderEntryId = 0;
                        tmpMrpPlanOrder.SaleOrderEntrySeq = 0;
                    }
                    continue;
                }

                var checkSaleOrderEntryId = drow.MrpNetDemandContextRows.GroupBy(g => g.MrpPlanOrder.GetDynamicValue<string>("SaleOrderEntryId"));
                if (checkSaleOrderEntryId.Count() > 1)
                {
                    foreach (var demandRow in drow.MrpNetDemandContextRows)
                    {
                        var tmpMrpPlanOrder = (MrpPlanOrderBillView)demandRow.MrpPlanOrder;
                        tmpMrpPlanOrder.SaleOrderEntryId = 0;
                        tmpMrpPlanOrder.SaleOrderEntrySeq = 0;
                    }
                    continue;
                }
            }
            return;
        }

        protected virtual void OnInitialize() { }

        /// <summary>
        /// 名称
        /// </summary>
        public virtual string Name
        {
            get
            {
                // Returns the assembly-qualified type name, so each concrete subclass reports its
                // own name.
                return this.GetType().AssemblyQualifiedName;
            }
        }
    }
}
