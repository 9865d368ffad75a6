using Kingdee.BOS.Core.BaseData;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Contracts.BaseService
{
    /// <summary>
    /// Assigns master data to organisations and removes those assignments. The single-record calls
    /// return an OperationResult. The batch calls take their own parameter types and return an
    /// AllocationResult, so results from the two paths are not interchangeable.
    /// </summary>
    public interface IAllocationService
    {
        /// <summary>
        /// 分配一个组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="allocationParameterInfo"></param>
        /// <returns></returns>
        OperationResult Allocate(Context ctx, AllocationParameterInfo allocationParameterInfo);

        /// <summary>
        /// 取消分配组织信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cancelAllocationParameterInfo"></param>
        /// <returns></returns>
        OperationResult CancelAllocate(Context ctx, CancelAllocationParameterInfo cancelAllocationParameterInfo);

        /// <summary>
        /// 分配一个数组
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="batchAllocationParameterInfo"></param>
        /// <returns></returns>
        AllocationResult BatchAllocate(Context ctx, BatchAllocationParameterInfo batchAllocationParameterInfo);

        /// <summary>
        /// 取消分配数组
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="batchAllocationParameterInfo"></param>
        /// <returns></returns>
        AllocationResult BatchCancelAllocate(Context ctx, BatchCancelAllocationParameterInfo batchAllocationParameterInfo);
    }
}
