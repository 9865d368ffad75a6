namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// 消息类型（与MessageCenterMessageType同值；计划任务消息接在其后）
    /// </summary>
    public static class MessageType
    {
        /// <summary>
        /// 通知
        /// </summary>
        public const int Notice = 4;

        /// <summary>
        /// 计划任务消息
        /// </summary>
        public const int Plan = 8;
    }
}
