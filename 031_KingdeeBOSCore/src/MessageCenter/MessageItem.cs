namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 消息通知项: what a receiver is notified of (see MessageCenterUtils.ConvertMessageItem).
    /// </summary>
    public class MessageItem
    {
        public string Id { get; set; }

        public long ReceiverId { get; set; }

        public int MessageType { get; set; }

        public string Title { get; set; }

        public int Level { get; set; }

        public string SourceId { get; set; }

        public string SourceNumber { get; set; }

        public string SourceName { get; set; }

        /// <summary>
        /// 弹窗提醒; items without one are not popped up.
        /// </summary>
        public MessageItemRemindElement RemindElement { get; set; }
    }
}
