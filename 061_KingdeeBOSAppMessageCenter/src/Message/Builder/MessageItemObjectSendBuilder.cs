/*
 * Creates business-object message items for one template channel, one for each receiver that
 * accepts that channel. It loads the object type's form metadata to choose the subsystem. It
 * builds one channel-content record carrying the preset variable values, table values and routing
 * ids, and assigns it to every item. ObjectTypeId and DataId come from the send info viewed as
 * ObjectMessageSendInfo, so the builder expects that send-info type. Receivers and values must be
 * set through the base setters before CreateMessageItems runs.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Builder
{
    public class MessageItemObjectSendBuilder : MessageItemBuilder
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
        public MessageItemObjectSendBuilder(AbstractMessageSendInfo messageSendInfo, MessageTemplateInfo messageTemplateInfo, MessageTemplateChannelInfo templateChannelInfo)
            : base(messageSendInfo)
        {
            this.MessageTemplateInfo = messageTemplateInfo;
            this.TemplateChannelInfo = templateChannelInfo;
        }

        /// <summary>
        /// 创建消息数据项
        /// </summary>
        public override List<MessageItemInfo> CreateMessageItems(Context ctx, Kingdee.BOS.BusinessEntity.MessageCenter.MessageItemData messageItemData)
        {
            // Metadata is loaded on every call, before the receiver check, so it runs even when no
            // receiver matches. When the result is not a FormMetadata, SubSystem falls back to the
            // send info's value.
            FormMetadata formMetadata = ServiceFactory.GetMetaDataService(ctx).Load(ctx, this.MessageSendInfo.ObjectTypeId, true) as FormMetadata;
            List<MessageItemInfo> messageItemInfos = new List<MessageItemInfo>();

                #region 获取对象数据信息
                var varValues = this.MessageVariableValueCollection;
                // Missing preset values become an empty collection, so neither the items nor the
                // shared channel content get a null Data.
                if (varValues == null)
                {
                    varValues = new MessageVariableValueCollection();
                }
                #endregion

                #region 取得接收者关于指定消息通道的数据
                // Receivers that do not accept the template channel are dropped; if none remain,
                // an empty list is returned.
                var receiverCache = GetMessageReceiverCollection(TemplateChannelInfo.MessageChannel);
                #endregion
                if (ListUtils.IsEmpty(receiverCache))
                {
                    return messageItemInfos;
                }


                // Built once and assigned to every item below. MessageType is fixed to Notice
                // whatever the send info's MsgType is, and a null template gives an empty template
                // id here and on each item.
                var messageChannelContent = new SendMessageChannelContentInfo
                {
                    DataTableKeyValueCollection = this.DataTableKeyValueCollection,
                    Data = varValues,
                    MessageChannel = TemplateChannelInfo.MessageChannel,
                    MessageType = (int)MessageType.Notice,
                    MsgSettingId = this.MessageSendInfo.MsgSettingId,
                    MsgTemplateId = this.MessageTemplateInfo == null ? string.Empty : this.MessageTemplateInfo.Id,
                    SourceId = this.MessageSendInfo.SourceId,
                    ObjectTypeId = this.MessageSendInfo.ObjectTypeId
                };

                LocaleValue title = new LocaleValue();
                LocaleValue content = new LocaleValue();
                // Only simple-text channels supply a title and content; every other channel type
                // leaves both as empty LocaleValues.
                if (TemplateChannelInfo is SimpleTextTemplateChannelInfo)
                {
                    title = ((SimpleTextTemplateChannelInfo)TemplateChannelInfo).Title_L;
                    content = ((SimpleTextTemplateChannelInfo)TemplateChannelInfo).Content_L;
                }
                foreach (AbstractMessageReceiver receiver in receiverCache)
                {
                    // ReceiverId is not checked, so a receiver with user id 0 still gets an item.
                    // DataId takes the send info's PkId, and BatchId is passed through without
                    // string conversion.
                    messageItemInfos.Add(new SendMessageItemInfo()
                    {
                        Data = varValues,
                        DataTableKeyValueCollection = this.DataTableKeyValueCollection,
                        MessageTemplateInfo = this.MessageTemplateInfo,
                        MsgTemplateId = this.MessageTemplateInfo == null ? string.Empty : this.MessageTemplateInfo.Id,
                        MsgType = this.MessageSendInfo.MsgType,
                        ReceiverId = receiver.GetUserId(),
                        Receiver = receiver,
                        ObjectTypeId = ((ObjectMessageSendInfo)(this.MessageSendInfo as ObjectMessageSendInfo)).ObjectTypeId,
                        Id = 0,
                        MessageTemplateChannelInfo = this.TemplateChannelInfo,
                        MessageChannel = TemplateChannelInfo.MessageChannel,
                        MsgLevel = this.MessageSendInfo.Level,
                        MsgSettingId = this.MessageSendInfo.MsgSettingId,
                        SenderId = this.MessageSendInfo.SenderId,
                        SubSystem = formMetadata == null ? this.MessageSendInfo.SubSystem : formMetadata.SubSystemId,
                        TopClass = this.MessageSendInfo.TopClass,
                        HandleTag = this.MessageSendInfo.HandleTag,
                        MsgLinkId = this.MessageSendInfo.LinkPKId,
                        SourceId = this.MessageSendInfo.SourceId,
                        SourceNumber = this.MessageSendInfo.SourceNumber,
                        MessageChannelContentInfo = messageChannelContent,
                        BatchId = this.MessageSendInfo.BatchId,
                        DataId = ((ObjectMessageSendInfo)(this.MessageSendInfo as ObjectMessageSendInfo)).PkId,
                        Title = title,
                        Content = content,
                        RelateID = this.MessageSendInfo.RelateID
                    });
                }

            return messageItemInfos;
        }
    }
}
