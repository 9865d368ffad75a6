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
            Type type = typeof(TEnum);
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string name in Enum.GetNames(type))
            {
                object value = Enum.Parse(type, name);
                string key = Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                if (result.ContainsKey(key))
                {
                    continue;
                }
                DescriptionAttribute desc = (DescriptionAttribute)Attribute.GetCustomAttribute(type.GetField(name), typeof(DescriptionAttribute));
                result.Add(key, desc == null ? name : desc.Description);
            }
            return result;
        }
    }
}
