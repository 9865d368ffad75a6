/*
 * ECharts data that allows several x and y axes. The single axis objects are replaced with lists
 * that start empty.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel {
    /// <summary>
    /// 支持多xy轴的ECharts数据结构
    /// </summary>
    [Serializable]
    public class MulAxisEChartsData : BaseChartData<EChartsSeries, decimal> {

         /// <summary>
        /// ECharts-X轴
        /// </summary>
        public List<XAxis> xAxis {
            get;
            set;
        }

        /// <summary>
        /// ECharts-Y轴
        /// </summary>
        public List<YAxis> yAxis {
            get;
            set;
        }

        /// <summary>
        /// 多axis的echart数据结构
        /// </summary>
        public MulAxisEChartsData() {
            // Both lists start empty, so callers add each axis themselves.
            this.xAxis = new List<XAxis>();
            this.yAxis = new List<YAxis>();
        }
    }
}
