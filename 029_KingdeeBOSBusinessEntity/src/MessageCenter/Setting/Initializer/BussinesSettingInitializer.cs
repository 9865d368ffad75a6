/*
 * Default settings for the Bussines message type: receiving is allowed, and the popup, red dot,
 * jitter and voice reminders are all on. MessageSettingBuilder runs this while building the
 * default setting. Each call marks the setting as updated until the builder clears that flag.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 业务消息类型设置初始化
    /// </summary>
    internal class BussinesSettingInitializer : IMessageSettingInitializer
    {
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Bussines,
                "IsCanReceive", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Bussines,
                "IsPopupDialogReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Bussines,
     "IsRedDotReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Bussines,
     "IsJitterReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Bussines,
     "IsVoiceReminder", true);
        }
    }
}
