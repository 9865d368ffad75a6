/*
 * Holds one child demand taken from a BOM entry: the source demand bill, the BOM entry id and the
 * demanded quantity, all set by the constructor and still settable afterwards.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    public class BomChildDemandInfo
    {
        public BomChildDemandInfo(OriBillInfo srcDemandBillInfo, long bomEntryId, decimal demandQty)
        {
			this.SrcDemandBillIno = srcDemandBillInfo;
			this.BomEntryId = bomEntryId;
			this.DemandQty = demandQty;
        }

		public OriBillInfo SrcDemandBillIno { get; set; }

		public long BomEntryId { get; set; }

		public decimal DemandQty { get; set; }
    }
}
