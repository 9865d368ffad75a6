/*
 * Creates service objects inside the current process from class names. CreateObject resolves a
 * name through TypesContainer once, keeps the Type in the shared dctComms, and builds a new
 * instance on every call. CloseObject disposes the object if it is IDisposable.
 */
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.Rpc
{
    /// <summary>
    /// 服务端对象的创建通道。服务端类型在本进程中加载（ServicesContainer登记的服务端程序集部署在站点bin下），
    /// 解析到的类型按类名缓存在dctComms中；替换服务端程序集后清空它即重新解析。
    /// </summary>
    public class RemoteCommunication : ICommunication
    {
        /// <summary>
        /// 已解析的服务端类型：类名 -> 类型
        /// </summary>
        public static readonly ConcurrentDictionary<string, Type> dctComms = new ConcurrentDictionary<string, Type>();

        public RemoteCommunication(string url)
        {
            this.ServerUrl = url;
        }

        /// <summary>
        /// 服务器地址（服务在本进程中时为空）
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// 创建服务端对象
        /// </summary>
        public T CreateObject<T>(string sClassName)
        {
            Type type;
            // Two threads that miss at the same time may both resolve the name; the later write
            // overwrites the earlier with the type it resolved.
            if (!dctComms.TryGetValue(sClassName, out type))
            {
                type = TypesContainer.GetOrRegister(sClassName);
                if (type == null)
                {
                    // A failed lookup caches nothing, so the next call tries again.
                    throw new KDException("RemoteCommunication", string.Format("Service class {0} can not be loaded.", sClassName));
                }
                dctComms[sClassName] = type;
            }
            // Needs a public parameterless constructor; the cast throws InvalidCastException if
            // the type is not a T.
            return (T)Activator.CreateInstance(type);
        }

        /// <summary>
        /// 释放服务端对象
        /// </summary>
        public void CloseObject<T>(T closeOjbect)
        {
            IDisposable disposable = closeOjbect as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
