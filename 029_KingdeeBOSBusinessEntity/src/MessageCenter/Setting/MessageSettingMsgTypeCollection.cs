/*
 * Two-level store of message settings, first by integer message type, then either on that type
 * directly or under one of its channels. Each getter finds the first entry with a matching
 * MessageType and returns null or default(T) when the type, or its Channels, is missing. Each
 * setter first creates and appends the type if needed, then passes the call down to
 * MessageSettingChannelCollection or to the type's own items.
 */
using System.Collections.Generic;
using System.Linq;
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息配置项集合
    /// </summary>
    [System.Serializable]
    public class MessageSettingMsgTypeCollection : List<MessageSettingMsgType>
    {
        /// <summary>
        /// 获取设置值
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="channel"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetKeyStringValue(int msgType, int channel, string key)
        {
            var messageType = this.FirstOrDefault(c => c.MessageType == msgType);
            // A null Channels property is treated like a missing channel, so the result is null.
            if ((messageType != null) && (messageType.Channels != null))
            {
                return messageType.Channels.GetKeyStringValue(channel, key);
            }
            return null;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="channel"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void SetKeyStringValue(int msgType, int channel, string key, string val)
        {
            // Example: on an empty collection, SetKeyStringValue(2, 1, "IsVoiceReminder", "1")
            // appends type 2; its channels then add channel 1, and the channel adds the item.
            var messageType = this.FirstOrDefault(c => c.MessageType == msgType);
            if (messageType == null)
            {
                messageType = new MessageSettingMsgType() { MessageType = msgType };
                this.Add(messageType);
            }
            // When Channels is null the value is not stored, but a type entry created just above
            // stays in the list.
            if (messageType.Channels != null)
            {
                messageType.Channels.SetKeyStringValue(channel, key, val);
            }
        }

        /// <summary>
        /// Without a channel argument, the key is read from the type's own items and never from any
        /// channel.
        /// </summary>
        public string GetKeyStringValue(int msgType, string key)
        {
            var messageType = this.FirstOrDefault(c => c.MessageType == msgType);
            // A missing message type gives null through the null-conditional call.
            return messageType?.GetKeyStringValue(key);
        }

        public void SetKeyStringValue(int msgType, string key, string val)
        {
            var messageType = this.FirstOrDefault(c => c.MessageType == msgType);
            if (messageType == null)
            {
                messageType = new MessageSettingMsgType() { MessageType = msgType };
                this.Add(messageType);
            }
            messageType.SetKeyStringValue(key, val);
        }


        public T GetKeyValue<T>(int msgType, int channel, string key)
        {
            var messageType = this.FirstOrDefault(c => c.MessageType == msgType);
            if ((messageType != null) && (messageType.Channels != null))
            {
                return messageType.Channels.GetKeyValue<T>(channel, key);
            }
            return default(T);
        }

        public void SetKeyValue<T>(int msgType, int channel, string key, T val)
        {
            var messageType = this.FirstOrDefault(c => c.MessageType == msgType);
            if (messageType == null)
            {
                messageType = new MessageSettingMsgType() { MessageType = msgType };
                this.Add(messageType);
            }
            // This follows the same rule as the string setter: the type entry is created before
            // the Channels check.
            if (messageType.Channels != null)
            {
                messageType.Channels.SetKeyValue<T>(channel, key, val);
            }
        }


        /// <summary>
        /// A missing type gives default(T), so a bool setting absent at this level reads false.
        /// </summary>
        public T GetKeyValue<T>(int msgType, string key)
        {
            var messageType = this.FirstOrDefault(c => c.MessageType == msgType);
            return messageType == null ? default(T) : messageType.GetKeyValue<T>(key);
        }

        /// <summary>
        /// This writes to the type's own items, not to any channel, so a later channel-level read
        /// will not see the value.
        /// </summary>
        public void SetKeyValue<T>(int msgType, string key, T val)
        {
            var messageType = this.FirstOrDefault(c => c.MessageType == msgType);
            if (messageType == null)
            {
                messageType = new MessageSettingMsgType() { MessageType = msgType };
                this.Add(messageType);
            }
            messageType.SetKeyValue<T>(key, val);
        }
    }
}
