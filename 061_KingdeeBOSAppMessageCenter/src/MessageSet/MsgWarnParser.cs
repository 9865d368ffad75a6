/*
 * Evaluates the real-time warning rules bound to a business object operation and sends the
 * messages those rules call for. Parse loads rules for the object type and operation event from a
 * cache, falling back to MessageRuleReader. It keeps the rules whose operation codes include the
 * current code and hands them to ParseByRule, which asks the rule parser about each rule and calls
 * SendMessage on a hit. SendMessage resolves receivers and channels, applies the daily-limit and
 * send-once checks, then sends normal and important messages synchronously and other types
 * asynchronously. Synchronous send results collect in an instance list that Parse reads
 * afterwards, and rule outcomes are recorded on background tasks.
 */
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Message;
using Kingdee.BOS.App.MessageCenter.MessageReceiver;
using Kingdee.BOS.App.MessageCenter.MessageSet;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.RealTimeWarn;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.MessageCenter.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Contracts.OSS;
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using MessageCenterServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using MsgChannel = Kingdee.BOS.BusinessEntity.MessageCenter.MessageChannelType;


namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 实时消息预警解析
    /// </summary>
    public class MsgWarnParser : IMsgWarnParser
    {
        /// <summary>
        /// Builds a result that starts as not warning, and every early return hands back this empty
        /// result. Both send-result lists are reset here because SendMessage appends to them during
        /// this call and the loop at the end reads them, so they only reflect the current Parse.
        /// </summary>
        public MsgWarnParseResult Parse(Context ctx, MsgWarnParseInfo warnParseInfo)
        {
            SendMessageResultCollection = new List<SendMessageResult>();
            MessageSendResultCollection = new List<MessageSendResultInfo>();
            MsgWarnParseResult msgWarnParseResult = new MsgWarnParseResult();
            msgWarnParseResult.IsWarning = false;
            msgWarnParseResult.WarnMessageInfo = new List<MsgWarnInfo>();

            // The cache key is the plain concatenation of object type id and operation event, so
            // an object type "A" with event "1" gives the key "A1".
            string key = warnParseInfo.ObjectTypeId + warnParseInfo.OperationEvent;
            RuleObjectDataCache ruleObjectDataCache = new RuleObjectDataCache(ctx, key);
            var rules = ruleObjectDataCache.GetRules();

            // A null from the cache means nothing is stored under this key yet. The rules are then
            // read from the database for this object type and event.
            if (rules == null)
            {
                MessageRuleReader ruleReader = new MessageRuleReader(ctx);

                ///获取满足业务对象和审核事件的所有规则
                rules = ruleReader.GetAllRules(warnParseInfo.ObjectTypeId, warnParseInfo.OperationEvent);

                // Stores the list just read so that later calls with the same key can take it from
                // the cache.
                ruleObjectDataCache.SetRules(rules);
            }

            // No rules at all, whether from the cache or the database, ends parsing with a
            // non-warning result.
            if (ListUtils.IsEmpty(rules))
            {
                LogHelper.Debug($"the object msgwarn rule is empty.objecttypeid:{warnParseInfo.ObjectTypeId}");

                return msgWarnParseResult;
            }

            List<MessageRule> sendRules = new List<MessageRule>();

            // Only rules with at least one operation code take part, and a rule with no codes is
            // neither evaluated nor recorded. A rule whose codes lack the current code, or whose
            // event differs, is recorded as not triggered.
            foreach (MessageRule rule in rules)
            {
                if (!ListUtils.IsEmpty(rule.OperationCodes))
                {
                    if (rule.OperationCodes.Contains(warnParseInfo.OperationCode) && rule.OperationEvent == warnParseInfo.OperationEvent)
                    {
                        sendRules.Add(rule);
                    }
                    else
                    {
                        RecordMsgSetExecuteRst(ctx, warnParseInfo, rule, RuleExecuteStatus.UnTrigger);
                    }
                }
            }

            // Every rule was filtered out, so nothing is evaluated and the empty result is
            // returned.
            if (ListUtils.IsEmpty(sendRules))
            {
                LogHelper.Debug($"the object msgwarn rule is empty.objecttypeid:{warnParseInfo.ObjectTypeId},opercation code:{warnParseInfo.OperationCode}");

                return msgWarnParseResult;
            }

            // ParseByRule evaluates, sends and records in one pass, and it fills
            // MessageSendResultCollection as a side effect that the loop further down depends on.
            var result = ParseByRule(ctx, warnParseInfo, sendRules);

            foreach (var ruleParseReuslt in result)
            {
                // IsWarning is an OR over all rule results, while Levle is overwritten on each
                // pass. It therefore ends with the level of the last rule result, whether or not
                // that rule warned.
                msgWarnParseResult.IsWarning = msgWarnParseResult.IsWarning || ruleParseReuslt.IsWarning;
                msgWarnParseResult.Levle = ruleParseReuslt.Levle;

                // Rule results are matched back to rules by Id. A template entry is added for each
                // matched rule that has templates, including rules that did not warn, and every
                // entry carries the same warn data.
                var rule = sendRules.FirstOrDefault(c => c.Id == ruleParseReuslt.RuleId);

                if (rule != null && !ListUtils.IsEmpty(rule.WarnMessageTemplates))
                {
                    foreach (var modelTemp in rule.WarnMessageTemplates)
                    {
                        msgWarnParseResult.WarnMessageInfo.Add(new MsgWarnInfo() { ModelId = modelTemp.ModelId, ReceiverId = modelTemp.ReceiverId, WarnData = warnParseInfo.WarnData });
                    }
                }
                else
                {
                    LogHelper.Debug($"消息模版为空.objecttypeid:{warnParseInfo.ObjectTypeId},opercation code:{warnParseInfo.OperationCode},ruleId:{ruleParseReuslt.RuleId}");
                }
            }

            // Only synchronous sends land in this list, so messages queued asynchronously never
            // add message ids here.
            foreach (var item in MessageSendResultCollection)
            {
                if (!ListUtils.IsEmpty(item.MessageItemSendResults))
                {
                    foreach (var msg in item.MessageItemSendResults)
                    {
                        //只有当前登录用户，才增加预警消息内容
                        if (msg.ReceiverId == ctx.UserId)
                        {
                            // The message id is stored as a string, and these entries carry no
                            // model id or receiver id.
                            msgWarnParseResult.WarnMessageInfo.Add(new MsgWarnInfo() { MessageId = msg.Id.ToString() });
                        }
                    }
                }
            }

            return msgWarnParseResult;
        }

        /// <summary>
        /// Returns one result per rule in input order, or an empty list if no rule parser can be
        /// created. A rule that warns has its message sent before its success is recorded. A rule
        /// that does not warn is recorded as unsatisfied and sends nothing.
        /// </summary>
        protected List<MsgRuleParserResult> ParseByRule(Context ctx, MsgWarnParseInfo warnParseInfo, List<MessageRule> rules)
        {
            List<MsgRuleParserResult> msgRuleParserResult = new List<MsgRuleParserResult>();

            var parser = new MsgWarnRuleParserFactory().Create();

            if (parser == null)
            {
                return msgRuleParserResult;
            }

            foreach (MessageRule rule in rules)
            {
                // Each rule gets its own parse input, and all of them share the same object type
                // and warn data.
                MsgWarnRuleParseInfo warnRuleParseInfo = new MsgWarnRuleParseInfo()
                {
                    ObjectTypeId = warnParseInfo.ObjectTypeId,
                    WarnData = warnParseInfo.WarnData,
                    WarnRule = rule
                };

                // The parser decides from the rule and the warn data whether this rule warns.
                MsgRuleParserResult ruleParseReuslt = parser.Parse(ctx, warnRuleParseInfo);

                if (ruleParseReuslt.IsWarning)
                {
                    //满足规则条件，发送消息
                    this.SendMessage(ctx, rule.MsgSetModel, warnParseInfo);

                    RecordMsgSetExecuteRst(ctx, warnParseInfo, rule, RuleExecuteStatus.Success);
                }
                else
                {
                    RecordMsgSetExecuteRst(ctx, warnParseInfo, rule, RuleExecuteStatus.UnSatisfyCondition);
                }

                msgRuleParserResult.Add(ruleParseReuslt);
            }

            return msgRuleParserResult;
        }

        /// <summary>
        /// Builds the send request from the rule's message setting and the triggering object,
        /// resolves its receivers, then returns early if a limit applies. Normal and important
        /// real-time messages are sent synchronously and their results are kept for Parse. Any
        /// other message type is queued with the asynchronous send and leaves no stored result.
        /// </summary>
        private void SendMessage(Context ctx, MessageSetModel model, MsgWarnParseInfo warnParseInfo)
        {
            ///发送实时预警消息
            ObjectMessageSendInfo sendMsgInfo = new ObjectMessageSendInfo();

            MessageSendService sendService = new MessageSendService();

            sendMsgInfo.Level = model.Level;
            sendMsgInfo.MessageTemplateId = model.MsgModelId;
            sendMsgInfo.MsgType = model.MsgType;
            sendMsgInfo.ReceiverTemplateId = model.MsgReceiverId;
            sendMsgInfo.ObjectTypeId = warnParseInfo.ObjectTypeId;
            sendMsgInfo.PkId = warnParseInfo.PkId;
            // The message is always marked as a notify-type business message. The list of delivery
            // channels comes from the setting's flags.
            sendMsgInfo.MessageChannel = (int)MessageBizType.Notify;
            sendMsgInfo.MsgSettingId = model.Id;
            sendMsgInfo.Channels = GetChannelList(model).ToArray();
            /// 消息类型：系统消息
            sendMsgInfo.SourceNumber = "SYS_XXLY06";

            // Receivers are filled in before the limit checks below, and those checks receive the
            // completed send info.
            SetMessageReceiver(ctx, sendMsgInfo);

            #region 判断消息发送条件，是否需要发送
            if (sendMsgInfo.MsgType == (int)RealMsgType.RealTime_Important)
            {
                //重要实时消息，判断是否发送3次，发送3次则忽略
                MessageSetReader msgSetReader = new MessageSetReader(ctx);

                // Skips the send when the reader reports 3 receipts between today's date and
                // tomorrow's date.
                if (msgSetReader.IsReceiveNTimes(sendMsgInfo, 3, DateTime.Now.Date, DateTime.Now.Date.AddDays(1)))
                {
                    return;
                }
            }

            // An important message that passes the daily check can still be skipped here by the
            // send-once rule.
            if (sendMsgInfo.MsgType == (int)RealMsgType.RealTime_Normal || sendMsgInfo.MsgType == (int)RealMsgType.RealTime_Important)
            {
                ///普通实时消息和重要实时消息，判断是否只发送一次
                ///如果只发送一次，判断该操作是否之前已经发送过，如果已经发送过，则忽略下次发送
                ///如果是警告消息，则忽略此判断，每次满足条件，都发送预警消息
                if (model.IsSendOnce)
                {
                    MessageSetReader msgSetReader = new MessageSetReader(ctx);

                    if (msgSetReader.CheckMsgIsSendOnce(sendMsgInfo))
                    {
                        ///如果只发送一次，则忽略
                        return;
                    }
                }
            }
            #endregion

            if (sendMsgInfo.MsgType == (int)RealMsgType.RealTime_Important || sendMsgInfo.MsgType == (int)RealMsgType.RealTime_Normal)
            {
                //根据要求，重要实时消息要修改，只要不是预警消息，都直接发送，不做异步处理
                var sendResult = sendService.SendObjectMessage(ctx, sendMsgInfo);

                // The result is stored whether or not the send succeeded, and Parse later reads
                // the item results of every stored entry.
                MessageSendResultCollection.Add(sendResult);

                if (sendResult.IsSuccessed)
                {
                    var logService = MessageCenterServiceFactory.GetService<IOSLogService>(ctx);

                    // The operations log entry is written only after a successful send, and only
                    // when this log type and action are switched on.
                    if (logService.IsOpen(ctx, LogType.MessageCenter, BusinessActionEnum.RuleSend.GetHashCode()))
                    {
                        //实时消息发送成功
                        var actionId = BusinessActionEnum.RuleSend.GetHashCode();

                        MessageCenterYunYingInfo message = new MessageCenterYunYingInfo(actionId);

#pragma warning disable 612,618
                        message.UID = ctx.KDPassportId;
                        message.DBID = ctx.DBId;
                        message.ClientType = ctx.ClientType.ToString();
#pragma warning restore 612,618
                        message.ActTime = DateTime.Now;
                        message.EventType = "收到消息";
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sendResult.MessageItemSendResults) && sendResult.MessageItemSendResults.Count > 0)
                        {
                            // The first sent item's id, or "0" when it has none, becomes the
                            // message id. It is parsed as a long to fetch the red-dot popup link,
                            // and a missing link url becomes an empty string.
                            message.MesID = sendResult.MessageItemSendResults[0].Id ?? "0";
                            var messageService = MessageCenterServiceFactory.GetService<IMessageCenterService>(ctx);
                            RedDotLinkPopParameter redDotLink = messageService.GetRedDotLinkPopParameter(ctx, long.Parse(message.MesID));
                            message.NavUrl = redDotLink.LinkUrl ?? "";
                        }
                        message.MsgSettingFID = sendMsgInfo.MsgSettingId;
                        message.MsgTemplateFID = sendMsgInfo.MessageTemplateId;
                        // Important messages are tagged "1" and normal ones "0", since no other
                        // type reaches this branch.
                        message.MsgSource = sendMsgInfo.MsgType == (int)RealMsgType.RealTime_Important ? "1" : "0";

                        // The log entry is handed off with PutAsync, so this method does not wait
                        // for it to be written.
                        logService.PutAsync(ctx, message);
                    }
                }
            }
            else
            {
                ///预警消息消息，异步发送
                sendService.AsyncSendObjectMessage(ctx, sendMsgInfo);
            }
        }

        /// <summary>
        /// Loads the form metadata and the record named by the send info's object type and primary
        /// key, then asks the receiver service who should get the message. It adds one receiver per
        /// user id, phone number and mail address, in that order.
        /// </summary>
        private void SetMessageReceiver(Context ctx, ObjectMessageSendInfo sendMsgInfo)
        {
            MessageReceiverService msgReceiverService = new MessageReceiverService();

            FormMetadata meta = MessageUtils.GetBusinessFormMeta(ctx, sendMsgInfo.ObjectTypeId);

            DynamicObject data = MessageUtils.GetBusinessData(ctx, meta.BusinessInfo, sendMsgInfo.PkId);

            MsgSetReceiveInfo msgReceiver = msgReceiverService.GetMessageReceiverInfo(ctx, sendMsgInfo, data, meta.BusinessInfo);

            #region 设置消息接收者
            foreach (long userId in msgReceiver.UserIds)
            {
                ///平台人员消息接收者
                UserMessageReceiver receiver = new UserMessageReceiver();
                receiver.UserId = userId;
                sendMsgInfo.AddMessageReceiver(receiver);
            }

            foreach (string mobile in msgReceiver.PhoneNums)
            {
                MobileMessageReceiver phoneReceiver = new MobileMessageReceiver();
                phoneReceiver.Phone = mobile;
                sendMsgInfo.AddMessageReceiver(phoneReceiver);
            }

            foreach (string emailAdd in msgReceiver.EmailAdds)
            {
                MailMessageReceiver emailReceiver = new MailMessageReceiver();
                emailReceiver.MailAddress = emailAdd;
                sendMsgInfo.AddMessageReceiver(emailReceiver);
            }
            #endregion
        }

        /// <summary>
        /// 获取消息通道
        /// </summary>
        private List<int> GetChannelList(MessageSetModel model)
        {
            // Maps each enabled flag to its channel code in a fixed order: message center, mobile,
            // mail, light app. For example, a setting with only the center and mail flags set
            // yields [MessageCenter, Mail], and a setting with no flag set yields an empty list.
            List<int> chanels = new List<int>();

            if (model.IsSendCenterMsg)
                chanels.Add((int)MsgChannel.MessageCenter);//取消息中心
            if (model.IsSendMobileMsg)
                chanels.Add((int)MsgChannel.Mobile);//取短信
            if (model.IsSendMailMsg)
                chanels.Add((int)MsgChannel.Mail);//取邮件

            if (model.IsSendLightAppMsg)
                chanels.Add((int)MsgChannel.LightApp);//取轻应用

            return chanels;
        }

        /// <summary>
        /// Copies the setting's level, template, type, receiver ids and receiver template, plus the
        /// object's type and key, into a new send info for the single channel passed in. Unlike
        /// SendMessage, it does not resolve receivers or build a channel list.
        /// </summary>
        public ObjectSendMessageInfo CreateObjectSendMessageInfo(MessageSetModel model, MsgWarnParseInfo warnParseInfo, int channel)
        {
            ObjectSendMessageInfo sendMsgInfo = new ObjectSendMessageInfo();

            sendMsgInfo.Level = model.Level;
            sendMsgInfo.MessageTemplateId = model.MsgModelId;
            sendMsgInfo.MsgType = model.MsgType;
            sendMsgInfo.ReceiverIds = model.ReceiverIds;
            sendMsgInfo.ReceiverTemplateId = model.MsgReceiverId;
            sendMsgInfo.ObjectTypeId = warnParseInfo.ObjectTypeId;
            sendMsgInfo.PkId = warnParseInfo.PkId;
            sendMsgInfo.MessageChannel = channel;

            return sendMsgInfo;
        }

        /// <summary>
        /// Removes stored execution records for the given rules and passes each rule id only once,
        /// in first-seen order. Any exception is logged and not rethrown.
        /// </summary>
        private void DeleteExecution(Context ctx, List<MessageRule> rules)
        {
            try
            {
                List<string> ruleIds = new List<string>();

                foreach (var rule in rules)
                {
                    if (!ruleIds.Contains(rule.Id))
                    {
                        ruleIds.Add(rule.Id);
                    }
                }

                MsgSetExecuteWriter execWriter = new MsgSetExecuteWriter(ctx);

                execWriter.DeleteExecution(ruleIds);

            }
            catch (Exception ex)
            {
                Logger.Error("BAS", $"删除消息配置的执行情况记录异常：{ex.Message}", ex);
            }
        }

        /// <summary>
        /// Per-call state shared between Parse and SendMessage. Parse replaces both lists on entry.
        /// </summary>
        private List<SendMessageResult> SendMessageResultCollection = new List<SendMessageResult>();
        private List<MessageSendResultInfo> MessageSendResultCollection = new List<MessageSendResultInfo>();

        /// <summary>
        /// 记录消息触发情况
        /// </summary>
        private void RecordMsgSetExecuteRst(Context ctx, MsgWarnParseInfo warnParseInfo, MessageRule rule, RuleExecuteStatus sendStatus)
        {
            // The record is built and written on a queued worker task, so the caller does not wait
            // for it, and a failure inside the task is only logged.
            MainWorker.QuequeTask(
                () =>
                {
                    try
                    {
                        int userId = 0;
                        // If the user id does not parse as an int, Executor and SenderId stay 0.
                        int.TryParse(ObjectUtils.GetString(ctx.UserId), out userId);

                        MsgSetExecuteResult msgSetResult = new MsgSetExecuteResult();
                        {
                            msgSetResult.MsgSetId = rule.Id;
                            msgSetResult.ObjectTypeId = warnParseInfo.ObjectTypeId;
                            // ExecuteStatus is fixed at "0" for every outcome. The actual outcome
                            // is carried on each receiver line in SendStatus.
                            msgSetResult.ExecuteStatus = "0";
                            msgSetResult.ExecuteTime = DateTime.Now;
                            msgSetResult.Executor = userId;
                            msgSetResult.MsgLevel = rule.Level;
                            msgSetResult.ExecuteResultDetail = new List<MsgSetExecuteRstDetail>();
                        }

                        List<int> channels = new List<int>();
                        GetMessageChannel(rule, channels);

                        // The enabled channel codes are joined with commas, in the order in which
                        // GetMessageChannel adds them.
                        string strChannel = string.Join(",", channels.ToArray());
                        // Receivers are the setting's fixed ids plus the ids resolved from its
                        // receiver template.
                        List<long> receiverIds = rule.MsgSetModel.ReceiverIds.ToList();
                        List<long> receiverTemplaIds = new List<long>();
                        MessageSetReader readerSrv = new MessageSetReader(ctx);
                        // When warn data is present, the receiver template is evaluated against
                        // the warn row and the object's form metadata. Otherwise it is resolved
                        // from the template id alone.
                        if (warnParseInfo.WarnData != null)
                        {
                            DynamicObject dataObj = warnParseInfo.WarnData.Row as DynamicObject;
                            var metaDataSrv = Kingdee.BOS.Contracts.ServiceFactory.GetMetaDataService(ctx);
                            var formMetaObj = metaDataSrv.Load(ctx, warnParseInfo.ObjectTypeId) as FormMetadata;
                            receiverTemplaIds = readerSrv.GetReceiverUserIdByReceiverTemplateId(
                                                rule.MsgSetModel.MsgReceiverId, dataObj, formMetaObj.BusinessInfo);
                        }
                        else
                        {
                            receiverTemplaIds = readerSrv.GetReceiverUserIdById(rule.MsgSetModel.MsgReceiverId);
                        }

                        receiverIds.AddRange(receiverTemplaIds);
                        // Duplicates are removed, so a user found in both sets gets a single
                        // detail line.
                        receiverIds = receiverIds.Distinct().ToList();

                        foreach (long temp in receiverIds)
                        {
                            MsgSetExecuteRstDetail execute = new MsgSetExecuteRstDetail();

                            execute.MessageChannel = strChannel;
                            execute.ReceiverId = (int)temp;
                            execute.ReceiveTime = DateTime.Now;
                            execute.SenderId = userId;
                            // Success and Warning count as triggered. The other two statuses both
                            // store untriggered but keep different descriptions.
                            switch (sendStatus)
                            {
                                case RuleExecuteStatus.Success:
                                case RuleExecuteStatus.Warning:
                                    execute.Description = ResManager.LoadKDString("已触发配置绑定操作并满足发送条件", "00224026030039601", SubSystemType.BOS);
                                    execute.SendStatus = ObjectUtils.GetString((int)SendStatus.TRIGGERED);   //已触发 （已触发配置绑定操作并满足发送条件）
                                    break;
                                case RuleExecuteStatus.UnSatisfyCondition:
                                    execute.Description = ResManager.LoadKDString("已触发配置绑定操作但不满足发送条件", "00224026030039602", SubSystemType.BOS);
                                    execute.SendStatus = ObjectUtils.GetString((int)SendStatus.UNTRIGGERED);   //未触发 （已触发配置绑定操作但不满足发送条件）
                                    break;
                                case RuleExecuteStatus.UnTrigger:
                                    execute.Description = ResManager.LoadKDString("未触发配置绑定操作", "00224026030039603", SubSystemType.BOS);
                                    execute.SendStatus = ObjectUtils.GetString((int)SendStatus.UNTRIGGERED);  //未触发（未触发配置绑定操作）
                                    break;
                            }


                            msgSetResult.ExecuteResultDetail.Add(execute);
                        }

                        MsgSetExecuteWriter execWriter = new MsgSetExecuteWriter(ctx);

                        // Any earlier execution record for this rule is deleted first, then the
                        // new record with all its receiver lines is written.
                        execWriter.DeleteExecution(rule.Id);

                        execWriter.RecordMsgSetExeRst(msgSetResult);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("BAS", $"记录不满足消息配置执行情况异常：{ex.Message}", ex);
                    }
                },
                (ar) =>
                {

                });
        }
        /// <summary>
        /// Uses the same flag-to-channel mapping and order as GetChannelList, but reads the rule's
        /// setting and appends to the list the caller supplies.
        /// </summary>
        private void GetMessageChannel(MessageRule rule, List<int> channels)
        {
            if (rule.MsgSetModel.IsSendCenterMsg)
            {
                channels.Add((int)MsgChannel.MessageCenter);
            }

            if (rule.MsgSetModel.IsSendMobileMsg)
            {
                channels.Add((int)MsgChannel.Mobile);
            }

            if (rule.MsgSetModel.IsSendMailMsg)
            {
                channels.Add((int)MsgChannel.Mail);
            }

            if (rule.MsgSetModel.IsSendLightAppMsg)
                channels.Add((int)MsgChannel.LightApp);//取轻应用
        }
    }

    /// <summary>
    /// 业务对象消息预警解析结果
    /// </summary>
    public class MsgWarnParseResult
    {
        ///<summary> 
        ///是否预警
        ///<summary> 
        public bool IsWarning
        {
            get; set;
        }

        ///<summary> 
        ///预警级别
        ///<summary> 
        public int Levle
        {
            // Parse fills this from the rule results in turn, so the last rule result decides the
            // value.
            get; set;
        }

        ///<summary> 
        ///预警消息
        ///<summary> 
        public List<MsgWarnInfo> WarnMessageInfo
        {
            // Holds template entries for matched rules and message-id entries for messages sent to
            // the current user, and Parse adds both kinds.
            get; set;
        }

        ///<summary> 
        ///规则解析结果
        ///<summary> 
        public List<MsgRuleParserResult> MsgRuleParserResults
        {
            get; set;
        }
    }
}
