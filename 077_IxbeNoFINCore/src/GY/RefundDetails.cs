using System;

namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// Refund line item; member names are lower case with underscores, and any name-based
    /// serializer sees them exactly as written.
    /// </summary>
    public class RefundDetails
    {
        /// <summary>
        /// 数量
        /// </summary>
        public String qty { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public String note { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public String item_id { get; set; }
        /// <summary>
        /// SKU_ID
        /// </summary>
        public String item_sku_id { get; set; }
        /// <summary>
        /// 商品编码
        /// </summary>
        public String item_code { get; set; }
        /// <summary>
        /// SKU编码
        /// </summary>
        public String sku_code { get; set; }
    }
}
