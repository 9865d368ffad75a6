/*
 * Keeps loaded assemblies in a thread-safe, case-insensitive map keyed by a name taken from the
 * file each assembly was loaded from. That file name, without folder or extension, passes through
 * GetAssemblyName, which uses the optional handler delegate or else returns the file name itself.
 * The assembly's own simple name or full name becomes the key only when no file name yields one. A
 * newer assembly under the same key replaces the older one.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.AssemblyExtend
{
    /// <summary>
	/// 程序集容器
	/// </summary>
    public class AssemblyFileContainer : IAssemblyContainer
	{
        /// <summary>
        /// 获取程序集名称的委托
        /// </summary>
        public Func<string, string> GeAssemblyNameByFileNameHandler { get; set; }
        /// <summary>
        /// 
        /// </summary>
        private ConcurrentDictionary<string, Assembly> _assemblys;

        /// <summary>
        /// 
        /// </summary>
        public AssemblyFileContainer()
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
            
            // FullName is the starting key and stays the key when Location is empty, as for an
            // assembly not loaded from a file.
            string assemblyName = assembly.FullName;

            string location = assembly.Location;
            string fileName;
            if (!string.IsNullOrEmpty(location))
            {
                // For a copy named private\Foo.3f2a9c1b7d4e.638000000000000000.dll the file name
                // is Foo.3f2a9c1b7d4e.638000000000000000, which becomes the key unchanged when no
                // handler is set.
                fileName = Path.GetFileNameWithoutExtension(location);
                if (!string.IsNullOrEmpty(fileName))
                {
                    assemblyName = this.GetAssemblyName(fileName);
                }
            }
            // A handler that returns null or empty sends the key back to the assembly's simple
            // name here.
            if (string.IsNullOrEmpty(assemblyName))
            {
                AssemblyName name;
                name = assembly.GetName();
                if (name != null && !string.IsNullOrEmpty(name.Name))
                {
                    assemblyName = name.Name;
                }
            }
            
            if (string.IsNullOrEmpty(assemblyName))
            {
                return;
            }

            //验证是否已存在，如果已存在，则先行移除。
            if (_assemblys.TryGetValue(assemblyName, out Assembly ass))
            {
                _assemblys.TryRemove(assemblyName, out ass);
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

            // A lookup by FullName matches only when FullName was the key. The reference check
            // over the stored values also finds assemblies stored under a file-derived key.
            return this.Exists(assembly.FullName) || _assemblys.Values.Contains(assembly);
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
            // The array is a copy taken at call time, unaffected by later changes.
            Assembly[] assemblys = _assemblys.Values.ToArray();
            return assemblys;
        }

		/// <summary>
		/// 
		/// </summary>
		public void Clear()
		{
			this._assemblys.Clear();
		}

        /// <summary>
        /// 通过文件名获取程序集名称
        /// </summary>
        /// <param name="fileName">文件名（不含路径和扩展名）</param>
        /// <returns></returns>
        public virtual string GetAssemblyName(string fileName)
        {
            // A handler, when set, fully replaces the default of using the file name unchanged,
            // and its result is the key AddOrUpdate tries first.
            if (this.GeAssemblyNameByFileNameHandler != null)
            {
                return this.GeAssemblyNameByFileNameHandler(fileName);
            }
            return fileName;
        }
    }

}
