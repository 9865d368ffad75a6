using System;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel {

    [Serializable]
    public class EChartsSeries:BaseChartSeries<decimal> {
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
        /// 所属y轴
        /// </summary>
        public String yAxisIndex;
        /// <summary>
        /// 所属堆叠
        /// </summary>
        public String stack = string.Empty;

        /// <summary>
        /// Each series starts as a bar. yAxisIndex selects which y axis it uses.
        /// </summary>
        public EChartsSeries() {
            this.type = "bar";
        }
    }
}
