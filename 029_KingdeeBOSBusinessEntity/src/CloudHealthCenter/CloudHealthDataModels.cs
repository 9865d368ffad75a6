using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{

    /// <summary>
    /// 监控方案类型
    /// </summary>
    [Flags]
    public enum MonitoringSchemeCategory
    {
        /// <summary>
        /// 组织管理中心监控
        /// </summary>
        MC = 1,

        /// <summary>
        /// 业务中心监控
        /// </summary>
        BC = 2,

        /// <summary>
        /// 业务中心监控(调度任务数据)
        /// </summary>
        BCScheduler = 4
    }
    /// <summary>
    /// 指标数据类型
    /// </summary>

    public enum UploadDataType
    {
        /// <summary>
        /// None = 0 marks data with no type set.
        /// </summary>
        None = 0,
        /// <summary>
        /// 用户信息
        /// </summary>
        UserInfo = 1,

        /// <summary>
        /// Sql设置
        /// </summary>
        SQLServerSetting = 2,

        /// <summary>
        /// 数据库版本
        /// </summary>
        DBVersion = 3,

        /// <summary>
        /// Oracle设置
        /// </summary>
        OracleSettging =4,

        /// <summary>
        /// 数据库服务器信息
        /// </summary>
        DBServerInfo =5,

        /// <summary>
        /// 数据库相关信息
        /// </summary>
        SQLDataBaseInfo = 6,

        /// <summary>
        /// 磁盘相关信息
        /// </summary>
        HDConfigInfo = 7,

        /// <summary>
        /// CPU使用率
        /// </summary>
        CPUUsage = 8,

        /// <summary>
        /// 内存使用
        /// </summary>
        MemoryUsage = 9,

        /// <summary>
        /// 磁盘IO数
        /// </summary>
        DiskIO =10,

        /// <summary>
        /// 服务器环境
        /// </summary>
        ServerEnvironment = 11,

        /// <summary>
        /// 警告消息 
        /// </summary>
        WarnMessage = 12,

        /// <summary>
        /// 用户操作
        /// </summary>
        UserOperation = 13,

        /// <summary>
        /// Oracle数据库信息
        /// </summary>
        OracleDataBaseInfo = 14
    }
    /// <summary>
    /// 服务编码
    /// </summary>
    public enum HealthServerCodeEnum
    {
        /// <summary>
        /// 云盾服务
        /// </summary>
        CloudShieldServiceCode,

        /// <summary>
        /// 云报表服务
        /// </summary>
        CloudReportServiceCode,

        /// <summary>
        /// 云维
        /// </summary>
        CloudMonitorServiceCode,

        /// <summary>
        /// 云备份
        /// </summary>
        BackuponCloudServiceCode,

        /// <summary>
        /// 云还原
        /// </summary>
        CloudRecoveryServiceCode,

        /// <summary>
        /// 云基础
        /// </summary>
        FinancialDataServiceCode
    }

    /// <summary>
    /// 警告消息类型
    /// </summary>
    public enum WarnMessageType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 临时表数量
        /// </summary>
        TEMPTABLE_COUNT,

        /// <summary>
        /// 临时表体积
        /// </summary>
        TEMPTABLE_SIZE,

        /// <summary>
        /// 数据文件空间
        /// </summary>
        DATAFIE_SIZE,

        /// <summary>
        /// CUP使用率
        /// </summary>
        CPU,

        /// <summary>
        /// 内存
        /// </summary>
        MEMORY,

        /// <summary>
        /// 已废弃。
        /// </summary>
        SYSTEM
    }

    /// <summary>
    /// 警告消息等级
    /// </summary>
    public enum WarMessageLevel
    {
        /// <summary>
        /// 正常
        /// </summary>
        Nomal = 0,

        /// <summary>
        /// 警告
        /// </summary>
        Warning = 1,

        /// <summary>
        /// 紧急
        /// </summary>
        Exigency = 2

    }

    /// <summary>
    /// 主机类型
    /// </summary>
    [Flags]
    public enum HostNodeType
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnow = 0,

        /// <summary>
        /// 组织管理中心
        /// </summary>
        ManagementCenter = 1,

        /// <summary>
        /// 应用服务器主机
        /// </summary>
        AppHost = 2,

        /// <summary>
        /// SQLServer服务器
        /// </summary>
        SQLServer = 4,

        /// <summary>
        /// Oracle服务器
        /// </summary>
        Oracle = 8
    }

    /// <summary>
    /// 评估节点类型
    /// </summary>
    public enum AssessmentNodeType
    {
        Nomal = 0,

        Group = 1,

        Host = 2,

        DataCenter = 3,

        Item = 4
    }

    /// <summary>
    /// 健康指标应用类型
    /// </summary>
    public enum HealthIndicatorAppType
    {
        Unknow = 0,

        AppHost = 1,

        DBServer = 2,

        DataCenter = 3
    }

    /// <summary>
    /// 健康指标分组
    /// </summary>
    public enum HealthIndicatorGroup
    {
        None = 0,

        AppServer = 1,

        IISSetting = 2,

        DBServerSetting = 3,

        DBServerInstance = 4,

        DataCenter = 5
    }

    /// <summary>
    /// 主机状态
    /// </summary>
    public enum HostStatus
    {
        /// <summary>
        /// UnKnow is -1, so the 0 default of an unset field reads as Nomal, not unknown.
        /// </summary>
        Nomal = 0,

        Error = 1,

        UnKnow = -1
    }

    /// <summary>
    /// 监控启用状态
    /// </summary>
    public enum MonitoringEnableStatus
    {
        /// <summary>
        /// Enabled is 1 and UnEnabled 0, so an unset value reads as disabled.
        /// </summary>
        Enabled = 1,

        UnEnabled = 0
    }

}
