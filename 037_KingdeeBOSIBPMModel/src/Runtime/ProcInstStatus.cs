namespace Kingdee.BOS.IBPM.Model.Runtime
{
    /// <summary>
    /// 流程状态
    /// </summary>
    public enum ProcInstStatus
    {
        /// <summary>
        /// 就绪状态
        /// </summary>
        Ready = 0,

        /// <summary>
        /// 完成状态
        /// </summary>
        Completed,

        /// <summary>
        /// 挂起状态
        /// </summary>
        Idled = 2,

        /// <summary>
        /// 失败状态
        /// </summary>
        Failed = 3,
        /// <summary>
        /// 流程终止状态
        /// </summary>
        Terminate = 4,
        /// <summary>
        /// 暂存状态
        /// </summary>
        Suspend = 5
    }
}
