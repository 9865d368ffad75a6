using System;

namespace IxbeNo.Core.Mobile.Objects.RFM
{
    /// <summary>
    /// RFM评分模型配置
    /// </summary>
    public class RFMConfig
    {
        /// <summary>
        /// plm_consumer_rfm_value_scheme表
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// plm_consumer_rfm_value_scheme_id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sub_service_id")]
        public string SubServiceId { get; set; }

        /// <summary>
        /// 方案主键
        /// </summary>
        [Newtonsoft.Json.JsonProperty("scheme_id")]
        public string SchemeId { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type")]
        public LabelType Type { get; set; }

        /// <summary>
        /// 下限
        /// </summary>
        [Newtonsoft.Json.JsonProperty("lower_limit")]
        public string LowerLimit { get; set; }

        /// <summary>
        /// 上限
        /// </summary>
        [Newtonsoft.Json.JsonProperty("upper_limit")]
        public string UpperLimit { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        [Newtonsoft.Json.JsonProperty("unit")]
        public string Unit { get; set; }

        /// <summary>
        /// 分值
        /// </summary>
        [Newtonsoft.Json.JsonProperty("score")]
        public string Score { get; set; }

        /// <summary>
        /// 截取配置
        /// </summary>
        [Newtonsoft.Json.JsonProperty("label_id")]
        public string LabelId { get; set; }

        /// <summary>
        /// label显示
        /// </summary> 
        [Newtonsoft.Json.JsonProperty("label")]
        public string LabelName { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        [Newtonsoft.Json.JsonProperty("enable")]
        public string Enable { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Newtonsoft.Json.JsonProperty("create_time")]
        public string CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Newtonsoft.Json.JsonProperty("mod_time")]
        public string ModTime { get; set; }
    }
}
