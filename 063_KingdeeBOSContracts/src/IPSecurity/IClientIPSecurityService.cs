/*
 * Declares client-side IP security calls: initializing the current site's IP match rules and
 * returning the whitelist rules as a JSON string. Neither takes a Context.
 */
using Kingdee.BOS;

namespace Kingdee.BOS.Contracts.IPSecurity
{
    public interface IClientIPSecurityService
    {

        /// <summary>
        /// 初始化当前站点的IP匹配规则至客户端（调用端和被请求端必须一致避免误判）
        /// </summary>
        void InitIpMatchRules();

        /// <summary>
        /// 获取客户端IP白名单匹配规则
        /// </summary>
        /// <returns>IP匹配规则json数据对象</returns>
        string GetClientIPWhiteMatchRuleJson();

    }
}
