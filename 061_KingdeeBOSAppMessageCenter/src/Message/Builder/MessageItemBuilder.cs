/*
 * Builds MessageItemInfo objects, one per recipient, from a send description. The base builder
 * only stores what callers hand it through its setters: receiver ids or receiver objects, template
 * variables, variable values and table values. Its CreateMessageItems returns an empty list;
 * subclasses override that method and read the stored state, so callers set receivers and values
 * before calling it. The plain-text builder turns the send info's title and content into localized
 * values. It emits one item per receiver that accepts its channel and has a nonzero user id.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Builder
{
    /// <summary>
    /// 消息数据项构造器
    /// </summary>
    public class MessageItemBuilder
    {
        /// <summary>
        /// 获取消息发送信息
        /// </summary>
        public AbstractMessageSendInfo MessageSendInfo { get; private set; }

        /// <summary>
        /// 获取或设置消息数据接收者Id
        /// </summary>
        public long[] ReceivderIds { get; set; }

        /// <summary>
        /// 获取或设消息数据接收者集合
        /// </summary>
        public List<AbstractMessageReceiver> MessageReceiverCollection { get; set; }

        /// <summary>
        /// 获取或设置消息模板变量集合
        /// </summary>
        public MessageVariableCollection MessageVariables { get; private set; }

        /// <summary>
        /// 消息模板变量实际赋值内容对象
        /// </summary>
        public MessageVariableValueCollection MessageVariableValueCollection { get; private set; }


        /// <summary>
        /// 消息数据Table变量实际赋值内容对象
        /// </summary>
        public DataTableKeyValueCollection DataTableKeyValueCollection { get; private set; }

        /// <summary>
        /// 构造消息数据构造器
        /// </summary>
        /// <param name="messageSendInfo"></param>
        public MessageItemBuilder(AbstractMessageSendInfo messageSendInfo)
        {
            this.MessageSendInfo = messageSendInfo;
        }

        /// <summary>
        /// 创建消息数据项
        /// </summary>
        public virtual List<MessageItemInfo> CreateMessageItems(Context ctx, Kingdee.BOS.BusinessEntity.MessageCenter.MessageItemData messageItemData)
        {
            // The base implementation yields no items; derived builders supply the real
            // construction.
            List<MessageItemInfo> messageItemInfos = new List<MessageItemInfo>();
            return messageItemInfos;
        }

        /// <summary>
        /// 设置消息数据接收者
        /// </summary>
        /// <param name="receivderIds"></param>
        public void SetReceviers(long[] receivderIds)
        {
            this.ReceivderIds = receivderIds;
        }

        /// <summary>
        /// 设置消息数据接收者
        /// </summary>
        /// <param name="messageReceiverCollection"></param>
        public void SetReceviers(List<AbstractMessageReceiver> messageReceiverCollection)
        {
            this.MessageReceiverCollection = messageReceiverCollection;
        }

        /// <summary>
        /// 设置模板变量类实例
        /// </summary>
        /// <param name="messageVariables"></param>
        public void SetMessageVariables(MessageVariableCollection messageVariables)
        {
            this.MessageVariables = messageVariables;
        }

        /// <summary>
        /// 当模板通道为表格的时候，设置表格的明细数据值
        /// </summary>
        /// <param name="dataTableKeyValueCollection">表格的键值对集合</param>
        public void SetMessageTableVariableValues(DataTableKeyValueCollection dataTableKeyValueCollection) {
            this.DataTableKeyValueCollection = dataTableKeyValueCollection;
        }
        /// <summary>
        /// 设置模板变量的值(仅包含信息模板变量)
        /// </summary>
        /// <param name="messageVariableValueCollection"></param>
        public void SetMessageVariableValues(MessageVariableValueCollection messageVariableValueCollection)
        {
            this.MessageVariableValueCollection = messageVariableValueCollection;
        }

        /// <summary>
        /// Returns the stored receiver objects that accept the given channel, in their original
        /// order. A null or empty receiver list gives an empty list, never null. Only
        /// MessageReceiverCollection is consulted here, not ReceivderIds.
        /// </summary>
        protected List<AbstractMessageReceiver> GetMessageReceiverCollection(int messageChannel)
        {
            List<AbstractMessageReceiver> returnValue = new List<AbstractMessageReceiver>();
            if (!ListUtils.IsEmpty(this.MessageReceiverCollection))
            {
                foreach (var receiver in this.MessageReceiverCollection)
                {
                    if (receiver.IsSendedOnMessageChannel(messageChannel))
                    {
                        returnValue.Add(receiver);
                    }
                }
            }

            return returnValue;
        }
    }

    /// <summary>
    /// 简易文本消息的消息项构造器
    /// </summary>
    public class SimpleTextMessageItemBuilder : MessageItemBuilder
    {
        /// <summary>
        /// 获取消息渠道类型
        /// </summary>
        public int MessageChannel { get; private set; }

        /// <summary>
        /// Optional identifier copied onto every created item when it is non-empty; otherwise the
        /// items' GUID is left as constructed.
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// 构造简易文本消息的消息项构造器
        /// </summary>
        /// <param name="messageSendInfo"></param>
        /// <param name="messageChannel"></param>
        public SimpleTextMessageItemBuilder(AbstractMessageSendInfo messageSendInfo, int messageChannel)
            : base(messageSendInfo)
        {
            this.MessageChannel = messageChannel;
        }

        /// <summary>
        /// 创建消息数据项
        /// </summary>
        /// <returns></returns>
        public override List<MessageItemInfo> CreateMessageItems(Context ctx, Kingdee.BOS.BusinessEntity.MessageCenter.MessageItemData messageItemData)
        {
            // Fallback LCID used to wrap the plain title and content when the context carries no
            // user locale.
            var locale = 2052;
            if (ctx.UserLocale != null)
            {
                locale = ctx.UserLocale.LCID;
            }
            // Title, content and all routing fields of the items are taken from this
            // SimpleTextMessageSendInfo view of the send info.
            SimpleTextMessageSendInfo sendInfo = this.MessageSendInfo as SimpleTextMessageSendInfo;
            List<MessageItemInfo> messageItemInfos = new List<MessageItemInfo>();

            // Without receivers there is nothing to build, so an empty list is returned before any
            // values are prepared.
            if (ListUtils.IsEmpty(this.MessageReceiverCollection))
            {
                return messageItemInfos;
            }
            // Items carry the preset variable values, or an empty collection when none were set,
            // so Data is never null.
            var chVarValues = this.MessageVariableValueCollection;
            if (chVarValues == null)
            {
                chVarValues = new MessageVariableValueCollection();
            }

            var messageChannel = this.MessageChannel;

            LocaleValue title = new LocaleValue(sendInfo.Title, locale);
            LocaleValue content = new LocaleValue(sendInfo.Content, locale);
            // Multilingual title and content, when present, replace the single-locale values built
            // just above. Example: Title "A" with no Title_L gives a LocaleValue holding "A" under
            // the user's LCID; a non-null Title_L is used as is.
            if (sendInfo.Title_L != null)
            {
                title = sendInfo.Title_L;
            }
            if (sendInfo.Content_L != null)
            {
                content = sendInfo.Content_L;
            }

            var receiverCache = GetMessageReceiverCollection(messageChannel);

            long userId;

            foreach (var receiver in receiverCache)
            {
                userId = receiver.GetUserId();
                // Receivers that resolve to user id 0 get no item.
                if (userId == 0)
                {
                    continue;
                }

                // MsgTemplateId is empty because these items are built from the send info rather
                // than a template. LinkPKId fills both MsgLinkId and DataId, and BatchId and
                // MsgSettingId are converted to strings.
                var itemInfo = new MessageItemInfo
                {
                    ReceiverId = userId,
                    MessageChannel = messageChannel,
                    MsgTemplateId = string.Empty,
                    MsgType = sendInfo.MsgType,
                    Data = chVarValues,
                    Id = 0,
                    ObjectTypeId = sendInfo.ObjectTypeId,
                    SubSystem = sendInfo.SubSystem,
                    TopClass = sendInfo.TopClass,
                    Title = title,
                    Content = content,
                    SenderId = sendInfo.SenderId,
                    MsgLevel = sendInfo.Level,
                    HandleTag = sendInfo.HandleTag,
                    MsgLinkId = sendInfo.LinkPKId,
                    SourceId = sendInfo.SourceId,
                    SourceNumber = sendInfo.SourceNumber,
                    BatchId = ObjectUtils.GetString(sendInfo.BatchId),
                    MsgSettingId = ObjectUtils.GetString(sendInfo.MsgSettingId),
                    DataId = sendInfo.LinkPKId,
                    RelateID = sendInfo.RelateID
                };
                if (!StringUtils.IsEmpty(this.GUID))
                {
                    itemInfo.GUID = this.GUID;
                }
                messageItemInfos.Add(itemInfo);
            }
            return messageItemInfos;
        }
    }
}
