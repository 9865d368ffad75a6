/*
 * Maps mixed-flow plan (REM_MixedFlowPlan) bills into the supply result set at header level,
 * producing one row per bill. The Field properties choose the end date, material and production
 * organization. SelectedItems fills the ResultStandar columns with literals where entry data would
 * go: an empty string for the sequence and 0 for the entry id. GetEntryId returns an empty string,
 * because no entry key is selected.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
    /// <summary>
    /// 混流计划单供需
    /// </summary>
    public class REMMixedFlowPlanDataPolicy : AbstractSupplyDataPolicy
    {
        public REMMixedFlowPlanDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        /// <summary>
        /// 单据类型字段
        /// </summary>
        protected override Field BillTypeField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); }
        }

        /// <summary>
        /// 供需日期字段
        /// </summary>
        protected override Field DateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FEndDate"); }
        }

        /// <summary>
        /// 物料字段
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialId"); }
        }

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId"); }
        }

        /// <summary>
        /// Supplies the field keys FSourceBillType and FPlanStatus to the base class through this
        /// override. A new list is returned on each read.
        /// </summary>
        protected override List<string> NeedSelectFilterFields
        {
            get
            {
                return new List<string>() { "FSourceBillType", "FPlanStatus" };
            }
        }

        protected override string MrpMdlNumber
        {
            get { return "MRP_DP_MIXFP_S"; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));

                //单据需要单据行分录处理，filed,别名
                items.Add(string.Format("{0} AS {1}", "''", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                // The literal '' and 0 fill the sequence and entry-id columns, so header rows
                // still carry the full standard column set.
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FPlanTraceNo", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FSecondaryAttr", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                //别名
                items.Add(string.Format("{0} AS {1}", "FBasePlanQuantity", ResultStandar.BusinessQty));
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                // Supply is computed in SQL as FBasePlanQuantity minus FBasePassedInQuantity. For
                // example, 120 less 45 gives 75.
                items.Add(string.Format("{0} AS {1}", "FBasePlanQuantity-FBasePassedInQuantity", ResultStandar.SupplyQty));
                
                return items;
            }
        }

        public override string GetEntryId
        {
            get
            {
                // Returns an empty string, matching the literal entry id 0 selected above.
                return string.Empty;
            }
        }

        protected override string TargetFormId
        {
            get { return "REM_MixedFlowPlan"; }
        }
    }
}
