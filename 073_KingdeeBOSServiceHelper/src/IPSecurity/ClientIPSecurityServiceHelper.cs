/*
 * Two context-free calls to an IClientIPSecurityService obtained with string.Empty and closed in
 * finally. GetClientIPWhiteMatchRuleJson returns the service's string unchanged. InitIpMatchRules
 * returns nothing, so its whole effect lives in the service.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.IPSecurity;

namespace Kingdee.BOS.ServiceHelper.IPSecurity
{
	public class ClientIPSecurityServiceHelper
	{
		public static void InitIpMatchRules()
		{
			IClientIPSecurityService service = ServiceFactory.GetClientIPSecurityService(string.Empty);
			try
			{
				service.InitIpMatchRules();
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static string GetClientIPWhiteMatchRuleJson()
		{
			IClientIPSecurityService service = ServiceFactory.GetClientIPSecurityService(string.Empty);
			try
			{
				return service.GetClientIPWhiteMatchRuleJson();
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
	}
}
