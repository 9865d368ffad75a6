/*
 * Maps proxy interface names to the assembly-qualified names of proxy classes, and builds a new
 * proxy for each lookup. Both maps are concurrent, so registration and lookup can run on different
 * threads. Each class is resolved once and then cached by its name.
 */
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.ServiceFacade.PelvaRa;

namespace Kingdee.BOS.ServiceFacade.PelvaRaFx
{
    /// <summary>
    /// 客户端代理容器：代理接口（程序集限定名）与实现它的代理类（程序集限定名）的对应关系；
    /// 每次取用都新建一个代理实例，因为取用方会改写代理的路由模式、服务名与地址
    /// </summary>
    public class ProxyContainer
    {
        private ConcurrentDictionary<string, string> interfaces2types = new ConcurrentDictionary<string, string>();

        private ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// 登记代理接口对应的代理类；同一接口再次登记时以后者为准
        /// </summary>
        public void Add(string interfaceName, string typeName)
        {
            // Setting through the indexer overwrites an earlier entry without error.
            interfaces2types[interfaceName] = typeName;
        }

        public void Add(Type interfaceType, string typeName)
        {
            this.Add(interfaceType.AssemblyQualifiedName, typeName);
        }

        /// <summary>
        /// 新建接口登记的代理；url 不为空时作为代理的服务地址。接口未登记时返回默认值，由调用方报错
        /// </summary>
        public T GetService<T>(string interfaceName, string url)
        {
            string typeName;
            if (string.IsNullOrWhiteSpace(interfaceName) || !interfaces2types.TryGetValue(interfaceName, out typeName))
            {
                return default(T);
            }
            // With throwOnError true, a class name that cannot be loaded throws here instead of
            // caching null. CreateInstance needs a public parameterless constructor, and the cast
            // throws if the class does not implement T.
            Type type = types.GetOrAdd(typeName, name => Type.GetType(name, true));
            T proxy = (T)Activator.CreateInstance(type);
            BaseServiceProxy serviceProxy = proxy as BaseServiceProxy;
            // The URL is applied only to proxies that derive from BaseServiceProxy.
            if (serviceProxy != null && !string.IsNullOrWhiteSpace(url))
            {
                serviceProxy.HostURL = url;
            }
            return proxy;
        }
    }
}
