/*
 * Extends the lookup values with a type, a string value and an Operator for each of four
 * dimensions: business, region, product and transaction. The inherited Equals and GetHashCode
 * ignore all of these added properties.
 */
namespace Kingdee.BOS.Core.Globalization.Tax
{
    public class TaxRuleCondition: TaxRuleConditionParam
    {
        public BusinessType BusinessType { get; set; }
        public string BusinessTypeValue { get; set; }

        public RegionType RegionType { get; set; }
        public string RegionTypeValue { get; set; }

        public ProductType ProductType { get; set; }
        public string ProductTypeValue { get; set; }

        public TransactionType TransactionType { get; set; }
        public string TransactionTypeTypeValue { get; set; }

        public Operator BusinessTypeOperator { get; set; }
        public Operator RegionTypeOperator { get; set; }

        public Operator ProductTypeOperator { get; set; }

        public Operator TransactionTypeOperator { get; set; }
    }
}
