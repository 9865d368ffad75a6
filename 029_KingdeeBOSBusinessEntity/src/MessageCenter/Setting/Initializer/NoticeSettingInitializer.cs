/*
 * Default settings for the Notice message type: receiving is allowed, and the popup, red dot,
 * jitter and voice reminders are all on. These are type-level values with no channel, written into
 * the shared default setting by MessageSettingBuilder.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 通知消息类型设置初始化
    /// </summary>
    public class NoticeSettingInitializer : IMessageSettingInitializer
    {
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Notice,
                "IsCanReceive", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Notice,
                "IsPopupDialogReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Notice,
                "IsRedDotReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Notice,
                "IsJitterReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.Notice,
                "IsVoiceReminder", true);
        }
    }
}
