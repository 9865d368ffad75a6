namespace IxbeNo.Core.Mobile.Filter
{
    /// <summary>
    /// 过滤项
    /// </summary>
    public class FilterItem
    {
        /// <summary>
        /// 标识
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }
    }
}
