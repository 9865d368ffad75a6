/*
 * Default settings for the Warning message type: receiving is allowed, and the popup, red dot,
 * jitter and voice reminders are all on. MessageSettingBuilder applies them as type-level values
 * with no channel while building the default setting.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 预警消息类型设置初始化
    /// </summary>
    internal class WarnSettingInitializer : IMessageSettingInitializer
    {
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Warning,
                "IsCanReceive", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Warning,
                "IsPopupDialogReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Warning,
                "IsRedDotReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Warning,
                "IsJitterReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Warning,
                "IsVoiceReminder", true);
        }
    }
}
