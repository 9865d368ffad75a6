namespace Kingdee.BOS.LogPlatform
{
    /// <summary>
    /// 运行结果标记
    /// </summary>
    public enum RunResult
    {
        /// <summary>
        /// 定时任务执行成功
        /// </summary>
        Success,

        /// <summary>
        /// 定时任务执行失败
        /// </summary>
        Failed
    }
}
