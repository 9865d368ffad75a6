/*
 * Exposes message-setting keys and information-center type numbers as constants under a second set
 * of names, each copied from MessageSettingKeyConst or MessageCenterInfoCenterType.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息设置项Key（初始化器使用的名称，值同 MessageSettingKeyConst）
    /// </summary>
    public static class MessageSettingKeyConsts
    {
        public const string IsCanReceive = MessageSettingKeyConst.IsCanReceive;
        public const string IsCanReceiveForPC = MessageSettingKeyConst.IsCanReceiveForPC;
        public const string IsCanReceiveForApp = MessageSettingKeyConst.IsCanReceiveForApp;
        /// <summary>
        /// From here the names gain an Is prefix that the source constants lack, so
        /// IsPopupDialogReminder takes PopupDialogReminder.
        /// </summary>
        public const string IsPopupDialogReminder = MessageSettingKeyConst.PopupDialogReminder;
        public const string IsRedDotReminder = MessageSettingKeyConst.RedDotReminder;
        public const string IsJitterReminder = MessageSettingKeyConst.JitterReminder;
        public const string IsVoiceReminder = MessageSettingKeyConst.VoiceReminder;
    }

    /// <summary>
    /// 信息中心类型（值同 MessageCenterInfoCenterType）
    /// </summary>
    public static class InfoTypeConsts
    {
        public const int Todo = (int)MessageCenterInfoCenterType.GtasksMessage;
        public const int Warning = (int)MessageCenterInfoCenterType.MonitorMessage;
        public const int Process = (int)MessageCenterInfoCenterType.ProcessMessage;
        public const int Schedule = (int)MessageCenterInfoCenterType.ScheduleMessage;
        public const int Normal = (int)MessageCenterInfoCenterType.NormalMessage;
    }
}
