/*
 * Turns a plain-text send request into stored message items. It builds one item per receiver that
 * the receive controller accepts, all sharing one sequence string as their GUID, plus one shared
 * title and content record, and writes them together through MessageItemWriter. After the write it
 * adds ops links for items of type 6, logs the send unless the configuration says otherwise, and
 * notifies receivers grouped by data. It then returns one result entry per accepted item, so
 * receivers that were filtered out never appear in the result.
 */
using Kingdee.BOS.App.MessageCenter.Channel;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App.MessageCenter.Controller;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息发送处理者：普通文本类型的消息处理
    /// </summary>
    internal class NormalTextMessageSendHandler : IMessageSendHandler
    {
        #region IMessageSendHandler 成员

        
        public SendMessageResult SendMessage(Context ctx, SendMessageInfo sendMessageInfo)
        {
            // Any other request type gets an empty result with IsSuccessed left at its default,
            // and nothing is written.
            NormalTextSendMessageInfo normalTextSendMessageInfo = sendMessageInfo as NormalTextSendMessageInfo;
            if (normalTextSendMessageInfo == null)
            {
                return new SendMessageResult();
            }

            IDBService dbService = ServiceFactory.GetDBService(ctx);
            // A single sequence string is taken and shared by every item of this send, so each
            // result entry below reports the same GUID and entries differ only by receiver.
            string guid = dbService.GetSequenceString(1).FirstOrDefault();
            // 2052 is the fallback when the context has no user locale; the title and content
            // below are both stored under whichever LCID ends up here.
            int lcid = 2052;
            if (ctx.UserLocale != null)
            {
                lcid = ctx.UserLocale.LCID;
            }

            List<MessageItemInfo> messageItemInfos = new List<MessageItemInfo>();
            IMessageChannelFactory channelFactory = MessageChannelFactoryProvider.Instance.Get(ctx);
            UserMessageReceiveControllerFactory messageReceiveControllerFactory = new UserMessageReceiveControllerFactory();
            IUserMessageReceiveController receiveController = messageReceiveControllerFactory.Create(ctx);
            foreach (var receiverId in sendMessageInfo.ReceiverIds)
            {
                // No template is involved in plain-text messages, so MsgTemplateId is empty and
                // Data is an empty variable collection; Id starts at 0.
                MessageItemInfo messageItemInfo = new MessageItemInfo
                {
                    ReceiverId = receiverId,
                    MessageChannel = sendMessageInfo.MessageChannel,
                    MsgTemplateId = string.Empty,
                    MsgType = sendMessageInfo.MsgType,
                    Data = new Kingdee.BOS.Core.MessageCenter.Variable.MessageVariableValueCollection(),                    
                    GUID = guid,
                    Id = 0L,
                    ObjectTypeId = sendMessageInfo.ObjectTypeId,
                    SubSystem = sendMessageInfo.SubSystem,
                    TopClass = sendMessageInfo.TopClass,
                    Title = new LocaleValue(normalTextSendMessageInfo.Title, lcid),
                    SenderId = sendMessageInfo.SenderId,
                    MsgLevel = sendMessageInfo.Level,
                    HandleTag = sendMessageInfo.HandleTag,
                    MsgLinkId = sendMessageInfo.LinkPKId
                };
                MessageItemEntityInfo messageItemEntityInfo = MessageCenterUtils.ConvertMessageItemEntityInfo(messageItemInfo);
                // Receivers the controller rejects are dropped silently; if all are rejected, the
                // content record is still written and the result still reports success with no
                // items.
                if (receiveController.IsCanReceive(messageItemEntityInfo))
                {
                    //不暂时提供处理者的管理功能。
                    messageItemInfos.Add(messageItemInfo);
                }

            }

            // One content record holds title and content for every item; the items reach it
            // through the MessageEntity below rather than each carrying the text.
            MessageItemContentInfo messageItemContentInfo = new MessageItemContentInfo
            {
                Data = new Kingdee.BOS.Core.MessageCenter.Variable.MessageVariableValueCollection(),
                MessageType = sendMessageInfo.MsgType,
                MsgTemplateId = string.Empty,
                ObjectTypeId = sendMessageInfo.ObjectTypeId,
                Title = new LocaleValue(normalTextSendMessageInfo.Title, lcid),
                Content = new LocaleValue(normalTextSendMessageInfo.Content, lcid)
            };


            MessageEntityCollection messageEntityCollection = new MessageEntityCollection();
            MessageEntity messageEntity = new MessageEntity
            {
                ContentInfo = messageItemContentInfo,
                MessageItemInfos = messageItemInfos
            };
            messageEntityCollection.Add(messageEntity);

            MessageItemWriter messageWriter = new MessageItemWriter(ctx);
            messageWriter.AddMessageItems(messageEntityCollection);

            //加入运营平台相关内容
            this.AddOpsMsgLink(normalTextSendMessageInfo,
                messageEntityCollection, messageWriter);

            //写发送消息日志
            if (KDConfiguration.Current != null
                && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterSendLogHanlderModel")
                    != "logFaild")
            {
                // Logging is skipped when the setting equals "logFaild" and also when there is no
                // configuration object at all, since the condition needs KDConfiguration.Current;
                // a missing setting does not equal "logFaild", so it logs.
                SendMessageLogHandler messageLogHandler = new SendMessageLogHandler();
                messageLogHandler.AddSendMessageLog(ctx, messageItemInfos, SendStatus.Nomal);
            }

            //发送新消息通知用户
            MessageNotifyHandler messageNotifyHandler = new MessageNotifyHandler();
            // Items are grouped by their data before notification, so notices go out per group
            // rather than per single item.
            List<MessageItemInfoCollection> msgInfos = MessageCenterUtils.GroupByData(messageItemInfos);
            messageNotifyHandler.NotifyMessageItems(ctx, msgInfos);
            SendMessageResult messageResult = new SendMessageResult { IsSuccessed = true };
            foreach (var messageItemInfo in messageItemInfos)
            {
                messageResult.SendMessageItemResults.Add(new SendMessageItemResult
                {
                    Id = messageItemInfo.GUID.ToString(),
                    MessageChannel = messageItemInfo.MessageChannel,
                    MessageType = messageItemInfo.MsgType,
                    ReceiverId = messageItemInfo.ReceiverId
                });
            }
            return messageResult;
        }

        /// <summary>
        /// 加入运营平台相关参数
        /// </summary>
        private void AddOpsMsgLink(NormalTextSendMessageInfo simpleText,
            MessageEntityCollection messageEntityCollection, MessageItemWriter messageWriter)
        {
            // Collects one link per item whose MsgType is 6, pairing the item's Id as it stands at
            // this point with the request's CallBackContent; InsertOpsMsgLink is still called when
            // no item matches and the list is empty.
            List<OpsMessageLink> opsLinks = new List<OpsMessageLink>();
            foreach (MessageEntity each in messageEntityCollection)
            {
                foreach (MessageItemInfo messageItemInfo in each.MessageItemInfos)
                {
                    if (messageItemInfo.MsgType == 6)
                    {
                        OpsMessageLink opsLink = new OpsMessageLink();
                        opsLink.MessageId = messageItemInfo.Id;
                        opsLink.CallBackContent = simpleText.CallBackContent;
                        opsLinks.Add(opsLink);
                    }
                }
            }
            //新增额外的短消息回调信息
            messageWriter.InsertOpsMsgLink(opsLinks);
        }

        #endregion
    }
}
