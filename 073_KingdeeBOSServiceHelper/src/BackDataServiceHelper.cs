/*
 * Static facade over the back-data service. Each method obtains an IBackDataService for the given
 * context and forwards its arguments unchanged. It returns the service's result as is and closes
 * the service in a finally block. No state is kept between calls, and every call acquires and
 * releases its own service instance, so nothing in this class ties the methods to a call order. An
 * exception from the service reaches the caller only after the service has been closed. The
 * methods cover backup rules and backup form metadata, task checks and scheduling, task status,
 * logging and un-backup tasks.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.BackData.Args;
using Kingdee.BOS.Core.BackData;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Has no fields and no instance members; every method below is static.
    /// </summary>
    public class BackDataServiceHelper
    {
        
        #region 业务对象备份

        /// <summary>
        /// 获取备份表单ID，如果数据量大的单据，返回备份到历史表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static string GetBackDataFormId(Context ctx, string formId)
        {
            // The service is requested before the try block: if GetService throws, there is
            // nothing to close and the exception goes straight to the caller.
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // The form id is passed through untouched, and the returned string comes straight
                // from the service, so any choice of target form is made there and not in this
                // helper.
                return service.GetBackDataFormId(ctx, formId);
            }
            finally
            {
                // Runs whether the call returned or threw, so the service instance obtained above
                // is released before control leaves the method.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断业务对象是否存在备份规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static bool IsExistsBackDataRule(Context ctx, string formId)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // The boolean is returned unchanged and nothing is cached here, so repeated checks
                // for the same form each go to the service.
                return service.IsExistsBackDataRule(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 创建备份表单元数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static FormMetadata CreateBackupFormMetadata(Context ctx, string formId)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // The metadata object built by the service is handed back directly; this helper
                // neither alters nor validates it.
                return service.CreateBackupFormMetadata(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 业务对象备份条件检查
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static BackDataCheckResult CheckBackDataTask(Context ctx, BackDataCheckParam para)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // The check result is returned as the service produced it; this helper does not
                // inspect it, so callers must read it themselves.
                return service.CheckBackDataTask(ctx, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断在指定时间之后是否存在业务对象的备份记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="beginDate"></param>
        /// <returns></returns>
        public static bool IsExistsBackRecord(Context ctx, string formId, DateTime beginDate)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // beginDate is forwarded as is, with no time-zone or date-only adjustment in this
                // layer.
                return service.IsExistsBackRecord(ctx, formId, beginDate);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取业务对象最新的备份截止日期，Key：源表单ID，value:任务状态、备份截止日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formIds"></param>
        public static Dictionary<string, BackDataTaskRet> GetBackDataEndDate(Context ctx, List<string> formIds)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // No guard for a null or empty formIds list exists here, so that case is left
                // entirely to the service.
                return service.GetBackDataEndDate(ctx, formIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);      
            }
        }

        /// <summary>
        /// 更新业务对象备份的计划任务的时间,**需要重启服务器才能生效***
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dailyStartTime"></param>
        public static void UpdateBackDataScheduleBeginTime(Context ctx, DateTime dailyStartTime)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // Nothing is returned, so a failure shows only as an exception, which propagates
                // after the finally block closes the service.
                service.UpdateBackDataScheduleBeginTime(ctx, dailyStartTime);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 创建后台任务,返回的消息是任务ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyo"></param>
        /// <returns></returns>
        public static IOperationResult CreateBackDataSchedule(Context ctx, DynamicObject dyo)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // The task data object is forwarded as is, and the operation result comes back
                // without inspection, so callers must check it for success.
                return service.CreateBackDataSchedule(ctx, dyo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 更新任务的实际完成日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskScheduleId">任务实例</param>
        public static void UpdateScheduleRealEndDate(Context ctx, string taskScheduleId)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // Returns nothing; errors propagate to the caller after the service is closed.
                service.UpdateScheduleRealEndDate(ctx, taskScheduleId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取任务状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskScheduleId">任务实例</param>
        /// <returns></returns>
        public static string GetScheduleStatus(Context ctx, string taskScheduleId)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // The status string is returned raw; this helper does not map or validate it.
                return service.GetScheduleStatus(ctx, taskScheduleId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 变更任务状态,返回是否更新成功
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskScheduleId">任务实例</param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool UpdateScheduleStatus(Context ctx, string taskScheduleId, string status)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // status is forwarded without any validation, so which values are accepted is
                // decided by the service, not here.
                return service.UpdateScheduleStatus(ctx, taskScheduleId, status);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 写业务对象备份的系统日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="log"></param>
        public static void WriteBackDataLog(Context ctx, BackDataLog log)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                 // Uses the same per-call service pattern, so a logging failure throws to the
                 // caller rather than being swallowed.
                 service.WriteBackDataLog(ctx, log);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 创建反归档任务: blank when the task was created, otherwise the error message.
        /// </summary>
        public static string CreateUnBackDataTask(Context ctx, string formId, List<string> billIds)
        {
            var service = ServiceFactory.GetService<IBackDataService>(ctx);
            try
            {
                // formId and billIds are forwarded unchanged; an empty or duplicate-containing
                // billIds list is not filtered here.
                return service.CreateUnBackDataTask(ctx, formId, billIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
