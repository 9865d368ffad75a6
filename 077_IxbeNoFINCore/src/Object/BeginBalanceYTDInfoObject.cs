using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// Fields ending in For hold the original currency and their partners hold the base currency.
    /// Each amount is stored separately, and nothing converts one into the other.
    /// </summary>
    [Serializable]
    public class BeginBalanceYTDInfoObject
    {
        /// <summary>
        /// 年初余额原币
        /// </summary>
        public decimal BeginBalanceFor { get; set; }

        /// <summary>
        /// 年初余额本位币
        /// </summary>
        public decimal BeginBalance { get; set; }

        /// <summary>
        /// 借方累计发生额原币
        /// </summary>
        public decimal YTDDebitFor { get; set; }

        /// <summary>
        /// 借方累计发生额本位币
        /// </summary>
        public decimal YTDDebit { get; set; }

        /// <summary>
        /// 贷方累计发生额原币
        /// </summary>
        public decimal YTDCreditFor { get; set; }

        /// <summary>
        /// 贷方累计发生额本位币
        /// </summary>
        public decimal YTDCredit { get; set; }
    }

    /// <summary>
    /// Qty is in the entry unit and BaseUnitQty in the base unit. Both are stored as given and not
    /// converted here.
    /// </summary>
    [Serializable]
    public class BeginBalanceYTDQtyInfoObject
    {
        /// <summary>
        /// 年初余额数量
        /// </summary>
        public decimal BeginQty { get; set; }

        /// <summary>
        /// 年初余额基本数量
        /// </summary>
        public decimal BeginBaseUnitQty { get; set; }

        /// <summary>
        /// 借方累计发生额数量
        /// </summary>
        public decimal YTDDebitQty { get; set; }

        /// <summary>
        /// 借方累计发生额基本数量
        /// </summary>
        public decimal YTDDebitBaseUnitQty { get; set; }

        /// <summary>
        /// 贷方累计发生额数量
        /// </summary>
        public decimal YTDCreditQty { get; set; }

        /// <summary>
        /// 贷方累计发生额基本数量
        /// </summary>
        public decimal YTDCreditBaseUnitQty { get; set; }
    }

    /// <summary>
    /// Holds one amount for debit and credit each, in both currencies, together with the account
    /// level and its parent, so rows can be rolled up.
    /// </summary>
    [Serializable]
    public class DebitCreditInfoObject
    {
        /// <summary>
        /// 发生额原币
        /// </summary>
        public decimal DebitFor { get; set; }

        /// <summary>
        /// 发生额本位币
        /// </summary>
        public decimal Debit { get; set; }

        /// <summary>
        /// The credit counterpart of DebitFor and Debit, in original and base currency.
        /// </summary>
        public decimal CreditFor { get; set; }

        public decimal Credit { get; set; }

        /// <summary>
        /// 会计科目级次
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 父科目ID
        /// </summary>
        public int ParentId { get; set; }
    }

    /// <summary>
    ///  科目余额对象
    /// </summary>
    [Serializable]
    public class BalanceInfoObject
    {
        /// <summary>
        /// 年初余额原币
        /// </summary>
        public decimal BeginBalanceFor { get; set; }

        /// <summary>
        /// 年初余额本位币
        /// </summary>
        public decimal BeginBalance { get; set; }

        /// <summary>
        /// 借方发生额原币
        /// </summary>
        public decimal DebitFor { get; set; }

        /// <summary>
        /// 借方发生额本位币
        /// </summary>
        public decimal Debit { get; set; }

        /// <summary>
        /// 贷方发生额原币
        /// </summary>
        public decimal CreditFor { get; set; }

        /// <summary>
        /// 贷方发生额本位币
        /// </summary>
        public decimal Credit { get; set; }

        /// <summary>
        /// 借方累计发生额原币
        /// </summary>
        public decimal YTDDebitFor { get; set; }

        /// <summary>
        /// 借方累计发生额本位币
        /// </summary>
        public decimal YTDDebit { get; set; }

        /// <summary>
        /// 贷方累计发生额原币
        /// </summary>
        public decimal YTDCreditFor { get; set; }

        /// <summary>
        /// 贷方累计发生额本位币
        /// </summary>
        public decimal YTDCredit { get; set; }

        /// <summary>
        /// 期末余额原币
        /// </summary>
        public decimal EndBalanceFor { get; set; }

        /// <summary>
        /// 期末余额本位币
        /// </summary>
        public decimal EndBalance { get; set; }
    }

    /// <summary>
    /// 科目数量余额对象
    /// </summary>
    [Serializable]
    public class BalanceQtyInfoObject
    {

        /// <summary>
        /// 年初余额数量
        /// </summary>
        public decimal BeginQty { get; set; }

        /// <summary>
        /// 年初余额基本数量
        /// </summary>
        public decimal BeginBaseUnitQty { get; set; }

        /// <summary>
        /// 借方发生额数量
        /// </summary>
        public decimal DebitQty { get; set; }

        /// <summary>
        /// 借方发生额基本数量
        /// </summary>
        public decimal DebitBaseUnitQty { get; set; }

        /// <summary>
        /// 贷方发生额数量
        /// </summary>
        public decimal CreditQty { get; set; }

        /// <summary>
        /// 贷方发生基本数量
        /// </summary>
        public decimal CreditBaseUnitQty { get; set; }

        /// <summary>
        /// 借方累计发生额数量
        /// </summary>
        public decimal YTDDebitQty { get; set; }

        /// <summary>
        /// 借方累计发生额基本数量
        /// </summary>
        public decimal YTDDebitBaseUnitQty { get; set; }

        /// <summary>
        /// 贷方累计发生额数量
        /// </summary>
        public decimal YTDCreditQty { get; set; }

        /// <summary>
        /// 贷方累计发生额基本数量
        /// </summary>
        public decimal YTDCreditBaseUnitQty { get; set; }

        /// <summary>
        /// 期末余额数量
        /// </summary>
        public decimal EndQty { get; set; }

        /// <summary>
        /// 期末余额基本数量
        /// </summary>
        public decimal EndBaseUnitQty { get; set; }
    }

    /// <summary>
    /// 凭证数量对象
    /// </summary>
    [Serializable]
    public class VoucherQtyInfoObject
    {
        /// <summary>
        /// 借方数量
        /// </summary>
        public decimal DebitBaseUnitQty { get; set; }

        /// <summary>
        /// 贷方数量
        /// </summary>
        public decimal CreditBaseUnitQty { get; set; }

        /// <summary>
        /// 借方数量
        /// </summary>
        public decimal DebitQty { get; set; }

        /// <summary>
        /// 贷方数量
        /// </summary>
        public decimal CreditQty { get; set; }

        /// <summary>
        /// 会计科目级次
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 父科目ID
        /// </summary>
        public int ParentId { get; set; }
    }
}
