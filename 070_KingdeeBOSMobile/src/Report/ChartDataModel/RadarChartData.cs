/*
 * Serializable data models for radar charts. RadarChartData drops the grid and holds a list of
 * polar items. Each polar item is a polygon with five split levels, a list of indicators and its
 * own axis and area styles. Indicators default to a range of 0 to 100, and each series item pairs
 * a name with a list of decimal values.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    [Serializable]
    public class RadarChartData : BaseChartData<RadarChartSeries, RadarChartSeriesItem>
    {
        /// <summary>
        /// Starts empty; the caller adds a polar item and fills its indicators before the chart is
        /// used.
        /// </summary>
        public List<PolarItem> polar = new List<PolarItem>();

        public RadarChartData()
        {
            grid = null;
        }
    }
    [Serializable]
    public class RadarChartSeries : BaseChartSeries<RadarChartSeriesItem>
    {
        public RadarChartSeries()
        {
            type = "radar";
        }
    }
    [Serializable]
    public class PolarItem
    {
        public string radius = "75%";

        public string[] center = new string[] { "50%", "50%" };

        public int splitNumber = 5;

        public string type = "polygon";

        public List<IndicatorItem> indicator = new List<IndicatorItem>();
        public AxisLine axisLine = new AxisLine();

        public AxisLabel axisLabel = new AxisLabel();
        public SplitLine splitLine = new SplitLine();
        public SplitArea splitArea = new SplitArea(true);
        
        /// <summary>
        /// Inside PolarItem the name AxisLabel resolves to this nested class, so the axisLabel
        /// field carries only show, which defaults to false and hides the labels.
        /// </summary>
        public class AxisLabel
        {
            public bool show;
        }
    }
    public class IndicatorItem
    {
        public string text = string.Empty;
        public decimal min;
        /// <summary>
        /// Each indicator defaults to the range 0 to 100, because min is left at decimal zero and
        /// max is set here.
        /// </summary>
        public decimal max = new decimal(100);
    }
    public class RadarChartSeriesItem
    {
        public string name = string.Empty;
        public List<decimal> value = new List<decimal>();
    }
}
