using IxbeNo.Core.SCM.SAL;
using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// All three organization ids default to zero when unset, and nothing here ties them to one
    /// another.
    /// </summary>
    [Serializable]
    public class MobFuncOrgArgs
    {
        /// <summary>
        /// 销售组织
        /// </summary>
        public long SaleOrgId { get; set; }

        /// <summary>
        /// 结算组织
        /// </summary>
        public long SettleOrgId { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrgId { get; set; }
    }
}
