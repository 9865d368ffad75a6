/*
 * Holds one balance row as plain settable properties. The keys are account book, year, period,
 * detail, currency, account, level and parent. The figures are begin balance, period debit and
 * credit, year-to-date debit and credit, and end balance, each as a pair with and without a For
 * suffix. Nothing here computes or checks them, so the end balance equals begin plus movements
 * only if the code filling the object makes it so.
 */
using System;

namespace IxbeNo.FIN.Core.Object.BizVoucher
{
    /// <summary>
    /// Marked serializable so whole instances can go through .NET serialization; the two sibling
    /// balance classes lack this mark.
    /// </summary>
    [Serializable]
    public class VoucherBalanceInfo
    {
        public int FAccountBookID
        {
            get;
            set;
        }

        public int FYear
        {
            get;
            set;
        }

        public int Period
        {
            get;
            set;
        }

        public int FDetailID
        {
            get;
            set;
        }

        public int FCurrencyID
        {
            get;
            set;
        }

        /// <summary>
        /// Account and parent ids are long here, while every other key is int.
        /// </summary>
        public long FAccountID
        {
            get;
            set;
        }

        public int FLevel
        {
            get;
            set;
        }

        public long FParentID
        {
            get;
            set;
        }

        public decimal FBeginBalanceFor
        {
            get;
            set;
        }

        public decimal FBeginBalance
        {
            get;
            set;
        }

        public decimal FDebitFor
        {
            get;
            set;
        }

        public decimal FDebit
        {
            get;
            set;
        }

        public decimal FCreditFor
        {
            get;
            set;
        }

        public decimal FCredit
        {
            get;
            set;
        }

        public decimal FYtdDebitFor
        {
            get;
            set;
        }

        public decimal FYtdDebit
        {
            get;
            set;
        }

        public decimal FYtdCreditFor
        {
            get;
            set;
        }

        public decimal FYtdCredit
        {
            get;
            set;
        }

        public decimal FEndBalanceFor
        {
            get;
            set;
        }

        public decimal FEndBalance
        {
            get;
            set;
        }
    }
}
