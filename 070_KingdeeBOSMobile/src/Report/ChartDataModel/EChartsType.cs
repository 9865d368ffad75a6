namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    /// <summary>
    /// 统计图表类型
    /// </summary>
    public enum EChartsType
    {
        /// <summary>
        /// 条状图
        /// </summary>
        [System.ComponentModel.Description("条形图")]
        BarChart,

        /// <summary>
        /// 柱状图
        /// </summary>
        [System.ComponentModel.Description("柱状图")]
        HistogramChart,
        /// <summary>
        /// 点线图
        /// </summary>
        [System.ComponentModel.Description("点线图")]
        PointLineChart,
        /// <summary>
        /// 饼图
        /// </summary>
        [System.ComponentModel.Description("饼图")]
        PieChart,
        /// <summary>
        /// 雷达图
        /// </summary>
        [System.ComponentModel.Description("雷达图")]
        RadarChart,
    }
}
