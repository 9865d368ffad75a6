/*
 * Writes default client reminder flags for message level 1 into ClientMiniReminds through the
 * helper, which marks the setting as updated.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 鼓励类默认设置
    /// </summary>
    class RemindfulMsgSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// All three reminder keys for level 1 are set to false. No voice key is written for this
        /// level.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {

            //对话框提醒  默认为不允许
            MessageSettingSetValueHelper.SetClientMiniMsgLevelValue(messageSetting, 1, MessageSettingKeyConsts.IsPopupDialogReminder, false);
            //红点提醒   默认为不允许
            MessageSettingSetValueHelper.SetClientMiniMsgLevelValue(messageSetting, 1, MessageSettingKeyConsts.IsRedDotReminder, false);
            //抖动提醒  默认为不允许
            MessageSettingSetValueHelper.SetClientMiniMsgLevelValue(messageSetting, 1, MessageSettingKeyConsts.IsJitterReminder, false);
        }
    }
}
