namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    internal class YunYingKingdeeSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// This type defaults to receivable, with popup, red dot, jitter and voice reminders all
        /// on.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YUNYING_KINGDEE,
                "IsCanReceive", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YUNYING_KINGDEE,
                "IsPopupDialogReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YUNYING_KINGDEE,
    "IsRedDotReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YUNYING_KINGDEE,
    "IsJitterReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YUNYING_KINGDEE,
    "IsVoiceReminder", true);
        }
    }
}
