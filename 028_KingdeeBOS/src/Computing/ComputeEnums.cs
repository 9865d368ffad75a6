namespace Kingdee.BOS.Computing
{
    /// <summary>
    /// 计算任务状态
    /// </summary>
    public enum ComputeStatus
    {
        /// <summary>
        /// 等待执行
        /// </summary>
        Waiting = 0,

        /// <summary>
        /// 执行中
        /// </summary>
        Running = 1,

        /// <summary>
        /// 已完成
        /// </summary>
        Completed = 2,

        /// <summary>
        /// 已取消
        /// </summary>
        Cancelled = 3,

        /// <summary>
        /// 执行失败
        /// </summary>
        Failed = 4
    }

    /// <summary>
    /// 计算任务优先级，级别越高越先执行
    /// </summary>
    public enum ComputePriority
    {
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,

        /// <summary>
        /// 最低
        /// </summary>
        Lowest = Level1,

        /// <summary>
        /// 低于一般
        /// </summary>
        BelowNormal = Level2,

        /// <summary>
        /// 一般
        /// </summary>
        Normal = Level3,

        /// <summary>
        /// 高于一般
        /// </summary>
        AboveNormal = Level4,

        /// <summary>
        /// 最高
        /// </summary>
        Highest = Level5
    }
}
