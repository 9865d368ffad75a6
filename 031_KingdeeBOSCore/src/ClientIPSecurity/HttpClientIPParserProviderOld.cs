/*
 * Picks a client-IP parser from the ClientIPFilterKey setting, with HTTP_X_FORWARDED_FOR as the
 * default, through HttpClientIPParserFactroy when the type is first used, and exposes it through
 * Current. HttpClientIPSafeParser joins a configured forwarding header with the connection address
 * and returns the rightmost entry the rule collection does not match. It reads its header name
 * from the FORWARDED_FOR_SAFE setting and filters only when IsFilterClientIP is on.
 */
using Kingdee.BOS.Core.IPSecurity;
using Kingdee.BOS.Core.IPSecurity.Rule;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Linq;
using System.Web;

namespace Kingdee.BOS.Core.ClientIPSecurity
{
	public class HttpClientIPParserProviderOld
	{
		public static HttpClientIPParserProviderOld Current
		{
			get;
			private set;
		}

		static HttpClientIPParserProviderOld()
		{
			Current = new HttpClientIPParserProviderOld();
		}

		/// <summary>
		/// This property is public and settable, so the parser chosen at type initialization can be
		/// replaced.
		/// </summary>
		public IHttpClientIPParser _instance
		{
			get;
			set;
		}

		public HttpClientIPParserProviderOld()
		{
			string key = "HTTP_X_FORWARDED_FOR";
			if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("ClientIPFilterKey") != null)
			{
				key = KDConfiguration.Current.GetAppSettingItemValue("ClientIPFilterKey");
			}
			var instance = HttpClientIPParserFactroy.Create(key);
			_instance = instance;
		}

		public IHttpClientIPParser GetInstance()
		{
			return _instance;
		}
	}

	public class HttpClientIPSafeParser : IHttpClientIPParser
	{
		protected virtual string Key
		{
			get;
			set;
		}

		public HttpClientIPSafeParser(string key)
		{
			this.Key = key;
		}

		public virtual string GetClientIp(Kingdee.BOS.Core.IPSecurity.Rule.IPMatchRuleCollection ipMatchRuleCollection, HttpRequest httpRequest)
		{
			if (httpRequest == null)
			{
				return string.Empty;
			}
			string rukey = "HTTP_X_FORWARDED_FOR";
			if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("FORWARDED_FOR_SAFE") != null)
			{
				rukey = KDConfiguration.Current.GetAppSettingItemValue("FORWARDED_FOR_SAFE");
			}

			string strIP = httpRequest.ServerVariables[rukey];

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(httpRequest.UserHostAddress))
			{
				// The connection address goes last, or stands alone when the header is blank, so
				// it is the first candidate checked.
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strIP))
				{
					strIP = httpRequest.UserHostAddress;
				}
				else
				{
					strIP = string.Format("{0},{1}", strIP, httpRequest.UserHostAddress);
				}
			}
			strIP = GetXForwardForIP(ipMatchRuleCollection, strIP);
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strIP))
			{
				// Falls back to a range parser keyed on this.Key when filtering yields a blank
				// string.
				IHttpClientIPParser defaultParser = new HttpClientIPRangeParser(this.Key);
				strIP = defaultParser.GetClientIp(ipMatchRuleCollection, httpRequest);
			}
			if (KDConfiguration.Current.IsStartWriteDebugLog)
			{
				try
				{
					if (KDConfiguration.Current != null && KDConfiguration.Current.IsStartWriteDebugLog)
					{
						Logger.Info("BOS HttpClientIPSafeParser ClientIP Key", this.Key);
						Logger.Info("BOS HttpClientIPSafeParser ClientIP Key_value", httpRequest.ServerVariables[this.Key]);
						Logger.Info("BOS HttpClientIPSafeParser ClientIP X-Gw-Client-Ip", httpRequest.ServerVariables["X-Gw-Client-Ip"]);
						Logger.Info("BOS HttpClientIPSafeParser ClientIP HTTP_X_FORWARDED_FOR", httpRequest.ServerVariables["HTTP_X_FORWARDED_FOR"]);
						Logger.Info("BOS HttpClientIPSafeParser ClientIP X_FORWARDED_FOR", httpRequest.ServerVariables["X_FORWARDED_FOR"]);
						Logger.Info("BOS HttpClientIPSafeParser ClientIP REMOTE_ADDR", httpRequest.ServerVariables["REMOTE_ADDR"]);
						Logger.Info("BOS HttpClientIPSafeParser ClientIP UserHostAddress", httpRequest.UserHostAddress);
						Logger.Info("BOS HttpClientIPSafeParser ClientIP strIP", strIP);
					}
				}
				catch (Exception ex)
				{
					// Logging errors are logged and then swallowed, so the address is still
					// returned.
					Logger.Error("BOS ClientIP ", ex.Message, ex);
				}
			}
			return strIP;
		}

		protected virtual string GetXForwardForIP(Kingdee.BOS.Core.IPSecurity.Rule.IPMatchRuleCollection ipMatchRuleCollection, string strIPAddress)
		{
			strIPAddress = ObjectUtils.GetString(strIPAddress);
			string firstIP = strIPAddress;
			// When filtering is off, the whole comma-separated list is returned as it stands.
			if (!KDConfiguration.Current.IsFilterClientIP)
			{
				return firstIP;
			}
			string[] ips = strIPAddress.Split(',');
			if (ips.Count() == 0)
			{
				return strIPAddress;
			}
			//强制为最后一个
			for (int i = ips.Length - 1; i > -1; i--)
			{
				string strItem = ips[i].Trim();
				if (strItem.StartsWith("[") && strItem.IndexOf(']') > 0)
				{
					// Bracketed form: [h]:p yields h.
					strItem = strItem.Substring(1, strItem.IndexOf(']') - 1).Trim();
				}
				else if (strItem.IndexOf(':') == strItem.LastIndexOf(':'))
				{
					// This branch is reached when the entry has at most one colon, so h:p yields h
					// and an address without a port is kept. Several colons mean a bare IPv6
					// address, which is left whole.
					strItem = strItem.Split(':')[0].Trim();
				}
				// Scanning right to left, the first entry the rules do not match is returned; a
				// null rule collection returns nothing here.
				if (ipMatchRuleCollection != null && !ipMatchRuleCollection.IsMatchIPAddres(strItem))
				{
					return strItem;
				}
			}
			// When every entry matches, the unsplit original string comes back.
			return firstIP;
		}
	}
}
