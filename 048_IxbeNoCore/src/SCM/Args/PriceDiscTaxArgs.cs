/*
 * Holds, as plain strings, the keys of bill fields that price, discount and tax handling read,
 * such as material, quantity, price list and tax rate. Every property is an independent string
 * with no default, so any key a caller leaves unset stays null.
 */
using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 价格、折扣、税率相关字段的键
    /// </summary>
    [Serializable]
    public class PriceDiscTaxArgs
    {
        public string AuxPropKey { get; set; }

        public string BillTypeKey { get; set; }

        public string BusinessType { get; set; }

        public string DateKey { get; set; }

        public string DeptKey { get; set; }

        public string DiscountKey { get; set; }

        public string DiscountListKey { get; set; }

        public string EntityKey { get; set; }

        public string EntryTaxRateKey { get; set; }

        public string GroupKey { get; set; }

        public string IsIncludeTaxKey { get; set; }

        /// <summary>
        /// Unlike most members here, this and PricePoint, Provider, SysPrice, UpperPrice,
        /// BusinessType, DocumentStatus and PartnerType carry no Key suffix, yet they are declared
        /// the same way as the key strings.
        /// </summary>
        public string LowerPrice { get; set; }

        public string MaterialKey { get; set; }

        public string OrgKey { get; set; }

        public string PriceCoefficientKey { get; set; }

        public string PriceKey { get; set; }

        public string PriceListKey { get; set; }

        public string PricePoint { get; set; }

        public string QtyKey { get; set; }

        public string Provider { get; set; }

        public string PurchaserOrSalesmanKey { get; set; }

        public string SettleCurrKey { get; set; }

        public string SupplierOrCustomerKey { get; set; }

        public string SysPrice { get; set; }

        public string TaxPriceKey { get; set; }

        public string UpperPrice { get; set; }

        public string DocumentStatus { get; set; }

        public string PartnerType { get; set; }
    }
}
