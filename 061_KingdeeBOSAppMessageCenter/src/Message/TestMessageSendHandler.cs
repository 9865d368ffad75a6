/*
 * Handles test messages by writing one message straight to the message tables, without going
 * through any channel. It accepts only SimpleTextSendMessageInfo and builds one item for the first
 * receiver, using the text as both title and content. It stores that item, logs it as successful
 * depending on a setting, triggers the notification for it and returns a result for that single
 * item.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.App.MessageCenter;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.BusinessEntity.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 测试类型消息处理类
    /// 业务流程：
    /// 1、验证发送参数是否有效
    /// 2、直接插入消息表
    /// 3、增加日志
    /// 4、触发页面通知消息
    /// </summary>
    internal class TestMessageSendHandler : IMessageSendHandler
    {
        public SendMessageResult SendMessage(Context ctx, SendMessageInfo sendMessageInfo)
        {
            SimpleTextSendMessageInfo simpleTextSendMessageInfo = sendMessageInfo as SimpleTextSendMessageInfo;
            if (simpleTextSendMessageInfo == null)
            {
                // Other SendMessageInfo subtypes return an empty result, and nothing is written.
                return new SendMessageResult();
            }

            var dbService = ServiceFactory.GetDBService(ctx);
            // The first sequence string becomes the item's GUID.
            var guid = dbService.GetSequenceString(1).FirstOrDefault();
            // Fallback locale id, used when the context carries no user locale.
            int lcId = 2052;

            if (ctx.UserLocale != null)
            {
                lcId = ctx.UserLocale.LCID;
            }

            MessageItemInfo messageItemInfo = new MessageItemInfo()
            {
                ReceiverId = sendMessageInfo.ReceiverIds.First(),
                MessageChannel = sendMessageInfo.MessageChannel,
                MsgTemplateId = string.Empty,
                MsgType = sendMessageInfo.MsgType,
                Data = new MessageVariableValueCollection(),
                GUID = guid,
                Id = 0,
                ObjectTypeId = simpleTextSendMessageInfo.ObjectTypeId,
                SubSystem = simpleTextSendMessageInfo.SubSystem,
                TopClass = simpleTextSendMessageInfo.TopClass,
                Title = new LocaleValue(simpleTextSendMessageInfo.Content, lcId),
                SenderId = ctx.UserId,
                MsgLevel = simpleTextSendMessageInfo.Level,
                HandleTag = sendMessageInfo.HandleTag,
                MsgLinkId = sendMessageInfo.LinkPKId
            };

            // Content receives Title.Clone() cast to LocaleValue rather than the Title instance
            // itself.
            var messageItemContentInfo = new MessageItemContentInfo
            {
                Data = new MessageVariableValueCollection(),
                MessageType = messageItemInfo.MsgType,
                MsgTemplateId = messageItemInfo.MsgTemplateId,
                ObjectTypeId = messageItemInfo.ObjectTypeId,
                Title = messageItemInfo.Title,
                Content = messageItemInfo.Title.Clone() as LocaleValue
            };

            var listMessage = new List<MessageItemInfo>();
            listMessage.Add(messageItemInfo);
            var messageEntityCollection = new MessageEntityCollection();
            var entity = new MessageEntity()
            {
                ContentInfo = messageItemContentInfo,
                MessageItemInfos = listMessage
            };
            messageEntityCollection.Add(entity);

            var messageItemDataWriter = new MessageItemWriter(ctx);
            // The item is written directly, with Id set to 0 and an empty template id.
            messageItemDataWriter.AddMessageItems(messageEntityCollection);

            //日志
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterSendLogHanlderModel") != "logFaild")
            {
                // Uses the same setting check as MessageChannelSendHanlder: the success log is
                // written only when a configuration exists and the mode is not logFaild.
                SendMessageLogHandler logHandler = new SendMessageLogHandler();
                logHandler.AddSendMessageLog(ctx, listMessage, SendStatus.Successed);
            }

            //触发消息
            MessageNotifyHandler msgNotify = new MessageNotifyHandler();
            // The notifier takes grouped data, so the one-item list is grouped the same way the
            // log handler's first overload groups it.
            var messageInfoGroups = MessageCenterUtils.GroupByData(listMessage);
            msgNotify.NotifyMessageItems(ctx, messageInfoGroups);

            // The result reports the item's Id as it stands after the write, along with its
            // channel, type and receiver.
            SendMessageResult sendMessageResult = new SendMessageResult() { IsSuccessed = true };
            sendMessageResult.SendMessageItemResults.Add(new SendMessageItemResult()
            {
                Id = messageItemInfo.Id.ToString(),
                MessageChannel = messageItemInfo.MessageChannel,
                MessageType = messageItemInfo.MsgType,
                ReceiverId = messageItemInfo.ReceiverId
            });
            return sendMessageResult;
        }
    }
}
