/*
 * Finds a tax rule by matching the bill, the material and the supplier or customer together. Only
 * when all three parameters are filled in are the rules narrowed by all three conditions at once.
 * GetTaxRuleResult hands over to TaxRule2ConcreteState through the context when there is no match.
 * GetTaxRuleResultNew runs the same match but returns null instead of handing over.
 */
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 具体状态，整体匹配
    /// </summary>
    public class TaxRule15ConcreteState : TaxRuleState
    {
        public TaxRule15ConcreteState(TaxRuleConditionParam param)
            : base(param)
        {
        }
        /// <summary>
        /// Part of a chain of states: any path that does not return a result here replaces the
        /// context's state and asks the context again, so the next state decides.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            // All three keys must be non-blank; if any is empty, null or whitespace, matching is
            // skipped and control goes straight to the next state.
            if (!string.IsNullOrWhiteSpace(param.Bill) && !string.IsNullOrWhiteSpace(param.Material) && !string.IsNullOrWhiteSpace(param.SupplierOrCustomer))
            {
                ConditionCalc calc = new ConditionCalc();
                // The bill and material filters are lazy LINQ queries; the conditions run only
                // when ToList is called below.
                var taxRules1 = context.TaxRules.Where(p => calc.IsMatchBill(param.Bill, p.TaxRuleCondition));

                var taxRules2 = taxRules1.Where(p => calc.IsMatchMaterial(param.Material, p.TaxRuleCondition));

                List<TaxRule> taxRules = null;
                // Any PartnerType other than Customer is matched as a supplier, so the same
                // SupplierOrCustomer value is tested against different conditions depending on
                // this flag.
                if (param.PartnerType == PartnerType.Customer)
                {
                    taxRules = taxRules2.Where(p => calc.IsMatchCustomer(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    taxRules = taxRules2.Where(p => calc.IsMatchSupplier(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                // A null result, whether from an empty match list or from the base selection,
                // falls through to the next state instead of returning.
                TaxRuleResult taxRuleResult = GetTaxRuleResult(taxRules);
                if (taxRuleResult != null)
                    return taxRuleResult;
            }
            
            // The next state is built from context.param rather than this state's own param field.
            var currentState = new TaxRule2ConcreteState(context.param);

            context.SetState(currentState);

            return context.GetTaxRuleResult();
        }
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            TaxRuleResult taxRuleResult = null;

            if (!string.IsNullOrWhiteSpace(param.Bill) && !string.IsNullOrWhiteSpace(param.Material) && !string.IsNullOrWhiteSpace(param.SupplierOrCustomer))
            {
                ConditionCalc calc = new ConditionCalc();
                var taxRules1 = context.TaxRules.Where(p => calc.IsMatchBill(param.Bill, p.TaxRuleCondition));

                var taxRules2 = taxRules1.Where(p => calc.IsMatchMaterial(param.Material, p.TaxRuleCondition));

                List<TaxRule> taxRules = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    taxRules = taxRules2.Where(p => calc.IsMatchCustomer(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    taxRules = taxRules2.Where(p => calc.IsMatchSupplier(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }

                taxRuleResult = GetTaxRuleResult(taxRules);
            }
            // Stays null when a key is blank or nothing matches; unlike GetTaxRuleResult, there is
            // no handover to another state.
            return taxRuleResult;
        }
    }
}
