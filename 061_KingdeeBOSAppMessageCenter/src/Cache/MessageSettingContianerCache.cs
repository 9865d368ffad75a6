/*
 * Implements the setting cache over three ConcurrentDictionary maps keyed by user id: general
 * settings, source receive settings and source remind settings. When built from a
 * MessageSettingContainerItem, it writes straight into that item's maps, so every wrapper of the
 * same item shares data. When built from a single settings map, it shares that map but keeps
 * private receive and remind maps. Getters return null for users with no entry. Setters replace
 * the entry, or remove it when given null.
 */
using System.Collections.Concurrent;

using Kingdee.BOS.App.MessageCenter.Container;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.MessageCenter.Model;

namespace Kingdee.BOS.App.MessageCenter.Cache
{
    public class MessageSettingContianerCache : IMessageSettingCache
    {
        public ConcurrentDictionary<long, MessageSetting> MessageSettingContainer { get; private set; }

        public ConcurrentDictionary<long, MessageSourceReceiveSettingCollection> SourceReceiveSettings { get; private set; }

        public ConcurrentDictionary<long, MessageSourceRemindSettingCollection> SourceRemindSettings { get; private set; }

        /// <summary>
        /// Stays null when the instance is built from a settings dictionary alone.
        /// </summary>
        public MessageSettingContainerItem MessageSettingItem { get; private set; }

        /// <summary>
        /// Copies the item's map references, not their contents, so later writes land in the item
        /// itself.
        /// </summary>
        public MessageSettingContianerCache(MessageSettingContainerItem messageSettingItem)
        {
            this.MessageSettingItem = messageSettingItem;
            this.MessageSettingContainer = messageSettingItem.MessageSettings;
            this.SourceReceiveSettings = messageSettingItem.SourceReceiveSettings;
            this.SourceRemindSettings = messageSettingItem.SourceRemindSettings;
        }

        /// <summary>
        /// This overload gives SourceReceiveSettings and SourceRemindSettings empty dictionaries
        /// owned by this instance.
        /// </summary>
        public MessageSettingContianerCache(ConcurrentDictionary<long, MessageSetting> messageSettingContainer)
        {
            this.MessageSettingContainer = messageSettingContainer;
            this.SourceReceiveSettings = new ConcurrentDictionary<long, MessageSourceReceiveSettingCollection>();
            this.SourceRemindSettings = new ConcurrentDictionary<long, MessageSourceRemindSettingCollection>();
        }

        public MessageSetting GetSetting(long userId)
        {
            MessageSetting msgSetting = null;
            if(MessageSettingContainer.TryGetValue(userId,out msgSetting))
            {
                return msgSetting;
            }

            return null;
        }

        /// <summary>
        /// Removes any existing entry first, then adds the new one only when it is not null.
        /// Passing null therefore clears the user's setting.
        /// </summary>
        public void SetSetting(long userId, MessageSetting msgSetting)
        {
            MessageSetting setting = null;
            if (MessageSettingContainer.TryGetValue(userId, out setting))
            {
                MessageSettingContainer.TryRemove(userId, out setting);
            }

            if (msgSetting != null)
            {
                MessageSettingContainer.TryAdd(userId, msgSetting);
            }
        }

        public MessageSourceReceiveSettingCollection GetSourceReceiveSetting(long userId)
        {
            MessageSourceReceiveSettingCollection sourceReceiveSetting = null;
            if (this.SourceReceiveSettings.TryGetValue(userId, out sourceReceiveSetting))
            {
                return sourceReceiveSetting;
            }

            return null;
        }

        public MessageSourceRemindSettingCollection GetSourceRemindSetting(long userId)
        {
            MessageSourceRemindSettingCollection sourceRemindSetting = null;

            if (this.SourceRemindSettings.TryGetValue(userId, out sourceRemindSetting))
            {
                return sourceRemindSetting;
            }

            return null;
        }

        /// <summary>
        /// Follows the same replace-or-clear rule as SetSetting, applied to the receive map.
        /// </summary>
        public void SetSourceReceiveSetting(long userId, MessageSourceReceiveSettingCollection sourceReceiveSetting)
        {
            MessageSourceReceiveSettingCollection setting = null;
            if (this.SourceReceiveSettings.TryGetValue(userId, out setting))
            {
                this.SourceReceiveSettings.TryRemove(userId, out setting);
            }

            if (sourceReceiveSetting != null)
            {
                this.SourceReceiveSettings.TryAdd(userId, sourceReceiveSetting);
            }
        }

        /// <summary>
        /// Follows the same replace-or-clear rule as SetSetting, applied to the remind map.
        /// </summary>
        public void SetSourceRemindSetting(long userId, MessageSourceRemindSettingCollection sourceRemindSetting)
        {
            MessageSourceRemindSettingCollection setting = null;
            if (this.SourceRemindSettings.TryGetValue(userId, out setting))
            {
                this.SourceRemindSettings.TryRemove(userId, out setting);
            }

            if (sourceRemindSetting != null)
            {
                this.SourceRemindSettings.TryAdd(userId, sourceRemindSetting);
            }
        }
    }
}
