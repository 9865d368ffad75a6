namespace Kingdee.BOS.IBPM.Model.Runtime
{
    /// <summary>
    /// 服务实例状态
    /// </summary>
    public enum ServiceInstStatus
    {
        /// <summary>
        /// 就绪状态
        /// </summary>
        Ready = 0,

        /// <summary>
        /// 完成状态
        /// </summary>
        Completed = 1,

        /// <summary>
        /// 挂起状态
        /// </summary>
        Idled = 2,

        /// <summary>
        /// 失败状态
        /// </summary>
        Failure = 3
    }
}
