using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN.PlanOrderService
{
    /// <summary>
    /// 计划服务-存在BOM缺料的情况下，驱动生产更改到委外BOM或者委外加工
    /// </summary>
    [RpcServiceError, ServiceContract]
    public interface IPlaobroBextService
    {
        /// <summary>
        /// 下达类型转换
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkIds"></param>
        /// <param name="tgtReleaseType"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult TransReleaseType(Context ctx, Object[] pkIds, string tgtReleaseType);

        /// <summary>
        ///  获取 子件生产订单清单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="oriBillInfos"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetChildPlByRl(Context ctx, List<OriBillInfo> oriBillInfos);

        /// <summary>
        /// 对于物料清单缺料，计划订单可以进行的关闭动作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="poRlInfos"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetCanClosePl(Context ctx, List<DynamicObject> poRlInfos);

        /// <summary>
        /// 删除计划参数xml文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ex"></param>
        void DelUserParamErrorXmlData(Context ctx, Exception ex);

        /// <summary>
        /// 过滤可驱动到筹资的计划订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="plIds">计划订单内码</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetPLInfoInBMtoTZ(Context ctx, List<Int64> plIds);

        /// <summary>
        /// 验证物料有效性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcMtrlId">生产订单物料和BOM条目替代料、替换料物料内码</param>
        /// <param name="orgId">生产委外组织</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> ValidatorMtrlInEntrustOrg(Context ctx, List<long> srcMtrlId, long orgId);

        /// <summary>
        /// 驱动生产服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkIds">委外计划订单内码</param>
        /// <param name="tgtReleaseType">目标类型:报告、建议、下达</param>
        /// <param name="entrustOrgId">委外BOM或者委外加工生产区域</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult TransOrgEntrust(Context ctx, List<Int64> pkIds, string tgtReleaseType, DynamicObject entrustOrgId);

        /// <summary>
        /// 因BOM缺料驱动生产后执行确认预留替代逻辑
        /// </summary>
        /// <param name="context"></param>
        /// <param name="lstItems">生产订单FPlanOrderFitem数据包</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult SetPLBomReserveConvert(Context context, List<DynamicObject> lstItems);
    }
}
