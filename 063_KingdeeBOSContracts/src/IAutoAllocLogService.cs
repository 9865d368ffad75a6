namespace Kingdee.BOS.Contracts
{
    using Kingdee.BOS.BusinessEntity;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Rpc;
    using System.ServiceModel;
    
    /// <summary>
    /// Marked as a WCF service contract; its member carries the OperationContract attribute.
    /// </summary>
    [ServiceContract, RpcServiceError]
    public interface IAutoAllocLogService
    {
        /// <summary>
        /// The exceedCount argument bounds the backup to history; the result reports success.
        /// </summary>
        [OperationContract]
        bool BackupToHistory(Context ctx, int exceedCount);
    }
}
