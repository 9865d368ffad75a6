/*
 * Generates the "material safe stock" demand for replenishment (ROP) plans, using FUseOrgId of the
 * target form as the demand organization. It runs with an empty log key and logs under the
 * target-form control class.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 采购申请单补货计划"物料安全库存"需求生成策略
    /// </summary>
    [MrpProgressItem("P0070", "10")]
    public class RopMtrlSafeStockDataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString
        {
            get { return string.Empty; }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.TargetForm_Control; }
        }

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

        protected override bool BeforeExecuteDataPolicy()
        {
            // Returns false only for ROP plans, the mirror of SafeStockDataPolicy, which returns
            // true for them.
            return !MrpGlobalDataContext.IsRopPlan;
        }

        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            DemandData demandData = (DemandData)dataEntity;
            // The base step runs while BaseDemandQty is 1, and the record then leaves with
            // BaseDemandQty 0.
            demandData.BaseDemandQty = 1;
            base.PreprocessDataObject(dataEntity, ref bCancel);
            demandData.BaseDemandQty = 0;
        }
    }
}
