/*
 * Carries one picked child-material row as plain serializable data: the order entry, bill numbers
 * and sequences, the child material, and its picked quantity in base units.
 */
using System;

namespace IxbeNo.Core.MFG.PRD.PickedMtrl
{
    [Serializable]
    public class PickedMtrlParam
    {
        public long MoEntryId { get; set; }
        public string ChildMtrlNo { get; set; }
        public string ChildMtrlName { get; set; }
        public decimal BasePickedQty { get; set; }
        public string MoBillNo { get; set; }
        public int MoSeq { get; set; }
        public string PpBomBillNo { get; set; }
        public string PpBomEntrySeq { get; set; }
    }
}
