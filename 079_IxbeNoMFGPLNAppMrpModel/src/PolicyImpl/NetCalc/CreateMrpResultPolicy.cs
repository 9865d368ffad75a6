/*
 * Merges the qualifying main net demands of each MRP demand group into one generated result. When
 * MrpGlobalDataContext.IsSupplyOrg is true for the group head's supply organization, the result is
 * a plan order; otherwise it is a requirement order. OnExecuteDataPolicy filters each group,
 * computes a rounded merged quantity, and stores the new entity on the group. Each creator method
 * also points the shared MrpResultHash from every source MRP plan order to that entity.
 * AfterExecuteDataPolicy must run after execution: it assigns primary keys in one batch per order
 * type, then bill numbers, and adjusts plan order dates.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{

    /// <summary>
    /// 净需求计算-优化算法-生成MRP运算结果策略
    /// </summary>	
    /// <remarks>
    /// 特别注意以下类成员为临时存储生成的结果数据(非数据库中的实体数据)：
    /// MrpDimensionalityDemandContext.MrpPlanOrderItemData 
    /// MrpDimensionalityDemandContext.ReqOrderItemData.
    /// </remarks>
    [IxbeNo.Core.MFG.MrpProgressItem("P0067", "20")]
    public class CreateMrpResultPolicy : AbstractNetCalcPolicy
    {
        #region 基础属性

        /// <summary>
        /// 调用方式
        /// </summary>
        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            get
            {
                return Enu_NetCalcPolicyCallStyle.KdMiddleBatchExecutionMode;
            }
        }

        #endregion

        #region 成员变量

        /// <summary>
        /// 是否启用协同计划
        /// </summary>
        bool KdCooperatePlan = false;

        #endregion

        #region 公有方法

        /// <summary>
        /// 初始化(扩展入口)
        /// </summary>
        protected override void OnInitializeDataPolicy()
        {
            // PlanModel is held as text, so the enum is formatted with "D" to its underlying
            // number before the two are compared.
            this.KdCooperatePlan = this.MrpGlobalDataContext.SchemaDataView.PlanModel == Enums.PLN_MrpModel.Enu_PlanModel.KdCooperatePlan.ToString("D");

            base.OnInitializeDataPolicy();
        }

        /// <summary>
        /// 构建字段映射处理器(扩展入口)
        /// </summary>
        /// <param name="fieldMapDataObject">
        /// 字段映射数据包
        /// </param>
        protected override List<FieldMapHandle> CreateFieldMapHandle(DynamicObject fieldMapDataObject)
        {
            return base.CreateFieldMapHandle(fieldMapDataObject);
        }

        #endregion

        #region 抽象方法实现

        /// <summary>
        /// 执行数据策略(扩展入口)
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            // Each group yields at most one result. It is stored in PlanOrderItem or
            // RequirementOrderItem, never both, and AfterExecuteDataPolicy later reads those
            // properties.
            foreach (var demandContext in this.MrpDemandDimContext.MrpNetDemandContextGroupRows)
            {
                // Only main demands qualify. Each must also either carry the can-be-merged extend
                // attribute on its MRP plan order, or have an owner demand with any reserve link
                // whose BaseDemandQty is above zero.
                List<MrpNetDemandContext> mrpNetDemandList = demandContext.MrpNetDemandContextRows
                    .Where(o => o.IsMainDemand
                    && (((MrpPlanOrderBillView)o.MrpPlanOrder).HasExtendAttribute(Enums.PLN_MrpModel.Enu_MrpPlanOrderControl.Enu_IsCanBeMerged) || o.OwnerDemandContext.MrpRelationLinkDataList.Any(w => ((MrpReserveLinkView)w.ReserveLinkDataEntity).BaseDemandQty > 0)))
                    .ToList();

                // A group with no qualifying rows keeps both result properties unset, so
                // AfterExecuteDataPolicy skips it.
                if (ListUtils.IsEmpty(mrpNetDemandList))
                {
                    continue;
                }
                
                // This is a lazy projection that is enumerated several times below. Each
                // enumeration re-reads the materialized list, so every call sees the same items in
                // the same order.
                IEnumerable<DynamicObject> mrpPlanOrderItems = mrpNetDemandList.Select(o => o.MrpPlanOrder);
                // The highest priority among the merged demands is used, and only for requirement
                // orders. For example, priorities 3, 7 and 5 give 7.
                long priority = mrpNetDemandList.Max(o => ((DemandData)o.OwnerDemandContext.DemandDataEntity).Priority);

                // The branch depends only on the head row's supply organization, not on each
                // merged item.
                bool IsCreatePL = this.MrpGlobalDataContext.IsSupplyOrg(Convert.ToInt64(demandContext.HeadRow.MrpPlanOrder["SupplyOrgId_Id"]));
                decimal mergedQty = GetMergedQty(demandContext, mrpPlanOrderItems, IsCreatePL);
                decimal baseDemandQty = 0.0M;
                // The total covers the group's rows, not just the filtered list. For example, take
                // main rows of 10 and 5, one of them excluded by the merge filter, plus a non-main
                // row of 3. With the flag on the total is 15; with it off the total is 18.
                if (this.MrpMetadataContext.IsNetDemandQtyOnlyMainQty)
                {
                    baseDemandQty = demandContext.MrpNetDemandContextRows.Where(p => p.IsMainDemand).Sum(s => s.NetDemandQty);
                }
                else
                {
                    baseDemandQty = demandContext.MrpNetDemandContextRows.Sum(s => s.NetDemandQty);
                }

                if (IsCreatePL)
                {
                    demandContext.PlanOrderItem = CreateResultForPl(mrpPlanOrderItems, mergedQty);
                    if (demandContext.PlanOrderItem != null)
                    {
                        // This overwrites the BaseDemandQty that CreateResultForPl summed from the
                        // source items, so the stored value is the net demand total.
                        demandContext.PlanOrderItem["BaseDemandQty"] = baseDemandQty;
                    }
                }
                else
                {
                    demandContext.RequirementOrderItem = CreateResultForRo(mrpPlanOrderItems, priority, mergedQty);
                    if (demandContext.RequirementOrderItem != null)
                    {
                        // As with plan orders, this replaces the creator's summed BaseDemandQty
                        // with the net demand total.
                        demandContext.RequirementOrderItem["BaseDemandQty"] = baseDemandQty;
                    }
                }
            }
        }

        /// <summary>
        /// The material and base-unit precision come from the first item, so all items are treated
        /// as one material. The caller passes a non-empty list.
        /// </summary>
        private decimal GetMergedQty(MrpNetDemandContextGroup demandContextGroup, IEnumerable<DynamicObject> mrpPlanOrderItems, bool isCreatePL)
        {
            decimal mergedQty = 0m;
            MaterialData materialDy = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(Convert.ToInt64(mrpPlanOrderItems.FirstOrDefault()["MaterialId_Id"]));
            int baseUnitPrecision = Convert.ToInt32(materialDy.BaseUnitID.Precision);

            if (isCreatePL)
            {
                // Plan orders merge BaseFirmQty and round midpoints toward the ceiling. For
                // example, 1.2 + 2.005 = 3.205, which rounds to 3.21 at precision 2.
                mergedQty = mrpPlanOrderItems.Sum(o => Convert.ToDecimal(o["BaseFirmQty"]));
                mergedQty = MathUtil.Round(mergedQty, baseUnitPrecision, RoundMode.MidpointRounding_NearestCeiling);
            }
            else
            {
                // Requirement orders instead merge BaseYieldQty from the first PLSubHead row of
                // each item, using banker's rounding. The same 3.205 becomes 3.20.
                IEnumerable<DynamicObject> plSub = mrpPlanOrderItems.Select(p => (p["PLSubHead"] as DynamicObjectCollection).FirstOrDefault());
                mergedQty = plSub.Sum(p => Convert.ToDecimal(p["BaseYieldQty"]));
                mergedQty = MathUtil.Round(mergedQty, baseUnitPrecision, RoundMode.MidpointRounding_ToEven);
            }
            return mergedQty;
        }

        /// <summary>
        /// 数据策略执行后(扩展入口)
        /// </summary>
        protected override void AfterExecuteDataPolicy()
        {
            // Lazy filter over the groups. The keys are generated for all plan orders in one call
            // before any bill number is requested.
            IEnumerable<MrpNetDemandContextGroup> mrpGeneratedPlOrders = this.MrpDemandDimContext.MrpNetDemandContextGroupRows.Where(o => o.PlanOrderItem != null);
            if (!ListUtils.IsEmpty(mrpGeneratedPlOrders))
            {
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, mrpGeneratedPlOrders.Select(o => o.PlanOrderItem).ToArray(), this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType());
                foreach (var item in mrpGeneratedPlOrders)
                {
                    var plinfo = (PlanOrderBillView)item.PlanOrderItem;
                    // This replaces the empty BillNo set by CreateResultForPl. The bill type is
                    // the one copied from the first source MRP plan order.
                    plinfo.BillNo = this.MrpGlobalDataContext.GetBillNo(this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo, plinfo.FBillTypeID_Id);
                    // Date fields are adjusted using the demand data of the group head row's owner
                    // context.
                    MrpDynamicPolicyFactory.ProcessPlanOrderDateField(this.ExtendServiceProvider, item.HeadRow.OwnerDemandContext.DemandDataEntity, item.PlanOrderItem);
                }
            }

            // Requirement orders get keys and bill numbers the same way, but their dates are not
            // post-processed.
            IEnumerable<MrpNetDemandContextGroup> mrpGeneratedRoOrders = this.MrpDemandDimContext.MrpNetDemandContextGroupRows.Where(o => o.RequirementOrderItem != null);
            if (!ListUtils.IsEmpty(mrpGeneratedRoOrders))
            {
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, mrpGeneratedRoOrders.Select(o => o.RequirementOrderItem).ToArray(), this.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetDynamicObjectType());
                foreach (var item in mrpGeneratedRoOrders)
                {
                    var roinfo = ((RequirementOrderBillView)item.RequirementOrderItem);
                    roinfo.BillNo = this.MrpGlobalDataContext.GetBillNo(this.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo, roinfo.FBillTypeID_Id);
                }
            }
        }

        /// <summary>
        /// 生成MRP计划订单
        /// </summary>
        /// <param name="mrpPlanOrderItems">
        /// MRP计划订单列表
        /// </param>
        /// <returns>
        /// 生成出来的计划订单
        /// </returns>
        [Obsolete("本方法已作废，请用同名带mergedQty参数方法")]
        protected virtual DynamicObject CreateResultForPl(IEnumerable<DynamicObject> mrpPlanOrderItems)
        {
            // Unlike GetMergedQty, this sum is not rounded.
            decimal totalBaseFirmQty = mrpPlanOrderItems.Sum(o => Convert.ToDecimal(o["BaseFirmQty"]));
            return CreateResultForPl(mrpPlanOrderItems, totalBaseFirmQty);
        }

        protected virtual DynamicObject CreateResultForPl(IEnumerable<DynamicObject> mrpPlanOrderItems, decimal mergedQty)
        {
            // Returning null leaves the group's PlanOrderItem unset.
            if (ListUtils.IsEmpty(mrpPlanOrderItems))
            {
                return null;
            }
            //生成行信息
            var mrpPlfirstView = (MrpPlanOrderBillView)mrpPlanOrderItems.First();
            MaterialData materialDy = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(mrpPlfirstView.MaterialId_Id);
            int baseUnitPrecision = Convert.ToInt32(materialDy.BaseUnitID.Precision);
            // A new plan order entity is created, and one PLSubHead row is added so that the
            // FirstOrDefault call below finds a row to fill.
            var plFirstNetDemandView = (PlanOrderBillView)(this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject);
            plFirstNetDemandView.PLSubHeadList.AddNew();

            // Every field is copied from the first source MRP plan order, with no filter. The
            // lines that follow then override header values.
            PLNCommonUtil.CopyData(mrpPlfirstView.DataEntity, plFirstNetDemandView.DataEntity, (Func<string, string, bool>)null);
            // The earliest demand date among the merged items also becomes the plan and firm
            // finish dates.
            plFirstNetDemandView.DemandDate = mrpPlanOrderItems.Min(o => ((MrpPlanOrderBillView)o).DemandDate);
            plFirstNetDemandView.PlanFinishDate = plFirstNetDemandView.DemandDate;
            plFirstNetDemandView.FirmFinishDate = plFirstNetDemandView.DemandDate;
            plFirstNetDemandView.FFormId = "PLN_PLANORDER";
            plFirstNetDemandView.DocumentStatus = "A";
            plFirstNetDemandView.ComputerNo = this.MrpGlobalDataContext.BillNo;
            plFirstNetDemandView.ComputeId = this.MrpGlobalDataContext.ComputeId;

            // Left empty until AfterExecuteDataPolicy assigns a number.
            plFirstNetDemandView.BillNo = string.Empty;

            // Demand quantities are plain sums, while firm, suggested and order base quantities
            // all take the rounded mergedQty.
            plFirstNetDemandView.DemandQty = mrpPlanOrderItems.Sum(o => Convert.ToDecimal(o["DemandQty"]));
            plFirstNetDemandView.BaseDemandQty = mrpPlanOrderItems.Sum(o => Convert.ToDecimal(o["BaseDemandQty"]));
            plFirstNetDemandView.BaseFirmQty = plFirstNetDemandView.BaseSugQty =
            plFirstNetDemandView.BaseOrderQty = mergedQty;

            plFirstNetDemandView.CreateDate = this.MrpGlobalDataContext.SysDateTime;
            plFirstNetDemandView.CreatorId_Id = this.Context.UserId;
            plFirstNetDemandView.ModifyDate = this.MrpGlobalDataContext.SysDateTime;
            plFirstNetDemandView.ModifierId_Id = this.Context.UserId;

            PlanOrderBillView.PLSubHead plsbhead = plFirstNetDemandView.PLSubHeadList.FirstOrDefault<PlanOrderBillView.PLSubHead>();
            // The yield rate and MRP note come from the first source only. BaseYieldQty is summed
            // over all sources and rounded to even, as in the requirement-order branch of
            // GetMergedQty.
            plsbhead.YieldRate = mrpPlfirstView.PLSubHeadList.First().YieldRate;
            var subItem = mrpPlanOrderItems.Select(p =>
            {
                return (p["PLSubHead"] as DynamicObjectCollection).FirstOrDefault();
            });
            decimal tempBasYieldeQty = subItem.Sum(p => Convert.ToDecimal(p["BaseYieldQty"]));
            tempBasYieldeQty = MathUtil.Round(tempBasYieldeQty, baseUnitPrecision, RoundMode.MidpointRounding_ToEven);
            plsbhead.BaseYieldQty = tempBasYieldeQty;
            plsbhead.MrpNote = mrpPlfirstView.PLSubHeadList.First().MrpNote;

            foreach (var mrpPlanOrderItem in mrpPlanOrderItems)
            {
                // Every source order is mapped to this result. A source that is already mapped is
                // re-pointed, so the last result created for it wins.
                if (!this.MrpDemandDimContext.MrpResultHash.ContainsKey(mrpPlanOrderItem))
                {
                    this.MrpDemandDimContext.MrpResultHash.Add(mrpPlanOrderItem, plFirstNetDemandView.DataEntity);
                }
                else
                {
                    this.MrpDemandDimContext.MrpResultHash.Remove(mrpPlanOrderItem);
                    this.MrpDemandDimContext.MrpResultHash.Add(mrpPlanOrderItem, plFirstNetDemandView.DataEntity);
                }
            }

            return plFirstNetDemandView;
        }

        /// <summary>
        /// 生成MRP需求订单
        /// </summary>
        /// <param name="mrpPlanOrderItems">
        /// MRP计划订单列表
        /// </param>
        /// <param name="priority">
        /// 累计虚拟组织需求优先级
        /// </param>
        /// <returns>
        /// 生成出来的需求订单
        /// </returns>
        [Obsolete("本方法已作废，请用同名带mergedQty参数方法")]
        protected virtual DynamicObject CreateResultForRo(IEnumerable<DynamicObject> mrpPlanOrderItems, long priority)
        {
            var subItem = mrpPlanOrderItems.Select(p =>
            {
                return (p["PLSubHead"] as DynamicObjectCollection).FirstOrDefault();
            });
            // The yield sum here is not rounded, unlike in GetMergedQty.
            decimal totalBaseFirmQty = subItem.Sum(p => Convert.ToDecimal(p["BaseYieldQty"]));
            return CreateResultForRo(mrpPlanOrderItems, priority, totalBaseFirmQty);
        }

        protected virtual DynamicObject CreateResultForRo(IEnumerable<DynamicObject> mrpPlanOrderItems, long priority, decimal mergedQty)
        {
            // Returning null leaves the group's RequirementOrderItem unset.
            if (ListUtils.IsEmpty(mrpPlanOrderItems))
            {
                return null;
            }

            //生成行信息
            var firstNetDemandView = (MrpPlanOrderBillView)mrpPlanOrderItems.First();
            var reqOrderItemData = (RequirementOrderBillView)(this.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject);
            // Header fields are filled through the configured field map from the first source MRP
            // plan order. Dynamic keys are resolved through GetDynamicFieldValue against that same
            // entity.
            MrpDataPolicyUtil.DoFieldMapping(this.Context, this.FieldMapDataObject, reqOrderItemData.DataEntity, firstNetDemandView.DataEntity, key => this.GetDynamicFieldValue(key, firstNetDemandView.DataEntity));
            reqOrderItemData.ReserveType = "1";
            reqOrderItemData.Priority = priority;
            // Only base-unit quantities are set. FirmQty and ReMainQty stay 0, and the remaining
            // base quantity starts equal to the merged firm quantity.
            reqOrderItemData.BaseFirmQty = mergedQty;
            reqOrderItemData.FirmQty = 0;
            reqOrderItemData.BaseDemandQty = mrpPlanOrderItems.Sum(o => Convert.ToDecimal(o["BaseDemandQty"]));
            reqOrderItemData.DemandQty = mrpPlanOrderItems.Sum(o => Convert.ToDecimal(o["DemandQty"]));
            reqOrderItemData.ReMainBaseQty = reqOrderItemData.BaseFirmQty;
            reqOrderItemData.ReMainQty = 0;
            reqOrderItemData.FFormId = "PLN_REQUIREMENTORDER";
            // The bill type is a fixed id rather than one copied from the source;
            // AfterExecuteDataPolicy uses it to obtain the bill number.
            reqOrderItemData.FBillTypeID_Id = "f94e4845700c4dab93e652b61edcb819";
            reqOrderItemData.DocumentStatus = "A";
            // The earliest demand date of the merged items also becomes the firm finish date.
            reqOrderItemData.DemandDate = mrpPlanOrderItems.Min(o => ((MrpPlanOrderBillView)o).DemandDate);
            reqOrderItemData.FirmFinishDate = reqOrderItemData.DemandDate;
            reqOrderItemData.ComputeId = this.MrpGlobalDataContext.ComputeId;
            reqOrderItemData.ComputerNo = this.MrpGlobalDataContext.BillNo;
            reqOrderItemData.BillNo = string.Empty;

            reqOrderItemData.IsClosed = "A";
            reqOrderItemData.CreateType = "B";
            reqOrderItemData.CreateDate = this.MrpGlobalDataContext.SysDateTime;
            reqOrderItemData.CreatorId_Id = this.Context.UserId;
            reqOrderItemData.ModifyDate = this.MrpGlobalDataContext.SysDateTime;
            reqOrderItemData.ModifierId_Id = this.Context.UserId;

            // The same mapping rule applies as for plan orders: an existing entry for a source is
            // replaced by this requirement order.
            foreach (var mrpPlanOrderItem in mrpPlanOrderItems)
            {
                if (!this.MrpDemandDimContext.MrpResultHash.ContainsKey(mrpPlanOrderItem))
                {
                    this.MrpDemandDimContext.MrpResultHash.Add(mrpPlanOrderItem, reqOrderItemData.DataEntity);
                }
                else
                {
                    this.MrpDemandDimContext.MrpResultHash.Remove(mrpPlanOrderItem);
                    this.MrpDemandDimContext.MrpResultHash.Add(mrpPlanOrderItem, reqOrderItemData.DataEntity);
                }
            }

            return reqOrderItemData;
        }
        #endregion
    }
}
