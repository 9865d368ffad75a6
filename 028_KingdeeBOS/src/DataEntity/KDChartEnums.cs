namespace Kingdee.BOS.DataEntity
{
    /// <summary>
    /// 图表形式
    /// </summary>
    public enum KDChartType
    {
        /// <summary>
        /// 柱形图
        /// </summary>
        Column = 0,

        /// <summary>
        /// 折线图
        /// </summary>
        Line = 1,

        /// <summary>
        /// 饼图
        /// </summary>
        Pie = 2,

        /// <summary>
        /// 条形图
        /// </summary>
        Bar = 3,

        /// <summary>
        /// 面积图
        /// </summary>
        Area = 4
    }

    /// <summary>
    /// 甘特图时间刻度（前台以整数传入）
    /// </summary>
    public enum KDScaleType
    {
        /// <summary>
        /// 天
        /// </summary>
        Days = 0,

        /// <summary>
        /// 周
        /// </summary>
        Weeks = 1,

        /// <summary>
        /// 月
        /// </summary>
        Months = 2,

        /// <summary>
        /// 按天分页
        /// </summary>
        EnumPageDay = 3,

        /// <summary>
        /// 按周分页
        /// </summary>
        EnumPageWeek = 4
    }

    /// <summary>
    /// 时间区域的划分单位
    /// </summary>
    public enum KDIntervalType
    {
        /// <summary>
        /// 天
        /// </summary>
        Day = 0,

        /// <summary>
        /// 周
        /// </summary>
        Week = 1,

        /// <summary>
        /// 月
        /// </summary>
        Month = 2
    }

    /// <summary>
    /// 时间区域的类别
    /// </summary>
    public enum KDWorkingType
    {
        /// <summary>
        /// 工作时间
        /// </summary>
        Working = 0,

        /// <summary>
        /// 非工作时间
        /// </summary>
        NonWorking = 1
    }
}
