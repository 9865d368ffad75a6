/*
 * Writes the default settings for the Normal info type through MessageSettingSetValueHelper, which
 * marks the MessageSetting as updated on each call.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// Has no doc comment. It is one implementation of IMessageSettingInitializer, and its single
    /// job is to fill the Normal entry of InfoCenters.
    /// </summary>
    class NormalSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// Receive and PC are on, APP is off, and the four reminder keys are on. The first call
        /// creates the Normal entry if the setting does not have one yet.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Normal, MessageSettingKeyConsts.IsCanReceive, true);  //是否接收此类型消息;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Normal, MessageSettingKeyConsts.IsCanReceiveForPC, true); //是否接收此类消息的PC消息通知;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Normal, MessageSettingKeyConsts.IsCanReceiveForApp, false);//是否开接受此类消息的APP消息通知;

            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Normal, MessageSettingKeyConsts.IsPopupDialogReminder, true);//对话框提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Normal, MessageSettingKeyConsts.IsRedDotReminder, true);//红点提醒   默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Normal, MessageSettingKeyConsts.IsJitterReminder, true);//抖动提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Normal, MessageSettingKeyConsts.IsVoiceReminder, true);//语音通知  默认为开启状态
        }

    }
}
