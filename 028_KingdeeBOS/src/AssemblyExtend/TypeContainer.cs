/*
 * Holds a set of types keyed by full name, compared case-insensitively, and answers lookups and
 * interface queries over them. AddOrUpdate stores a type and replaces any earlier type with the
 * same full name. Every read works on the current contents of a concurrent dictionary.
 */
using Kingdee.BOS.Log;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.AssemblyExtend
{
    public class TypeContainer:ITypeContainer
    {
        /// <summary>
        /// Key is Type.FullName, so "Foo.Bar" and "foo.bar" name the same entry.
        /// </summary>
        private ConcurrentDictionary<string, Type> _types;
        public TypeContainer()
        {
            _types = new ConcurrentDictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 增加或修改类型
        /// </summary>
        /// <param name="type"></param>
        public void AddOrUpdate(Type type)
        {
            if (type==null)
            {
                return;
            }
            var typeFullName = type.FullName;
            // Types whose FullName is null or empty are never stored.
            if (string.IsNullOrEmpty(typeFullName))
            {
                return;
            }
            Type tpe;
            // Removing and then adding means the newest type with a given full name replaces the
            // one stored before.
            if(_types.TryGetValue(typeFullName,out tpe))
            {
                _types.TryRemove(typeFullName, out tpe);
            }
            _types.TryAdd(typeFullName, type);
        }
        /// <summary>
        /// 是否已经存在类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool Exists(Type type)
        {
            if (type==null)
            {
                return false;
            }
            return Exists(type.FullName);
        }
        /// <summary>
        /// 是否已经存在类型
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public bool Exists(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return false;
            }
            Type type;
            if (_types.TryGetValue(typeName, out type))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取类型
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public Type GetType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            Type type;
            if(_types.TryGetValue(typeName, out type))
            {
                return type;
            }
            return null;
        }
        /// <summary>
        /// 获取所有类型
        /// </summary>
        /// <returns></returns>
        public Type[] GetAllTypes()
        {
            // Returns a snapshot array; later adds do not change it.
            var type= _types.Values.ToArray();
            return type;
        }
        /// <summary>
        /// 获取实现了指定接口的类型
        /// </summary>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        public Type[] GetTypes(Type interfaceType)
        {
            // A null argument gives null, but a non-null one with no matches gives an empty array.
            if (interfaceType == null)
            {
                return null;
            }
            List<Type> result = new List<Type>();
            var allTypes = _types.Values.ToList();
            foreach (var item in allTypes)
            {
                    var interfaces = item.GetInterfaces();
                    // Only the listed interfaces are compared, by exact equality. A class passed
                    // as interfaceType matches nothing, and an open generic interface does not
                    // match its closed forms.
                    if (interfaces != null && interfaces.Any(c => c == interfaceType))
                    {
                        result.Add(item);
                    }
            }
            return result.ToArray();
        }
    }
}
