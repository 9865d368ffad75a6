namespace Kingdee.BOS.Core.Warn.Cycle
{
    /// <summary>
    /// 提醒周期类型
    /// </summary>
    public enum WarnCycleType
    {
        /// <summary>
        /// 天
        /// </summary>
        WarnDayCycle = 0,
        /// <summary>
        /// 周
        /// </summary>
        WarnWeekCycle = 1,
        /// <summary>
        /// 月
        /// </summary>
        WarnMonthCycle = 2
    }
}
