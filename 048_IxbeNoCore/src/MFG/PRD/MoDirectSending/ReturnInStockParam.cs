/*
 * Holds one quantity, a type string, an entry id and a row id, with no behaviour.
 */
namespace IxbeNo.Core.MFG.PRD.MoDirectSending
{
    public class ReturnInStockParam
    {
        public decimal basePrdRealQty { get; set; }

        public string stockInStockType { get; set; }

        public long rptEntryId { get; set; }

        public string stockInRowId { get; set; }
    }
}
