using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.MC.Contracts
{
    /// <summary>
    /// 管理中心的数据中心服务。
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IMCDataCenterService
    {
        /// <summary>把业务数据中心（ctx）的产品信息同步到管理中心</summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SynchronousProductInfoFromBC(Context ctx);
    }
}
