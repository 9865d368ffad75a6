/*
 * Writes default client reminder flags for message level 3 into ClientMiniReminds, and each helper
 * call marks the setting as updated.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 紧急消息 默认设置
    /// </summary>
    class UrgentMsgSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// At level 3 the dialog reminder is off while the red dot and jitter reminders are on. The
        /// first write creates the level 3 entry.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            //对话框提醒  默认为不允许
            MessageSettingSetValueHelper.SetClientMiniMsgLevelValue(messageSetting, 3, MessageSettingKeyConsts.IsPopupDialogReminder, false);
            //红点提醒   默认为允许
            MessageSettingSetValueHelper.SetClientMiniMsgLevelValue(messageSetting, 3, MessageSettingKeyConsts.IsRedDotReminder, true);
            //抖动提醒  默认为允许
            MessageSettingSetValueHelper.SetClientMiniMsgLevelValue(messageSetting, 3, MessageSettingKeyConsts.IsJitterReminder, true);
        }
    }
}
