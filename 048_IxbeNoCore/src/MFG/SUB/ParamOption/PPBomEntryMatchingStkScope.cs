/*
 * Links one BOM entry to a stock and a supplier with an integer weight. SupplierId reads and
 * writes the field supplierMasterId, and all four values start at zero.
 */
namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    public class PPBomEntryMatchingStkScope
    {
        public long PpbomEntryId { get => ppbomEntryId; set => ppbomEntryId = value; }
        public long StockId { get => stockId; set => stockId = value; }
        public long SupplierId { get => supplierMasterId; set => supplierMasterId = value; }
        public int Weight { get => weight; set => weight = value; }

        private long ppbomEntryId;
        private long stockId;
        private long supplierMasterId;
        private int weight;
    }

}
