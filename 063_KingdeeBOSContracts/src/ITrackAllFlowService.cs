/*
 * Declares cross-entity business flow lookups. Two builders produce lists of
 * LoadInstancesByCrossEntityIdArgs from a bill, and GetInstanceByCrossEntity takes one such args
 * object and returns the matching instances.
 */
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    public interface ITrackAllFlowService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<BusinessFlowInstance> GetInstanceByCrossEntity(Context context, LoadInstancesByCrossEntityIdArgs args);

        /// <summary>
        /// Builds the args from loaded metadata and a data object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<LoadInstancesByCrossEntityIdArgs> LoadInstancesByCrossEntityIdArgs(Context context, BusinessInfo info, DynamicObject data);

        /// <summary>
        /// Builds the same kind of list from only a form id and a primary key string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<LoadInstancesByCrossEntityIdArgs> LoadInstancesByCrossEntityIdArgsById(Context context, string formId, string pkValue);
    }
}
