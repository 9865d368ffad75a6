using System;

namespace IxbeNo.FIN.Core.Object.IV
{
    /// <summary>
    /// Currency, exchange rate and decimal places used to round received invoice amounts.
    /// </summary>
    public class ElectronicIVDecimal
    {
        /// <summary>
        /// 组织本位币id
        /// </summary>
        public int masterCurrencyID { get; set; }

        /// <summary>
        /// 汇率类型
        /// </summary>
        public int rateTypeID { get; set; }

        /// <summary>
        /// 汇率
        /// </summary>
        public decimal exchangeRate { get; set; }

        /// <summary>
        /// 单价小数位
        /// </summary>
        public int priceDecimal { get; set; }

        /// <summary>
        /// 金额小数位
        /// </summary>
        public int amountDecimal { get; set; }

        /// <summary>
        /// 本位币单价小数位
        /// </summary>
        public int masterPriceDecimal { get; set; }

        /// <summary>
        /// 本位币金额小数位
        /// </summary>
        public int masterAmountDecimal { get; set; }
    }
}
