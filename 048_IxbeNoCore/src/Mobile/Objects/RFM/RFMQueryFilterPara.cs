namespace IxbeNo.Core.Mobile.Objects.RFM
{
    /// <summary>
    /// RFM筛选查询参数
    /// </summary>
    public class RFMQueryFilterPara
    {
        /// <summary>
        /// R筛选
        /// </summary>
        public string[] Recency { get; set; }

        /// <summary>
        /// F筛选
        /// </summary>
        public string[] Frequency { get; set; }

        /// <summary>
        /// M筛选
        /// </summary>
        public string[] Monetary { get; set; }

        /// <summary>
        /// 综合
        /// </summary>
        public string[] RFM { get; set; }
    }

    /// <summary>
    /// 客户的标签分布统计查询
    /// </summary>
    public class InputFilter
    {
        /// <summary>
        /// 维度
        /// </summary>
        [Newtonsoft.Json.JsonProperty("parentId")]
        public string ParentId { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        [Newtonsoft.Json.JsonProperty("labelId")]
        public string LabelId { get; set; }
    }
}
