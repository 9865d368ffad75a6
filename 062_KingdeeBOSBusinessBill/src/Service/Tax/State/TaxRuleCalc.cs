/*
 * Finds the tax rule that applies to a set of condition parameters by trying a fixed sequence of
 * state objects and returning the first result any of them produces. The TaxRules property loads
 * the rule list from TaxRuleCache on first read. It narrows the list to rules in force at the
 * server time with the parameters' tax type and, when base data is isolated by org, the
 * parameters' main business org. Every state in the sequence is built from the same param and
 * receives this calculator as its argument. GetTaxRuleResultTest instead runs only the single
 * state held in _state, which starts as the first state and can be swapped with SetState.
 */
using Kingdee.BOS.Business.Bill.Service.Tax.State;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.Tax.State
{
    /// <summary>
    /// 税务规则计算
    /// </summary>
    public class TaxRuleCalc 
    {
        /// <summary>
        /// Context given to the constructor; TaxRules uses it for the isolation type lookup, the
        /// rule cache and the server time.
        /// </summary>
        private Context _context;
        /// <summary>
        /// 计算状态
        /// </summary>
        private TaxRuleState _state;
        /// <summary>
        /// 税务规则
        /// </summary>
        private List<TaxRule> _taxRules;
        /// <summary>
        /// 规则条件参数
        /// </summary>
        public TaxRuleConditionParam param { get; set; }
        /// <summary>
        /// Stores the parameters and context only; no rules are loaded until TaxRules is first
        /// read.
        /// </summary>
        public TaxRuleCalc(TaxRuleConditionParam param, Context ctx)
        {
            this.param = param;
            // Starting with the first state lets GetTaxRuleResultTest run without a prior SetState
            // call.
            _state = new TaxRule1ConcreteState(param);
            _context = ctx;
        }
        /// <summary>
        /// 税务规则,缓存取出来的数据
        /// </summary>
        public List<TaxRule> TaxRules
        {
            get
            {
                // The load and filter run once per instance and the list is then kept in
                // _taxRules, so param's MainBusinessOrg and TaxType must be set before the first
                // read; changing them later does not refilter.
                if (_taxRules == null)
                {
                    //获知基础资料隔离类型
                    var baseDataType = OrganizationServiceHelper.GetBaseDataType(_context, "BD_TAXRULE");
                    // When the isolation type equals 1 the org condition below is skipped and
                    // rules of every use org pass; otherwise a rule's UseOrg must equal
                    // param.MainBusinessOrg.
                    var isNotIsolationOrg = baseDataType == 1;
                    // The cache returns null when no rule rows load; that case ends in an empty
                    // list, so callers can test Count without a null check.
                    List<TaxRule> data = TaxRuleCache.GetTaxRules(_context);
                    if (data != null)
                    {
                        // Server time rather than the local clock decides validity, and both
                        // bounds are inclusive, so a rule whose EndDate equals dtNow still
                        // matches. Where keeps the cache order, so the filtered list stays sorted
                        // by StartDate, newest first.
                        DateTime dtNow = TimeServiceHelper.GetSystemDateTime(_context);
                        _taxRules = data.Where(p => (isNotIsolationOrg || p.UseOrg == param.MainBusinessOrg)
                               && dtNow >= p.StartDate && dtNow <= p.EndDate && param.TaxType == p.TaxType).ToList();
                    }
                    else
                    {
                        // An empty list is stored in the field as well, so a second read does not
                        // query again.
                        _taxRules = new List<TaxRule>();
                    }
                   
                }
                return _taxRules;
            }
        }

        /// <summary>
        /// 改变状态
        /// </summary>
        /// <param name="state"></param>
        public void SetState( TaxRuleState state)
        {
            // Affects only GetTaxRuleResultTest; GetTaxRuleResult builds its own states and
            // ignores _state.
            _state = state;
        }

        /// <summary>
        /// 使用状态，获取对应的税务规则
        /// </summary>
        /// <returns></returns>
        public TaxRuleResult GetTaxRuleResultTest()
        {
            // Calls the state's GetTaxRuleResult method, while the sequence in GetTaxRuleResult
            // goes through GetTaxRuleResultNew instead.
            return _state.GetTaxRuleResult(this);
        }
        /// <summary>
        /// 获取税务规则
        /// </summary>
        /// <returns></returns>
        public TaxRuleResult GetTaxRuleResult()
        {
            // Reading TaxRules here triggers the one-time load; with zero matching rules no state
            // is tried and a not-found result is returned.
            if (TaxRules.Count > 0)
            {
                TaxRuleResult result = null;
                // States run in the fixed order 1, 15, 2, 25, 3, 35 and so on up to 95, and the
                // first non-null result wins, so an earlier state takes priority even when a later
                // one would also match; adding a state means choosing its place in this chain.
                result = GetTaxRuleResult1();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult15();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult2();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult25();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult3();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult35();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult4();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult45();
                if (result != null)
                {
                    return result;
                }

                result = GetTaxRuleResult5();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult55();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult6();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult65();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult7();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult75();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult8();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult85();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult9();
                if (result != null)
                {
                    return result;
                }
                result = GetTaxRuleResult95();
                if (result != null)
                {
                    return result;
                }
                // Every state returned null: the result reports not found with null TaxMixIds, and
                // DefaultMixId and DefaultValue keep their defaults.
                return new TaxRuleResult
                {
                    IsFind = false,
                    TaxMixIds = null
                };
            }
            // Same shape as the result above, so callers need to check only IsFind.
            return new TaxRuleResult
            {
                IsFind = false,
                TaxMixIds = null
            };
        }

        /// <summary>
        /// 获取规则结果
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult(TaxRuleState state)
        {
            // Shared by all the numbered helpers; it passes this calculator so the state can reach
            // param and TaxRules through it.
            return  state.GetTaxRuleResultNew(this);
        }

        /// <summary>
        /// 开票方 AND 业务类型
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult1()
        {
            // Each helper creates a fresh state from the current param and leaves _state
            // untouched, so running the sequence never changes what GetTaxRuleResultTest uses.
            TaxRuleState state = new TaxRule1ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        
        /// <summary>
        /// 开票方 AND 产品类型
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult15()
        {
            TaxRuleState state = new TaxRule15ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 交易对象类型
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult2()
        {
            TaxRuleState state = new TaxRule2ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 交易对象税率类别
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult25()
        {
            TaxRuleState state = new TaxRule25ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 产品类型
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult3()
        {
            TaxRuleState state = new TaxRule3ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 交易对象类型
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult35()
        {
            TaxRuleState state = new TaxRule35ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 交易对象税率类别
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult4()
        {
            TaxRuleState state = new TaxRule4ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 产品类型 AND 交易对象类型
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult45()
        {
            TaxRuleState state = new TaxRule45ConcreteState(param);
            return GetTaxRuleResult(state);
        }

        /// <summary>
        /// 开票方 AND 业务类型 AND 产品类型 AND 交易对象类型
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult5()
        {
            TaxRuleState state = new TaxRule5ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 产品类型 AND 交易对象税率类别
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult55()
        {
            TaxRuleState state = new TaxRule55ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 产品类型 AND 交易对象类型 AND 交易对象类型
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult6()
        {
            TaxRuleState state = new TaxRule6ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 产品类型 AND 交易对象类型 AND 交易对象税率类别
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult65()
        {
            TaxRuleState state = new TaxRule65ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 产品类型 AND 交易对象类型
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult7()
        {
            TaxRuleState state = new TaxRule7ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 产品类型 AND 交易对象税率类别
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult75()
        {
            TaxRuleState state = new TaxRule75ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 产品类型 AND 交易对象类型 AND 交易对象税率类别
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult8()
        {
            TaxRuleState state = new TaxRule8ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 交易对象类型 AND 交易对象税率类别
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult85()
        {
            TaxRuleState state = new TaxRule85ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 产品类型 AND 交易对象类型 AND 交易对象税率类别
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult9()
        {
            TaxRuleState state = new TaxRule9ConcreteState(param);
            return GetTaxRuleResult(state);
        }
        /// <summary>
        /// 开票方 AND 业务类型 AND 产品类型 AND 交易对象类型 AND 交易对象税率类别
        /// </summary>
        /// <returns></returns>
        private TaxRuleResult GetTaxRuleResult95()
        {
            TaxRuleState state = new TaxRule95ConcreteState(param);
            return GetTaxRuleResult(state);
        }
    }
}
