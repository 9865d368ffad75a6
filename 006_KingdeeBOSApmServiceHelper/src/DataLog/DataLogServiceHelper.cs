/*
 * Static helpers that resolve the data log service for the given context on every call and forward
 * their arguments to it unchanged, returning whatever it returns. The three CalculateDiffData
 * overloads differ only in how much batch information they pass on. No state is kept between
 * calls, so the methods can be called in any order.
 */
using Kingdee.BOS.Apm.DataChange;
using Kingdee.BOS.Apm.Contracts.DataLog;
using Kingdee.BOS.Apm.Contracts;

namespace Kingdee.BOS.Apm.ServiceHelper.DataLog
{
    /// <summary>
    /// 数据修改日志服务助手
    /// </summary>
    public class DataLogServiceHelper
    {
        #region DataLogService

        /// <summary>
        /// 计算数据修改记录
        /// </summary>
        /// <param name="batchId">当前操作批次号</param>
        public static DataLogDiff CalculateDiffData(Context ctx, string formId, string dataId, long batchId)
        {
            // Only the current batch id is passed, so the service decides which earlier state to
            // compare it against.
            IDataLogService service = ServiceFactory.GetDataLogService(ctx);
            return service.CalculateDiffData(ctx, formId, dataId, batchId);
        }

        /// <summary>
        /// 计算数据修改记录
        /// </summary>
        /// <param name="curBatchId">当前操作批次号</param>
        /// <param name="preBatchId">上次操作批次号</param>
        public static DataLogDiff CalculateDiffData(Context ctx, string formId, string dataId, long curBatchId, long preBatchId)
        {
            IDataLogService service = ServiceFactory.GetDataLogService(ctx);
            // Both batch ids go through exactly as given; nothing here checks that preBatchId
            // precedes curBatchId.
            return service.CalculateDiffData(ctx, formId, dataId, curBatchId, preBatchId);
        }

        /// <summary>
        /// 计算数据修改记录
        /// </summary>
        /// <param name="curBatchId">当前操作批次号</param>
        /// <param name="preBatchId">上次操作批次号</param>
        public static DataLogDiff CalculateDiffData(Context ctx, string formId, string dataId, long curBatchId, long preBatchId, bool isBackData)
        {
            IDataLogService service = ServiceFactory.GetDataLogService(ctx);
            // isBackData is forwarded without being interpreted here.
            return service.CalculateDiffData(ctx, formId, dataId, curBatchId, preBatchId, isBackData);
        }

        /// <summary>
        /// 获取该表单的监控表
        /// </summary>
        public static DataLogMonitor GetMonitorTableName(Context ctx, string formId)
        {
            var service = ServiceFactory.GetDataLogService(ctx);
            // The result is returned as the service produced it, with no null check.
            return service.GetMonitorTableName(ctx, formId);
        }

        /// <summary>
        /// 使用当前差异表，生成备份表
        /// </summary>
        public static void GenBackupTable(Context ctx , string wholeTable, string diffTable , string formId)
        {
            var service = ServiceFactory.GetDataLogService(ctx);
            // Nothing is returned, so a failure can only reach the caller as an exception from the
            // service.
            service.GenBackupTable(ctx, wholeTable, diffTable, formId);
        }

        #endregion
    }
}
