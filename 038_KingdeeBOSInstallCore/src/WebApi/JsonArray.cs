/*
 * Wraps a Newtonsoft JArray so callers see a JSON array as a sequence of JsonObject values or
 * typed items. Elements are produced lazily on each enumeration by re-parsing each element's text.
 * ConvertTo builds on that enumerator to deserialize each item.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;


namespace Kingdee.BOS.Install.Core.WebApi
{
    /// <summary>
    /// JSON数组
    /// </summary>
    public class JsonArray : IEnumerable<JsonObject>
    {

        #region Members
        JArray jarray;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="json">JSON数组格式的字符串</param>
        JsonArray(string json)
        {
            // JArray.Parse throws when the text is not a JSON array, for example an object such as
            // {"a":1}.
            jarray = JArray.Parse(json);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        protected JsonArray()
        {
            jarray = new JArray();
        }

        /// <summary>
        /// 将字符串解析为Json数组对象
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static JsonArray Parse(string json)
        {
            return new JsonArray(json);
        }

        /// <summary>
        /// 特定类型转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> ConvertTo<T>()
        {
            foreach (var jo in this)
            {
                // This is deferred: nothing is converted until the result is enumerated, and
                // enumerating twice parses and converts again.
                yield return jo.Deserialize<T>();
            }
        }

        #endregion
        #region IEnumerable<JsonObject> 成员

        /// <summary>
        /// 提供特定类型的枚举器
        /// </summary>
        /// <returns></returns>
        public IEnumerator<JsonObject> GetEnumerator()
        {
            foreach (var jo in jarray)
            {
                // Each JsonObject is built from the element's text, so edits to it do not change
                // this array.
                yield return JsonObject.Parse(jo.ToString());
            }
        }
        #endregion


        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// 返回对象的字符串表现格式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return jarray.ToString();
        }
    }
}
