/*
 * Declares three WCF operations for entrust permissions: reading templates, mapping a user id to a
 * staff id, and checking for a repeated record.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    [RpcServiceError]
    [ServiceContract]
    public interface IEntrustPermitService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetTemplate(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetStaffByUserId(Context ctx, long UserId);

        /// <summary>
        /// flowTemplateIds is an array, so one call checks a consigner against several templates.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool HasReapetRecord(Context ctx, long consignerId, long[] flowTemplateIds);
    }
}
