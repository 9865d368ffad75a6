namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 准入清理状态
    /// </summary>
    public enum ClearStatus
    {
        /// <summary>
        /// 准备中
        /// </summary>
        Ready = 0,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 执行中
        /// </summary>
        Runing = 2,

        /// <summary>
        /// 取消中
        /// </summary>
        Canceling = 3,

        /// <summary>
        /// 取消
        /// </summary>
        Cancel = 4,

        /// <summary>
        /// 错误
        /// </summary>
        Error = 5,

        /// <summary>
        /// 部分成功
        /// </summary>
        PartError = 6
    }
}
