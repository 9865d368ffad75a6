/*
 * Wraps IITManagerService for detection and repair work. It reads light-app detection results,
 * repairs system-level or host-level detection items either synchronously or as asynchronous
 * requests, and reads the outcome of an asynchronous repair. Each method gets a service from
 * ServiceFactory with the given context, forwards its arguments to the service method of the same
 * name, closes the service in finally even when the call throws, and returns the service's value.
 * The synchronous repairs return ResultInfo wrappers, while the asynchronous ones return a plain
 * int. GetAsyncRepairDetectionItemsResult takes an int and returns the same SystemRepairResult
 * type as the synchronous system repair.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
	public class ITManagerServiceHelper
	{
		/// <summary>
		/// isRefresh defaults to false and is forwarded as given.
		/// </summary>
		public static ResultInfo<ITLightAppDetectionResult> GetLightAppDetectionResult(Context mgCtx, bool isRefresh = false)
		{
			IITManagerService itmanagerService = ServiceFactory.GetService<IITManagerService>(mgCtx);
			ResultInfo<ITLightAppDetectionResult> lightAppDetectionResult;
			try
			{
				lightAppDetectionResult = itmanagerService.GetLightAppDetectionResult(mgCtx, isRefresh);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(itmanagerService);
			}
			return lightAppDetectionResult;
		}

		/// <summary>
		/// clientType has no default here, unlike AsyncRepairSystemDetectionItems, where it
		/// defaults to 1.
		/// </summary>
		public static ResultInfo<SystemRepairResult> RepairSystemDetectionItems(Context mgCtx, string[] itemCodes, int clientType)
		{
			IITManagerService itmanagerService = ServiceFactory.GetService<IITManagerService>(mgCtx);
			ResultInfo<SystemRepairResult> result;
			try
			{
				result = itmanagerService.RepairSystemDetectionItems(mgCtx, itemCodes, clientType);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(itmanagerService);
			}
			return result;
		}

		/// <summary>
		/// Repairs a single item code on a host; RepairHostDetectionItems below takes an array of
		/// codes and returns a list of ItemRepairResult.
		/// </summary>
		public static ResultInfo<ItemRepairResult> RepairHostDetectionItem(Context mgCtx, string hostId, string itemCode)
		{
			IITManagerService itmanagerService = ServiceFactory.GetService<IITManagerService>(mgCtx);
			ResultInfo<ItemRepairResult> result;
			try
			{
				result = itmanagerService.RepairHostDetectionItem(mgCtx, hostId, itemCode);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(itmanagerService);
			}
			return result;
		}

		public static ResultInfo<List<ItemRepairResult>> RepairHostDetectionItems(Context mgCtx, string hostId, string[] itemCodes)
		{
			IITManagerService itmanagerService = ServiceFactory.GetService<IITManagerService>(mgCtx);
			ResultInfo<List<ItemRepairResult>> result;
			try
			{
				result = itmanagerService.RepairHostDetectionItems(mgCtx, hostId, itemCodes);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(itmanagerService);
			}
			return result;
		}

		/// <summary>
		/// Returns the int from the service unchanged; nothing here inspects it.
		/// </summary>
		public static int AsyncRepairHostDetectionItems(Context mgCtx, string hostId, string[] itemCodes)
		{
			IITManagerService itmanagerService = ServiceFactory.GetService<IITManagerService>(mgCtx);
			int result;
			try
			{
				result = itmanagerService.AsyncRepairHostDetectionItems(mgCtx, hostId, itemCodes);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(itmanagerService);
			}
			return result;
		}

		public static int AsyncRepairSystemDetectionItems(Context mgCtx, string[] itemCodes, int clientType = 1)
		{
			IITManagerService itmanagerService = ServiceFactory.GetService<IITManagerService>(mgCtx);
			int result;
			try
			{
				result = itmanagerService.AsyncRepairSystemDetectionItems(mgCtx, itemCodes, clientType);
			}
			catch (Exception ex)
			{
				// The exception leaves the method only after the finally block below has closed
				// the service.
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(itmanagerService);
			}
			return result;
		}

		public static ResultInfo<SystemRepairResult> GetAsyncRepairDetectionItemsResult(Context mgCtx, int hanlder)
		{
			IITManagerService itmanagerService = ServiceFactory.GetService<IITManagerService>(mgCtx);
			ResultInfo<SystemRepairResult> asyncRepairDetectionItemsResult;
			try
			{
				asyncRepairDetectionItemsResult = itmanagerService.GetAsyncRepairDetectionItemsResult(mgCtx, hanlder);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(itmanagerService);
			}
			return asyncRepairDetectionItemsResult;
		}
	}
}
