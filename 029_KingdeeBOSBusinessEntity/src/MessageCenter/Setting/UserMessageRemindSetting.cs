/*
 * Answers whether each of four reminder kinds (red dot, popup, jitter, voice) is on for a message
 * type, a send channel or a tray message level. A fixed map from MessageRemindType to setting key
 * drives every query. User values come from the three collections given to the constructor; when a
 * user value is empty, the answer falls back to MessageSetting.GetDefault(). The same lookups feed
 * the list-returning methods and ToSettingJsonString, which writes the flags as 1 or 0 for every
 * known message type and channel.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息中心提醒设置
    /// </summary>
    public class UserMessageRemindSetting
    {
        /// <summary>
        /// 消息配置项集合
        /// </summary>
        private MessageSettingMsgTypeCollection _messageSettingMsgTypeCollection;

        /// <summary>
        /// 消息渠道设置
        /// </summary>
        private MessageSettingChannelCollection _messageSettingChannelCollection;

        /// <summary>
        /// 托盘最小化状态下的设置集合
        /// </summary>
        private MessageSettingClientMiniCollection _messageSettingClientMiniCollection;

        /// <summary>
        /// Maps each supported reminder kind to its setting key. Only the four kinds added in the
        /// constructor can be queried; any other kind is reported as disabled.
        /// </summary>
        private Dictionary<MessageRemindType, string> _rdemindTypekeys;

        /// <summary>
        /// Starts with empty collections, so every query falls through to the defaults until user
        /// collections are supplied.
        /// </summary>
        public UserMessageRemindSetting()
        {
            _messageSettingMsgTypeCollection = new MessageSettingMsgTypeCollection();
            _messageSettingChannelCollection = new MessageSettingChannelCollection();
            _messageSettingClientMiniCollection = new MessageSettingClientMiniCollection();
            this._rdemindTypekeys = new Dictionary<MessageRemindType, string>();

            this._rdemindTypekeys.Add(MessageRemindType.RedDotReminder, MessageSettingKeyConst.RedDotReminder);
            this._rdemindTypekeys.Add(MessageRemindType.PopupDialogReminder, MessageSettingKeyConst.PopupDialogReminder);
            this._rdemindTypekeys.Add(MessageRemindType.JitterReminder, MessageSettingKeyConst.JitterReminder);
            this._rdemindTypekeys.Add(MessageRemindType.VoiceReminder, MessageSettingKeyConst.VoiceReminder);
        }

        /// <summary>
        /// A null argument keeps the empty collection created by this(), so the fields are never
        /// null.
        /// </summary>
        public UserMessageRemindSetting(MessageSettingMsgTypeCollection messageSettingMsgTypeCollection):this()
        {
            if (messageSettingMsgTypeCollection != null)
                this._messageSettingMsgTypeCollection = messageSettingMsgTypeCollection;
        }

        public UserMessageRemindSetting(MessageSettingMsgTypeCollection messageSettingMsgTypeCollection, MessageSettingChannelCollection messageSettingChannelCollection):this()
        {
            if (messageSettingMsgTypeCollection != null)
                this._messageSettingMsgTypeCollection = messageSettingMsgTypeCollection;
            if (messageSettingChannelCollection != null)
                this._messageSettingChannelCollection = messageSettingChannelCollection;
        }

        /// <summary>
        /// Chains through the two-collection constructor, which chains to this(); each null
        /// argument again leaves the empty collection in place.
        /// </summary>
        public UserMessageRemindSetting(MessageSettingMsgTypeCollection messageSettingMsgTypeCollection, MessageSettingChannelCollection messageSettingChannelCollection,MessageSettingClientMiniCollection messageSettingClientMiniCollection):this(messageSettingMsgTypeCollection, messageSettingChannelCollection)
        {
            if (messageSettingClientMiniCollection != null)
                this._messageSettingClientMiniCollection = messageSettingClientMiniCollection;
        }

        /// <summary>
        /// 获取托盘所有的设置
        /// </summary>
        /// <param name="msgLevel"></param>
        /// <returns></returns>
        public MessageRemindType[] GetAllRemindTypesInTray(int msgLevel)
        {
            // Lists every reminder kind in the map without reading any setting, so the result
            // always holds the four kinds.
            List<MessageRemindType> messageSettings = new List<MessageRemindType>();
            foreach (var item in this._rdemindTypekeys)
            {
                messageSettings.Add(item.Key);
            }
            return messageSettings.ToArray();
        }

        /// <summary>
        /// 获取托盘设置的启用、禁用的设置
        /// </summary>
        /// <param name="msgLevel"></param>
        /// <param name="isEnabled"></param>
        /// <returns></returns>
        public MessageRemindType[] GetAllRemindTypesInTrayMsgLevel(int msgLevel, bool isEnabled)
        {
            List<MessageRemindType> messageSettings = new List<MessageRemindType>();
            bool result;
            foreach (var item in _rdemindTypekeys)
            {
                // Each kind is tested against the tray settings for this level and kept when its
                // flag equals isEnabled, so passing false returns the disabled kinds.
                result = this.IsEnabledInTrayMsgLevel(msgLevel, item.Key);
                if (result == isEnabled)
                {
                    messageSettings.Add(item.Key);
                }
            }
            return messageSettings.ToArray();
        }

        /// <summary>
        /// 托盘消息-消息优先级是否启用
        /// </summary>
        /// <param name="msgLevel"></param>
        /// <param name="messageRemindType"></param>
        /// <returns></returns>
        public bool IsEnabledInTrayMsgLevel(int msgLevel, MessageRemindType messageRemindType)
        {
            string key = string.Empty;
            // A kind that is not in the map gives false instead of throwing.
            if (this._rdemindTypekeys.TryGetValue(messageRemindType, out key))
            {
                return this.IsEnabledInTrayMsgLevel(msgLevel, key);
            }
            return false;
        }

        /// <summary>
        /// 托盘消息-消息优先级是否启用
        /// </summary>
        /// <param name="msgLevel"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected bool IsEnabledInTrayMsgLevel(int msgLevel, string key)
        {
            // Reads the user's raw string first; an empty string means the user has made no choice
            // for this level and key.
            var strVal = _messageSettingClientMiniCollection.GetKeyStringValue(msgLevel, key);
            if (StringUtils.IsEmpty(strVal))
            {
                var setting = MessageSetting.GetDefault();
                if (setting != null)
                {
                    // With no user value, the default enables the reminder only when both the
                    // global IsMinimiseRemind flag and the per-level flag are true; for example,
                    // IsMinimiseRemind false turns the reminder off at every level.
                    return setting.GetValue<bool>(MessageSettingKeyConst.IsMinimiseRemind) && setting.ClientMiniReminds.GetKeyValue<bool>(msgLevel, key);
                }
            }
            // Reached with a user value, or with an empty one when no default exists; empty then
            // converts to false and "1" to true.
            var result = SettingValueConvertorUtils.Convert<bool>(strVal);
            return result;
        }

        /// <summary>
        /// 获取与消息类型相关的设置
        /// </summary>
        /// <param name="msgType"></param>
        /// <returns></returns>
        public MessageRemindType[] GetAllRemindTypesInMsgType(int msgType)
        {
            List<MessageRemindType> messageSettings = new List<MessageRemindType>();
            foreach (var item in this._rdemindTypekeys)
            {
                messageSettings.Add(item.Key);
            }
            return messageSettings.ToArray();
        }

        /// <summary>
        /// 获取与消息类型相关的启用设置
        /// </summary>
        /// <param name="msgType"></param>
        /// <returns></returns>
        public MessageRemindType[] GetEnabledRemindTypesInMsgType(int msgType)
        {
            // Shorthand for the filtered overload with isEnabled set to true.
            return GetAllRemindTypesInMsgType(msgType, true);
        }

        /// <summary>
        /// 获取消息类型配置
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="isEnabled"></param>
        /// <returns></returns>
        public MessageRemindType[] GetAllRemindTypesInMsgType(int msgType, bool isEnabled)
        {
            List<MessageRemindType> messageSettings = new List<MessageRemindType>();
            bool result;
            foreach (var item in _rdemindTypekeys)
            {
                // A kind is kept when its per-type flag equals isEnabled.
                result = this.IsEnabledInMsgType(msgType, item.Key);
                if (result == isEnabled)
                {
                    messageSettings.Add(item.Key);
                }
            }
            return messageSettings.ToArray();
        }


        /// <summary>
        ///  消息类型是否启用
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="messageRemindType"></param>
        /// <returns></returns>
        public bool IsEnabledInMsgType(int msgType, MessageRemindType messageRemindType)
        {
            string key = string.Empty;
            // Kinds that are not in the map are reported as disabled.
            if (this._rdemindTypekeys.TryGetValue(messageRemindType,out key))
            {
                return IsEnabledInMsgType(msgType, key);
            }
            return false;
        }

        public MessageRemindType[] GetAllRemindTypesInChannel(int channel)
        {
            List<MessageRemindType> messageSettings = new List<MessageRemindType>();
            foreach (var item in this._rdemindTypekeys)
            {
                messageSettings.Add(item.Key);
            }
            return messageSettings.ToArray();
        }

        /// <summary>
        /// 获取发送渠道-启用设置
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public MessageRemindType[] GetEnabledRemindTypesInChannel(int channel)
        {
            // Shorthand for the filtered overload with isEnabled set to true.
            return this.GetAllRemindTypesInChannel(channel, true);
        }

        /// <summary>
        /// 所有关于所有渠道的处理的设置
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="isEnabled"></param>
        /// <returns></returns>
        public MessageRemindType[] GetAllRemindTypesInChannel(int channel, bool isEnabled)
        {
            List<MessageRemindType> messageSettings = new List<MessageRemindType>();
            bool result;
            foreach (var item in _rdemindTypekeys)
            {
                // A kind is kept when its per-channel flag equals isEnabled.
                result = this.IsEnabledInChannel(channel, item.Key);
                if (result == isEnabled)
                {
                    messageSettings.Add(item.Key);
                }
            }
            return messageSettings.ToArray();
        }

        /// <summary>
        /// 消息渠道是否设置为启用
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="messageRemindType"></param>
        /// <returns></returns>
        public bool IsEnabledInChannel(int channel, MessageRemindType messageRemindType)
        {
            string key = string.Empty;
            if (this._rdemindTypekeys.TryGetValue(messageRemindType, out key))
            {
                return IsEnabledInChannel(channel, key);
            }
            return false;
        }

        /// <summary>
        /// 获取消息设置项
        /// </summary>
        /// <returns></returns>
        public Dictionary<MessageRemindType, string> GetMessageRemindTypeKeys()
        {
            // Returns a new dictionary, so callers can change it without touching the internal
            // map.
            return this._rdemindTypekeys.Select(c => c).ToDictionary(k => k.Key, v => v.Value);
        }

        protected bool IsEnabledInMsgType(int msgType, string key)
        {
            // User settings here are read by message type only, with no channel level.
            var strVal = _messageSettingMsgTypeCollection.GetKeyStringValue(msgType, key);
            if (StringUtils.IsEmpty(strVal))
            {
                var setting = MessageSetting.GetDefault();
                if (setting != null)
                {
                    // The default's per-type value is used only when the user string is empty; a
                    // user "0" is kept and never overridden.
                    return setting.MessageTypes.GetKeyValue<bool>(msgType, key);
                }
            }
            var result = SettingValueConvertorUtils.Convert<bool>(strVal);
            return result;
        }

        protected bool IsEnabledInChannel(int channel, string key)
        {
            // Same pattern for channels: the user's value wins when it is non-empty, otherwise the
            // default's per-channel value applies.
            var strVal = _messageSettingChannelCollection.GetKeyStringValue(channel, key);
            if (StringUtils.IsEmpty(strVal))
            {
                var setting = MessageSetting.GetDefault();
                if (setting != null)
                {

                    return setting.Channels.GetKeyValue<bool>(channel, key);
                }
            }
            var result = SettingValueConvertorUtils.Convert<bool>(strVal);
            return result;
        }

        /// <summary>
        /// 将设置转Setting JSON
        /// </summary>
        /// <returns></returns>
        public string ToSettingJsonString()
        {
            // Message-type objects and channel objects share one array and are told apart by their
            // "MSGTYPE" or "MSGCHANNEL" field. Tray-level settings are not written.
            JSONArray messageSettings = new JSONArray();

            var messageTypes = MessageHelper.GetAllMessageTypes();
            // When MessageHelper reports no message types, this part is skipped and only channel
            // objects are written.
            if (!ListUtils.IsEmpty(messageTypes))
            {
                bool result = false;
                foreach (var msgType in messageTypes)
                {
                    var data = new JSONObject();
                    data.Add("MSGTYPE", msgType);
                    foreach (var item in this._rdemindTypekeys)
                    {
                        result = IsEnabledInMsgType(msgType, item.Value);
                        // Example: for message type 1 with only voice enabled, the object holds
                        // MSGTYPE 1, IsVoiceReminder 1, and the other three keys 0.
                        data.Add(item.Value, result ? 1 : 0);
                    }
                    messageSettings.Add(data);
                }
            }
            var channels = MessageHelper.GetAllMessageChannels();
            if (!ListUtils.IsEmpty(channels))
            {
                bool result = false;
                foreach (var channel in channels)
                {
                    var data = new JSONObject();
                    data.Add("MSGCHANNEL", channel);
                    foreach (var item in this._rdemindTypekeys)
                    {
                        // Channel flags resolve through user values first and then the defaults,
                        // just as the message-type flags above do.
                        result = IsEnabledInChannel(channel, item.Value);
                        data.Add(item.Value, result ? 1 : 0);
                    }
                    messageSettings.Add(data);
                }
            }
            return messageSettings.ToString();
        }
    }
}
