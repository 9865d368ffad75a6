/*
 * Holds configuration items whose values are stored as possibly encrypted bytes and returns them
 * as strings. GetValue decrypts an item with the container's encryptor, or with one from
 * ConfigEncryptorProvider when the item names a type, decodes it as UTF-8 and strips any
 * data-center prefix. It then caches the result, so later lookups skip decryption. GetItemValues
 * runs GetValue for every item whose terminal flags include the requested ones.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Database;

namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// 配置值缓存
    /// </summary>
    public class EConfigurationContainer : IEConfigurationContainer
    {
        /// <summary>
        /// Item names ignore case, so "Key" and "key" refer to the same item.
        /// </summary>
        private ConcurrentDictionary<string, EConfigurationItem> _items;
         /// <summary>
         /// Holds decoded values after any prefix is stripped; only non-null results are stored, so
         /// a missing item or a null value is looked up again on every call.
         /// </summary>
         private ConcurrentDictionary<string, byte[]> _itemValueCaches;
        private IConfigEncryptor _configEncryptor;

        public EConfigurationContainer():base() 
        {
            _items = new ConcurrentDictionary<string, EConfigurationItem>(StringComparer.OrdinalIgnoreCase);
            _itemValueCaches = new ConcurrentDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase); 
        }

        public EConfigurationContainer(Dictionary<string, EConfigurationItem> items ):this() 
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    // TryAdd keeps the first item when two input keys differ only in case.
                    _items.TryAdd(item.Key, item.Value);
                }
            }
        }

        public EConfigurationContainer(IConfigEncryptor configEncryptor,Dictionary<string, EConfigurationItem> items):this(items)
        {
            // The constructors without an encryptor leave it null, so values come back undecrypted
            // unless the item names an encryption type.
            _configEncryptor = configEncryptor;
        }

        #region IECConfig

        public virtual bool ContainsName(string itemName)
        {
            return _items.ContainsKey(itemName);
        }

        public virtual string GetValue(string itemName)
        {
            if (string.IsNullOrEmpty(itemName))
            {
                return null;
            }
            byte[] itemValueCache = null;
            if (_itemValueCaches.TryGetValue(itemName, out itemValueCache))
            {
                return Encoding.UTF8.GetString(itemValueCache);
            }
            //加载点密处理对象
            IConfigEncryptor notNullEncryptor = _configEncryptor;
           

            EConfigurationItem configItem = null;
            if (_items.TryGetValue(itemName, out configItem))
            {
                if (configItem == null)
                {
                    return null;
                }
                if (!string.IsNullOrEmpty(configItem.EncryptType))//如果有特殊加密
                {
                    // The provider returns null here, so an item that names a type is read as raw
                    // bytes.
                    notNullEncryptor = ConfigEncryptorProvider.Current.GetConfigEncryptor(configItem.EncryptType);
                }
                byte[] resultBuffer = null;
                if (notNullEncryptor != null && configItem.Value != null)
                {
                    resultBuffer = notNullEncryptor.Decrypt(configItem.Value);
                }
                else
                {
                    resultBuffer = configItem.Value;
                }
             
                if (resultBuffer == null)
                {
                    return null;
                }
                string itemValue = Encoding.UTF8.GetString(resultBuffer);

                //解决本地环境下数据中心配置切换问题
                //带格式的值 _datacenterConfigId||_configValue 
                string[] splitValue;
                if (itemValue.Contains("||"))
                {
                    // "dc1||abc" splits into two parts and yields "abc"; "a||b||c" gives three
                    // parts and "||abc" gives one, so both are kept whole.
                    splitValue = itemValue.Split(new string[]{ "||" }, StringSplitOptions.RemoveEmptyEntries);
                    if(splitValue.Length == 2)
                        itemValue = splitValue[1];
                }

                byte[] bytesValue = System.Text.Encoding.UTF8.GetBytes(itemValue);
                if (bytesValue != null)
                {
                    // TryAdd leaves any value cached first by a concurrent call in place.
                    this._itemValueCaches.TryAdd(itemName, bytesValue);
                }

                // Logging is turned on by the _isEnabledECConfigLoadLog app setting having exactly
                // the value "true".
                if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_isEnabledECConfigLoadLog") == "true")
                {
                    Kingdee.BOS.Log.Logger.Info("EC", string.Format("laod config element. key={0}", itemName));
                }

                return itemValue;
            }
            return null;
        }

        /// <summary>
        /// 克隆指定终端类型下的配置项
        /// </summary>
        /// <param name="terminalType"></param>
        /// <returns></returns>
        public virtual Dictionary<string, string> GetItemValues(TerminalType terminalType)
        {
            Dictionary<string, string> itemValues = new Dictionary<string, string>();
            //使用列表可以解决遍历过程中集合被修改的错误
            List<string> itemKeys = _items.Keys.ToList();
            foreach (string key in itemKeys)
            {
                EConfigurationItem item;
                if (_items.TryGetValue(key, out item) && 
                    (item.TerminalType & terminalType) == terminalType)
                {
                    //OP-688493 获取配置解密字符串 主要解决克隆时用到的源账套的配置的问题
                    string value = GetValue(key);
                    itemValues[key] = value;
                }
                
            }
            return itemValues;
        }
        #endregion
      

    }
}
