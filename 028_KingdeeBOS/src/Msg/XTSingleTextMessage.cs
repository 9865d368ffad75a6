namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// Date and Zip are plain strings. No format is enforced here for the date or for the
    /// attachment.
    /// </summary>
    public class XTSingleTextMessage : AbstractXTMessage
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 消息体
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 消息体
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 附件
        /// </summary>
        public string Zip { get; set; }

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
