namespace Kingdee.BOS.Core.MessageCenter
{
    using Kingdee.BOS.Core.MessageCenter.Variable;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 消息项: one message to one receiver on one channel, as built by the senders and
    /// written, grouped and sent by the message center.
    /// </summary>
    [Serializable]
    public class MessageItemInfo
    {
        public long Id { get; set; }

        public long ReceiverId { get; set; }

        public long SenderId { get; set; }

        public int MsgType { get; set; }

        public int MsgLevel { get; set; }

        public int MessageChannel { get; set; }

        public LocaleValue Title { get; set; }

        public LocaleValue Content { get; set; }

        public string GUID { get; set; }

        public string ObjectTypeId { get; set; }

        public string SubSystem { get; set; }

        public string TopClass { get; set; }

        public string HandleTag { get; set; }

        public string MsgLinkId { get; set; }

        public string DataId { get; set; }

        public string RelateID { get; set; }

        public string BatchId { get; set; }

        public string MsgSettingId { get; set; }

        public string MsgTemplateId { get; set; }

        public long MsgContentId { get; set; }

        public long MsgTempResultId { get; set; }

        public string SourceId { get; set; }

        public string SourceNumber { get; set; }

        public string SourceName { get; set; }

        /// <summary>
        /// 消息变量值
        /// </summary>
        public MessageVariableValueCollection Data { get; set; }

        public MessageTemplateInfo MessageTemplateInfo { get; set; }

        public MessageTemplateChannelInfo MessageTemplateChannelInfo { get; set; }

        public MessageChannelContentInfo MessageChannelContentInfo { get; set; }

        /// <summary>
        /// A shallow copy: the copy shares Title, Content, Data and the template objects.
        /// </summary>
        public MessageItemInfo Clone()
        {
            return (MessageItemInfo)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Message items that share the same data (and so one content record).
    /// </summary>
    public class MessageItemInfoCollection
    {
        public int MessageChannel { get; set; }

        public int MessageType { get; set; }

        public string MsgTemplateId { get; set; }

        public string ObjectTypeId { get; set; }

        public string SourceId { get; set; }

        public string SourceNumber { get; set; }

        public MessageVariableValueCollection Data { get; set; }

        public MessageTemplateInfo MessageTemplateInfo { get; set; }

        public LocaleValue Format_Title { get; set; }

        public LocaleValue Format_Content { get; set; }

        public List<MessageItemInfo> MessageItemInfos { get; set; }

        /// <summary>
        /// 业务数据的主键值
        /// </summary>
        public string PKId { get; set; }
    }

    /// <summary>
    /// Message items keyed by their channel.
    /// </summary>
    public class MessageItemInfoChannelCollection : Dictionary<int, List<MessageItemInfo>>
    {
        /// <summary>
        /// Puts each item into the list of its own MessageChannel.
        /// </summary>
        public void AddMessageItemInfos(IEnumerable<MessageItemInfo> messageItemInfos)
        {
            if (messageItemInfos == null)
            {
                return;
            }
            foreach (MessageItemInfo item in messageItemInfos)
            {
                List<MessageItemInfo> channelItems;
                if (!this.TryGetValue(item.MessageChannel, out channelItems))
                {
                    channelItems = new List<MessageItemInfo>();
                    this.Add(item.MessageChannel, channelItems);
                }
                channelItems.Add(item);
            }
        }

        /// <summary>
        /// All items of all channels, channel by channel.
        /// </summary>
        public List<MessageItemInfo> GetAllMessageItemInfos()
        {
            return this.Values.SelectMany(v => v).ToList();
        }
    }
}
