/*
 * A serializable carrier of one rebate account amount, keyed by sales and finance organization,
 * customer, order customer, account and currency ids.
 */
using System;

namespace IxbeNo.Core.SCM.RPM
{
    [Serializable]
    public class ReturnProfitAccountInfo
    {
        public long SaleOrgID { get; set; }
        public long FinOrgID { get; set; }
        public long CustomerID { get; set; }
        public long OrderCustomerID { get; set; }
        public long AccountID { get; set; }
        public decimal Amount { get; set; }
        public long CurrencyID { get; set; }
    }
}
