using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.Install.Core.WebApi
{
    /// <summary>
    /// JSON对象
    /// </summary>
    public class JsonObject
    {
        private readonly JObject jobject;

        private JsonObject(string json)
        {
            // Throws if the text is not valid JSON or its root is not an object.
            jobject = JObject.Parse(json);
        }

        /// <summary>
        /// 将字符串解析为Json对象
        /// </summary>
        public static JsonObject Parse(string json)
        {
            return new JsonObject(json);
        }

        /// <summary>
        /// 转换为指定类型
        /// </summary>
        public T Deserialize<T>()
        {
            return jobject.ToObject<T>();
        }

        public override string ToString()
        {
            return jobject.ToString();
        }
    }
}
