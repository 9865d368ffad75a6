/*
 * Writes default receive and reminder flags for message type 6 by calling
 * messageSetting.SetMsgTypeValue directly instead of the InfoCenters helper.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// OPS 默认设置
    /// </summary>
    class OpsSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// Only IsCanReceive and the four reminder keys are written. No PC or APP channel keys are
        /// set for this type.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            //是否接收OPS（云瞻）消息类型
            messageSetting.SetMsgTypeValue(6, MessageSettingKeyConsts.IsCanReceive, true);
            messageSetting.SetMsgTypeValue(6, MessageSettingKeyConsts.IsPopupDialogReminder, true);
            messageSetting.SetMsgTypeValue(6, MessageSettingKeyConsts.IsRedDotReminder, true);
            messageSetting.SetMsgTypeValue(6, MessageSettingKeyConsts.IsJitterReminder, true);
            messageSetting.SetMsgTypeValue(6, MessageSettingKeyConsts.IsVoiceReminder, true);
        }
    }
}
