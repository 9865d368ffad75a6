/*
 * Holds info-center settings keyed by info type. Each MessageSettingInfoCenter entry inherits the
 * string key and value store from SettingItemCollection. The collection is a List searched with
 * FirstOrDefault, so the first entry for a type wins. Setters create a missing entry, and getters
 * return default(T) or null when no entry exists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息中心设置-信息中心设置
    /// </summary>
    [Serializable]
    public class MessageSettingInfoCenter : SettingItemCollection
    {
        /// <summary>
        /// 信息中心设置项目类型(见InfoCenterType枚举）
        /// </summary>
        public int InfoType { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        public MessageSettingInfoCenter()
        {
            this.Items = new MessageSettingKeyValueItemColection();
        }
    }
    /// <summary>
    /// 消息中心设置-信息中心设置集合
    /// </summary>
    public class MessageSettingInfoCenterCollection : List<MessageSettingInfoCenter>
    {

        /// <summary>
        /// A missing info type gives default(T) directly, without falling back to the default
        /// setting. The helper's GetInfoCenterTypeValue adds that fallback.
        /// </summary>
        public T GetKeyValue<T>(int infoType, string key)
        {
            MessageSettingInfoCenter item = this.FirstOrDefault(c => c.InfoType == infoType);
            if (item != null)
            {
                return item.GetKeyValue<T>(key);
            }
            return default(T);
        }
        /// <summary>
        /// Returns null for an unknown info type, which GetInfoCenterTypeValue treats as empty.
        /// </summary>
        public string GetKeyStringValue(int infoType, string key)
        {
            MessageSettingInfoCenter item = this.FirstOrDefault(c => c.InfoType == infoType);
            if (item != null)
            {
                return item.GetKeyStringValue(key);
            }
            return null;
        }
        public void SetKeyValue<T>(int infoType, string key, T val)
        {
            MessageSettingInfoCenter item = this.FirstOrDefault(c => c.InfoType == infoType);
            if (item == null)
            {
                item = new MessageSettingInfoCenter()
                {
                    InfoType = infoType
                };
                this.Add(item);
            }
            item.SetKeyValue<T>(key, val);
        }
        /// <summary>
        /// Like SetKeyValue, but stores the string as given, without conversion.
        /// </summary>
        public void SetKeyStringValue(int infoType, string key, string val)
        {
            MessageSettingInfoCenter item = this.FirstOrDefault(c => c.InfoType == infoType);
            if (item == null)
            {
                item = new MessageSettingInfoCenter()
                {
                    InfoType = infoType
                };
                this.Add(item);
            }
            item.SetKeyStringValue(key, val);
        }
    }

}
