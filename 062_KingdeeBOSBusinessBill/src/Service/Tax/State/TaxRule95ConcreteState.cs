/*
 * Ends the chain of fallback states by matching rules that have neither a product-type nor a
 * transaction-type operator against the bill. GetTaxRuleResult moves to no further state and
 * reports a not-found result, while GetTaxRuleResultNew returns null when nothing is found.
 */
using Kingdee.BOS.Util;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 具体规则：FSupplierOrCustomer为空 AND FProductType为空 AND FTransactionType为空 AND FBill为空
    /// </summary>
    public class TaxRule95ConcreteState : TaxRuleState
    {
        public TaxRule95ConcreteState(TaxRuleConditionParam param)
            : base(param)
        {
        }

        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            // A blank bill skips the query and goes straight to the not-found result.
            if (!string.IsNullOrWhiteSpace(param.Bill))
            {
                var calc = new ConditionCalc();
                // Only rules with both operators set to None are candidates.
                var query1 = context.TaxRules.Where(p => p.TaxRuleCondition.ProductTypeOperator == Operator.None && p.TaxRuleCondition.TransactionTypeOperator == Operator.None);
                var query2 = query1.Where(p => calc.IsMatchBill(param.Bill, p.TaxRuleCondition));

                TaxRuleResult taxRuleResult = GetTaxRuleResult(query2.ToList());

                if (taxRuleResult != null)
                {
                    return taxRuleResult;
                }
            }

            // GetTaxRuleResult therefore never returns null: a failed lookup yields IsFind false
            // with no TaxMixIds, and the context's state is not changed.
            return new TaxRuleResult { IsFind = false, TaxMixIds = null };
        }

        /// <summary>
        /// Unlike GetTaxRuleResult, a blank bill or an empty match gives null here rather than a
        /// not-found object.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            TaxRuleResult taxRuleResult = null;

            if (!string.IsNullOrWhiteSpace(param.Bill))
            {
                var calc = new ConditionCalc();
                var query1 = context.TaxRules.Where(p => p.TaxRuleCondition.ProductTypeOperator == Operator.None && p.TaxRuleCondition.TransactionTypeOperator == Operator.None);
                var query2 = query1.Where(p => calc.IsMatchBill(param.Bill, p.TaxRuleCondition));

                taxRuleResult = GetTaxRuleResult(query2.ToList());
            }

            return taxRuleResult;
        }
    }
}
