/*
 * Parameters for reading inner account balances of one organisation up to an end date, with a list
 * of per-currency closing amounts that starts empty under both constructors.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.SC
{
    public class InnerAccountParameter
    {
        public long OrgID { get; set; }

        public DateTime EndDate { get; set; }

        public List<EndAmountWithCurrency> EndAmountWithCurrencys = new List<EndAmountWithCurrency>();

        public InnerAccountParameter(long orgID)
        {
            this.OrgID = orgID;
            DateTime dateTime = DateTime.MaxValue;
            // With no end date given, it uses the day before DateTime.MaxValue, which lies far in
            // the future without being the maximum itself.
            this.EndDate = dateTime.AddDays(-1.0);
        }

        public InnerAccountParameter(long orgID, DateTime endDate)
        {
            this.OrgID = orgID;
            this.EndDate = endDate;
        }
    }
}
