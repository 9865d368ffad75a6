/*
 * Static helpers that wrap calls to an account service and a management-center proxy. Each
 * DataTable method gets an IAcctService for the given server URL from ServiceFactory, forwards the
 * call with its arguments unchanged, rethrows any exception and closes the service in a finally
 * block. GetCurrentTenantId resolves a tenant from the host of the current web request. The two
 * LoginResult builders need no service at all.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.MC.ServiceFacade.PelvaRa;
using Kingdee.BOS.Performance.Common;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using System;
using System.Data;
using System.Web;
namespace Kingdee.BOS.ServiceHelper
{
	public class AcctServiceHelper
	{
		public static DataTable GetOrgList(Context ctx, string ServerUrl)
		{
			IAcctService acctServices = ServiceFactory.GetAcctServices(ServerUrl);
			DataTable orgList;
			try
			{
				orgList = acctServices.GetOrgList(ctx);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// This runs after the table has been assigned but before it is returned, so
				// callers get a result from a service that is already closed.
				ServiceFactory.CloseService(acctServices);
			}
			return orgList;
		}
		public static string GetCurrentTenantId()
		{
			// With no current HTTP context, such as a call off a request thread, the host stays
			// empty and the lookup below is made with that empty host.
			string host = "";
			if (HttpContext.Current != null)
			{
				host = HttpContext.Current.Request.Url.Host;
			}
			ManagementCenterServiceProxy proxy = new ManagementCenterServiceProxy();
			// The proxy is created per call and pointed at the configured management site before
			// the lookup.
			proxy.HostURL = KDConfiguration.Current.ManagementSiteUrl;
			return proxy.GetTenantIdByHost(host);
		}
		/// <summary>
		/// Both login-failure builders set EnabledDataCenterNotExists and differ only in their
		/// localized message and resource key.
		/// </summary>
		public static LoginResult NotExistsEnabledDataCenter()
		{
			return new LoginResult
			{
				LoginResultType = LoginResultType.EnabledDataCenterNotExists,
				Message = ResManager.LoadKDString("未启用客户订货平台，请联系管理员。", "002099030023060", SubSystemType.BOS, new object[0])
			};
		}
		public static LoginResult NotExistsSRMEnabledDataCenter()
		{
			return new LoginResult
			{
				LoginResultType = LoginResultType.EnabledDataCenterNotExists,
				Message = ResManager.LoadKDString("未启用供应商协同平台，请联系管理员。", "002037000003753", SubSystemType.BOS, new object[0])
			};
		}
		/// <summary>
		/// The connection string, company number and password are passed through untouched.
		/// </summary>
		public static DataTable GetCompanyAcctList(PerformanceContext ctx, string ServerUrl, string sConnStr, string sCompanyNum, string sPassWord)
		{
			IAcctService acctServices = ServiceFactory.GetAcctServices(ServerUrl);
			DataTable companyAcctList;
			try
			{
				companyAcctList = acctServices.GetCompanyAcctList(ctx, sConnStr, sCompanyNum, sPassWord);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(acctServices);
			}
			return companyAcctList;
		}
		public static DataTable GetCompanyList(PerformanceContext ctx, string ServerUrl, string sConnStr)
		{
			IAcctService acctServices = ServiceFactory.GetAcctServices(ServerUrl);
			DataTable companyList;
			try
			{
				companyList = acctServices.GetCompanyList(ctx, sConnStr);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(acctServices);
			}
			return companyList;
		}
	}
}
