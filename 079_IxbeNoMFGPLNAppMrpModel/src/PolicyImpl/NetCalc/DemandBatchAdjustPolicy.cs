/*
 * Adjusts planned orders by lot-sizing rule, then turns each order's surplus output into a new MRP
 * supply row. OnInitializeDataPolicy caches one batch-adjust algorithm per order strategy and
 * takes the supply field mappings. OnExecuteDataPolicy collects net demands that carry a planned
 * order and runs the algorithm chosen by the first material's OrderPolicy. For each planned order
 * not yet handled, it builds one supply row for the quantity beyond demand. The rows get their
 * references loaded and are added to the demand data context under the material's MasterId.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BatchAdjustStrategy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// Description : 需求批量调整处理业务策略
    /// </summary>
    [Core.MFG.MrpProgressItem("P0039", "20")]
    public class DemandBatchAdjustPolicy : AbstractNetCalcPolicy
    {
        /// <summary>
        /// Keys are Enu_OrderStrategy names; instances are shared and re-initialized on every
        /// CreateAlgorithmStrategy call.
        /// </summary>
        private Dictionary<string, AbstractBatchAdjust> dctAlgorithmCache = new Dictionary<string, AbstractBatchAdjust>();

        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            get { return Enu_NetCalcPolicyCallStyle.KdFirstSingleExecutionMode; }
        }

        protected List<IxbeNo.Core.MFG.Common.FieldMapHandle> PLSupplyFieldMapHandles { get; set; }

        protected override void OnInitializeDataPolicy()
        {
            dctAlgorithmCache = new Dictionary<string, AbstractBatchAdjust>();

            dctAlgorithmCache[Enum.GetName(typeof(Core.MFG.EnumConst.Enums.Enu_OrderStrategy), Core.MFG.EnumConst.Enums.Enu_OrderStrategy.Enu_FixLotNum)]
                    = new LFLBatchAdjust();

            dctAlgorithmCache[Enum.GetName(typeof(Core.MFG.EnumConst.Enums.Enu_OrderStrategy), Core.MFG.EnumConst.Enums.Enu_OrderStrategy.Enu_FixDemanCycle)]
                    = new FOQBatchAdjust();

            dctAlgorithmCache[Enum.GetName(typeof(Core.MFG.EnumConst.Enums.Enu_OrderStrategy), Core.MFG.EnumConst.Enums.Enu_OrderStrategy.Enu_FixOrderCycle)]
                    = new POQBatchAdjust();

            // MaxMin has no algorithm of its own and reuses the same lot-for-lot adjuster as the
            // fixed lot strategy.
            dctAlgorithmCache[Enum.GetName(typeof(Core.MFG.EnumConst.Enums.Enu_OrderStrategy), Core.MFG.EnumConst.Enums.Enu_OrderStrategy.Enu_MaxMin)]
                    = new LFLBatchAdjust();

            PLSupplyFieldMapHandles = this.MrpMetadataContext.PLSupplyFieldMapHandles;
        }

        protected override void OnExecuteDataPolicy()
        {
            // Only net demands that already produced a planned order take part; with none, the
            // method returns before any algorithm runs.
            var mrpNeedAdjustContext = this.MrpDemandDimContext.MrpDemandContext.MrpNetDemandContextList.Where(row => row.MrpPlanOrder != null).ToList();

            if (ListUtils.IsEmpty(mrpNeedAdjustContext))
                return;

            // The algorithm is chosen from the first row's material alone, so every row is treated
            // under that material's order policy.
            var materialDataView =(MaterialData)(mrpNeedAdjustContext.First().OwnerDemandContext.MaterialDataEntity);

            var algorithm = CreateAlgorithmStrategy(materialDataView, this.MrpDemandDimContext.MrpDemandContext);

            if (algorithm != null)
                algorithm.Execute();

            var lstPlSupplyData = new List<DynamicObject>();
            foreach (var mrpRow in mrpNeedAdjustContext)
            {
                CreateRelatviePlanOrderSupply(mrpRow, ref lstPlSupplyData);
            }

            if (lstPlSupplyData.Count > 0)
            {
                var entryEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
                // The new supply rows need their reference fields loaded, for the FSupplyEntity
                // type, before they are added to the supply data.
                AppServiceContext.DBService.LoadReferenceObject(Context, lstPlSupplyData.ToArray(), entryEntity.DynamicObjectType, false);
                var demanddataContext = mrpNeedAdjustContext.First().OwnerDemandContext;
                var ownerDataContext = demanddataContext.OwnerDataContext as MrpDemandDataContext;
                //跟新MRP供应实体
                ownerDataContext.AddSupplyRows(Convert.ToInt64(demanddataContext.MaterialDataEntity["MasterId"]), lstPlSupplyData);
            }
        }

        private void CreateRelatviePlanOrderSupply(MrpNetDemandContext demandContextRow, ref List<DynamicObject> lstSupplyData)
        {
            var planOrderDataView = (MrpPlanOrderBillView)demandContextRow.MrpPlanOrder;
            // The IsBatchAdjust flag is checked and then set, so each planned order produces at
            // most one surplus supply, even when it appears under several demand rows.
            if (planOrderDataView.HasExtendAttribute(Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpPlanOrderControl.Enu_IsBatchAdjust_1))
                return;
            planOrderDataView.AddExtendAttribute(Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpPlanOrderControl.Enu_IsBatchAdjust_1);

            // Surplus is yield minus demand; for example, a yield of 100 against a demand of 80
            // leaves 20 as new supply.
            var dSurplusQty = planOrderDataView.PLSubHeadList.FirstOrDefault().BaseYieldQty - planOrderDataView.BaseDemandQty;
            // When the order sums several same-material planned orders, the whole yield counts as
            // surplus.
            if (planOrderDataView.HasExtendAttribute(Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpPlanOrderControl.Enu_IsSumSameMrpPlOrder_2))
                dSurplusQty = planOrderDataView.PLSubHeadList.FirstOrDefault().BaseYieldQty;
            // A zero or negative surplus creates no supply row.
            if (dSurplusQty <= 0)
                return;
            CreateRelativePlSupplyData(planOrderDataView, dSurplusQty, demandContextRow, ref lstSupplyData);
        }

        protected virtual AbstractBatchAdjust CreateAlgorithmStrategy(MaterialData materialDataView, MrpDemandContext demandContextRow)
        {
            var strCacheKey = Enum.GetName(typeof(Core.MFG.EnumConst.Enums.Enu_OrderStrategy), GetAlgorithmCacheKey(materialDataView));
            AbstractBatchAdjust iAlgorithm = null;
            dctAlgorithmCache.TryGetValue(strCacheKey, out iAlgorithm);
            if (iAlgorithm == null)
                iAlgorithm = dctAlgorithmCache.First().Value;
            var demandRows = new List<MrpDemandContext>() { demandContextRow };
            iAlgorithm.InitializeContext(demandRows, ExtendServiceProvider);
            iAlgorithm.MrpDemandDimContext = this.MrpDemandDimContext;
            return iAlgorithm;
        }

        private Core.MFG.EnumConst.Enums.Enu_OrderStrategy GetAlgorithmCacheKey(MaterialData materialDataView)
        {
            Core.MFG.EnumConst.Enums.Enu_OrderStrategy iStrategy = Core.MFG.EnumConst.Enums.Enu_OrderStrategy.Enu_FixLotNum;
            // OrderPolicy is parsed as an Enu_OrderStrategy name or number; a value with no cached
            // algorithm falls through to the first cache entry.
            Enum.TryParse<Core.MFG.EnumConst.Enums.Enu_OrderStrategy>(materialDataView.OrderPolicy, out iStrategy);
            return iStrategy;
        }

        protected virtual void CreateRelativePlSupplyData(MrpPlanOrderBillView planOrderDataView, decimal dSurplusQty, IxbeNo.Core.MFG.PLN.MrpEntity.MrpNetDemandContext demandContextRow, ref List<DynamicObject> lstSupplyData)
        {
            DynamicObject materialData = null;
            // For a supply org that is part of the calculation, the supply-side material is used;
            // otherwise the planned order's own material is used.
            if (this.MrpGlobalDataContext.IsSupplyOrg(planOrderDataView.SupplyOrgId_Id))
                materialData = this.MrpGlobalDataContext.MaterialDataObject(planOrderDataView.SupplyMaterialId_Id);
            else
                materialData = this.MrpGlobalDataContext.MaterialDataObject(planOrderDataView.MaterialId_Id);
            if (materialData == null)
                return;
            // The new relation id is the next number after the dictionary's count; for example, 3
            // entries give 4. Dictionary.Add throws on an existing key, so this relies on the keys
            // running 1 to Count.
            long interId = this.MrpDemandDimContext.DicMrpPlanOrder.Count + 1;

            var entryEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
            var PLSupplyData = (SupplyData)(entryEntity.DynamicObjectType.CreateInstance() as DynamicObject);

            if (!ListUtils.IsEmpty(this.PLSupplyFieldMapHandles))
            {
                // Mapped fields are copied from the planned order, and mapped keys that need
                // material values are resolved through GetDynamicFieldValue.
                MrpDataPolicyUtil.DoFieldMapping(this.PLSupplyFieldMapHandles, PLSupplyData.DataEntity, planOrderDataView.DataEntity, key => GetDynamicFieldValue(key, materialData));
            }
            PLSupplyData.ComputeId = this.MrpGlobalDataContext.ComputeId;
            // BaseQty holds the firm quantity, while the supply and total quantities hold only the
            // surplus.
            PLSupplyData.BaseQty = planOrderDataView.BaseFirmQty;
            PLSupplyData.BaseSupplyQty = PLSupplyData.BaseTotalQty = dSurplusQty;
            PLSupplyData.ExtendControl = (long)Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpSupplyExtendControl.Enu_None_0;
            PLSupplyData.Id = SequentialGuid.NewGuid().ToString("N");
            PLSupplyData.RelationFormId_Id = "MRP_PLANORDER";
            PLSupplyData.RelationEntryId =string.Empty;
            PLSupplyData.RelationInterId = interId.ToString();
            this.MrpDemandDimContext.DicMrpPlanOrder.Add(interId, planOrderDataView.DataEntity);
            PLSupplyData.RelationBillTypeId =string.Empty;
            // Priority is looked up for the plan order form with an empty bill type, because
            // RelationBillTypeId was just cleared.
            PLSupplyData.Priority = this.MrpGlobalDataContext.GetSupplyPriority("PLN_PLANORDER", PLSupplyData.RelationBillTypeId);
            MrpDSDataUtil.UpdateSupplyDateScope(Context, PLSupplyData.DataEntity, materialData, ExtendServiceProvider);
            // When the supply org is not in the calculation and differs from the demand org, the
            // supply row moves to the demand org.
            if (!this.MrpGlobalDataContext.IsSupplyOrg(planOrderDataView.SupplyOrgId_Id))
            {
                if (planOrderDataView.DemandOrgId_Id != planOrderDataView.SupplyOrgId_Id)
                {
                    PLSupplyData.OrgId_Id = planOrderDataView.DemandOrgId_Id;
                }
            }
            // This records which planned order each new supply row came from, using the supply Id
            // as the key.
            this.MrpDemandDimContext.DicNetPlanOrderPkIdMapToSupplyId.Add(PLSupplyData.Id, planOrderDataView.PkId);
            lstSupplyData.Add(PLSupplyData.DataEntity);
        }
        protected override object GetDynamicFieldValue(string name, DynamicObject materialData)
        {
            var dataView =(MaterialData)materialData;
            // Underscores are trimmed only from the ends of the mapped key before the field
            // lookup.
            name = name.Trim(new char[] { '_' });

            // The value is read from the material row, described by the FMaterialEntity entry of
            // the MRP calc metadata.
            var dynamicRow = new BOSDynamicRow(materialData, "FMaterialEntity", this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo);
            return dynamicRow.GetFieldSimpleValue(name);
        }
    }
}
