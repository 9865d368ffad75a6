using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// AccountBookId is long while AccountId, DetailId and CurrencyId are int, so those ids must
    /// fit in int range.
    /// </summary>
    [Serializable]
    public class VoucherInfoObject
    {
        /// <summary>
        /// 账簿内码
        /// </summary>
        public long AccountBookId { get; set; }

        /// <summary>
        /// 年
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// 期间
        /// </summary>
        public int Period { get; set; }

        /// <summary>
        /// 科目ID
        /// </summary>
        public int AccountId { get; set; }

        /// <summary>
        /// 明细ID
        /// </summary>
        public int DetailId { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public int CurrencyId { get; set; }
    }
}
