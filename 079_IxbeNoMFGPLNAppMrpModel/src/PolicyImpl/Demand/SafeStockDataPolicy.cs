/*
 * Generates material safe-stock demand for non-ROP plans from materials whose FCsdSafeStock
 * control flag is '1'. BeforeExecuteDataPolicy decides whether the policy applies and also loads
 * the SafeStockPriority profile that PreprocessDataObject reads later. A fetched row is cancelled
 * if it is a purchase-service material, or a CTO material in ROP run mode. Otherwise it is
 * adjusted for supplier management and passed to the base preprocessing. It then gets a priority,
 * an owner and, when lead dates are required, a demand date shifted by the material's lead times
 * on a work calendar.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 物料安全库存需求生成策略
    /// </summary>
    [MrpProgressItem("P0021", "10")]
    public class SafeStockDataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString
        {
            get
            {
                return string.Empty;
            }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get
            {
                return Enu_MrpLogDetailClass.TargetForm_Control;
            }
        }

        /// <summary>
        /// Set only on the non-ROP path of BeforeExecuteDataPolicy from the MFG_PLNParam profile,
        /// and compared with "H" in PreprocessDataObject to choose the demand priority.
        /// </summary>
        private string SafeStockPriority { get; set; }

        /// <summary>
        /// 需求组织字段
        /// </summary>
        protected override Field DemandOrgField
        {
            get
            {
                return TargetFormMetadata.BusinessInfo.GetField("FUseOrgId");
            }
        }

        /// <summary>
        /// 补货和和物料安库计划，不生成物料安全库存需求
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy()
        {
            if (!MrpGlobalDataContext.IsRopPlan)
            {
                // Organization 0 is passed, and "H" is the default when the profile has no value.
                this.SafeStockPriority = AppServiceContext.CommonService.GetSystemProfile<string>(Context, 0L, "MFG_PLNParam", "SafeStockPriority", "H");

                // For non-ROP plans the result is true only when safe stock quantity is not
                // considered and ForceOverlay is on; ROP plans always get true, the case the
                // summary says generates no demand.
                return !this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdSafeStockQty
                    &&
                    (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay);
            }
            return true;
        }

        /// <summary>
        /// 物料库存控制，启用安全库存控制
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <param name="materialTableNameAs"></param>
        /// <returns></returns>
        protected override string OnPrepareMaterialControlFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            // 使用物料控制
            return string.Format(" and {0}.{1} ='1' ", materialTableNameAs, "FCsdSafeStock");
        }

        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            DemandData demandData = (DemandData)dataEntity;
            var materialData = (MrpMaterialDataForDSView)MrpGlobalDataContext.DSMaterialItems[demandData.MaterialId_Id];
            // 采购服务 BD_MATERIAL.FErpClsID=13 不生成需求
            if (materialData.ErpClsId.Equals("13"))
            {
                bCancel = true;
            }
            // Returns when this call cancelled the row or the caller already had.
            if (bCancel)
            {
                return;
            }

            // ROP补货计划，根据调度策略过滤需求
            bCancel = this.FilterRopDemandByDs(materialData);
            if (bCancel)
            {
                return;
            }

            // 3.生成需求之前处理数据一些数据
            // 采购计划外部清单，供应来源为供应商管理，扩展控制为供应商管理
            if (materialData.SupplyManagerId > 0)
            {
                // Supplier-managed materials get the SupplyAdmin extension control before their
                // instock and supply organizations are cleared for the base step.
                MrpNetCalcUtil.AddDemandExtendAttribute(demandData, Enu_MrpDemandExtendControl.SupplyAdmin);
                // 请购单:需求组织和需求库存组织清除，服务端生成数据后又重新赋值为供应商的BOS组织
                demandData.InstockOrgId_Id = 0;
                demandData.SupplyOrgId_Id = 0;
            }

            base.PreprocessDataObject(dataEntity, ref bCancel);

            DemandData safeStockDemand = (DemandData)dataEntity;
            // The comparison ignores case, so "h" also gives priority 100; any other value gives
            // -1.
            if (StringUtils.EqualsIgnoreCase(this.SafeStockPriority, "H"))
            {
                safeStockDemand.Priority = 100;
            }
            else
            {
                safeStockDemand.Priority = -1;
            }

            safeStockDemand.OwnerTypeId = "BD_OwnerOrg";
            // The owner is the demand organization as it stands on the record after the base step.
            safeStockDemand.OwnerId_Id = safeStockDemand.DemandOrgId_Id;

            if (this.MrpMetadataContext.SafeStockNeedLeadDate)
            {
                MaterialData demandMaterial = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(safeStockDemand.MaterialId_Id);
                if (!ObjectUtils.IsNullOrEmpty(demandMaterial))
                {
                    // 基本前置期
                    decimal fixLeadTime = (demandMaterial.CheckLeadTime) / (decimal)demandMaterial.CheckLeadTimeType.ToEnumValue(1);

                    // fixLeadTime here is CheckLeadTime divided by the divisor for its type, and
                    // varLeadTime carries that value into the offset sum as its last addend.
                    decimal varLeadTime = fixLeadTime;

                    // 变动前置期批量
                    decimal varLeadTimeLotSize = ((demandMaterial.VarLeadTimeLotSize == 0) ? 1 : demandMaterial.VarLeadTimeLotSize);

                    // 取上整
                    long daysOffSet = Decimal.ToInt64(Math.Ceiling(demandMaterial.FixLeadTime / (decimal)demandMaterial.FixLeadTimeType.ToEnumValue(1) +
                        safeStockDemand.BaseDemandQty * (demandMaterial.VarLeadTime / (decimal)demandMaterial.VarLeadTimeType.ToEnumValue(1)) / varLeadTimeLotSize + varLeadTime));
                    // daysOffSet is the ceiling of fixed lead time plus BaseDemandQty times
                    // variable lead time per lot plus the check lead time. With all divisors 1,
                    // FixLeadTime 3, VarLeadTime 1, lot size 0 (treated as 1 so the division
                    // cannot be by zero), BaseDemandQty 2.5 and CheckLeadTime 2, it is ceil(3 +
                    // 2.5 + 2) = 8.
                    long workCalId;
                    // A calendar already on the record is looked up first at the organization
                    // layer; otherwise the search starts from 0.
                    if (safeStockDemand.WorkCalId_Id > 0)
                    {
                        workCalId = MrpDSDataUtil.FindWorkCalId(this.MrpGlobalDataContext, safeStockDemand.WorkCalId_Id, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan);
                    }
                    else
                    {
                        workCalId = 0L;
                    }
                    if (workCalId == 0)
                    {
                        // 采供关系 > 调度需求组织 > 默认
                        workCalId = MrpDSDataUtil.FindWorkCalId(this.MrpGlobalDataContext, safeStockDemand.SupplyOrgId_Id, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan);
                        if (workCalId == 0)
                        {
                            workCalId = MrpDSDataUtil.FindWorkCalId(this.MrpGlobalDataContext, safeStockDemand.DemandOrgId_Id, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan);
                        }
                    }
                    // The date is moved only when the offset is nonzero, a calendar was found and
                    // the record has a demand date; it becomes the work date GetWorkDate returns
                    // for that date, offset and calendar.
                    if (daysOffSet != 0 && workCalId > 0 && !ObjectUtils.IsNullOrEmpty(safeStockDemand.DemandDate))
                    {
                        safeStockDemand.DemandDate = MFGCalendarHelperUtil.GetWorkDate(Context,
                            safeStockDemand.DemandDate.Value,
                            daysOffSet,
                            workCalId,
                            safeStockDemand.DemandDate,
                            false);
                    }
                }
            }
        }

        /// <summary>
        /// 过滤需求
        /// </summary>
        protected virtual bool FilterRopDemandByDs(MrpMaterialDataForDSView materialRow)
        {
            bool filter = false;
            // Only ROP-plan run mode filters, and only materials whose order strategy is CTO are
            // cancelled; the method is virtual, so subclasses can change the rule.
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.RopPlan)
            {
                var orderStrategy = this.GetOrderStrategy(materialRow);
                if (orderStrategy == Enu_OrderStrategy.CTO)
                {
                    filter = true;
                }
            }

            return filter;
        }

        private Enu_OrderStrategy GetOrderStrategy(MrpMaterialDataForDSView materialRow)
        {
            Enu_OrderStrategy orderStrategy = Enu_OrderStrategy.MTS;
            // Enum.TryParse converts OrderPolicy by member name or numeric text, matching names
            // case-sensitively.
            Enum.TryParse(materialRow.OrderPolicy, out orderStrategy);

            return orderStrategy;
        }
    }
}
