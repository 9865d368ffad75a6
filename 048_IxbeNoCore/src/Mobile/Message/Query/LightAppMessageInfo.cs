using Kingdee.BOS.Core.MessageCenter;

namespace IxbeNo.Core.Mobile.Message.Query
{
    /// <summary>
    /// 消息信息
    /// </summary>
    public class LightAppMessageInfo : MessageInfo
    {
        /// <summary>
        /// 消息来源名称
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// 消息发送者名称
        /// </summary>
        public string SenderName { get; set; }

        /// <summary>
        /// 消息中心的真实Type名称（包括业务消息：包括文本、文本+Table）
        /// </summary>
        public LightAppMessageEnums.MessageStyle MessageStyle { get; set; }
    }
}
