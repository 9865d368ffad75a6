/*
 * Exposes a material's planning settings as typed C# properties over the entity held in
 * DataEntity, as a nested part of the partial MaterialView class. Each getter reads through a
 * matching ...Property descriptor and casts the stored value. Each setter passes that descriptor,
 * a field key string and DataEntity to SetValue from the base class. Referenced records come in
 * pairs: a read-only property returns the linked record as a typed view, and an _Id property reads
 * or writes its numeric key. That key setter is the only way these members change the link.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    public partial class MaterialView : NameNumberMasterIdView
    {
        public partial class MaterialPlan : IdView
        {
            /// <summary>
            /// 投料增量
            /// </summary>
            public decimal IncreaseQty
            {
                // The stored value is boxed, so the cast is an unboxing: it needs exactly a boxed
                // decimal, and a null value throws NullReferenceException instead of giving 0.
                get { return (decimal)IncreaseQtyProperty.GetValue(this.DataEntity); }
                // The key "FIncreaseQty" goes to SetValue together with the descriptor, so a
                // renamed field needs both the descriptor and this string changed in step.
                set { this.SetValue(IncreaseQtyProperty, "FIncreaseQty", this.DataEntity, value); }
            }

            /// <summary>
            /// 产生MRP需求
            /// </summary>
            public bool IsMrpComReq
            {
                // An unboxing cast to bool, so a null or non-bool stored value throws instead of
                // reading as false.
                get { return (bool)IsMrpComReqProperty.GetValue(this.DataEntity); }
                // Writes through SetValue like the other setters, with "FIsMrpComReq" as the key.
                set { this.SetValue(IsMrpComReqProperty, "FIsMrpComReq", this.DataEntity, value); }
            }

            /// <summary>
            /// 拖期天数
            /// </summary>
            public long LeadExtendDay
            {
                // Unboxes to long, and only a boxed long passes: a boxed int, for example, throws
                // InvalidCastException even though its value would fit.
                get { return (long)LeadExtendDayProperty.GetValue(this.DataEntity); }
                set { this.SetValue(LeadExtendDayProperty, "FLeadExtendDay", this.DataEntity, value); }
            }

            /// <summary>
            /// 最大订货批量
            /// </summary>
            public decimal MaxPOQty
            {
                // Unboxes a decimal. Nothing here checks this maximum against MinPOQty, so any
                // ordering between the two must be enforced elsewhere.
                get { return (decimal)MaxPOQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MaxPOQtyProperty, "FMaxPOQty", this.DataEntity, value); }
            }

            /// <summary>
            /// 生产策略
            /// </summary>
            public MANUFACTUREPOLICY MfgPolicyId
            {
                // Read-only: the object is first cast to DynamicObject and then to the typed view.
                // To change the policy, set MfgPolicyId_Id, which uses the same "FMfgPolicyId"
                // key.
                get { return (MANUFACTUREPOLICY)(DynamicObject)MfgPolicyIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// 生产策略
            /// </summary>
            public long MfgPolicyId_Id
            {
                // Returns the numeric key of the linked policy record, read through its own
                // descriptor, separate from the one MfgPolicyId uses.
                get { return (long)MfgPolicyId_IdProperty.GetValue(this.DataEntity); }
                // Writes the key under "FMfgPolicyId", the field behind the MfgPolicyId record
                // view.
                set { this.SetValue(MfgPolicyId_IdProperty, "FMfgPolicyId", this.DataEntity, value); }
            }

            /// <summary>
            /// 最小订货批量
            /// </summary>
            public decimal MinPOQty
            {
                // Unboxes a decimal for the minimum batch. Its setter applies no check against
                // MaxPOQty.
                get { return (decimal)MinPOQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MinPOQtyProperty, "FMinPOQty", this.DataEntity, value); }
            }

            /// <summary>
            /// 订货周期
            /// </summary>
            public long OrderIntervalTime
            {
                // A long count with no unit of its own. The unit comes from OrderIntervalTimeType,
                // so the two should be read together.
                get { return (long)OrderIntervalTimeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OrderIntervalTimeProperty, "FOrderIntervalTime", this.DataEntity, value); }
            }

            /// <summary>
            /// 订货周期类型
            /// </summary>
            public string OrderIntervalTimeType
            {
                // A string cast, not an unboxing, so a null stored value comes back as null
                // instead of throwing.
                get { return (string)OrderIntervalTimeTypeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OrderIntervalTimeTypeProperty, "FOrderIntervalTimeType", this.DataEntity, value); }
            }

            /// <summary>
            /// 订货策略
            /// </summary>
            public string OrderPolicy
            {
                // The policy is kept as a plain string, and this getter returns it without mapping
                // it to any enum.
                get { return (string)OrderPolicyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OrderPolicyProperty, "FOrderPolicy", this.DataEntity, value); }
            }

            /// <summary>
            /// 拆批批量
            /// </summary>
            public decimal PlanBatchSplitQty
            {
                // Unboxes a decimal. No range is enforced here, so zero or negative values pass
                // through to SetValue unchanged.
                get { return (decimal)PlanBatchSplitQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanBatchSplitQtyProperty, "FPlanBatchSplitQty", this.DataEntity, value); }
            }

            /// <summary>
            /// 计划员
            /// </summary>
            public BD_PLANNER PlanerID
            {
                // Read-only typed view of the planner record. Change it through PlanerID_Id, which
                // writes "FPlanerID".
                get { return (BD_PLANNER)(DynamicObject)PlanerIDProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// 计划员
            /// </summary>
            public long PlanerID_Id
            {
                // Numeric key of the planner, the value that the PlanerID view resolves.
                get { return (long)PlanerID_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanerID_IdProperty, "FPlanerID", this.DataEntity, value); }
            }

            /// <summary>
            /// 计划组
            /// </summary>
            public V_BD_OPERATORGROUP PlanGroupId
            {
                // Read-only view of the plan group. The cast goes through DynamicObject just as
                // the other reference views do.
                get { return (V_BD_OPERATORGROUP)(DynamicObject)PlanGroupIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// 计划组
            /// </summary>
            public long PlanGroupId_Id
            {
                // Unboxes the plan group key. It is written by the setter under "FPlanGroupId".
                get { return (long)PlanGroupId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanGroupId_IdProperty, "FPlanGroupId", this.DataEntity, value); }
            }

            /// <summary>
            /// 计划固定间隔期
            /// </summary>
            public long PlanIntervalsDays
            {
                // A long interval with no paired type property, unlike OrderIntervalTime and
                // PlanOffsetTime.
                get { return (long)PlanIntervalsDaysProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanIntervalsDaysProperty, "FPlanIntervalsDays", this.DataEntity, value); }
            }

            /// <summary>
            /// 计划方式
            /// </summary>
            public string PlanMode
            {
                // A string cast, so null stays null.
                get { return (string)PlanModeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanModeProperty, "FPlanMode", this.DataEntity, value); }
            }

            /// <summary>
            /// 计划策略
            /// </summary>
            public string PlanningStrategy
            {
                // A string cast, like PlanMode, returned without mapping.
                get { return (string)PlanningStrategyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanningStrategyProperty, "FPlanningStrategy", this.DataEntity, value); }
            }

            /// <summary>
            /// 计划调整期
            /// </summary>
            public long PlanOffsetTime
            {
                // A long count whose unit is given separately by PlanOffsetTimeType.
                get { return (long)PlanOffsetTimeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanOffsetTimeProperty, "FPlanOffsetTime", this.DataEntity, value); }
            }

            /// <summary>
            /// 计划调整期类型
            /// </summary>
            public string PlanOffsetTimeType
            {
                // The type string that gives PlanOffsetTime its unit.
                get { return (string)PlanOffsetTimeTypeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanOffsetTimeTypeProperty, "FPlanOffsetTimeType", this.DataEntity, value); }
            }

            /// <summary>
            /// 安全库存量
            /// </summary>
            public decimal PLANSAFESTOCKQTY
            {
                // The C# name is all upper case while the key is "FPlanSafeStockQty". Searches for
                // either spelling will not find the other.
                get { return (decimal)PLANSAFESTOCKQTYProperty.GetValue(this.DataEntity); }
                // Writes with the mixed-case key "FPlanSafeStockQty", not the property's
                // upper-case spelling.
                set { this.SetValue(PLANSAFESTOCKQTYProperty, "FPlanSafeStockQty", this.DataEntity, value); }
            }

            /// <summary>
            /// 计算缓冲时区
            /// </summary>
            public long PlanTimeZone
            {
                // Unboxes a long. Only a boxed long is accepted.
                get { return (long)PlanTimeZoneProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanTimeZoneProperty, "FPlanTimeZone", this.DataEntity, value); }
            }

            /// <summary>
            /// 计划车间
            /// </summary>
            public PLN_PLANAREA PlanWorkshop
            {
                // Read-only view of the workshop record. Change it through PlanWorkshop_Id, which
                // uses the same "FPlanWorkshop" key.
                get { return (PLN_PLANAREA)(DynamicObject)PlanWorkshopProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// 计划车间
            /// </summary>
            public long PlanWorkshop_Id
            {
                // Numeric key of the linked workshop.
                get { return (long)PlanWorkshop_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(PlanWorkshop_IdProperty, "FPlanWorkshop", this.DataEntity, value); }
            }

            /// <summary>
            /// 数量因素
            /// </summary>
            public PriorityOptionView QtyFactorId
            {
                // Uses the same PriorityOptionView type as TimeFactorId, but reads through its own
                // descriptor, so the two links are independent.
                get { return (PriorityOptionView)(DynamicObject)QtyFactorIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// 数量因素
            /// </summary>
            public long QtyFactorId_Id
            {
                // Key of the quantity factor option, written under "FQtyFactorId".
                get { return (long)QtyFactorId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(QtyFactorId_IdProperty, "FQtyFactorId", this.DataEntity, value); }
            }

            /// <summary>
            /// 需求时区
            /// </summary>
            public long RequestTimeZone
            {
                // Unboxes a long, and a null stored value throws NullReferenceException.
                get { return (long)RequestTimeZoneProperty.GetValue(this.DataEntity); }
                set { this.SetValue(RequestTimeZoneProperty, "FRequestTimeZone", this.DataEntity, value); }
            }

            /// <summary>
            /// 预留类型
            /// </summary>
            public string ReserveType
            {
                // A string cast, returned as stored.
                get { return (string)ReserveTypeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ReserveTypeProperty, "FReserveType", this.DataEntity, value); }
            }

            /// <summary>
            /// 供应来源
            /// </summary>
            public SUPPLYMANAGE SupplySourceId
            {
                // Read-only typed view of the supply source record. Changes go through
                // SupplySourceId_Id.
                get { return (SUPPLYMANAGE)(DynamicObject)SupplySourceIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// 供应来源
            /// </summary>
            public long SupplySourceId_Id
            {
                // Numeric key behind SupplySourceId, written under "FSupplySourceId".
                get { return (long)SupplySourceId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SupplySourceId_IdProperty, "FSupplySourceId", this.DataEntity, value); }
            }

            /// <summary>
            /// 时间因素
            /// </summary>
            public PriorityOptionView TimeFactorId
            {
                // Second PriorityOptionView link, kept separate from QtyFactorId by its own
                // descriptor and key.
                get { return (PriorityOptionView)(DynamicObject)TimeFactorIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// 时间因素
            /// </summary>
            public long TimeFactorId_Id
            {
                // Key of the time factor option. Its setter writes "FTimeFactorId", the field the
                // TimeFactorId view reads from.
                get { return (long)TimeFactorId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(TimeFactorId_IdProperty, "FTimeFactorId", this.DataEntity, value); }
            }

            /// <summary>
            /// 可变提前期
            /// </summary>
            public long VarLeadTime
            {
                // A long count whose unit comes from VarLeadTimeType.
                get { return (long)VarLeadTimeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(VarLeadTimeProperty, "FVarLeadTime", this.DataEntity, value); }
            }

            /// <summary>
            /// VarLeadTimeLotSize
            /// </summary>
            public decimal VarLeadTimeLotSize
            {
                // Unboxes a decimal. This lot size goes with VarLeadTime and VarLeadTimeType, yet
                // each of the three is read and written on its own.
                get { return (decimal)VarLeadTimeLotSizeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(VarLeadTimeLotSizeProperty, "FVarLeadTimeLotSize", this.DataEntity, value); }
            }

            /// <summary>
            /// 可变提前期类型
            /// </summary>
            public string VarLeadTimeType
            {
                // The type string for VarLeadTime, returned as stored and null if unset.
                get { return (string)VarLeadTimeTypeProperty.GetValue(this.DataEntity); }
                // Last setter, written under "FVarLeadTimeType". Like the others, it changes
                // nothing until SetValue applies it to DataEntity.
                set { this.SetValue(VarLeadTimeTypeProperty, "FVarLeadTimeType", this.DataEntity, value); }
            }
        }
    }
}
