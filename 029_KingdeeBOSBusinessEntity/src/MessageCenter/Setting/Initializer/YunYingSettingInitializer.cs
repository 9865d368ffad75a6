/*
 * Default settings for the YunYing message type: receiving is allowed, and the popup, red dot,
 * jitter and voice reminders are all on. MessageSettingBuilder applies them as type-level values
 * with no channel while building the default setting.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 云营消息类型设置初始化
    /// </summary>
    internal class YunYingSettingInitializer : IMessageSettingInitializer
    {
        public void SetValue(MessageSetting messageSetting)
        {
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYing,
                "IsCanReceive", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYing,
                "IsPopupDialogReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYing,
    "IsRedDotReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYing,
    "IsJitterReminder", true);
            messageSetting.SetMsgTypeValue((int)MessageCenterMessageType.YunYing,
    "IsVoiceReminder", true);
        }
    }
}
