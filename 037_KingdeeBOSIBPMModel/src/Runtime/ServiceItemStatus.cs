namespace Kingdee.BOS.IBPM.Model.Runtime
{
    /// <summary>
    /// 服务项执行状态
    /// </summary>
    public enum ServiceItemStatus
    {
        /// <summary>
        /// 成功
        /// </summary>
        Completed = 0,
        /// <summary>
        /// 失败
        /// </summary>
        Failure = 1,
        /// <summary>
        /// 未执行
        /// </summary>
        UnExecuted = 2,
    }
}
