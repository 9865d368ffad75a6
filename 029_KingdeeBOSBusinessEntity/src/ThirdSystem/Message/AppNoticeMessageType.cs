namespace Kingdee.BOS.BusinessEntity.ThirdSystem.Message
{
    /// <summary>
    /// 应用消息类型
    /// </summary>
    public enum AppNoticeMessageType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 文本
        /// </summary>
        Text,
        /// <summary>
        /// 图文
        /// </summary>
        News,
        /// <summary>
        /// 文本卡片
        /// </summary>
        TextCard
    }

    /// <summary>
    /// 应用消息内容的接口
    /// </summary>
    public partial interface IAppMessageContent
    {

        /// <summary>
        /// 业务ID
        /// </summary>
        string bizId { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        string content { get; set; }

        /// <summary>
        /// 消息标题
        /// </summary>
        string title { get; set; }

        /// <summary>
        /// APP跳转至移动端的页面
        /// </summary>
        string url { get; set; }

        /// <summary>
        /// Extra options are carried as a JSON object rather than as typed properties.
        /// </summary>
        JSON.JSONObject option { get; set; }


    }
}
