/*
 * Answers whether message rules are enabled for a business object type at an operation event, and
 * optionally for one operation code. It uses a per-context cache keyed by type id plus event name.
 * On a cache miss the rules are read once through MessageRuleReader. Every non-empty operation
 * code they list is cached as enabled in upper case, together with a type-level flag that is true
 * when any rule exists. Later calls are answered from the cache, and a per-operation miss triggers
 * another read whose result is stored for that code.
 */
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.App.MessageCenter.Controller
{
    /// <summary>
    /// 消息规则服务类
    /// </summary>
    public class MessageRuleController : IMessageRuleController
    {
        #region IMessageRuleController members

        /// <summary>
        /// 指定类型的单据是否启用了规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId">类型标识</param>
        /// <param name="operationEvent">操作事件 默认为保存后</param>
        /// <returns></returns>
        public bool IsEnabledRule(Context ctx, string strObjectTypeId, OperationEvent operationEvent = OperationEvent.AfterCallDBService)
        {
            // The key joins the type id and the enum name, e.g. type "ORD" with AfterCallDBService
            // gives "ORDAfterCallDBService", so each event has its own cache entry.
            string key = strObjectTypeId + operationEvent.ToString();
            RuleObjectDataCache cache = new RuleObjectDataCache(ctx, key);
            bool isEnabled = false;

            // A cached type flag answers directly; otherwise the rules are read and both the type
            // flag and the per-operation flags are filled.
            if (cache.TryGetIsEnabledRule(out isEnabled))
            {
                return isEnabled;
            }

            //获取启用状态，并且缓存
            isEnabled = GetObjectEnableStateToCache(ctx, strObjectTypeId, cache, operationEvent);
            return isEnabled;
        }

        /// <summary>
        /// 指定类型的单据是否启用了规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId">类型标识</param>
        /// <param name="operationCode">服务操作编码</param>
        /// <param name="operationEvent"></param>
        /// <returns></returns>
        public bool IsEnabledRule(Context ctx, string strObjectTypeId, string operationCode, OperationEvent operationEvent = OperationEvent.AfterCallDBService)
        {
            //构造Key
            string key = strObjectTypeId + operationEvent.ToString();

            //操作单据类型规则缓存
            RuleObjectDataCache cache = new RuleObjectDataCache(ctx, key);
            // On a type-level miss, the reload also fills every operation flag and returns whether
            // this code matched. A false result ends the call here, and it is not stored for this
            // code, so a later call, with the type flag now cached, reaches the per-operation read
            // at the end.
            bool isEnabled = false;
            //尝试从缓存获取值
            if (!cache.TryGetIsEnabledRule(out isEnabled))
            {
                //尝试从缓存获取启用值，并且设置缓存
                isEnabled = GetObjectOperationEnableStateToCache(ctx, strObjectTypeId, cache, operationCode, operationEvent);
                if (!isEnabled)
                {
                    return false;
                }
            }

            //去除操作编码为空
            if (StringUtils.IsEmpty(operationCode))
            {
                // An empty code returns false even when the type has rules, and this check comes
                // before the ToUpper calls below.
                return false;
            }

            // Per-operation entries are keyed by the upper-cased code and the event, so "save" and
            // "Save" both hit the entry written from a rule code "SAVE".
            bool isEnalbedByOperation = false;
            //尝试从缓存获取值
            if (cache.TryGetIsEnabledOnOpreaction(operationCode.ToUpper(), operationEvent, out isEnalbedByOperation))
            {
                return isEnalbedByOperation;
            }

            //获取各个操作的启用状态，并进行缓存
            isEnalbedByOperation = GetObjectOperationEnableStateToCache(ctx, strObjectTypeId, cache, operationCode, operationEvent);
            // The answer is stored even when false, so a code that no rule lists is read from the
            // database once and then served from the cache.
            cache.SetIsEnabledOnOpreaction(operationCode.ToUpper(), operationEvent, isEnalbedByOperation);

            return isEnalbedByOperation;
        }

        #endregion

        #region private methods

        /// <summary>
        /// 获取启用状态，并且设置缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId">类型标识</param>
        /// <param name="cache">规则缓存对象</param>
        /// <param name="OperationEvent"></param>
        /// <returns></returns>
        protected bool GetObjectEnableStateToCache(Context ctx, string strObjectTypeId, RuleObjectDataCache cache, OperationEvent OperationEvent = OperationEvent.AfterCallDBService)
        {
            // An empty rule list caches the type as disabled. Otherwise each non-empty code of
            // each rule is cached as enabled under that rule's own event, and the type is cached
            // as enabled even if no rule lists any code.
            MessageRuleReader data = new MessageRuleReader(ctx);
            //查询指定对象类型的规则
            var rules = data.GetAllRules(strObjectTypeId, OperationEvent);
            //当启用状态为空则认为指定对象类型没有启用的规则 
            if (ListUtils.IsEmpty(rules))
            {
                cache.SetIsEnabledRule(false);
                return false;
            }

            foreach (var rule in rules)
            {
                //操作编码不为空
                if (!ListUtils.IsEmpty(rule.OperationCodes))
                {
                    foreach (string operationCode in rule.OperationCodes)
                    {
                        //去除操作编码不为空
                        if (!StringUtils.IsEmpty(operationCode))
                        {
                            cache.SetIsEnabledOnOpreaction(operationCode.ToUpper(), rule.OperationEvent, true);
                        }
                    }
                }
            }

            cache.SetIsEnabledRule(true);
            return true;
        }

        /// <summary>
        /// 获取启用状态，并且设置缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId">类型标识</param>
        /// <param name="cache"></param>
        /// <param name="operationCode"></param>
        /// <param name="OperationEvent"></param>
        /// <returns></returns>
        protected bool GetObjectOperationEnableStateToCache(Context ctx, string strObjectTypeId, RuleObjectDataCache cache, string operationCode, OperationEvent OperationEvent = OperationEvent.AfterCallDBService)
        {
            // Fills the cache the same way as GetObjectEnableStateToCache and also reports whether
            // any rule lists the requested code, compared ignoring case. With rules present but no
            // match, the type flag is still set to true while false is returned.
            MessageRuleReader data = new MessageRuleReader(ctx);
            //查询指定对象类型的规则
            var rules = data.GetAllRules(strObjectTypeId, OperationEvent);
            bool isEnbledOperation = false;
            //当启用状态为空则认为指定对象类型没有启用的规则 
            if (ListUtils.IsEmpty(rules))
            {
                cache.SetIsEnabledRule(false);
                return false;
            }

            foreach (var rule in rules)
            {
                //操作编码不为空
                if (!ListUtils.IsEmpty(rule.OperationCodes))
                {
                    foreach (string ruleOperationCode in rule.OperationCodes)
                    {
                        //去除操作编码不为空
                        if (!StringUtils.IsEmpty(ruleOperationCode))
                        {
                            cache.SetIsEnabledOnOpreaction(ruleOperationCode.ToUpper(), rule.OperationEvent, true);

                            if (StringUtils.EqualsIgnoreCase(ruleOperationCode, operationCode))
                            {
                                isEnbledOperation = true;
                            }
                        }
                    }
                }
            }

            cache.SetIsEnabledRule(true);
            return isEnbledOperation;
        }

        #endregion
    }
}
