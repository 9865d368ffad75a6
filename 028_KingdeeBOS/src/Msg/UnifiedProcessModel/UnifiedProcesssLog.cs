namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// Result of one call to the third-party to-do sync service, tagged with the message type it
    /// carried.
    /// </summary>
    public class UnifiedProcesssLog
    {
        /// <summary>
        /// 调用第三方同步待办服务是否成功
        /// </summary>
        public bool IsSccess { get; set; }
        /// <summary>
        /// 调用失败的异常信息
        /// </summary>
        public string ErroInfo { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public XTMsgType MsgType { get; set; }
    }
}
