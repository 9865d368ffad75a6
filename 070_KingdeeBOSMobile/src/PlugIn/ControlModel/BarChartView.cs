/*
 * Chart control model for bar charts that adds nothing to ChartView.
 */
using Kingdee.BOS.Mobile.Metadata.ControlElement;

namespace Kingdee.BOS.Mobile.PlugIn.ControlModel
{
    public class BarChartView : ChartView
    {
        /// <summary>
        /// 构造方法
        /// </summary>

        public BarChartView() { }
    }
}
