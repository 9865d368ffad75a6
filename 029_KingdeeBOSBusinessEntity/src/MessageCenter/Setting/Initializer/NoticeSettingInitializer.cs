namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 通知消息类型设置初始化
    /// </summary>
    public class NoticeSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// Notice messages default to receivable, with popup, red dot, jitter and voice reminders
        /// all on.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.NOTICE,
                "IsCanReceive", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.NOTICE,
                "IsPopupDialogReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.NOTICE,
                "IsRedDotReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.NOTICE,
                "IsJitterReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.NOTICE,
                "IsVoiceReminder", true);
        }
    }
}
