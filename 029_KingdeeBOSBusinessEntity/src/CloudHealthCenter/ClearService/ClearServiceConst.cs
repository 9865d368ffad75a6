using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 常量、字符串参数定义
    /// </summary>
    public class ClearServiceConst
    {
        /// <summary>
        /// 清理任务执行结果 计算数据大小结果 键前缀
        /// </summary>
        public const string TaskClearResultContainer = "_TaskClearResultContainer";

        /// <summary>
        /// 清理任务 设置相关参数
        /// </summary>
        public const string Setting_Parameter = "CleaunupService_Setting";
        /// <summary>
        /// 清理任务  设置 选中的清理项
        /// </summary>
        public const string Setting_Parameter_ItemList = "SELECTITEM";
        /// <summary>
        /// 清理任务  设置 服务启动时间
        /// </summary>
        public const string Setting_Parameter_StartTime = "StartTime";
        /// <summary>
        ///  清理任务  设置 服务轮训时间
        /// </summary>
        public const string Setting_Parameter_TimeSpan = "TimeSpan";
        /// <summary>
        /// 清理任务 SQL Server 日志自动瘦身（此功能设置为自动时，允许用户登录的最低 SQL Server 版本为2008 R2或 2012 企业版/开发者版、2014及以上版本企业版）
        /// </summary>
        public const string Setting_Parameter_DBRecoverMoldeAuto = "DBRecoverMoldeAuto";
        /// <summary>
        ///  清理任务 SQL Server 临时表相关索引自动重建（此功能设置为自动时，允许用户登录的最低 SQL Server 版本为2008 R2或 2012 企业版/开发者版、2014及以上版本企业版）
        /// </summary>
        public const string Setting_Parameter_DBTBLIndexAuto = "DBTBLIndexAuto";
        /// <summary>
        ///  清理任务 SQL Server 数据库文件自动收缩（此功能设置为自动时，允许用户登录的最低 SQL Server 版本为2008 R2或 2012 企业版/开发者版、2014及以上版本企业版）
        /// </summary>
        public const string Setting_Parameter_DBShrinkAuto = "DBShrinkAuto";

        /// <summary>
        /// 与 代码中 DetectionItemConst 当中的常量同步
        /// </summary>
        public const string SYSTEM_DATA_SIZE = "SystemDataSize";
        /// <summary>
        /// SQL SERVER 服务器最小可用空间
        /// </summary>
        public const int SQL_SERVER_MIN_SIZE_PERCENT = 20;

        /// <summary>
        /// ORACLE 服务器最小可用空间MB
        /// </summary>
        public const long ORACLE_DATA_MIN_SIZE = 10 ;


        /// <summary>
        /// 清理服务的全局参数
        /// </summary>
        public const string CLEAR_SERVICE_PARAMETER = "CLEAR_SERVICE_PARAMETER";
        /// <summary>
        /// 参数的DateTime 是 上次计算
        /// </summary>
        public const string COMUTE_DATE_TIME = "ComuteDateTime";
        /// <summary>
        /// 参数的数据 标识 任务的开始时间
        /// </summary>
        public const string COMUTE_START_DATE_TIME = "StartComuteDateTime";
        /// <summary>
        /// 参数的数据 标识 任务的结束时间
        /// </summary>
        public const string COMUTE_FINISHT_DATE_TIME = "FinishComuteDateTime";
        /// <summary>
        /// 参数的数据 标识 任务的任务 ID，界面根据这个参数确定是否要显示节点列表 和 刷新服务状态
        /// </summary>
        public const string COMUTE_TASK_ID = "ComuteTaskId";
       
        /// <summary>
        /// 参数的数据 标识 CLEAR_SERVICE_PARAMETER.钻取正在进行的任务，所有项目的
        /// </summary>
        public const string CLEAR_DATA_PERCENT = "ClearDataPercent";
        /// <summary>
        /// 参数的数据 标识 CLEAR_SERVICE_PARAMETER.钻取正在进行的任务，所有项目的
        /// </summary>
        public const string CLEAR_DATA_SIZE = "ClearDataSize";
        /// <summary>
        /// 参数的数据 标识 CLEAR_SERVICE_PARAMETER.钻取正在进行的任务，所有项目的
        /// </summary>
        public const string CLEAR_DATA_COUNT = "ClearDataCount";

        /// <summary>
        /// 服务消息模板，循环模板时，不显示计算
        /// </summary>
        public const string SERVCIE_SUBSCRIBE_DATE = "ServcieSubscribeDate";

        /// <summary>
        /// 轻应用消息时间
        /// </summary>
        public const string SHOW_SUBSCRIBEMESSAGE_DATE = "ShowSubscribeMessageDate";

        /// <summary>
        /// 完成控制台页面 排队任务消息
        /// </summary>
        public const string SHOW_REMINDSTARTSERVICEEMESSAGE_DATE = "showRemindStartServiceMsgDate";


        /// <summary>
        /// CLEAR_SERVICE_PARAMETER.CLEAR_DATA_SIZE_LIST 清理所有数据库 分数据中心清理设置值 数据格式 dbid-0,dbid-1
        /// 按数据库ID分，一个-0 保存 SQL Server 收缩日志，二个-1 保存重建临时表数量收索引
        /// </summary>
        public const string CLEAR_DATA_SIZE_LIST = "ClearDataSizeList";


        /// <summary>
        /// CLEAR_SERVICE_PARAMETER.SHOW_MESSAGE_TASKIDS 轻应用显示消息保存是否显示过
        /// </summary>
        public const string SHOW_MESSAGE_TASKIDS = "ShowMessageTaskId";

        /// <summary>
        /// Key or value for authorised light-app users; left as an empty string here.
        /// </summary>
        public const string LIGHTAPP_AUTH_USERS = "";

    }
}
