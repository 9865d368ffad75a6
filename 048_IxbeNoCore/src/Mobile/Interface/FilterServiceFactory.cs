/*
 * Creates service instances from a type name: the name is resolved once and cached, and an
 * instance is built only if the resolved type implements or derives from T.
 */
using Kingdee.BOS;
using System;
using System.Collections.Concurrent;

namespace IxbeNo.Core.Mobile.Interface
{
    /// <summary>
    /// 单据过滤器服务工厂类
    /// </summary>
    public class FilterServiceFactory
    {
        /// <summary>
        /// 接口服务类型字典
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> Interface2Type;

        /// <summary>
        /// filterService容器缓存
        /// </summary>
        static FilterServiceFactory()
        {
            Interface2Type = new ConcurrentDictionary<string, Type>();
        }

        /// <summary>
        /// 获取service服务
        /// </summary>
        /// <typeparam name="T">服务类型</typeparam>
        /// <param name="ctx">上下文</param>
        /// <param name="className">服务类型名称</param>
        /// <returns>service服务</returns>
        public static T GetService<T>(Context ctx, string className)
        {
            Type type = Interface2Type.GetOrAdd(className, Type.GetType);
            // Unresolved names and types not assignable to T both fall through to default(T),
            // which is null for reference types.
            if ((type != null) && typeof(T).IsAssignableFrom(type))
            {
                // The resolved type must have a public parameterless constructor for
                // CreateInstance to succeed.
                return (T)Activator.CreateInstance(type);
            }
            return default(T);
        }
    }
}
