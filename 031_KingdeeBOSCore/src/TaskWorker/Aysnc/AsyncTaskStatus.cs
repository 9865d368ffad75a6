namespace Kingdee.BOS.Core.TaskWorker.Aysnc
{
    /// <summary>
    /// 异步队列任务状态
    /// </summary>
    public enum AsyncTaskStatus
    {
        /// <summary>
        /// 等待执行
        /// </summary>
        Ready,
        /// <summary>
        /// 运行中
        /// </summary>
        Running,
        /// <summary>
        /// 执行完毕
        /// </summary>
        Finished,
        /// <summary>
        /// 执行错误
        /// </summary>
        Errored
    }
}
