using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;
using System;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 物料需求求和服务
    /// </summary>
    public interface IMtrlDSDataSumCalcService
    {
        /// <summary>
        /// 执行服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="option">参数</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult Execute(Context ctx, OperateOption option);

        /// <summary>
        /// 根据计划批次检查是否有物料需求流水帐数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeId">计划批次</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Boolean CheckMtrlDSDataByComputeId(Context ctx, string computeId);

        /// <summary>
        /// 根据计划批次删除物料需求流水帐数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeId">计划批次</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void DeleteMtrlDSDataByComputeId(Context ctx, string computeId);
    }
}
