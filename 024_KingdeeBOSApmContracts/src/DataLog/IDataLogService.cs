/*
 * Declares the WCF contract for data-change logging: diff snapshots of one record of a form across
 * CDC batches, lookup of a form's monitor table, and backup table generation. Every operation
 * reports failure as a ServiceFault.
 */
using Kingdee.BOS.Apm.DataChange;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Apm.Contracts.DataLog
{
    [ServiceContract]
    public interface IDataLogService
    {
        /// <summary>
        /// Takes a single batch id instead of the current and previous batch pair used by the
        /// overloads below.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataLogDiff CalculateDiffData(Context ctx, string formId, string dataId, long batchId);

        /// <summary>
        /// 修改前CDC表与（当前）工作表对比-计算差异快照（curBatchId=0） \n
        /// 修改后CDC表与当前修改前CDC表对比-计算差异快照（curBatchId!=0）
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataLogDiff CalculateDiffData(Context ctx, string formId, string dataId, long curBatchId, long preBatchId);

        /// <summary>
        /// 修改前CDC表与（当前）工作表对比-计算差异快照（curBatchId=0） \n
        /// 修改后CDC表与当前修改前CDC表对比-计算差异快照（curBatchId!=0）
        /// </summary>
        /// <param name="isBackData">是否重新同步备份数据</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataLogDiff CalculateDiffData(Context ctx, string formId, string dataId, long curBatchId, long preBatchId, bool isBackData);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataLogMonitor GetMonitorTableName(Context ctx, string formId);

        /// <summary>
        /// Takes the names of a whole-data table and a diff table along with the form id, and
        /// returns nothing to the caller.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GenBackupTable(Context ctx, string wholeTable, string diffTable, string formId);
    }
}
