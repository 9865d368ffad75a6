namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// 预警模型数据
    /// </summary>
    public class MsgWarnInfo
    {
        /// <summary>
        /// 行数据
        /// </summary>
        public MsgWarnData WarnData { get; set; }

        /// <summary>
        /// 模型标识
        /// </summary>
        public string ModelId { get; set; }

        /// <summary>
        /// 消息类型标识
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// 接收人
        /// </summary>
        public string ReceiverId { get; set; }
    }
}
