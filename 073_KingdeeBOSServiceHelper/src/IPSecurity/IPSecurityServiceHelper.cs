/*
 * Forwards IP-security operations to IIPSecurityService and closes each instance in finally. Two
 * lookup styles are mixed. Methods given a Context resolve the service through GetService with
 * that context. StartIPSecurityAuthentication, IsAuthed and StartIPSettingMenun use
 * GetIPSecurityService with string.Empty, even though StartIPSettingMenun receives a context. The
 * methods cover turning whitelist checking on or off, reading and replacing runtime match rules,
 * checking for duplicate entries and testing whether an address is authorized.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.IPSecurity;
using Kingdee.BOS.Core.IPSecurity.Rule;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.IPSecurity
{
	public class IPSecurityServiceHelper
	{
		public static void StartIPSecurityAuthentication()
		{
			IIPSecurityService service = ServiceFactory.GetIPSecurityService(string.Empty);
			try
			{
				service.StartIPSecurityAuthentication();
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static List<IIPMatchRule> GetIP4AddressWhiteMatchRule(Kingdee.BOS.Context ctx)
		{
			// The list element type is the same IIPMatchRule that SetRuntimeIPMatchRules accepts,
			// so rules read here can be passed straight back there.
			IIPSecurityService service = ServiceFactory.GetService<IIPSecurityService>(ctx);
			try
			{
				return service.GetIP4AddressWhiteMatchRule(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static Kingdee.BOS.BusinessEntity.ResultInfo IsRepeated(Kingdee.BOS.Context ctx, string strIPAddress, string id, string strAddressType)
		{
			IIPSecurityService service = ServiceFactory.GetService<IIPSecurityService>(ctx);
			try
			{
				// The address, id and address type strings are forwarded as given, and the
				// returned ResultInfo carries the service's verdict.
				return service.IsRepeated(ctx, strIPAddress, id, strAddressType);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>白名单IP安全管控启用</summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		public static bool IsEnabledWhiteIPSecurity(Kingdee.BOS.Context ctx)
		{
			// This returns only the enabled flag. Changing it goes through
			// SetEnabledStatusWhiteIPSecurity.
			IIPSecurityService service = ServiceFactory.GetService<IIPSecurityService>(ctx);
			try
			{
				return service.IsEnabledWhiteIPSecurity(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>设置IP模式启用状态</summary>
		/// <param name="ctx"></param>
		/// <param name="isEnabled">是否开启白名单IP</param>
		public static void SetEnabledStatusWhiteIPSecurity(Kingdee.BOS.Context ctx, bool isEnabled)
		{
			IIPSecurityService service = ServiceFactory.GetService<IIPSecurityService>(ctx);
			try
			{
				service.SetEnabledStatusWhiteIPSecurity(ctx, isEnabled);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static void SetRuntimeIPMatchRules(Kingdee.BOS.Context ctx, List<Kingdee.BOS.Core.IPSecurity.Rule.IIPMatchRule> ipMatchRules)
		{
			IIPSecurityService service = ServiceFactory.GetService<IIPSecurityService>(ctx);
			try
			{
				// The rule list is forwarded as given. ClearRuntimeIPMatchRules takes no list and
				// is the separate method for clearing.
				service.SetRuntimeIPMatchRules(ctx, ipMatchRules);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static void ClearRuntimeIPMatchRules(Kingdee.BOS.Context ctx)
		{
			IIPSecurityService service = ServiceFactory.GetService<IIPSecurityService>(ctx);
			try
			{
				service.ClearRuntimeIPMatchRules(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>ip地址是否被授权</summary>
		/// <param name="strIpAddress"></param>
		/// <returns>true:已授权；false：未授权</returns>
		public static bool IsAuthed(string strIpAddress)
		{
			// IsAuthed takes no Context, so it can be called without one. The service is found
			// with string.Empty, and the address string is passed unchanged.
			IIPSecurityService service = ServiceFactory.GetIPSecurityService(string.Empty);
			try
			{
				return service.IsAuthed(strIpAddress);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static void StartIPSettingMenun(Kingdee.BOS.Context ctx)
		{
			IIPSecurityService service = ServiceFactory.GetIPSecurityService(string.Empty);
			try
			{
				// The context is handed to the call but is not used to find the service.
				service.StartIPSettingMenun(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
	}
}
