using Kingdee.BOS.Core.IPSecurity.Rule;
using System.Web;

namespace Kingdee.BOS.Core.ClientIPSecurity
{
    /// <summary>
    /// Finds the client address used for IP rule checks.
    /// </summary>
    public interface IClientIPAuthentication
    {
        /// <summary>
        /// 获得用户客户端IP
        /// </summary>
        /// <param name="httpRequest">请求对象</param>
        /// <returns></returns>
        string GetClientIP(HttpRequest httpRequest);

        /// <summary>
        /// 获取终端外网IP(获取前端 nginx 代理的IP)
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <returns></returns>
        string GetClientGateWayIP(HttpRequest httpRequest);
    }

    /// <summary>
    /// Picks the client IP from the request by using the configured match rules, for example to
    /// trust forwarded headers.
    /// </summary>
    public interface IHttpClientIPParser
    {
        /// <summary>
        /// 通过IP规则集获取用户的真实IP
        /// </summary>
        /// <param name="ipMatchRuleCollection"></param>
        /// <param name="httpRequest"></param>
        /// <returns></returns>
        string GetClientIp(IPMatchRuleCollection ipMatchRuleCollection, HttpRequest httpRequest);
    }
}
