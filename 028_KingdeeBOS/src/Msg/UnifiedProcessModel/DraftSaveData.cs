using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 保存草稿数据
    /// </summary>
    public class DraftSaveData : UnifiedProcessBaseData
    {
        /// <summary>
        /// 初始化时的PC端链接
        /// </summary>
        [JsonProperty("webFlowLink")]
        public string WebFlowLink { get; set; }
        /// <summary>
        /// 初始化时的移动端链接
        /// </summary>
        [JsonProperty("mobileFlowLink")]
        public string MobileFlowLink { get; set; }
        /// <summary>
        /// appId+appName+serialNo
        /// </summary>
        [JsonProperty("typeId")]
        public string TypeId { get; set; }
        /// <summary>
        /// 紧急程度（0:普通 1:重要 2:非常重要）
        /// </summary>
        [JsonProperty("urgency")]
        public int Urgency { get; set; }
        /// <summary>
        /// 与初始化数据时填写的相同
        /// </summary>
        [JsonProperty("flowId")]
        public string FlowId { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        /// <summary>
        /// 业务数据流水号
        /// </summary>
        [JsonProperty("serialNo")]
        public string SerialNo { get; set; }
        /// <summary>
        /// 字段信息
        /// </summary>
        [JsonProperty("field")]
        public List<TodoFieldAndValue> Field { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        [JsonProperty("creator")]
        public string Creator { get; set; }
        /// <summary>
        /// 创建人所属组织id
        /// </summary>
        [JsonProperty("creatorOrgId")]
        public string CreatorOrgId { get; set; }
    }
}
