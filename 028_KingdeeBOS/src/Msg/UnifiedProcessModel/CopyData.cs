using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 抄送信息对象
    /// </summary>
    public class CopyData : UnifiedProcessBaseData
    {
        /// <summary>
        /// PC端链接
        /// </summary>
        [JsonProperty("webLink")]
        public string WebLink { get; set; }
        /// <summary>
        /// 移动端链接
        /// </summary>
        [JsonProperty("mobileLink")]
        public string MobileLink { get; set; }
        /// <summary>
        /// 待办重定向后的PC端链接
        /// </summary>
        [JsonProperty("webFlowLink")]
        public string WebFlowLink { get; set; }
        /// <summary>
        /// 待办重定向后的移动端链接
        /// </summary>
        [JsonProperty("mobileFlowLink")]
        public string MobileFlowLink { get; set; }
        /// <summary>
        /// 抄送信息
        /// </summary>
        [JsonProperty("copy")]
        public List<CopyToInfo> Copy { get; set; }
        /// <summary>
        /// appId+appName+serialNo
        /// </summary>
        [JsonProperty("typeId")]
        public string TypeId { get; set; }
        /// <summary>
        ///  紧急程度（0:普通 1:重要 2:非常重要）
        /// </summary>
        [JsonProperty("urgency")]
        public int Urgency { get; set; }
        /// <summary>
        /// 与初始化数据时填写的相同
        /// </summary>
        [JsonProperty("flowId")]
        public string FlowId { get; set; }
        /// <summary>
        /// 标题（首单会覆盖）
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        /// <summary>
        /// 流水号（首单会覆盖）
        /// </summary>
        [JsonProperty("serialNo")]
        public string SerialNo { get; set; }
        /// <summary>
        /// 字段信息
        /// </summary>
        [JsonProperty("field")]
        public List<TodoFieldAndValue> Fields { get; set; }
        /// <summary>
        /// 创建人(userUID)
        /// </summary>
        [JsonProperty("creator")]
        public string Creator { get; set; }
        /// <summary>
        /// 创建人所属组织id
        /// </summary>
        [JsonProperty("creatorOrgId")]
        public string CreatorOrgId { get; set; }
        /// <summary>
        /// 全部待办数据生命周期类型 （createTime:创建时间 sendTime：发送时间）
        /// </summary>
        [JsonProperty("ttlType")]
        public string TtlType { get; set; }
        /// <summary>
        /// 待办生命周期时间串  ---- ms为单位的时间倒计时字符串
        /// </summary>
        [JsonProperty("ttl")]
        public string Ttl { get; set; }
        /// <summary>
        /// 环节唯一标识
        /// </summary>
        [JsonProperty("activityId")]
        public string ActivityId { get; set; }
        /// <summary>
        /// 环节名称
        /// </summary>
        [JsonProperty("activityName")]
        public string ActivityName { get; set; }
    }
    /// <summary>
    /// 抄送信息目标人
    /// </summary>
    public class CopyToInfo
    {
        /// <summary>
        /// 目标人ID
        /// </summary>
        [JsonProperty("copyTo")]
        public string CopyTo { get; set; }
        /// <summary>
        /// 与初始化数据时填写的相同
        /// </summary>
        [JsonProperty("bizId")]
        public string BizId { get; set; }
    }
}
