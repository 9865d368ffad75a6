using System;
using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem.Message
{
    /// <summary>
    /// 任务消息定义的消息类型的内容
    /// </summary>
    ///<example>
    ///  ///通知文本
    ///{
    ///   title: '通知标题',
    ///    msgType: AppNoticeMessage.NORMAL,
    ///    content: content
    ///};
    ////// 通知图文
    ///AppNoticeMessageContent content = {
    ///    title: '通知标题',
    ///    url: '#{ScriptUtils.GetPrefix()}/index.aspx?formId=SDDMM_Workflow&type=wfinittask&taskId=553962',
    ///    msgType: AppNoticeMessage.ARTICLE,
    ///    content: '通知内容#'
    ///};
    ///
    ///// 通知卡片
    ///AppNoticeMessageContent content = {
    ///    title: '通知标题',
    ///    url: '#{ScriptUtils.GetPrefix()}/index.aspx?formId=SDDMM_Workflow&type=wfinittask&taskId=553962',
    ///    msgType: AppNoticeMessage.MARKDOWN,
    ///    content: '通知内容#'
    ///};
    ///</example>
   public partial interface IAppMessageContent { }
    /// <summary>
    /// 推送任务消息内容
    /// </summary>
    ///<example>
    ///// 基础任务
    ///AppTaskMessageContent content = {
    ///    title: '任务标题',
    ///    subTitle: '任务小标题',
    ///    url: '#{ScriptUtils.GetPrefix()}/index.aspx?formId=SDDMM_Workflow&type=wfinittask&taskId=553962'
    ///    content: '任务内容',
    ///    bizId: '任务ID',
    ///};
    ///</example>
    
    [Serializable]
    public class AppTaskMessageContent : IAppMessageContent
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 子标题
        /// </summary>
        public string subTitle { get; set; }
        /// <summary>
        /// 点击跳转的URL
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 通知内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 业务ID，建议传入等于msgId
        /// </summary>
        public string bizId { get; set; }
        /// <summary>
        /// 自定义属性JSON对象
        /// </summary>
        public JSONObject option { get; set; }
    }
    /// <summary>
    /// 推送通知消息内容
    /// </summary>
    [Serializable]
    public class AppNoticeMessageContent: IAppMessageContent
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 点击跳转的URL
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 图片URL
        /// </summary>
        public string picUrl { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public AppNoticeMessageType msgType { get; set; }
        /// <summary>
        /// 通知内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 业务ID，建议传入等于msgId
        /// </summary>
        public string bizId { get; set; }
        /// <summary>
        /// 自定义属性JSON对象
        /// </summary>
        public JSONObject option { get; set; }
    }
}
