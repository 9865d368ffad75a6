using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 计划计算过程模型维护服务
    /// </summary>
    [RpcServiceError]
    [ServiceContract()]
    public interface IMrpModelService
    {
        /// <summary>
        /// 初始化化业务模块的数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">当前编辑的计划方案编号</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void ResetBusinessModelData(Context ctx, String id = null);

        /// <summary>
        /// 初始化化数据权限对应的数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">当前编辑的计划方案编号</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void ResetDataPolicyData(Context ctx, String id = null);

        /// <summary>
        /// 初始化化逻辑处理单元的数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">当前编辑的计划方案编号</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void ResetLogicUnitData(Context ctx, String id = null);

    }
}
