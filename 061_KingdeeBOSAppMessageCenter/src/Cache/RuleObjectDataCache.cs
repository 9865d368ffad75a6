/*
 * Caches message rule data for one object type in an area cache. Its region is the object type id
 * and its database key comes from the context. It stores a global enabled flag, per-operation
 * enabled flags and the rule list. Each flag has two readers: the TryGet form reports whether a
 * value was cached at all, while the Is form treats a missing value as false.
 */
using Kingdee.BOS.App.Core;
using Kingdee.BOS.BusinessEntity.Warn;
using Kingdee.BOS.Core.BosCache;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Cache
{
    public class RuleObjectDataCache : AbstractAreaCache, IRuleObjectDataCache
    {
        /// <summary>
        /// Throws ArgumentException for a null or empty object type id.
        /// </summary>
        public RuleObjectDataCache(Context ctx, string objectTypeId) : base(ctx.GetDBCacheKey(), objectTypeId)
        {
            if (objectTypeId == null || string.IsNullOrEmpty(objectTypeId))
            {
                throw new ArgumentException("the parameter objectTypeId is null or empty");
            }
        }

        /// <summary>
        /// Returns false with isEnabledRule set to false when nothing is cached, which lets callers
        /// tell a missing flag from a cached false.
        /// </summary>
        public bool TryGetIsEnabledRule(out bool isEnabledRule)
        {
            isEnabledRule = false;

            string isEnabledRuleKey = GetIsEnabledRuleKey();
            object cache = GetCache(isEnabledRuleKey);
            if (cache == null)
            {
                return false;
            }

            // The cast expects the entry to be the bool written by SetIsEnabledRule.
            isEnabledRule = (bool)cache;
            return true;
        }

        public bool IsEnabledRule()
        {
            string isEnabledRuleKey = GetIsEnabledRuleKey();
            object cache = GetCache(isEnabledRuleKey);
            if (cache == null)
            {
                return false;
            }

            return (bool)cache;
        }

        public void SetIsEnabledRule(bool isEnabledWarn)
        {
            string isEnabledRuleKey = GetIsEnabledRuleKey();
            SetCache(isEnabledRuleKey, isEnabledWarn);
        }

        /// <summary>
        /// Follows the same cached-or-not contract as TryGetIsEnabledRule, but for one operation
        /// code and event.
        /// </summary>
        public bool TryGetIsEnabledOnOpreaction(string operactionCode, BusinessEntity.OperationEvent operationEvent, out bool isEnabledRule)
        {
            isEnabledRule = false;

            string isEnableKey = GetIsEnabledKey(operactionCode, operationEvent);
            object cache = GetCache(isEnableKey);
            if (cache == null)
            {
                return false;
            }

            isEnabledRule = (bool)cache;
            return true;
        }

        public bool IsEnabledOnOpreaction(string operactionCode, BusinessEntity.OperationEvent operationEvent)
        {
            string isEnableKey = GetIsEnabledKey(operactionCode, operationEvent);

            object cache = GetCache(isEnableKey);
            if (cache == null)
            {
                return false;
            }

            return (bool)cache;
        }

        public void SetIsEnabledOnOpreaction(string operactionCode, BusinessEntity.OperationEvent operationEvent, bool isEnabledRule)
        {
            string isEnableKey = GetIsEnabledKey(operactionCode, operationEvent);
            SetCache(isEnableKey, isEnabledRule);
        }

        public List<MessageRule> GetRules()
        {
            string rulesKey = GetRulesKey();

            return GetCache<List<MessageRule>>(rulesKey);
        }

        public void SetRules(List<MessageRule> rules)
        {
            string rulesKey = GetRulesKey();

            SetCache(rulesKey, rules);
        }

        public void Clear()
        {
            ClearRegionCache();
        }

        #region protected
        protected string GetIsEnabledKey(string operactionCode, BusinessEntity.OperationEvent operationEvent)
        {
            // Operation "Save" with an event whose integer value is 1 gives
            // "IsEnabledRule_Save_1", which stays distinct from the plain global key
            // "IsEnabledRule".
            return string.Format("{0}_{1}_{2}", "IsEnabledRule", operactionCode, ((int)operationEvent).ToString());
        }

        protected string GetIsEnabledRuleKey()
        {
            return string.Format("{0}", "IsEnabledRule");
        }

        protected string GetRulesKey()
        {
            return string.Format("{0}", "msgwarnrule");
        }

        #endregion       
    }
}
