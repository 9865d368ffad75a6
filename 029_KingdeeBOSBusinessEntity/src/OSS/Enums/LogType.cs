namespace Kingdee.BOS.BusinessEntity.OSS.Enums
{
    /// <summary>
    /// 单据版本操作日志
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 统计类日志
        /// </summary>
        Statistics,
        /// <summary>
        /// 用户行为类日志（包括：点击菜单打开单据，保存单据，新增单据，查询按钮，审核等日志存储）
        /// </summary>
        UserBehavior,

        /// <summary>
        /// 云之家用户信息日志：(包括：中文，英文用户姓名；纬度：月，使用群聊登录次数，使用合一登录次数，使用单点登录次数，使用免登登录次数，使用个人应用登录次数)
        /// </summary>
        LoginLog = 4,

        /// <summary>
        /// 智能搜索日志
        /// </summary>
        KnowledgeSearch = 6,

        /// <summary>
        /// 统计表内的数据行数
        /// </summary>
        TableRowCounts = 8,
        /// <summary>
        /// 个人信息记录
        /// </summary>
        ErpUserInfo = 16,

        /// <summary>
        /// 用户登录登出日志
        /// </summary>
        UserLoginLogout = 20,

        /// <summary>
        /// DSS基础日志
        /// </summary>
        DSSBaseLog,

        /// <summary>
        /// 批量导入导出日志
        /// </summary>
        ImportExport,
        /// <summary>
        /// 用户协议和隐私条款同意记录
        /// </summary>
        UserAgreementAndPrivacyInfo,

        /// <summary>
        /// 免费企业用户激活/开通记录
        /// </summary>
        UserActivateAndOpenInfo,
        /// <summary>
        /// 总账工作台日志
        /// </summary>
        GLWorkBenchLog,

        /// <summary>
        /// Implicitly 26, counting on from UserLoginLogout = 20. Members without an explicit value
        /// take the previous value plus one, so inserting or reordering anything between 20 and 35
        /// shifts every stored value after it.
        /// </summary>
        PatrolResultDataOneInfo,
        /// <summary>
        /// 新员工信息表
        /// </summary>
        NewStaffInfo,
        /// <summary>
        /// LIC信息
        /// </summary>
        LicInfo,
        /// <summary>
        /// 注册用户信息表
        /// </summary>
        RegisterUserInfo,
        /// <summary>
        /// 操作员职员表 
        /// </summary>
        OperatorStaffInfo,
        /// <summary>
        /// 用户在线信息-Redis upload
        /// </summary>
        UserOnlineInfo,
        /// <summary>
        /// Get-LoginErrorLog-2Sup
        /// </summary>
        ErrorInfo,
        /// <summary>
        /// 费报用户日志
        /// </summary>
        ExpenseReimbUserLog,

        /// <summary>
        /// Implicitly 34. That is one below ExcelPrint = 35, so any member added above this line
        /// would collide with ExcelPrint.
        /// </summary>
        GLAntiClosing,
        /// <summary>
        /// Excel打印日志
        /// </summary>
        ExcelPrint = 35,

        /// <summary>
        /// 总账工作汇总表日志
        /// </summary>
        GLWorkGatherLog,

        /// <summary>
        /// 移动轻应用授权消费日志
        /// </summary>
        MobLightAppLicenseLog,

        /// <summary>
        /// 云打印日志
        /// </summary>
        NotePrint = 38,

        /// <summary>
        /// 摘要模板日志
        /// </summary>
        GL_VchCTemplateLog,

        /// <summary>
        /// MRP测算记录
        /// </summary>
        MRP_CalInfoLog,

        /// <summary>
        /// 坏账风险日志
        /// </summary>
        BadDebtRiskSettingLog,
        /// <summary>
        /// 坏账风险日志
        /// </summary>
        BadDebtRiskUserLog,

        /// <summary>
        /// 成本结算结果数据1表的日志
        /// </summary>
        CostCalResultDataInfo,

        /// <summary>
        /// 发票资料与发票匹配关系表
        /// </summary>
        IVRecInvMatchLog,

        /// <summary>
        /// 报表样式变更日志
        /// </summary>
        AM_ReportStyleLogModel,

        /// <summary>
        /// 报表变更日志
        /// </summary>
        AM_ReportQueryLogModel,
        /// <summary>
        /// 待定解决方案_未纳标
        /// </summary>
        ErrorSolutionsUnStand,
        /// <summary>
        /// 互联网接口调用日志
        /// </summary>
        PostRoleIntegration,

        /// <summary>
        /// 差异调整生成凭证日志
        /// </summary>
        BAS_DiffBillBuildVchLogModel,

        /// <summary>
        /// Implicitly 50, counting on from NotePrint = 38.
        /// </summary>
        MessageCenter_YunYing,

        /// <summary>
        /// Implicitly 51. New members belong at the end so existing values stay fixed.
        /// </summary>
        MessageCenter_YunYing_ExecPlan,


        /// <summary>
        /// 单据到达来源报表日志 (暂时支持公有云/专属云)
        /// </summary>
        MessageCenter_ArriveSource,

        /// <summary>
        /// 智能助手日志
        /// </summary>
        HelpAssistant,
      /// <summary>
      /// 风险管控短信日志
      /// </summary>
      SMSInterfaceUseRecord,


      /// <summary>
      /// OnLineTips日志
      /// </summary>
      OnLineTips,

      /// <summary>
      /// 云上体验环境
      /// </summary>
      CloudExperienceEvn,

      /// <summary>
      /// 同MobLightAppLicenseLog
      /// </summary>
      MobileLightApp = MobLightAppLicenseLog,

      /// <summary>
      /// 同ExcelPrint
      /// </summary>
      ExcelPrintOperation = ExcelPrint,

      /// <summary>
      /// 明细服务日志
      /// </summary>
      DetailService = CloudExperienceEvn + 1,

      /// <summary>
      /// 消息中心日志
      /// </summary>
      MessageCenter,

      /// <summary>
      /// 消息中心执行计划日志
      /// </summary>
      MessageCenterExecPlan,

      /// <summary>
      /// 使用情况日志
      /// </summary>
      Usage,
        OSLogNotePrintOperation = NotePrint,
        OSLogUserBehavior = UserBehavior,
        Kingdee = 61
    }
}
