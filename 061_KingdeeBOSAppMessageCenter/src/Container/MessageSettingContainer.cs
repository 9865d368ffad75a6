/*
 * Defines the cached settings payload held by a data-center container. It has three thread-safe
 * maps keyed by user id, holding each user's message setting, message-source receive settings and
 * message-source remind settings.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.DataCenterContainer;
using Kingdee.BOS.MessageCenter.Model;
using System.Collections.Concurrent;

namespace Kingdee.BOS.App.MessageCenter.Container
{
    /// <summary>
    /// 消息设置缓存容器
    /// </summary>
    public class MessageSettingContainer : DataCenterContainer<MessageSettingContainerItem>
    {
    }

    /// <summary>
    /// 消息设置的配置项，该类即为消息设置容器支持的配置数据类型
    /// </summary>
    public class MessageSettingContainerItem
    {
        /// <summary>
        /// 消息设置
        /// UserId-MessageSetting
        /// -1为管理员的消息设置，否则为普通用户的消息设置
        /// </summary>
        public ConcurrentDictionary<long, MessageSetting> MessageSettings
        {
            get;
            set;
        }

        /// <summary>
        /// 用户消息来源接收设置集合
        /// UserId-MessageSourceReceiveSettingCollection
        /// </summary>
        public ConcurrentDictionary<long, MessageSourceReceiveSettingCollection> SourceReceiveSettings
        {
            get;
            set;
        }

        /// <summary>
        /// 用户消息来源提醒设置集合
        /// UserId-MessageSourceRemindSettingCollection
        /// </summary>
        public ConcurrentDictionary<long, MessageSourceRemindSettingCollection> SourceRemindSettings
        {
            get;
            set;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public MessageSettingContainerItem()
        {
            // All three maps are created here, so a new item never exposes null maps. The setters
            // can still replace them, so the instances are not guaranteed to stay the same.
            MessageSettings = new ConcurrentDictionary<long, MessageSetting>();
            SourceReceiveSettings = new ConcurrentDictionary<long, MessageSourceReceiveSettingCollection>();
            SourceRemindSettings = new ConcurrentDictionary<long, MessageSourceRemindSettingCollection>();
        }
    }
}
