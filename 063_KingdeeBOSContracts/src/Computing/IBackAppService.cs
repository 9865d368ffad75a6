using System;
using System.ServiceModel;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.Computing
{
    /// <summary>
    /// 服务定义
    /// </summary>
    [ServiceContract]
    public interface IBackAppService
    {
        /// <summary>
        /// 提交计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="task"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void SubmitTask(Context ctx, ComputeTask task);

        /// <summary>
        /// 更新计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="task"></param>
        /// <param name="CompleteAfter"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateTask(Context ctx, ComputeTask task, bool CompleteAfter = false);

        /// <summary>
        /// 查询计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        [Obsolete("计算任务数据过大可能会导致序列化中断，可通过接口GetSimplifyTask(Context ctx, string taskId)获取计算任务的简化信息")]
        SimpleComputeTask GetTask(Context ctx, string taskId);

        /// <summary>
        /// 获取计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ComputeTask[] GetTaskWithResult(Context ctx, string[] taskId);

        /// <summary>
        /// 查询计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        [Obsolete("计算任务数据过大可能会导致序列化中断，可通过接口GetSimplifyTask(Context ctx, string taskId)获取计算任务的简化信息")]
        ComputeTask GetComputeTask(Context ctx, string taskId);

        /// <summary>
        /// 根据用户Id查询计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        [Obsolete("计算任务数据过大可能会导致序列化中断，可通过接口GetSimplifyTaskByUser(Context ctx, long userId)获取计算任务的简化信息")]
        SimpleComputeTask[] GetTaskByUser(Context ctx, long userId);

        /// <summary>
        /// 获取所有计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        [Obsolete("计算任务数据过大可能会导致序列化中断，可通过接口GetSimplifyTasks(Context ctx)获取计算任务的简化信息")]
        SimpleComputeTask[] GetTasks(Context ctx);

        /// <summary>
        /// 根据任务Id取消计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId">被取消的任务Id</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool CancelTask(Context ctx, string taskId);

        /// <summary>
        /// 根据任务Id查询计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        SimplifySimpleComputeTask GetSimplifyTask(Context ctx, string taskId);

        /// <summary>
        /// 根据用户Id查询计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        SimplifySimpleComputeTask[] GetSimplifyTaskByUser(Context ctx, long userId);

        /// <summary>
        /// 获取所有计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        SimplifySimpleComputeTask[] GetSimplifyTasks(Context ctx);
    }
}
