namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// Internal, so only this assembly can supply initializers for a MessageSetting.
    /// </summary>
    internal interface IMessageSettingInitializer
    {
        void SetValue(MessageSetting messageSetting);
    }

    public enum MessageRemindType
    {
        None = 0,
        RedDotReminder = 1,
        PopupDialogReminder = 2,
        JitterReminder = 3,
        VoiceReminder = 4
    }
}
