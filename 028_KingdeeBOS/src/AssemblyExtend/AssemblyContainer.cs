/*
 * Keeps loaded assemblies in a thread-safe map keyed by simple assembly name, ignoring case. At
 * most one assembly per name is held, and a newer one replaces an older one. Lookups by name or by
 * assembly use the same key rule, and GetAssemblys returns a snapshot array.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.AssemblyExtend
{
	/// <summary>
	/// 程序集容器
	/// </summary>
    public class AssemblyContainer : IAssemblyContainer
	{
        /// <summary>
        /// 
        /// </summary>
        private ConcurrentDictionary<string, Assembly> _assemblys;

        /// <summary>
        /// 
        /// </summary>
        public AssemblyContainer()
		{
            this._assemblys = new ConcurrentDictionary<string, Assembly>(StringComparer.InvariantCultureIgnoreCase);
		}

        /// <summary>
        /// 添加或更新程序集（存在就更新，不存在就添加）
        /// </summary>
        /// <param name="assembly"></param>
        public void AddOrUpdate(Assembly assembly)
        {
            if (assembly == null)
            {
                return;
            }
            // The key is the simple name from GetName, falling back to FullName only when that
            // name is empty. For example, two loaded copies of Foo.dll both report the simple name
            // Foo, share one key, and the one added second wins.
            string assemblyName = assembly.FullName;
            AssemblyName name = assembly.GetName();
            if (name != null && !string.IsNullOrEmpty(name.Name))
            {
                assemblyName = name.Name;
            }

            if (string.IsNullOrEmpty(assemblyName))
            {
                return;
            }
            
            //验证是否已存在，如果已存在，则先行移除。
            if (_assemblys.TryGetValue(assemblyName, out Assembly ass))
            {
                _assemblys.TryRemove(assemblyName ,out ass);
            }

            _assemblys.TryAdd(assemblyName, assembly);
        }

        /// <summary>
        /// 是否已存在 
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        public bool Exists(Assembly assembly)
        {
            if (assembly == null)
            {
                return false;
            }

            AssemblyName name = assembly.GetName();
            if (name != null && !string.IsNullOrEmpty(name.Name))
            {
                // Uses the same key that AddOrUpdate used, so a check right after adding the same
                // assembly returns true.
                return this.Exists(name.Name);
            }
            return this.Exists(assembly.FullName);
        }

        /// <summary>
        /// 是否已存在
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <returns></returns>
        public bool Exists(string assemblyName)
        {
            if (string.IsNullOrEmpty(assemblyName))
            {
                return false;
            }

            if (_assemblys.TryGetValue(assemblyName, out Assembly assembly))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取程序集
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <returns></returns>
        public Assembly GetAssembly(string assemblyName)
        {
            // A null or empty name is answered with null rather than passed to the dictionary.
            if (string.IsNullOrEmpty(assemblyName))
            {
                return null;
            }

            if (_assemblys.TryGetValue(assemblyName, out Assembly assembly))
            {
                return assembly;
            }
            return null;
        }

        /// <summary>
        /// 获取所有的程序集
        /// </summary>
        /// <returns></returns>
        public Assembly[] GetAssemblys()
        {
            // The array is a copy taken at call time, so later adds or a Clear do not change it.
            Assembly[] assemblys = _assemblys.Values.ToArray();
            return assemblys;
        }

		/// <summary>
        /// 清空所有程序集
		/// </summary>
		public void Clear()
		{
            _assemblys.Clear();
		}
	}

}
