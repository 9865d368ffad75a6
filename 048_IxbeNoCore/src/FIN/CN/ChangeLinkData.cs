/*
 * Plain data holders. ChangeLinkData pairs a SalOrderNo and a RecBillId with a RecEntry list, and
 * each entry carries an id plus Amount and OverAmount decimals.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.FIN.CN
{
    public class ChangeLinkData 
    {
        public string SalOrderNo { get; set; }

        public long RecBillId { get; set; }
        public List<ChangeLinkDataEntry> RecEntry { get; set; }
    }

    public class ChangeLinkDataEntry 
    {
        public long RecBillEntryId { get; set; }
        public decimal Amount { get; set; }
        public decimal OverAmount { get; set; }
    }
}
