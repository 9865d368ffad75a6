/*
 * Serializes objects to XML strings and back, using XmlSerializer instances cached per type in a
 * concurrent dictionary. The static constructor creates that dictionary along with an empty-prefix
 * namespace set. Serialize writes into a memory stream and decodes the bytes as UTF-8, and
 * Deserialize encodes the input string as UTF-8 and reads it with the same cached serializer.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// xml序列化反序列化工具类
    /// </summary>
    public static class XmlSerializerHelper
    {
        static ConcurrentDictionary<Type, XmlSerializer> _cache = null;
        static XmlSerializerNamespaces _defaultNamespace = null;
        static XmlSerializerHelper()
        {
            // Mapping the empty prefix to the empty namespace makes XmlSerializer leave out the
            // xsi and xsd namespace declarations it would otherwise add to the root element.
            _defaultNamespace = new XmlSerializerNamespaces();
            _defaultNamespace.Add(string.Empty, string.Empty);
            _cache = new ConcurrentDictionary<Type, XmlSerializer>();
        }
        /// <summary>
        /// 获取序列化对象
        /// </summary>
        private static XmlSerializer GetSerializer<T>()
        {
            var type = typeof(T);
            // The factory runs only when the type is not yet cached, so FromTypes is not
            // repeated for cached types.
            return _cache.GetOrAdd(type, t => XmlSerializer.FromTypes(new[] { t }).FirstOrDefault());
        }
        /// <summary>
        /// 将对象序列化成Xml数据
        /// </summary>
        public static string Serialize<T>(T obj)
        {
            using (var stream = new MemoryStream())
            {
                GetSerializer<T>().Serialize(stream, obj, _defaultNamespace);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
        /// <summary>
        /// xml反序列化
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                var result= GetSerializer<T>().Deserialize(stream);
                // A null deserialized object becomes default(T) instead of being cast, so a
                // value-type T gets its zero value rather than an exception.
                return result == null ? default(T) : (T)result;
            }
        }
    }
}
