namespace IxbeNo.FIN.Core.CostConfig.CalServer
{
    /// <summary>
    /// 计算状态
    /// </summary>
    public enum CalServerStates
    {
        /// <summary>
        /// 初始化
        /// </summary>
        Initial,
        /// <summary>
        /// 正在计算
        /// </summary>
        Execute,
        /// <summary>
        /// 已取消
        /// </summary>
        Cancel,
        /// <summary>
        /// 错误
        /// </summary>
        Err,
        /// <summary>
        /// 已完成
        /// </summary>
        Complete
    }
}
