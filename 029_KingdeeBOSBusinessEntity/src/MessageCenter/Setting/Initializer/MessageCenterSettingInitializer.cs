namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 消息中心初始化设置
    /// </summary>
    public class MessageCenterSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// Sets only the BUBBLE channel: popup, red dot, jitter and voice reminders are on. No
        /// receive flag is set here.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetChannelValue((int)MessageChannelType.BUBBLE,
                "IsPopupDialogReminder", true);
            messageSetting.SetChannelValue((int)MessageChannelType.BUBBLE,
                "IsRedDotReminder", true);
            messageSetting.SetChannelValue((int)MessageChannelType.BUBBLE,
                "IsJitterReminder", true);
            messageSetting.SetChannelValue((int)MessageChannelType.BUBBLE,
                "IsVoiceReminder", true);
        }
    }
}
