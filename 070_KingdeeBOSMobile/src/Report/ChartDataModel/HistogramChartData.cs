/*
 * Serializable data models for bar charts. HistogramChartData has one x axis and one y axis, and
 * its constructor presets a category x axis, a value y axis, light grey axis and split lines, and
 * percent grid margins. MulAxisHistogramChartData instead holds lists of axes that start empty for
 * the caller to fill. HistogramChartSeries sets its type to "bar".
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    [Serializable]
    public class HistogramChartData : BaseChartData<HistogramChartSeries, decimal>
    {
        public XAxis xAxis = new XAxis();

        public YAxis yAxis = new YAxis();

        public HistogramChartData()
        {
            // Nulling these title settings removes the values inherited from the base chart data
            // for this chart type.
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
            // Grid margins are percent strings, so they scale with the chart's width rather than
            // being fixed pixel sizes.
            grid.x = "10%";
            grid.x2 = "5%";
        }
    }
    [Serializable]
    public class MulAxisHistogramChartData : BaseChartData<HistogramChartSeries, decimal>
    {
        public List<XAxis> xAxis { get; set; }

        public List<YAxis> yAxis { get; set; }

        public MulAxisHistogramChartData()
        {
            xAxis = new List<XAxis>();
            yAxis = new List<YAxis>();
        }
    }
    [Serializable]
    public class HistogramChartSeries : BaseChartSeries<decimal>
    {
        public string barWidth;

        public string barMaxWidth;

        public string barMinHeight;

        public string stack = string.Empty;

        /// <summary>
        /// Kept as a string and starting at "0", so by default each series is tied to the first y
        /// axis in the axis list.
        /// </summary>
        public string yAxisIndex = "0";

        public HistogramChartSeries()
        {
            type = "bar";
        }
    }
}
