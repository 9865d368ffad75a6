/*
 * Boolean queries against IAllocationSettingService asking whether allocation, or versioned
 * allocation, is enabled, either overall or for one base-data form. Each query opens its own
 * service instance and closes it in finally. Repeated checks each reach the service again, because
 * no result is cached here.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BaseService;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.ServiceHelper.BaseService
{
	public  class AllocationSettingServiceHelper
	{
		public static bool IsEnabledVerAllocation(Context ctx)
		{
			IAllocationSettingService service = ServiceFactory.GetService<IAllocationSettingService>(ctx);
			bool result;
			try
			{
				result = service.IsEnabledVerAllocation(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// allocationVerType is an int passed straight through, and no range check happens here.
		/// </summary>
		public static bool IsEnabledAllocation(Context ctx, int allocationVerType)
		{
			IAllocationSettingService service = ServiceFactory.GetService<IAllocationSettingService>(ctx);
			bool result;
			try
			{
				result = service.IsEnabledAllocation(ctx, allocationVerType);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// Overload keyed by the form id string; the overload further down takes a BusinessInfo
		/// instead, so a caller already holding the form's metadata can pass that.
		/// </summary>
		public static bool BaseDataIsEnabledAllocation(Context ctx, string baseDataFormId, int allocationVerType)
		{
			IAllocationSettingService service = ServiceFactory.GetService<IAllocationSettingService>(ctx);
			bool result;
			try
			{
				result = service.BaseDataIsEnabledAllocation(ctx, baseDataFormId, allocationVerType);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static bool BaseDataIsEnabledVerAllocation(Context ctx, string baseDataFormId)
		{
			IAllocationSettingService service = ServiceFactory.GetService<IAllocationSettingService>(ctx);
			bool result;
			try
			{
				result = service.BaseDataIsEnabledVerAllocation(ctx, baseDataFormId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// Asks the same question as the string overload, with the form given as BusinessInfo.
		/// </summary>
		public static bool BaseDataIsEnabledAllocation(Context ctx, BusinessInfo baseDataBusinessInfo, int allocationVerType)
		{
			IAllocationSettingService service = ServiceFactory.GetService<IAllocationSettingService>(ctx);
			bool result;
			try
			{
				result = service.BaseDataIsEnabledAllocation(ctx, baseDataBusinessInfo, allocationVerType);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
	}
}
