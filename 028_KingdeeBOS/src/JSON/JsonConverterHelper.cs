/*
 * Holds the platform's set of Json.NET converters and wraps serialization and deserialization.
 * Callers who pass no converters get the registered ones, filtered by CanRead or CanWrite. The set
 * is registered through InitJsonConverters. If nothing is registered when first needed, Converters
 * runs KDDynamicObjectJsonConvertHelper's static constructor, which registers it. HasReadConverter
 * and HasWriteConverter let one converter ask whether another can handle a type, with a per-thread
 * guard against converters asking each other in a loop. The remaining helpers check attributes,
 * set properties by reflection and build type-name strings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.JSON
{
    /// <summary>
    /// 平台JSON转换器的登记和使用：转换器集合由KDDynamicObjectJsonConvertHelper初始化时登记，
    /// 序列化、反序列化未指定转换器时用登记的转换器。
    /// </summary>
    public static class JsonConverterHelper
    {
        /// <summary>
        /// The bag is stored as given, not copied, so converters added to it later are seen by
        /// later calls.
        /// </summary>
        private static ConcurrentBag<JsonConverter> converters;

        /// <summary>
        /// 由SetToWithInstClassNameAttr登记、按带JsonWithInstClassName处理的类型
        /// </summary>
        private static readonly ConcurrentDictionary<Type, bool> withInstClassNameTypes = new ConcurrentDictionary<Type, bool>();

        /// <summary>
        /// 本线程正在判断CanConvert的转换器，避免转换器之间相互询问时无限递归
        /// </summary>
        [ThreadStatic]
        private static HashSet<JsonConverter> checking;

        /// <summary>
        /// 登记平台的转换器集合
        /// </summary>
        public static void InitJsonConverters(ConcurrentBag<JsonConverter> cvrs)
        {
            converters = cvrs;
        }

        private static IEnumerable<JsonConverter> Converters
        {
            get
            {
                if (converters == null)
                {
                    // The static constructor of the helper registers the platform converters.
                    RuntimeHelpers.RunClassConstructor(typeof(KDDynamicObjectJsonConvertHelper).TypeHandle);
                }
                // If the static constructor still registered nothing, an empty sequence is used
                // instead of null.
                return (IEnumerable<JsonConverter>)converters ?? new JsonConverter[0];
            }
        }

        /// <summary>
        /// The JSON text as a T, read with the registered converters (a JSONObject or JSONArray by its own parser, so
        /// nested objects come back as JSONObject/JSONArray); default(T) for blank text.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            if (typeof(T) == typeof(JSONObject))
            {
                // JSONObject and JSONArray bypass Json.NET and use their own parsers, so the
                // registered converters play no part for them.
                return (T)(object)JSONObject.Parse(json);
            }
            if (typeof(T) == typeof(JSONArray))
            {
                return (T)(object)JSONArray.Parse(json);
            }
            return JsonConvert.DeserializeObject<T>(json, GetReadConverters());
        }

        public static JsonConverter[] GetAllConverters()
        {
            return Converters.ToArray();
        }

        public static JsonConverter[] GetReadConverters()
        {
            return Converters.Where(c => c.CanRead).ToArray();
        }

        /// <summary>
        /// 给定转换器中可读的；没有给出时用登记的
        /// </summary>
        public static JsonConverter[] GetReadConverters(JsonConverter[] jsonConverters)
        {
            // An empty array is treated like null. Passing new JsonConverter[0] therefore still
            // uses the registered converters rather than none.
            return jsonConverters == null || jsonConverters.Length == 0 ? GetReadConverters() : jsonConverters.Where(c => c.CanRead).ToArray();
        }

        public static JsonConverter[] GetReadConverters(JsonSerializer serializer)
        {
            // A serializer that has no converters of its own also falls back to the registered
            // set.
            return GetReadConverters(serializer == null ? null : serializer.Converters.ToArray());
        }

        public static JsonConverter[] GetWriteConverters()
        {
            return Converters.Where(c => c.CanWrite).ToArray();
        }

        public static JsonConverter[] GetWriteConverters(JsonConverter[] jsonConverters)
        {
            return jsonConverters == null || jsonConverters.Length == 0 ? GetWriteConverters() : jsonConverters.Where(c => c.CanWrite).ToArray();
        }

        public static JsonConverter[] GetWriteConverters(JsonSerializer serializer)
        {
            return GetWriteConverters(serializer == null ? null : serializer.Converters.ToArray());
        }

        /// <summary>
        /// 除curCvr和excludeCvrTypes中的类型以外，是否还有登记的转换器能读该类型
        /// </summary>
        public static bool HasReadConverter(Type objectType, JsonConverter curCvr, Type[] excludeCvrTypes = null)
        {
            return HasConverter(objectType, curCvr, excludeCvrTypes, true);
        }

        /// <summary>
        /// 除curCvr和excludeCvrTypes中的类型以外，是否还有登记的转换器能写该类型
        /// </summary>
        public static bool HasWriteConverter(Type objectType, JsonConverter curCvr, Type[] excludeCvrTypes = null)
        {
            return HasConverter(objectType, curCvr, excludeCvrTypes, false);
        }

        private static bool HasConverter(Type objectType, JsonConverter curCvr, Type[] excludeCvrTypes, bool read)
        {
            // The field is ThreadStatic, so it starts out null on each thread and is created here
            // on that thread's first call.
            if (checking == null)
            {
                checking = new HashSet<JsonConverter>();
            }
            // curCvr stays in this thread's checking set while its question runs, so converters
            // that ask again from inside CanConvert are skipped rather than asked back. added is
            // false when curCvr was already in the set, so only the call that added it removes it.
            bool added = curCvr != null && checking.Add(curCvr);
            try
            {
                foreach (JsonConverter cvr in Converters)
                {
                    if (cvr == curCvr || checking.Contains(cvr) || (read ? !cvr.CanRead : !cvr.CanWrite))
                    {
                        continue;
                    }
                    // Another instance of the asking converter's own class is skipped as well, so
                    // a converter cannot answer for itself through a second instance.
                    if (curCvr != null && cvr.GetType() == curCvr.GetType())
                    {
                        continue;
                    }
                    if (excludeCvrTypes != null && excludeCvrTypes.Contains(cvr.GetType()))
                    {
                        continue;
                    }
                    // The first match wins. CanConvert may itself call back into HasConverter, and
                    // the checking set cuts that call short.
                    if (cvr.CanConvert(objectType))
                    {
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                if (added)
                {
                    checking.Remove(curCvr);
                }
            }
        }

        /// <summary>
        /// 类型（或其基类、接口）上是否有该特性；JsonWithInstClassName也认登记过的类型
        /// </summary>
        public static bool HasClassAttribute(Type clsType, Type attribType)
        {
            if (clsType == null || attribType == null)
            {
                return false;
            }
            // Here only the exact registered type matches. Subclasses of a registered type pass
            // only if they carry the attribute themselves.
            if (attribType == typeof(JsonWithInstClassNameAttribute) && withInstClassNameTypes.ContainsKey(clsType))
            {
                return true;
            }
            // inherit true also finds the attribute on base classes. Interfaces are checked
            // separately because attribute inheritance does not follow interfaces.
            if (clsType.GetCustomAttributes(attribType, true).Length > 0)
            {
                return true;
            }
            return clsType.GetInterfaces().Any(i => i.GetCustomAttributes(attribType, true).Length > 0);
        }

        /// <summary>
        /// 让类型按带JsonWithInstClassName特性处理（序列化时写出实例的类型名）
        /// </summary>
        public static bool SetToWithInstClassNameAttr(Type targetType)
        {
            // TryAdd returns false for an already registered type, and null is rejected first. The
            // result therefore tells whether this call did the registering.
            return targetType != null && withInstClassNameTypes.TryAdd(targetType, true);
        }

        public static bool HasPropertyAttribute(PropertyInfo pi, Type attribType, bool inherit = true)
        {
            return pi != null && attribType != null && pi.GetCustomAttributes(attribType, inherit).Length > 0;
        }

        public static bool HasPropertyAttribute<T>(PropertyInfo pi, out T attr, bool inherit = true)
        {
            attr = default(T);
            if (pi == null)
            {
                return false;
            }
            object found = pi.GetCustomAttributes(typeof(T), inherit).FirstOrDefault();
            if (found == null)
            {
                return false;
            }
            attr = (T)found;
            return true;
        }

        /// <summary>
        /// 按名称给实例的可写属性赋值，值（JSON文本、JToken或其他对象）转成属性的类型；
        /// 没有此属性或转换失败时返回false
        /// </summary>
        public static bool SetPropertyValue(object targetInst, string propName, object propVal, JsonConverter[] cvrs)
        {
            if (targetInst == null || string.IsNullOrEmpty(propName))
            {
                return false;
            }
            // NonPublic is included, so private and internal properties that have a setter can be
            // set too.
            PropertyInfo pi = targetInst.GetType().GetProperty(propName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (pi == null || !pi.CanWrite)
            {
                return false;
            }
            try
            {
                // Errors from converting the value and exceptions from the setter both end up as
                // false.
                pi.SetValue(targetInst, Deserialize(propVal, pi.PropertyType, cvrs), null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 类型名：全名，withAsm为true时加“,程序集名”
        /// </summary>
        public static string GetInstTypeAsmStr(Type valueType, bool withAsm = true)
        {
            if (valueType == null)
            {
                return null;
            }
            // For a type N.T in assembly A this gives "N.T,A" with withAsm, and "N.T" without it.
            return withAsm ? valueType.FullName + "," + valueType.Assembly.GetName().Name : valueType.FullName;
        }

        /// <summary>
        /// 把带程序集完整名称的类型名简化为“全名,程序集名”（去掉版本等），excludeAsm为true时只留全名
        /// </summary>
        public static string GetInstTypeAsmStr(string typeName, bool excludeAsm = false)
        {
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return typeName;
            }
            string name = typeName.Trim();
            int genericEnd = name.LastIndexOf(']');
            // The search for a comma starts after the last ']', which skips commas inside generic
            // arguments. For example, "N.L`1[[N.T, A]], B, Culture=neutral" splits into
            // "N.L`1[[N.T, A]]" and the rest.
            int comma = name.IndexOf(',', genericEnd < 0 ? 0 : genericEnd);
            if (comma < 0)
            {
                // With no comma, the name has no assembly part and is returned trimmed.
                return name;
            }
            string fullName = name.Substring(0, comma).Trim();
            if (excludeAsm)
            {
                return fullName;
            }
            // Only the first part after the comma is kept, which drops version, culture and key
            // tokens. In the example above the result is "N.L`1[[N.T, A]],B".
            string asm = name.Substring(comma + 1).Split(',')[0].Trim();
            return string.IsNullOrEmpty(asm) ? fullName : fullName + "," + asm;
        }

        /// <summary>
        /// url（小写）中是否含有关键字：含有标为排除（!开头登记）的关键字时为false，否则含有任一关键字时为true
        /// </summary>
        public static bool ExistKeyWords(string lurl, ConcurrentDictionary<string, bool> keywords)
        {
            if (string.IsNullOrEmpty(lurl) || keywords == null)
            {
                return false;
            }
            bool found = false;
            foreach (KeyValuePair<string, bool> kw in keywords)
            {
                // Matching is plain case-sensitive Contains. Any matching excluded keyword returns
                // false whatever its order. For example, {"api":true,"login":false} with
                // "/api/login" gives false, and with "/api/list" gives true.
                if (lurl.Contains(kw.Key))
                {
                    if (!kw.Value)
                    {
                        return false;
                    }
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// 把值转成目标类型：已是该类型时原样返回；JToken、JSON文本按转换器反序列化；其余先序列化再反序列化
        /// </summary>
        public static object Deserialize(object tmpObj, Type targetType, JsonConverter[] converters = null)
        {
            if (tmpObj == null || targetType == null)
            {
                return null;
            }
            if (targetType.IsInstanceOfType(tmpObj))
            {
                // A value that already has the target type is returned as the same instance.
                return tmpObj;
            }
            JsonConverter[] cvrs = GetReadConverters(converters);
            JToken token = tmpObj as JToken;
            if (token != null)
            {
                // A JToken is converted directly with a serializer built from the read converters.
                return token.ToObject(targetType, JsonSerializer.Create(new JsonSerializerSettings { Converters = cvrs }));
            }
            string text = tmpObj as string;
            if (text != null)
            {
                // Text is parsed as JSON for the target type, so "5" becomes 5 for an int target.
                // A string target never gets here, because of the check above.
                return Deserialize(text, targetType, cvrs);
            }
            // Any other object makes a round trip: it is written to JSON and read back as the
            // target type, for example a dictionary read into a class with matching properties.
            // The writing side uses the registered write converters even when converters were
            // passed in.
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(tmpObj, GetWriteConverters()), targetType, cvrs);
        }

        public static object Deserialize(string jsonStr, Type targetType, JsonConverter[] converters = null)
        {
            if (jsonStr == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject(jsonStr, targetType, GetReadConverters(converters));
        }

        public static string Serialize(object value, JsonConverter[] converters = null)
        {
            return JsonConvert.SerializeObject(value, GetWriteConverters(converters));
        }
    }
}
