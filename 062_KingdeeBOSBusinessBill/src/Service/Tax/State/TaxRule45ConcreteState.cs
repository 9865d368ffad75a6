/*
 * Looks up tax rules by the Bill value combined with either the material or the supplier/customer,
 * and falls back to a later state when this yields nothing. GetTaxRuleResult runs two queries over
 * context.TaxRules and merges their hits into one list. It passes that list to the inherited list
 * overload. A null answer makes it install a TaxRule5ConcreteState on the context and return what
 * the context then produces. GetTaxRuleResultNew runs the same two queries but returns the list
 * overload's answer directly and leaves the context's state alone.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 业务类型 + 物料
    /// 业务类型 + 往来单位
    /// </summary>
    public class TaxRule45ConcreteState : TaxRuleState
    {
        /// <summary>
        /// The query helpers read param, which comes from TaxRuleState rather than being declared
        /// here.
        /// </summary>
        public TaxRule45ConcreteState(TaxRuleConditionParam param) : base(param)
        { }

        /// <summary>
        /// Query A's hits precede query B's in the merged list, and a rule passing both queries is
        /// added twice, because AddRange keeps duplicates.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            List<TaxRule> TaxRuleA = GetTaxRuleA(context);
            List<TaxRule> TaxRuleB = GetTaxRuleB(context);
            List<TaxRule> list = new List<TaxRule>();
            // A helper returns null when one of its inputs is blank, so null and empty results are
            // both skipped. For example, with Bill and SupplierOrCustomer set but Material blank,
            // only query B contributes.
            if (TaxRuleA != null && TaxRuleA.Count > 0)
            {
                list.AddRange(TaxRuleA);
            }
            if (TaxRuleB != null && TaxRuleB.Count > 0)
            {
                list.AddRange(TaxRuleB);
            }
            TaxRuleResult taxRuleResult = GetTaxRuleResult(list);
            if (taxRuleResult != null)
            {
                return taxRuleResult;
            }
            // The new state is built from context.param and installed before
            // context.GetTaxRuleResult is called. That call's result, null or not, is returned
            // unchanged.
            TaxRule5ConcreteState state = new TaxRule5ConcreteState(context.param);
            context.SetState(state);
            return context.GetTaxRuleResult();
        }

        /// <summary>
        /// 2020.10.08 新增重载API，直接获取，不进行递归
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override TaxRuleResult GetTaxRuleResultNew(TaxRuleCalc context)
        {
            // Unlike GetTaxRuleResult, a null from the list overload goes straight back to the
            // caller and no later state is tried.
            TaxRuleResult taxRule = null;
            List<TaxRule> TaxRuleA = GetTaxRuleA(context);
            List<TaxRule> TaxRuleB = GetTaxRuleB(context);
            List<TaxRule> TaxRules = new List<TaxRule>();
            if (TaxRuleA != null && TaxRuleA.Count > 0)
            {
                TaxRules.AddRange(TaxRuleA);
            }
            if (TaxRuleB != null && TaxRuleB.Count > 0)
            {
                TaxRules.AddRange(TaxRuleB);
            }
            taxRule = GetTaxRuleResult(TaxRules);
            return taxRule;
        }

        /// <summary>
        /// 业务类型 + 物料
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleA(TaxRuleCalc context)
        {
            // Bill and Material must both be non-blank; otherwise the method returns null rather
            // than an empty list.
            if (!string.IsNullOrWhiteSpace(param.Bill) && !string.IsNullOrWhiteSpace(param.Material))
            {
                //交易类型不限
                //TransactionTypeOperator==None
                ConditionCalc cc = new ConditionCalc();
                // The three steps are deferred until ToList runs. Each rule is then tested on
                // TransactionTypeOperator, then IsMatchBill, then IsMatchMaterial, and is dropped
                // at the first failed test.
                var nezos = from p in context.TaxRules
                            where p.TaxRuleCondition.TransactionTypeOperator == Operator.None
                            select p;
                //单据符合
                var fawssl = from p in nezos
                             where cc.IsMatchBill(param.Bill, p.TaxRuleCondition)
                             select p;
                //物料符合
                var siosl = from p in fawssl
                            where cc.IsMatchMaterial(param.Material, p.TaxRuleCondition)
                            select p;
                return siosl.ToList<TaxRule>();
            }
            return null;
        }

        /// <summary>
        /// 业务类型 + 往来单位
        /// 采购供应商
        /// 销售客户
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleB(TaxRuleCalc context)
        {
            // Requires non-blank Bill and SupplierOrCustomer. Here candidates are filtered on
            // ProductTypeOperator == Operator.None instead of query A's TransactionTypeOperator
            // filter.
            if (!string.IsNullOrWhiteSpace(param.Bill) && !string.IsNullOrWhiteSpace(param.SupplierOrCustomer))
            {
                /**
                1.加载所有税务规则，过滤出产品类型不限的税务规则（ProductTypeOperator==None）
                2.符合表头单据
                3.符合供应商or客户
                 **/
                //产品类型不限
                //ProductTypeOperator==None
                ConditionCalc cc = new ConditionCalc();
                var nezos = from p in context.TaxRules
                            where p.TaxRuleCondition.ProductTypeOperator == Operator.None
                            select p;
                //单据符合
                var fawssl = from p in nezos
                             where cc.IsMatchBill(param.Bill, p.TaxRuleCondition)
                             select p;
                //供应商or客户
                List<TaxRule> siosl = null;
                // Only PartnerType.Customer selects customer matching; every other PartnerType
                // value is matched as a supplier.
                if (param.PartnerType == PartnerType.Customer)
                {
                    siosl = fawssl.Where(p => cc.IsMatchCustomer(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList<TaxRule>();
                }
                else
                {
                    siosl = fawssl.Where(p => cc.IsMatchSupplier(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList<TaxRule>();
                }
                return siosl;
            }
            return null;
        }

    }
}
