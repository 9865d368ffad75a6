/*
 * Decides whether one tax rule's condition fits the values in a TaxRuleConditionParam and turns
 * that into a priority. Each of the three match properties switches on the condition's kind for
 * its dimension, picks the matching value from the parameter and tests it with IsMatch using the
 * condition's operator. Each result is cached for the life of the instance. PriorityValue returns
 * -1 when the business type does not match; otherwise it passes the condition kinds and all three
 * match flags to PriorityCalculator.matchPriorityValue and caches the result. The caches are never
 * cleared after construction, so each rule and parameter pair needs a new instance.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Linq;

namespace Kingdee.BOS.Core.Globalization.Tax
{
    /// <summary>
    /// 条件计算出优先级
    /// </summary>
    public class ConditionCalc
    {
        /// <summary>
        /// Set only in the constructor; every match getter reads its TaxRuleCondition.
        /// </summary>
        TaxRule TaxRule;

        /// <summary>
        /// Supplies the values compared against the condition: bill, bill type, material, tax
        /// categories and supplier or customer.
        /// </summary>
        TaxRuleConditionParam Param;

        #region 内部计算缓存属性
        /// <summary>
        /// 是否已计算过优先级标志
        /// </summary>
        bool _priorityValueCalculated = false;
        /// <summary>
        /// 当前条件计算出的优先级
        /// </summary>
        float _priorityValue = 0f;

        /// <summary>
        /// 是否已匹配标志
        /// </summary>
        bool _matchBusinessTypeCalculated = false;
        /// <summary>
        /// 当前业务类型条件是否匹配
        /// </summary>
        bool _matchBusinessType = false;

        /// <summary>
        /// 是否已匹配标志
        /// </summary>
        bool _matchProductTypeCalculated = false;
        /// <summary>
        /// 当前物料类型条件是否匹配
        /// </summary>
        bool _matchProductType = false;

        /// <summary>
        /// 是否已匹配标志
        /// </summary>
        bool _matchTransactionTypeCalculated = false;
        /// <summary>
        /// 当前往来类型条件是否匹配
        /// </summary>
        bool _matchTransactionType = false;
        #endregion

        public ConditionCalc(TaxRule taxRule, TaxRuleConditionParam param)
        {
            this.TaxRule = taxRule;
            this.Param = param;
            /* 2023-11-01
             * 重置已匹配缓存标志，原因：
             * 计价系统会出现跨物料解析，物料1解析后，物料2的税率会不正确。
             * 原因是物料1使用本对象计算条件后会缓存想起的计算结果。
             * 需要在每个实例化请求时重置缓存
             */
            this._matchBusinessTypeCalculated = false;
            this._matchProductTypeCalculated = false;
            this._matchTransactionTypeCalculated = false;
            this._priorityValueCalculated = false;
        }

        /// <summary>
        /// 根据条件序列计算出优先级
        /// </summary>
        public float PriorityValue
        {
            get 
            {
                if (_priorityValueCalculated)
                {
                    return _priorityValue;
                }
                _priorityValueCalculated = true;
                // Set before the business-type check, so a rule whose business type does not match
                // is cached at -1 and never reaches the calculator.
                _priorityValue = -1;
                // 未匹配业务类型，直接为-1
                if (!MatchBusinessType)
                {
                    return _priorityValue;
                }
                TaxRuleCondition con = TaxRule.TaxRuleCondition;
                _priorityValue = PriorityCalculator.matchPriorityValue(con.BusinessType,con.ProductType,con.TransactionType,
                    MatchBusinessType, MatchProductType, MatchTransactionType);
                return _priorityValue;
            }
        }


        /// <summary>
        /// 业务类型是否匹配
        /// </summary>
        public bool MatchBusinessType
        {
            get
            {
                if (!_matchBusinessTypeCalculated)
                {
                    bool match = false;
                    // Only Bill and BillType are compared; any other business type kind counts as
                    // not matching.
                    switch (this.TaxRule.TaxRuleCondition.BusinessType)
                    {
                        case BusinessType.Bill:
                            match = IsMatchBusinessType(Param.Bill, this.TaxRule.TaxRuleCondition);
                            break;
                        case BusinessType.BillType:
                            match = IsMatchBusinessType(Param.BillType, this.TaxRule.TaxRuleCondition);
                            break;
                        default:
                            break;
                    }
                    this._matchBusinessType = match;
                    this._matchBusinessTypeCalculated = true;
                }
                return _matchBusinessType;
            }
        }

        /// <summary>
        /// 物料类型是否匹配
        /// </summary>
        public bool MatchProductType
        {
            get
            {
                if (!_matchProductTypeCalculated)
                {
                    bool match = false;
                    switch (this.TaxRule.TaxRuleCondition.ProductType)
                    {
                        // Material compares Param.Material; TaxCategoryForMaterial compares the
                        // parameter's tax category value. Other kinds count as not matching.
                        case ProductType.Material:
                            match = IsMatchProductType(Param.Material, this.TaxRule.TaxRuleCondition);
                            break;
                        case ProductType.TaxCategoryForMaterial:
                            match = IsMatchProductType(Param.TaxCategoryForMaterial, this.TaxRule.TaxRuleCondition);
                            break;
                        default:
                            break;
                    }
                    this._matchProductType = match;
                    this._matchProductTypeCalculated = true;
                }
                return _matchProductType;
            }
        }


        /// <summary>
        /// 往来类型是否匹配
        /// </summary>
        public bool MatchTransactionType
        {
            get
            {
                if (!_matchTransactionTypeCalculated)
                {
                    bool match = false;
                    switch (this.TaxRule.TaxRuleCondition.TransactionType)
                    {
                        // Supplier and Customer share one parameter value, as do the two tax
                        // category kinds, so the condition kind decides which of the two values is
                        // compared.
                        case TransactionType.Supplier:
                        case TransactionType.Customer:
                            match = IsMatchTransactionType(Param.SupplierOrCustomer, this.TaxRule.TaxRuleCondition);
                            break;
                        case TransactionType.TaxCategoryForSupplier:
                        case TransactionType.TaxCategoryForCustomer:
                            match = IsMatchTransactionType(Param.TaxCategoryForSupplierOrCustomer, this.TaxRule.TaxRuleCondition);
                            break;
                        default:
                            break;
                    }
                    this._matchTransactionType = match;
                    this._matchTransactionTypeCalculated = true;
                }
                return _matchTransactionType;
            }
        }

        #region 私有属性方法
        private bool IsMatchBusinessType(string businessTypeValue, TaxRuleCondition con)
        {
            return IsMatch(businessTypeValue,con.BusinessTypeOperator,con.BusinessTypeValue);
        }
        private bool IsMatchProductType(string productTypeValue, TaxRuleCondition con)
        {
            return IsMatch(productTypeValue, con.ProductTypeOperator, con.ProductTypeValue);
        }
        private bool IsMatchTransactionType(string transactionTypeValue, TaxRuleCondition con)
        {
            return IsMatch(transactionTypeValue, con.TransactionTypeOperator, con.TransactionTypeTypeValue);
        }

        private bool IsMatch(string value,Operator op, string cvalue)
        {
            bool rt = false;
            switch (op)
            {
                case Operator.Equal:
                    // Equal and NotEqual call Equals on value, so value must not be null; the
                    // comparison is exact and case-sensitive.
                    rt = (value.Equals(cvalue));
                    break;
                case Operator.NotEqual:
                    rt = (!value.Equals(cvalue));
                    break;
                case Operator.Scope:
                    // A blank scope list matches nothing.
                    if (!string.IsNullOrWhiteSpace(cvalue))
                    {
                        // Splits on commas without trimming. Example: "A,B" matches "B", but "A,
                        // B" does not, because its second entry is " B".
                        string[] vvs = cvalue.Split(new char[] { ',' }); ;
                        rt = vvs.Contains(value);
                    }
                    break;
                // Any other operator counts as not matching.
                default:
                    break;
            }
            return rt;
        }
        #endregion
    }
}
