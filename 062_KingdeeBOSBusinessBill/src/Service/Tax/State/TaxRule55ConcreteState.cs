/*
 * Looks up tax rules by the Bill value combined with the material, the material's tax category,
 * the supplier/customer, or the supplier/customer's tax category. GetTaxRuleResult runs four
 * queries over context.TaxRules and concatenates their hits in the order A, B, C, D. It passes
 * that list to the inherited list overload. When that overload returns null, it installs a
 * TaxRule6ConcreteState on the context and returns the context's recomputed result.
 * GetTaxRuleResultNew performs the same single lookup and returns its answer, null included,
 * without changing the context's state. Each query reads only the inherited param and
 * context.TaxRules.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 业务类型 + 物料 / 物料税目
    /// 业务类型 + 往来单位 / 往来单位税目
    /// </summary>
    public class TaxRule55ConcreteState : TaxRuleState
    {
        /// <summary>
        /// The constructor only forwards param to TaxRuleState; the four query helpers read their
        /// inputs from it.
        /// </summary>
        public TaxRule55ConcreteState(TaxRuleConditionParam param) : base(param)
        { }

        /// <summary>
        /// Queries A and D repeat the two queries of TaxRule45ConcreteState, while B and C add
        /// matches on the partner's and the material's tax category. All four share the Bill
        /// filter.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            List<TaxRule> TaxRuleA = GetTaxRuleA(context);
            List<TaxRule> TaxRuleB = GetTaxRuleB(context);
            List<TaxRule> TaxRuleC = GetTaxRuleC(context);
            List<TaxRule> TaxRuleD = GetTaxRuleD(context);
            // The combined list keeps the order A, B, C, D, and a rule matched by several queries
            // is added once per query, because AddRange keeps duplicates.
            List<TaxRule> list = new List<TaxRule>();
            // Each helper returns null when one of its two inputs is blank, so each result is
            // checked for null before its count. For example, with Bill and TaxCategoryForMaterial
            // set but Material, SupplierOrCustomer and TaxCategoryForSupplierOrCustomer blank, A,
            // B and D give null and only C's hits reach the list overload.
            if (TaxRuleA != null && TaxRuleA.Count > 0)
            {
                list.AddRange(TaxRuleA);
            }
            if (TaxRuleB != null && TaxRuleB.Count > 0)
            {
                list.AddRange(TaxRuleB);
            }
            if (TaxRuleC != null && TaxRuleC.Count > 0)
            {
                list.AddRange(TaxRuleC);
            }
            if (TaxRuleD != null && TaxRuleD.Count > 0)
            {
                list.AddRange(TaxRuleD);
            }
            TaxRuleResult taxRuleResult = GetTaxRuleResult(list);
            if (taxRuleResult != null)
            {
                return taxRuleResult;
            }
            // This state is built from context.param and installed before context.GetTaxRuleResult
            // runs again; the result of that call is returned as is.
            TaxRule6ConcreteState state = new TaxRule6ConcreteState(context.param);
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
            // Only one lookup is made: a null from the list overload is returned and no later
            // state is tried.
            TaxRuleResult taxRule = null;
            List<TaxRule> TaxRuleA = GetTaxRuleA(context);
            List<TaxRule> TaxRuleB = GetTaxRuleB(context);
            List<TaxRule> TaxRuleC = GetTaxRuleC(context);
            List<TaxRule> TaxRuleD = GetTaxRuleD(context);
            List<TaxRule> TaxRules = new List<TaxRule>();
            if (TaxRuleA != null && TaxRuleA.Count > 0)
            {
                TaxRules.AddRange(TaxRuleA);
            }
            if (TaxRuleB != null && TaxRuleB.Count > 0)
            {
                TaxRules.AddRange(TaxRuleB);
            }
            if (TaxRuleC != null && TaxRuleC.Count > 0)
            {
                TaxRules.AddRange(TaxRuleC);
            }
            if (TaxRuleD != null && TaxRuleD.Count > 0)
            {
                TaxRules.AddRange(TaxRuleD);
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
                // Deferred until ToList: a rule is kept only if its TransactionTypeOperator is
                // Operator.None and both IsMatchBill and IsMatchMaterial accept it.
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
        /// 业务类型 + 往来单位税目
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleB(TaxRuleCalc context)
        {
            // Needs non-blank Bill and TaxCategoryForSupplierOrCustomer. The partner-side queries
            // (B and D) filter on ProductTypeOperator == Operator.None, while A and C filter on
            // TransactionTypeOperator.
            if (!string.IsNullOrWhiteSpace(param.Bill) && !string.IsNullOrWhiteSpace(param.TaxCategoryForSupplierOrCustomer))
            {
                /**
                1.加载所有税务规则，过滤出产品类型不限的税务规则（ProductTypeOperator==None）
                2.符合表头单据
                3.符合供应商or客户税目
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
                //供应商or客户税目
                List<TaxRule> siosl = null;
                // Only PartnerType.Customer compares against the customer tax category; every
                // other PartnerType value uses the supplier tax category.
                if (param.PartnerType == PartnerType.Customer)
                {
                    siosl = fawssl.Where(p => cc.IsMatchTaxCategoryForCustomer(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList<TaxRule>();
                }
                else
                {
                    siosl = fawssl.Where(p => cc.IsMatchTaxCategoryForSupplier(param.TaxCategoryForSupplierOrCustomer, p.TaxRuleCondition)).ToList<TaxRule>();
                }
                return siosl;
            }
            return null;
        }

        /// <summary>
        /// 业务类型 + 物料税目
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleC(TaxRuleCalc context)
        {
            // Needs non-blank Bill and TaxCategoryForMaterial. Like query A it keeps only rules
            // whose TransactionTypeOperator is Operator.None, but it then matches the material's
            // tax category instead of the material.
            if (!string.IsNullOrWhiteSpace(param.Bill) && !string.IsNullOrWhiteSpace(param.TaxCategoryForMaterial))
            {
                //交易类型不限
                //TransactionTypeOperator==None
                ConditionCalc cc = new ConditionCalc();
                var nezos = from p in context.TaxRules
                            where p.TaxRuleCondition.TransactionTypeOperator == Operator.None
                            select p;
                //单据符合
                var fawssl = from p in nezos
                             where cc.IsMatchBill(param.Bill, p.TaxRuleCondition)
                             select p;
                //物料税目符合
                var siosl = from p in fawssl
                             where cc.IsMatchTaxCategoryForMaterial(param.TaxCategoryForMaterial, p.TaxRuleCondition)
                             select p;
                // ToList runs the deferred filters, so the rules are tested at this point rather
                // than when the query variables are assigned.
                return siosl.ToList<TaxRule>();
            }
            return null;
        }

        /// <summary>
        /// 业务类型 + 往来单位
        /// 采购  供应商
        /// 销售  客户
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleD(TaxRuleCalc context)
        {
            // Needs non-blank Bill and SupplierOrCustomer; this is the same partner query as
            // TaxRule45ConcreteState's GetTaxRuleB.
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
                // PartnerType.Customer selects IsMatchCustomer; any other value selects
                // IsMatchSupplier.
                if (param.PartnerType == PartnerType.Customer)
                {
                    siosl = fawssl.Where(p => cc.IsMatchCustomer(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList<TaxRule>();
                }
                else
                {
                    siosl = fawssl.Where(p => cc.IsMatchSupplier(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList<TaxRule>();
                }
                // siosl is already a list, so ToList here returns a further copy of it.
                return siosl.ToList<TaxRule>();
            }
            return null;
        }

    }
}
