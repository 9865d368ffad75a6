/*
 * Decides whether a message may reach its receiver by running a chain of settings checks and
 * stopping at the first one that refuses. The administrator's setting (user id -1) and the
 * info-center settings derived from it are loaded once at construction. Per-receiver message
 * settings and source receive settings are fetched on first use and kept in instance dictionaries.
 * One controller therefore reuses lookups across many messages and does not see settings changed
 * after they were cached.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.MessageCenter.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Controller
{
    /// <summary>
    /// 消息接收控制器
    /// </summary>
    public class UserMessageReceiveControllerV2 : IUserMessageReceiveController
    {
        /// <summary>
        /// 消息设置服务
        /// </summary>
        public IMessageCenterSettingService MessageSettingService;

        /// <summary>
        /// 消息来源服务
        /// </summary>
        public IMessageSourceService MessageSourceService;

        /// <summary>
        /// 管理员的消息设置
        /// </summary>
        private MessageSetting adminMessageSetting;

        /// <summary>
        /// 消息中心设置样式
        /// </summary>
        private InfoCenterSettingCollection _infoCenterSettingCollection;

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 用户消息设置
        /// </summary>
        private Dictionary<long, MessageSetting> _userMessageSettings = new Dictionary<long, MessageSetting>();

        /// <summary>
        /// 消息来源接收设置
        /// </summary>
        private Dictionary<long, MessageSourceReceiveSettingCollection> _sourceReceiveSettings = new Dictionary<long, MessageSourceReceiveSettingCollection>();

        /// <summary>
        /// 构造
        /// </summary>
        public UserMessageReceiveControllerV2(Context ctx)
        {
            this.Context = ctx;
            this.MessageSettingService = ServiceFactory.GetService<IMessageCenterSettingService>(ctx);
            this.MessageSourceService = ServiceFactory.GetService<IMessageSourceService>(ctx);
            // The admin setting is read first because the info-center collection is built from it.
            adminMessageSetting = this.MessageSettingService.GetSetting(this.Context, -1L);
            _infoCenterSettingCollection = InfoCenterSettingUtils.GetInfoCenterSettingCollection(adminMessageSetting);
        }

        /// <summary>
        /// 是否可以通知
        /// </summary>
        /// <param name="messageItemEntityInfo"></param>
        /// <returns></returns>
        public bool IsCanNotify(MessageItemEntityInfo messageItemEntityInfo)
        {
            // Notification is not filtered here: true is returned for every input, including null.
            return true;
        }

        /// <summary>
        /// 是否可以接收消息
        /// </summary>
        /// <param name="messageItemEntityInfo"></param>
        /// <returns></returns>
        public bool IsCanReceive(MessageItemEntityInfo messageItemEntityInfo)
        {
            // A null message is refused outright rather than treated as unrestricted.
            if (messageItemEntityInfo == null)
            {
                return false;
            }
            //判断管理员设置
            var isCanRecv = adminMessageSetting.GetMsgTypeValue<bool>(messageItemEntityInfo.MessageType, "IsCanReceive", true);
            if (!isCanRecv)
            {
                return false;
            }
            //判断用户(可能为无])
            MessageSetting messageSetting = null;
            if (!_userMessageSettings.TryGetValue(messageItemEntityInfo.ReceiverId, out messageSetting))
            {
                // A null result is cached too, so a receiver without its own setting is not looked
                // up again and skips the user check below.
                messageSetting = MessageSettingService.GetSetting(Context, messageItemEntityInfo.ReceiverId);
                _userMessageSettings[messageItemEntityInfo.ReceiverId] = messageSetting;
            }
            if (messageSetting != null)
            {
                isCanRecv = messageSetting.GetMsgTypeValue<bool>(messageItemEntityInfo.MessageType, "IsCanReceive", true);
                if (!isCanRecv)
                {
                    return false;
                }
            }
            //判断来源(可能为空，如流程消息没有来源，工作任务消息等其他类型的消息)
            if (!StringUtils.IsEmpty(messageItemEntityInfo.SourceId))
            {
                MessageSourceReceiveSettingCollection settingCollection = null;
                if (!_sourceReceiveSettings.TryGetValue(messageItemEntityInfo.ReceiverId, out settingCollection))
                {
                    settingCollection = MessageSourceService.GetUserReceiveSetting(Context, messageItemEntityInfo.ReceiverId);
                    _sourceReceiveSettings[messageItemEntityInfo.ReceiverId] = settingCollection;
                }

                if (settingCollection != null)
                {
                    // The receiver's own source list can refuse a message before the admin-wide
                    // info-center setting is consulted.
                    var tempIsRecv = settingCollection.IsReceived(messageItemEntityInfo.SourceId);
                    if (!tempIsRecv)
                    {
                        return false;
                    }
                }

                //判断消息来源接收设置
                InfoCenterSettingCollection infoCenterSettingCollection = _infoCenterSettingCollection;
                if (infoCenterSettingCollection != null)
                {
                    bool recv = InfoCenterSettingUtils.IsCanReceive(infoCenterSettingCollection, messageItemEntityInfo.SourceId);
                    if (!recv)
                    {
                        return false;
                    }
                    // After the general source check, channel 1 must also pass the PC check and
                    // channel 4 the App check. Other channels need only the general check.
                    if (messageItemEntityInfo.MessageChannel == 1)
                    {
                        recv = InfoCenterSettingUtils.IsCanReceiveForPC(infoCenterSettingCollection, messageItemEntityInfo.SourceId);
                        if (!recv)
                        {
                            return false;
                        }
                    }
                    if (messageItemEntityInfo.MessageChannel == 4)
                    {
                        recv = InfoCenterSettingUtils.IsCanReceiveForApp(infoCenterSettingCollection, messageItemEntityInfo.SourceId);
                        if (!recv)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
