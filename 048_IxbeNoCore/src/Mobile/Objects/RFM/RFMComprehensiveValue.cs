namespace IxbeNo.Core.Mobile.Objects.RFM
{
    /// <summary>
    /// RFM结果
    /// </summary>
    public class RFMComprehensiveValue
    {
        /// <summary>
        /// 等级标识
        /// </summary>
        [Newtonsoft.Json.JsonProperty("labelId")]
        public string LabelId { get; set; }

        /// <summary>
        /// 颜色 
        /// </summary>
        [Newtonsoft.Json.JsonProperty("color")]
        public string Color { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        [Newtonsoft.Json.JsonProperty("labelName")]
        public string LabelName { get; set; }

        /// <summary>
        /// 占比
        /// </summary>
        [Newtonsoft.Json.JsonProperty("persent")]
        public float Persent { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("counts")]
        public string Counts { get; set; }
    }
}
