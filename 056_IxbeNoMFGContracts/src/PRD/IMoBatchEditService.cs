using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PRD
{
    /// <summary>
    /// 个人代码分离-1023： 生产订单批量修改属性服务接口
    /// </summary>
    public interface IMoBatchEditService
    {

        /// <summary>
        /// 生产订单批量修改属性--获取生产订单分录数据
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMoOrderInfo(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 生产订单批量修改属性--获取生产订单数据
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, DynamicObject> GetMoHeadInfo(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 生产订单批量修改属性--修改生产订单
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UpdateMoInfo(Context ctx, List<DynamicObject> moInfos);
    }

}
