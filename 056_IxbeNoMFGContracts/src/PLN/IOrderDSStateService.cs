using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 单据需求状态更新服务
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IOrderDSStateService
    {
        /// <summary>
        /// 根据关联关系Id删除关联关系记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rlIds">关联关系Id</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult DeleteReservelinkById(Context ctx, List<long> rlIds);

        /// <summary>
        /// 根据关联关系分录Id删除关联关系记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rlIdMaps">key:关联关系id value:关联关系分录ids</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult DeleteReservelinkByEId(Context ctx, Dictionary<long, List<long>> rlIdMaps);

        /// <summary>
        /// 更新需求状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="infos">需求单信息集合</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateODSState(Context ctx, IEnumerable<DynamicObject> infos);

        /// <summary>
        /// 更新关联量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="infos">需求单信息集合</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateOtherQty(Context ctx, IEnumerable<DynamicObject> infos);

        /// <summary>
        /// 获取关联需求
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rlInfos">物料关联关系集合</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IEnumerable<DynamicObject> GetReserveLinkDemInfos(Context ctx, IEnumerable<DynamicObject> rlInfos);

        /// <summary>
        /// 获取关联供给
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rlInfos">物料关联关系集合</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IEnumerable<DynamicObject> GetReserveLinkSrcInfos(Context ctx, IEnumerable<DynamicObject> rlInfos);

        /// <summary>
        /// 获取关联父项需求
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rlInfos">物料关联关系集合</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IEnumerable<DynamicObject> GetReserveLinkParentInfos(Context ctx, IEnumerable<DynamicObject> rlInfos);

        /// <summary>
        /// 获取关联主供应
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rlInfos">物料关联关系集合</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IEnumerable<DynamicObject> GetReserveLinkSupInfos(Context ctx, IEnumerable<DynamicObject> rlInfos);
    }
}
