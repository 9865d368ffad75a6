using Kingdee.BOS.Core.Report.PlugIn.Args;

namespace Kingdee.BOS.Core.WNReport.PlugIn
{
    /// <summary>
    /// 标准报表开发 界面扩展插件
    /// </summary>
    public interface IWNReportViewPlugIn
    {
        /// <summary>
        /// 初始化光能报表插件
        /// </summary>
        /// <param name="e"></param>
        void ReportInitialize(WNReportInitializeEventArgs e);

        /// <summary>
        /// 菜单按钮打开之前
        /// </summary>
        /// <param name="Args"></param>
        void BeforeButtonClick(WNMenuArgs Args);

        /// <summary>
        /// 菜单按钮打开之后
        /// </summary>
        /// <param name="Args"></param>
        void AfterButtonClick(WNMenuArgs Args);

        /// <summary>
        /// 查询数据后
        /// </summary>
        void AfterGetData();
    }
}
