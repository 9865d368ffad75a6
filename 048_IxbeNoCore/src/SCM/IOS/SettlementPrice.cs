namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 清结算价格信息实例
    /// </summary>
    public class SettlementPrice
    {

        /// <summary>
        /// 计价单位
        /// </summary>
        public long FPriceUnitID { get; set; }

        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal FSysPrice { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal FPrice { get; set; }

        /// <summary>
        /// 基本单价
        /// </summary>
        public decimal FPriceBase { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public long FCurrencyId { get; set; }

        /// <summary>
        /// 计价数量
        /// </summary>
        public decimal FPriceQty { get; set; }

        /// <summary>
        /// 单价精度
        /// </summary>
        public int FPricedigit { get; set; }

        /// <summary>
        /// 金额精度
        /// </summary>
        public int FAmountdigit { get; set; }

        /// <summary>
        /// 是否含税
        /// </summary>
        public bool FIsIncludedTax { get; set; }

        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal FTaxPrice { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public decimal FTaxRate { get; set; }

        /// <summary>
        /// 价格换算系数，物料计价单位与辅助单位之间的转换关系，生单的时候使用。
        /// </summary>
        public decimal FScaleValue { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool FIsFreeGift { get; set; }
    }
}
