/*
 * Forwards allocation-log writes to IAllocateLogService, opening one service instance per call and
 * closing it in finally even when the call throws. Adding a main log returns an AllocationLogInfo,
 * an update returns a ResultInfo, and detail rows are attached through a log id.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BaseService;
using Kingdee.BOS.Core.BaseData;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.BaseService
{
	 public  class AllocateLogServiceHelper
	{
		public static AllocationLogInfo AddMainAllocationLogInfo(Context ctx, AllocationLogInfo allocationLogInfo)
		{
			IAllocateLogService service = ServiceFactory.GetService<IAllocateLogService>(ctx);
			AllocationLogInfo result;
			try
			{
				result = service.AddMainAllocationLogInfo(ctx, allocationLogInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static ResultInfo UpdateAllocationLogInfo(Context ctx, AllocationLogInfo allocationLogInfo)
		{
			IAllocateLogService service = ServiceFactory.GetService<IAllocateLogService>(ctx);
			ResultInfo result;
			try
			{
				result = service.UpdateAllocationLogInfo(ctx, allocationLogInfo);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// allocationLogId ties the detail rows to a main log record; the list named detials is
		/// handed over unchanged.
		/// </summary>
		public static ResultInfo AddAllocationLogDetialsInfos(Context ctx, long allocationLogId, List<AllocationLogDetialInfo> detials)
		{
			IAllocateLogService service = ServiceFactory.GetService<IAllocateLogService>(ctx);
			ResultInfo result;
			try
			{
				result = service.AddAllocationLogDetialsInfos(ctx, allocationLogId, detials);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
	}
}
