/*
 * Declares a service contract for the sync and allocate operations on base-data records. Each
 * operation can either start an asynchronous task or run directly. Every method takes the context,
 * the form's BusinessInfo metadata and the records as a DynamicObject array, and returns a
 * ResultInfo.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.BaseService
{
    /// <summary>
    /// Exposed as a WCF contract, and each operation declares ServiceFault as its fault contract.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IAllocationTaskService
    {
        /// <summary>
        /// Starts the sync operation as an asynchronous task; ExecuteSyncOperaction below takes the
        /// same arguments.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo StartAsyncTaskSyncOperaction(Context ctx, BusinessInfo baseBusinessInfo, DynamicObject[] dyObjs);

        /// <summary>
        /// Runs the sync operation directly instead of through a task.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo ExecuteSyncOperaction(Context ctx, BusinessInfo baseBusinessInfo, DynamicObject[] dyObjs);

        /// <summary>
        /// 异步分配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseBusinessInfo"></param>
        /// <param name="dyObjs"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo StartAsyncTaskAllocateOperaction(Context ctx, BusinessInfo baseBusinessInfo, DynamicObject[] dyObjs);

        /// <summary>
        /// Runs the allocate operation directly; the asynchronous variant is above.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo ExecuteAllocateOperaction(Context ctx, BusinessInfo baseBusinessInfo, DynamicObject[] dyObjs);
    }
}
