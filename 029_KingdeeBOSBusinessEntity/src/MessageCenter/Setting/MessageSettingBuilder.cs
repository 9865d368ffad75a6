/*
 * Builds the default MessageSetting. The general items are written first, then each initializer in
 * the list runs in order on the same object, and the updated flag is cleared at the end. Every
 * fallback in MessageSetting's getters and its Deserialize error path goes through
 * CreateDefaultSetting, so any change here changes those results too.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    internal class MessageSettingBuilder
    {
        public List<IMessageSettingInitializer> GetMessageSettingInitializers()
        {
            // A new list is built on each call. An initializer added here contributes its values
            // to every default setting, including the getter fallbacks.
            return new List<IMessageSettingInitializer>() 
            { 
                new BussinesSettingInitializer(), //业务类消息设置初始化
                new NoticeSettingInitializer(), //通知类消息设置初始化
                new WarnSettingInitializer(), //预警类消息设置初始化
                new YunYingKingdeeSettingInitializer(),
                new YunYingSettingInitializer(), //第三方云营类消息设置初始化
                new OpsSettingInitializer(),//运维类消息设置初始化
                new MessageCenterSettingInitializer(),//消息中心设置初始化
                new GtasksSettingInitializer(), //协同任务初始化
                new MonitorSettingInitializer(),//监控类消息设置初始化
                new ProcessSettingInitializer(), //工作流类消息设置初始化
                new ScheduleSettingInitializer(), //日程类消息设置初始化
                new NormalSettingInitializer(), //普通类消息设置初始化
                new UrgentMsgSettingInitializer(), //紧急类消息设置初始化
                new WaringMsgSettingInitializer(), //警告类消息设置初始化
                new RemindfulMsgSettingInitializer(), //提醒类消息设置初始化
            };
        }

        /// <summary>
        /// 创建MessageSetting默认的设置对象, 并设置好默认值.
        /// <remarks>
        /// 如果设计时，想要初始化的消息类型设置值,使用IMessageSettingInitializer接口
        /// </remarks>
        /// </summary>
        /// <returns>MessageSetting</returns>
        public MessageSetting CreateDefaultSetting()
        {
            MessageSetting defaultSetting = new MessageSetting();
            //设置项
            defaultSetting.SetValue("IsUserSet", true);
            // Default retention: 7 days for CleanupDay and 30 for HisCleanupDay, the same figures
            // MessageCleanupSetting's constructor uses for LastDay and HistoryLastDay.
            defaultSetting.SetValue("CleanupDay", 7);
            defaultSetting.SetValue("HisCleanupDay", 30);
            defaultSetting.SetValue("IsOperationServiceAction", false);
            defaultSetting.SetValue("IsUrgentMsgDialogRemind", true);
            defaultSetting.SetValue("IsUnreadMsgDialogRemind", false);
            defaultSetting.SetValue("IsMinimiseRemind", true);

            var initalizers = GetMessageSettingInitializers();
            if (initalizers != null)
            {
                foreach (var initalizer in initalizers)
                {
                    initalizer.SetValue(defaultSetting);
                }
            }
           
            // Every SetValue call above and every initializer raised the updated flag; clearing it
            // makes a fresh default report no changes.
            defaultSetting.ResetUpdateState();
            return defaultSetting;
        }
    }
}
