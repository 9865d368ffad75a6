/*
 * Keeps one instance of T per data center in a thread-safe dictionary keyed by DBId, ignoring
 * case. Both overloads that take a Context check it for null and then pass its DBId to the string
 * overloads, which reject empty ids. Get returns default(T) for an id that has never been set.
 */
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.DataCenterContainer
{
    /// <summary>
    /// 按数据中心存储实例的容器
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class DataCenterContainer<T>
    {
        private ConcurrentDictionary<string, T> _instacnes;

        public DataCenterContainer()
        {
            // Keys ignore case under the invariant culture, so "DC1" and "dc1" share one entry.
            _instacnes = new ConcurrentDictionary<string, T>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 获取指定上下文所在数据中心的实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public T Get(Context ctx)
        {
            if (ctx == null)
            {
                // A null context raises ArgumentException rather than ArgumentNullException.
                throw new ArgumentException("the parameter 'ctx' is null");
            }
            return Get(ctx.DBId);
        }

        /// <summary>
        /// 获取指定数据中心的实例
        /// </summary>
        /// <param name="dbId"></param>
        /// <returns></returns>
        public T Get(string dbId)
        {
            if (string.IsNullOrEmpty(dbId))
            {
                throw new ArgumentException("the parameter 'dbId' is null or empty");
            }
            T instance;
            if (_instacnes.TryGetValue(dbId, out instance))
            {
                return instance;
            }
            // For reference types an unknown id gives null, so callers must check the result.
            return default(T);
        }

        /// <summary>
        /// 为指定上下文所在数据中心设置实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="instance"></param>
        public void AddOrUpdate(Context ctx, T instance)
        {
            if (ctx == null)
            {
                throw new ArgumentException("the parameter 'ctx' is null");
            }
            AddOrUpdate(ctx.DBId, instance);
        }

        /// <summary>
        /// 为指定数据中心设置实例
        /// </summary>
        /// <param name="dbId"></param>
        /// <param name="instance"></param>
        public void AddOrUpdate(string dbId, T instance)
        {
            if (string.IsNullOrEmpty(dbId))
            {
                throw new ArgumentException("the parameter 'dbId' is null or empty");
            }
            // An existing entry is replaced outright; its old value is not passed on or disposed.
            _instacnes.AddOrUpdate(dbId, instance, (key, oldValue) => instance);
        }
    }
}
