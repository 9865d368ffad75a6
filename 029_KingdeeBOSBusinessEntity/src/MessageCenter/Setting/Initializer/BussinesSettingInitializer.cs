namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 业务消息类型设置初始化
    /// </summary>
    internal class BussinesSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// Business messages default to receivable, with popup, red dot, jitter and voice reminders
        /// all on.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.BUSINESS,
                "IsCanReceive", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.BUSINESS,
                "IsPopupDialogReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.BUSINESS,
     "IsRedDotReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.BUSINESS,
     "IsJitterReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.BUSINESS,
     "IsVoiceReminder", true);
        }
    }
}
