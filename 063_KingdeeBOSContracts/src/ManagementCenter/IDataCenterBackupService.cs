/*
 * Declares WCF operations that back up and restore a data center, each taking a management-center
 * Context together with the target AbstarctDataCenterInfo.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.ManagementCenter
{
    /// <summary>
    /// This interface has RpcServiceError and ServiceContract, so WCF treats it as a
    /// service contract and its OperationContract marks take effect.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IDataCenterBackupService
    {
        /// <summary>
        /// Backup is the only operation here with an overwrite flag; neither restore operation
        /// takes one.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo BackupDataCenter(Context mgCtx, AbstarctDataCenterInfo dataCenterInfo, bool overwrite);

        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo RestoreDataCenter(Context mgCtx, AbstarctDataCenterInfo dataCenterInfo);

        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo RestoreAndUpdateDataCenter(Context mgCtx, AbstarctDataCenterInfo dataCenterInfo);

        /// <summary>
        /// Unlike the other three operations, this one returns a plain string-to-string map rather
        /// than a ResultInfo.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetRestoreDataCenterInfo(Context mgCtx, AbstarctDataCenterInfo dataCenterInfo);
    }
}
