/*
 * Holds the input to ChartTool.GeneratePointLineFile: chart settings, series definitions and point
 * rows keyed by field name.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.Chart
{
    public class PointLineSeries 
    {
        /// <summary>
        /// Used both as the series field name in the JSON and as the key read from each point
        /// dictionary.
        /// </summary>
        public string Filed { get; set; }

        public string Name { get; set; }

        public string Color { get; set; }
    }

    public class PointLineDescription
    {
        public PointLineDescription()
        {
            // Both lists start empty, so callers can add items at once without null checks.
            this.Series = new List<PointLineSeries>();
            this.Points = new List<Dictionary<string, object>>();
        }

        public string Title { get; set; }

        public string CategoryAxis { get; set; }

        public List<PointLineSeries> Series { get; set; }

        public List<Dictionary<string, object>> Points { get; set; }
    }
}
