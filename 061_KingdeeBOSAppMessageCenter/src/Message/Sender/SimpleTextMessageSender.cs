/*
 * Sends a plain-text message to an explicit set of receivers over one or more channels.
 * SendMessage builds the channel list from the request, checks it and the receivers, and builds
 * one batch of message items per channel. It then dispatches them, saves the message view and adds
 * link rows for the delivered items of type 6. The request object is changed along the way, since
 * a new BatchId is written onto it.
 */
using Kingdee.BOS.App.MessageCenter.Channel;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Message.Builder;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Message.Sender
{
    /// <summary>
    /// 简单文本消息发送
    /// SimpleTextMessageSendInfo
    /// </summary>
    class SimpleTextMessageSender : IMessageSender
    {

        public MessageSendResultInfo SendMessage(Context ctx, AbstractMessageSendInfo messageSendInfo)
        {

            // Requests of any other send-info type fail this cast and get a failure result instead
            // of an exception.
            var simpleTextMessageSendInfo = messageSendInfo as SimpleTextMessageSendInfo;
            if (simpleTextMessageSendInfo == null)
            {
                return new MessageSendResultInfo
                {
                    IsSuccessed = false,
                    Message = "send message info is null or invalid."
                };
            }

            // The channel list is the Channels collection plus MessageChannel when that is
            // positive and not already there. Channels [1,2] with MessageChannel 3 gives [1,2,3];
            // with MessageChannel 2 it stays [1,2]; no Channels and MessageChannel 0 gives an
            // empty list.
            var channels = new List<int>();
            if (!ListUtils.IsEmpty(messageSendInfo.Channels))
            {
                channels.AddRange(messageSendInfo.Channels);
            }
            if (messageSendInfo.MessageChannel > 0 && !channels.Contains(messageSendInfo.MessageChannel))
            {
                channels.Add(messageSendInfo.MessageChannel);
            }
            if (ListUtils.IsEmpty(channels))
            {
                return new MessageSendResultInfo
                {
                    IsSuccessed = false,
                    Message = "send message info message Channels is empty or MessageChannel is invalid"
                };
            }
            // Only ReceiverCollection is checked; the item builders below take their receivers
            // from it.
            if (ListUtils.IsEmpty(simpleTextMessageSendInfo.ReceiverCollection))
            {
                return new MessageSendResultInfo
                {
                    IsSuccessed = false,
                    Message = "the message receiver is empty."
                };
            }
            MessageItemInfoChannelCollection messageItemInfoCollection = this.GetMessageItemInfoChannelCollection(ctx, simpleTextMessageSendInfo, channels);
            var sendHandler = new MessageChannelSendHanlder();
            var sendResult = sendHandler.SendMessageItems(ctx, messageItemInfoCollection);
            var messageViewSetHandler = new MessageViewSetHandler();
            messageViewSetHandler.SaveMessageViewSet(ctx, sendResult);

            var sendMessageResult = new MessageSendResultInfo
            {
                IsSuccessed = true
            };
            sendMessageResult.MessageItemSendResults = MessageUtils.ConvertMessageItemSendResults(sendResult);
            // IsSuccessed is true whatever the per-item results were; each item's outcome is in
            // MessageItemSendResults.
            sendMessageResult.IsSuccessed = true;
            AddOpsMsgLink(ctx, simpleTextMessageSendInfo, sendResult);
            return sendMessageResult;
        }

        private MessageItemInfoChannelCollection GetMessageItemInfoChannelCollection(
            Context ctx, SimpleTextMessageSendInfo simpleTextMessageSendInfo, List<int> channels)
        {
            var messageVariableValues = new MessageVariableValueCollection();
            // One hyphen-free GUID string is shared by the builders of every channel, so items
            // created for different channels carry the same GUID.
            var guid = Guid.NewGuid().ToString().Replace("-", "");
            var messageItemInfoChannelCollection = new MessageItemInfoChannelCollection();
            var messageChannelInfos = MessageChannelFactoryProvider.Instance.Get(ctx);
            // A second, separate GUID becomes the batch id on the request itself, so each call
            // overwrites any batch id the caller set.
            simpleTextMessageSendInfo.BatchId = Guid.NewGuid().ToString().Replace("-", "");
            foreach (var channel in channels)
            {
                var messageItemStrategy = new SimpleTextMessageItemBuilder(simpleTextMessageSendInfo, channel);
                messageItemStrategy.GUID = guid;
                // The same variable-value collection object is handed to every channel's builder.
                messageItemStrategy.SetMessageVariableValues(messageVariableValues);
                messageItemStrategy.SetReceviers(simpleTextMessageSendInfo.ReceiverCollection);


                var messageItemInfos=messageItemStrategy.CreateMessageItems(ctx, null);
                // A channel whose builder produces no items is skipped, so the result may cover
                // fewer channels than were requested.
                if (!ListUtils.IsEmpty(messageItemInfos))
                {
                    messageItemInfoChannelCollection.AddMessageItemInfos(messageItemInfos);
                }
            }


            return messageItemInfoChannelCollection;
        }
        /// <summary>
        /// 添加运营消息关联个消息id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="simpleText"></param>
        /// <param name="messageChannelSendResult"></param>
        private void AddOpsMsgLink(Context ctx, SimpleTextMessageSendInfo simpleText, MessageChannelSendResult messageChannelSendResult)
        {

            var msgItemWrite = new MessageItemWriter(ctx);
            var listOpsMsgLinkInfo = new List<OpsMessageLink>();
            // Returns early when nothing was delivered, so no link rows are written.
            if (ListUtils.IsEmpty(messageChannelSendResult.SuccessedItems)) {
                return;
            }
            foreach (MessageItemInfo messageItemInfo in messageChannelSendResult.SuccessedItems)
            {
                // Only delivered items with message type 6 get a link row. The cast requires
                // CallBackContent to be a JSONObject or null; any other type throws.
                if (messageItemInfo.MsgType == 6)
                {
                    var opsMessageLink = new OpsMessageLink
                    {
                        MessageId = messageItemInfo.Id,
                        CallBackContent = (JSONObject)simpleText.CallBackContent
                    };
                    listOpsMsgLinkInfo.Add(opsMessageLink);
                }
            }
            msgItemWrite.InsertOpsMsgLink(listOpsMsgLinkInfo);
        }
    }
}
