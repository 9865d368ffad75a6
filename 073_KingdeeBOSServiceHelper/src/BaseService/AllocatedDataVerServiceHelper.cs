/*
 * Thin wrappers over IAllocatedDataVerService, each working on one base-data form id. Each opens a
 * service instance, forwards ctx and the form id, and closes the instance in finally whether or
 * not the call throws. A caller can query IsEnabledVer and IsExistsTransferToVerTask before
 * TransferToVer, but nothing here enforces that order.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BaseService;
using Kingdee.BOS.Core.BaseData;

namespace Kingdee.BOS.ServiceHelper.BaseService
{
	public class AllocatedDataVerServiceHelper
	{
		public static bool IsEnabledVer(Context ctx, string strBaseDataFormId, int verType)
		{
			IAllocatedDataVerService service = ServiceFactory.GetService<IAllocatedDataVerService>(ctx);
			bool result;
			try
			{
				result = service.IsEnabledVer(ctx, strBaseDataFormId, verType);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// Returns the service's ResultInfo directly, with no check of its own, so the caller must
		/// inspect that object for the outcome.
		/// </summary>
		public static ResultInfo TransferToVer(Context ctx, string strBaseDataFormId, int verType)
		{
			IAllocatedDataVerService service = ServiceFactory.GetService<IAllocatedDataVerService>(ctx);
			ResultInfo result;
			try
			{
				result = service.TransferToVer(ctx, strBaseDataFormId, verType);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static bool IsExistsTransferToVerTask(Context ctx, string strBaseDataFormId)
		{
			IAllocatedDataVerService service = ServiceFactory.GetService<IAllocatedDataVerService>(ctx);
			bool result;
			try
			{
				result = service.IsExistsTransferToVerTask(ctx, strBaseDataFormId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static AllocatedDataTableInfo GetTableInfo(Context ctx, string strBaseDataFormId)
		{
			IAllocatedDataVerService service = ServiceFactory.GetService<IAllocatedDataVerService>(ctx);
			AllocatedDataTableInfo result;
			try
			{
				result = service.GetTableInfo(ctx, strBaseDataFormId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
	}
}
