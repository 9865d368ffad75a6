namespace Kingdee.BOS.IBPM.Model.Designer
{
    /// <summary>
    /// 错误策略
    /// </summary>
    public enum ErrorPolicy
    {
        /// <summary>
        /// 忽略 
        /// </summary>
        Ignore = 0,
        /// <summary>
        /// 挂起
        /// </summary>
        Suspend = 1,
        /// <summary>
        /// 尝试后忽略
        /// </summary>
        TryAndIgnore = 2,
        /// <summary>
        /// 尝试后挂起
        /// </summary>
        TryAndSuspend = 3
    }
}
