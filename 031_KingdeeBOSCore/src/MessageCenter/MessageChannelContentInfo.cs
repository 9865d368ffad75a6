namespace Kingdee.BOS.Core.MessageCenter
{
    using Kingdee.BOS.Core.MessageCenter.Variable;

    /// <summary>
    /// 消息通道内容: the content of a message as sent on one channel.
    /// </summary>
    public class MessageChannelContentInfo
    {
        public long Id { get; set; }

        /// <summary>
        /// Id of the message content this channel content belongs to.
        /// </summary>
        public long DataId { get; set; }

        public int MessageChannel { get; set; }

        public int MessageType { get; set; }

        public string MsgSettingId { get; set; }

        public string MsgTemplateId { get; set; }

        public string ObjectTypeId { get; set; }

        public string SourceId { get; set; }

        public LocaleValue Title { get; set; }

        public LocaleValue Content { get; set; }

        public MessageVariableValueCollection Data { get; set; }
    }
}
