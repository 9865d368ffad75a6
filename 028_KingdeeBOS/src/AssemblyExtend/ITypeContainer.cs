/*
 * Declares a store of types that can be added or replaced, checked, fetched by name, listed whole,
 * or filtered to those that implement an interface.
 */
using System;

namespace Kingdee.BOS.AssemblyExtend
{
    /// <summary>
    /// 类型容器
    /// </summary>
    public interface ITypeContainer
    {
        void AddOrUpdate(Type type);

        bool Exists(Type type);

        bool Exists(string typeName);

        Type GetType(string typeName);

        Type[] GetAllTypes();

        /// <summary>
        /// 实现了指定接口的类型
        /// </summary>
        Type[] GetTypes(Type interfaceType);
    }
}
