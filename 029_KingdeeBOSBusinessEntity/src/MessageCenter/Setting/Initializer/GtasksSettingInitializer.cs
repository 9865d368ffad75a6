namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting.Initializer
{
    /// <summary>
    /// 待办 默认设置
    /// </summary>
    class GtasksSettingInitializer : IMessageSettingInitializer
    {
        /// <summary>
        /// Receiving and PC notification are switched on, APP notification is off, and all four
        /// reminder styles are on. Values are stored as strings after ConvertToString.
        /// </summary>
        public void SetValue(MessageSetting messageSetting)
        {
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Todo, MessageSettingKeyConsts.IsCanReceive, true);  //是否接收此类型消息;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Todo, MessageSettingKeyConsts.IsCanReceiveForPC, true); //是否接收此类消息的PC消息通知;
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Todo, MessageSettingKeyConsts.IsCanReceiveForApp, false);//是否开接受此类消息的APP消息通知;

            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Todo, MessageSettingKeyConsts.IsPopupDialogReminder, true);//对话框提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Todo, MessageSettingKeyConsts.IsRedDotReminder, true);//红点提醒   默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Todo, MessageSettingKeyConsts.IsJitterReminder, true);//抖动提醒  默认为开启状态
            MessageSettingSetValueHelper.SetInfoCenterTypeValue(messageSetting, InfoTypeConsts.Todo, MessageSettingKeyConsts.IsVoiceReminder, true);//语音通知  默认为开启状态
        }
    }
}
