/*
 * Declares a store of dynamically loaded assemblies. Assemblies can be added or replaced by name,
 * checked by instance or name, fetched, listed or all cleared.
 */
using System.Reflection;

namespace Kingdee.BOS.AssemblyExtend
{
    /// <summary>
    /// 动态加载的程序集容器
    /// </summary>
    public interface IAssemblyContainer
    {
        /// <summary>
        /// 加入或替换（同名）程序集
        /// </summary>
        void AddOrUpdate(Assembly assembly);

        bool Exists(Assembly assembly);

        bool Exists(string assemblyName);

        /// <summary>
        /// 按名称取程序集，没有时为null
        /// </summary>
        Assembly GetAssembly(string assemblyName);

        Assembly[] GetAssemblys();

        void Clear();
    }
}
