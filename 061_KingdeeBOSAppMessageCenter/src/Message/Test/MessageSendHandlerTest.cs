/*
 * Writes a fixed test message straight into message storage, without templates or channel sending.
 * SendMessage fills one MessageItemInfo from the request and completes its title, subsystem,
 * channel and top class. It then clones the item once per receiver and stores the clones with a
 * shared content record through MessageItemWriter. Finally it optionally logs them as sent and
 * raises a receive notification.
 */
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.Notify;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Message.Test
{
    public class MessageSendHandlerTest : IMessageSendHandler
    {
        public SendMessageResult SendMessage(Context ctx, SendMessageInfo sendMessageInfo)
        {
            IDBService dbService = ServiceFactory.GetDBService(ctx);
            // A single sequence value is fetched and used as the base item's GUID.
            string guid = dbService.GetSequenceString(1).FirstOrDefault();
            int localId = 2052;//Constant.CHINA_LCID
            if (ctx.UserLocale != null)
            {
                localId = ctx.UserLocale.LCID;
            }
            string strTitle = "测试消息";

            // The base item is addressed to the calling user; receivers from the request are
            // applied only to the clones made later.
            MessageItemInfo messageItemInfo
                = new MessageItemInfo
                {
                    ReceiverId = ctx.UserId
                    , MessageChannel = sendMessageInfo.MessageChannel
                    , MsgTemplateId = string.Empty
                    , MsgType = sendMessageInfo.MsgType
                    , Data = new MessageVariableValueCollection()
                    , GUID = guid
                    , Id = 0
                    , ObjectTypeId = sendMessageInfo.ObjectTypeId
                    , SubSystem = sendMessageInfo.SubSystem
                    , TopClass = sendMessageInfo.TopClass
                    , Title = new LocaleValue(strTitle, localId)
                    , SenderId = ctx.UserId
                    , MsgLevel = sendMessageInfo.Level
                    , HandleTag = sendMessageInfo.HandleTag
                    , MsgLinkId = sendMessageInfo.LinkPKId
                };
            // When an object type id is given, the title names the form, and an empty subsystem is
            // taken from the form's metadata.
            if (!StringUtils.IsEmpty(sendMessageInfo.ObjectTypeId))
            {
                FormMetadata formMeta = MessageUtils.GetBusinessFormMeta(ctx, sendMessageInfo.ObjectTypeId);
                messageItemInfo.Title = new LocaleValue(string.Format("{0}的测试消息",formMeta.Name.ToString()),localId);
                if (StringUtils.IsEmpty(messageItemInfo.SubSystem))
                {
                    messageItemInfo.SubSystem = formMeta.SubSystemId;
                }
            }
            // A non-empty Channels list overrides MessageChannel with its first entry.
            if (!ListUtils.IsEmpty(sendMessageInfo.Channels))
            {
                messageItemInfo.MessageChannel = sendMessageInfo.Channels.First();
            }
            // The top class is looked up last because it depends on the subsystem, which may have
            // just been filled from the form metadata.
            if (StringUtils.IsEmpty(messageItemInfo.TopClass))
            {
                messageItemInfo.TopClass = MessageUtils.GetTopClassId(ctx, messageItemInfo.SubSystem);
            }

            List<MessageItemInfo> messageItemInfos = new List<MessageItemInfo>();

            // Cloning happens only after all defaults are set, so every clone inherits them. With
            // no receivers, only the base item, addressed to the calling user, is stored. With
            // receivers 5 and 8, two items are stored, with ReceiverId 5 and 8.
            if (!ListUtils.IsEmpty(sendMessageInfo.ReceiverIds))
            {
                foreach (long receiverId in sendMessageInfo.ReceiverIds)
                {
                    MessageItemInfo messageItem = messageItemInfo.Clone();
                    messageItem.ReceiverId = receiverId;
                    messageItemInfos.Add(messageItem);
                }
            }
            else
            {
                messageItemInfos.Add(messageItemInfo);
            }

            // The content defaults to the title; only a SimpleTextSendMessageInfo supplies its own
            // text.
            LocaleValue localVal = messageItemInfo.Title;
            if (sendMessageInfo is SimpleTextSendMessageInfo)
            {
                localVal = new LocaleValue((sendMessageInfo as SimpleTextSendMessageInfo).Content, localId);
            }
            //消息内容
            MessageItemContentInfo messageItemContentInfo
                 = new MessageItemContentInfo
                 {
                     Data = new MessageVariableValueCollection()
                     , MessageType = messageItemInfo.MsgType
                     , MsgTemplateId = messageItemInfo.MsgTemplateId
                     , ObjectTypeId = messageItemInfo.ObjectTypeId
                     , Title = messageItemInfo.Title
                     , Content = localVal
                 };

            MessageEntityCollection messageEntitys = new MessageEntityCollection();
            MessageEntity messageEntity = new MessageEntity()
            {
                ContentInfo = messageItemContentInfo,
                MessageItemInfos = messageItemInfos
            };
            messageEntitys.Add(messageEntity);
            MessageItemWriter writer = new MessageItemWriter(ctx);
            writer.AddMessageItems(messageEntitys);

            // Success logging is skipped when configuration is missing or the log-mode setting
            // equals logFaild.
            if (KDConfiguration.Current != null 
                && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterSendLogHanlderModel") != "logFaild")
            {

                SendMessageLogHandler logHandler = new SendMessageLogHandler();
                logHandler.AddSendMessageLog(ctx, messageItemInfos, BusinessEntity.MessageCenter.SendStatus.Successed);
            }
            // Only the base item is converted and passed to Notify, so one notification is raised
            // per call whatever the number of receivers. The result always reports success.
            IMessageReceiveImpl messageReceiveImpl = MessageReceiveProvider.Instance.GetMessageReceiveImpl(ctx);
            MessageItem messageItem1 = MessageCenterUtils.ConvertMessageItem(messageItemInfo);
            messageReceiveImpl.Notify(messageItem1);

            return new SendMessageResult() { IsSuccessed = true };
        }
    }
}
