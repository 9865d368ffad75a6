namespace Kingdee.BOS.Core.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 清理结果
    /// </summary>
    public class ClearResult
    {
        /// <summary>
        /// 描述
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 清理数据量
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// 清理大小
        /// </summary>
        public long Size { get; set; }
    }
}
