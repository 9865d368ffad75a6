/*
 * Loads the form metadata for plan orders, requirement orders and reserve links, each as a "PLN_"
 * base form and a separate "MRP_" form. The three Clean methods have empty bodies, so cleaning
 * leaves the loaded metadata and its tables untouched.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.MFG.App;
namespace IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy.Mrp
{
    public class MRPDynamicMeta : AbstractMrpDynamicMeta
    {
        public override void InitPlanOrderMetadata(Context ctx, long tableSuffix)
        {
            // The PLN_PLANORDER result is assigned to both PlanOrderMetadata and
            // PlanOrderMetadata_Ori, so both hold the same returned value until one of them is
            // reassigned.
            PlanOrderMetadata_Ori = (PlanOrderMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_PLANORDER"));
            PlanOrderMetadata_Mrp = AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_PLANORDER");
        }

        public override void InitROMetadata(Context ctx, long tableSuffix)
        {
            // Same pattern as the plan order: one load fills both the current and the _Ori
            // property.
            RequirementOrderMetadata_Ori = (RequirementOrderMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_REQUIREMENTORDER"));
            RequirementOrderMetadata_Mrp = AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_REQUIREMENTORDER");
        }

        public override void InitReserveLinkMetadata(Context ctx, long tableSuffix)
        {
            ReserveLinkMeta_Ori = (ReserveLinkMeta = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_RESERVELINK"));
            ReserveLinkMetaData_MRP = AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_RESERVELINK");
        }

        public override void CleanPlanOrderMetaTable(Context ctx, FormMetadata planOrderMetadata)
        {
        }

        public override void CleanROMetaTable(Context ctx, FormMetadata roMetadata)
        {
        }

        public override void CleanReserveLinkMetaTable(Context ctx, FormMetadata reserveLinkMetadata)
        {
        }
    }
}
