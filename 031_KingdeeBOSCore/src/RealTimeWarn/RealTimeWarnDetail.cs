namespace Kingdee.BOS.Core.RealTimeWarn
{
    /// <summary>
    /// One line of a warning.
    /// </summary>
    public class RealTimeWarnDetail
    {
        /// <summary>
        /// 预警标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 预警内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 预警级别
        /// </summary>
        public int Level { get; set; }
    }
}
