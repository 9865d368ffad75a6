using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.ServiceModel;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 作业计划管理-车间看板，工序计划页签，服务接口
    /// </summary>
    public interface IShopWorkBenchService
    {
        /// <summary>
        /// 根据过滤条件获取工序计划数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterParameter">过滤器对象</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetOperationPlanByFilter(Context ctx, FilterParameter filterParameter);

        /// <summary>
        /// 获取车间看板基础数据对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="oplanId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject GetShopWorkBenchByOPlanId(Context ctx, long oplanId);

        /// <summary>
        /// 判断工序计划是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="oplanId">工序计划Id</param>
        /// <returns>工序计划是否存在</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool IsExistOPlan(Context ctx, long oplanId);

        /// <summary>
        /// 根据工序ID获取已派工数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operId">工序Id</param>
        /// <returns>工序计划的已派工数量</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        decimal GetDispatchedQtyByOperId(Context ctx, long operId);
    }
}
