/*
 * Turns repetitive-production material-list rows into MRP demand through the shared demand-policy
 * flow, supplying only the form-specific pieces. The material comes from FSubMaterialID, the
 * demand organization from FPrdOrgId and the finish date from FNeedDate2. Log entries are written
 * under KdCalcDemRemPPbom. The policy passes its pre-execution check only for schemes that are not
 * product-line plans.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;


namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 重复生产用料通用处理，生成需求
    /// </summary>
    [MrpProgressItem("P0062", "10")]
    public class RemPPBOMDataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString(
                        "重复生产用料清单",
                        "015095000018184",
                        SubSystemType.MFG);
            }
        }

        protected override IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass DetialClass
        {
            get
            {
                return Enu_MrpLogDetailClass.KdCalcDemRemPPbom;
            }
        }        
        /// <summary>
        /// The as cast yields null rather than throwing if FSubMaterialID is not a BaseDataField.
        /// </summary>
        protected override BaseDataField MaterialField
        {
            get
            {
                return this.TargetFormMetadata.BusinessInfo.GetField("FSubMaterialID") as BaseDataField;
            }
        }

        protected override Field DemandOrgField
        {
            get
            {
                return this.TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId");

            }
        }

        /// <summary>
        /// Null while TargetFormMetadata is not loaded, otherwise the FNeedDate2 field.
        /// </summary>
        protected override Field BizFinishDateField
        {
            get
            {
                if (TargetFormMetadata != null)
                {
                    return this.TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns true exactly when the scheme is not a product-line plan. It consults neither the
        /// base check nor the run mode.
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            return !this.MrpGlobalDataContext.SchemaDataView.IsProductLinePlan;
        }

        /// <summary>
        /// Adds nothing to the base query preparation.
        /// </summary>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);
        }
    }
}
