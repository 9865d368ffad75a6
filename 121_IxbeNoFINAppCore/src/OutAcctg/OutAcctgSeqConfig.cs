// IxbeNo.FIN.App.Core.OutAcctgConfig.OutAcctgSeqConfig (part 121): one configured stock bill of the out-stock
// index (its form id and the cost table out-stock accounting writes), as 128's OutInStockIndexService returns it to 052.
namespace IxbeNo.FIN.App.Core.OutAcctgConfig
{
    public class OutAcctgSeqConfig
    {
        public string BillFromId { get; set; }
        public string CostAcctgTable { get; set; }
    }
}
