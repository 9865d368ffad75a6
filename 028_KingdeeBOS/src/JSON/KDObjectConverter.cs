/*
 * Gives short entry points that send object-to-JSON conversion through JsonConverterHelper with
 * the registered converters. It also converts values already read by a JavaScriptSerializer.
 */
using System;
using System.Web.Script.Serialization;

namespace Kingdee.BOS.JSON
{
    /// <summary>
    /// 对象与JSON文本的转换（使用平台注册的JSON转换器）
    /// </summary>
    public static class KDObjectConverter
    {
        public static string SerializeObject(object value)
        {
            return JsonConverterHelper.Serialize(value, null);
        }

        public static T DeserializeObject<T>(string json)
        {
            // A null json gives null. Casting that null fails for a non-nullable value type T and
            // gives null for reference types.
            return (T)JsonConverterHelper.Deserialize(json, typeof(T), null);
        }

        public static object DeserializeObject(string json, Type type)
        {
            return JsonConverterHelper.Deserialize(json, type, null);
        }

        /// <summary>
        /// 把JavaScriptSerializer读出的值（字典、数组、简单值）转成指定类型
        /// </summary>
        public static object ConvertObjectToType(object value, Type targetType, JavaScriptSerializer serializer)
        {
            // Without a serializer, a new default JavaScriptSerializer is created for each call.
            return (serializer ?? new JavaScriptSerializer()).ConvertToType(value, targetType);
        }
    }
}
