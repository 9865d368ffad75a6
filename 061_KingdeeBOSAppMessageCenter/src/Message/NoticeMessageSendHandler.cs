/*
 * Builds notice messages from a message template and sends them. It finds the receivers, fills in
 * a default sender, loads the template and narrows its channel entries to the channels the caller
 * selected. For each remaining channel entry it creates message items with a builder that is given
 * every receiver id. All items are then passed together to
 * MessageChannelSendHanlder.SendMessageItems, and its result is converted into the returned
 * per-item results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.MessageTemplate;
using Kingdee.BOS.App.MessageCenter.Message.Builder;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 通知类型 消息处理类
    /// </summary>
    public class NoticeMessageSendHandler : IMessageSendHandler
    {
        /// <summary>
        /// 按消息模板发送：消息模板id，发送内容由模板生成
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sendMessageInfo"></param>
        /// <returns></returns>
        public SendMessageResult SendMessage(Context ctx, SendMessageInfo sendMessageInfo)
        {
            var sendMessageResult = new SendMessageResult();

            // Any other SendMessageInfo subtype returns an empty result without sending anything,
            // as do the missing-receiver and missing-template cases below.
            NoticeSendMessageInfo noticeSendMessageInfo = sendMessageInfo as NoticeSendMessageInfo;
            if (noticeSendMessageInfo == null)
            {
                LogHelper.Debug("the NoticeSendMessageInfo entity is null.");
                return sendMessageResult;
            }
            #region 验证
            var recevierIds = SendMessageHandleHelper.GetRecevierIds(ctx, noticeSendMessageInfo);
            if (ListUtils.IsEmpty(recevierIds))
            {
                LogHelper.Debug("the notice message hanlder send message skip,because recevier id is empty.");
                return sendMessageResult;
            }
            // A sender id of zero or less is replaced by the current user's id.
            if (sendMessageInfo.SenderId < 1)
            {
                sendMessageInfo.SenderId = ctx.UserId;
            }
            //聚合多个业务场景的消息模板
            MessageTemplateService messageTemplateService = new MessageTemplateService();
            var messageTamplate =  messageTemplateService.GetMessageTemplateInfo(ctx, sendMessageInfo.MessageTemplateId);
            if (messageTamplate == null)
            {
                return sendMessageResult;
            }
            //模板内容为空
            if (ListUtils.IsEmpty(messageTamplate.ChannelInfos))
            {
                // A template with no channel entries gets a single placeholder entry, so that one
                // channel is still built.
                messageTamplate.ChannelInfos = new List<MessageTemplateChannelInfo>()
                {
                    new MessageTemplateChannelInfo()
                    {
                        Id = "test",
                        MessageChannel = 1
                    }
                };
            }
            var selectedChannels = sendMessageInfo.Channels;
            var channelInfos = messageTamplate.ChannelInfos;
            // Filtering applies only when the caller selected channels: then only entries in that
            // selection that also have valid content remain, and if none match nothing is sent.
            // Without a selection, every template entry is kept and the content check is not
            // applied.
            if (!ListUtils.IsEmpty(selectedChannels))
            {

                channelInfos = channelInfos.Where(c => selectedChannels.Contains(c.MessageChannel) && c.IsValidContent).ToList();
            }
           
            #endregion 验证

            var messageVariableValues = new MessageVariableValueCollection();

            var messageVariableCollection = new MessageVariableCollection();
            var messageItemInfoChannelCollection = new MessageItemInfoChannelCollection();
            foreach (var channelInfo in channelInfos)
            {
                var messageVariables = channelInfo.GetMessageVariables();
                messageVariableCollection.Merge(messageVariables);
            }
           
            // Each channel entry gets its own builder, but all builders share the same value
            // collection and the same receiver ids.
            foreach (var channelInfo in channelInfos)
            {
                //业务参数解析
                var noticeMessageItemInfoBuilder = new NoticeMessageItemInfoBuilder(noticeSendMessageInfo, messageTamplate, channelInfo);
                noticeMessageItemInfoBuilder.SetMessageVariableValues(messageVariableValues);
                noticeMessageItemInfoBuilder.SetReceviers(recevierIds.ToArray());

                var messageItemInfos = noticeMessageItemInfoBuilder.CreateMessageItems(ctx, null);
                if (!ListUtils.IsEmpty(messageItemInfos))
                {
                    messageItemInfoChannelCollection.AddMessageItemInfos(messageItemInfos);
                }
            }
            
            var msgChannelSendHanlder = new MessageChannelSendHanlder();
            var result = msgChannelSendHanlder.SendMessageItems(ctx, messageItemInfoChannelCollection);
            sendMessageResult.SendMessageItemResults = MessageUtils.ConvertSendMessageItemResults(result);
            // Set to true once sending has run, even if some items failed; failures show only in
            // the per-item results.
            sendMessageResult.IsSuccessed = true;
            return sendMessageResult;
        }
    }
}
