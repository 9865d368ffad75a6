using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 向导的服务
    /// </summary>
    public interface IMrpWizardService
    {
        /// <summary>
        /// Obsolete overload that reads forecast order entries by the filter conditions in
        /// dsOptionList, limited to the planning organizations in orgs. The replacement overload
        /// with the same name adds isEnableMultiOrgWriteOff and writeOffSchemeId, and neither of
        /// those parameters has a default value. Because of that, any call that passes only four or
        /// five arguments still binds to this overload and triggers the obsolete warning. For
        /// example, GetFoEntryIdByFilter(ctx, list, orgs, true) lands here, with isFromWriteOff
        /// defaulting to false. To reach the replacement, a caller must supply all seven arguments,
        /// including a write-off scheme id. Keep the parameter order and the optional
        /// isFromWriteOff unchanged so that existing four- and five-argument callers still compile
        /// against this signature.
        /// </summary>
        [Obsolete("此方法已废弃，建议使用新的同名方法")]
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetFoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs,
            bool isOnlyMpsMaterial, bool isFromWriteOff = false);

        /// <summary>
        /// 获取销售订单分录的服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dsOptionList">条件</param>
        /// <param name="orgs">计划组织</param>
        /// <param name="supplyOrgs">供应组织</param>
        /// <param name="isOnlyMpsMaterial">仅MPS物料需求</param>
        /// <param name="isFromWriteOff">是否勾稽【非必填】</param>
        /// <returns></returns>
        [Obsolete("此方法已废弃，建议使用新的同名方法")]
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetSoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs, List<long> supplyOrgs,
                bool isOnlyMpsMaterial, bool isFromWriteOff = false);

        /// <summary>
        /// 向导的服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dsOptionList">条件</param>
        /// <param name="orgs">计划组织</param>
        /// <param name="isOnlyMpsMaterial">仅MPS物料需求</param>
        /// <param name="isFromWriteOff">是否勾稽【非必填】</param>
        /// <param name="isEnableMultiOrgWriteOff">启用多组织勾稽【非必填】</param>
        /// <param name="writeOffSchemeId">勾稽方案</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetFoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs,
                bool isOnlyMpsMaterial, bool isFromWriteOff,
                bool isEnableMultiOrgWriteOff, long writeOffSchemeId);

        /// <summary>
        /// 获取销售订单分录的服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dsOptionList">条件</param>
        /// <param name="orgs">计划组织</param>
        /// <param name="supplyOrgs">供应组织</param>
        /// <param name="isOnlyMpsMaterial">仅MPS物料需求</param>
        /// <param name="isFromWriteOff">是否勾稽【非必填】</param>
        /// <param name="isEnableMultiOrgWriteOff">启用多组织勾稽【非必填】</param>
        /// <param name="writeOffSchemeId">勾稽方案</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetSoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs, List<long> supplyOrgs,
                bool isOnlyMpsMaterial, bool isFromWriteOff,
                bool isEnableMultiOrgWriteOff, long writeOffSchemeId);

        /// <summary>
        /// 获取库存有关联库存状态的服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dsOptionList">条件</param>
        /// <param name="orgs">计划组织范围</param>
        /// <param name="isOnlyMpsMaterial">仅MPS物料【非必填】</param>
        /// <param name="isFromWriteOff">是否勾稽【非必填】</param>
        /// <param name="isEnableMultiOrgWriteOff">启用多组织勾稽【非必填】</param>
        /// <param name="writeOffSchemeId">勾稽方案</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetRoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs,
                bool isOnlyMpsMaterial, bool isFromWriteOff,
                bool isEnableMultiOrgWriteOff, long writeOffSchemeId);

        /// <summary>
        /// 获取计划订单的服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dsOptionList">条件</param>
        /// <param name="orgs">计划组织范围</param>
        /// <param name="isOnlyMpsMaterial">仅MPS物料【非必填】</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetPlIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial);

        /// <summary>
        /// 同时满足以下两个条件的计划订单会被选出：
        /// 1.存在相应的需求订单
        /// 2.需求订单的需求数量大于0
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dsOptionList">条件</param>
        /// <param name="orgs">计划组织范围</param>
        /// <param name="isOnlyMpsMaterial">仅MPS物料【非必填】</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetPlIdByFilter4List(Context ctx, List<object> dsOptionList, List<long> orgs,
            bool isOnlyMpsMaterial);

        /// <summary>
        /// 获取已计算的销售订单【服务端锁表SQL】
        /// </summary>
        /// <param name="ctx">上下文</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<long> GetHasCalcSoEntryids(Context ctx);

        /// <summary>
        /// 获取已经计算的计划单据Ids【服务端锁表SQL】
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="idField">主键字段名</param>
        /// <param name="formId">对应单据的表单ID</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<long> GetHasCalcIds(Context ctx, string idField, string formId);

        /// <summary>
        /// 按组织范围获取计算信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIds">组织范围</param>
        DynamicObjectCollection GetCalInfoByOrgIds(Context ctx, List<long> orgIds);
    }
}
