/*
 * Writes the default settings for the Process info type into a MessageSetting. Every call goes
 * through MessageSettingSetValueHelper, which flags the setting as updated.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    //是否接收工作流消息
    //是否接收此类消息的PC消息通知
    //是否接收此类消息的手机消息通知
    class ProcessSettingInitializer : IMessageSettingInitializer
    {
        public void SetValue(MessageSetting messageSetting)
        {
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Process, MessageSettingKeyConsts.IsCanReceive, true);  //是否接收此类型消息;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Process, MessageSettingKeyConsts.IsCanReceiveForPC, true); //是否接收此类消息的PC消息通知;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Process, MessageSettingKeyConsts.IsCanReceiveForApp, false);//是否开接受此类消息的APP消息通知;

            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Process, MessageSettingKeyConsts.IsPopupDialogReminder, true);//对话框提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Process, MessageSettingKeyConsts.IsRedDotReminder, true);//红点提醒   默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Process, MessageSettingKeyConsts.IsJitterReminder, true);//抖动提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Process, MessageSettingKeyConsts.IsVoiceReminder, true);//语音通知  默认为开启状态
        }
    }
}
