/*
 * Holds the registry key paths for the AlleTra install and builds a readable name for a site's
 * deployment endpoint. Both name helpers return the deployment item's own DisplayName unless its
 * host is "localhost" in any case, when they copy the item with another host name. A null site or
 * a missing DeploySite yields "unknown".
 */
using System;
using Microsoft.Win32;

namespace Kingdee.BOS.Install.Core
{
	/// <summary>
	/// 注册表常量定义
	/// </summary>
	public class RegistryConst
	{
		/// <summary>
		/// AlleTra 注册表定义
		/// </summary>
		public const string AlleTraRegKey32 = @"SOFTWARE\Kingdee\AlleTra";
		/// <summary>
		/// AlleTra WebSite 注册表定义
		/// </summary>
		public const string AlleTraRegKeyWebSite = @"SOFTWARE\Kingdee\AlleTra\WebSite";
	}

	/// <summary>
	/// 站点信息辅助类
	/// </summary>
	public class SiteInfoAnalyzer
	{
		/// <summary>
		/// 取服务站点显示名
		/// </summary>
		/// <param name="site"></param>
		/// <returns></returns>
		public static string GetSiteDisplayName(SiteInfo site)
		{
			if (site != null && site.DeploySite != null)
			{
				// The copy swaps in this computer's name, so host localhost becomes the value of
				// Environment.MachineName. Port, protocol, site name and virtual directory stay
				// the same.
				if ("localhost".Equals(site.DeploySite.HostName, StringComparison.CurrentCultureIgnoreCase))
				{
					var temp = site.DeploySite;

					var result = new DeployItem()
					{
						DefautPort = temp.DefautPort,
						HostName = Environment.MachineName,
						Protocol = temp.Protocol,
						SiteName = temp.SiteName,
						VDName = temp.VDName
					};

					return result.DisplayName;
				}
				return site.DeploySite.DisplayName;
			}

			return "unknown";

		}

		/// <summary>
		/// 取基础服务站点显示名
		/// </summary>
		/// <param name="site"></param>
		/// <returns></returns>
		public static string GetBaseSiteName(SiteInfo site)
		{
			if (site != null && site.DeploySite != null)
			{
				// Unlike GetSiteDisplayName, localhost is replaced only when RemoteHostName is
				// set; otherwise the stored name is returned unchanged.
				if ("localhost".Equals(site.DeploySite.HostName, StringComparison.CurrentCultureIgnoreCase) && 
					!string.IsNullOrWhiteSpace(site.RemoteHostName))
				{
					var temp = site.DeploySite;

					var result = new DeployItem()
					{
						DefautPort = temp.DefautPort,
						HostName = site.RemoteHostName,
						Protocol = temp.Protocol,
						SiteName = temp.SiteName,
						VDName = temp.VDName
					};

					return result.DisplayName;
				}
				return site.DeploySite.DisplayName;
			}
			return "unknown";
		}
	}
}
