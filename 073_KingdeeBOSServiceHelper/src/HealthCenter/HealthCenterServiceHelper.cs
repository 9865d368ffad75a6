/*
 * Wraps IHealthCenterService so that callers with a Context can run health-center commands, report
 * command results, fetch pending task commands, and read health, product and cloud-report data.
 * Every method follows one pattern. It gets a service instance from ServiceFactory for the
 * context, forwards its arguments to the service method of the same name, closes the instance in
 * finally, then returns what the service returned. No state is kept between calls, so each call
 * opens and closes its own instance.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
	public class HealthCenterServiceHelper
	{
		public static ResultInfo<string> ExcuteCommad(Context ctx, string command, Dictionary<string, string> paramters = null)
		{
			IHealthCenterService healthCenterService = ServiceFactory.GetService<IHealthCenterService>(ctx);
			ResultInfo<string> result;
			// The result variable is declared before the try so it can be returned after finally.
			// The catch always throws, so the return is reached only when the service call
			// succeeds.
			try
			{
				result = healthCenterService.ExcuteCommad(ctx, command, paramters);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs on success and on failure alike, so the service instance is closed even
				// when the call throws.
				ServiceFactory.CloseService(healthCenterService);
			}
			return result;
		}

		/// <summary>
		/// The result parameter has the same ResultInfo&lt;string&gt; type that ExcuteCommad
		/// returns, and it is forwarded together with taskId.
		/// </summary>
		public static ResultInfo SetExcuteCommadResult(Context ctx, string taskId, ResultInfo<string> result)
		{
			IHealthCenterService healthCenterService = ServiceFactory.GetService<IHealthCenterService>(ctx);
			ResultInfo result2;
			try
			{
				result2 = healthCenterService.SetExcuteCommadResult(ctx, taskId, result);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(healthCenterService);
			}
			return result2;
		}

		/// <summary>
		/// Only hostId reaches the service call; ctx is used just to obtain the service instance.
		/// </summary>
		public static ResultInfo<TaskCommandInfo> TryGetTaskCommandFormMC(Context ctx, string hostId)
		{
			IHealthCenterService healthCenterService = ServiceFactory.GetService<IHealthCenterService>(ctx);
			ResultInfo<TaskCommandInfo> result;
			try
			{
				result = healthCenterService.TryGetTaskCommandFormMC(hostId);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(healthCenterService);
			}
			return result;
		}

		public static ResultInfo<JSONArray> GetHealthCenterDatas(Context mgCtx, string hostid, string hostType, string dataType, Dictionary<string, string> parameters = null)
		{
			IHealthCenterService healthCenterService = ServiceFactory.GetService<IHealthCenterService>(mgCtx);
			ResultInfo<JSONArray> healthCenterDatas;
			try
			{
				healthCenterDatas = healthCenterService.GetHealthCenterDatas(mgCtx, hostid, hostType, dataType, parameters);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(healthCenterService);
			}
			return healthCenterDatas;
		}

		public static ResultInfo<JSONObject> GetProductInfos(Context mgCtx)
		{
			IHealthCenterService healthCenterService = ServiceFactory.GetService<IHealthCenterService>(mgCtx);
			ResultInfo<JSONObject> productInfos;
			try
			{
				productInfos = healthCenterService.GetProductInfos(mgCtx);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(healthCenterService);
			}
			return productInfos;
		}

		/// <summary>
		/// Callers that omit isOnline pass true to the service.
		/// </summary>
		public static ResultInfo<JSONObject> GetCloudReportData(Context mgCtx, bool isOnline = true)
		{
			IHealthCenterService healthCenterService = ServiceFactory.GetService<IHealthCenterService>(mgCtx);
			ResultInfo<JSONObject> cloudReportData;
			try
			{
				cloudReportData = healthCenterService.GetCloudReportData(mgCtx, isOnline);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(healthCenterService);
			}
			return cloudReportData;
		}
	}
}
