/*
 * Builds a map from each enum value's integer text to its description and answers lookups in both
 * directions against that map. Every public method rebuilds the map by reflection, so repeated
 * lookups redo the work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 枚举工具
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// 枚举各值（整数文本）及其说明（Description特性，没有时为名称）；同值的别名只取第一个
        /// </summary>
        public static Dictionary<string, string> GetEnumAllValueDescs<TEnum>() where TEnum : struct
        {
            // The struct constraint also accepts non-enum types, and for those Enum.GetNames
            // throws an ArgumentException.
            Type type = typeof(TEnum);
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string name in Enum.GetNames(type))
            {
                object value = Enum.Parse(type, name);
                // The key is the number, not the name. For example, Red = 2 in an enum whose
                // underlying type is byte gives the key "2".
                string key = Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                // Aliases share a key, so only the first name met for a value gets a description.
                if (result.ContainsKey(key))
                {
                    continue;
                }
                // The Description attribute is read from the named field, and the member name is
                // used when the attribute is absent.
                DescriptionAttribute desc = (DescriptionAttribute)Attribute.GetCustomAttribute(type.GetField(name), typeof(DescriptionAttribute));
                result.Add(key, desc == null ? name : desc.Description);
            }
            return result;
        }

        /// <summary>
        /// 整数值为key的枚举值的说明（同GetEnumAllValueDescs）；没有时为空串
        /// </summary>
        public static string GetEnumDescByKey<TEnum>(int key) where TEnum : struct
        {
            string desc;
            // The int is formatted with the invariant culture so it matches the keys. A value
            // outside the int range cannot be looked up through this method.
            return GetEnumAllValueDescs<TEnum>().TryGetValue(key.ToString(CultureInfo.InvariantCulture), out desc) ? desc : string.Empty;
        }

        /// <summary>
        /// 值文本（整数文本）或说明等于value的枚举值的整数；没有时为0
        /// </summary>
        public static int GetKeyByValue<TEnum>(string value) where TEnum : struct
        {
            foreach (KeyValuePair<string, string> item in GetEnumAllValueDescs<TEnum>())
            {
                // Matching is exact and case-sensitive, and a value is checked against both the
                // number text and the description of each entry.
                if (item.Key == value || item.Value == value)
                {
                    // A key outside the int range, such as a large uint value, makes int.Parse
                    // throw OverflowException.
                    return int.Parse(item.Key, CultureInfo.InvariantCulture);
                }
            }
            // Zero is returned both when nothing matches and when the matching member's value is
            // 0.
            return 0;
        }

        /// <summary>
        /// 是否有值文本（整数文本）或说明等于value的枚举值
        /// </summary>
        public static bool IsContainValue<TEnum>(string value) where TEnum : struct
        {
            foreach (KeyValuePair<string, string> item in GetEnumAllValueDescs<TEnum>())
            {
                if (item.Key == value || item.Value == value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
