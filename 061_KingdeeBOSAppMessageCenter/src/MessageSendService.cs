/*
 * Sends messages either at once or through a message queue. Both protected paths check a send
 * request in the same way: at least one receiver source and a source id or number are required.
 * They also resolve a missing setting id from its number, expand template receivers, merge the
 * receivers and fill in the message source. The synchronous path then hands the request to a
 * sender chosen for it and returns that sender's result. The asynchronous path queues the request
 * and reports success once it is queued. Every public Send method forwards unchanged to one of
 * these two paths.
 */
using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Util;

using Kingdee.BOS.MessageCenter.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Message;
using Kingdee.BOS.App.MessageCenter.Setting;
using Kingdee.BOS.App.MessageCenter.MQ;

namespace Kingdee.BOS.App.MessageCenter
{
    public class MessageRuleAuxProp
    {
        public bool IsContainYunYingTypeRule { get; set; }

        public bool IsContainVariableRecRule { get; set; }
    }

    public class MessageSendService : IMessageSendService
    {
        /// <summary>
        /// Validation failures return a result that carries only a localized Message. The send info
        /// passed in is changed in place: its setting id, receivers and source are filled in.
        /// </summary>
        protected MessageSendResultInfo SendMessage(Context ctx, AbstractMessageSendInfo messageSendInfo)
        {
            var result = new MessageSendResultInfo();
            #region 验证
            // The request is rejected only when all three receiver sources are empty; any one of
            // them is enough to go on.
            if (
                ListUtils.IsEmpty(messageSendInfo.ReceiverIds) &&
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(messageSendInfo.ReceiverTemplateId) &&
                    ListUtils.IsEmpty(messageSendInfo.ReceiverCollection))
            {
                result.Message = ResManager.LoadKDString("接收用户为空", "00226034030039704", SubSystemType.BOS);
                return result;
            }
            // Either SourceId or SourceNumber is enough; the request stops only when both are
            // empty.
            if (StringUtils.IsEmpty(messageSendInfo.SourceId) && StringUtils.IsEmpty(messageSendInfo.SourceNumber))
            {
                result.Message = ResManager.LoadKDString("消息来源未指定。", "00226034030043560", SubSystemType.BOS);
                LogHelper.Info("发送消息失败，消息来源未指定。");
                return result;
            }
            // Resolves the setting id from its number only when no id is given; a number that
            // matches nothing gives an empty model, so the id stays empty.
            if (StringUtils.IsEmpty(messageSendInfo.MsgSettingId) &&
                !StringUtils.IsEmpty(messageSendInfo.MsgSettingNumber))
            {
                var messageSetService = ServiceFactory.GetService<IMessageSetService>(ctx);
                var messageSetModel = messageSetService.GetMsgSetModelByNumber(ctx, messageSendInfo.MsgSettingNumber);
                messageSendInfo.MsgSettingId = messageSetModel.Id;
            }
            #endregion

            #region 接收者
            //消息模板收件人
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(messageSendInfo.ReceiverTemplateId))
            {
                // Receivers from the template replace ReceiverIds outright, so ids given
                // explicitly are not kept past this point.
                messageSendInfo.ReceiverIds = SendMessageHandleHelper.GetRecevierIds(ctx, messageSendInfo);
            }

            // This runs after template receivers are resolved, so the merge sees them.
            MessageSendUtils.MergeReceiver(messageSendInfo);
            #endregion

            #region 来源
            var messageSourceService = new MessageSourceService();
            // The source is set on the send info itself, before a sender is chosen, so the sender
            // gets the completed request.
            messageSourceService.SetMessageSource(ctx, messageSendInfo);
            #endregion

            var messageSenderFactory = MessageMQProvider.Instance.GetMessageSenderFactory();
            try
            {
                var sendPara =
                    string.Format("messageSender SendMessage: Source-{0}, MessageChannel-{1}, MsgType-{2}, ObjectTypeId-{3}",
                        messageSendInfo.SourceNumber, messageSendInfo.MessageChannel,
                        messageSendInfo.MsgType, messageSendInfo.ObjectTypeId);
                LogHelper.Debug(sendPara);
                // The sender is created from the completed send info, so the choice can depend on
                // the channel and the message type.
                var messageSenderUtils = Message.MessageSenderFactory.GetMessageSenderFactory();
                var messageSender = messageSenderUtils.Create(ctx, messageSendInfo);
                // Any exception from creating or calling the sender is logged and swallowed. The
                // caller then gets the initial empty result, with no Message.
                result = messageSender.SendMessage(ctx, messageSendInfo);
            }
            catch (Exception ex)
            {
                //ignore
                LogHelper.Error(ex, "the message send hanlder send message call is error.");
            }
            return result;
        }


