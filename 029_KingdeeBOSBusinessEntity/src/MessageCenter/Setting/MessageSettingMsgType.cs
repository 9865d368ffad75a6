/*
 * Holds the settings for one message type: its own key/value items inherited from
 * SettingItemCollection, plus a per-channel collection that the constructor creates, so Channels
 * starts non-null.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息配置-消息类型
    /// </summary>
    [Serializable]
    public class MessageSettingMsgType : SettingItemCollection
    {
        public MessageSettingChannelCollection Channels { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public int MessageType { get; set; }

        public MessageSettingMsgType()
        {
            this.Channels = new MessageSettingChannelCollection();
        }
    }
}
