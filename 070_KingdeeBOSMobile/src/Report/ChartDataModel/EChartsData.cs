/*
 * ECharts data for charts built from a form, SQL or API source. It holds one x axis and one y axis
 * with grey lines and 5% side margins. It records the chart type and source settings as ORM
 * properties, and Clone copies the whole object through ObjectUtils.CreateCopy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel {
    /// <summary>
    /// 图表的统计数据
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class EChartsData : BaseChartData<EChartsSeries, decimal>, ICloneable {

        /// <summary>
        /// ECharts-X轴
        /// </summary>
        public XAxis xAxis = new XAxis();

        /// <summary>
        /// ECharts-Y轴
        /// </summary>
        public YAxis yAxis = new YAxis();

        /// <summary>
        /// Only styling is set here. DefaultValue attributes don't assign values, so EChartsType
        /// and DataSourceType start at their enum zero values.
        /// </summary>
        public EChartsData() {
            this.xAxis.axisLine.lineStyle.color = "#cccccc";
            this.xAxis.axisLabel.textStyle.align = "center";
            this.yAxis.splitLine.lineStyle.color = new List<String>() { "#cccccc" };
            this.grid.x = "5%";
            this.grid.x2 = "5%";
            // Vertical grid margins are plain numbers in strings, while the side margins are
            // percentages.
            this.grid.y = "20";
            this.grid.y2 = "20";
        }

        /// <summary>
        /// 报表类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("BarChart")]
        public EChartsType EChartsType { get; set; }

        /// <summary>
        /// 数据来源类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("Form")]
        public DataSourceType DataSourceType { get; set; }

        /// <summary>
        /// PssFormListPlugIn中 nativeEasyReport 原生报表对象
        /// 办公系统中 createReportObject 工作流统计图对象
        /// </summary>
        [ComplexProperty]
        public TableEasyReportSettingInfo DataSourceObj { get; set; }

        /// <summary>
        /// SQL
        /// </summary>
        [ComplexProperty]
        public TableSQLDataSource DataSourceSql { get; set; }

        /// <summary>
        /// API
        /// </summary>
        [ComplexProperty]
        public TableApiDataSource DataSourceApi { get; set; }

        /// <summary>
        /// Returns a copy made by ObjectUtils.CreateCopy; callers must cast it back to EChartsData.
        /// </summary>
        public object Clone() {
            return ObjectUtils.CreateCopy(this);
        }
    }
}
