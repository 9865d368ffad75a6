namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// 未读消息重新发送设置
    /// </summary>
    public class MsgResendSetModel
    {
        /// <summary>
        /// 消息设置表VER
        /// </summary>
        public string MsgSetId { get; set; }
        /// <summary>
        /// 消息设置表ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 未读时长（分钟）
        /// </summary>
        public int UnReadTime { get; set; }
        /// <summary>
        /// 重发间隔时间（分钟）
        /// </summary>
        public int IntervalTime { get; set; }
        /// <summary>
        /// 重发次数（整数，最小值1）
        /// </summary>
        public int ResendNum { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable { get; set; }
    }
}
