using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.TaskWorker.Aysnc;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.TaskWorker
{
    /// <summary> 异步任务服务契约 </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IAsyncTaskWorkerService
    {
        /// <summary> 启动一个异步任务 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskStartInfo">任务启动信息</param>
        /// <returns>任务标识ID</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> StartTask(Context ctx, AsyncTaskStartInfo taskStartInfo);

        /// <summary> 根据任务标识获取任务结果 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskId">异步任务ID</param>
        /// <returns>异步任务信息</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<AsyncTaskInfo> GetTaskResult(Context ctx, string taskId);
    }
}
