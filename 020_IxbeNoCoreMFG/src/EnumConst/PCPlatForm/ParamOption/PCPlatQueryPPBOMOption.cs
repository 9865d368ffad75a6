using System.Collections.Generic;

namespace IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption
{
    /// <summary>Query option of the planning console's component lists (PPBOM rows of production and subcontract orders).</summary>
    public class PCPlatQueryPPBOMOption
    {
        public List<long> moEntryIds { get; set; }
        public List<long> subEntryIds { get; set; }
        public List<long> prdPPBOMEntryIds { get; set; }
        public List<long> subPPBOMEntryIds { get; set; }
        public List<long> materialIds { get; set; }
    }
}
