/*
 * Carries an external account's current and available balance, its opening bank and account
 * number, all as strings, so no numeric parsing happens here.
 */
using System;

namespace IxbeNo.FIN.Core.Object.SC
{
    public class OuterBalanceResult
    {
        // Properties
        public string CurrentBalance { get; set; }

        public string AvailableBalance { get; set; }

        public string OpenBank { get; set; }

        public string BankAccountNo { get; set; }
    }
}
