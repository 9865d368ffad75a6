/*
 * Holds client reminder settings keyed by message level. Each MessageSettingClientMini entry
 * inherits its string key and value store from SettingItemCollection. The collection is a List
 * that is searched in order, and when two entries share a level the first one is used. Setters add
 * an entry for a new level on demand, and getters return a default when no entry exists.
 */
using System;
using System.Linq;
using System.Collections.Generic; 
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息中心设置-千里眼客户端设置
    /// </summary>
    [Serializable]
    public class MessageSettingClientMini : SettingItemCollection
    {
        /// <summary>
        /// 分级提醒 消息级别
        /// </summary>
        public int MsgLevel { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        public MessageSettingClientMini()
        {
            this.Items = new MessageSettingKeyValueItemColection();
        }
    }
    /// <summary>
    /// 消息中心设置-千里眼客户端设置集合
    /// </summary>
    public class MessageSettingClientMiniCollection : List<MessageSettingClientMini>
    {
        /// <summary>
        /// With no entry for the level this returns default(T), for example false for bool, and
        /// there is no fallback to the default setting.
        /// </summary>
        public T GetKeyValue<T>(int msgLevel, string key)
        {
            MessageSettingClientMini item = this.FirstOrDefault(c => c.MsgLevel == msgLevel);
            if (item != null)
            {
                return item.GetKeyValue<T>(key);
            }
            return default(T);
        }
        /// <summary>
        /// Returns null when no entry has this level. The helper treats that null as empty and
        /// turns to the defaults.
        /// </summary>
        public string GetKeyStringValue(int msgLevel, string key)
        {
            MessageSettingClientMini item = this.FirstOrDefault(c => c.MsgLevel == msgLevel);
            if (item != null)
            {
                return item.GetKeyStringValue(key);
            }
            return null;
        }
        /// <summary>
        /// The first write for a level appends a new entry, so later reads and writes for that
        /// level find it.
        /// </summary>
        public void SetKeyValue<T>(int msgLevel, string key, T val)
        {
            MessageSettingClientMini item = this.FirstOrDefault(c => c.MsgLevel == msgLevel);
            if (item == null)
            {
                item = new MessageSettingClientMini()
                {
                    MsgLevel = msgLevel
                };
                this.Add(item);
            }
            item.SetKeyValue<T>(key, val);
        }
        /// <summary>
        /// Stores the string as given, without running ConvertToString.
        /// </summary>
        public void SetKeyStringValue(int msgLevel, string key, string val)
        {
            MessageSettingClientMini item = this.FirstOrDefault(c => c.MsgLevel == msgLevel);
            if (item == null)
            {
                item = new MessageSettingClientMini()
                {
                    MsgLevel = msgLevel
                };
                this.Add(item);
            }
            item.SetKeyStringValue(key, val);
        }
    }
}
