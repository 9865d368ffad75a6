/*
 * Supplies organisation and department records as lists of DynamicObject, plus a lookup from a
 * node id to an int id.
 */
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Models;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    [ServiceContract, RpcServiceError]
    public interface IWorkflowCalendarService
    {
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetOrganization(Context ctx);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetDepartment(Context ctx);
        /// <summary>
        /// Carries a FaultContract but no OperationContract, so WCF does not include it in the
        /// service contract.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        int GetFId(Context ctx, int nodeId);
    }

}
