/*
 * Holds process-wide static settings (service site, tenant ID, response unzip flag) and reads the
 * current web request's client address. The settings live in static fields shared by every thread,
 * without locking. The service site is read from configuration on first use, unless SetServiceSite
 * or the setter has stored a value first.
 */
using Kingdee.BOS.Configuation.EncryptConfiguration;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 公共工具
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// 密钥类配置项：先取加密配置，没有时取appSettings；都没有时为空串
        /// </summary>
        public static string GetTypeKeyConfig(string key)
        {
            // Delegates to EncryptConfigurationUtils.GetValue, which makes the lookup.
            return EncryptConfigurationUtils.GetValue(key);
        }

        /// <summary>
        /// A null value means the site has not been loaded or set yet.
        /// </summary>
        private static string kdServiceSite;

        /// <summary>
        /// 客户端默认访问的服务站点：未设置时取配置项KDServiceSite
        /// </summary>
        public static string KDServiceSite
        {
            // The value is read from configuration only while the field is null. Once a non-null
            // value is read or set, it is kept. Setting null makes the next get read the
            // configuration again.
            get { return kdServiceSite ?? (kdServiceSite = GetTypeKeyConfig("KDServiceSite")); }
            set { kdServiceSite = value; }
        }

        /// <summary>
        /// 应答是否需要解压
        /// </summary>
        public static string ResponseUnzip { get; set; }

        /// <summary>
        /// 服务的租户ID
        /// </summary>
        public static string KDServiceTenanID { get; set; }

        /// <summary>
        /// 当前请求的客户端地址：先取X-Forwarded-For的第一个地址，否则取请求的来源地址；没有请求时为空串
        /// </summary>
        public static string GetClientIP()
        {
            // HttpContext.Current is null outside a request, for example on a background thread,
            // and this gives an empty address.
            System.Web.HttpContext httpContext = System.Web.HttpContext.Current;
            if (httpContext == null)
            {
                return string.Empty;
            }
            System.Web.HttpRequest request;
            try
            {
                request = httpContext.Request;
            }
            catch (System.Web.HttpException)
            {
                // No request in this context (e.g. application start).
                return string.Empty;
            }
            // When X-Forwarded-For is present, the address comes from the header rather than from
            // the connection.
            string forwarded = request.Headers["X-Forwarded-For"];
            if (!string.IsNullOrWhiteSpace(forwarded))
            {
                // The header may list several hops separated by commas. For example, "A, B" yields
                // "A".
                return forwarded.Split(',')[0].Trim();
            }
            // When the request carries no source address, the result is an empty string rather
            // than null.
            return request.UserHostAddress ?? string.Empty;
        }

        public static void SetServiceSite(string url)
        {
            // Goes through the property setter, so the lazy configuration read is skipped from
            // then on.
            KDServiceSite = url;
        }

        public static void SetServiceTenanID(string tenanID)
        {
            KDServiceTenanID = tenanID;
        }
    }
}
