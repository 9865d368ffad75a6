/*
 * Keeps a list of plug-ins of type T that subclasses read through the protected PlugIns property.
 * Registering appends without checking for duplicates. Deregistering removes a plug-in and then
 * disposes it if it implements IDisposable. The bulk and clear-all calls go through the
 * single-item path, so every removal disposes in the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// 插件代理基类
    /// </summary>
    /// <typeparam name="T">插件类型</typeparam>
    public abstract class AbstractPlugInProxy<T>
    {
        /// <summary>
        /// Created in the constructor and never reassigned, so PlugIns is never null.
        /// </summary>
        private List<T> plugIns;

        /// <summary>
        /// 已注册的插件集合
        /// </summary>
        protected List<T> PlugIns
        {
            get { return plugIns; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public AbstractPlugInProxy()
        {
            plugIns = new List<T>();
        }

        /// <summary>
        /// 批量注册插件
        /// </summary>
        public void RegisterPlugIns(IEnumerable<T> list)
        {
            plugIns.AddRange(list);
        }

        /// <summary>
        /// 注册插件
        /// </summary>
        public void RegisterPlugIn(T plugIn)
        {
            PlugIns.Add(plugIn);
        }

        /// <summary>
        /// 注销插件，可释放的插件同时释放
        /// </summary>
        public void DeregisterPlugIn(T plugIn)
        {
            // A plug-in that is not in the list is ignored and is not disposed.
            if (PlugIns.Contains(plugIn))
            {
                // List.Remove takes out only the first occurrence, so a plug-in registered twice
                // leaves one copy behind.
                PlugIns.Remove(plugIn);
                IDisposable disposable = plugIn as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// 批量注销插件
        /// </summary>
        public void DeregisterPlugIns(IEnumerable<T> list)
        {
            // Snapshot first, because DeregisterAll passes PlugIns itself and removing from a List
            // while enumerating it throws InvalidOperationException.
            List<T> items = list.ToList();
            foreach (T item in items)
            {
                DeregisterPlugIn(item);
            }
        }

        /// <summary>
        /// 注销全部插件
        /// </summary>
        public void DeregisterAll()
        {
            DeregisterPlugIns(PlugIns);
        }
    }
}
