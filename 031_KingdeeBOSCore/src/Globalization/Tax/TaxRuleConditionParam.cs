/*
 * Holds the values a tax rule lookup is matched against: bill and bill type, material and
 * supplier-or-customer with their tax categories, a partner type, a tax type and a main business
 * organization. Equals and GetHashCode both cover exactly these nine properties. As a result, two
 * separately built instances with the same values compare equal and hash alike.
 */
namespace Kingdee.BOS.Core.Globalization.Tax
{
    public class TaxRuleConditionParam
    {
        public TaxRuleConditionParam() { }

        /// <summary>
        /// Sets every property except MainBusinessOrg, which stays 0 until it is assigned. The
        /// parameter order puts partner type before tax type.
        /// </summary>
        public TaxRuleConditionParam(string bill, string billType, string material, string taxCategoryForMaterial, string supplierOrCustomer, string taxCategoryForSupplierOrCustomer,PartnerType parterType, TaxType taxType) {
            Bill = bill;
            BillType = billType;
            Material = material;
            TaxCategoryForMaterial = taxCategoryForMaterial;
            SupplierOrCustomer = supplierOrCustomer;
            TaxCategoryForSupplierOrCustomer = taxCategoryForSupplierOrCustomer;
            PartnerType = parterType;
            TaxType = taxType;
        }

        public string Bill { get; set; }
        
        public string BillType { get; set; }


        /// <summary>
        /// Hashing uses the property values that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            // The multiply and add steps may overflow; unchecked lets them wrap instead of
            // throwing in a checked build.
            unchecked
            {
                // Each step multiplies the running hash by 31 and adds one property's hash, with
                // null strings contributing 0. The order of properties therefore matters: swapping
                // the Bill and BillType values changes the result.
                int hash = 17;
                hash = hash * 31 + (Bill == null ? 0 : Bill.GetHashCode());
                hash = hash * 31 + (BillType == null ? 0 : BillType.GetHashCode());
                hash = hash * 31 + (Material == null ? 0 : Material.GetHashCode());
                hash = hash * 31 + (TaxCategoryForMaterial == null ? 0 : TaxCategoryForMaterial.GetHashCode());
                hash = hash * 31 + (SupplierOrCustomer == null ? 0 : SupplierOrCustomer.GetHashCode());
                hash = hash * 31 + (TaxCategoryForSupplierOrCustomer == null ? 0 : TaxCategoryForSupplierOrCustomer.GetHashCode());
                hash = hash * 31 + PartnerType.GetHashCode();
                hash = hash * 31 + TaxType.GetHashCode();
                // MainBusinessOrg is an int, so its value is added directly.
                hash = hash * 31 + MainBusinessOrg;
                return hash;
            }
        }

        /// <summary>
        /// Two params are equal only when they have the same exact runtime type and the same
        /// property values. A TaxRuleCondition therefore never equals a TaxRuleConditionParam.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }

            if (obj.GetType() != typeof(TaxRuleConditionParam))
            {
                return false;
            }

            // This cannot be null, because the exact runtime type was checked above.
            TaxRuleConditionParam param = obj as TaxRuleConditionParam;
            // The static string.Equals treats two nulls as equal and null versus text as unequal.
            // It compares ordinally and case-sensitively, so "A01" differs from "a01".
            return string.Equals(this.Bill, param.Bill)
                && string.Equals(this.BillType, param.BillType)
                && string.Equals(this.Material, param.Material)
                && string.Equals(this.TaxCategoryForMaterial, param.TaxCategoryForMaterial)
                && string.Equals(this.SupplierOrCustomer, param.SupplierOrCustomer)
                && string.Equals(this.TaxCategoryForSupplierOrCustomer, param.TaxCategoryForSupplierOrCustomer)
                && object.Equals(this.PartnerType, param.PartnerType)
                && object.Equals(this.TaxType, param.TaxType)
                && this.MainBusinessOrg == param.MainBusinessOrg;
        }

        public string Material { get; set; }
        public string TaxCategoryForMaterial { get; set; }
        public string SupplierOrCustomer { get; set; }

        public string TaxCategoryForSupplierOrCustomer { get; set; }

        public PartnerType PartnerType { get; set; }
        public TaxType TaxType { get; set; }

        /// <summary>
        /// Part of both equality and hashing, so two params that differ only by organization are
        /// distinct.
        /// </summary>
        public int MainBusinessOrg { get; set; }
    }
}
