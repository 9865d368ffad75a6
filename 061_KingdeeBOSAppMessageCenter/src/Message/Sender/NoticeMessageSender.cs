/*
 * Sends a notice that is not tied to any business record. It checks the request and receivers,
 * then resolves a template from the stored one or the one on the request. It narrows the
 * template's channels to the caller's selection, builds items per channel with
 * MessageItemNoticeBuilder, and hands them all to MessageChannelSendHanlder in one call. Early
 * exits return a result with IsSuccessed unset; a send that runs to the end sets it true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Message.Builder;
using Kingdee.BOS.App.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Sender
{
    /// <summary>
    /// 消息发送处理器：消息中心全局性的消息（没有指定特定的业务关联对象）
    /// </summary>
    public class NoticeMessageSender : IMessageSender
    {
        public Kingdee.BOS.MessageCenter.Model.MessageSendResultInfo SendMessage(Context ctx, Kingdee.BOS.MessageCenter.Model.AbstractMessageSendInfo messageSendInfo)
        {
            MessageSendResultInfo resultInfo = new MessageSendResultInfo();
            NoticeMessageSendInfo noticeMessageSendInfo = messageSendInfo as NoticeMessageSendInfo;
            if (noticeMessageSendInfo == null)
            {
                LogHelper.Debug("the NoticeSendMessageInfo entity is null.");
                return resultInfo;
            }
            if (ListUtils.IsEmpty(messageSendInfo.ReceiverCollection))
            {
                LogHelper.Debug("the notice message hanlder send message skip,because recevier id is empty.");
                return resultInfo;
            }
            if (messageSendInfo.SenderId < 1)
            {
                messageSendInfo.SenderId = ctx.UserId;
            }
            MessageTemplateService templateService = new MessageTemplateService();
            MessageTemplateInfo messageTemplateInfo = templateService.GetMessageTemplateInfo(ctx, messageSendInfo.MessageTemplateId);
            // The template carried on the request is used when the lookup gives null or no
            // template id was passed; when neither is available, nothing is sent.
            if (messageTemplateInfo == null || messageSendInfo.MessageTemplateId == null)
            {
                if (noticeMessageSendInfo.MsgTemplateInfo != null)
                {
                    messageTemplateInfo = noticeMessageSendInfo.MsgTemplateInfo;
                }
                else
                {
                    return resultInfo;
                }
            }
            // A template with no channels gets one placeholder channel with id "test" on channel
            // 1, so the send goes on instead of ending here.
            if (ListUtils.IsEmpty(messageTemplateInfo.ChannelInfos))
            {
                //针对于没有设置模板的情况进行特殊处理用于兼容模板设置弹出框多次弹出问题
                messageTemplateInfo.ChannelInfos = new List<MessageTemplateChannelInfo>() { new MessageTemplateChannelInfo() { Id = "test", MessageChannel = 1 }};
            }
            var selectedChannels = messageSendInfo.Channels;
            var templateAllChannels = messageTemplateInfo.ChannelInfos;
            // Channels are filtered only when some are selected, and a channel must then be both
            // selected and have valid content. With no selection, every template channel is kept
            // whatever its content. Example: with selection {1} and template channels 1 and 2,
            // only channel 1 stays, and only if its IsValidContent is true.
            if (!ListUtils.IsEmpty(selectedChannels))
            {
                templateAllChannels = templateAllChannels.Where(c => selectedChannels.Contains(c.MessageChannel) && c.IsValidContent).ToList();
            }
            MessageVariableValueCollection commonVariableValues = new MessageVariableValueCollection();
            MessageVariableCollection msgVariables = new MessageVariableCollection();
            MessageItemInfoChannelCollection messageChannelItemInfos = new MessageItemInfoChannelCollection();
            //新版的消息文档模板的变量设置参数
            foreach (MessageTemplateChannelInfo channel in templateAllChannels)
            {
                MessageVariableCollection vars = channel.GetMessageVariables();
                msgVariables.Merge(vars);
            }
            foreach (MessageTemplateChannelInfo channel in templateAllChannels)
            {
                // Each channel gets its own builder, all sharing the same empty common variable
                // values and the full receiver collection; channels that produce no items add
                // nothing.
                MessageItemNoticeBuilder builder = new MessageItemNoticeBuilder(messageSendInfo, messageTemplateInfo,channel);
                builder.SetMessageVariableValues(commonVariableValues);
                builder.SetReceviers(messageSendInfo.ReceiverCollection);
                List<MessageItemInfo> items = builder.CreateMessageItems(ctx, null);
                if (!ListUtils.IsEmpty(items))
                {
                    messageChannelItemInfos.AddMessageItemInfos(items);
                }
            }
            MessageChannelSendHanlder messageHanlder = new MessageChannelSendHanlder();
            MessageChannelSendResult messageResult = messageHanlder.SendMessageItems(ctx, messageChannelItemInfos);
            resultInfo.MessageItemSendResults = MessageUtils.ConvertMessageItemSendResults(messageResult);
            // Set to true once the channel handler returns, regardless of the per-item results
            // carried in MessageItemSendResults.
            resultInfo.IsSuccessed = true;
            return resultInfo;
        }
    }
}
