/*
 * Serializable data models for line charts. The axis, title and grid presets in the constructor
 * are the same as for the bar chart model; only the series type differs, being "line".
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    [Serializable]
    public class PointLineChartData : BaseChartData<PointLineChartSeries, decimal>
    {
        public XAxis xAxis = new XAxis();

        public YAxis yAxis = new YAxis();

        public PointLineChartData()
        {
            title.textAlign = null;
            title.subtext = null;
            xAxis.type = "category";
            xAxis.boundaryGap = true;
            xAxis.axisTick.show = true;
            xAxis.axisTick.inside = true;
            xAxis.axisLine.lineStyle.color = "#cccccc";
            yAxis.type = "value";
            yAxis.boundaryGap = true;
            yAxis.axisLine.show = true;
            yAxis.axisLabel.textStyle.align = null;
            yAxis.splitLine.lineStyle.color = new List<string> { "#cccccc" };
            grid.x = "10%";
            grid.x2 = "5%";
        }
    }
    [Serializable]
    public class PointLineChartSeries : BaseChartSeries<decimal>
    {
        public PointLineChartSeries()
        {
            // The series type string is the only thing that sets this series apart from a bar
            // series built on the same base class.
            type = "line";
        }
    }
}
