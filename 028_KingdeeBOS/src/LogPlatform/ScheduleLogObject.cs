using System;

namespace Kingdee.BOS.LogPlatform
{
    /// <summary>
    /// 执行计划日志对象
    /// </summary>
    [Serializable]
    public class ScheduleLogObject
    {
        /// <summary>
        /// 日志类型
        /// </summary>
        public ScheduleLogType Type { get; set; }

        /// <summary>
        /// 执行计划任务的标识
        /// </summary>
        public string TaskId { get; set; }
    }
}
