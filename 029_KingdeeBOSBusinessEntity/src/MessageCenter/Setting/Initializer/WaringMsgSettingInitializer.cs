/*
 * Writes default client reminder flags for message level 2 into ClientMiniReminds through the
 * helper, which flags the setting as updated.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 业务警告类 默认设置
    /// </summary>
    class WaringMsgSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// All three reminder keys for level 2 default to false, and no voice key is written. The
        /// entry for level 2 is created on the first write.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            //对话框提醒  默认为不允许
            MessageSettingSetValueHelper.SetClientMiniMsgLevelValue(messageSetting, 2, MessageSettingKeyConsts.IsPopupDialogReminder, false);
            //红点提醒   默认为不允许
            MessageSettingSetValueHelper.SetClientMiniMsgLevelValue(messageSetting, 2, MessageSettingKeyConsts.IsRedDotReminder, false);
            //抖动提醒  默认为不允许
            MessageSettingSetValueHelper.SetClientMiniMsgLevelValue(messageSetting, 2, MessageSettingKeyConsts.IsJitterReminder, false);
        }
    }
}
