/*
 * Keeps three kinds of per-user message settings in an area cache for one database id: the general
 * MessageSetting, the source receive settings and the source remind settings. Each getter and
 * setter pair builds its own key from a fixed prefix and the user id, so the three kinds never
 * overwrite each other.
 */
using System.Collections.Concurrent;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Core.BosCache;
using Kingdee.BOS.MessageCenter.Model;

namespace Kingdee.BOS.App.MessageCenter.Cache
{
    /// <summary>
    /// 消息缓存信息
    /// </summary>
    public class MessageSettingCache : AbstractAreaCache, IMessageSettingCache
    {
        public MessageSettingCache(string dbId) : base(dbId)
        {
        }

        public MessageSetting GetSetting(long userId)
        {
            string key = GetSettingCacheKey(userId);

            return GetCache<MessageSetting>(key);
        }

        public void SetSetting(long userId, MessageSetting msgSetting)
        {
            string key = GetSettingCacheKey(userId);
            SetCache(key, msgSetting);
        }

        public MessageSourceReceiveSettingCollection GetSourceReceiveSetting(long userId)
        {
            string key = GetSourceReceiveSettingCacheKey(userId);

            return GetCache<MessageSourceReceiveSettingCollection>(key);
        }

        public MessageSourceRemindSettingCollection GetSourceRemindSetting(long userId)
        {
            string key = GetSourceRemindSettingCacheKey(userId);

            return GetCache<MessageSourceRemindSettingCollection>(key);
        }

        public void SetSourceReceiveSetting(long userId, MessageSourceReceiveSettingCollection sourceReceiveSetting)
        {
            string key = GetSourceReceiveSettingCacheKey(userId);
            SetCache(key, sourceReceiveSetting);
        }

        public void SetSourceRemindSetting(long userId, MessageSourceRemindSettingCollection sourceRemindSetting)
        {
            string key = GetSourceRemindSettingCacheKey(userId);
            SetCache(key, sourceRemindSetting);
        }

        protected string GetSettingCacheKey(long userId)
        {
            // User 100 gives "UserMSGSetting100". The other two key builders differ only in their
            // prefix.
            return string.Format("{0}{1}", "UserMSGSetting", userId);
        }

        protected string GetSourceReceiveSettingCacheKey(long userId)
        {
            return string.Format("{0}{1}", "UserMSGSourceReceiveSetting", userId);
        }

        protected string GetSourceRemindSettingCacheKey(long userId)
        {
            return string.Format("{0}{1}", "UserMSGSourceRemindSetting", userId);
        }
    }
}
