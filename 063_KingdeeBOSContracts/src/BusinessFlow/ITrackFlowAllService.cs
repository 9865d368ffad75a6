/*
 * Declares a one-operation service contract that starts business-flow tracking from a
 * TrackAllServiceParam.
 */
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Rpc;
using System.ServiceModel;


namespace Kingdee.BOS.Contracts.BusinessFlow
{
    /// <summary>
    /// Run returns nothing, and its failures are declared as ServiceFault.
    /// </summary>
    [ServiceContract]
    public interface ITrackFlowAllService
    {
        /// <summary>
        /// 提供自动执行业务流跟踪服务入口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="trackAllParam"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void Run(Context ctx, TrackAllServiceParam trackAllParam);
    }
}
