using System;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 采购订单属性实体类
    /// 说明：用于内部使用，AB测试，LINQ查询
    /// </summary>
    [Serializable]
    public class PurOrderData
    {
        /// <summary>
        /// 采购组织
        /// </summary>
        public long PurchaseOrgId { get; set; }

        /// <summary>
        /// 采购订单内码
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public long EtySupplierId { get; set; }

        /// <summary>
        /// 本位币价税合计
        /// </summary>
        public decimal AllAmount_LC { get; set; }

        /// <summary>
        /// 计量单位ID
        /// </summary>
        public long FUNITID { get; set; }

        /// <summary>
        /// 基本计量单位数量
        /// </summary>
        public decimal BaseUnitQty { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime OrderDate { get; set; }
    }
}
