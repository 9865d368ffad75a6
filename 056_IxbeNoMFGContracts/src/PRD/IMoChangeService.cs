/*
 * Declares change operations that take data as DynamicObject sequences and each return an
 * IOperationResult. UpdateMoDataFromMOCH and UpdatePPBOMDateFromMO each have a second overload
 * that adds an OperateOption.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.PRD
{
    /// <summary>
    /// 生产订单变更服务接口
    /// </summary>
    public interface IMoChangeService
    {
        /// <summary>
        /// This is the base overload, taking only the data sequence.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UpdateMoDataFromMOCH(Context ctx, IEnumerable<DynamicObject> mocheData);
        /// <summary>
        /// This overload adds an OperateOption and, unlike the one above, carries neither
        /// OperationContract nor FaultContract.
        /// </summary>
        IOperationResult UpdateMoDataFromMOCH(Context ctx, IEnumerable<DynamicObject> mochQHDatas,
     OperateOption option);
        /// <summary>
        /// 根据生产订单表体数据同步到计划跟踪号系统模拟bom
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UpdatePPBOMDateFromMO(Context ctx, IEnumerable<DynamicObject> moeData);
        /// <summary>
        /// This overload takes a second DynamicObject sequence, moeDbDatas, alongside the first,
        /// plus an OperateOption.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UpdatePPBOMDateFromMO(Context ctx, IEnumerable<DynamicObject> moeDatas,
            IEnumerable<DynamicObject> moeDbDatas, OperateOption option);
		
		/// <summary>
        /// 退回
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult BuildReturnMtrlByParams(Context ctx, List<DynamicObject> mochQHDatas);
    }
}
