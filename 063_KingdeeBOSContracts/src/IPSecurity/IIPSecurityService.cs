using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.IPSecurity.Rule;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.IPSecurity
{
    /// <summary>
    /// Server-side IP whitelist control: rules, the enable switch and authorisation checks.
    /// </summary>
    public interface IIPSecurityService
    {
        /// <summary>
        /// 启动IP安全性验证
        /// </summary>
        void StartIPSecurityAuthentication();

        /// <summary>
        /// 特殊情况获取IP白名单验证规则
        ///       例如：登录窗体，会话超时后已经不能再获取当前站点的ip匹配配置规则，需从数据库查询获取(效率可能比较低)
        /// </summary>
        List<IIPMatchRule> GetIP4AddressWhiteMatchRule(Context ctx);


        /// <summary>
        /// 判断IP、IP范围资源是否重复
        /// </summary>
        ResultInfo IsRepeated(Context ctx, string strIPAddress, string id, string strAddressType);

        /// <summary>
        /// IP白名单访问控制是否开启
        /// </summary>
        bool IsEnabledWhiteIPSecurity(Context ctx);

        /// <summary>
        /// IP白名单控制访问安全性是否启用
        /// </summary>
        /// <param name="isEnabled">是否启用</param>
        void SetEnabledStatusWhiteIPSecurity(Context ctx, bool isEnabled);

        /// <summary>
        /// 设置运行时IP验证规则
        /// </summary>
        void SetRuntimeIPMatchRules(Context ctx, List<IIPMatchRule> ipMatchRules);

        /// <summary>
        /// 清除匹配验证规则
        /// </summary>
        void ClearRuntimeIPMatchRules(Context ctx);

        /// <summary>
        /// 判断是否已经授权
        /// </summary>
        bool IsAuthed(string strIpAddress);

        /// <summary>
        /// 启动IP安全性菜单入口
        /// </summary>
        void StartIPSettingMenun(Context ctx);

    }
}
