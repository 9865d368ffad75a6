using System;

namespace IxbeNo.Core.SCM.STK.SP
{
    /// <summary>
    /// 选单通用参数
    /// </summary>
    [Serializable]
    public class SelBomBillParam
    {
        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrgId { get; set; }
        /// <summary>
        /// 生产组织
        /// </summary>
        public long PrdOrgId { get; set; }
        /// <summary>
        /// 货主类型
        /// </summary>
        public string OwnerType { get; set; }
        /// <summary>
        /// 货主
        /// </summary>
        public long OwnerId { get; set; }
    }
}
