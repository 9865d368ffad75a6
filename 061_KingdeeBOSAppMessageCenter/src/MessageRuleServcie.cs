/*
 * Decides whether business-message rules apply to an operation on a business object, and matches
 * those rules against record data to produce MessageMatchResult entries that carry the matched
 * message ids. Enable checks go through MessageRuleController, first per object type and event,
 * then per operation code. Record data is either loaded through the metadata and view services or
 * taken from OperationActionData. It is then handed to a parser from MsgWarnParserFactory, one
 * record at a time or in batches. The multi-record entry points read the object's rules from
 * RuleObjectDataCache, filling it from MessageRuleReader on a miss. Those rules decide whether
 * work runs synchronously or is queued on MainWorker, and whether parsing is per record or
 * batched.
 */
using Kingdee.BOS.App.MessageCenter.Controller;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.MessageSet;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// Has no fields: each call creates its own controller, parser and cache wrapper, and the
    /// private helpers communicate only through the results list they are handed.
    /// </summary>
    public class MessageRuleServcie : IMessageRuleServcie
    {
        /// <summary>
        /// 判断系统参数是否开启业务消息提示功能开关
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">业务对象标识</param>
        /// <returns>true:开启，false:关闭</returns>
        public bool IsEnabledRule(Context ctx, string strObjectTypeId)
        {
            bool isEnalbed = true;
            // The result depends only on the application setting "_isEnabledMessage": only the
            // exact lowercase text "false" turns it off, so a missing setting, "False" or any
            // other value leaves it on.
            if (ObjectUtils.GetString(KDConfiguration.Current.GetAppSettingItemValue("_isEnabledMessage")) == "false")
            {
                isEnalbed = false;
                return isEnalbed;
            }
            return isEnalbed;
        }

        /// <summary>
        /// 判断当前业务对象的操作是否启用了消息规则
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">业务对象标识</param>
        /// <param name="operationCodes">操作类型code</param>
        /// <param name="operationEvent">操作执行时间点</param>
        /// <returns>true:开启，false:关闭</returns>
        public bool IsEnabledRule(Context ctx, string strObjectTypeId, List<string> operationCodes, OperationEvent operationEvent= OperationEvent.BeforeOperation)
        {
            // No operation codes means nothing can match, so this returns false before any
            // controller call.
            if (ListUtils.IsEmpty(operationCodes))
            {
                return false;
            }
            var controller = new MessageRuleController();
            // The object-level check for this event runs first; if it fails, no individual
            // operation code is consulted.
            var result = controller.IsEnabledRule(ctx, strObjectTypeId, operationEvent);
            if (!result)
            {
                return false;
            }

            // Returns true at the first code the single-code overload accepts and checks no
            // further codes, e.g. codes ["Save","Audit"] with only Audit enabled give true after
            // two checks.
            foreach (var opcode in operationCodes)
            {
                var itemCodeResult = IsEnabledRule(ctx, strObjectTypeId, opcode, operationEvent);
                if (itemCodeResult)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断系统参数是否开启业务消息提示功能开关
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">业务对象标识</param>
        /// <param name="operationCode">操作类型code</param>
        /// <param name="operationEvent">操作执行时间点</param>
        /// <returns>true:开启，false:关闭</returns>
        public bool IsEnabledRule(Context ctx, string strObjectTypeId, string operationCode, OperationEvent operationEvent = OperationEvent.BeforeOperation)
        {
            var controller = new MessageRuleController();
            // An empty code is rejected before reaching the controller; only non-empty codes are
            // checked against the rules for this object type and event.
            if (StringUtils.IsEmpty(operationCode))
            {
                return false;
            }
            var result = controller.IsEnabledRule(ctx, strObjectTypeId, operationCode, operationEvent);
            if (result)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据多维度规则匹配提醒消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">业务对象标识</param>
        /// <param name="pkId">单据Id</param>
        /// <param name="operationCode">操作类型code</param>
        /// <param name="operationEvent">操作执行时间点</param>
        /// <returns></returns>
        public MessageMatchResult ExecuteRuleMatch(Context ctx, string strObjectTypeId, string pkId, string operationCode, OperationEvent operationEvent = OperationEvent.BeforeOperation)
        {
            // Starts as a no-match result echoing the inputs; MessageDisplayInfos stays null
            // unless the parser reports warning messages.
            var matchResult = new MessageMatchResult()
            {
                IsShowMssage = false,
                PkId = pkId,
                ObjectTypeId = strObjectTypeId,
                OperationCode = operationCode
            };
            // An empty operation code yields the no-match result rather than an exception, because
            // this check runs before the argument validation below.
            if (StringUtils.IsEmpty(operationCode))
            {
                return matchResult; // no match with any rule.
            }
            // Past this point a null context or an empty object type or record id throws
            // ArgumentException instead of returning a no-match.
            if (ctx == null || StringUtils.IsEmpty(strObjectTypeId) || StringUtils.IsEmpty(pkId) || StringUtils.IsEmpty(operationCode))
            {
                throw new ArgumentException("the parameter is empty or null.");
            }

            // The record is loaded before the enable check; GetDyobjData returns null for the id
            // "0" or on any load failure, and either way the caller gets the no-match result, not
            // an error.
            var dyobjData = GetDyobjData(ctx, strObjectTypeId, pkId);
            if (!this.IsEnabledRule(ctx, strObjectTypeId, operationCode, operationEvent) || dyobjData == null)
            {
                return matchResult; // no match with any rule.
            }

            // The factory's default parser handles a single record; WarnData wraps the loaded
            // DynamicObject so the parser works on that record together with the operation code
            // and event.
            var msgWarnParser = new MsgWarnParserFactory().Create();
            MsgWarnParseInfo msgWarnParseInfo = new MsgWarnParseInfo()
            {
                ObjectTypeId = strObjectTypeId,
                PkId = pkId,
                WarnData = new MsgWarnDynamicObject(dyobjData),
                Model = 1,
                OperationCode = operationCode,
                OperationEvent = operationEvent
            };

            var result = msgWarnParser.Parse(ctx, msgWarnParseInfo);
            // One MessageDisplayInfo is created per warning message, carrying only its MessageId.
            if (!ListUtils.IsEmpty(result.WarnMessageInfo))
            {
                matchResult.MessageDisplayInfos = new List<MessageDisplayInfo>();
                foreach (var item in result.WarnMessageInfo)
                {
                    matchResult.MessageDisplayInfos.Add(new MessageDisplayInfo()
                    {
                        MessageId = item.MessageId,
                    });
                }
            }
            // IsShowMssage is taken from the parser's IsWarning flag, independently of whether any
            // message ids were copied above.
            matchResult.IsShowMssage = result.IsWarning;
            return matchResult;
        }

        /// <summary>
        /// 根据多维度规则匹配提醒消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">业务对象标识</param>
        /// <param name="pkId">单据Id</param>
        /// <param name="operationCodes">操作类型code</param>
        /// <param name="operationEvent">操作执行时间点</param>
        /// <returns></returns>    
        public List<MessageMatchResult> ExecuteRuleMatch(Context ctx, string strObjectTypeId, string pkId, List<string> operationCodes, OperationEvent operationEvent = OperationEvent.BeforeOperation)
        {
            // Returns an empty list when the object type has no enabled rule for this event;
            // otherwise one result per operation code, in input order, no-match results included.
            // operationCodes must not be null, since it is enumerated directly.
            var results = new List<MessageMatchResult>();
            var controller = new MessageRuleController();
            var result = controller.IsEnabledRule(ctx, strObjectTypeId, operationEvent);
            if (!result)
            {
                return results;
            }

            foreach (var opcode in operationCodes)
            {
                // Each code goes through the single-record overload, which repeats the per-code
                // enable check and reloads the same record for every code.
                var itemResult = this.ExecuteRuleMatch(ctx, strObjectTypeId, pkId, opcode, operationEvent);
                results.Add(itemResult);
            }
            return results;
        }

        /// <summary>
        /// 根据多维度规则匹配提醒消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">业务对象标识</param>
        /// <param name="pkIds">单据Id</param>
        /// <param name="operationCode">操作类型code</param>
        /// <param name="operationEvent">操作执行时间点</param>
        /// <returns></returns>        
        public List<MessageMatchResult> ExecuteRuleMatch(Context ctx, string strObjectTypeId, string[] pkIds, string operationCode, OperationEvent operationEvent= OperationEvent.AfterOperation)
        {
            Action asynDelExpiredMsgAction = null;
            var results = new List<MessageMatchResult>();
            // No record ids means an empty list, without touching the controller or the rule
            // cache.
            if (ListUtils.IsEmpty(pkIds))
            {
                return results;
            }
            var controller = new MessageRuleController();
            // Unlike the list-of-codes overload, this checks the specific operation code directly.
            var result = controller.IsEnabledRule(ctx, strObjectTypeId, operationCode, operationEvent);
            if (!result)
            {
                return results;
            }
            // The flags come from the cached rules for this object type and event: a rule with
            // MsgType 3 forces the synchronous path here, while variable-receiver rules or batch
            // mail switch parsing to one record at a time further down.
            var msgruleAuxProp = CheckMessageRuleAuxProp(ctx, strObjectTypeId, operationEvent);
            if (msgruleAuxProp.IsContainYunYingTypeRule)  // 如果系统设置包含【预警计数】，需要回写至数据库，主线程阻塞并等待计数成功回写后再继续
            {
                // Synchronous path: results is fully populated before it is returned.
                ExecuteParseByRule(ctx, strObjectTypeId, pkIds, operationCode, operationEvent, results, msgruleAuxProp);
            }
            else // 如果系统设置没有包含【预警计数】，可以在异步工作线程中执行
            {
                // The lambda captures only parameters and locals, so concurrent calls of this
                // method each carry their own ctx, ids and results list.
                if (asynDelExpiredMsgAction == null)
                {
                    //非常关键：补充，如果匿名函数引用了方法外实例的任何属性，需要用临时变量引用，不能直接引用，因为可能在多线程调用此方法，并发执行过程中会有问题！！！
                    asynDelExpiredMsgAction = () =>
                    {
                        try
                        {
                            // Runs on a MainWorker thread and fills the same list instance that is
                            // returned below; exceptions are logged under "BAS" and never reach
                            // the caller.
                            ExecuteParseByRule(ctx, strObjectTypeId, pkIds, operationCode, operationEvent, results, msgruleAuxProp);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("BAS",
                                $"异步ExecuteRuleMatch异常:{ex.Message}", ex);
                        }
                    };
                }
                // The completion callback is empty, so nothing signals the caller when the queued
                // work finishes.
                MainWorker.QuequeTask(asynDelExpiredMsgAction,
                    ar =>
                    {
                        // 异步执行的回调函数（无需任何处理）
                    });
            }
            // On the queued path this list may still be empty when returned and is filled later
            // from the worker thread, so callers cannot rely on its contents at return time.
            return results;
        }

        private void ParseMatchRule(Context ctx, string strObjectTypeId, string[] pkIds, string operationCode, OperationEvent operationEvent, List<MessageMatchResult> results)
        {
            // Splitting only happens above 100 ids. For example, 230 ids give batches starting at
            // 0, 50, 100, 150 and 200, sized 50, 50, 50, 50 and 30, while exactly 100 ids go
            // through as one batch of 100.
            var batchPkIdsNumber = 50;
            if (pkIds.Length > 100)
            {
                for (var i = 0; i < pkIds.Length; i = i + batchPkIdsNumber)
                {
                    var batchPkIds = pkIds
                        .Skip(i)
                        .Take(batchPkIdsNumber)
                        .ToArray();
                    BatchParseMatchRule(ctx, strObjectTypeId, batchPkIds, operationCode, operationEvent, results);
                }
            }
            else
            {
                BatchParseMatchRule(ctx, strObjectTypeId, pkIds, operationCode, operationEvent, results);
            }
        }

        private void BatchParseMatchRule(Context ctx, string strObjectTypeId, string[] batchPkIds, string operationCode, OperationEvent operationEvent, List<MessageMatchResult> results)
        {

            // Loads every record of the batch in one view-service call; records lacking an "id"
            // property are dropped.
            var warnDynamicObjectCollection = GetMsgWarnDynamicObjectCollection(ctx, strObjectTypeId, batchPkIds);
            // The batch parser receives all records of the batch together and returns one result
            // object for the whole batch.
            var msgWarnParser = new MsgWarnParserFactory().Create(MsgWarnParserType.Batch);
            BatchDataMsgWarnParseInfo batchDataMsgWarn = new BatchDataMsgWarnParseInfo()
            {
                ObjectTypeId = strObjectTypeId,
                PkIds = batchPkIds,
                WarnDatas = warnDynamicObjectCollection,
                Model = 1,
                OperationCode = operationCode,
                OperationEvent = operationEvent
            };
            var batchResult = msgWarnParser.Parse(ctx, batchDataMsgWarn);

            if (!ListUtils.IsEmpty(batchResult.WarnMessageInfo))
            {
                // At most one result per batch is added, and only when warning messages exist. Its
                // PkId is the batch's first id, so batch ["1001","1002"] is reported under "1001"
                // with whatever messages the parser returned for the batch.
                var msg = new MessageMatchResult()
                {
                    IsShowMssage = batchResult.IsWarning,
                    PkId = batchPkIds.First(),
                    ObjectTypeId = strObjectTypeId,
                    OperationCode = operationCode
                };
                msg.MessageDisplayInfos = new List<MessageDisplayInfo>();
                foreach (var item in batchResult.WarnMessageInfo)
                {
                    msg.MessageDisplayInfos.Add(new MessageDisplayInfo()
                    {
                        MessageId = item.MessageId,
                    });
                }
                results.Add(msg);

            }
        }
        /// <summary>
        /// 检查是否配置了预警计数至表单属性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <param name="operationEvent"></param>
        /// <returns></returns>
        private bool CheckIsContainYunYingTypeRule( Context ctx, string strObjectTypeId, OperationEvent operationEvent)
        {
            bool isContainYunYingTypeRule = false;
            // The cache key is the object type id followed by the event's enum name, so each event
            // of an object has its own cached rule list.
            string rulekey = $"{strObjectTypeId}{operationEvent}";
            var cacheObj = new RuleObjectDataCache(ctx, rulekey);
            var rules = cacheObj.GetRules();
            // On a cache miss the rules are read through MessageRuleReader and stored, so later
            // calls with the same key skip the read.
            if (rules == null)
            {
                MessageRuleReader reader = new MessageRuleReader(ctx);
                rules = reader.GetAllRules(strObjectTypeId, operationEvent);
                cacheObj.SetRules(rules);
            }
            // Stops at the first rule whose MsgType is 3; an empty rule list gives false.
            foreach (var item in rules)
            {
                if (item.MsgSetModel.MsgType == 3)
                {
                    isContainYunYingTypeRule = true;
                    break;
                }
            }

            return isContainYunYingTypeRule;
        }

        /// <summary>
        /// 根据多维度规则匹配提醒消息-后台服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="operationActionData">操作执行数据</param>
        /// <param name="pkIds">单据Id</param>
        /// <param name="operationEvent">操作执行时间点</param>
        /// <returns></returns>        
        public List<MessageMatchResult> ExecuteRuleMatch(Context ctx, OperationActionData operationActionData, string[] pkIds, OperationEvent operationEvent = OperationEvent.AfterOperation)
        {
            Action asynDelExpiredMsgAction = null;
            var results = new List<MessageMatchResult>();
            // Same flow as the overload taking an object type id, with the form id and operation
            // code taken from operationActionData.
            if (ListUtils.IsEmpty(pkIds))
            {
                return results;
            }
            var controller = new MessageRuleController();
            var result = controller.IsEnabledRule(ctx, operationActionData.FormId, operationActionData.OperationCode, operationEvent);
            if (!result)
            {
                return results;
            }
            // Rule flags are looked up by form id and event, the same cache key the foreground
            // path uses.
            var msgruleAuxProp = CheckMessageRuleAuxProp(ctx, operationActionData.FormId, operationEvent);
            if (msgruleAuxProp.IsContainYunYingTypeRule)  // 如果系统设置包含【预警计数】，需要回写至数据库，主线程阻塞并等待计数成功回写后再继续
            {
                // Synchronous path; results is complete on return.
                ExecuteParseByRuleBackGround(ctx, operationActionData, pkIds, operationEvent, results, msgruleAuxProp);
            }
            else  // 如果系统设置没有包含【预警计数】，可以在异步工作线程中执行
            {
                if (asynDelExpiredMsgAction == null)
                {
                    //非常关键：补充，如果匿名函数引用了方法外实例的任何属性，需要用临时变量引用，不能直接引用，因为可能在多线程调用此方法，并发执行过程中会有问题！！！
                    asynDelExpiredMsgAction = () =>
                    {
                        try
                        {
                            // Queued on MainWorker; the returned list is filled asynchronously and
                            // failures are only logged.
                            ExecuteParseByRuleBackGround(ctx, operationActionData, pkIds, operationEvent, results, msgruleAuxProp);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("BAS",
                                $"异步ExecuteRuleMatch异常:{ex.Message}", ex);
                        }
                    };
                }
                MainWorker.QuequeTask(asynDelExpiredMsgAction,
                    ar =>
                    {
                        // 异步执行的回调函数（无需任何处理）
                    });
            }
            return results;
        }

        /// <summary>
        /// 根据多维度规则匹配提醒消息-后台服务
        /// </summary>
        /// <param name="operationActionData">操作执行数据</param>
        /// <param name="pkIds">单据Id</param>
        /// <param name="operationEvent">操作执行时间点</param>
        /// <returns></returns>        
        private static void ParseMatchRuleBackground(Context ctx, OperationActionData operationActionData, string[] pkIds, OperationEvent operationEvent, List<MessageMatchResult> results)
        {
            // Same batching as ParseMatchRule: more than 100 ids are cut into batches of 50,
            // otherwise one batch is used.
            var batchPkIdsNumber = 50;
            if (pkIds.Length > 100)
            {
                for (var i = 0; i < pkIds.Length; i = i + batchPkIdsNumber)
                {
                    var batchPkIds = pkIds
                        .Skip(i)
                        .Take(batchPkIdsNumber)
                        .ToArray();
                    BatchParseMatchRuleBackground(ctx, operationActionData, batchPkIds, operationEvent, results);
                }
            }
            else
            {
                BatchParseMatchRuleBackground(ctx, operationActionData, pkIds, operationEvent, results);
            }
        }

        /// <summary>
        /// 根据多维度规则匹配提醒消息-后台服务
        /// </summary>
        /// <param name="operationActionData">操作执行数据</param>
        /// <param name="pkIds">单据Id</param>
        /// <param name="operationEvent">操作执行时间点</param>
        /// <returns></returns> 
        private static void BatchParseMatchRuleBackground(Context ctx, OperationActionData operationActionData, string[] batchPkIds, OperationEvent operationEvent, List<MessageMatchResult> results)
        {
            // Record data comes from operationActionData.Datas, not from the database; a null
            // Datas gives an empty list, and entries without an "id" property are skipped.
            List<MsgWarnData> warnDynamicObjectCollection = new List<MsgWarnData>();
            if (operationActionData.Datas != null)
            {
                foreach (var item in operationActionData.Datas)
                {
                    if (DynamicObjectUtils.Contains(item, "id"))
                    {
                        var pkId = item["id"].ToString();
                        // PkId is set from the entry's "id" value rendered as a string.
                        var msgWarnData = (MsgWarnData)new MsgWarnDynamicObject(item)
                        {
                            PkId = pkId
                        };
                        warnDynamicObjectCollection.Add(msgWarnData);
                    }
                }
            }
            // Same batch parser and parse info shape as the foreground batch path, with form id
            // and operation code from operationActionData.
            var msgWarnParser = new MsgWarnParserFactory().Create(MsgWarnParserType.Batch);
            BatchDataMsgWarnParseInfo batchDataMsgWarn = new BatchDataMsgWarnParseInfo()
            {
                ObjectTypeId = operationActionData.FormId,
                PkIds = batchPkIds,
                WarnDatas = warnDynamicObjectCollection,
                Model = 1,
                OperationCode = operationActionData.OperationCode,
                OperationEvent = operationEvent
            };
            var batchResult = msgWarnParser.Parse(ctx, batchDataMsgWarn);

            if (!ListUtils.IsEmpty(batchResult.WarnMessageInfo))
            {
                // As in the foreground batch path, one result per batch with warnings, reported
                // under the batch's first id.
                var msg = new MessageMatchResult()
                {
                    IsShowMssage = batchResult.IsWarning,
                    PkId = batchPkIds.First(),
                    ObjectTypeId = operationActionData.FormId,
                    OperationCode = operationActionData.OperationCode
                };
                msg.MessageDisplayInfos = new List<MessageDisplayInfo>();
                foreach (var item in batchResult.WarnMessageInfo)
                {
                    msg.MessageDisplayInfos.Add(new MessageDisplayInfo()
                    {
                        MessageId = item.MessageId,
                    });
                }
                results.Add(msg);

            }
        }

        /// <summary>
        /// 清空 单个业务对象 缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">业务对象标识</param>
        /// <returns></returns>
        public void ClearCache(Context ctx, string strObjectTypeId)
        {
            // The cache wrapper is built with the bare object type id, whereas the rule lookups in
            // this class key by object type id plus operation event.
            var cacheObj = new RuleObjectDataCache(ctx, strObjectTypeId);
            cacheObj.Clear();
        }

        /// <summary>
        /// 清空 所有业务对象 的缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public void ClearAllCache(Context ctx)
        {
            // An empty key is passed, and ClearCache rather than Clear is the call used for all
            // objects.
            var cacheObj = new RuleObjectDataCache(ctx, string.Empty);
            cacheObj.ClearCache();
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public DynamicObject GetDyobjData(Context ctx, string strObjectTypeId, object pkId)
        {
            try
            {
                // The id "0", compared as text, is treated as no record and returns null without
                // loading metadata.
                if (StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(pkId), "0"))
                {
                    return null;
                }
                var forgaldeRo = ServiceHelper.GetService<IMetaDataService>();
                // Loads the form metadata for the object type, and uses its BusinessInfo dynamic
                // object type to read the full record through the view service.
                var businessInfo = ((FormMetadata)forgaldeRo.Load(ctx, strObjectTypeId, true)).BusinessInfo;
                var viewService = ServiceFactory.GetViewService(ctx);
                var msgWarnDynamicObject = viewService.LoadSingle(ctx, pkId, businessInfo.GetDynamicObjectType());
                return msgWarnDynamicObject;
            }
            catch (Exception ex)
            {
                // Any failure, including a bad object type id or a failed cast, is logged under
                // "MSG" and turned into null, so callers cannot tell a missing record from a
                // failed load.
                Logger.Error("MSG", $"GetDyobjData fail, strObjectTypeId:{strObjectTypeId}, pkId:{ObjectUtils.GetString(pkId)}", ex);
                return null;
            }
        }

        /// <summary>
        /// 获取需要检查提醒消息的数据集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <param name="pkIds"></param>
        /// <returns></returns>
        public List<MsgWarnData> GetMsgWarnDynamicObjectCollection(Context ctx, string strObjectTypeId, object[] pkIds)
        {
            var msgWarnDynamicObjectCollection = new List<MsgWarnData>();
            var forgaldeRo = ServiceHelper.GetService<IMetaDataService>();
            var businessInfo = ((FormMetadata)forgaldeRo.Load(ctx, strObjectTypeId, true)).BusinessInfo;
            var viewService = ServiceFactory.GetViewService(ctx);
            var objectType = businessInfo.GetDynamicObjectType();
            // Unlike GetDyobjData there is no try/catch here, so load failures propagate to the
            // caller; inside the queued paths they end up in the worker's log.
            var warnDynamicObjectCollection = viewService.Load(ctx, pkIds, objectType);
            foreach (var item in warnDynamicObjectCollection)
            {
                // Records without an "id" property are skipped, so the returned list can be
                // shorter than pkIds.
                if (DynamicObjectUtils.Contains(item, "id"))
                {
                    var pkId = item["id"].ToString();
                    var msgWarnData = (MsgWarnData)new MsgWarnDynamicObject(item)
                    {
                        PkId = pkId
                    };
                    msgWarnDynamicObjectCollection.Add(msgWarnData);
                }
            }
            return msgWarnDynamicObjectCollection;
        }

        /// <summary>
        /// 检查【预警类型】规则或检查【业务员动态变化】规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <param name="operationEvent"></param>
        /// <returns></returns>
        private MessageRuleAuxProp CheckMessageRuleAuxProp(Context ctx, string strObjectTypeId, OperationEvent operationEvent)
        {
            // Both flags start false and stay false when there are no rules.
            var auxProp = new MessageRuleAuxProp();
            string rulekey = $"{strObjectTypeId}{operationEvent}";
            var cacheObj = new RuleObjectDataCache(ctx, rulekey);
            var rules = cacheObj.GetRules();
            if (rules == null)
            {
                MessageRuleReader reader = new MessageRuleReader(ctx);
                rules = reader.GetAllRules(strObjectTypeId, operationEvent);
                cacheObj.SetRules(rules);
            }
            // 系统参数：是否开启了“批量发送邮件”
            var systemParameterService = ServiceFactory.GetService<ISystemParameterService>(ctx);
            // Loads the message system parameter object; its FBatchSendMail value is read inside
            // the rule loop below.
            var systemParameterObj = systemParameterService.Load(ctx, 0, 0, "BAS_MessageSystemParameter", 0, true);
            foreach (var item in rules)
            {
                // MsgType 3 sets the flag that makes the multi-record entry points run
                // synchronously.
                if (item.MsgSetModel.MsgType == 3)
                {
                    auxProp.IsContainYunYingTypeRule = true;
                }
                // The batch-mail parameter only takes effect when at least one rule exists,
                // because it is tested per rule. A value of "True" in any casing, or any rule with
                // a variable receiver, switches to per-record parsing.
                if (item.IsContainVariableReceiver || (systemParameterObj != null && StringUtils.EqualsIgnoreCase(Convert.ToString(systemParameterObj["FBatchSendMail"]), "True")))
                {
                    auxProp.IsContainVariableRecRule = true;
                }
            }
            return auxProp;
        }

        /// <summary>
        /// 根据规则执行数据（客户端）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <param name="pkIds"></param>
        /// <param name="operationCode"></param>
        /// <param name="operationEvent"></param>
        /// <param name="results"></param>
        /// <param name="msgruleAuxProp"></param>
        private void ExecuteParseByRule(Context ctx, string strObjectTypeId, string[] pkIds, string operationCode, OperationEvent operationEvent, List<MessageMatchResult> results, MessageRuleAuxProp msgruleAuxProp)
        {
            // Per-record path: each id goes through the single-record ExecuteRuleMatch, so results
            // gets one entry per id, no-match entries included, unlike the batched path's one
            // entry at most per batch.
            if (msgruleAuxProp.IsContainVariableRecRule)  // 如果系统设置包含【业务员动态变化/发送邮件VBA】，分解到消息单条处理，速度慢
            {
                // When the "_MessageCenterMailQueue" setting is non-blank, it sets a pause in
                // milliseconds after every record, the last one included.
                var isMultiMail = Kingdee.BOS.KDConfiguration.Current.GetAppSettingItemValue("_MessageCenterMailQueue");
                foreach (var pkid in pkIds)
                {
                    var result = this.ExecuteRuleMatch(ctx, strObjectTypeId, pkid, operationCode, operationEvent);
                    results.Add(result);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(isMultiMail))
                    {
                        int sleepTime = 500;
                        // TryParse overwrites the 500 default: "200" gives 200 ms, while a
                        // non-numeric value leaves sleepTime at 0.
                        int.TryParse(isMultiMail, out sleepTime);
                        Thread.Sleep(sleepTime);
                    }
                }
            }
            else
            {
                // Batched path, used when no rule needs per-record handling.
                ParseMatchRule(ctx, strObjectTypeId, pkIds, operationCode, operationEvent, results);
            }
        }

        /// <summary>
        /// 根据规则执行数据（后台服务）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operationActionData"></param>
        /// <param name="pkIds"></param>
        /// <param name="operationEvent"></param>
        /// <param name="results"></param>
        /// <param name="msgruleAuxProp"></param>
        private void ExecuteParseByRuleBackGround(Context ctx, OperationActionData operationActionData, string[] pkIds, OperationEvent operationEvent, List<MessageMatchResult> results, MessageRuleAuxProp msgruleAuxProp)
        {
            // Same choice as ExecuteParseByRule, using the form id and operation code from
            // operationActionData.
            if (msgruleAuxProp.IsContainVariableRecRule)  // 如果系统设置包含【业务员动态变化/发送邮件VBA】，分解到消息单条处理，速度慢
            {
                var isMultiMail = Kingdee.BOS.KDConfiguration.Current.GetAppSettingItemValue("_MessageCenterMailQueue");
                foreach (var pkid in pkIds)
                {
                    // The per-record path reloads each record from the database by id through
                    // GetDyobjData; operationActionData.Datas is used only on the batched path.
                    var result = this.ExecuteRuleMatch(ctx, operationActionData.FormId, pkid, operationActionData.OperationCode, operationEvent);
                    results.Add(result);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(isMultiMail))
                    {
                        int sleepTime = 500; 
                        // Same pause rule: a numeric setting is the delay in milliseconds, and any
                        // other non-blank value gives 0.
                        int.TryParse(isMultiMail, out sleepTime);
                        Thread.Sleep(sleepTime);
                    }
                }
            }
            else
            {
                // Batched path over operationActionData.Datas, used when no rule needs per-record
                // handling.
                ParseMatchRuleBackground(ctx, operationActionData, pkIds, operationEvent, results);
            }
        }
        
    }
}
