/*
 * Status-change payload that adds a list of flow ids, serialized as "flowId", to the shared base
 * fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    public class ChangeProcessDataStatusData : UnifiedProcessBaseData
    {
        /// <summary>
        /// 与初始化数据时填写的相同
        /// </summary>
        [JsonProperty("flowId")]
        public List<string> FlowId { get; set; }
    }
}
