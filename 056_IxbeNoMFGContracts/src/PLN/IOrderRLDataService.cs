using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 业务关联关系服务
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IOrderRLDataService
    {
        /// <summary>
        /// 获取可用仿真的业务关联关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="simMrpData">仿真单</param>
        /// <param name="option">参数选项</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IEnumerable<DynamicObject> GetSimMrpOrderRlInfos(Context ctx, DynamicObject simMrpData, OperateOption option);

        /// <summary>
        /// 根据旧的仿真计划订单主ID获取新的仿真计划订单Id
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="oldSimIds">旧的仿真计划订单主id</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<long, long> GetSimPLNewIdByOldIds(Context ctx, Dictionary<long, long> oldSimIds);

        /// <summary>
        /// 根据旧的仿真计划订单分录ID获取新的仿真计划订单分录Id
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="oldSimEIds">旧的仿真计划订单分录id</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<long, long> GetSimPLNewEIdByOldIds(Context ctx, Dictionary<long, long> oldSimEIds);

        /// <summary>
        /// 根据旧的仿真库存状态数据主ID获取新的仿真库存状态数据Id
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="oldSimIds">旧的仿真库存状态数据主id</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<long, long> GetSimRONewIdByOldIds(Context ctx, Dictionary<long, long> oldSimIds);

    }
}
