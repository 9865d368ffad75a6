namespace Kingdee.BOS.Core.MessageCenter
{
    using System.Collections.Generic;

    /// <summary>
    /// 消息通道发送结果 of one message item.
    /// </summary>
    public class MessageSendResult
    {
        public bool IsSuccessed { get; set; }

        public string Message { get; set; }

        public MessageItemInfo MessageItem { get; set; }

        /// <summary>
        /// 发出的消息的主键
        /// </summary>
        public string MsgPkId { get; set; }
    }

    /// <summary>
    /// 消息通道发送结果集合
    /// </summary>
    public class MessageSendResultCollection : List<MessageSendResult>
    {
        public bool IsSuccessed { get; set; }
    }
}
