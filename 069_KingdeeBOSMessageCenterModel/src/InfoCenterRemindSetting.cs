namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// 信息中心提醒设置
    /// </summary>
    public class InfoCenterRemindSetting
    {
        /// <summary>
        /// 初始化信息中心设置实例
        /// </summary>
        public InfoCenterRemindSetting(int infoType,
            bool isPopupDialogReminder,
            bool isJitterReminder,
            bool isRedDotReminder,
            bool isVoiceReminder
            )
        {
            this.InfoType = infoType;
            this.IsPopupDialogReminder = isPopupDialogReminder;
            this.IsJitterReminder = isJitterReminder;
            this.IsRedDotReminder = isRedDotReminder;
            this.IsVoiceReminder = isVoiceReminder;
        }

        /// <summary>
        /// 信息类型;
        /// <remarks>
        /// <list type="bullet">
        /// <item><description> 1:任务消息</description></item>
        /// <item><description> 2:工作流消息</description></item>
        /// <item><description> 4:系统消息</description></item>
        /// <item><description> 8:报表预警消息</description></item>
        /// </list>
        /// </remarks>
        /// </summary>
        public int InfoType
        {
            get;
            set;
        }

        /// <summary>
        /// 系统弹窗提醒，默认false
        /// </summary>
        public bool IsPopupDialogReminder
        {
            get;
            set;
        }

        /// <summary>
        /// 桌面抖动提醒，默认false
        /// </summary>
        public bool IsJitterReminder
        {
            get;
            set;
        }

        /// <summary>
        /// 红点提醒（指是否新消息），默认false
        /// </summary>
        public bool IsRedDotReminder
        {
            get;
            set;
        }

        /// <summary>
        /// 声音提醒，默认false
        /// </summary>
        public bool IsVoiceReminder
        {
            get;
            set;
        }
    }
}
