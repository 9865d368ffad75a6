/*
 * Plain settable holder of book, year, period, group and status values, with no logic or
 * validation.
 */
namespace IxbeNo.FIN.Core.Voucher
{
    public class VoucherObject
    {
        public long BookId { get; set; }
        public int Year { get; set; }
        public int Period { get; set; }
        public int GroupId { get; set; }
        public int GroupNo { get; set; }
        public string DocumentStatus { get; set; }
    }
}
