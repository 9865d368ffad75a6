using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BackData;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.BackData.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 数据备份接口定义
    /// </summary>
    [RpcServiceError, ServiceContract]
    public interface IBackDataService
    {
        /// <summary>
        /// 获取备份表单标识
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetBackDataFormId(Context ctx, string formId);

        /// <summary>
        /// 备份表是否生成
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool IsExistsBackDataRule(Context ctx, string formId);

        /// <summary>
        /// 创建备份表单元数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        FormMetadata CreateBackupFormMetadata(Context ctx, string formId);

        /// <summary>
        /// 获取预估执行时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="backRuleId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        long[] GetEstimatedTimes(Context ctx, string backRuleId);

        /// <summary>
        /// 检查归档-重启动是是否存在异常状态的任务
        /// </summary>
        /// <param name="ctx"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        BackDataCheckResult CheckBackDataTask(Context ctx, BackDataCheckParam para);

        /// <summary>
        /// 备份的表单是否需要判断备份策略
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool IsExistsBackRecord(Context ctx, string formId, DateTime beginDate);

        /// <summary>
        /// 获取归档目标最大结束日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formIds"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, BackDataTaskRet> GetBackDataEndDate(Context ctx, List<string> formIds);

        /// <summary>
        /// 更新归档计划的开始时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dailyStartTime"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateBackDataScheduleBeginTime(Context ctx, DateTime dailyStartTime);

        /// <summary>
        /// 创建归档计划，返回计划ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyo"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult CreateBackDataSchedule(Context ctx, DynamicObject dyo);

        /// <summary>
        /// 更新归档计划的实际结束时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskScheduleId"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateScheduleRealEndDate(Context ctx, string taskScheduleId);

        /// <summary>
        /// 获取任务计划状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskScheduleId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetScheduleStatus(Context ctx, string taskScheduleId);

        /// <summary>
        /// 更新归档计划的状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskScheduleId"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool UpdateScheduleStatus(Context ctx, string taskScheduleId, string status);

        /// <summary>
        /// 记录归档操作相关的日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="log"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void WriteBackDataLog(Context ctx, BackDataLog log);

        /// <summary>
        /// 创建反归档任务: a blank result means the task was created, otherwise it is the error message
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string CreateUnBackDataTask(Context ctx, string formId, List<string> billIds);


    }
}
