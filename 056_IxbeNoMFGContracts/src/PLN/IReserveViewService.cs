using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.PLN.Reserved;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 计划预留视图服务接口
    /// </summary>
    public interface IReserveViewService
    {
        /// <summary>
        /// 根据业务往来关系获取供应组织
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstDemandOrg">需求组织</param>
        /// <returns>供应组织</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<long, List<long>> GetSupplyOrgByBizRelation(Context ctx, List<long> lstDemandOrg);

        /// <summary>
        /// 验证计划预留视图数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstViewData">视图数据</param>
        /// <returns>验证结果</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult ReserveViewDataValidation(Context ctx, List<DynamicObject> lstViewData);

        /// <summary>
        /// 验证计划预留编辑数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstEditData">编辑数据</param>
        /// <returns>验证结果</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult ReserveEditDataValidation(Context ctx, List<DynamicObject> lstEditData);

        /// <summary>
        /// 更新预留类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessinfo"></param>
        /// <param name="reserveTypeField"></param>
        /// <param name="lstBillInfo"></param>
        /// <param name="reserveTypeVlue"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void WriteBackReserveTypeFild(Context ctx, BusinessInfo businessinfo, string reserveTypeField, List<OriBillInfo> lstBillInfo, IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveType reserveTypeVlue);

        /// <summary>
        /// 更新预留类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessinfo"></param>
        /// <param name="materialKey"></param>
        /// <param name="reserveTypeKey"></param>
        /// <param name="releaseRowInfos"></param>
        void WriteBackReserveTypeByMtrl(Context ctx, BusinessInfo businessinfo, string materialKey, string reserveTypeKey, List<ReleaseRowInfo> releaseRowInfos);

        /// <summary>
        /// 获取供需状态表单上单据信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrpCalBill">计划参数方案</param>
        /// <returns>report单据信息</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<string, Dictionary<string, string>> GetSupplyDemBillInfo(Context ctx, DynamicObject mrpCalBill);
    }
}
