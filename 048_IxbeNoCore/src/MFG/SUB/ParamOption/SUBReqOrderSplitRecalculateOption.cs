/*
 * Serializable record naming a source entry by srcRoID and srcRoEntryId, with four split amounts:
 * quantity, base quantity, yield quantity and base yield quantity.
 */
using System;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    [Serializable()]

    public class SUBReqOrderSplitRecalculateOption
    {
        public long srcRoID { get; set; }
        public long srcRoEntryId { get; set; }
        public decimal splitQty { get; set ; }
        public decimal splitBaseQty { get; set; }
        public decimal splitYieldQty { get; set; }
        public decimal splitBaseYieldQty  { get ; set ; }
    }
}
