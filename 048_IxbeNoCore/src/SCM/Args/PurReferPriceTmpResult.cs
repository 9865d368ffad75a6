using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 采购参考价结果集
    /// </summary>
    [Serializable]
    public class PurReferPriceTmpResult : PurReferPriceResult
    {
        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime ApproveDate { get; set; }

        /// <summary>
        /// 采购组织
        /// </summary>
        public long PurchaseOrgId { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public long SupplieId { get; set; }

        /// <summary>
        /// 供应商主数据
        /// </summary>
        public long SupplierMasterId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料主数据
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal TaxPrice { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 价税合计
        /// </summary>
        public decimal AllAmount { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string Lot { get; set; }
    }
}
