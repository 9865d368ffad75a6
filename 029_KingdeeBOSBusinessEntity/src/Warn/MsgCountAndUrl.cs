namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// There is no URL member; MessageId and MessageType are what identify the message.
    /// </summary>
    public class MsgCountAndUrl
    {
        /// <summary>
        /// 消息总数量
        /// </summary>
        public int MessageCount { get; set; }

        /// <summary>
        /// 事项级别
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 相应消息ID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// 相应的消息类型（聚合或者聚合卡片方式展示）
        /// </summary>
        public string MessageType { get; set; }
    }
}
