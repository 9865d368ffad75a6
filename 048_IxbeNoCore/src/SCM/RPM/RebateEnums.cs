/*
 * Defines named key strings for bill and entry properties used in rebate processing, gathered as
 * static members of one class. Each value equals its member name, except three: creatorId maps to
 * "CreatorId", FRPDiscountRate to "RPDiscountRate" and FTaxRate to "TaxRate". The members are
 * static but not readonly or const, so any code that reassigns one changes it for every later
 * reader in the process.
 */
namespace IxbeNo.Core.SCM.RPM
{
    public class RebateEnums
    {
        /// <summary>
        /// Static mutable strings: assigning a new value here affects all code that reads the
        /// member afterwards.
        /// </summary>
        public static string BillNo = "BillNo";
        public static string Remark = "Remark";
        public static string EntryRemark = "EntryRemark";
        public static string RPAmount = "RPAmount";
        public static string AccountBalanceId = "AccountBalanceId";

        /// <summary>
        /// The Old* keys come in pairs with the current Price, Discount, DiscountRate, Amount and
        /// AllAmount keys below.
        /// </summary>
        public static string OldPrice = "OldPrice";
        public static string OldDiscount = "OldDiscount";
        public static string OldDiscountRate = "OldDiscountRate";
        public static string OldAmount = "OldAmount";
        public static string OldAllAmount = "OldAllAmount";

        public static string DocumentStatus = "DocumentStatus";
        public static string CustomerId = "CustomerId";
        public static string OrderCustomerId ="OrderCustomerId";
        public static string DeptId = "DeptId";
        public static string SallerId = "SallerId";
        public static string SalesGroup = "SalesGroup";
        public static string SaleOrgId = "SaleOrgId";
        public static string BizDate = "BizDate";
        public static string MaterialId = "MaterialId";
        public static string AuxPropId = "AuxPropId";
        public static string BaseUnitId = "BaseUnitId";
        public static string UnitId = "UnitId";
        public static string BaseQty = "BaseQty";
        public static string CloseStatus = "CloseStatus";
        public static string Qty = "Qty";
        public static string DiscountRate = "DiscountRate";
        public static string Discount = "Discount";
        public static string Amount = "Amount";
        public static string AllAmount = "AllAmount";
        public static string IsPresent = "IsPresent";
        public static string EntryPriceListId = "EntryPriceListId";
        public static string Price = "Price";
        public static string TaxPrice = "TaxPrice";
        public static string PriceListId = "PriceListId";
        public static string IsInTax = "IsInTax";
        public static string CurrencyId = "CurrencyId";


        public static string PromotionMatchType = "PromotionMatchType";


        public static string Lot = "Lot";
        public static string BomId = "BomId";
        /// <summary>
        /// The member name is lower-case, but the value it holds starts with a capital letter.
        /// </summary>
        public static string creatorId = "CreatorId";

        public static string TerminateStatus = "TerminateStatus";
        public static string FreezeStatus = "FreezeStatus";
        /// <summary>
        /// The F prefix appears only on the member name; the key value leaves it out.
        /// </summary>
        public static string FRPDiscountRate = "RPDiscountRate";
        public static string FTaxRate = "TaxRate";
    }
}
