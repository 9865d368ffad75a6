using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 计划预热过程服务接口
    /// </summary>
    [RpcServiceError]
    [ServiceContract()]
    public interface IMrpWarmBodyService
    {
        /// <summary>
        /// 初始化化元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void AccelerateMetadata(Context ctx);

        /// <summary>
        /// 初始化化模型数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void AccelerateModelData(Context ctx);
    }
}
