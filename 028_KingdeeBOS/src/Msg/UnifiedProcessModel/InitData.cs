using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 创建
    /// </summary>
    public class InitData : UnifiedProcessBaseData
    {
        /// <summary>
        /// 业务数据唯一标识
        /// </summary>
        [JsonProperty("buid")]
        public string Buid { get; set; }
        /// <summary>
        /// appId+appName+serialNo
        /// </summary>
        [JsonProperty("typeId")]
        public string TypeId { get; set; }
        /// <summary>
        /// 任务类型名称
        /// </summary>
        [JsonProperty("typeName")]
        public string TypeName { get; set; }
        /// <summary>
        /// app名称
        /// </summary>
        [JsonProperty("appName")]
        public string AppName { get; set; }
        /// <summary>
        /// 移动端链接
        /// </summary>
        [JsonProperty("mobileUrl")]
        public string MobileUrl { get; set; }
        /// <summary>
        /// Web端链接
        /// </summary>
        [JsonProperty("webUrl")]
        public string WebUrl { get; set; }
        /// <summary>
        /// 字段信息
        /// </summary>
        [JsonProperty("field")]
        public List<InitField> Field { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        [JsonProperty("creator")]
        public string Creator { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
    }
    /// <summary>
    /// 创建任务字段信息
    /// </summary>
    public class InitField
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        /// <summary>
        /// 文本：text
        /// 整数：integer
        /// 金额：money
        /// 日期：date
        /// 日期时间：time
        /// 链接：url
        /// 纯文本：pure_text
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
