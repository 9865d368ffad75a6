/*
 * Holds one quantity balance row with the same int keys as VoucherBalanceProfitInfo and quantities
 * laid out like the amounts of VoucherBalanceInfo: begin, period debit and credit, year-to-date
 * debit and credit, and end. Like the others it only stores values and is not marked serializable.
 */
using System;

namespace IxbeNo.FIN.Core.Object.BizVoucher
{
    public class VoucherBalanceQtyInfo
    {
        public int AccountBookID
        {
            get;
            set;
        }

        public int Year
        {
            get;
            set;
        }

        public int Period
        {
            get;
            set;
        }

        public int DetailID
        {
            get;
            set;
        }

        public int CurrencyID
        {
            get;
            set;
        }

        public int AccountID
        {
            get;
            set;
        }

        public int Level
        {
            get;
            set;
        }

        public int ParentID
        {
            get;
            set;
        }

        /// <summary>
        /// Each figure has a BaseUnitQty form and a plain Qty form; nothing here converts between
        /// them or keeps them in step.
        /// </summary>
        public decimal BeginBaseUnitQty
        {
            get;
            set;
        }

        public decimal BeginQty
        {
            get;
            set;
        }

        public decimal DebitBaseUnitQty
        {
            get;
            set;
        }

        public decimal DebitQty
        {
            get;
            set;
        }

        public decimal CreditBaseUnitQty
        {
            get;
            set;
        }

        public decimal CreditQty
        {
            get;
            set;
        }

        public decimal YtdDebitBaseUnitQty
        {
            get;
            set;
        }

        public decimal YtdDebitQty
        {
            get;
            set;
        }

        public decimal YtdCreditBaseUnitQty
        {
            get;
            set;
        }

        public decimal YtdCreditQty
        {
            get;
            set;
        }

        /// <summary>
        /// End quantities are stored, not derived, so they agree with begin plus movements only if
        /// the filling code sets them that way.
        /// </summary>
        public decimal EndBaseUnitQty
        {
            get;
            set;
        }

        public decimal EndQty
        {
            get;
            set;
        }
    }
}
