/*
 * Looks up tax rules by the BillType value combined with either the material or the
 * supplier/customer. When nothing is found it passes control to TaxRule45ConcreteState, which
 * repeats the search keyed on Bill. GetTaxRuleResult merges the hits of two queries over
 * context.TaxRules and hands them to the inherited list overload. If that returns null, it swaps
 * the context's state and returns the context's new answer. GetTaxRuleResultNew makes the same
 * single attempt without the fallback.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 交易类型 + 物料
    /// 交易类型 + 往来单位
    /// </summary>
    public class TaxRule4ConcreteState : TaxRuleState
    {
        /// <summary>
        /// The base constructor receives param, which both query helpers read for BillType,
        /// Material, SupplierOrCustomer and PartnerType.
        /// </summary>
        public TaxRule4ConcreteState(TaxRuleConditionParam param) : base(param)
        { }

        /// <summary>
        /// The merged list holds query A's hits followed by query B's. A rule matching both queries
        /// appears twice, since AddRange does not deduplicate.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            List<TaxRule> TaxRuleA = GetTaxRuleA(context);
            List<TaxRule> TaxRuleB = GetTaxRuleB(context);
            List<TaxRule> list = new List<TaxRule>();
            // GetTaxRuleA and GetTaxRuleB return null when a required input is blank, so each
            // result is checked for null before its count. With BillType blank both are null, and
            // the list overload receives an empty list.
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
            // The next state gets context.param, the context's own parameters, and is installed
            // before context.GetTaxRuleResult runs; whatever that returns is passed back
            // unchanged.
            TaxRule45ConcreteState state = new TaxRule45ConcreteState(context.param);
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
            // No state change happens here, so a null result from the list overload is what the
            // caller receives.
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
        /// 交易类型 + 物料
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleA(TaxRuleCalc context)
        {
            // Needs non-blank BillType and Material; otherwise the method returns null instead of
            // an empty list.
            if (!string.IsNullOrWhiteSpace(param.BillType) && !string.IsNullOrWhiteSpace(param.Material))
            {
                //交易类型不限
                //TransactionTypeOperator==None
                ConditionCalc cc = new ConditionCalc();
                // The query steps are deferred and run together at ToList. A rule survives only if
                // its TransactionTypeOperator is Operator.None and it passes both IsMatchBillType
                // and IsMatchMaterial.
                var nezos = from p in context.TaxRules
                            where p.TaxRuleCondition.TransactionTypeOperator == Operator.None
                            select p;
                //单据类型符合
                var fawssl = from p in nezos
                             where cc.IsMatchBillType(param.BillType, p.TaxRuleCondition)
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
        /// 交易类型 + 往来单位
        /// 采购供应商
        /// 销售客户
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleB(TaxRuleCalc context)
        {
            // Needs non-blank BillType and SupplierOrCustomer. Candidates are narrowed by
            // ProductTypeOperator == Operator.None, where query A used TransactionTypeOperator.
            if (!string.IsNullOrWhiteSpace(param.BillType) && !string.IsNullOrWhiteSpace(param.SupplierOrCustomer))
            {
                /**
                1.加载所有税务规则，过滤出产品类型不限的税务规则（ProductTypeOperator==None）
                2.符合单据类型
                3.符合供应商or客户
                 **/
                //产品类型不限
                //ProductTypeOperator==None
                ConditionCalc cc = new ConditionCalc();
                var nezos = from p in context.TaxRules
                            where p.TaxRuleCondition.ProductTypeOperator == Operator.None
                            select p;
                //单据类型符合
                var fawssl = from p in nezos
                             where cc.IsMatchBillType(param.BillType, p.TaxRuleCondition)
                             select p;
                //供应商or客户
                List<TaxRule> siosl = null;
                // Customer matching applies only for PartnerType.Customer; any other value, not
                // just supplier, falls through to IsMatchSupplier.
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
