using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Computing
{    
    /// <summary>
    /// ComputeService服务端接口。
    /// </summary>
    [ServiceContract]
    public interface IComputeService
    {
        /// <summary>
        /// 提交计算任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="task"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SubmitTask(Context ctx, ComputeTask task);


        /// <summary>
        /// 更新任务,只能更新部分任务属性，例如名称，描述，错误信息等(非基础资料的错误数据需要保存,这里不能正确更新错误数据)
        /// 直接更新后想提示用户，调用完成服务方法来设置状态和发消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="task"></param>
        /// <param name="CompleteAfter"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateTask(Context ctx, ComputeTask task, bool CompleteAfter = false);
        


        /// <summary>
        /// 获得计算任务信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        SimpleComputeTask GetTask(Context ctx, string taskId);
        
        /// <summary>
        /// 获得计算任务及计算结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>        
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ComputeTask[] GetTaskWithResult(Context ctx, string[] taskId);

        /// <summary>
        /// 获得计算任务及计算结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ComputeTask GetComputeTask(Context ctx, string taskId);


        /// <summary>
        /// 获得当前运行的用户任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        SimpleComputeTask[] GetTaskByUser(Context ctx, long userId);

        /// <summary>
        /// 获得当前运行的所有用户任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        SimpleComputeTask[] GetTasks(Context ctx);

        /// <summary>
        /// 取消任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId">计算任务ID</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool CancelTask(Context ctx, string taskId);
    }
}
