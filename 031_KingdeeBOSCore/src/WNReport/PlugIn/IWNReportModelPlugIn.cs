using Kingdee.BOS.Core.Report.PlugIn.Args;

namespace Kingdee.BOS.Core.WNReport.PlugIn
{
    /// <summary>
    /// 标准报表开发 模型扩展插件
    /// </summary>
    public interface IWNReportModelPlugIn
    {
        /// <summary>
        /// 准备过滤参数
        /// </summary>
        /// <param name="e"></param>
        void PrepareFilterParameter(WNFilterArgs e);

        /// <summary>
        /// 准备单据体控件数据
        /// </summary>
        void SetupDevReportConfig(WNDevRptConfigArgs e);
    }
}
