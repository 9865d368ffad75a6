/*
 * Forwards application-initialization requests to a service from ServiceFactory. Each method gets
 * a new service instance, makes exactly one call, rethrows any exception and closes the service in
 * finally. The methods differ only in which of request URL and database id they pass.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.ApplicationInitialization;
using System;
namespace Kingdee.BOS.ServiceHelper.ApplicationInitialization
{
	public class ApplicationInitializationServiceHelper
	{
		public static void Initialize(string requestUrl)
		{
			IApplicationInitializationService applicationInitializationService = ServiceFactory.GetApplicationInitializationService();
			try
			{
				applicationInitializationService.Initialize(requestUrl);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(applicationInitializationService);
			}
		}
		/// <summary>
		/// Same flow as the URL-only overload, with the database id passed ahead of the request
		/// URL.
		/// </summary>
		public static void Initialize(string dbId, string requestUrl)
		{
			IApplicationInitializationService applicationInitializationService = ServiceFactory.GetApplicationInitializationService();
			try
			{
				applicationInitializationService.Initialize(dbId, requestUrl);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(applicationInitializationService);
			}
		}
		/// <summary>
		/// Takes only the database id; no request URL reaches the HTML5 main console
		/// initialization.
		/// </summary>
		public static void InitializeHtml5MainConsole(string dbId)
		{
			IApplicationInitializationService applicationInitializationService = ServiceFactory.GetApplicationInitializationService();
			try
			{
				applicationInitializationService.InitializeHtml5MainConsole(dbId);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(applicationInitializationService);
			}
		}
	}
}
