using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BomCost
{
    /// <summary>
    /// 参数集合包
    /// </summary>
    public class PurPriceArgsPackage
    {
        /// <summary> 是否忽略业务类别 </summary>
        public bool IsIgnoreBusinessType;
        /// <summary>
        /// Used together with IsIgnoreBusinessType.
        /// </summary>
        public string BusinessType { get; set; }
        public long HeadPriceListId { get; set; }
        /// <summary> 排除供应商 </summary>
        public HashSet<string> ExcSupplierIds { get; set; }

        /// <summary>
        /// BOM使用组织
        /// </summary>
        public long BomUseOrgId { get; set; }

        /// <summary>
        /// 是否子项加工费
        /// </summary>
        public bool IsSubProcessFee { get; set; }

        /// <summary>
        /// 参数包集合
        /// </summary>
        public List<PurPriceArgs> PriceArgs = new List<PurPriceArgs>();
    }
}
