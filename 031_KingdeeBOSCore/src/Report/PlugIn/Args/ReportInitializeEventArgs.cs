namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    /// <summary>
    /// 报表初始化事件参数
    /// </summary>
    public class ReportInitializeEventArgs : AbstractReportArgs
    {
        /// <summary>
        /// 表单参数
        /// </summary>
        private SysReportOpenParameter paramter;

        /// <summary>
        /// 报表初始化事件参数
        /// </summary>
        /// <param name="paramter"></param>
        public ReportInitializeEventArgs(SysReportOpenParameter paramter)
        {
            // The parameter object is kept as passed and exposed read-only. Plug-ins adjust the
            // report by changing its members, not by replacing it.
            this.paramter = paramter;
        }

        /// <summary>
        /// 启动报表的动态表单设置
        /// </summary>
        public SysReportOpenParameter Paramter
        {
            get
            {
                return this.paramter;
            }
        }
    }
}
