/*
 * Base class for module factories that register and hand out client service proxies. Subclasses
 * implement RegisterService. RegisterProxy maps a proxy type's assembly-qualified name to a type
 * name in the shared ProxyContainer and marks the factory registered. All static GetService<T>
 * overloads end in the three-argument form. That form first makes every unregistered factory
 * register, then takes the proxy from the container, and then asks ServiceGatewayProxy for a route
 * to decide whether the proxy calls a server URL directly (Router) or goes through the agent
 * (Agent). AgentInvoke sends a single call through a new ServiceGatewayProxy.
 */
using System;
using System.Linq;
using Kingdee.BOS.ServiceFacade.BrariRia;

namespace Kingdee.BOS.ServiceFacade.PelvaRaFx
{
    public abstract class AbstractClientProxyFactory
    {
        public abstract void RegisterService(ProxyContainer container);

        /// <param name="publiser">22期新增参数，其意义在于发布方(站点主机)；空值时表示local.</param>
        public ResultInfo<string> AgentInvoke(string service, string method, string publiser, params object[] args) {
            ServiceGatewayProxy proxy = new ServiceGatewayProxy();
            return proxy.AgentInvoke(service, method, publiser, args);
        }

        /// <summary>
        /// Registered becomes true here, and InternalRegProxy skips factories whose Registered is
        /// true. A factory's RegisterService therefore runs again on each GetService&lt;T&gt;
        /// lookup until it calls this.
        /// </summary>
        public void RegisterProxy<T>(string typeName) { 
            
            ClientFactoryManager.Current.ProxyContainer.Add(typeof(T).AssemblyQualifiedName,typeName);
            Registered = true;
        }

        public bool Registered { get; set; }

        #region Static Action

        /// <summary>
        /// Looks the proxy up under the given name with a null URL and without the routing steps of
        /// GetService&lt;T&gt;.
        /// </summary>
        public static IAbstractProxy GetService(string iabstractor, string publisher) {
            return ClientFactoryManager.Current.ProxyContainer.GetService<IAbstractProxy>(iabstractor, null);
        }

        /// <summary>
        /// 基于客户机的M3实体获取 【从0707开始更改，不再需要进行服务注册】
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="publisher">服务访问寻址路径</param>
        /// <returns></returns>
        public static T GetService<T>(string publisher) where T : IAbstractProxy {
            return GetService<T>((Kingdee.BOS.Context)null, publisher);
        }

        /// <summary>
        /// 基于客户机的M3实体获取 【从0707开始更改，不再需要进行服务注册】
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="publisher">服务访问寻址路径</param>
        /// <returns></returns>
        public static T GetService<T>(Kingdee.BOS.Context ctx, string publisher) where T : IAbstractProxy {
            return GetService<T>(ctx, null, publisher);
        }

        /// <summary>
        /// 基于客户机的M3实体获取 【从0707开始更改，不再需要进行服务注册】
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="publisher">服务访问寻址路径</param>
        /// <returns></returns>
        public static T GetService<T>(Kingdee.BOS.Context ctx, string url, string publisher) where T : IAbstractProxy
        {

            InternalRegProxy();   
            //  从容器中获取实例
            T proxy = ClientFactoryManager.Current.ProxyContainer.GetService<T>(typeof(T).AssemblyQualifiedName, url);
            if (proxy == null)
            {
                // A missing registration ends the lookup with a KDException instead of returning
                // null.
                throw new Kingdee.BOS.KDException("???", "instance==null");
            }

            // 提供寻址方案
            ServiceGatewayProxy sgProxy = new ServiceGatewayProxy();
            if (url != null)
            {
                // A URL given by the caller replaces the gateway's HostURL for the route and URI
                // lookups below; with null, the gateway's HostURL is left as it was.
                sgProxy.HostURL = url;
            }
            ServiceRouteItem sri = sgProxy.GetRouteItem(proxy.ServiceName,publisher);
            // With no route item, the proxy is returned with the mode and address it had from the
            // container; a blank server URI also leaves it unchanged.
            if (sri != null && !sri.UseAgent) //当不走Agent转发，那么寻址方案其实只需要获取一个Server的URL地址即可
            { 
                //获取url地址
                string surl = sgProxy.GetServiceUri(ctx,proxy.ServiceName, publisher);
                if (!string.IsNullOrWhiteSpace(surl))
                {
                    proxy.Mode = RouterMode.Router;
                    // Example: x/svc/Foo.Bar.Svc.common.kdsvc loses the suffix and becomes
                    // x/svc/Foo.Bar.Svc. Its last segment splits into Foo, Bar and Svc, and the
                    // last piece is dropped, so ServiceName becomes Foo.Bar and HostURL becomes
                    // x/svc. A segment without dots gives an empty ServiceName.
                    if (surl.EndsWith(".common.kdsvc", StringComparison.OrdinalIgnoreCase))
                    {
                        //截掉后面的标记后缀
                        surl = surl.Substring(0, surl.Length - ".common.kdsvc".Length);
                        //取最后一段做为服务名
                        var array = surl.Substring(surl.LastIndexOf("/") + 1).Split(new char[] { '.' });
                        var newArr = new string[array.Length - 1];
                        for (var i = 0; i < newArr.Length; i++)
                        {
                            newArr[i] = array[i];
                        }
                        proxy.ServiceName = string.Join(".", newArr);
                        //截掉最后一段做为URL
                        proxy.HostURL = surl.Substring(0, surl.LastIndexOf("/"));
                    }
                    else
                    {
                        proxy.HostURL = surl;
                    }
                }
            }
            else if (sri != null && sri.UseAgent)
            {
                // Agent routing only switches the mode; HostURL and ServiceName keep the values
                // from the container.
                proxy.Mode = RouterMode.Agent;
            }
            return proxy;
        }

        /// <summary>
        /// 一次性注册所有模块对应实体的代理接口
        /// </summary>
        private static void InternalRegProxy() {
            // Each factory whose Registered is false registers into the same shared
            // ProxyContainer; the count only lets the loop be skipped when every factory is
            // already registered.
            int remainCnt = ClientFactoryManager.Current.Factories.Where(t => !t.Value.Registered).Count();
            if (remainCnt > 0) {
                foreach (var item in ClientFactoryManager.Current.Factories.Where(t => !t.Value.Registered))
                {
                    item.Value.RegisterService(ClientFactoryManager.Current.ProxyContainer);
                }
            }
        }

        #endregion
    }
}
