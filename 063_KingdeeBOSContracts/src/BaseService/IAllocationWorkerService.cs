using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.BaseData;
using Kingdee.BOS.Core.RalraTor;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.BaseService
{
    /// <summary>
    /// Background-worker variant of allocation. Call CreateWorker first, then pass its worker id to
    /// the batch or rebuild calls. Poll with GetAllocationWorkerResult or GetWorkerResult using
    /// that same id to read the outcome.
    /// </summary>
    public interface IAllocationWorkerService
    {
        /// <summary>
        /// 创建worker共用
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        RalraTorCreateResult CreateWorker(Context ctx);

        /// <summary>
        /// 批量分配单据异步跑worker
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="workerId"></param>
        /// <param name="batchAllocationParameterInfo"></param>
        /// <returns></returns>
        AllocationResult BatchAllocateWorker(Context ctx, string workerId, BatchAllocationParameterInfo batchAllocationParameterInfo);

        /// <summary>
        /// 批量取消分配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="workerId"></param>
        /// <param name="batchAllocationParameterInfo"></param>
        /// <returns></returns>
        AllocationResult BatchCancelAllocateWorker(Context ctx, string workerId, BatchCancelAllocationParameterInfo batchAllocationParameterInfo);

        /// <summary>
        /// 异步重建已分配数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="workerId"></param>
        /// <param name="baseFromId"></param>
        /// <param name="verType"></param>
        /// <returns></returns>
        ResultInfo TranserToVer(Context ctx,string workerId,string baseFromId,int verType);

        /// <summary>
        /// 获取分批任务结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="workerId"></param>
        /// <returns></returns>
        AllocationWorkerResult GetAllocationWorkerResult(Context ctx ,string workerId);

        /// <summary>
        /// 获取任务结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="workerId"></param>
        /// <returns></returns>
        RalraTorResult GetWorkerResult(Context ctx, string workerId);
    }
}
