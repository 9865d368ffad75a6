/*
 * Declares a dispatching service with a single operation.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System.ServiceModel;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 简单派工服务
    /// </summary>
    public interface ISimpleDispatchingService
    {
        /// <summary>
        /// Takes all dispatch input as one DynamicObject and reports the outcome through the
        /// returned IOperationResult.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult Dispatch(Context ctx, DynamicObject dispatchData);
    }
}
