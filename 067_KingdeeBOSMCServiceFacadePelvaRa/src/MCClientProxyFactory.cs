/*
 * Registers exactly one proxy mapping in the container. The IManagementCenterServiceProxy
 * interface type maps to the assembly-qualified name string of ManagementCenterServiceProxy, which
 * names both the type and its assembly.
 */
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 管控中心服务代理工厂
    /// </summary>
    public class MCClientProxyFactory : AbstractClientProxyFactory
    {
        /// <summary>
        /// 注册服务对象
        /// </summary>
        public override void RegisterService(ProxyContainer container)
        {
            container.Add(typeof(IManagementCenterServiceProxy), typeof(ManagementCenterServiceProxy).AssemblyQualifiedName);
        }
    }
}
