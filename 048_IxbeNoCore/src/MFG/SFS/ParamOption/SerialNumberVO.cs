/*
 * Holds a serial number together with its lot, stock and stock location, each as an id plus text;
 * the class has no behaviour, and its strings start null.
 */
namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    public class SerialNumberVO
    {
        public long SNId { get; set; }

        public string SNNumber { get; set; }

        public long LotId { get; set; }

        public string LotText { get; set; }
         
        public long StockId { get; set; }

        public string StockNumber { get; set; } 

        public long StockLocId { get; set; }

        public string StockLocIdNumber { get; set; }
    }
}
