using Kingdee.BOS.Authentication;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 管理中心用户服务代理接口
    /// </summary>
    public interface IMCUserServiceProxy : IAbstractProxy
    {
        /// <summary>
        /// 登录管控台
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        LoginResult LoginMgtCenter(string username, string password, int lcid = 2052);
    }
}
