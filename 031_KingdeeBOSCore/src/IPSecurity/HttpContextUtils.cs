/*
 * Works out the client IP address of an HTTP request and tells whether a request is local. When a
 * client IP authentication instance is registered, it decides the address. Otherwise server
 * variables are tried in a fixed order, the first address of a list is kept and any IPv4 port
 * suffix is removed.
 */
using System;
using System.Web;
using Kingdee.BOS.Core.IPSecurity.Rule;
using Kingdee.BOS.Core.ClientIPSecurity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;


namespace Kingdee.BOS.Core.IPSecurity
{
    /// <summary>
    /// HttpContextUtils
    /// </summary>
    public static class HttpContextUtils
    {
        /// <summary>
        /// Gets the request ip string.
        /// </summary>
        /// <param name="httpRequest">The HTTP request.</param>
        /// <returns></returns>
        public static string GetRequestIPString(HttpRequest httpRequest)
        {
            try
            {
                //本地测试时，"REMOTE_ADDR" 参数解析为“::1”，需要转换一下
                string strIPAdress = string.Empty;
                //ipad客户端接入的ip地址获取不正确
                IClientIPAuthentication currentClientIPAuthentication = ClientIPAuthentication.GetCurrentClientIPAuthentication();
                // A registered IClientIPAuthentication takes over completely, and none of the
                // fallbacks or normalisation below apply to its result.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentClientIPAuthentication))
                {
                    strIPAdress = currentClientIPAuthentication.GetClientGateWayIP(httpRequest);
                }
                else
                {
                    // Each later header is consulted only when all earlier ones were blank. So the
                    // gateway header wins over the forwarded-for headers, and REMOTE_ADDR comes
                    // last.
                    strIPAdress = httpRequest.ServerVariables["X-Gw-Client-Ip"];
                    if (string.IsNullOrWhiteSpace(strIPAdress))
                    {
                        strIPAdress = httpRequest.ServerVariables["HTTP_X_FORWARDED_FOR"];
                    }
                    if (string.IsNullOrWhiteSpace(strIPAdress))
                    {
                        strIPAdress = httpRequest.ServerVariables["X_FORWARDED_FOR"];
                    }
                    if (string.IsNullOrWhiteSpace(strIPAdress))
                    {
                        strIPAdress = httpRequest.ServerVariables["REMOTE_ADDR"];
                    }
                    // IPv6 loopback is rewritten as IPv4 loopback. This happens before the port
                    // check below, which leaves a leading colon untouched anyway.
                    if (strIPAdress == "::1")
                    {
                        strIPAdress = "127.0.0.1";
                    }
                    if (string.IsNullOrWhiteSpace(strIPAdress))
                    {
                        strIPAdress = httpRequest.UserHostAddress;
                    }
                    else
                    {
                        // Forwarded headers can list several addresses separated by commas; only
                        // the first one, trimmed, is kept.
                        strIPAdress = strIPAdress.Split(new char[] { ',' })[0].Trim();
                        // Exactly one colon after the first character means an IPv4 address with a
                        // port, so "a.b.c.d:8080" becomes "a.b.c.d". IPv6 text contains several
                        // colons and is left alone.
                        if (strIPAdress.IndexOf(':') > 0 && strIPAdress.IndexOf(':') == strIPAdress.LastIndexOf(':'))
                        {
                            strIPAdress = strIPAdress.Split(new char[] { ':' })[0].Trim();
                        }
                    }
                }
                return strIPAdress;
            }
            catch (Exception ex)
            {
                // Any failure is logged and yields an empty string rather than an exception.
                Logger.Error("BAS", string.Format("HttpContextUtils get request ip is error.msg:{0}", ex.Message), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Determines whether [is local request] [the specified HTTP context].
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns></returns>
        public static bool IsLocalRequest(HttpContext httpContext)
        {
            bool isLocal = false;
            // Relies on HttpRequest.IsLocal alone.
            if (httpContext.Request.IsLocal)
            {
                isLocal = true;
            }
            return isLocal;
        }
    }
}
