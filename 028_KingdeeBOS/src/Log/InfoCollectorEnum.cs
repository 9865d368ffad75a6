namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 信息收集器类别（与InfoCollectorKeyConst中的键一一对应）
    /// </summary>
    public enum InfoCollectorEnum
    {
        /// <summary>
        /// 基础资料信息
        /// </summary>
        BaseDataInfo = 0,

        /// <summary>
        /// 开发平台行为
        /// </summary>
        IDEBehavior = 1,

        /// <summary>
        /// 许可信息
        /// </summary>
        LicInfo = 2,

        /// <summary>
        /// 耗时
        /// </summary>
        TimeCost = 3
    }
}
