/*
 * Supplies MRP demand from reserve bills. The demand organization, material and demand date are
 * mapped to FDEMANDORGID, FMATERIALID and FDemandDate, and loaded rows are restricted to status C.
 * The policy passes its pre-execution check only in KeepChanged run mode. Log entries use the
 * SO_ORDERLINE detail class.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Core.Metadata.FieldElement;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 预留单需求处理
    /// </summary>
    [MrpProgressItem("P0019", "20")]
    public class ReserveBillDataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString(
                        "预留单",
                        "015095000003394",
                        SubSystemType.MFG);
            }
        }

        protected override Field DemandOrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDEMANDORGID"); }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.SO_ORDERLINE; }
        }

        protected override BaseDataField MaterialField
        {
            // This is a direct cast, so it throws if FMATERIALID is not a BaseDataField.
            get { return (BaseDataField)this.TargetFormMetadata.BusinessInfo.GetField("FMATERIALID"); }
        }

        protected override Field BizFinishDateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDemandDate"); }
        }

        protected override bool BeforeExecuteDataPolicy()
        {
            // Returns true only for KeepChanged, and the base check is not consulted.
            return this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KeepChanged;
        }

        protected override string FilterString
        {
            get
            {
                // 单据状态为已审核
                var strFilter = base.FilterString;
                // The condition is appended to the base filter text: a base of 'X' becomes 'X AND
                // <status column>='C' '. DocumentStatusField must be non-null here.
                strFilter += string.Format(" AND {0}='C' ", this.DocumentStatusField.FieldName);
                return strFilter;
            }
        }
    }
}
