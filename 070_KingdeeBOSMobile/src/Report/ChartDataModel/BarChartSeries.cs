/*
 * ECharts series for bar charts. It carries bar width and height limits and a stack name, and its
 * type is fixed to "bar" at construction.
 */
using System;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel {
    [Serializable]
    public class BarChartSeries : BaseChartSeries<decimal> {

        /// <summary>
        /// 柱条宽度
        /// </summary>
        public String barWidth;

        /// <summary>
        /// 柱条最大宽度
        /// </summary>
        public String barMaxWidth;
                                                                                                                             
        /// <summary>
        /// 柱条最小高度
        /// </summary>
        public String barMinHeight;

        /// <summary>
        /// 所属堆叠
        /// </summary>
        public String stack = String.Empty;

        public BarChartSeries() {
            // Sets the ECharts series type, which the client uses to draw this series as bars.
            this.type = "bar";
        }
    }
}
