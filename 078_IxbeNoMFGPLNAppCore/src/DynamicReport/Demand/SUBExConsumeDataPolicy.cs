/*
 * Supplies lines of the form SUB_EXCONSUME to the demand report through the shared demand-data
 * base class. It names the bill type, date, material, stock organization and stock fields, and the
 * columns to select. Nothing is counted as executed, so each selected line counts its full base
 * quantity as demand. No extra join or WHERE condition is added here.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    public class SUBExConsumeDataPolicy : AbstractDemandDataPolicy
    {
        public SUBExConsumeDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        protected override Field BillTypeField => TargetFormMetadata.BusinessInfo.GetField("FBillType");

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDate");

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FStockOrgId");

        /// <summary>
        /// Unlike the sales-order policies, this one also supplies a stock field, the line's
        /// FStockId.
        /// </summary>
        protected override Field StockField => TargetFormMetadata.BusinessInfo.GetField("FStockId");

        protected override List<string> NeedSelectFilterFields => null;

        protected override string MrpMdlNumber => "MRP_DP_SECS_D";
        protected override List<string> SelectedItems
        {
            get
            {
                var items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(string.Format("{0} AS {1}", "FEntity_FSEQ", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitQty", ResultStandar.BusinessQty));
                // Executed is the constant 0, so DemandQty always equals BusinessQty. For example,
                // a line of 12 base units gives business 12 and demand 12.
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitQty", ResultStandar.DemandQty));
                return items;
            }
        }
        protected override string TargetFormId => "SUB_EXCONSUME";
    }
}
