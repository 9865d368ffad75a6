/*
 * Data contract resolver that lets unknown types cross the wire. Writing tries the known-type
 * resolver first; any other type is written under its full name with its assembly name as the
 * namespace. Reading reverses this. For type A.B.Foo in assembly Lib, the wire name is "A.B.Foo"
 * and the namespace is "Lib". It is found in the given assembly or else loaded as "A.B.Foo,Lib".
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace Kingdee.BOS.Rpc
{
    /// <summary>
    /// WCF数据契约的类型解析：已知类型交给缺省解析器；其余类型以“类型全名”为名、“程序集名”为命名空间写出，
    /// 读回时先在给定程序集中找，再按“全名,程序集名”加载。
    /// </summary>
    public class RpcDataContractTypeResolver : DataContractResolver
    {
        private readonly Assembly assembly;

        public RpcDataContractTypeResolver(Assembly assembly)
        {
            this.assembly = assembly;
        }

        public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
        {
            if (knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace))
            {
                return true;
            }
            // Always returns true, so every type can be written, even one that cannot be resolved
            // when read back.
            XmlDictionary dictionary = new XmlDictionary();
            typeName = dictionary.Add(type.FullName);
            typeNamespace = dictionary.Add(type.Assembly.GetName().Name);
            return true;
        }

        public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
        {
            Type type = knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);
            if (type != null)
            {
                return type;
            }
            if (this.assembly != null)
            {
                // Assembly.GetType returns null when the name is not in that assembly, which
                // passes control to the fallback below.
                type = this.assembly.GetType(typeName);
            }
            return type ?? TypesContainer.GetOrRegister(typeName + "," + typeNamespace);
        }
    }
}
