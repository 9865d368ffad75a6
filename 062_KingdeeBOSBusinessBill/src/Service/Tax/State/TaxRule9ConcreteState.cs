/*
 * Matches rules that have neither a product-type nor a transaction-type operator against
 * param.BillType, ignoring every tax category. GetTaxRuleResult moves on to TaxRule95ConcreteState
 * when the bill type is blank or nothing matches, and that state ends the chain with a not-found
 * result. GetTaxRuleResultNew has no fallback and returns null instead.
 */
using Kingdee.BOS.Util;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 具体规则：FSupplierOrCustomer为空 AND FProductType为空 AND FTransactionType为空 AND FBillType为空
    /// </summary>
    public class TaxRule9ConcreteState : TaxRuleState
    {
        public TaxRule9ConcreteState(TaxRuleConditionParam param)
            : base(param)
        {
        }

        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            // A blank bill type skips the query and goes straight to the fallback below.
            if (!string.IsNullOrWhiteSpace(param.BillType))
            {
                var calc = new ConditionCalc();
                // Only rules with both operators set to None are candidates; each remaining rule
                // is then checked with IsMatchBill, given param.BillType as the value.
                var query1 = context.TaxRules.Where(p => p.TaxRuleCondition.ProductTypeOperator == Operator.None && p.TaxRuleCondition.TransactionTypeOperator == Operator.None);
                var query2 = query1.Where(p => calc.IsMatchBill(param.BillType, p.TaxRuleCondition));

                TaxRuleResult taxRuleResult = GetTaxRuleResult(query2.ToList());

                if (taxRuleResult != null)
                {
                    return taxRuleResult;
                }
            }

            //如果是null，就让calc变更为TaxRule95ConcreteState状态，
            TaxRule95ConcreteState newRuleState = new TaxRule95ConcreteState(context.param);
            //将新的状态对象放入calc中，以后构建方法的对象调用的是新状态的接口。
            context.SetState(newRuleState);

            // The TaxRule95ConcreteState result is returned unchanged, so this path never yields
            // null.
            return context.GetTaxRuleResult();
        }

        /// <summary>
        /// Has no fallback: null is returned for a blank bill type or when the base overload finds
        /// nothing.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            TaxRuleResult taxRuleResult = null;

            if (!string.IsNullOrWhiteSpace(param.BillType))
            {
                var calc = new ConditionCalc();
                var query1 = context.TaxRules.Where(p => p.TaxRuleCondition.ProductTypeOperator == Operator.None && p.TaxRuleCondition.TransactionTypeOperator == Operator.None);
                var query2 = query1.Where(p => calc.IsMatchBill(param.BillType, p.TaxRuleCondition));

                taxRuleResult = GetTaxRuleResult(query2.ToList());
            }

            return taxRuleResult;
        }
    }
}
