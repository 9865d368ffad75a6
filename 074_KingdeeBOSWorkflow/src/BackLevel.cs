namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 退回级别：退回信息"活动实例ID:级别"中的级别，及上一交互节点查找的结果
    /// </summary>
    public enum BackLevel
    {
        /// <summary>
        /// 已退回（不与任何活动Id(从1开始)重合）
        /// </summary>
        Backed = -1,
        /// <summary>
        /// 无（没有上一交互节点）
        /// </summary>
        None = 0
    }
}
