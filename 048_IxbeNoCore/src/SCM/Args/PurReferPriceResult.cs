using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 采购参考价结果集
    /// </summary>
    [Serializable]
    public class PurReferPriceResult
    {
        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 参考价
        /// </summary>
        public decimal ReferPrice { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public long ReferCurrencyId { get; set; }
    }
}
