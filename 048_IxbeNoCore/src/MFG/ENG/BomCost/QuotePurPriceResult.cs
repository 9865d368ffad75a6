using System;

namespace IxbeNo.Core.MFG.ENG.BomCost
{
    /// <summary>
    /// 报价单获取采购价格返回参数
    /// </summary>
    public class QuotePurPriceResult
    {
        /// <summary>
        /// 到数量
        /// </summary>
        public decimal ToQty { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 比例
        /// </summary>
        public decimal PriceRatio { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料主键ID
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 采购组织
        /// </summary>
        public long PurchaseOrgId { get; set; }

        /// <summary>
        /// 收货组织
        /// </summary>
        public long IssueOrgId { get; set; }

        /// <summary>
        /// 供应商主键ID
        /// </summary>
        public long SupplierMasterId { get; set; }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public long SupplierId { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime EffectiveDate { get; set; }
        
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime ExpiryDate { get; set; }
    }
}
