/*
 * Wraps Newtonsoft.Json serialization and deserialization. The null-skipping serializer reuses one
 * settings object built once in the static constructor. Both serialize methods either let
 * serializer exceptions propagate or, when asked, turn any failure into an empty string.
 */
using Newtonsoft.Json;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// JSON工具类
    /// </summary>
    public static class JsonUtil
    {
        /// <summary>
        /// Settings that leave out members whose value is null; created once and shared by every
        /// SerializeWithOutNull call.
        /// </summary>
        static readonly JsonSerializerSettings nullSetting;

        static JsonUtil()
        {

            nullSetting = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
        }
        /// <summary>
        /// 将指定的对象转为JSON字符串
        /// </summary>
        /// <param name="value">指定的对象</param>
        /// <param name="throwException">是否抛出异常</param>
        /// <returns>JSON字符串或空</returns>
        public static string Serialize(object value, bool throwException = true)
        {
            if (throwException)
            {
                return JsonConvert.SerializeObject(value);
            }
            else
            {
                // Any exception from the serializer is swallowed here and shows up only as an
                // empty string, which callers cannot tell apart from other failures.
                try
                {
                    return JsonConvert.SerializeObject(value);
                }
                catch
                {
                    return string.Empty;
                }
            }

        }


        /// <summary>
        /// 将指定的对象转为JSON字符串
        /// </summary>
        /// <param name="value">指定的对象</param>
        /// <param name="throwException">是否抛出异常</param>
        /// <returns>不包含null属性的JSON字符串或空</returns>
        public static string SerializeWithOutNull(object value, bool throwException = true)
        {
            if (throwException)
            {
                // Formatting.None gives compact single-line JSON, the same layout as the plain
                // Serialize overload.
                return JsonConvert.SerializeObject(value, Formatting.None, nullSetting);
            }
            else
            {
                try
                {
                    return JsonConvert.SerializeObject(value, Formatting.None, nullSetting);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }


        /// <summary>
        /// 将Json反序列化成指定的对象类型
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="value">用于反序列化的Json字符串</param>
        /// <returns>反序列化到指定类型的对象</returns>
        public static T DeserializeObject<T>(string value)
        {
            // Has no exception handling, so malformed JSON throws straight from Newtonsoft.Json.
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
