/*
 * Maps service interface names to server-side types and hands out cached client proxies for them.
 * A static constructor fills the interface-to-server map from the configured business services,
 * loading each listed assembly from the server Bin folder, and Add can register more pairs later.
 * GetService looks the interface up, creates one proxy through RemoteCommunication on first
 * request and caches it per interface name. When APM is on, it also wraps that proxy in a second
 * cached interception proxy. All three maps are static, so every instance shares them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web.Hosting;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using Kingdee.BOS.Apm;

namespace Kingdee.BOS
{
    /// <summary>
    /// 缓存服务客户端
    /// </summary>
    public class ServicesContainer
    {
        /// <summary>
        /// 服务接口定义与服务端实现关系
        /// </summary>
        private static ConcurrentDictionary<string, string> interfaces2assemblies = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// 缓存的服务接口定义与客户端代理类关系
        /// </summary>
        private static ConcurrentDictionary<string, object> interfaces2objects = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// 缓存的服务接口定义与客户端ApmProxy代理类关系
        /// </summary>
        private static ConcurrentDictionary<string, object> interfaces2interceptorobjects = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// init serverchannel
        /// </summary>
        static ServicesContainer()
        {
            InitServicesContainer();
        }

        /// <summary>
        /// 初始化服务容器
        /// </summary>
        private static void InitServicesContainer()
        {
            Dictionary<string, string> serviceChannel = GetServiceChannel();
            string strPath = string.Empty;

            // Outside IIS the folder comes from the calling assembly's location, switching to the
            // sibling AlleTraServer\Bin when that folder is named AlleTraIDE. Under IIS it is the
            // Bin folder of the application base directory.
            if (!HostingEnvironment.IsHosted)
            {
                // 当前程序集
                Assembly assembly = Assembly.GetCallingAssembly();

                Uri codeBase = new Uri(assembly.CodeBase);
                DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(codeBase.LocalPath));
                if (info.Name.Equals("AlleTraIDE", StringComparison.OrdinalIgnoreCase))
                    strPath = Path.Combine(info.Parent.FullName, "AlleTraServer\\Bin");
                else
                    strPath = info.FullName;
            }
            else
            {
                //MP458480 直接本机IIS电子签名后，部分二开程序不能发布
                strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "Bin");
            }

            foreach (KeyValuePair<string, string> kvp in serviceChannel)
            {
                // Config keys have the form type name, comma, assembly name, and a key with no
                // comma leaves the assembly path empty. For example, the key A.B.Svc,A.B loads
                // A.B.dll from the folder and looks up type A.B.Svc.
                string[] tmp = kvp.Key.Split(',');
                string assemblypath = string.Empty;
                if (tmp.Length > 1)
                    assemblypath = strPath + "\\" + tmp[1] + ".dll";

                var serverAssm = AssemblyUtils.LoadAssembly(assemblypath, false);

                if (serverAssm != null)
                {
                    Type type = serverAssm.GetType(tmp[0]);
                    // The map is keyed by the type's assembly-qualified name. The update delegate
                    // returns the existing value, so if two keys resolve to the same type the
                    // first stays, unlike Add, which overwrites.
                    if (type != null)
                        interfaces2assemblies.AddOrUpdate(type.AssemblyQualifiedName, kvp.Value, (key, value) => value);
                }
            }
        }

        /// <summary>
        /// 从配置文件中获取配置的客户端服务通道
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, string> GetServiceChannel()
        {
            Dictionary<string, string> configs = new Dictionary<string, string>();

            foreach (KeyValuePairElement kvp in KDConfiguration.Current.GetAllBusinessServices())
            {
                // Assigning by key means a repeated key keeps the last value listed.
                configs[kvp.Key] = kvp.Value;
            }
            return configs;
        }

        /// <summary>
        /// 尝试获取已经注册的服务实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="interfaceType">接口类型</param>
        /// <param name="service">服务实例</param>
        /// <returns></returns>
        public bool TryGetRegisteredService<T>(string interfaceType, out T service)
        {
            object obj = null;
            // Only proxies already created by GetService are found here. A registration without a
            // created proxy reports false, and a wrong T fails the cast.
            bool isok = interfaces2objects.TryGetValue(interfaceType, out obj);
            if (isok) service = (T)obj;
            else service = default(T);
            return isok;
        }

        /// <summary>
        /// 通过服务接口类型获取一个客户端的类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="interfaceType">接口类型</param>
        /// <param name="url">访问服务端的url，使用简短路径，</param>
        /// <returns></returns>
        public T GetService<T>(Type interfaceType, string url)
        {
            // Uses the assembly-qualified name, the same key the static initializer and Add(Type,
            // string) store.
            return GetService<T>(interfaceType.AssemblyQualifiedName, url);
        }

        /// <summary>
        /// 通过服务接口名称，获取一个客户端代理实例
        /// </summary>
        /// <typeparam name="T">接口</typeparam>
        /// <param name="interfaceName">接口名</param>
        /// <param name="url">访问服务端的url，使用简短路径，</param>
        /// <returns></returns>
        public T GetService<T>(string interfaceName, string url)
        {
            // The url is used only when the proxy is first created, and later calls for the same
            // name return the cached proxy whatever url they pass. If the factory throws, nothing
            // is cached and the next call tries again.
            T inst = (T)interfaces2objects.GetOrAdd(interfaceName, (inface) =>
            {
                if (!interfaces2assemblies.ContainsKey(inface))
                    throw new KDNotFoundException(string.Format(ResManager.LoadKDString("服务未注册：{0}", "00215190030033296", SubSystemType.SDK), inface));

                string serverType = interfaces2assemblies[inface];
                RemoteCommunication rc = new RemoteCommunication(url);
                return rc.CreateObject<T>(serverType);
            });

            /* 
             * 下面要看一下是否要开启性能监视
             * 如果开启了，则要尝试创建一个动态代理，中间转发一下
             * 如果没有开启，则直接返回即可
             * 
            */
            if (ApmConfig.IsOpenApm())
            {
                try
                {
                    // The interception proxy is built from the concrete type of the cached client
                    // proxy and cached under the same interface name.
                    var retInst = (T)interfaces2interceptorobjects.GetOrAdd(interfaceName,
                        (inface) => ApmProxyHelper.CreateProxy<T>(inst.GetType()));
                    return retInst;
                }
                catch
                {
                    // On failure the plain proxy is stored in the interception map, so later calls
                    // return it directly without trying to build the proxy again.
                    interfaces2interceptorobjects.TryAdd(interfaceName, inst);
                    return inst;
                }
            }
            else
                return inst;
        }


        /// <summary>
        /// 增加服务接口对应的服务端
        /// </summary>
        /// <param name="interfaceName"></param>
        /// <param name="assemblyName"></param>
        public void Add(string interfaceName, string assemblyName) 
        {
            interfaces2assemblies.AddOrUpdate(interfaceName, assemblyName, (key, value) => assemblyName);
        }

        /// <summary>
        ///  增加服务接口对应的服务端
        /// </summary>
        /// <param name="interfaceType"></param>
        /// <param name="assemblyName"></param>
        public void Add(Type interfaceType, string assemblyName)
        {
            interfaces2assemblies.AddOrUpdate(interfaceType.AssemblyQualifiedName, assemblyName, (key, value) => assemblyName);
        }

        /// <summary>
        /// 当前缓存区内缓存的服务接口数量
        /// </summary>
        public int Count
        {
            // Counts created proxies, not registered interfaces.
            get {return interfaces2objects.Count; }
        }
    }
}
