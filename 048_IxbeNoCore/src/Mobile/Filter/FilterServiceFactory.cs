/*
 * Resolves a type by name, caches that lookup per name, and creates an instance only when the type
 * can be assigned to the requested service type; otherwise it returns the default of T.
 */
using Kingdee.BOS;
using System;
using System.Collections.Concurrent;

namespace IxbeNo.Core.Mobile.Filter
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
        /// 获取filterService服务
        /// </summary>
        /// <typeparam name="T">filterService服务类型</typeparam>
        /// <param name="ctx">上下文</param>
        /// <param name="className">filterService类型名称</param>
        /// <returns>filterService服务</returns>
        public static T GetService<T>(Context ctx, string className)
        {
            // GetOrAdd calls Type.GetType once for each new name and caches the result, including
            // null for names that do not resolve.
            Type type = Interface2Type.GetOrAdd(className, Type.GetType);
            if ((type != null) && typeof(T).IsAssignableFrom(type))
            {
                // CreateInstance needs a public parameterless constructor on the resolved type.
                return (T)Activator.CreateInstance(type);
            }
            return default(T);
        }
    }
}
