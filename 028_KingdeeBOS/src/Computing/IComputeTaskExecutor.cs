namespace Kingdee.BOS.Computing
{
    /// <summary>
    /// 计算任务的执行者（由任务的ExecutorType指定，计算服务创建后调用）
    /// </summary>
    public interface IComputeTaskExecutor
    {
        /// <summary>
        /// 执行任务；通过ctx报告进度、写日志和响应取消
        /// </summary>
        void Execute(ComputeContext ctx);
    }
}
