/*
 * Writes a simple-text message straight into message storage without going through the channel
 * send handler. It builds one item and its content for the first receiver only and stores them. A
 * send log is written when configuration allows it, then notification runs for the stored item. On
 * success it returns a result listing that one item. A request that is not simple text returns an
 * empty result.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.MessageCenter.Model;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.App.MessageCenter.Message.Sender
{
    class TestMessageSender : IMessageSender
    {
        public MessageSendResultInfo SendMessage(Context ctx, AbstractMessageSendInfo messageSendInfo)
        {
            var simpleTextMessageSendInfo = messageSendInfo as SimpleTextMessageSendInfo;
            if (simpleTextMessageSendInfo == null)
            {
                return new MessageSendResultInfo();
            }
            var dBService = ServiceFactory.GetDBService(ctx);
            var messageResult = new MessageSendResultInfo();

            // The item GUID comes from the database sequence service, taking the one string
            // requested.
            var guid = dBService.GetSequenceString(1).FirstOrDefault();
            // 2052 is the fallback locale id used when the context carries no user locale.
            int localeId = 2052;
            if (ctx.UserLocale != null)
            {
                localeId = ctx.UserLocale.LCID;
            }
            var messageItemInfo = new MessageItemInfo()
            {
                ReceiverId = messageSendInfo.ReceiverIds.First(),
                MessageChannel = messageSendInfo.MessageChannel,
                MsgTemplateId = string.Empty,
                MsgType = messageSendInfo.MsgType,
                Data = new MessageVariableValueCollection(),
                GUID = guid,
                Id = 0,
                ObjectTypeId = simpleTextMessageSendInfo.ObjectTypeId,
                SubSystem = simpleTextMessageSendInfo.SubSystem,
                TopClass = simpleTextMessageSendInfo.TopClass,
                Title = new LocaleValue(simpleTextMessageSendInfo.Content, localeId),
                SenderId = ctx.UserId,
                MsgLevel = simpleTextMessageSendInfo.Level,
                HandleTag = messageSendInfo.HandleTag,
                MsgLinkId = messageSendInfo.LinkPKId
            };
            // Content is a clone of the title, so both start with the message text but can change
            // independently.
            var messageItemContentInfo = new MessageItemContentInfo
            {
                Data = new MessageVariableValueCollection(),
                MessageType = messageItemInfo.MsgType,
                MsgTemplateId = messageItemInfo.MsgTemplateId,
                ObjectTypeId = messageItemInfo.ObjectTypeId,
                Title = messageItemInfo.Title,
                Content = messageItemInfo.Title.Clone() as LocaleValue
            };

            var messageItemInfos = new List<MessageItemInfo>();
            messageItemInfos.Add(messageItemInfo);

            var messageItemInfoCollection = new MessageEntityCollection();
            var messageEntity = new MessageEntity() { ContentInfo = messageItemContentInfo, MessageItemInfos = messageItemInfos };
            messageItemInfoCollection.Add(messageEntity);

            var messageItemWrite = new MessageItemWriter(ctx);
            messageItemWrite.AddMessageItems(messageItemInfoCollection);
            // The success log is written only when configuration exists and the setting is not
            // "logFaild"; with no configuration at all, no log is written.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterSendLogHanlderModel") != "logFaild")
            {
                var sendLog = new SendMessageLogHandler();
                sendLog.AddSendMessageLog(ctx, messageItemInfos, SendStatus.Successed);
            }
            var notifyHandler = new MessageNotifyHandler();
            // Notification receives the item regrouped by MessageCenterUtils.GroupByData rather
            // than the stored entity collection.
            var messageItemInfoCollections = MessageCenterUtils.GroupByData(messageItemInfos);
            notifyHandler.NotifyMessageItems(ctx, messageItemInfoCollections);

            messageResult.IsSuccessed = true;
            // The returned id is read from the item after AddMessageItems has stored it; the item
            // was built with id 0.
            messageResult.MessageItemSendResults.Add(new MessageItemSendResultInfo
            {

                Id = messageItemInfo.Id.ToString(),
                MessageChannel = messageItemInfo.MessageChannel,
                MessageType = messageItemInfo.MsgType,
                ReceiverId = messageItemInfo.ReceiverId
            });
            return messageResult;
        }


    }

}
