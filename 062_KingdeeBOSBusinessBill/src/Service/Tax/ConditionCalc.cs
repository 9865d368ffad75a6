/*
 * Tests one value taken from a bill against a tax rule condition. Each public IsMatch method first
 * checks that the condition's dimension (business, product or transaction type) is set to the kind
 * that method handles, and returns false otherwise. Only then does it compare the value with that
 * dimension's operator and configured value through the private IsMatch. So a condition matches
 * through at most one method per dimension: a condition whose ProductType is Material never
 * matches through IsMatchTaxCategoryForMaterial, whatever its value.
 */
using Kingdee.BOS.Business.Bill.Service.Tax;
using System;
using System.Linq;
namespace Kingdee.BOS.Business.Bill.Service.Tax
{
    public class ConditionCalc
    {
        public bool IsMatchBill(string bill, TaxRuleCondition con)
        {
            bool matched = false;
            if (con.BusinessType == BusinessType.Bill)
            {
                matched = this.IsMatchBusinessType(bill, con);
            }
            return matched;
        }

        public bool IsMatchBillType(string billType, TaxRuleCondition con)
        {
            bool matched = false;
            if (con.BusinessType == BusinessType.BillType)
            {
                matched = this.IsMatchBusinessType(billType, con);
            }
            return matched;
        }

        public bool IsMatchMaterial(string material, TaxRuleCondition con)
        {
            bool matched = false;
            if (con.ProductType == ProductType.Material)
            {
                matched = this.IsMatchProductType(material, con);
            }
            return matched;
        }

        public bool IsMatchTaxCategoryForMaterial(string taxCategoryForMaterial, TaxRuleCondition con)
        {
            bool matched = false;
            if (con.ProductType == ProductType.TaxCategoryForMaterial)
            {
                matched = this.IsMatchProductType(taxCategoryForMaterial, con);
            }
            return matched;
        }

        public bool IsMatchSupplier(string supplier, TaxRuleCondition con)
        {
            bool matched = false;
            if (con.TransactionType == TransactionType.Supplier)
            {
                matched = this.IsMatchTransactionType(supplier, con);
            }
            return matched;
        }

        public bool IsMatchTaxCategoryForSupplier(string taxcategoryForSupplier, TaxRuleCondition con)
        {
            bool matched = false;
            if (con.TransactionType == TransactionType.TaxCategoryForSupplier)
            {
                matched = this.IsMatchTransactionType(taxcategoryForSupplier, con);
            }
            return matched;
        }

        public bool IsMatchCustomer(string customer, TaxRuleCondition con)
        {
            bool matched = false;
            if (con.TransactionType == TransactionType.Customer)
            {
                matched = this.IsMatchTransactionType(customer, con);
            }
            return matched;
        }

        public bool IsMatchTaxCategoryForCustomer(string taxCategoryForCustomer, TaxRuleCondition con)
        {
            bool matched = false;
            if (con.TransactionType == TransactionType.TaxCategoryForCustomer)
            {
                matched = this.IsMatchTransactionType(taxCategoryForCustomer, con);
            }
            return matched;
        }

        /// <summary>
        /// The three private helpers differ only in which operator and value pair of the condition
        /// they pass on. The transaction dimension reads TransactionTypeTypeValue as it stands.
        /// </summary>
        private bool IsMatchBusinessType(string businessTypeValue, TaxRuleCondition con)
        {
            return IsMatch(businessTypeValue, con.BusinessTypeOperator, con.BusinessTypeValue);
        }

        private bool IsMatchProductType(string productTypeValue, TaxRuleCondition con)
        {
            return IsMatch(productTypeValue, con.ProductTypeOperator, con.ProductTypeValue);
        }

        private bool IsMatchTransactionType(string transactionTypeValue, TaxRuleCondition con)
        {
            return IsMatch(transactionTypeValue, con.TransactionTypeOperator, con.TransactionTypeTypeValue);
        }

        /// <summary>
        /// Compares value against cvalue according to op. Any operator not handled below leaves the
        /// result false.
        /// </summary>
        private bool IsMatch(string value, Operator op, string cvalue)
        {
            bool matched = false;
            switch(op)
            {
                // Equal and NotEqual use string.Equals, which is an ordinal, case-sensitive
                // comparison. It is called on value, so value must not be null. The state classes
                // check their inputs with IsNullOrWhiteSpace before calling.
                case Operator.Equal:
                    matched = value.Equals(cvalue);
                    break;
                case Operator.NotEqual:
                    matched = !value.Equals(cvalue);
                    break;
                // Scope treats cvalue as a comma-separated list and needs an exact entry match,
                // with no trimming. With cvalue "A,B,C" the value "B" matches. With "A, B" it does
                // not, because the entry is " B". A null or blank cvalue never matches.
                case Operator.Scope:
                {
                    if (!string.IsNullOrWhiteSpace(cvalue))
                    {
                        string[] source = cvalue.Split(',');
                        matched = source.Contains(value);
                    }
                    break;
                }
            }
            return matched;
        }
    }
}
