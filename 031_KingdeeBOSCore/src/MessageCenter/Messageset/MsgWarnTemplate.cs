namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// 预警模型模板
    /// </summary>
    public class MsgWarnTemplate
    {
        /// <summary>
        /// 模型标识
        /// </summary>
        public string ModelId { get; set; }

        /// <summary>
        /// 接收人
        /// </summary>
        public string ReceiverId { get; set; }
    }
}
