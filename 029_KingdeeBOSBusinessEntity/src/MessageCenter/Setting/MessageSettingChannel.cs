/*
 * Settings for one message channel, identified by an int code. The constructor assigns a new,
 * empty key-value item collection to Items.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// WebMessage结构的消息通道做整体设置
    /// </summary>
    [Serializable]
    public class MessageSettingChannel : SettingItemCollection
    {
        /// <summary>
        /// 消息通道标识
        /// </summary>
        public int MessageChannel { get; set; }

        public MessageSettingChannel() : base()
        {
            Items = new MessageSettingKeyValueItemColection();
        }

    }
}
