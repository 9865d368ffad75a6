/*
 * Looks up tax rules by the BillType value combined with the material, the material's tax
 * category, the supplier/customer, or the supplier/customer's tax category. GetTaxRuleResult
 * concatenates the hits of four queries over context.TaxRules in the order A, B, C, D and hands
 * them to the inherited list overload. If that yields null, it installs a TaxRule55ConcreteState,
 * which runs the same four searches keyed on Bill, and returns the context's new result.
 * GetTaxRuleResultNew does one lookup with the same four queries and no fallback. The queries read
 * only the inherited param and context.TaxRules.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 交易类型 + 物料 / 物料税目
    /// 交易类型 + 往来单位 / 往来单位税目
    /// </summary>
    public class TaxRule5ConcreteState : TaxRuleState
    {
        /// <summary>
        /// param is handed to TaxRuleState; every query helper below reads BillType and its other
        /// inputs from it.
        /// </summary>
        public TaxRule5ConcreteState(TaxRuleConditionParam param) : base(param)
        { }

        /// <summary>
        /// Queries A and D are the two queries of TaxRule4ConcreteState, while B and C add the
        /// partner's and the material's tax category. All four require BillType to match.
        /// </summary>
        public override TaxRuleResult GetTaxRuleResult(TaxRuleCalc context)
        {
            List<TaxRule> TaxRuleA = GetTaxRuleA(context);
            List<TaxRule> TaxRuleB = GetTaxRuleB(context);
            List<TaxRule> TaxRuleC = GetTaxRuleC(context);
            List<TaxRule> TaxRuleD = GetTaxRuleD(context);
            // Hits are appended in the order A, B, C, D. A rule that several queries accept is
            // added once for each of them, because AddRange does not deduplicate.
            List<TaxRule> list = new List<TaxRule>();
            // A helper yields null when either of its inputs is blank, hence the null test before
            // the count. For example, with BillType and TaxCategoryForSupplierOrCustomer set and
            // the other three inputs blank, only query B adds rules; with BillType blank, all four
            // are null and the list overload receives an empty list.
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
            // The fallback state is built from context.param and installed before
            // context.GetTaxRuleResult is called; its result is returned without further checks.
            TaxRule55ConcreteState state = new TaxRule55ConcreteState(context.param);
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
            // The context's state is left as it is, so a null from the list overload reaches the
            // caller directly.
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
        /// 交易类型 + 物料
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleA(TaxRuleCalc context)
        {
            // BillType and Material must both be non-blank; otherwise the method returns null, not
            // an empty list.
            if (!string.IsNullOrWhiteSpace(param.BillType) && !string.IsNullOrWhiteSpace(param.Material))
            {
                //交易类型不限
                //TransactionTypeOperator==None
                ConditionCalc cc = new ConditionCalc();
                // These steps are deferred and run together at ToList. A rule passes only if its
                // TransactionTypeOperator is Operator.None and IsMatchBillType and IsMatchMaterial
                // both accept it.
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
        /// 交易类型 + 往来单位税目
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleB(TaxRuleCalc context)
        {
            // Needs non-blank BillType and TaxCategoryForSupplierOrCustomer. Partner-side queries
            // (B and D) narrow candidates by ProductTypeOperator == Operator.None, the
            // material-side ones (A and C) by TransactionTypeOperator.
            if (!string.IsNullOrWhiteSpace(param.BillType) && !string.IsNullOrWhiteSpace(param.TaxCategoryForSupplierOrCustomer))
            {
                /**
                1.加载所有税务规则，过滤出产品类型不限的税务规则（ProductTypeOperator==None）
                2.符合单据类型
                3.符合供应商or客户税目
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
                //供应商or客户税目
                List<TaxRule> siosl = null;
                // Only PartnerType.Customer is checked against the customer tax category; all
                // other PartnerType values go to the supplier tax category.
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
        /// 交易类型 + 物料税目
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleC(TaxRuleCalc context)
        {
            // Needs non-blank BillType and TaxCategoryForMaterial. It filters like query A but
            // matches the material's tax category instead of the material itself.
            if (!string.IsNullOrWhiteSpace(param.BillType) && !string.IsNullOrWhiteSpace(param.TaxCategoryForMaterial))
            {
                //交易类型不限
                //TransactionTypeOperator==None
                ConditionCalc cc = new ConditionCalc();
                var nezos = from p in context.TaxRules
                            where p.TaxRuleCondition.TransactionTypeOperator == Operator.None
                            select p;
                //单据类型符合
                var fawssl = from p in nezos
                             where cc.IsMatchBillType(param.BillType, p.TaxRuleCondition)
                             select p;
                //物料税目符合
                var siosl = from p in fawssl
                            where cc.IsMatchTaxCategoryForMaterial(param.TaxCategoryForMaterial, p.TaxRuleCondition)
                            select p;
                // The deferred filters are evaluated here, when ToList enumerates them.
                return siosl.ToList<TaxRule>();
            }
            return null;
        }

        /// <summary>
        /// 交易类型 + 往来单位
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private List<TaxRule> GetTaxRuleD(TaxRuleCalc context)
        {
            // Needs non-blank BillType and SupplierOrCustomer; this is the same partner query as
            // TaxRule4ConcreteState's GetTaxRuleB.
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
                // IsMatchCustomer is used only for PartnerType.Customer; any other value is
                // matched with IsMatchSupplier.
                if (param.PartnerType == PartnerType.Customer)
                {
                    siosl = fawssl.Where(p => cc.IsMatchCustomer(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList<TaxRule>();
                }
                else
                {
                    siosl = fawssl.Where(p => cc.IsMatchSupplier(param.SupplierOrCustomer, p.TaxRuleCondition)).ToList<TaxRule>();
                }
                // siosl already holds a list, so this ToList makes another copy before returning.
                return siosl.ToList<TaxRule>();
            }
            return null;
        }

    }
}
