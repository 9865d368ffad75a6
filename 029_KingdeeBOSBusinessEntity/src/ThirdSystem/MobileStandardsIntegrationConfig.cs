namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    /// <summary>
    /// Integration switches for mobile apps; bool fields default to false and int fields to 0 when
    /// not set.
    /// </summary>
    public class MobileStandardsIntegrationConfig
    {
        /// <summary>
        /// 发送轻应用消息网关开关
        /// </summary>
        public bool SendLightAppMsg { get; set; }
        /// <summary>
        /// 重发轻应用消息网关开关
        /// </summary>
        public bool ResendLightAppMsg { get; set; }
        /// <summary>
        /// 重发轻应用消息时限
        /// </summary>
        public int ResendLightAppMsgTimeLimit { get; set; }
        /// <summary>
        /// 轻应用消息回执日志保留天数（轻应用消息详细日志表）
        /// </summary>
        public int LightAppMsgLogRetentionDays { get; set; }

        /// <summary>
        /// 配置是否不发送自动任务通知
        /// </summary>
        public bool TaskNotSendNotifyMsg { get; set; }
        /// <summary>
        /// 飞书任务指派类型
        /// </summary>
        public bool FeiShuSendTaskByApproval { get; set; }
        /// <summary>
        /// 企业微信任务指派展示流程状态
        /// </summary>
        public bool WXAssignDisplayProcessStatus { get; set; }
        /// <summary>
        /// 钉钉发起待办使用新代码发送
        /// </summary>
        public bool DingDingTodoUseNew { get; set; }
        /// <summary>
        /// 钉钉发起待办发送重复通知
        /// </summary>
        public bool DingDingAllowRepeatNotice { get; set; }
        /// <summary>
        /// PC端显示宽屏工作台
        /// </summary>
        public bool QUAVOVANEnableDesktopWideScreen { get; set; }

    }
}
