using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 供应管理检查表服务类
    /// </summary>
    public interface ISupplyManageCheckService
    {
        /// <summary>
        /// 获取供应管理物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyManageCheckOption">供应管理检查表参数</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GetSupplyManageMaterial(Context ctx,
            SupplyManageCheckOption supplyManageCheckOption);

        /// <summary>
        /// 获取物料无效禁用的结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyManageCheckOption">供应管理检查表参数</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMaterialUnForbidResult(Context ctx,
            SupplyManageCheckOption supplyManageCheckOption);

        /// <summary>
        /// 获取物料未分配的结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyManageCheckOption">供应管理检查表参数</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMaterialUnAllotResult(Context ctx,
            SupplyManageCheckOption supplyManageCheckOption);

        /// <summary>
        /// 获取物料没有审核的结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyManageCheckOption">供应管理检查表参数</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMaterialUnAuditResult(Context ctx,
            SupplyManageCheckOption supplyManageCheckOption);

        /// <summary>
        /// 获取物料属性的检查结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyManageCheckOption">供应管理检查表参数</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMaterialPropertyCheckResult(Context ctx,
            SupplyManageCheckOption supplyManageCheckOption);
    }
}
