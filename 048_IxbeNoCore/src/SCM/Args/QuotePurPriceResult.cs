/*
 * Plain result record for a quoted purchase price: supplier, material, purchase and issue
 * organisation ids with master ids, ToQty, price, effective and expiry dates, unit, currency and
 * price ratio.
 */
namespace IxbeNo.Core.SCM.Args
{
    using System;

    public class QuotePurPriceResult
    {
        public long SupplierId { get; set; }

        public long SupplierMasterId { get; set; }

        public long MaterialId { get; set; }

        public long MaterialMasterId { get; set; }

        public long PurchaseOrgId { get; set; }

        public long IssueOrgId { get; set; }

        public decimal ToQty { get; set; }

        public decimal Price { get; set; }

        public DateTime EffectiveDate { get; set; }

        public DateTime ExpiryDate { get; set; }

        public long UnitId { get; set; }

        public long CurrencyId { get; set; }

        public decimal PriceRatio { get; set; }
    }
}
