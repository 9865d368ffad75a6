/*
 * Writes the default settings for the Warning info type into a MessageSetting. The helper flags
 * the setting as updated and adds the Warning entry to InfoCenters if it is missing.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 千里眼 默认设置
    /// </summary>
    class MonitorSettingInitializer : IMessageSettingInitializer
    {
        public void SetValue(MessageSetting messageSetting)
        {
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Warning, MessageSettingKeyConsts.IsCanReceive, true);  //是否接收此类型消息;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Warning, MessageSettingKeyConsts.IsCanReceiveForPC, true); //是否接收此类消息的PC消息通知;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Warning, MessageSettingKeyConsts.IsCanReceiveForApp, false);//是否开接受此类消息的APP消息通知;

            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Warning, MessageSettingKeyConsts.IsPopupDialogReminder, true);//对话框提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Warning, MessageSettingKeyConsts.IsRedDotReminder, true);//红点提醒   默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Warning, MessageSettingKeyConsts.IsJitterReminder, true);//抖动提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Warning, MessageSettingKeyConsts.IsVoiceReminder, true);//语音通知  默认为开启状态
        }
    }
}
