using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.TaskWorker.Aysnc
{
    /// <summary>
    /// 异步任务进程接口
    /// </summary>
    public interface IAyncTaskWorker
    {
        /// <summary>
        /// 执行任务
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="strgArg">输入参数</param>
        /// <returns></returns>
        ResultInfo Run(Context ctx, string strgArg);
    }
}
