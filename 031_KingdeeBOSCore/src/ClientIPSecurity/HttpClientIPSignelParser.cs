/*
 * Resolves the client IP of an ASP.NET request. ClientIPAuthentication is a replaceable
 * process-wide instance holding a rule set that matches trusted proxy addresses; its methods
 * obtain a parser from a provider and pass it the rules and the request. HttpClientIPParserFactroy
 * maps a configured key to a parser: one that reads a single server variable holding a
 * comma-separated forwarding chain, one that uses UserHostAddress alone, or others.
 * HttpClientIPSignelParser scans that chain from the nearest hop backwards, returns the first
 * address the rules do not match, and falls back to REMOTE_ADDR when the result is blank.
 */
using System.Linq;
using System.Web;
using Kingdee.BOS.Core.IPSecurity.Rule;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.ClientIPSecurity
{
    /// <summary>
    /// 按单个请求变量（Key）识别客户端IP；变量为逗号分隔的转发链时按规则集取出真实IP
    /// </summary>
    public class HttpClientIPSignelParser : IHttpClientIPParser
    {
        public HttpClientIPSignelParser(string key)
        {
            this.Key = key;
        }

        /// <summary>
        /// Name of the server variable to read; virtual so a subclass can supply another name.
        /// </summary>
        protected virtual string Key { get; set; }

        public virtual string GetClientIp(IPMatchRuleCollection ipMatchRuleCollection, HttpRequest httpRequest)
        {
            if (httpRequest == null)
            {
                return string.Empty;
            }
            // If the variable yields a blank result, the connection's REMOTE_ADDR is used instead.
            string strIP = this.GetXForwardForIP(ipMatchRuleCollection, httpRequest.ServerVariables[this.Key]);
            if (string.IsNullOrWhiteSpace(strIP))
            {
                strIP = httpRequest.ServerVariables["REMOTE_ADDR"];
            }
            return strIP;
        }

        /// <summary>
        /// 从转发链中自后向前取第一个不属于规则集（代理）的地址；未启用过滤时原样返回
        /// </summary>
        protected virtual string GetXForwardForIP(IPMatchRuleCollection ipMatchRuleCollection, string strIPAddress)
        {
            strIPAddress = ObjectUtils.GetString(strIPAddress);
            string firstIP = strIPAddress;
            if (KDConfiguration.Current == null || !KDConfiguration.Current.IsFilterClientIP)
            {
                return firstIP;
            }
            string[] ips = strIPAddress.Split(',');
            if (ips.Count() == 0)
            {
                return strIPAddress;
            }
            for (int i = ips.Length - 1; i > -1; i--)
            {
                string strItem = ips[i].Trim();
                // A bracketed IPv6 entry keeps only the text between the brackets, so "[::1]:443"
                // becomes "::1".
                if (strItem.StartsWith("[") && strItem.IndexOf(']') > 0)
                {
                    strItem = strItem.Substring(1, strItem.IndexOf(']') - 1).Trim();
                }
                else if (strItem.IndexOf(':') == strItem.LastIndexOf(':'))
                {
                    strItem = strItem.Split(':')[0].Trim();
                }
                // With no rule set this never returns, so the whole original value is the result.
                if (ipMatchRuleCollection != null && !ipMatchRuleCollection.IsMatchIPAddres(strItem))
                {
                    return strItem;
                }
            }
            // Every hop matched a proxy rule: the original, untrimmed value is returned.
            return firstIP;
        }
    }

    /// <summary>
    /// 不信任任何转发头：客户端IP即连接的对端地址
    /// </summary>
    public class HttpClientIPEmptyParser : IHttpClientIPParser
    {
        public string GetClientIp(IPMatchRuleCollection ipMatchRuleCollection, HttpRequest httpRequest)
        {
            if (httpRequest == null)
            {
                return string.Empty;
            }
            return httpRequest.UserHostAddress;
        }
    }

    /// <summary>
    /// 按配置键（ClientIPFilterKey）创建客户端IP解析器
    /// </summary>
    internal class HttpClientIPParserFactroy
    {
        public static IHttpClientIPParser Create(string key)
        {
            IHttpClientIPParser parser = null;
            // The key must be non-null; matching ignores case, but the default branch passes the
            // key unchanged as the variable name.
            switch (key.ToUpperInvariant())
            {
                case "FORWARDED_FOR_SAFE":
                    parser = new HttpClientIPSafeParser(key);
                    break;
                case "FORWARDED_FOR_EMPTY":
                    parser = new HttpClientIPEmptyParser();
                    break;
                case "FORWARDED_FOR_ALL":
                    parser = new HttpClientIPRangeParser(key);
                    break;
                case "X-GW-CLIENT-IP":
                    // This key reads the server variable spelled exactly "X-Gw-Client-Ip",
                    // whatever case was configured.
                    parser = new HttpClientIPSignelParser("X-Gw-Client-Ip");
                    break;
                default:
                    parser = new HttpClientIPSignelParser(key);
                    break;
            }
            return parser;
        }
    }

    /// <summary>
    /// 客户端IP识别：按配置的解析器与代理规则集取客户端IP、网关外网IP
    /// </summary>
    public class ClientIPAuthentication : IClientIPAuthentication
    {
        /// <summary>
        /// Process-wide instance, created eagerly and replaced only through
        /// SetCurrentClientIPAuthentication.
        /// </summary>
        private static IClientIPAuthentication _current = new ClientIPAuthentication();

        private IPMatchRuleCollection ipMatchRuleCollection;

        public static IClientIPAuthentication GetCurrentClientIPAuthentication()
        {
            return _current;
        }

        public static void SetCurrentClientIPAuthentication(IClientIPAuthentication instance)
        {
            if (instance == null)
            {
                // A null replacement is ignored, so _current is never null.
                return;
            }
            _current = instance;
        }

        /// <summary>
        /// 按旧的解析器（ClientIPFilterKey）取客户端IP
        /// </summary>
        public static string GetClientIPOld(HttpRequest httpRequest)
        {
            ClientIPAuthentication auth = _current as ClientIPAuthentication;
            // A replacement of another type has no rule set to offer; the parser then receives
            // null rules.
            IPMatchRuleCollection rules = (auth == null) ? null : auth.ipMatchRuleCollection;
            return HttpClientIPParserProviderOld.Current.GetInstance().GetClientIp(rules, httpRequest);
        }

        /// <summary>
        /// 设置代理（可信转发者）的IP规则集
        /// </summary>
        public void SetIPMatchRuleCollection(IPMatchRuleCollection ipMatchRuleCollection)
        {
            // Held per instance; until set, parsers receive null rules, which
            // HttpClientIPSignelParser answers with the whole variable value.
            this.ipMatchRuleCollection = ipMatchRuleCollection;
        }

        public virtual string GetClientIP(HttpRequest httpRequest)
        {
            return HttpClientIPParserProviderOld.Current.GetInstance().GetClientIp(this.ipMatchRuleCollection, httpRequest);
        }

        public virtual string GetClientGateWayIP(HttpRequest httpRequest)
        {
            // Uses a separate provider for the gateway IP, but the same rule set as GetClientIP.
            return HttpClientGateWayIPParserProvider.Current.GetInstance().GetClientIp(this.ipMatchRuleCollection, httpRequest);
        }
    }
}
