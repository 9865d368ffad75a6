namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    /// <summary>
    /// 统计类型枚举
    /// </summary>
    public enum StatisticType
    {
        /// <summary>
        /// 不指定
        /// </summary>
        [System.ComponentModel.Description("无")]
        No = 0,

        /// <summary>
        /// 计数
        /// </summary>
        [System.ComponentModel.Description("计数")]
        Count =1,

        /// <summary>
        /// 求和
        /// </summary>
        [System.ComponentModel.Description("求和")]
        Sum,

        /// <summary>
        /// 最大值
        /// </summary>
        [System.ComponentModel.Description("最大值")]
        Max,

        /// <summary>
        /// 最小值
        /// </summary>
        [System.ComponentModel.Description("最小值")]
        Min,

        /// <summary>
        /// 平均值
        /// </summary>
        [System.ComponentModel.Description("平均值")]
        Average,
    }
}
