/*
 * Reads facts about the current ASP.NET request: whether it came over HTTPS, the site root URL,
 * and a configured address rewritten to the request's scheme, host and port. GetUrlKey uses the
 * IsRedirectClient setting to decide whether to rewrite. true always rewrites and false never
 * does. With no setting, CheckNeedReplace rewrites only for public IPv4 hosts or dotted names.
 * SetCookieSecure relies on IsSecureRequest.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Web;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// HTTP请求工具
    /// </summary>
    public static class RequestUtils
    {
        /// <summary>
        /// 是否HTTPS请求（含前置代理以X-Forwarded-Proto告知的HTTPS）
        /// </summary>
        public static bool IsSecureRequest(HttpRequest req)
        {
            if (req == null)
            {
                return false;
            }
            if (req.IsSecureConnection)
            {
                return true;
            }
            // The header is used as sent; only "https" in any case counts, so a list such as
            // "https,http" is false.
            string proto = req.Headers["X-Forwarded-Proto"];
            return string.Equals(proto, "https", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 当前请求所在站点的登录地址（站点根）
        /// </summary>
        public static string GetLoginUrl()
        {
            HttpContext ctx = HttpContext.Current;
            if (ctx == null)
            {
                return string.Empty;
            }
            HttpRequest req = ctx.Request;
            return req.Url.GetLeftPart(UriPartial.Authority) + (req.ApplicationPath ?? "/").TrimEnd('/') + "/";
        }

        /// <summary>
        /// 配置项IsRedirectClient：是否把配置的地址改指当前请求的主机
        /// </summary>
        private const string IsRedirectClientKey = "IsRedirectClient";

        /// <summary>
        /// 配置在key下的地址；需要时（IsRedirectClient为true，或未配置而请求主机是公网地址/域名）改用当前请求的协议、主机和端口。
        /// cScheme：是否用请求的协议（未给出时，配置的地址不是alletra协议就用请求的协议）。须在Web请求中调用。
        /// </summary>
        public static string GetUrlKey(string key, bool? cScheme = null)
        {
            if (HttpContext.Current == null)
            {
                throw new Exception("System.Web.HttpContext.Current is null");
            }
            string url = CommonUtil.GetTypeKeyConfig(key);
            string isRedirect = CommonUtil.GetTypeKeyConfig(IsRedirectClientKey);
            if (string.IsNullOrWhiteSpace(isRedirect))
            {
                return ConvertToRequestUrl(url, CheckNeedReplace(HttpContext.Current.Request.Url.Host), cScheme);
            }
            // A setting other than "true" or "false" (any case) makes bool.Parse throw
            // FormatException.
            return bool.Parse(isRedirect) ? ConvertToRequestUrl(url, true, cScheme) : url;
        }

        private static string ConvertToRequestUrl(string url, bool replace, bool? cScheme)
        {
            if (!replace)
            {
                return url;
            }
            Uri requestUrl = HttpContext.Current.Request.Url;
            // new Uri throws if the configured address is null or not absolute.
            Uri uri = new Uri(url);
            bool useRequestScheme = cScheme.HasValue ? cScheme.Value : !uri.Scheme.Equals("alletra", StringComparison.OrdinalIgnoreCase);
            // The port is written for any scheme other than http or for a non-default port, so
            // https on 443 still gets ":443".
            bool needPort = !requestUrl.Scheme.Equals("http", StringComparison.OrdinalIgnoreCase) || !requestUrl.IsDefaultPort;
            return string.Format("{0}://{1}{2}{3}", useRequestScheme ? requestUrl.Scheme : uri.Scheme, requestUrl.Host, needPort ? ":" + requestUrl.Port : "", uri.PathAndQuery);
        }

        /// <summary>
        /// 公网IPv4地址或带点的域名需要改指；内网地址（10/8、172.16/12、192.168/16）、IPv6和单段主机名不改
        /// </summary>
        private static bool CheckNeedReplace(string host)
        {
            IPAddress ip;
            if (IPAddress.TryParse(host, out ip))
            {
                return ip.AddressFamily == AddressFamily.InterNetwork && !IsPrivateIP(ip.GetAddressBytes());
            }
            // A name is rewritten only with a dot after its first character: "localhost" is not,
            // "erp.local" is.
            return host.IndexOf(".") > 0;
        }

        private static bool IsPrivateIP(byte[] b)
        {
            return b[0] == 10 || (b[0] == 172 && b[1] >= 16 && b[1] <= 31) || (b[0] == 192 && b[1] == 168);
        }

        /// <summary>
        /// HTTPS请求时把Cookie标为Secure，只经HTTPS回传
        /// </summary>
        public static void SetCookieSecure(HttpRequest req, HttpCookie cookie)
        {
            if (cookie != null && IsSecureRequest(req))
            {
                // Only ever sets Secure to true; a cookie already marked Secure stays so on a
                // plain HTTP request.
                cookie.Secure = true;
            }
        }
    }
}