        /// <summary>
        /// 异步消息发送 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageSendInfo"></param>
        /// <returns></returns>
        protected ResultInfo<int> AsyncSendMessage(Context ctx, AbstractMessageSendInfo messageSendInfo)
        {
            // The checks and preparation below match the synchronous path, so changes to one
            // should be made to the other as well.
            var result = new ResultInfo<int>();
            #region 验证
            if (
                ListUtils.IsEmpty(messageSendInfo.ReceiverIds) &&
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(messageSendInfo.ReceiverTemplateId) &&
                    ListUtils.IsEmpty(messageSendInfo.ReceiverCollection))
            {
                result.Message = ResManager.LoadKDString("接收用户为空", "00226034030039704", SubSystemType.BOS);
                return result;
            }
            if (StringUtils.IsEmpty(messageSendInfo.SourceId) && StringUtils.IsEmpty(messageSendInfo.SourceNumber))
            {
                result.Message = ResManager.LoadKDString("消息来源未指定。", "00226034030043560", SubSystemType.BOS); 
                LogHelper.Info("发送消息失败，消息来源未指定。");
                return result;
            }
            if (StringUtils.IsEmpty(messageSendInfo.MsgSettingId) &&
                !StringUtils.IsEmpty(messageSendInfo.MsgSettingNumber))
            {
                var messageSetService = ServiceFactory.GetService<IMessageSetService>(ctx);
                var messageSetModel = messageSetService.GetMsgSetModelByNumber(ctx, messageSendInfo.MsgSettingNumber);
                messageSendInfo.MsgSettingId = messageSetModel.Id;
            }
            #endregion

            #region 接收者
            //消息模板收件人
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(messageSendInfo.ReceiverTemplateId))
            {
                var receiverIds = SendMessageHandleHelper.GetRecevierIds(ctx, messageSendInfo);
                messageSendInfo.ReceiverIds = receiverIds;
            }

            MessageSendUtils.MergeReceiver(messageSendInfo);
            #endregion

            #region 来源
            var messageSourceService = new MessageSourceService();
            messageSourceService.SetMessageSource(ctx, messageSendInfo);
            #endregion

            var messageSenderFactory = MessageMQProvider.Instance.GetMessageSenderFactory();
            // The queue sender does not depend on the send info. The request is posted with its
            // context, and ItemType 1 is the only type this method posts.
            var messageSender = messageSenderFactory.Create(ctx);
            messageSender.Send(new MessageSendMQMessageItem()
            {
                Context = ctx,
                ItemType = 1,
                MessageSendInfo = messageSendInfo
            });
            // Success here means only that the item was queued, not that it was delivered.
            // Exceptions from Send are not caught, so they reach the caller.
            result.Successful = true;
            return result;
        }

        /// <summary>
        /// This and each public method after it pass the request unchanged to the shared
        /// synchronous or asynchronous path. Only the type of the send info differs.
        /// </summary>
        public MessageSendResultInfo SendBatchObjectMessage(Context ctx,
            BatchObjectMessageSendInfo messageSendInfo)
        {
            return SendMessage(ctx, messageSendInfo);
        }

        public ResultInfo<int> AsyncSendBatchObjectMessage(Context ctx,
            BatchObjectMessageSendInfo messageSendInfo)
        {
            return AsyncSendMessage(ctx, messageSendInfo);
        }

        public MessageSendResultInfo SendObjectMessage(Context ctx, ObjectMessageSendInfo messageSendInfo)
        {
            return SendMessage(ctx, messageSendInfo);
        }

        public ResultInfo<int> AsyncSendObjectMessage(Context ctx, ObjectMessageSendInfo messageSendInfo)
        {
            return AsyncSendMessage(ctx, messageSendInfo);
        }

        public MessageSendResultInfo SendSimpleTextMessage(Context ctx, SimpleTextMessageSendInfo messageSendInfo)
        {
            return SendMessage(ctx, messageSendInfo);
        }

        public ResultInfo<int> AsyncSendSimpleTextMessage(Context ctx, SimpleTextMessageSendInfo messageSendInfo)
        {
            return AsyncSendMessage(ctx, messageSendInfo);
        }

        public MessageSendResultInfo SendTestMessage(Context ctx, TestMessageSendInfo messageSendInfo)
        {
            return SendMessage(ctx, messageSendInfo);
        }

        public ResultInfo<int> AsyncSendTestMessage(Context ctx, TestMessageSendInfo messageSendInfo)
        {
            return AsyncSendMessage(ctx, messageSendInfo);
        }

        /// <summary>
        /// Notice messages have only a synchronous entry point here.
        /// </summary>
        public MessageSendResultInfo SendNoticeMessage(Context ctx, NoticeMessageSendInfo messageSendInfo)
        {
            return SendMessage(ctx, messageSendInfo);
        }
    }
}
