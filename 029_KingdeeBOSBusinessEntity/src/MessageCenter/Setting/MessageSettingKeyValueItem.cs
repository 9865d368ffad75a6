/*
 * Stores message settings as string key/value pairs in a list. Typed reads and writes go through
 * SettingValueConvertorUtils, so a bool true is stored as "1" and read back by converting the
 * string. The string variants bypass conversion. Every lookup takes the first item whose key
 * matches.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息配置-设置条目
    /// </summary>
    [Serializable]
    public class MessageSettingKeyValueItem
    {
        /// <summary>
        /// 键
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// 消息配置-设置条目集合
    /// </summary>
    [Serializable]
    public class MessageSettingKeyValueItemColection : List<MessageSettingKeyValueItem>
    {
        public T GetKeyValue<T>(string key)
        {
            // Keys are matched here without regard to letter case.
            MessageSettingKeyValueItem keyValue = this.FirstOrDefault(c=>c.Key.EqualsIgnoreCase(key));
            if (keyValue == null)
                return default(T);
            string val = keyValue.Value;
            // An empty value or a failed conversion comes back as default(T); for example "abc"
            // read as int gives 0.
            var result = SettingValueConvertorUtils.Convert<T>(val);
            return result;
        }

        /// <summary>
        /// An existing item is overwritten in place and a new key is appended, so repeated sets
        /// with the same spelling keep one item per key.
        /// </summary>
        public void SetKeyValue<T>(string key, T val)
        {
            MessageSettingKeyValueItem keyValue = this.FirstOrDefault(c => c.Key.Equals(key));
            if (keyValue == null)
            {
                var strVal = SettingValueConvertorUtils.ConvertToString(val);
                this.Add(new MessageSettingKeyValueItem() { Key = key, Value = strVal });
            }
            else
            {
                var strVal = SettingValueConvertorUtils.ConvertToString(val);
                keyValue.Value = strVal;
            }
        }

        public string GetKeyStringValue(string key)
        {
            MessageSettingKeyValueItem keyValue = this.FirstOrDefault(c => c.Key.EqualsIgnoreCase(key));
            if (keyValue == null)
                return null;
            return keyValue.Value;
        }

        /// <summary>
        /// Stores the string as given, with no conversion, so a caller writing a bool this way must
        /// pass "1" or "0" for typed reads to return true or false.
        /// </summary>
        public void SetKyeStringValue(string key, string val)
        {
            MessageSettingKeyValueItem keyValue = this.FirstOrDefault(c => c.Key.Equals(key));
            if (keyValue == null)
                this.Add(new MessageSettingKeyValueItem() { Key = key, Value = val });
            else
                keyValue.Value = val;
        }
    }
}
