namespace Kingdee.BOS.Core.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 表对象大小
    /// </summary>
    public class ClearObjectSize
    {
        /// <summary>
        /// 大小
        /// </summary>
        public long Size { get; set; }
        /// <summary>
        /// 实体数量
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
