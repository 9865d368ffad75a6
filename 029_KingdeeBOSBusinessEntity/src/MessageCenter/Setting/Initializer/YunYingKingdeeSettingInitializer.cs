/*
 * Default settings for the message type this class is named after: receiving is allowed, and the
 * popup, red dot, jitter and voice reminders are all on. These are type-level values written by
 * MessageSettingBuilder into the default setting.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    internal class YunYingKingdeeSettingInitializer : IMessageSettingInitializer
    {
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYingKingdee,
                "IsCanReceive", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYingKingdee,
                "IsPopupDialogReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYingKingdee,
    "IsRedDotReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYingKingdee,
    "IsJitterReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYingKingdee,
    "IsVoiceReminder", true);
        }
    }
}
