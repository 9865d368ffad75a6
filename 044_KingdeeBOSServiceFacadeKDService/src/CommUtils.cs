/*
 * Builds a JSON action string that asks the client to show a confirm dialog with an HTML-encoded
 * message, and creates or reads HTTP cookies. Both cookie paths pass the cookie to one shared
 * helper, which applies RequestUtils.SetCookieSecure whenever the web context carries a request.
 */
namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    using System;
    using System.Web;

    using Kingdee.BOS.Util;

    internal class CommUtils
    {
        /// <summary>
        /// Null or whitespace input yields an empty string instead of an action array.
        /// </summary>
        internal static String WrapMessageAction(String message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return "";
            }

            // HtmlEncode turns double quotes into &quot;, so a quote in the message cannot end the
            // msg string of the JSON literal.
            string filtermsg = HttpUtility.HtmlEncode(message);
            string jSonData = "[{\"actionname\":\"showConfirm\",\"params\":[{\"title\":\"\",\"msg\":\"" + filtermsg + "\",\"option\":0,\"msgType\":0}]}]";

            return jSonData;
        }

        /// <summary>
        ///  新建安全Cookie
        /// </summary>
        internal static HttpCookie NewSecCookie(WebContext webCtx, String name, String value)
        {
            HttpCookie cookie = new HttpCookie(name)
            {
                Value = value
            };
            InitializeSecureCookie(webCtx, cookie);
            return cookie;
        }

        /// <summary>
        /// 获取安全Cookie
        /// </summary>
        internal static HttpCookie GetSecCookie(WebContext webCtx, String name)
        {
            // Passing string.Empty means the cookie keeps the value it arrived with.
            return GetSecCookie(webCtx, name, string.Empty);
        }

        /// <summary>
        /// 获取安全Cookie
        /// </summary>
        internal static HttpCookie GetSecCookie(WebContext webCtx, String name, String value)
        {
            // A cookie missing from the request gives null; no new cookie is created here.
            HttpCookie cookie = webCtx.Context.Request.Cookies[name];
            if (cookie != null)
            {
                // Because string.Empty means "keep", this overload cannot clear a cookie's value.
                if (value != string.Empty)
                {
                    cookie.Value = value;
                }
                InitializeSecureCookie(webCtx, cookie);
            }
            return cookie;
        }

        private static void InitializeSecureCookie(WebContext webCtx, HttpCookie cookie)
        {
            if (cookie == null)
            {
                return;
            }
            // A missing context or request skips the secure marking, and the cookie is returned
            // unchanged.
            var request = webCtx != null && webCtx.Context != null ? webCtx.Context.Request : null;
            if (request == null)
            {
                return;
            }
            RequestUtils.SetCookieSecure(request, cookie);
        }
    }
}
