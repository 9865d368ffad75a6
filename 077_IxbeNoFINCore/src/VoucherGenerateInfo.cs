/*
 * Carries voucher generation progress: current bill index, book ID and message text.
 */
namespace IxbeNo.FIN.Core
{
    public class VoucherGenerateInfo
    {
        public int CurrentBillIndex { get; set; }
        public string GenerateProcessMessage { get; set; }

        public long CurrentBookID { get; set; }
        public string GenerateConflictMessage { get; set; }
    }
}
