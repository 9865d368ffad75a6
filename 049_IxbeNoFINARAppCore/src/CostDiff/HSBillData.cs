/*
 * Plain data holder for one costed row, with properties for form, accounting system, finance org,
 * policy, source bill and entry ids, cost amount and base quantity, and no logic of its own.
 */
namespace IxbeNo.FIN.AR.App.Core.CostDiff
{
    public class HSBillData
    {
        public string FOUTFORMID { get; set; }

        public long FACCTSYSTEMID { get; set; }

        public long FFINORGID { get; set; }

        public long FACCTPOLICYID { get; set; }

        public long FBILLIDSRC { get; set; }

        public long FBILLENTRYID { get; set; }

        public decimal FCOSTAMT { get; set; }

        public decimal FBASEQTY { get; set; }
    }
}
