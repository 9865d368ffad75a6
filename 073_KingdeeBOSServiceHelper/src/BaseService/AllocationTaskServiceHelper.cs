/*
 * Starts or runs sync and allocate operations on a set of base-data objects through
 * IAllocationTaskService. The StartAsyncTask methods and the Execute methods form two pairs that
 * take the same arguments: a BusinessInfo for the form and the DynamicObject rows to process. This
 * helper treats both pairs identically, and each method opens one service instance and closes it
 * in finally.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BaseService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.ServiceHelper.BaseService
{
	public  class AllocationTaskServiceHelper
	{
		public static ResultInfo StartAsyncTaskSyncOperaction(Context ctx, BusinessInfo baseBusinessInfo, DynamicObject[] dyObjs)
		{
			IAllocationTaskService service = ServiceFactory.GetService<IAllocationTaskService>(ctx);
			ResultInfo result;
			try
			{
				result = service.StartAsyncTaskSyncOperaction(ctx, baseBusinessInfo, dyObjs);
			}
			catch (Exception e)
			{
				// The catch rethrows, so any exception from the service still reaches the caller,
				// after the finally block below has closed the instance.
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static ResultInfo ExecuteSyncOperaction(Context ctx, BusinessInfo baseBusinessInfo, DynamicObject[] dyObjs)
		{
			IAllocationTaskService service = ServiceFactory.GetService<IAllocationTaskService>(ctx);
			ResultInfo result;
			try
			{
				result = service.ExecuteSyncOperaction(ctx, baseBusinessInfo, dyObjs);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static ResultInfo StartAsyncTaskAllocateOperaction(Context ctx, BusinessInfo baseBusinessInfo, DynamicObject[] dyObjs)
		{
			IAllocationTaskService service = ServiceFactory.GetService<IAllocationTaskService>(ctx);
			ResultInfo result;
			try
			{
				result = service.StartAsyncTaskAllocateOperaction(ctx, baseBusinessInfo, dyObjs);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// dyObjs is forwarded as given; any handling of an empty or null array is left to the
		/// service.
		/// </summary>
		public static ResultInfo ExecuteAllocateOperaction(Context ctx, BusinessInfo baseBusinessInfo, DynamicObject[] dyObjs)
		{
			IAllocationTaskService service = ServiceFactory.GetService<IAllocationTaskService>(ctx);
			ResultInfo result;
			try
			{
				result = service.ExecuteAllocateOperaction(ctx, baseBusinessInfo, dyObjs);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
	}
}
