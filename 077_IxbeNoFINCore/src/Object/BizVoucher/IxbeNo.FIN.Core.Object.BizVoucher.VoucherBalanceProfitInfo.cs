/*
 * Holds one balance row keyed like VoucherBalanceInfo but with only an amount pair for the period
 * and one for the year to date, with no begin, end or debit and credit split. All keys are int,
 * including AccountID and ParentID, which are long in VoucherBalanceInfo, so copying between the
 * two needs a conversion; the class is not marked serializable.
 */
using System;

namespace IxbeNo.FIN.Core.Object.BizVoucher
{
    public class VoucherBalanceProfitInfo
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

        public decimal AmountFor
        {
            get;
            set;
        }

        public decimal Amount
        {
            get;
            set;
        }

        public decimal YtdAmountFor
        {
            get;
            set;
        }

        public decimal YtdAmount
        {
            get;
            set;
        }
    }
}
