using Newtonsoft.Json;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 工作流装载类
    /// </summary>
    public class UnifiedProcessBaseData
    {
        /// <summary>
        /// 泛微中 轻应用的应用唯一id
        /// 云之家中的应用id
        /// </summary>
        [JsonProperty("appId")]
        public string AppId { get; set; }
        /// <summary>
        /// 泛微中 租户的唯一id
        /// 星空中 租户的唯一id(数据中心id)
        /// 云之家中 租户id
        /// </summary>
        [JsonProperty("eid")]
        public string Eid { get; set; }
        /// <summary>
        /// 消息来源
        /// 泛微中流程标题的值
        /// </summary>
        public string MsgSource { get; set; }
        /// <summary>
        /// 消息摘要信息
        /// 泛微中解释为 摘要信息（和流程title一样）
        /// </summary>
        public string MsgSummary { get; set; }
        /// <summary>
        /// 消息的原始信息
        /// 泛微中的原始数据(泛微中的requestId)
        /// </summary>
        [JsonIgnore]
        public object OriginalData { get; set; }
        /// <summary>
        /// 星空中生成的唯一编码
        /// </summary>
        public long kDMsgId { get; set; }
        /// <summary>
        /// 消息的提示
        /// </summary>
        [JsonIgnore]
        public string ExtTips { get; set; }
    }
}
