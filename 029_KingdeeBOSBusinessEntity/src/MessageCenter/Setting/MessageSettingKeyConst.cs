namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息设置key常量类
    /// </summary>
    public class MessageSettingKeyConst
    {
        /// <summary>
        /// 弹窗提醒
        /// </summary>
        public const string PopupDialogReminder = "IsPopupDialogReminder";
        /// <summary>
        /// 震动提醒
        /// </summary>
        public const string JitterReminder = "IsJitterReminder";
        /// <summary>
        /// 小红点提醒
        /// </summary>
        public const string RedDotReminder = "IsRedDotReminder";
        /// <summary>
        /// 语音提醒
        /// </summary>
        public const string VoiceReminder = "IsVoiceReminder";
        /// <summary>
        /// 是否可接收
        /// </summary>
        public const string IsCanReceive = "IsCanReceive";
        /// <summary>
        /// 是否用户设置
        /// </summary>
        public const string IsUserSet = "IsUserSet";
        /// <summary>
        /// 应用消息清理时间
        /// </summary>
        public const string CleanupDay = "CleanupDay";
        /// <summary>
        /// 应用消息历史记录清理时间
        /// </summary>
        public const string HisCleanupDay = "HisCleanupDay";
        /// <summary>
        /// 交互操作
        /// </summary>
        public const string IsOperationServiceAction = "IsOperationServiceAction";
        /// <summary>
        /// 紧急工作提醒弹窗
        /// </summary>
        public const string IsUrgentMsgDialogRemind = "IsUrgentMsgDialogRemind";
        /// <summary>
        /// 未读消息弹窗
        /// </summary>
        public const string IsUnreadMsgDialogRemind = "IsUnreadMsgDialogRemind";
        /// <summary>
        /// PC端消息
        /// </summary>
        public const string IsCanReceiveForPC = "IsCanReceiveForPC";
        /// <summary>
        /// 云之家信息
        /// </summary>
        public const string IsCanReceiveForApp = "IsCanReceiveForApp";
        /// <summary>
        /// 消息托盘最小化显示消息提醒
        /// </summary>
        public const string IsMinimiseRemind = "IsMinimiseRemind";
    }
}
