using Newtonsoft.Json;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 根据环节ID扭转待办
    /// </summary>
    public class DealToDoByActivityIdData : UnifiedProcessBaseData
    {
        /// <summary>
        /// 原单数据ID
        /// </summary>
        [JsonProperty("flowId")]
        public string FlowId { get; set; }
        /// <summary>
        /// 环节ID
        /// </summary>
        [JsonProperty("activityId")]
        public string ActivityId { get; set; }
    }
}
