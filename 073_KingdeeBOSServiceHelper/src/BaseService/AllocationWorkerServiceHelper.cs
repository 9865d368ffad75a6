/*
 * Drives allocation through a worker handle via IAllocationWorkerService. CreateWorker returns a
 * RalraTorCreateResult. The other methods take a workerId string to run batch allocation, batch
 * cancellation or version transfer under that worker, or to read its results back. The workerId is
 * the only thing linking these calls; the helper keeps no state and opens and closes a separate
 * service instance for each call.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BaseService;
using Kingdee.BOS.Core.BaseData;
using Kingdee.BOS.Core.RalraTor;

namespace Kingdee.BOS.ServiceHelper.BaseService
{
	public class AllocationWorkerServiceHelper
	{
		public static RalraTorCreateResult CreateWorker(Context ctx)
		{
			IAllocationWorkerService service = ServiceFactory.GetService<IAllocationWorkerService>(ctx);
			RalraTorCreateResult result;
			try
			{
				result = service.CreateWorker(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// There is no check here that workerId names a worker that was created.
		/// </summary>
		public static AllocationResult BatchAllocateWorker(Context ctx, string workerId, BatchAllocationParameterInfo batchAllocationParameterInfo)
		{
			IAllocationWorkerService service = ServiceFactory.GetService<IAllocationWorkerService>(ctx);
			AllocationResult result;
			try
			{
				result = service.BatchAllocateWorker(ctx, workerId, batchAllocationParameterInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static AllocationResult BatchCancelAllocateWorker(Context ctx, string workerId, BatchCancelAllocationParameterInfo batchAllocationParameterInfo)
		{
			IAllocationWorkerService service = ServiceFactory.GetService<IAllocationWorkerService>(ctx);
			AllocationResult result;
			try
			{
				result = service.BatchCancelAllocateWorker(ctx, workerId, batchAllocationParameterInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// Keeps the service's spelling TranserToVer and forwards workerId, baseFromId and verType
		/// unchanged.
		/// </summary>
		public static ResultInfo TranserToVer(Context ctx, string workerId, string baseFromId, int verType)
		{
			IAllocationWorkerService service = ServiceFactory.GetService<IAllocationWorkerService>(ctx);
			ResultInfo result;
			try
			{
				result = service.TranserToVer(ctx, workerId, baseFromId, verType);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// There are two readers of a worker's outcome: this one returns the
		/// AllocationWorkerResult, and the next returns a RalraTorResult. Either can be called
		/// repeatedly, and each call opens a new service instance.
		/// </summary>
		public static AllocationWorkerResult GetAllocationWorkerResult(Context ctx, string workerId)
		{
			IAllocationWorkerService service = ServiceFactory.GetService<IAllocationWorkerService>(ctx);
			AllocationWorkerResult result;
			try
			{
				result = service.GetAllocationWorkerResult(ctx, workerId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static RalraTorResult GetWorkerResult(Context ctx, string workerId)
		{
			IAllocationWorkerService service = ServiceFactory.GetService<IAllocationWorkerService>(ctx);
			RalraTorResult result;
			try
			{
				result = service.GetWorkerResult(ctx, workerId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
	}
}
