using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 在线集成服务
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IReserveServiceInBusinessFlow
    {
        /// <summary>
        /// 在线集成挂起
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessFlowReserveArgs"></param>
        /// <param name="option"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void OnConvertInBusinssFlow(Context ctx, BusinessFlowReserveArgs businessFlowReserveArgs, OperateOption option);

        /// <summary>
        /// 在线集成取消挂起
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessFlowReserveArgs"></param>
        /// <param name="option"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void OnReleaseInBusinssFlow(Context ctx, BusinessFlowReserveArgs businessFlowReserveArgs, OperateOption option);
    }
}
