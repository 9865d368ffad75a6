using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 运算过程中更新计划状态的服务
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IOrderUpdateIsMrpService
    {
        /// <summary>
        /// 更新销售订单的计划状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="eIds">单据分录ID【默认获取全部】</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateSalOrderIsMrp(Context ctx, List<long> eIds = null);

        /// <summary>
        /// 更新预测订单的计划状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="eIds">单据分录ID【默认获取全部】</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateForeOrderIsMrp(Context ctx, List<long> eIds = null);

        /// <summary>
        /// 更新需求申请单的计划状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ids">单据分录ID【默认获取全部】</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateReqOrderIsMrp(Context ctx, List<long> ids = null);

        /// <summary>
        /// 更新计划订单的计划状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="eIds">单据分录ID【默认获取全部】</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdatePlanOrderIsMrp(Context ctx, List<long> eIds = null);

        /// <summary>
        /// 更新生产订单的计划状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="eIds">单据分录ID【默认获取全部】</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateMOIsMrp(Context ctx, List<long> eIds = null);

        /// <summary>
        /// 已经计算过的调拨申请单的计划状态改成已计算
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="eIds">单据分录ID【默认获取全部】</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateROIsMrp(Context ctx, List<long> eIds = null);
    }
}
