namespace Kingdee.BOS.Core.RealTimeWarn
{
    /// <summary>
    /// 规则执行状态
    /// </summary>
    public enum RuleExecuteStatus
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,

        /// <summary>
        /// 失败
        /// </summary>
        Fail = 1,

        /// <summary>
        /// 不满足条件
        /// </summary>
        UnSatisfyCondition = 2,

        /// <summary>
        /// 未触发
        /// </summary>
        UnTrigger = 3,

        /// <summary>
        /// 空规则
        /// </summary>
        EmptyRule = 4,

        /// <summary>
        /// 按规则忽略
        /// </summary>
        IgnoreByRule = 5,

        /// <summary>
        /// 不满足发送条件且未触发操作规则
        /// </summary>
        DoNotMeetSendConditionAndUnTriggerOperationRule = 6,

        /// <summary>
        /// 警告
        /// </summary>
        Warning = 7
    }

    /// <summary>
    /// 预警级别
    /// </summary>
    public enum WarnLevel
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 一般
        /// </summary>
        Normal = 1,

        /// <summary>
        /// 警告
        /// </summary>
        Waring = 2,

        /// <summary>
        /// 严重
        /// </summary>
        Critical = 3
    }

    /// <summary>
    /// 预警操作事件
    /// </summary>
    public enum WarnOperationEvent
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 操作前
        /// </summary>
        Before = 1,

        /// <summary>
        /// 操作后
        /// </summary>
        After = 2
    }
}
