namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    ///     报表模板
    /// </summary>
    [System.Serializable]
    public class CSRptSampleModel
    {
        /// <summary>
        ///     分类ID
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        ///     分类名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        ///     模板编码
        /// </summary>
        public string SampleNumber { get; set; }

        /// <summary>
        ///     模板名称
        /// </summary>
        public string SampleName { get; set; }

        /// <summary>
        ///     模板数据
        /// </summary>
        public byte[] Content { get; set; }
    }
}
