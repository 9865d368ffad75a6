namespace Kingdee.BOS.Core.Warn.Enums
{
    /// <summary>
    /// 预警枚举
    /// </summary>
    public class WarnEnums
    {
        /// <summary>
        /// 预警执行状态
        /// </summary>
        public enum ExecuteStatus
        {
            Success = 0,
            Failure = 1
        }

        /// <summary>
        /// 预警执行方式: by hand, or by the schedule.
        /// </summary>
        public enum ExecuteType
        {
            Manual = 0,
            ScheduleRun = 1
        }

        /// <summary>
        /// 预警消息发送方式
        /// </summary>
        public enum SendModes
        {
            None = 0
        }

        /// <summary>
        /// 预警级别
        /// </summary>
        public enum WarnLevel
        {
            Normal = 0
        }
    }
}
