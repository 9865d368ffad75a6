/*
 * Holds one currency's closing amount for one inner account; the constructor sets all three values
 * to zero, which equals their defaults.
 */
using System;

namespace IxbeNo.FIN.Core.Object.SC
{
    public class EndAmountWithCurrency
    {
        public EndAmountWithCurrency()
        {
            this.CurrencyID = ((long)0);
            this.CurrentEndAmount = (decimal)0;
            this.InnerAccountID = (long)0;
        }

        public long CurrencyID { get; set; }

        public decimal CurrentEndAmount { get; set; }

        public long InnerAccountID { get; set; }
    }
}
