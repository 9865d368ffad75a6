namespace IxbeNo.Core.Mobile.Message
{
    /// <summary>
    /// 轻应用消息管理常量类
    /// </summary>
    public class LightAppMessageConst
    {
        /// <summary>
        /// 公共链接Url键（消息提醒）
        /// </summary>
        public const string PublicMessageLinkUrl = "LightAppPublicMessageLinkUrl";

        /// <summary>
        /// 操作链接Url键（消息提醒）
        /// </summary>
        public const string OperateMessageLinkUrl = "LightAppOperateMessageLinkUrl";

        /// <summary>
        /// 业务消息Table键（消息提醒）
        /// </summary>
        public const string BusinessMessageTable = "LithtAppBusinessMessageTable";
    }
}
