namespace Kingdee.BOS.Core.Globalization.Tax
{
    /// <summary>
    /// The document, product and partner values against which tax rules are matched.
    /// </summary>
    public class TaxRuleConditionParam
    {
        public TaxRuleConditionParam() { }

        /// <summary>
        /// MainBusinessOrg is not set here and stays 0 unless assigned afterwards.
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
        /// Hashing uses the base object hash, not any property value.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Two params are equal only when they have the same exact runtime type and their
        /// GetHashCode values agree. A TaxRuleCondition therefore never equals a
        /// TaxRuleConditionParam.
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

            TaxRuleConditionParam param = obj as TaxRuleConditionParam;
            return this.GetHashCode() == param.GetHashCode();
        }

        public string Material { get; set; }
        public string TaxCategoryForMaterial { get; set; }
        public string SupplierOrCustomer { get; set; }

        public string TaxCategoryForSupplierOrCustomer { get; set; }

        public PartnerType PartnerType { get; set; }
        public TaxType TaxType { get; set; }

        public int MainBusinessOrg { get; set; }
    }
}
