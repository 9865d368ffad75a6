/*
 * Provides a string-based key and value store that the per-type and per-level settings inherit.
 * Values are always kept as strings. The typed setter converts with
 * SettingValueConvertorUtils.ConvertToString, and the typed getter converts back with Convert<T>.
 * Because Items has a public setter it can be set to null, so every member checks for null: reads
 * then return a default and writes recreate the store.
 */
using System;
using System.Text;

namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 设置项
    /// </summary>
    [Serializable]
    public class SettingItemCollection
    {
        /// <summary>
        /// 构造
        /// </summary>
        public SettingItemCollection()
        {
            this.Items = new MessageSettingKeyValueItemColection();
        }


        /// <summary>
        /// 设置项集合
        /// </summary>
        public MessageSettingKeyValueItemColection Items { get; set; }

        /// <summary>
        /// 获取指定Key的值
        /// </summary>
        /// <typeparam name="T">返回的值的类型</typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T GetKeyValue<T>(string key)
        {
            // A null Items gives default(T), and the converter is not called.
            if (this.Items == null)
            {
                return default(T);
            }
            string value = this.Items.GetKeyStringValue(key);

            // The stored string is passed to Convert<T>, so what a missing key returns depends on
            // what that converter does with the looked-up value.
            return SettingValueConvertorUtils.Convert<T>(value);
        }
        /// <summary>
        /// 获取指定Key的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetKeyStringValue(string key)
        {
            // A null Items gives null, which the helper getters treat as empty and answer from the
            // defaults.
            if (this.Items == null)
            {
                return null;
            }
            return this.Items.GetKeyStringValue(key);
        }

        /// <summary>
        /// 设置详细Key的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void SetKeyValue<T>(string key, T val)
        {
            // Writes recreate a store that was set to null, so a write never fails because Items
            // is missing.
            if (this.Items == null)
            {
                this.Items = new MessageSettingKeyValueItemColection();
            }
            // Every typed value is kept as its string form, and GetKeyValue<T> reverses this.
            string value = SettingValueConvertorUtils.ConvertToString(val);
            this.Items.SetKeyValue<string>(key, value);
        }

        /// <summary>
        /// 设置指定Key的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void SetKeyStringValue(string key, string val)
        {
            if (this.Items == null)
            {
                this.Items = new MessageSettingKeyValueItemColection();
            }
            // Calls SetKyeStringValue on the store, passing the raw string through unchanged.
            this.Items.SetKyeStringValue(key, val);
        }
    }

}
