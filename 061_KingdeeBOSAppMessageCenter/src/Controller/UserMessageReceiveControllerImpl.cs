/*
 * Decides per message whether its receiver gets it by checking a message-type flag named
 * IsCanReceive, first in the system-level setting and then in the receiver's own setting. The
 * system setting is loaded once in the constructor under id -1. Receiver settings are loaded on
 * first use and kept in _userMessageSettings, so repeated calls for the same receiver on one
 * instance skip the service lookup. Notification is not filtered here, because IsCanNotify returns
 * true for every message.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Controller
{
    /// <summary>
    /// 消息中心接受控制类
    /// </summary>
    /// 添加系统层消息提示设置
    public class UserMessageReceiveController : IUserMessageReceiveController
    {
        public Kingdee.BOS.Context Context { get; set; }

        /// <summary>
        /// 缓存用户个性化的消息配置（不存放默认配置）
        /// </summary>
        private Dictionary<long, Kingdee.BOS.BusinessEntity.MessageCenter.Setting.MessageSetting> _userMessageSettings = new Dictionary<long, Kingdee.BOS.BusinessEntity.MessageCenter.Setting.MessageSetting>();

        /// <summary>
        /// The service has to be assigned first, because the step after it calls GetSetting on that
        /// service for id -1.
        /// </summary>
        public UserMessageReceiveController(Kingdee.BOS.Context ctx)
        {
            this.Context = ctx;
            this.MessageSettingService = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.MessageCenter.IMessageSettingService>(ctx);

            //系统级消息配置
            this.adminMessageSetting = this.MessageSettingService.GetSetting(this.Context, -1L);
        }

        public Kingdee.BOS.Contracts.MessageCenter.IMessageSettingService MessageSettingService;
        private Kingdee.BOS.BusinessEntity.MessageCenter.Setting.MessageSetting adminMessageSetting;

        /// <summary>
        /// 判断消息是否可以消息提醒
        /// </summary>
        /// <param name="messageItemEntityInfo"></param>
        /// <returns></returns>
        public bool IsCanNotify(Kingdee.BOS.Core.MessageCenter.MessageItemEntityInfo messageItemEntityInfo)
        {
            //消息提醒总是启动
            return true;
        }

        /// <summary>
        /// Returns false for a null message, or when either level sets IsCanReceive to false for
        /// the message type. A missing flag counts as true at both levels, so a type absent from
        /// every setting is received.
        /// </summary>
        public bool IsCanReceive(MessageItemEntityInfo messageItemEntityInfo)
        {
            if (messageItemEntityInfo == null)
            {
                return false;
            }

            //系统级消息配置
            bool adminIsCanNotify = adminMessageSetting.GetMsgTypeValue<bool>(messageItemEntityInfo.MessageType, "IsCanReceive", true);
            if (!adminIsCanNotify)
            {
                return false;
            }

            MessageSetting userMessageSetting = null;

            // A null setting from the service is cached as well, so later calls for that receiver
            // also skip the lookup and are allowed. Nothing in this class clears the cache.
            if (!_userMessageSettings.TryGetValue(messageItemEntityInfo.ReceiverId, out userMessageSetting))
            {
                //用户个性化配置
                userMessageSetting = this.MessageSettingService.GetSetting(this.Context, messageItemEntityInfo.ReceiverId);
                _userMessageSettings[messageItemEntityInfo.ReceiverId] = userMessageSetting;
            }


            if (userMessageSetting != null)
            {
                bool userIsCanNotify = userMessageSetting.GetMsgTypeValue<bool>(messageItemEntityInfo.MessageType, "IsCanReceive", true);
                if (!userIsCanNotify)
                {
                    return false;
                }
            }

            return true;
        }

    }

}
