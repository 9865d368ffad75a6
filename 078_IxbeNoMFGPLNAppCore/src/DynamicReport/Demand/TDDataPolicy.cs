/*
 * Supplies direct stock transfer lines to the demand report through the shared demand-data base
 * class. It names the bill type, date, material, stock-out organization and source stock fields,
 * and the columns to select. Nothing is counted as executed, so each line's full base quantity is
 * demand. No extra join or WHERE condition is added here.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    public class TDDataPolicy : AbstractDemandDataPolicy
    {
        public TDDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        protected override Field BillTypeField => TargetFormMetadata.BusinessInfo.GetField("FBillTypeID");

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDate");

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

        /// <summary>
        /// Organization and stock are taken from the outgoing side: the stock-out organization and
        /// the source stock.
        /// </summary>
        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FStockOutOrgId");

        protected override Field StockField => TargetFormMetadata.BusinessInfo.GetField("FSrcStockId");

        protected override List<string> NeedSelectFilterFields => null;

        protected override string MrpMdlNumber => "MRP_DP_TD_D";
        protected override List<string> SelectedItems
        {
            get
            {
                var items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(string.Format("{0} AS {1}", "FBillEntry_FSeq", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(string.Format("{0} AS {1}", "FBillEntry_FEntryID", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                items.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.BusinessQty));
                // Executed is the constant 0, so DemandQty equals BusinessQty. For example, a
                // transfer of 20 base units gives demand 20.
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                items.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.DemandQty));
                return items;
            }
        }
        protected override string TargetFormId => "STK_TransferDirect";
    }
}
