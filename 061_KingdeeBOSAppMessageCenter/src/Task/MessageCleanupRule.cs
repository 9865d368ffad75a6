/*
 * Holds the day counts for clearing messages and message history, read from the message setting
 * for user ID -1 when the rule is built. The rule works out cutoff dates from these counts.
 * IsEnabled can be forced on by an app setting, and IsMatch never blocks a run.
 */
using System;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Task
{
    /// <summary>
    /// 警告消息清理规则
    /// </summary>
    public class MessageCleanupRule
    {
        /// <summary>
        /// 上下文环境
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 警告消息清理设置
        /// </summary>
        public MessageCleanupSetting MessageCleanupSetting { get; private set; }

        /// <summary>
        /// The constructor loads the settings at once, so the message setting service must be
        /// reachable when the rule is created.
        /// </summary>
        public MessageCleanupRule(Context ctx)
        {
            this.Context = ctx;

            Initialze();
        }

        /// <summary>
        /// Replaces MessageCleanupSetting with a new read; call it again to pick up settings
        /// changed after construction.
        /// </summary>
        public void Initialze()
        {
            MessageCleanupSetting = GetCleanupSetting();
        }

        /// <summary>
        /// 规则是否启用
        /// </summary>
        /// <returns></returns>
        public bool IsEnabled()
        {
            // Only the exact value "true" forces the rule on; any other value falls through to the
            // stored flag.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_isMessageCleaunupRuleTest") == "true")//测试状态
            {
                //由于消息中心的测试功能需要手动停用系统自建的定时，导致无法修改正在停用的定时计划任务
                //所以，这里在测试模式下默认开启的功能
                return true;
            }
            // GetCleanupSetting assigns only the two day counts, so this is whatever IsEnabled the
            // new setting object holds.
            return MessageCleanupSetting.IsEnabled;
        }

        /// <summary>
        /// 是否满足执行规则
        /// </summary>
        /// <returns></returns>
        public bool IsMatch()
        {
            return true;
        }

        /// <summary>
        /// 设置下一次执行计划任务的计时
        /// </summary>
        public void SetNext()
        {
            MessageCleanupSetting.ComputeNextTime();
        }

        public DateTime GetClearTime(DateTime time)
        {
            // Works from midnight of time. Example: with LastDay 7, any time on a day gives
            // midnight seven days earlier; with LastDay 0 or less, three days is used instead.
            DateTime result = time.Date;
            int lastday = MessageCleanupSetting.LastDay;
            if (lastday < 1)
            {
                lastday = 3;
            }
            return result.AddDays(lastday * -1).Date;
        }

        public DateTime GetHistoryClearTime(DateTime time)
        {
            DateTime result = time.Date;
            int lastday = MessageCleanupSetting.HistoryLastDay;
            if (lastday < 1)
            {
                // A HistoryLastDay below 1 falls back to 30 days before midnight of time.
                lastday = 30;
            }
            return result.AddDays(lastday * -1).Date;
        }

        #region private

        private MessageCleanupSetting GetCleanupSetting()
        {
            var messageSettingService = ServiceFactory.GetService<IMessageSettingService>(this.Context);
            MessageSetting messageSetting = messageSettingService.GetSetting(this.Context, -1);
            // Both counts are read by key from the setting for user ID -1, not from the context
            // user's setting.
            int hiscleanupDay = messageSetting.GetValue<int>("HisCleanupDay");
            int cleanupDay = messageSetting.GetValue<int>("CleanupDay");
            return new MessageCleanupSetting() { LastDay =cleanupDay, HistoryLastDay =hiscleanupDay };

        }

        private void SaveCleanupSetting(MessageCleanupSetting cleanupSetting)
        {
            IUserParameterService userParameterService = ServiceFactory.GetUserParameterService(this.Context);
            userParameterService.Save(this.Context, "WarnClearRuleSettingKey",-1, MessageCleanupSetting.ToJsonString(),
                "", true);
        }
        #endregion
    }
}
