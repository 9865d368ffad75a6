/*
 * Serializable data models for pie charts, with one item type per slice holding a name and a
 * decimal value. The constructors drop the grid, set the series type to "pie", size the pie to 70%
 * radius centred at 50%/50%, and turn slice labels on.
 */
using System;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    [Serializable]
    public class PieChartData : BaseChartData<PieChartSeries, PieChartSeriesItem>
    {
        public PieChartData()
            : base()
        {
            // Setting grid to null removes the grid that the base class provides, since the pie
            // layout uses radius and center on the series instead.
            grid = null;
        }
    }
    [Serializable]
    public class PieChartSeries : BaseChartSeries<PieChartSeriesItem>
    {
        /// <summary>
        /// With an inner radius of "0%" the pie is drawn solid rather than as a ring.
        /// </summary>
        public string[] radius = new string[] { "0%", "70%" };

        public string[] center = new string[] { "50%", "50%" };

        public PieChartSeries()
        {
            itemStyle.normal.label.formatter = "{d}%";
            itemStyle.normal.label.show = true;
            itemStyle.normal.label.textStyle.color = "";
            itemStyle.normal.label.textStyle.align = "";
            type = "pie";
        }
    }
    [Serializable]
    public class PieChartSeriesItem
    {
        public string name = string.Empty;
        public decimal value;
    }
}
