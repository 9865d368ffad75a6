/*
 * Creates notice message items for one template channel, one for each receiver that accepts that
 * channel. Receivers and preset variable and table values come from the base builder's setters, so
 * they must be set before CreateMessageItems runs. Each item carries the receiver object itself
 * alongside its user id, plus the template and the channel. For simple-text channels it also
 * carries that channel's localized title and content.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Builder
{
    public class MessageItemNoticeBuilder : MessageItemBuilder
    {
        /// <summary>
        /// 消息模板信息
        /// </summary>
        public MessageTemplateInfo MessageTemplateInfo { get; private set; }
        /// <summary>
        /// 消息渠道模板
        /// </summary>
        public MessageTemplateChannelInfo TemplateChannelInfo { get; private set; }

        /// <summary>
        /// 构造消息数据构造器
        /// </summary>
        /// <param name="messageSendInfo">消息发送实体</param>
        /// <param name="messageTemplateInfo">消息模板信息</param>
        /// <param name="templateChannelInfo">消息渠道模板</param>
        public MessageItemNoticeBuilder(AbstractMessageSendInfo messageSendInfo, MessageTemplateInfo messageTemplateInfo, MessageTemplateChannelInfo templateChannelInfo)
            : base(messageSendInfo)
        {
            this.MessageTemplateInfo = messageTemplateInfo;
            this.TemplateChannelInfo = templateChannelInfo;
        }

        /// <summary>
        /// 创建消息数据项，内存消息的接收者是用户，接收消息的渠道又含有邮件渠道，但是设置消息为内存的短消息，然后内存消息的描述里面含有变量
        /// 变量的值不能象SimpleTextMsgItemBuilder那样构造指定的值,因为构造MessageItemInfo对象过程中并没有构造具体的接收者MessageItemInfo
        /// 因此这里做延迟处理，在后续具体创建消息对象的过程中，对变量进行赋值。表格变量则必须要在这里构造好数据
        /// </summary>
        /// <returns></returns>
        public override List<MessageItemInfo> CreateMessageItems(Context ctx, Kingdee.BOS.BusinessEntity.MessageCenter.MessageItemData messageItemData)
        {
            List<MessageItemInfo> messageItemInfos = new List<MessageItemInfo>();
            var varValues = this.MessageVariableValueCollection;
            // Absent preset values become an empty collection so every item's Data is non-null.
            if (varValues == null)
            {
                varValues = new MessageVariableValueCollection();
            }

            // Receivers are filtered by the template channel's id, and an empty result is returned
            // when none match. TemplateChannelInfo, and MessageTemplateInfo once any receiver
            // matches, must be non-null because both are read without checks.
            var receiverCache = GetMessageReceiverCollection(TemplateChannelInfo.MessageChannel);
            if (ListUtils.IsEmpty(receiverCache))
            {
                return messageItemInfos;
            }

            // Title and content stay empty LocaleValues unless the channel is a simple-text
            // channel; in that case its multilingual title and content are reused for every item.
            LocaleValue title = new LocaleValue();
            LocaleValue content = new LocaleValue();
            if (TemplateChannelInfo is SimpleTextTemplateChannelInfo)
            {
                title = ((SimpleTextTemplateChannelInfo)TemplateChannelInfo).Title_L;
                content = ((SimpleTextTemplateChannelInfo)TemplateChannelInfo).Content_L;
            }
            foreach (AbstractMessageReceiver receiver in receiverCache)
            {
                // Unlike the plain-text builder, receivers whose user id is 0 are not skipped.
                // Receiver keeps the full object, which the deferred per-receiver processing
                // needs.
                messageItemInfos.Add(new SendMessageItemInfo()
                {
                    Data = varValues,
                    DataTableKeyValueCollection = this.DataTableKeyValueCollection,
                    MessageTemplateInfo = this.MessageTemplateInfo,
                    MsgTemplateId = this.MessageTemplateInfo.Id,
                    MsgType = this.MessageSendInfo.MsgType,
                    ReceiverId = receiver.GetUserId(),
                    Receiver = receiver,
                    ObjectTypeId = string.Empty,
                    Id = 0,
                    MessageTemplateChannelInfo = this.TemplateChannelInfo,
                    MessageChannel = TemplateChannelInfo.MessageChannel,
                    MsgLevel = this.MessageSendInfo.Level,
                    MsgSettingId = this.MessageSendInfo.MsgSettingId,
                    SenderId = this.MessageSendInfo.SenderId,
                    TopClass = this.MessageSendInfo.TopClass,
                    SubSystem = this.MessageSendInfo.SubSystem,
                    HandleTag = this.MessageSendInfo.HandleTag,
                    MsgLinkId = this.MessageSendInfo.LinkPKId,
                    SourceId = this.MessageSendInfo.SourceId,
                    SourceNumber = this.MessageSendInfo.SourceNumber,
                    Title = title,
                    Content = content
                });
            }

            return messageItemInfos;
        }
    }
}
