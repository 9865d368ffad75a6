/*
 * Holds one actual quantity, two entry ids and two row-id strings in settable properties, with no
 * behaviour.
 */
namespace IxbeNo.Core.MFG.PRD.MoDirectSending
{
    public class ReturnPickMtrlParam
    {
        public decimal baseActualQty { get; set; }

        public long ppbomEntryId { get; set; }

        public long parentMoRptEntryId { get; set; }

        public string pickMtrlRowId { get; set; }

        public string parentRowId { get; set; }
    }
}
