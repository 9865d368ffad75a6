/*
 * Hands out service contract instances from one static ServicesContainer shared by all callers.
 * The static constructor fills the container once with seven contract-to-implementation mappings,
 * guarded by the notRegistered flag. A request flows from the public GetService<T>(ctx), which
 * takes the server address from ctx.ServerUrl, through the private url overload to the container
 * lookup. It ends in a KDException if no instance comes back. CloseService disposes a returned
 * instance when it implements IDisposable.
 */
namespace Kingdee.BOS.Mobile.Contract
{
    using global::Kingdee.BOS;
    using global::Kingdee.BOS.BusinessEntity.Mobile;
    using global::Kingdee.BOS.Core.DynamicForm;
    using global::Kingdee.BOS.Core.Metadata;
    using global::Kingdee.BOS.Log;
    using global::Kingdee.BOS.Mobile.Business;
    using global::Kingdee.BOS.Mobile.Common;
    using global::Kingdee.BOS.Mobile.DataEnties;
    using global::Kingdee.BOS.Mobile.Push;
    using global::Kingdee.BOS.Mobile.Stat;
    using global::Kingdee.BOS.Orm;
    using global::Kingdee.BOS.Orm.DataEntity;
    using global::Kingdee.BOS.Rpc;
    using System;
    using System.ServiceModel;

    /// <summary>
    /// WCF服务工厂，各模块的WCF替代工厂继承自它
    /// 通过类工厂来生成WCF服务
    /// </summary>
    public class ServiceFactory
    {
        /// <summary>
        /// 存储服务映射器
        /// </summary>
        public static ServicesContainer _mapServer = new ServicesContainer();

        /// <summary>
        /// 是否尚未注册
        /// </summary>
        private static bool notRegistered = true;

        /// <summary>
        /// Runs once, before any static member of this class is first used, so the mappings are
        /// normally in place before the first GetService call.
        /// </summary>
        static ServiceFactory()
        {
            // Static field initializers run before this body, so _mapServer already exists when
            // RegisterService adds to it.
            RegisterService();
        }

        /// <summary>
        /// 获取WCF服务对象
        /// </summary>
        /// <typeparam name="T">服务</typeparam>
        /// <param name="ctx">上下文</param>
        /// <returns>实例化的服务</returns>
        public static T GetService<T>(Context ctx)
        {
            if (ctx == null)
            {
                throw new Exception("{ctx == null}");
            }
            // The target address always comes from the context, so public callers never pass a URL
            // themselves.
            return GetService<T>(ctx, ctx.ServerUrl);
        }

        /// <summary>
        /// 获取WCF服务对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="url">目标服务器地址</param>
        /// <typeparam name="T">服务</typeparam>
        /// <returns>实例化的服务</returns>
        private static T GetService<T>(Context ctx, string url)
        {
            if (ctx == null)
            {
                throw new Exception("{ctx == null}");
            }
            return GetService<T>(url);
        }

        /// <summary>
        /// 获取WCF服务对象
        /// </summary>
        /// <typeparam name="Tservice">服务</typeparam>
        /// <param name="url">目标服务器地址</param>
        /// <returns>实例化的服务</returns>
        private static Tservice GetService<Tservice>(string url)
        {
            // This is normally already false after the static constructor, so the check only
            // registers again if the flag is still set.
            if (notRegistered)
            {
                RegisterService();
            }
            var type = typeof(Tservice);
            // The container is queried with the contract's assembly-qualified name and the target
            // url. This name matches the key produced by typeof(...) in the Add calls below.
            var service = _mapServer.GetService<Tservice>(type.AssemblyQualifiedName, url);
            if (service == null)
            {
                // A null from the container is turned into an exception here, so callers of
                // GetService never receive null.
                throw new KDException("???", "instance==null");
            }
            return service;
        }

        /// <summary>
        /// close服务对象
        /// </summary>
        /// <param name="service">服务</param>
        public static void CloseService(object service)
        {
            // The as cast yields null both for a null argument and for an object that is not
            // IDisposable, and both cases are skipped without error.
            var client = service as IDisposable;
            if (client != null)
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// 注册WCF服务
        /// </summary>
        private static void RegisterService()
        {
            // Each contract is paired with an implementation type name in
            // "Namespace.Type,Assembly" form. The flag is cleared only after all seven Add calls
            // have finished.
            if (notRegistered)
            {
                _mapServer.Add(typeof(IMobileService), "Kingdee.BOS.Mobile.App.Core.MobileService,Kingdee.BOS.Mobile.App.Core");
                _mapServer.Add(typeof(ICRMMobileService), "Kingdee.BOS.Mobile.App.Core.CRMMobileService,Kingdee.BOS.Mobile.App.Core");
                _mapServer.Add(typeof(IPushNotificationService), "Kingdee.BOS.Mobile.App.Core.PushNotificationService,Kingdee.BOS.Mobile.App.Core");
                _mapServer.Add(typeof(IToolsService), "Kingdee.BOS.Mobile.App.Core.ToolsService,Kingdee.BOS.Mobile.App.Core");
                _mapServer.Add(typeof(IWorkFlowStatService), "Kingdee.BOS.Mobile.App.Core.WorkFlowStatService,Kingdee.BOS.Mobile.App.Core");
                _mapServer.Add(typeof(IDingDingService), "Kingdee.BOS.Mobile.App.Core.DingDingService,Kingdee.BOS.Mobile.App.Core");
                _mapServer.Add(typeof(IOtherOpenService), "Kingdee.BOS.Mobile.App.Core.OtherOpenService,Kingdee.BOS.Mobile.App.Core");
                notRegistered = false;
            }
        }

        /// <summary>
        /// 获取 MobileService
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>服务</returns>
        public static IMobileService GetMobileService(Context ctx)
        {
            // Shortcut for GetService<IMobileService>, so it shares that method's null-context
            // check and its exception when no instance is found.
            return GetService<IMobileService>(ctx);
        }

        /// <summary>
        /// 获取 CRMMobileService
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>服务</returns>
        public static ICRMMobileService GetCRMMobileService(Context ctx)
        {
            // Same as GetMobileService, but for the CRM activity contract.
            return GetService<ICRMMobileService>(ctx);
        }
        
    }
}
