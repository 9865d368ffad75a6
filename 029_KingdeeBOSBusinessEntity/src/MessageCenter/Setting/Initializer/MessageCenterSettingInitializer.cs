namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 消息中心初始化设置
    /// </summary>
    public class MessageCenterSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// Sets only the MessageCenter channel: popup, red dot, jitter and voice reminders are on. No
        /// receive flag is set here.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetChannelValue((int)MessageChannelType.MessageCenter,
                "IsPopupDialogReminder", true);
            messageSetting.SetChannelValue((int)MessageChannelType.MessageCenter,
                "IsRedDotReminder", true);
            messageSetting.SetChannelValue((int)MessageChannelType.MessageCenter,
                "IsJitterReminder", true);
            messageSetting.SetChannelValue((int)MessageChannelType.MessageCenter,
                "IsVoiceReminder", true);
        }
    }
}
