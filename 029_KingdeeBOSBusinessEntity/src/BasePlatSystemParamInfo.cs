namespace Kingdee.BOS.BusinessEntity {
    /// <summary>
    /// 基础平台启动参数
    /// </summary>
    public class BasePlatSystemParamInfo {

        /// <summary>
        /// 业务组织启用禁用
        /// </summary>
        public bool EnableForbiddenOrg { get; set; }

        /// <summary>
        /// 默认头像类型
        /// </summary>
        public UserDefaultPic FUserPicType { get; set; }

        /// <summary>
        /// 是否关闭个性化
        /// </summary>
        public bool CloseIndividuation { get; set; }

        /// <summary>
        /// 是否启用基础资料禁用状态查询
        /// </summary>
        public bool IsEnabledForbidOrgQuery { get; set; }

        /// <summary>
        /// 是否仅允许管理员登录
        /// </summary>
        public bool IsStartOnlyAdminLogin { get; set; }

        /// <summary>
        /// 是否启用协同云
        /// </summary>
        public bool IsStartCollaborativeCloud { get; set; }

        /// <summary>
        /// 是否关闭系统消息提醒
        /// </summary>
        public bool IsCloseSystemTips { get; set; }

        /// <summary>
        /// 是否启用用户会话超时控制
        /// </summary>
        public bool IsUserControlTimeOut { get; set; }

        /// <summary>
        /// 系统提醒显示规则
        /// </summary>
        public SystemTipsShowRule OnlineTipsShowRule { get; set; }

        /// <summary>
        /// 是否启用登录地址短链
        /// </summary>
        public bool IsThirdLoginShortUrl { get; set; }
    }
}
