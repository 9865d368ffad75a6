using System;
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
        /// HTTPS请求时把Cookie标为Secure，只经HTTPS回传
        /// </summary>
        public static void SetCookieSecure(HttpRequest req, HttpCookie cookie)
        {
            if (cookie != null && IsSecureRequest(req))
            {
                cookie.Secure = true;
            }
        }
    }
}
