using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 供应管理服务
    /// </summary>
    public interface ISupplyManagementService
    {
        /// <summary>
        /// 设置物料的自制件属性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mtrlIds">物料集合</param>
        /// <param name="supplyManageId">供应管理id</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void SetMaterialSupply(Context ctx, List<long> mtrlIds, long supplyManageId);

        /// <summary>
        /// 根据供应管理查找自制件物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyManageId">供应管理id</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<long> GetMaterialBySupply(Context ctx, long supplyManageId);

        /// <summary>
        /// 获取未存在的自制件物料Id集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialIds">物料ID集合</param>
        /// <param name="demandOrgId">需求组织ID</param>
        /// <param name="supplyOrgIds">供应组织ID集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<long> GetNotExistSupplyMaterial(Context ctx, List<long> materialIds, long demandOrgId, List<long> supplyOrgIds);
    }
}
