namespace Kingdee.BOS.LogPlatform
{
    /// <summary>
    /// 定时任务日志标记
    /// </summary>
    public enum ScheduleLogType
    {
        /// <summary>
        /// 调度日志
        /// </summary>
        Monitor,

        /// <summary>
        /// 业务日志
        /// </summary>
        Business,

        /// <summary>
        /// 调试日志
        /// </summary>
        Debug,

        /// <summary>
        /// 错误日志
        /// </summary>
        Error,

        /// <summary>
        /// 进度日志
        /// </summary>
        Progress
    }
}
