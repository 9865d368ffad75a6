/*
 * Reads typed values from a dictionary with string keys and object values. Every failure path
 * returns a default value instead of throwing, and every method checks for a null dictionary and a
 * null key before the lookup.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 字典工具
    /// </summary>
    public static class DictionaryUtils
    {
        /// <summary>
        /// 取值并转成T；没有此键、值为null或转换不了时为default(T)
        /// </summary>
        public static T GetValue<T>(IDictionary<string, object> dict, string key)
        {
            object value;
            // Null is checked before TryGetValue, because a null key would make a standard
            // Dictionary throw.
            if (dict == null || key == null || !dict.TryGetValue(key, out value) || value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                // ChangeType targets T itself, not the underlying type of a nullable T. For
                // example, "12" read as int gives 12, "abc" read as int gives 0, and a long read
                // as int? fails and gives null.
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// 取值并转成int；没有此键、值为null或转换不了时为0
        /// </summary>
        public static int GetInt(this IDictionary<string, object> dict, string key)
        {
            return GetValue<int>(dict, key);
        }

        /// <summary>
        /// 取值的文本；没有此键或值为null时为空串
        /// </summary>
        public static string GetString(this IDictionary<string, object> dict, string key)
        {
            object value;
            if (dict == null || key == null || !dict.TryGetValue(key, out value) || value == null)
            {
                return string.Empty;
            }
            // Convert.ToString formats numbers and dates with the current culture.
            return Convert.ToString(value);
        }
    }
}
