/*
 * Declares a WCF service contract for deleting stored request-log records by form ID and a
 * DateTime cutoff.
 */
using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFS
{
    /// <summary>
    /// DeleteReqLogByDateTime returns an int, and failures reach remote callers as ServiceFault
    /// faults.
    /// </summary>
    public interface ISFSApiReqLogService
    {
        /// <summary>
        /// 根据日志时间删除请求日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="deleteTime"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int DeleteReqLogByDateTime(Context ctx, string formId, DateTime deleteTime);
    }
}
