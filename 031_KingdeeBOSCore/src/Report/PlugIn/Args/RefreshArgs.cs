namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    /// <summary>
    /// 报表刷新事件参数
    /// </summary>
    public class RefreshArgs : AbstractReportArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RefreshArgs()
        {
        }
    }
}
