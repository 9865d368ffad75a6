namespace Kingdee.BOS
{
    /// <summary>
    /// 导出任务取消异常
    /// </summary>
    public class KDExportCancelException : KDException
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="message">异常消息text</param>
        public KDExportCancelException(string message) : base("KD-BOS-EXPORT-001", message)
        {
        }
    }
}
