/*
 * Writes the default settings for the Schedule info type through MessageSettingSetValueHelper,
 * which flags the MessageSetting as updated.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// This class fills the Schedule entry in InfoCenters, which the helper creates on the first
    /// write if it does not exist.
    /// </summary>
    class ScheduleSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// Unlike the other info types, receiving and both channels default to off here, while the
        /// four reminder keys still default to on. The reminder values are stored for this type
        /// even though the type is not received by default.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            //是否接收日程安排通知
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Schedule, MessageSettingKeyConsts.IsCanReceive, false);  //是否接收此类型消息;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Schedule, MessageSettingKeyConsts.IsCanReceiveForPC, false); //是否接收此类消息的PC消息通知;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Schedule, MessageSettingKeyConsts.IsCanReceiveForApp, false);//是否开接受此类消息的APP消息通知;

            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Schedule, MessageSettingKeyConsts.IsPopupDialogReminder, true);//对话框提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Schedule, MessageSettingKeyConsts.IsRedDotReminder, true);//红点提醒   默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Schedule, MessageSettingKeyConsts.IsJitterReminder, true);//抖动提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Schedule, MessageSettingKeyConsts.IsVoiceReminder, true);//语音通知  默认为开启状态

        }
    }
}
