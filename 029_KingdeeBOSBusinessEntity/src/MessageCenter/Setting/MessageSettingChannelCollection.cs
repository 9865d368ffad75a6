/*
 * Groups key/value settings by integer channel number. Each lookup takes the first entry whose
 * MessageChannel matches. Each setter creates and appends that channel entry when it is absent,
 * then hands storage and typed conversion to the entry itself.
 */
using Kingdee.BOS.JSON;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息渠道设置集合
    /// </summary>
    public class MessageSettingChannelCollection : List<MessageSettingChannel>
    {
        public T GetKeyValue<T>(int channel, string key)
        {
            // When channel numbers repeat, only the first matching entry is ever read.
            MessageSettingChannel channelMsg = this.FirstOrDefault(c => c.MessageChannel == channel);
            if (channelMsg != null)
                return channelMsg.GetKeyValue<T>(key);
            // An unknown channel yields default(T), for example false for bool, which looks the
            // same as a stored false.
            return default(T);
        }

        public string GetKeyStringValue(int channel, string key)
        {
            MessageSettingChannel channelMsg = this.FirstOrDefault(c => c.MessageChannel == channel);
            if (channelMsg != null)
                return channelMsg.GetKeyStringValue(key);
            return null;
        }
        /// <summary>
        /// Setting a value on channel 3 when no entry exists appends a new entry for 3 first, so
        /// the list grows by one; later calls reuse that entry.
        /// </summary>
        public void SetKeyValue<T>(int channel, string key, T val)
        {
            MessageSettingChannel channelMsg = this.FirstOrDefault(c => c.MessageChannel == channel);
            if (channelMsg == null)
            {
                channelMsg = new MessageSettingChannel() { MessageChannel = channel };
                this.Add(channelMsg);
            }
            channelMsg.SetKeyValue<T>(key, val);
        }
        /// <summary>
        /// 设置配置
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void SetKeyStringValue(int channel, string key, string val)
        {
            MessageSettingChannel channelMsg = this.FirstOrDefault(c => c.MessageChannel == channel);
            if (channelMsg == null)
            {
                channelMsg = new MessageSettingChannel() { MessageChannel = channel };
                this.Add(channelMsg);
            }
            channelMsg.SetKeyStringValue(key, val);
        }
    }
}
