/*
 * Carries a chart's data table during a data refresh, so a handler can replace it through the
 * settable ChartDataSource.
 */
using System.Data;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    ///  图表数据刷新参数 
    /// </summary>
    public class UpdateChartDataArg
    {
        public UpdateChartDataArg(DataTable chartDataSource)
        {
            this.ChartDataSource = chartDataSource;
        }

        /// <summary>
        ///  重写数据源
        /// </summary>
        public DataTable ChartDataSource { get; set; } = null;
    }
}
