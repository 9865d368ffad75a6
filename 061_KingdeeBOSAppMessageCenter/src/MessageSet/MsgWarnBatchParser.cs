/*
 * Evaluates message-warning rules against a batch of business records and sends the resulting
 * messages. Parse runs a fixed pipeline: BeforeExecuteParse, then LoadMatchRules (cached rules
 * filtered by operation code and event), then ExecuteParse, which checks each record on its own
 * against every matched rule, then AfterExecuteParse. AfterExecuteParse groups the rule results by
 * message setting, sends per group, writes execution records, and fills the result's message ids.
 * Send results travel from AfterExecuteParse's sending loop to its final loop through the
 * per-instance MessageSendResultCollection field, which Parse resets at the start of each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Contracts.OSS;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.RealTimeWarn;
using Kingdee.BOS.MessageCenter.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    public class MsgWarnBatchParser : IMsgWarnParser
    {
        /// <summary>
        /// Log item id passed both to the usage-log IsOpen check and to the
        /// MessageCenterYunYingInfo constructor in AfterExecuteParse.
        /// </summary>
        private const int MessageCenterInfoLogItemId = 186;

        public virtual MsgWarnParseResult Parse(Context ctx, MsgWarnParseInfo warnParseInfo)
        {
            // The collection is reset at the start of each call, so message ids gathered in
            // AfterExecuteParse come only from this parse.
            this.MessageSendResultCollection = new List<MessageSendResultInfo>();
            MsgWarnParseResult msgWarnParseResult = new MsgWarnParseResult()
            {
                IsWarning = false,
                WarnMessageInfo = new List<MsgWarnInfo> { }
            };

            BatchDataMsgWarnParseInfo batchParseData = warnParseInfo as BatchDataMsgWarnParseInfo;
            if (batchParseData == null)
            {
                // Input that is not batch data gets the empty, non-warning result without running
                // any hook, including BeforeExecuteParse.
                return msgWarnParseResult;
            }

            this.BeforeExecuteParse(ctx, warnParseInfo);

            List<MessageRule> matchRules = this.LoadMatchRules(ctx, warnParseInfo);
            if (ListUtils.IsEmpty(matchRules))
            {
                LogHelper.Debug(string.Format("the object msgwarn rule is empty.objecttypeid:{0},opercation code:{1}", warnParseInfo.ObjectTypeId, warnParseInfo.OperationCode));
                // Returning here also skips AfterExecuteParse, so no messages are sent and no
                // success or condition records are written.
                return msgWarnParseResult;
            }
            msgWarnParseResult= this.ExecuteParse(ctx, warnParseInfo, matchRules);

            this.AfterExecuteParse(ctx, warnParseInfo, msgWarnParseResult);
            return msgWarnParseResult;
        }

        protected virtual void BeforeExecuteParse(Context ctx, MsgWarnParseInfo warnParseInfo)
        {
        }

        protected virtual List<MessageRule> LoadMatchRules(Context ctx, MsgWarnParseInfo warnParseInfo)
        {
            List<MessageRule> ruleModels = new List<MessageRule>();
            // The key joins the object type id and the operation event with no separator.
            string cacheKey = $"{warnParseInfo.ObjectTypeId}{warnParseInfo.OperationEvent}";
            RuleObjectDataCache ruleObjectDataCache = new RuleObjectDataCache(ctx, cacheKey);
            var rules = ruleObjectDataCache.GetRules();
            // A null from the cache counts as a miss. The reader's result is then cached even when
            // it is empty, so an empty list is not fetched again.
            if (rules == null)
            {
                var ruleReader = new MessageRuleReader(ctx);
                rules = ruleReader.GetAllRules(warnParseInfo.ObjectTypeId, warnParseInfo.OperationEvent);
                ruleObjectDataCache.SetRules(rules);
            }

            if (ListUtils.IsEmpty(rules))
            {
                return ruleModels;
            }

            var msgSetRuleDataService = new MessageSetExecuteRecordService();
            // Existing execution records for these rules are removed before the ignore and success
            // records of this run are added.
            msgSetRuleDataService.DeleteRecord(ctx, rules);

            foreach (var rule in rules)
            {
                // A rule with no operation codes is neither matched nor recorded as ignored; it is
                // silently skipped.
                if (!ListUtils.IsEmpty(rule.OperationCodes))
                {
                    // A rule matches only when its codes include the current operation code and
                    // its event equals the current event. Every other rule gets an IgnoreByRule
                    // record.
                    if (rule.OperationCodes.Contains(warnParseInfo.OperationCode) && rule.OperationEvent==warnParseInfo.OperationEvent)
                    {
                        ruleModels.Add(rule);
                    }
                    else
                    {
                        msgSetRuleDataService.AddRecord(ctx, warnParseInfo, rule, RuleExecuteStatus.IgnoreByRule);
                    }
                }
            }
            return ruleModels;
        }

        protected virtual MsgWarnParseResult ExecuteParse(Context ctx, MsgWarnParseInfo warnParseInfo, List<MessageRule> rules)
        {
            MsgWarnParseResult msgWarnParseResult = new MsgWarnParseResult()
            {
                IsWarning = false,
                WarnMessageInfo = new List<MsgWarnInfo> { }
            };
            // No null check here because Parse only calls this after the same cast succeeds. An
            // override that calls it another way must pass batch data.
            BatchDataMsgWarnParseInfo batchParseData = warnParseInfo as BatchDataMsgWarnParseInfo;

            if (ListUtils.IsEmpty(batchParseData.WarnDatas))
            {
                return msgWarnParseResult;
            }

            List<MsgRuleParserResult> parserResults = new List<MsgRuleParserResult>();
            // 每次只处理一条数据
            foreach (var data in batchParseData.WarnDatas)
            {
                // Each record gets its own reflection clone of the batch info, so setting WarnData
                // and PkId does not touch the shared batch object or the other records.
                var parseData = ObjectUtils.CloneByReflection(batchParseData) as BatchDataMsgWarnParseInfo;
                parseData.WarnData = data;
                parseData.PkId = data.PkId;
                // One result per matched rule per record is returned. For example, 3 records and 2
                // rules give up to 6 results.
                var partserResult = this.ParseByRule(ctx, parseData, rules);
                if (!ListUtils.IsEmpty(partserResult))
                {
                    parserResults.AddRange(partserResult);
                }
            }
            msgWarnParseResult.MsgRuleParserResults = parserResults;
            foreach (var result in parserResults)
            {
                bool currentIsWarning = result.IsWarning;
                int currentLevle = result.Levle;

                // IsWarning becomes true once any result warns and stays true after that.
                msgWarnParseResult.IsWarning = msgWarnParseResult.IsWarning ? true : currentIsWarning;
                // Levle keeps the largest level seen. Results at levels 1, 3 and 2 leave it at 3
                // if it starts below 1.
                if (msgWarnParseResult.Levle < currentLevle)
                {
                    msgWarnParseResult.Levle = currentLevle;
                }
            }
            return msgWarnParseResult;
        }

        protected virtual void AfterExecuteParse(Context ctx, MsgWarnParseInfo warnParseInfo, MsgWarnParseResult msgWarnParseResult)
        {
            var msgSetRuleDataService = new MessageSetExecuteRecordService();
            var sendMessageHanlder = new SendMessageHanlder(ctx);
            var parserResults = msgWarnParseResult.MsgRuleParserResults;
            if (ListUtils.IsEmpty(parserResults))
            {
                return;
            }

            // Results are grouped by message setting, so each setting sends at most one message
            // per parse, covering all the records that warned for it.
            var msgRuleParserResultCollections = MsgWarnParseUtils.GroupByMsgSetModel(parserResults);
            foreach (var msgRuleParserResultKv in msgRuleParserResultCollections)
            {
                var msgRuleParserResultCollection = msgRuleParserResultKv.Value;
                var validPkIds = this.GetValidPKIds(msgRuleParserResultCollection);
                var isSuccessed = msgRuleParserResultCollection.IsSuccessed;
                // The first result's rule stands for the whole group in sending and in execution
                // records.
                var messageRule = msgRuleParserResultCollection.First().MessageRule;
                var msgSetModel = messageRule.MsgSetModel;
                if (isSuccessed)
                {
                    // A group that succeeds with no valid primary keys sends nothing but still
                    // gets a Success record below.
                    if (!ListUtils.IsEmpty(validPkIds))
                    {
                        //发送
                        var sendRlt = sendMessageHanlder.SendMessage(msgSetModel, warnParseInfo.ObjectTypeId, validPkIds.ToArray());
                        MessageSendResultCollection.Add(sendRlt);

                        //如果成功，记录消息日志
                        if (sendRlt.IsSuccessed)
                        {
                            // Usage logging runs only for message types 3 and 5, and only when the
                            // log service reports the item as enabled.
                            if (msgSetModel.MsgType == 3 || msgSetModel.MsgType == 5)
                            {
                                var service = ServiceFactory.GetService<IOSLogService>(ctx);
                                if (service.IsOpen(ctx, LogType.Usage, MessageCenterInfoLogItemId))
                                {
                                    var messageCenterInfo = new MessageCenterYunYingInfo(MessageCenterInfoLogItemId);
                                    messageCenterInfo.UID = ctx.KDPassportId;
                                    messageCenterInfo.DBID = ctx.DBId;
                                    messageCenterInfo.ClientType = ctx.ClientType.ToString();
                                    messageCenterInfo.ActTime = DateTime.Now;
                                    messageCenterInfo.EventType = "收到消息";
                                    //取messageInfo
                                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sendRlt.MessageItemSendResults) && sendRlt.MessageItemSendResults.Count > 0)
                                    {
                                        // Only the first item's id is logged, with "0" used when
                                        // it is null. long.Parse needs that id to be numeric.
                                        messageCenterInfo.MesID = sendRlt.MessageItemSendResults[0].Id ?? "0";
                                        //取链接
                                        var messageCenterService = ServiceFactory.GetService<IMessageCenterService>(ctx);
                                        var redDotParam = messageCenterService.GetRedDotLinkPopParameter(ctx, long.Parse(messageCenterInfo.MesID));
                                        messageCenterInfo.NavUrl = redDotParam.LinkUrl ?? "";

                                    }
                                    messageCenterInfo.MsgSettingFID = msgSetModel.Id;
                                    messageCenterInfo.MsgTemplateFID = msgSetModel.MsgModelId;
                                    // The message source is "1" for type 5 and "0" for type 3.
                                    messageCenterInfo.MsgSource = msgSetModel.MsgType == 5 ? "1" : "0";
                                    service.PutAsync(ctx, messageCenterInfo);
                                }
                            }
                        }
                    }
                    msgSetRuleDataService.AddRecord(ctx, warnParseInfo, messageRule, RuleExecuteStatus.Success);
                }
                else
                {
                    LogHelper.Debug($"不满足发送业务消息条件：消息配置编码-{messageRule.MsgSetModel.MsgSetNumber}");
                    msgSetRuleDataService.AddRecord(ctx, warnParseInfo, messageRule, RuleExecuteStatus.UnSatisfyCondition);
                }
            }

            // The ids of sent message items addressed to the current context user are gathered
            // into the result, across every group sent in this parse.
            foreach (var messageSendResultInfo in this.MessageSendResultCollection)
            {
                if (!ListUtils.IsEmpty(messageSendResultInfo.MessageItemSendResults))
                {
                    foreach (var messageItemSendResultInfo in messageSendResultInfo.MessageItemSendResults)
                    {
                        if (messageItemSendResultInfo.ReceiverId == ctx.UserId)
                        {
                            msgWarnParseResult.WarnMessageInfo.Add(new MsgWarnInfo()
                            {
                                MessageId = messageItemSendResultInfo.Id.ToString()
                            });
                        }
                    }
                }
            }
        }

        #region private method
        /// <summary>
        /// If the factory yields no parser, the record produces no results and so adds nothing to
        /// the warning, level or sending steps.
        /// </summary>
        protected virtual List<MsgRuleParserResult> ParseByRule(Context ctx, MsgWarnParseInfo warnParseInfo, List<MessageRule> rules)
        {
            List<MsgRuleParserResult> results = new List<MsgRuleParserResult> { };
            MsgWarnRuleParserFactory factory = new MsgWarnRuleParserFactory();
            IMsgRuleParser parser = factory.Create();
            if (parser == null)
            {
                return results;
            }

            foreach (var rule in rules)
            {
                MsgWarnRuleParseInfo ruleParseInfo = new MsgWarnRuleParseInfo()
                {
                    ObjectTypeId = warnParseInfo.ObjectTypeId,
                    WarnData = warnParseInfo.WarnData,
                    WarnRule = rule,
                };

                var result = parser.Parse(ctx, ruleParseInfo);
                // The record and rule are attached to each result because GroupByMsgSetModel,
                // GetValidPKIds and AfterExecuteParse read them later.
                result.WarnData = warnParseInfo.WarnData;
                result.MessageRule = rule;

                results.Add(result);
            }
            return results;
        }

        /// <summary>
        /// Keeps the primary keys of warning results whose data and PkId are present. Results for
        /// records A (warning), B (not warning) and C (warning, empty PkId) give just A. Duplicate
        /// keys are kept.
        /// </summary>
        protected string[] GetValidPKIds(MsgRuleParserResultCollection ruleParseReusltCollection)
        {
            List<String> ids = new List<string>() { };
            foreach (var item in ruleParseReusltCollection)
            {
                if (item.IsWarning)
                {
                    var data = item.WarnData;
                    if (data == null)
                    {
                        continue;
                    }

                    string pkId = data.PkId;
                    if (StringUtils.IsEmpty(pkId))
                    {
                        continue;
                    }
                    ids.Add(pkId);
                }
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Filled during AfterExecuteParse's sending loop and read by its final loop. This links
        /// the two stages within one Parse call.
        /// </summary>
        private List<MessageSendResultInfo> MessageSendResultCollection = new List<MessageSendResultInfo>();

        #endregion
    }
}
