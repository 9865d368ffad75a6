/*
 * Queues note-printing log entries on a background worker through MainWorker.QuequeTask, so the
 * caller does not wait for logging. Each method builds its record inside the queued task and puts
 * it only when OSLogServiceHelper reports that log type and invoke id as open. The cross-template
 * method first reduces its print jobs to distinct template and bill ids. WriteMkLog also fetches
 * the product version and writes a user-behaviour record. Its completion callback logs a failure,
 * while the two operation-log methods ignore the result.
 */
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.OSS;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Framework.BehaivorLog
{
    internal static class NotePrintLogUtils
    {
        /// <summary>
        /// 打印日志ID
        /// </summary>
        private const int notePrintInvokeId = 144;


        /// <summary>
        /// Writes one PrintCrossTemplateEconomize entry for a whole batch. TemplateId is the
        /// comma-joined set of distinct template ids, and TotalRunCnt is the number of distinct
        /// bill ids. Example: items (T1,B1), (T1,B2) and (t1,B1) give TemplateId "T1" and a count
        /// of 2.
        /// </summary>
        public static void WriteCrossTemplateEconomizeLogAsync(Context ctx, string formId, List<PrintJob> printJobs, TimeSpan timeSpan)
        {
            // A null or empty job list returns before anything is queued. A list whose jobs all
            // have no items still queues an entry with an empty TemplateId and a count of 0.
            if (printJobs == null || printJobs.Count == 0) return;
            MainWorker.QuequeTask(ctx, () =>
                {
                    // Both sets ignore case, so ids that differ only in letter case are counted
                    // once, and the casing seen first is kept.
                    HashSet<string> templateIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase); 
                    HashSet<string> BillIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase); 
                    for (int i = 0; i < printJobs.Count; i++)
                    {
                        PrintJob printJob = printJobs[i];
                        if (printJob.PrintJobItems != null && printJob.PrintJobItems.Count > 0)
                        {
                            for (int j = 0; j < printJob.PrintJobItems.Count; j++)
                            {
                                PrintJobItem printJobItem = printJob.PrintJobItems[j];
                                templateIds.Add(printJobItem.TemplateId);
                                BillIds.Add(printJobItem.BillId);
                            }
                        }
                    }
                    // The switch is checked after the ids are gathered, so the gathering runs even
                    // when logging is off.
                    if (!OSLogServiceHelper.IsOpen(ctx, LogType.OSLogNotePrintOperation, notePrintInvokeId)) return;
                    // ElapsedTime keeps whole milliseconds by truncation, so 1.9 ms is logged as
                    // 1.
                    NotePrintLog opLog = new NotePrintLog(notePrintInvokeId)
                    {
                        UserId = ctx.UserId,
                        FormId = formId,
                        TemplateId = string.Join(",", templateIds),
                        OperationType = (int)NotePrintBehaviorType.PrintCrossTemplateEconomize,
                        TotalRunCnt = BillIds.Count,
                        ElapsedTime = (long)timeSpan.TotalMilliseconds
                    };
                    OSLogServiceHelper.Put(ctx, opLog);
                }, res =>
                {
                    // nothing todo
                });
        }

        /// <summary>
        /// Logs a single operation with the template id and run count the caller supplies. Unlike
        /// the cross-template method, it does no input check before queuing.
        /// </summary>
        public static void WriteLogAsync(Context ctx, string formId, string templateId, NotePrintBehaviorType opType, long runCount, TimeSpan timeSpan)
        {
            MainWorker.QuequeTask(ctx, () =>
            {
                if (!OSLogServiceHelper.IsOpen(ctx, LogType.OSLogNotePrintOperation, notePrintInvokeId)) return;
                NotePrintLog opLog = new NotePrintLog(notePrintInvokeId)
                {
                    UserId = ctx.UserId,
                    FormId = formId,
                    TemplateId = templateId,
                    OperationType = (int)opType,
                    TotalRunCnt = runCount,
                    ElapsedTime = (long)timeSpan.TotalMilliseconds
                };
                OSLogServiceHelper.Put(ctx,opLog);
            }, res =>
            {
                // nothing todo
            });
        }

        public static void WriteMkLog(IDynamicFormView view)
        {
            // Without a view or a context there is nothing to log, so no task is queued.
            if (view == null || view.Context == null)
            {
                return;
            }
            Context ctx = view.Context;
            MainWorker.QuequeTask(view.Context, () =>
            {
                // The product version is read before the switch check, so the service call happens
                // even when behaviour logging is off.
                var productVersion = DataCenterService.GetProductVersion(ctx);
                if (OSLogServiceHelper.IsOpen(ctx, LogType.OSLogUserBehavior, (int)KDLoggerInvokeLogId.NotePrint_MK))
                {
                    // UtcOffset.ToString puts a sign only on negative offsets, so the sign is
                    // added here. "08:00:00" becomes "+08:00:00", "-05:00:00" stays as it is, and
                    // zero becomes "+00:00:00".
                    var tz = ctx.CurrentUserTimeZone.UtcOffset.ToString();
                    UserBehaviorLog userBehaviorLog = new UserBehaviorLog((int)KDLoggerInvokeLogId.NotePrint_MK, ctx.KDPassportId, view.GetFormId(), string.Empty, string.Empty, 0, view.PageId)
                    {
                        ErpUserName = ctx.UserName,
                        GSessionId = ctx.Gsid,
                        GDCID = ctx.GDCID,
                        DBID = ctx.DBId,
                        DBName = ctx.DataCenterName,
                        TimeZone = tz.StartsWith("-") ? tz : "+" + tz,
                        ProductVersion = productVersion,
                        OperateType = CvpMkShowType.NewPage.ToString(),
                        PrePageId = view.ParentFormView != null ? view.ParentFormView.PageId : ""
                    };
                    OSLogServiceHelper.Put(ctx, userBehaviorLog);
                }
            }, ar =>
            {
                // Only a failed task that carries an exception is written to the error log.
                if (!ar.Success && ar.Exception != null)
                {
                    LoggerWithContext.Error(view.Context, "BOS", "NotePrintLogUtils.WriteMkLog is error", ar.Exception);
                }
            });
        }
    }
}
