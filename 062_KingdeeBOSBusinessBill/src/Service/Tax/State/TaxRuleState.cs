/*
 * Resolves a tax rule result for a bill through a set of state classes, one per combination of
 * bill or bill type, material or material tax category, and partner or partner tax category. Each
 * state filters context.TaxRules through ConditionCalc matchers on all three dimensions. The base
 * class then picks the matching rule with the latest StartDate and turns it into a TaxRuleResult.
 * When GetTaxRuleResult finds nothing, it builds the next state from context.param, installs it
 * with context.SetState and returns context.GetTaxRuleResult(). This gives the chains 1 → 15 and 2
 * → 25 → 3 → 35 → 4. GetTaxRuleResultNew runs the same lookup for one state only and returns null
 * on a miss.
 */
using Kingdee.BOS.Business.Bill.Service.Tax;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 状态抽象类
    /// </summary>
    public abstract class TaxRuleState
    {
        /// <summary>
        /// Lookup inputs for this state. Fallback states are built from context.param rather than
        /// from this property, so a state's param and its successor's are not necessarily the same
        /// object.
        /// </summary>
        public TaxRuleConditionParam param { get; set; }

        public TaxRuleState(TaxRuleConditionParam param) {
            this.param = param;
        }
        /// <summary>
        /// 抽象的方法，该方法由子状态类去实现，通过规则查找默认税码
        /// </summary>
        /// <param name="context">Tax Rule 上下文环境</param>
        /// <returns>匹配得到的税码ID</returns>
        public abstract TaxRuleResult GetTaxRuleResult(TaxRuleCalc context);

        /// <summary>
        /// Runs the same lookup as GetTaxRuleResult but without the fallback. In the states shown
        /// here it returns null when this state's own filters find nothing, which leaves any
        /// further search to the caller.
        /// </summary>
        public abstract TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context);
        /// <summary>
        /// Picks, among the matched rules, the one with the latest StartDate and copies its tax
        /// codes into a found result. match must not be null, because Count is read first.
        /// </summary>
        protected TaxRuleResult GetTaxRuleResult(List<TaxRule> match)
        {
            if (match.Count > 0)
            {
                // Starting from the last rule and replacing it only on a strictly later StartDate
                // decides ties. With StartDates 1, 3, 3, 2, the last (2) is replaced by the second
                // (3), and the third (3) does not replace it, so the second wins. With 3, 1, 3
                // nothing is later than the last, so the last wins.
                TaxRule tr = match.Last();
                foreach (TaxRule rule in match)
                {
                    if (rule.StartDate > tr.StartDate)
                    {
                        tr = rule;
                    }
                }
                // IsFind is set only here, so a non-null result from this method always reports a
                // found rule.
                return new TaxRuleResult()
                {
                    DefaultMixId = tr.DefaultTaxMixId,
                    IsFind = true,
                    TaxMixIds = tr.TaxMixIds,
                    ResultFromType = tr.ResultFromType
                };
            }
            // An empty match gives null, which each state's GetTaxRuleResult treats as the signal
            // to move to the next state.
            return null;
        }
    }
    /// <summary>
    ///状态1具体类
    /// </summary>
    public class TaxRule1ConcreteState : TaxRuleState
    {
        public TaxRule1ConcreteState(TaxRuleConditionParam param) :base(param){
        }
        /// <summary>
        /// State 1, new path: rules must match the bill type, the material itself and the specific
        /// customer or supplier. Returns null if any of the three inputs is blank or no rule
        /// matches.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            TaxRuleResult taxRuleResult = null;
            // All three inputs are needed because each filter below tests one of them. A blank one
            // skips the lookup entirely.
            if (!string.IsNullOrWhiteSpace(param.BillType) && !string.IsNullOrWhiteSpace(param.Material) && !string.IsNullOrWhiteSpace(param.SupplierOrCustomer))
            {
                ConditionCalc con = new ConditionCalc();
                // Each Where keeps a rule only if its business dimension is BillType, its product
                // dimension is Material and its transaction dimension is the partner kind, each
                // with a matching value. The chain stays lazy until ToList.
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBillType(param.BillType, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchMaterial(param.Material, p.TaxRuleCondition));
                List<TaxRule> rules3 = null;
                // Any PartnerType other than Customer is matched as a supplier.
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchCustomer(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    rules3 = rules2.Where(p => con.IsMatchSupplier(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                taxRuleResult = GetTaxRuleResult(rules3);
            }
            return taxRuleResult;
        }
        //状态1具体类实现父类抽象方法，转换状态
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            // Same filtering as GetTaxRuleResultNew. Here a blank input or an empty match falls
            // through to state 15 instead of returning null.
            if (!string.IsNullOrWhiteSpace(param.BillType)
                    && !string.IsNullOrWhiteSpace(param.Material)
                    && !string.IsNullOrWhiteSpace(param.SupplierOrCustomer)) {
                
                ConditionCalc con = new ConditionCalc();
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBillType(param.BillType, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchMaterial(param.Material, p.TaxRuleCondition));
                List<TaxRule> rules3 = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchCustomer(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else {
                    rules3 = rules2.Where(p => con.IsMatchSupplier(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                //包含效力期的处理
                TaxRuleResult result = GetTaxRuleResult(rules3);
                if (result != null) {
                    return result;
                }

            }
            // Fallback: switch the context to state 15, built from context.param, and return what
            // context.GetTaxRuleResult() produces after the switch.
            TaxRule15ConcreteState state = new TaxRule15ConcreteState(context.param);
            context.SetState(state);
            return context.GetTaxRuleResult();
        }
    }

    /// <summary>
    /// State 25 accepts a bill-level match through either of two mixes. Mix A is the bill, the
    /// material and the partner tax category. Mix B is the bill, the material tax category and the
    /// specific partner.
    /// </summary>
    public class TaxRule25ConcreteState : TaxRuleState
    {
        public TaxRule25ConcreteState(TaxRuleConditionParam param) :base(param){
        }
        /// <summary>
        /// Merges A and B before choosing, so the latest StartDate across both mixes wins whichever
        /// mix found it. With no match it falls back to state 3.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            List<TaxRule> ruleA = GetTaxRuleA(context);
            List<TaxRule> ruleB = GetTaxRuleB(context);
            List<TaxRule> rules = new List<TaxRule>();
            // Either helper returns null when one of its three inputs is blank, so each list is
            // checked before merging. One blank input disables only that mix.
            if (ruleA != null && ruleA.Count > 0) {
                rules.AddRange(ruleA);
            }
            if (ruleB != null && ruleB.Count > 0)
            {
                rules.AddRange(ruleB);
            }
            //包含效力期的处理
            TaxRuleResult result = GetTaxRuleResult(rules);
            if (result != null)
            {
                return result;
            }
            // Fallback continues 25 → 3, with the next state built from context.param.
            TaxRule3ConcreteState state = new TaxRule3ConcreteState(context.param);
            context.SetState(state);
            return context.GetTaxRuleResult();
        }
        /// <summary>
        /// Same merge of both mixes, without the fallback. Returns null when neither mix matches.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            TaxRuleResult result = null;
            List<TaxRule> ruleA = GetTaxRuleA(context);
            List<TaxRule> ruleB = GetTaxRuleB(context);
            List<TaxRule> rules = new List<TaxRule>();
            if (ruleA != null && ruleA.Count > 0)
            {
                rules.AddRange(ruleA);
            }
            if (ruleB != null && ruleB.Count > 0)
            {
                rules.AddRange(ruleB);
            }
            result = GetTaxRuleResult(rules);
            return result;
        }
        /// <summary>
        /// Mix A: the bill, the material, and the customer or supplier tax category, depending on
        /// PartnerType. Returns null instead of a list when an input is blank.
        /// </summary>
        private List<TaxRule> GetTaxRuleA(TaxRuleCalc context)
        {
            if (!string.IsNullOrWhiteSpace(param.Bill) 
                    && !string.IsNullOrWhiteSpace(param.Material)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForSupplierOrCustomer)) {
                ConditionCalc con = new ConditionCalc();
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBill(param.Bill, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchMaterial(param.Material, p.TaxRuleCondition));
                List<TaxRule> rules3 = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForCustomer(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForSupplier(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                return rules3;
            }
            return null;
        }
        /// <summary>
        /// Mix B: the bill, the material tax category, and the specific customer or supplier.
        /// Returns null when an input is blank.
        /// </summary>
        private List<TaxRule> GetTaxRuleB(TaxRuleCalc context)
        {
            if (!string.IsNullOrWhiteSpace(param.Bill) 
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForMaterial)
                    && !string.IsNullOrWhiteSpace(param.SupplierOrCustomer))
            {
                ConditionCalc con = new ConditionCalc();
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBill(param.Bill, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchTaxCategoryForMaterial(param.TaxCategoryForMaterial, p.TaxRuleCondition));

                List<TaxRule> rules3 = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchCustomer(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    rules3 = rules2.Where(p => con.IsMatchSupplier(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                return rules3;
            }
            return null;
        }
    }

    /// <summary>
    /// State 2 mirrors state 25 but matches the bill type instead of the bill. On a miss,
    /// GetTaxRuleResult continues with state 25.
    /// </summary>
    public class TaxRule2ConcreteState : TaxRuleState
    {
        public TaxRule2ConcreteState(TaxRuleConditionParam param) :base(param){
        }
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            List<TaxRule> ruleA = GetTaxRuleA(context);
            List<TaxRule> ruleB = GetTaxRuleB(context);
            List<TaxRule> rules = new List<TaxRule>();
            if (ruleA != null && ruleA.Count > 0)
            {
                rules.AddRange(ruleA);
            }
            if (ruleB != null && ruleB.Count > 0)
            {
                rules.AddRange(ruleB);
            }
            //包含效力期的处理
            TaxRuleResult result = GetTaxRuleResult(rules);
            if (result != null)
            {
                return result;
            }
            // Fallback continues 2 → 25, with the next state built from context.param.
            TaxRule25ConcreteState state = new TaxRule25ConcreteState(context.param);
            context.SetState(state);
            return context.GetTaxRuleResult();
        }
        /// <summary>
        /// Returns null when neither mix matches, without moving on to state 25.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            TaxRuleResult result = null;
            List<TaxRule> ruleA = GetTaxRuleA(context);
            List<TaxRule> ruleB = GetTaxRuleB(context);
            List<TaxRule> rules = new List<TaxRule>();
            if (ruleA != null && ruleA.Count > 0) {
                rules.AddRange(ruleA);
            }
            if (ruleB != null && ruleB.Count > 0)
            {
                rules.AddRange(ruleB);
            }
            result = GetTaxRuleResult(rules);
            return result;
        }
        /// <summary>
        /// Mix A: the bill type, the material, and the partner's tax category chosen by
        /// PartnerType.
        /// </summary>
        private List<TaxRule> GetTaxRuleA(TaxRuleCalc context) {
            if (!string.IsNullOrWhiteSpace(param.BillType)
                    && !string.IsNullOrWhiteSpace(param.Material)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForSupplierOrCustomer)) 
            {
                ConditionCalc con = new ConditionCalc();
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBillType(param.BillType, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchMaterial(param.Material, p.TaxRuleCondition));
                List<TaxRule> rules3 = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForCustomer(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForSupplier(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                return rules3;
            }
            return null;
        }
        /// <summary>
        /// Mix B: the bill type, the material tax category, and the specific customer or supplier.
        /// </summary>
        private List<TaxRule> GetTaxRuleB(TaxRuleCalc context)
        {
            if (!string.IsNullOrWhiteSpace(param.BillType)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForMaterial)
                    && !string.IsNullOrWhiteSpace(param.SupplierOrCustomer))
            {
                ConditionCalc con = new ConditionCalc();
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBillType(param.BillType, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchTaxCategoryForMaterial(param.TaxCategoryForMaterial, p.TaxRuleCondition));

                List<TaxRule> rules3 = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchCustomer(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    rules3 = rules2.Where(p => con.IsMatchSupplier(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                return rules3;
            }
            return null;
        }
    }
    /// <summary>
    /// State 35 matches at bill level by categories only: the bill, the material tax category and
    /// the partner tax category. On a miss it falls back to state 4.
    /// </summary>
    public class TaxRule35ConcreteState : TaxRuleState
    {
        public TaxRule35ConcreteState(TaxRuleConditionParam param) :base(param){
        }
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            // A blank input skips the lookup and goes straight to state 4.
            if (!string.IsNullOrWhiteSpace(param.Bill)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForMaterial)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForSupplierOrCustomer))
            {
                ConditionCalc con = new ConditionCalc();
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBill(param.Bill, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchTaxCategoryForMaterial(param.TaxCategoryForMaterial, p.TaxRuleCondition));

                List<TaxRule> rules3 = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForCustomer(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForSupplier(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                //包含效力期的处理
                TaxRuleResult result = GetTaxRuleResult(rules3);
                if (result != null)
                {
                    return result;
                }
            }
            // Fallback continues 35 → 4, with the next state built from context.param.
            TaxRule4ConcreteState state = new TaxRule4ConcreteState(context.param);
            context.SetState(state);
            return context.GetTaxRuleResult();
        }
        /// <summary>
        /// Same filter, without the fallback. Returns null when an input is blank or nothing
        /// matches.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            TaxRuleResult result = null;
            if (!string.IsNullOrWhiteSpace(param.Bill)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForMaterial)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForSupplierOrCustomer))
            {
                ConditionCalc con = new ConditionCalc();
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBill(param.Bill, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchTaxCategoryForMaterial(param.TaxCategoryForMaterial, p.TaxRuleCondition));

                List<TaxRule> rules3 = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForCustomer(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForSupplier(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                result = GetTaxRuleResult(rules3);
            }
            return result;
        }
    }

    /// <summary>
    /// State 3 uses the bill type with the material tax category and the partner tax category. On a
    /// miss it falls back to state 35, so a category match on the bill type is tried before the
    /// same match on the bill.
    /// </summary>
    public class TaxRule3ConcreteState : TaxRuleState
    {
        public TaxRule3ConcreteState(TaxRuleConditionParam param) :base(param){
        }
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            // A blank bill type, material tax category or partner tax category skips the lookup
            // and goes directly to state 35.
            if (!string.IsNullOrWhiteSpace(param.BillType)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForMaterial)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForSupplierOrCustomer))
            {
                ConditionCalc con = new ConditionCalc();
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBillType(param.BillType, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchTaxCategoryForMaterial(param.TaxCategoryForMaterial, p.TaxRuleCondition));

                List<TaxRule> rules3 = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForCustomer(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForSupplier(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                //包含效力期的处理
                TaxRuleResult result = GetTaxRuleResult(rules3);
                if (result != null)
                {
                    return result;
                }
            }
            // Fallback continues 3 → 35, with the next state built from context.param.
            TaxRule35ConcreteState state = new TaxRule35ConcreteState(context.param);
            context.SetState(state);
            return context.GetTaxRuleResult();
        }
        /// <summary>
        /// Same filter as GetTaxRuleResult, with no fallback. Returns null when an input is blank
        /// or no rule matches.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            TaxRuleResult result = null;
            if (!string.IsNullOrWhiteSpace(param.BillType)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForMaterial)
                    && !string.IsNullOrWhiteSpace(param.TaxCategoryForSupplierOrCustomer))
            {
                ConditionCalc con = new ConditionCalc();
                IEnumerable<TaxRule> rules1 = context.TaxRules.Where(p => con.IsMatchBillType(param.BillType, p.TaxRuleCondition));
                IEnumerable<TaxRule> rules2 = rules1.Where(p => con.IsMatchTaxCategoryForMaterial(param.TaxCategoryForMaterial, p.TaxRuleCondition));

                List<TaxRule> rules3 = null;
                if (param.PartnerType == PartnerType.Customer)
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForCustomer(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                else
                {
                    rules3 = rules2.Where(p => con.IsMatchTaxCategoryForSupplier(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList();
                }
                result = GetTaxRuleResult(rules3);
                
            }
            return result;
        }
    }
}
