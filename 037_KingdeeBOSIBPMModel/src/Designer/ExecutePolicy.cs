namespace Kingdee.BOS.IBPM.Model.Designer
{
    /// <summary>
    /// 执行策略
    /// </summary>
    public enum ExecutePolicy
    {
        /// <summary>
        /// 执行一次
        /// </summary>
        Once = 0,
        /// <summary>
        /// 轮询
        /// </summary>
        Polling = 1
    }
}
