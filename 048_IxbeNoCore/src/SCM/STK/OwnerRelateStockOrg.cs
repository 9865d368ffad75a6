using System.Collections.Generic;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 货主组织与所服务库存组织范围
    /// </summary>
    public class OwnerRelateStockOrg
    {
        /// <summary>
        /// 货主组织Id
        /// </summary>
        public long OwnerOrgId{ get; set; }
        /// <summary>
        /// 被货主组织服务的库存组织Id集合
        /// </summary>
        public List<long> StockOrgIds { get; set; }
    }
}
