namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// Text-only message. Unlike XTSingleTextMessage, it has no title, date or attachment.
    /// </summary>
    public class XTPlainTextMessage:AbstractXTMessage
    {

        /// <summary>
        /// 消息体
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 点击消息后的跳转链接（移动端跳转应用内链接,PC 端跳转外部链接，LS 功能将相关应用内链接）
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 应用Id
        /// </summary>
        public string AppId { get; set; }
        
    }
}
