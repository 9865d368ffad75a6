using System.Collections.Generic;

namespace IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption
{
    /// <summary>
    /// Query option of the planning console (PC platform): the filter's organisations, bill ranges and ids
    /// (057 PCPlatForm.InitQueryOption fills it; ids lists of long, bill-number lists of string, the
    /// organisation/bill-type/status texts as the filter gives them).
    /// </summary>
    public class PCPlatQueryOption
    {
        public string salOrgId { get; set; }
        public List<long> custIds { get; set; }
        public string salBillFrom { get; set; }
        public string salBillTo { get; set; }
        public List<string> salBillNos { get; set; }
        public List<long> salRangeEntryIds { get; set; }

        public string fcOrgIds { get; set; }
        public List<long> fcCustIds { get; set; }
        public string fcBillFrom { get; set; }
        public string fcBillTo { get; set; }
        public List<string> foBillNos { get; set; }
        public List<long> foRangeEntryIds { get; set; }

        public string prdOrgIds { get; set; }
        public string moBillFrom { get; set; }
        public string moBillTo { get; set; }
        public List<long> workShopIds { get; set; }
        public string moBillTypeIds { get; set; }
        public List<string> moBillNos { get; set; }
        public List<long> moRangeEntryIds { get; set; }
        public List<long> moEntryIds { get; set; }

        public string subOrgIds { get; set; }
        public string subBillFrom { get; set; }
        public string subBillTo { get; set; }
        public List<long> supplierIds { get; set; }
        public string subBillTypeIds { get; set; }
        public List<string> subBillNos { get; set; }
        public List<long> subRangeEntryIds { get; set; }
        public List<long> subEntryIds { get; set; }

        public List<long> mtrlIds { get; set; }
        public List<long> planIds { get; set; }
        public bool isExpandMtrl { get; set; }
        /// <summary>The order document statuses, quoted for an IN list ("A','B").</summary>
        public string documentStatus { get; set; }
        /// <summary>The order statuses, quoted for an IN list.</summary>
        public string orderStatus { get; set; }
    }
}
