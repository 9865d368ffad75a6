/*
 * Entry points for allocating base data and undoing it through IAllocationService. Single calls
 * return an IOperationResult and batch calls return an AllocationResult. Each method gets a fresh
 * service instance from ServiceFactory, forwards its parameter object, and closes the instance in
 * finally before returning.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BaseService;
using Kingdee.BOS.Core.BaseData;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.ServiceHelper.BaseService
{
	public class AllocationServiceHelper
	{
		public static IOperationResult Allocate(Context ctx, AllocationParameterInfo allocationParameterInfo)
		{
			IAllocationService service = ServiceFactory.GetService<IAllocationService>(ctx);
			IOperationResult result;
			try
			{
				result = service.Allocate(ctx, allocationParameterInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static IOperationResult CancelAllocate(Context ctx, CancelAllocationParameterInfo cancelAllocationParameterInfo)
		{
			IAllocationService service = ServiceFactory.GetService<IAllocationService>(ctx);
			IOperationResult result;
			try
			{
				result = service.CancelAllocate(ctx, cancelAllocationParameterInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// The batch variants pass one parameter object holding the whole set and make a single
		/// service call, rather than looping over single allocations here.
		/// </summary>
		public static AllocationResult BatchAllocate(Context ctx, BatchAllocationParameterInfo batchAllocationParameterInfo)
		{
			IAllocationService service = ServiceFactory.GetService<IAllocationService>(ctx);
			AllocationResult result;
			try
			{
				result = service.BatchAllocate(ctx, batchAllocationParameterInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// The parameter is named batchAllocationParameterInfo, but its type is the cancel variant;
		/// it is forwarded as is.
		/// </summary>
		public static AllocationResult BatchCancelAllocate(Context ctx, BatchCancelAllocationParameterInfo batchAllocationParameterInfo)
		{
			IAllocationService service = ServiceFactory.GetService<IAllocationService>(ctx);
			AllocationResult result;
			try
			{
				result = service.BatchCancelAllocate(ctx, batchAllocationParameterInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
	}
}
