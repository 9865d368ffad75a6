/*
 * Declares bill submission as an operation service: one call takes form metadata and the primary
 * key values to submit.
 */
using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 单据提交服务实现
    /// </summary>
    public interface ISubmitService : IOperationService
    {
        /// <summary>
        /// option may be left out and then arrives as null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Submit(Context ctx,BusinessInfo businessInfo, object[] Ids, string operationNumber, OperateOption option=null);
    }
}
