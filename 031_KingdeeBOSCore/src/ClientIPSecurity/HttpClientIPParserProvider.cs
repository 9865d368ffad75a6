/*
 * Chooses and applies the rule that extracts a client's IP address from an HTTP request that comes
 * through a gateway. HttpClientGateWayIPParserProvider reads the ClientGateWayIPFilterKey app
 * setting once, with FORWARDED_FOR_SAFE as the default, and asks HttpClientGateWayIPParserFactroy
 * for the matching parser. The safe parser joins a configurable forwarding header with the
 * connection address. It then scans that list from the right and returns the first entry that the
 * supplied rule collection does not match. When nothing usable results, it falls back to
 * HttpClientIPRangeParser.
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
    internal class HttpClientGateWayIPParserFactroy
    {
        /// <summary>
        /// The key is matched case-insensitively through ToUpperInvariant, and a null key throws.
        /// FORWARDED_FOR_SAFE and FORWARDED_FOR_ALL pass the key on as given, while named headers
        /// get a fixed spelling, so x-gw-client-ip becomes X-Gw-Client-Ip.
        /// </summary>
        public static IHttpClientIPParser Create(string key)
        {
            IHttpClientIPParser parser = null;
            switch (key.ToUpperInvariant())
            {
                case "FORWARDED_FOR_SAFE":
                    parser = new HttpClientGateWayIPSafeParser(key);
                    break;
                case "X_FORWARDED_FOR":
                    parser = new HttpClientIPSignelParser("X_FORWARDED_FOR");
                    break;
                case "X-GW-CLIENT-IP":
                    parser = new HttpClientIPSignelParser("X-Gw-Client-Ip");
                    break;
                case "REMOTE_ADDR":
                    parser = new HttpClientIPSignelParser("REMOTE_ADDR");
                    break;
                case "HTTP_X_FORWARDED_FOR":
                    parser = new HttpClientIPSignelParser("HTTP_X_FORWARDED_FOR");
                    break;
                case "FORWARDED_FOR_EMPTY":
                    parser = new HttpClientIPEmptyParser();
                    break;
                case "FORWARDED_FOR_ALL":
                    parser = new HttpClientIPRangeParser(key);
                    break;
                default:
                    // Any other key, in its original casing, is taken as the name of a single
                    // server variable.
                    parser = new HttpClientIPSignelParser(key);
                    break;
            }
            return parser;
        }
    }

    public class HttpClientGateWayIPParserProvider
    {
        public static HttpClientGateWayIPParserProvider Current { get; private set; }

        /// <summary>
        /// Current is created once, when the type is first used, so later changes to the setting do
        /// not change the parser it holds.
        /// </summary>
        static HttpClientGateWayIPParserProvider()
        {
            Current = new HttpClientGateWayIPParserProvider();
        }

        /// <summary>
        /// This property is public and settable, so code can swap the parser that GetInstance
        /// returns.
        /// </summary>
        public IHttpClientIPParser _instance
        {
            get;
            set;
        }
        public HttpClientGateWayIPParserProvider()
        {
            string key = "FORWARDED_FOR_SAFE";
            // A missing setting keeps the FORWARDED_FOR_SAFE default; a present value replaces it
            // as it stands.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("ClientGateWayIPFilterKey") != null)
            {
                key = KDConfiguration.Current.GetAppSettingItemValue("ClientGateWayIPFilterKey");
            }
            var instance = HttpClientGateWayIPParserFactroy.Create(key);
            _instance = instance;
        }

        public IHttpClientIPParser GetInstance()
        {
            return _instance;
        }

    }

    /// <summary>
    /// 获取客户端GateWayIP的SAFE解析
    /// </summary>
    class HttpClientGateWayIPSafeParser : IHttpClientIPParser
    {
        /// <summary>
        /// 默认Key配置
        /// </summary>
        protected virtual string Key { get; set; }

        /// <summary>
        /// 实例化HttpClientGateWayIPSafeParser
        /// </summary>
        /// <param name="key"></param>
        public HttpClientGateWayIPSafeParser(string key)
        {
            this.Key = key;
        }

        /// <summary>
        /// 获取客户端IP
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <returns></returns>
        public virtual string GetClientIp(Kingdee.BOS.Core.IPSecurity.Rule.IPMatchRuleCollection ipMatchRuleCollection, HttpRequest httpRequest)
        {
            if (httpRequest == null)
            {
                return string.Empty;
            }
            //先获取默认Safe_GateWay
            string rukey = "HTTP_X_FORWARDED_FOR";
            // The FORWARDED_FOR_SAFE_GateWay setting names the server variable that holds the
            // forwarding list, with HTTP_X_FORWARDED_FOR as the default.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("FORWARDED_FOR_SAFE_GateWay") != null)
            {
                rukey = KDConfiguration.Current.GetAppSettingItemValue("FORWARDED_FOR_SAFE_GateWay");
            }

            string strIP = httpRequest.ServerVariables[rukey];

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(httpRequest.UserHostAddress))
            {
                // The connection address is appended last: header X, Y with UserHostAddress Z
                // gives X, Y,Z, so the right-to-left scan checks Z first.
                strIP = ObjectUtils.IsNullOrEmptyOrWhiteSpace(strIP) ? httpRequest.UserHostAddress : string.Format("{0},{1}", strIP, httpRequest.UserHostAddress);
            }
            strIP = GetXForwardForIP(ipMatchRuleCollection, strIP);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strIP))
            {
                // When the scan leaves nothing, a range parser built with this.Key supplies the
                // address instead.
                IHttpClientIPParser defaultParser = new HttpClientIPRangeParser(this.Key);
                strIP = defaultParser.GetClientIp(ipMatchRuleCollection, httpRequest);
            }
            if (KDConfiguration.Current.IsStartWriteDebugLog)
            {
                // Failures while logging are caught and logged, so diagnostics never change the
                // returned address.
                try
                {
                    if (KDConfiguration.Current != null && KDConfiguration.Current.IsStartWriteDebugLog)
                    {
                        Logger.Info("BOS HttpClientGateWayIPSafeParser ClientIP Key", this.Key);
                        Logger.Info("BOS HttpClientGateWayIPSafeParser ClientIP Key_value", httpRequest.ServerVariables[this.Key]);
                        Logger.Info("BOS HttpClientGateWayIPSafeParser ClientIP X-Gw-Client-Ip", httpRequest.ServerVariables["X-Gw-Client-Ip"]);
                        Logger.Info("BOS HttpClientGateWayIPSafeParser ClientIP HTTP_X_FORWARDED_FOR", httpRequest.ServerVariables["HTTP_X_FORWARDED_FOR"]);
                        Logger.Info("BOS HttpClientGateWayIPSafeParser ClientIP X_FORWARDED_FOR", httpRequest.ServerVariables["X_FORWARDED_FOR"]);
                        Logger.Info("BOS HttpClientGateWayIPSafeParser ClientIP REMOTE_ADDR", httpRequest.ServerVariables["REMOTE_ADDR"]);
                        Logger.Info("BOS HttpClientGateWayIPSafeParser ClientIP UserHostAddress", httpRequest.UserHostAddress);
                        Logger.Info("BOS HttpClientGateWayIPSafeParser ClientIP strIP", strIP);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("BOS HttpClientGateWayIPSafeParser ", ex.Message, ex);
                }
            }
            return strIP;
        }

        /// <summary>
        /// Normalizes the list, then walks it from the last entry to the first, stripping ports,
        /// and returns the first entry the rule collection does not match. Example: for X, Y,Z
        /// where Y and Z match, X is returned.
        /// </summary>
        protected virtual string GetXForwardForIP(Kingdee.BOS.Core.IPSecurity.Rule.IPMatchRuleCollection ipMatchRuleCollection, string strIPAddress)
        {
            strIPAddress = ObjectUtils.GetString(strIPAddress);
            string firstIP = strIPAddress;

            // Setting IsFilterClientGateWayIP to false, in any casing, returns the whole list
            // unfiltered.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("IsFilterClientGateWayIP") != null && StringUtils.EqualsIgnoreCase(KDConfiguration.Current.GetAppSettingItemValue("IsFilterClientGateWayIP"), "false"))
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
                // A port is dropped from an IPv4 address or a bracketed IPv6 address; a bare IPv6
                // address is kept whole.
                string strItem = ips[i].Trim();
                if (strItem.StartsWith("[") && strItem.IndexOf(']') > 0)
                {
                    // Takes the text inside the brackets, so [h]:p becomes h.
                    strItem = strItem.Substring(1, strItem.IndexOf(']') - 1).Trim();
                }
                else if (strItem.Count(c => c == ':') == 1)
                {
                    strItem = strItem.Split(':')[0].Trim();
                }
                // With a null rule collection no entry is returned here, so the full list falls
                // through.
                if (ipMatchRuleCollection != null && !ipMatchRuleCollection.IsMatchIPAddres(strItem))
                {
                    return strItem;
                }
            }
            // If every entry matches, the original comma-separated string is returned, not a
            // single address.
            return firstIP;
        }
    }
}
