/*
 * Wraps ISysMonthReportService to check online report subscription and to obtain or adjust the
 * URLs used for viewing and subscribing to online reports. Each method gets a service from
 * ServiceFactory with the context, forwards to the same-named service method, closes the service
 * in finally, and returns the result. Exceptions reach the caller after the close.
 */
using System;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.HealthCenter;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
	public class SysMonthReportServiceHelper
	{
		public static bool IsOnlineSubscribed(Context ctx)
		{
			ISysMonthReportService sysMonthReportService = ServiceFactory.GetService<ISysMonthReportService>(ctx);
			bool result;
			try
			{
				result = sysMonthReportService.IsOnlineSubscribed(ctx);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(sysMonthReportService);
			}
			return result;
		}

		/// <summary>
		/// Passes ctx and url to the service and returns the string it produces, leaving the
		/// caller's url as it was.
		/// </summary>
		public static string OnlineReportViewUrlSign(Context ctx, string url)
		{
			ISysMonthReportService sysMonthReportService = ServiceFactory.GetService<ISysMonthReportService>(ctx);
			string url2;
			try
			{
				url2 = sysMonthReportService.OnlineReportViewUrlSign(ctx, url);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(sysMonthReportService);
			}
			return url2;
		}

		/// <summary>
		/// Like OnlineReportViewUrlSign, this returns a new string from the service rather than
		/// changing url.
		/// </summary>
		public static string ReportSubscribeUrlAddParameters(Context ctx, string url)
		{
			ISysMonthReportService sysMonthReportService = ServiceFactory.GetService<ISysMonthReportService>(ctx);
			string text;
			try
			{
				text = sysMonthReportService.ReportSubscribeUrlAddParameters(ctx, url);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(sysMonthReportService);
			}
			return text;
		}

		public static string GetOnlineReportUrl(Context ctx)
		{
			ISysMonthReportService sysMonthReportService = ServiceFactory.GetService<ISysMonthReportService>(ctx);
			string onlineReportUrl;
			try
			{
				onlineReportUrl = sysMonthReportService.GetOnlineReportUrl(ctx);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(sysMonthReportService);
			}
			return onlineReportUrl;
		}

		public static string GetOnlineSubscribeUrl(Context ctx)
		{
			ISysMonthReportService sysMonthReportService = ServiceFactory.GetService<ISysMonthReportService>(ctx);
			string onlineSubscribeUrl;
			try
			{
				// Unlike the other methods, this service call receives no context; ctx only
				// selects the service instance.
				onlineSubscribeUrl = sysMonthReportService.GetOnlineSubscribeUrl();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ServiceFactory.CloseService(sysMonthReportService);
			}
			return onlineSubscribeUrl;
		}
	}
}
