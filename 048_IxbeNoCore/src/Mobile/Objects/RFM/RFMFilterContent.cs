using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects.RFM
{
    /// <summary>
    /// 条件筛选单个维度
    /// </summary>
    public class RFMFilterContent
    {
        /// <summary>
        /// 哪个维度
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 哪个维度
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 分值
        /// </summary>
        public List<RFMFilterContentValue> Values { get; set; }
    }

    /// <summary>
    /// 分值
    /// </summary>
    public class RFMFilterContentValue
    {
        /// <summary>
        /// 标签ID
        /// </summary>
        [Newtonsoft.Json.JsonProperty("labelId")]
        public string LabelId { get; set; }

        /// <summary>
        /// 标签名
        /// </summary> 
        [Newtonsoft.Json.JsonProperty("labelName")]
        public string LabelName { get; set; }
    }
}
