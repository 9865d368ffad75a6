/*
 * Hands out management-centre services through the platform's ServiceFactory, after its static
 * constructor has registered the implementing type of IPackageService.
 */
using Kingdee.BOS;

namespace Kingdee.BOS.MC.Contracts
{
    /// <summary>
    /// 管理中心服务工厂：把管理中心自己的契约（契约 → "类型,程序集"）登记到平台的服务表
    /// （ServicesContainer 的表是进程内共用的），再由平台的 Kingdee.BOS.Contracts.ServiceFactory 创建实现。
    /// </summary>
    public static class ServiceFactory
    {
        /// <summary>
        /// The static constructor runs once, before the first member call, so the registration is
        /// done before GetService first runs.
        /// </summary>
        static ServiceFactory()
        {
            ServicesContainer map = new ServicesContainer();
            map.Add(typeof(IPackageService).AssemblyQualifiedName, "Kingdee.BOS.DeployService.DeployerService,Kingdee.BOS.DeployService");
        }

        public static T GetService<T>(Context ctx)
        {
            return Kingdee.BOS.Contracts.ServiceFactory.GetService<T>(ctx);
        }

        public static IPackageService GetPackageService(Context ctx)
        {
            return GetService<IPackageService>(ctx);
        }

        public static IMCDataCenterService GetMCDataCenterService(Context ctx)
        {
            return GetService<IMCDataCenterService>(ctx);
        }
    }
}
