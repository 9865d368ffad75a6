/*
 * Writes operation logs through IOSLogService and builds user-behavior and import/export entries
 * from a form view. IsOpen, Put and the PutAsync overloads each get a service from ServiceFactory,
 * forward the call, and close the service in finally. The view-based methods read the Context from
 * the view and return quietly if there is none. Otherwise they queue a task on MainWorker that
 * checks IsOpen for the log type, builds the entry from the view and context, and calls Put. A
 * callback writes any exception from that task, and its inner exception, to the context logger.
 */
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.OSS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.KDThread;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.OSS
{
    public class OSLogServiceHelper
    {
        /// <summary>
        /// Reports whether logging of a given type is switched on. In this file, user-behavior
        /// entries check with invokingId 0 and import/export entries check with 17.
        /// </summary>
        public static bool IsOpen(Context ctx, LogType logType, int invokingId)
        {
            IOSLogService service = ServiceFactory.GetService<IOSLogService>(ctx);
            try
            {
                return service.IsOpen(ctx, logType, invokingId);
            }
            finally
            {
                // Closing in finally releases the service even when the check throws, and the
                // exception still reaches the caller.
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// The list and single-entry overloads differ only in which service overload they call.
        /// </summary>
        public static void Put(Context ctx, List<BaseLogInfo> logInfos)
        {
            IOSLogService service = ServiceFactory.GetService<IOSLogService>(ctx);
            try
            {
                service.Put(ctx, logInfos);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void Put(Context ctx, BaseLogInfo logInfo)
        {
            IOSLogService service = ServiceFactory.GetService<IOSLogService>(ctx);
            try
            {
                service.Put(ctx, logInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The finally block closes the service as soon as the service's PutAsync call returns.
        /// </summary>
        public static void PutAsync(Context ctx, BaseLogInfo logInfo)
        {
            IOSLogService service = ServiceFactory.GetService<IOSLogService>(ctx);
            try
            {
                service.PutAsync(ctx, logInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void PutAsync(Context ctx, List<BaseLogInfo> logInfos)
        {
            IOSLogService service = ServiceFactory.GetService<IOSLogService>(ctx);
            try
            {
                service.PutAsync(ctx, logInfos);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The callback is handed to the service unchanged; this helper never invokes it itself.
        /// </summary>
        public static void PutAsync(Context ctx, BaseLogInfo logInfo, Action<AsynResult> callback)
        {
            IOSLogService service = ServiceFactory.GetService<IOSLogService>(ctx);
            try
            {
                service.PutAsync(ctx, logInfo, callback);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void PutAsync(Context ctx, List<BaseLogInfo> logInfos, Action<AsynResult> callback)
        {
            IOSLogService service = ServiceFactory.GetService<IOSLogService>(ctx);
            try
            {
                service.PutAsync(ctx, logInfos, callback);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Passing "" makes the core method work out the object name from the view.
        /// </summary>
        public static void PutUserBehaviorLog(IDynamicFormView view, string opKey, string opName, string opType, long processtime)
        {
            PutUserBehaviorLogCore(view, opKey, opName, opType, processtime, "");
        }

        /// <summary>
        /// A null, empty or whitespace-only realObjectTypeName is treated the same as "", and the
        /// name comes from the view.
        /// </summary>
        public static void PutUserBehaviorLog(IDynamicFormView view, string opKey, string opName, string opType, long processtime, string realObjectTypeName)
        {
            PutUserBehaviorLogCore(view, opKey, opName, opType, processtime, realObjectTypeName);
        }

        #region 内部方法
        /// <summary>
        /// 更新日志核心方法
        /// </summary>
        /// <param name="view"></param>
        /// <param name="opKey"></param>
        /// <param name="opName"></param>
        /// <param name="opType"></param>
        /// <param name="processtime"></param>
        /// <param name="realObjectTypeName"></param>
        private static void PutUserBehaviorLogCore(IDynamicFormView view, string opKey, string opName, string opType, 
            long processtime, string realObjectTypeName)
        {
            // A null view, or a view without a Context, ends the call with nothing logged and no
            // exception.
            Context ctx = view?.Context;
            if (ctx == null)
            {
                return;
            }
            // 异步设置更新业务数据
            MainWorker.QuequeTask(ctx, () =>
            {
                // The switch is read inside the queued task, so when logging is off the task ends
                // without building an entry.
                if(IsOpen(ctx, LogType.UserBehavior, 0) == false)
                {
                    return;
                }

                string ObjectTypeName = string.Empty;
                // 设置ObjectTypeName
                if (string.IsNullOrWhiteSpace(realObjectTypeName))
                {
                    // List views take their name from the open parameter's caption; any other view
                    // takes the form name from its business info.
                    if (view is ListView)
                    {
                        ObjectTypeName = view.OpenParameter.Caption;
                    }
                    else
                    {
                        ObjectTypeName = view.BusinessInfo.GetForm().Name.ToString();
                    }
                }
                else
                {
                    ObjectTypeName = realObjectTypeName;
                }
                
                // A value like "08:00:00" becomes "+08:00:00" for TimeZone, while "-05:00:00" is
                // kept as it is, so the offset always carries a sign.
                string utcOffset = ctx.CurrentUserTimeZone.UtcOffset.ToString();
                // The invoking ID is fixed at 0 and the event name at "ButtonClick". ClientIP and
                // PrePageId fall back to "" when there is no client info or no parent view.
                UserBehaviorLog log = new UserBehaviorLog(0, ctx.KDPassportId, view.UserParameterKey, "ButtonClick", opKey, processtime, view.PageId)
                {
                    ErpUserName = ctx.UserName,
                    GDCID = ctx.GDCID,
                    DBID = ctx.DBId,
                    DBName = ctx.DataCenterName,
                    TimeZone = (utcOffset.StartsWith("-")) ? utcOffset : "+" + utcOffset,
                    ProductVersion = DataCenterService.GetProductVersion(ctx),
                    OperateType = opType,
                    OperateName = opName,
                    ObjectTypeName = ObjectTypeName,
                    ClientIP = ctx.ClientInfo == null ? "" : ctx.ClientInfo.IpAddress,
                    PrePageId = view.ParentFormView == null ? "" : view.ParentFormView.PageId
                };
                
                // This is the synchronous Put helper, so the write finishes inside the queued
                // task.
                Put(ctx, log);
            },
            (asynResult) =>
            {
                // The callback only logs. The outer exception and its inner exception are written
                // as separate entries, and neither is rethrown to the view.
                if (asynResult.Exception != null)
                {
                    Log.LoggerWithContext.Error(ctx, "BOS", "UserBehaviorLog exception", asynResult.Exception);

                    if (asynResult.Exception.InnerException != null)
                    {
                        Log.LoggerWithContext.Error(ctx, "BOS", "UserBehaviorLog inner exception", asynResult.Exception.InnerException);
                    }
                }
            });
        }

        /// <summary>
        /// 更新导入导出日志核心方法
        /// </summary>
        /// <param name="view"></param>
        /// <param name="opName"></param>
        /// <param name="opType"></param>
        /// <param name="totalRowCount"></param>
        /// <param name="operateConsume"></param>
        public static void PutImportExportLog(IDynamicFormView view, string opName, string opType, long totalRowCount, long operateConsume)
        {
            // Same early exit as the user-behavior path: without a Context, nothing is queued.
            Context ctx = view?.Context;
            if (ctx == null)
            {
                return;
            }
            // 异步设置更新业务数据
            MainWorker.QuequeTask(ctx, () =>
            {
                // This path checks ImportExport logging with 17, the same value passed as the
                // entry's first constructor argument.
                if (IsOpen(ctx, LogType.ImportExport, 17) == false)
                {
                    return;
                }

                // Form details come from BillBusinessInfo here, not from BusinessInfo as on the
                // user-behavior path.
                var form = view.BillBusinessInfo.GetForm();

                // The entry records row count, time taken, form ID and name, database ID and user
                // ID, with no time-zone or client-IP fields.
                ImportExportLog log = new ImportExportLog(
                    17
                    , opName
                    , opType
                    , totalRowCount
                    , operateConsume
                    , form.Id
                    , form.Name.ToString()
                    , ctx.DBId
                    , ctx.UserId);

                // Again the synchronous Put, so any failure ends up in the callback below.
                Put(ctx, log);
            },
            (asynResult) =>
            {
                if (asynResult.Exception != null)
                {
                    Log.LoggerWithContext.Error(ctx, "BOS", "ImportExportLog exception", asynResult.Exception);

                    if (asynResult.Exception.InnerException != null)
                    {
                        Log.LoggerWithContext.Error(ctx, "BOS", "ImportExportLog inner exception", asynResult.Exception.InnerException);
                    }
                }
            });
        }

        /// <summary>
        /// 菜单调用按钮
        /// </summary>
        /// <param name="view"></param>
        /// <param name="invokingId"></param>
        /// <param name="opKey"></param>
        /// <param name="opName"></param>
        /// <param name="opType"></param>
        /// <param name="processtime"></param>
        /// <param name="realObjectTypeName"></param>
        public static void PutUserBehaviorLogInvok(IDynamicFormView view, int invokingId, string opKey, string opName, string opType
        , long processtime, string realObjectTypeName)
        {
            // Builds the same entry as PutUserBehaviorLogCore, except that the caller's invokingId
            // goes into the log entry.
            Context ctx = view?.Context;
            if (ctx == null)
            {
                return;
            }
            // 异步设置更新业务数据
            MainWorker.QuequeTask(ctx, () =>
            {
                // The switch is still checked with invokingId 0; the caller's invokingId is used
                // only when the entry is built.
                if (IsOpen(ctx, LogType.UserBehavior, 0) == false)
                {
                    return;
                }
                string ObjectTypeName = string.Empty;
                // 设置ObjectTypeName
                if (string.IsNullOrWhiteSpace(realObjectTypeName))
                {
                    if (view is ListView)
                    {
                        ObjectTypeName = view.OpenParameter.Caption;
                    }
                    else
                    {
                        ObjectTypeName = view.BusinessInfo.GetForm().Name.ToString();
                    }
                }
                else
                {
                    ObjectTypeName = realObjectTypeName;
                }
                string utcOffset = ctx.CurrentUserTimeZone.UtcOffset.ToString();
                // Apart from invokingId, every field matches the core method, including the signed
                // TimeZone and the "" fallbacks.
                UserBehaviorLog log = new UserBehaviorLog(invokingId, ctx.KDPassportId, view.UserParameterKey, "ButtonClick", opKey, processtime, view.PageId)
                {
                    ErpUserName = ctx.UserName,
                    GDCID = ctx.GDCID,
                    DBID = ctx.DBId,
                    DBName = ctx.DataCenterName,
                    TimeZone = (utcOffset.StartsWith("-")) ? utcOffset : "+" + utcOffset,
                    ProductVersion = DataCenterService.GetProductVersion(ctx),
                    OperateType = opType,
                    OperateName = opName,
                    ObjectTypeName = ObjectTypeName,
                    ClientIP = ctx.ClientInfo == null ? "" : ctx.ClientInfo.IpAddress,
                    PrePageId = view.ParentFormView == null ? "" : view.ParentFormView.PageId
                };
                Put(ctx, log);
            },
            (asynResult) =>
            {
                // Failures are reported the same way as on the core path, under the
                // "UserBehaviorLog" messages.
                if (asynResult.Exception != null)
                {
                    Log.LoggerWithContext.Error(ctx, "BOS", "UserBehaviorLog exception", asynResult.Exception);

                    if (asynResult.Exception.InnerException != null)
                    {
                        Log.LoggerWithContext.Error(ctx, "BOS", "UserBehaviorLog inner exception", asynResult.Exception.InnerException);
                    }
                }
            });
        }
        #endregion
    }
}
