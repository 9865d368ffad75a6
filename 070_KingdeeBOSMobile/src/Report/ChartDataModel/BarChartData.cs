/*
 * ECharts data for a horizontal bar chart. It puts values on the x axis and categories on the y
 * axis, and sets a grey axis and grid line style with a wider left grid margin.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel {
    /// <summary>
    /// 条形图的统计数据
    /// </summary>
    [Serializable]
    public class BarChartData : BaseChartData<BarChartSeries, decimal> {

        /// <summary>
        /// ECharts-X轴
        /// </summary>
        public XAxis xAxis = new XAxis();

        /// <summary>
        /// ECharts-Y轴
        /// </summary>
        public YAxis yAxis = new YAxis();

        /// <summary>
        /// 柱状图
        /// </summary>
        public BarChartData() {
            // Title alignment and subtitle are set to null instead of the base defaults.
            this.title.textAlign = null;
            this.title.subtext = null;
            // A value x axis with a category y axis makes the bars run horizontally.
            this.xAxis.type = "value";
            this.xAxis.boundaryGap = true;
            this.xAxis.axisLine.show = true;
            this.xAxis.splitLine.lineStyle.color = new List<String>() { "#cccccc" };
            this.yAxis.type = "category";
            this.yAxis.boundaryGap = true;
            this.yAxis.axisTick.show = true;
            this.yAxis.axisTick.inside = true;
            this.yAxis.axisLabel.textStyle.align = null;
            this.yAxis.axisLine.lineStyle.color = "#cccccc";
            //gird嵌入轴线外部。用于x/y的单位。修改grid影响所有series。
            this.grid.x = "15%";
            // The left margin is 15% against 5% on the right; this grid setting applies to every
            // series.
            this.grid.x2 = "5%";
        }
    }
}
