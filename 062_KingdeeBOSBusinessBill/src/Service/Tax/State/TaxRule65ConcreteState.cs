/*
 * Looks up tax rules for a bill by merging two candidate sets, and hands the lookup to the next
 * state in a chain when nothing is found. Set A takes rules with no transaction-type operator that
 * match the bill and the material's tax category. Set B takes rules with no product-type operator
 * that match the bill and the partner's tax category. GetTaxRuleResult falls back to
 * TaxRule7ConcreteState, while GetTaxRuleResultNew returns the merged outcome with no fallback.
 */
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 具体规则：FSupplierOrCustomer不为空 AND FProductType为空 AND FTransactionType为空 AND FBill不为空
    /// </summary>
    public class TaxRule65ConcreteState : TaxRuleState
    {
        /// <summary>
        /// The methods below read their conditions through the inherited param, while fallback
        /// states are built from context.param.
        /// </summary>
        public TaxRule65ConcreteState(TaxRuleConditionParam param)
            : base(param)
        {
        }

        /// <summary>
        /// Either side may add nothing, because each returns null when its inputs are blank; for
        /// example, with a blank material tax category only set B's rules reach the merged list.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            //只考虑 A 或 B 条件中的规则
            //获取A中的规则
            var taxRuleA = GetTaxRuleA(context);
            //获取B中的规则
            var taxRuleB = GetTaxRuleB(context);

            // A's rules go in before B's, so a rule that satisfies both sets appears twice.
            List<TaxRule> list = new List<TaxRule>();

            if (taxRuleA != null && taxRuleA.Count > 0)
            {
                list.AddRange(taxRuleA);
            }

            if (taxRuleB != null && taxRuleB.Count > 0)
            {
                list.AddRange(taxRuleB);
            }

            // Even an empty list is passed to the base overload; only a null result leads to the
            // fallback below.
            TaxRuleResult taxRuleResult = GetTaxRuleResult(list);

            if (taxRuleResult != null)
            {
                return taxRuleResult;
            }

            //如果是null，就让calc变更为TaxRule7ConcreteState状态，
            TaxRule7ConcreteState newRuleState = new TaxRule7ConcreteState(context.param);
            //将新的状态对象放入calc中，以后构建方法的对象调用的是新状态的接口。
            context.SetState(newRuleState);

            // The fallback state's result is returned as it is, including any further fallbacks
            // that state makes.
            return context.GetTaxRuleResult();
        }

        /// <summary>
        /// Uses the same merge of sets A and B, but a null result is returned to the caller instead
        /// of moving to another state.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            TaxRuleResult taxRuleResult = null;

            //获取A中的规则
            var taxRuleA = GetTaxRuleA(context);
            //获取B中的规则
            var taxRuleB = GetTaxRuleB(context);

            List<TaxRule> list = new List<TaxRule>();

            if (taxRuleA != null && taxRuleA.Count > 0)
            {
                list.AddRange(taxRuleA);
            }

            if (taxRuleB != null && taxRuleB.Count > 0)
            {
                list.AddRange(taxRuleB);
            }

            taxRuleResult = GetTaxRuleResult(list);

            return taxRuleResult;
        }

        /// <summary>
        /// A：物料的增值税税种 , 单据 的角色类
        /// </summary>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleA(TaxRuleCalc context)
        {
            // Both the bill and the material tax category must be non-blank, otherwise null is
            // returned rather than an empty list.
            if (!string.IsNullOrWhiteSpace(param.Bill)
                && !string.IsNullOrWhiteSpace(param.TaxCategoryForMaterial))
            {
                var calc = new ConditionCalc();
                // The filters are deferred and only run when ToList enumerates context.TaxRules.
                var query1 = context.TaxRules.Where(p => p.TaxRuleCondition.TransactionTypeOperator == Operator.None);
                var query2 = query1.Where(p => calc.IsMatchBill(param.Bill, p.TaxRuleCondition));
                var query3 = query2.Where(p => calc.IsMatchTaxCategoryForMaterial(param.TaxCategoryForMaterial, p.TaxRuleCondition));
                return query3.ToList();
            }
            return null;
        }

        /// <summary>
        /// B：供应商或客户的 供应商税分辨类或客户税分辨类 , 单据 的角色类
        /// </summary>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleB(TaxRuleCalc context)
        {
            if (!string.IsNullOrWhiteSpace(param.Bill)
                && !string.IsNullOrWhiteSpace(param.TaxCategoryForSupplierOrCustomer))
            {
                var calc = new ConditionCalc();
                var query1 = context.TaxRules.Where(p => p.TaxRuleCondition.ProductTypeOperator == Operator.None);
                var query2 = query1.Where(p => calc.IsMatchBill(param.Bill, p.TaxRuleCondition));

                List<TaxRule> query3 = null;
                // Only Customer selects the customer tax-category match; every other partner type
                // is matched as a supplier.
                if (param.PartnerType == PartnerType.Customer)
                {
                    query3 = query2.Where(p => calc.IsMatchTaxCategoryForCustomer(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    query3 = query2.Where(p => calc.IsMatchTaxCategoryForSupplier(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                return query3;
            }
            return null;
        }
    }
}
