using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN.Reserve
{
    /// <summary>
    /// 预留关系查询服务
    /// </summary>
    [RpcServiceError, ServiceContract]
    public interface IReserveLinkQueryService
    {
        /// <summary>
        /// 获取仅包含上层需求的单据行信息（物料）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId">物料内码（存储使用）</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<OriBillInfo> GetOnlyInParentDemandBills(Context ctx, string materialId);

        /// <summary>
        /// 获取来源于手工预留的单据行信息（物料）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId">物料内码（存储使用）</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<OriBillInfo> GetSrcBillByMamualReserve(Context ctx, string materialId);

        /// <summary>
        /// 获取关系列表中物料内码存在的所有计划订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId">物料内码（存储使用）</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<OriBillInfo> GetPLByMasteridInReserveLinkEntry(Context ctx, string materialId);

        /// <summary>
        /// 根据formId和是否上层配置获取字段映射key
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="isDemand">是否上层配置</param>
        /// <param name="dstControlEntity">前置优先级实体</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IEnumerable<string> GetBillMapFieldByFormId(Context ctx, string formId, bool isDemand, string dstControlEntity = "");

        /// <summary>
        /// 根据{FormId，字段映射，bill集合}获取完整单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="billInfos"></param>
        /// <param name="isDemand">是否上层配置</param>
        /// <param name="dstControlEntity">前置优先级实体</param>
        /// <param name="selectFields">自定义查询字段集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetBillInfoWithMrpMapBill(Context ctx, string formId, List<OriBillInfo> billInfos, bool isDemand, string dstControlEntity = "", List<string> selectFields = null);

        /// <summary>
        /// 根据{FormId，字段映射，bill集合}获取完整单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="billInfos"></param>
        /// <param name="isDemand">是否上层配置</param>
        /// <param name="queryOption">查询选项</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetBillInfoWithMrpMapBill(Context ctx, string formId, List<OriBillInfo> billInfos, bool isDemand, OperateOption queryOption);

        /// <summary>
        /// 获取双侧相关的预留供需数据（排除冻结信息）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfos">订单行信息(描述：需求单据)</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject[] GetAllRelationLink(Context ctx, List<OriBillInfo> billInfos);

        /// <summary>
        /// 获取双侧相关的预留供需数据（排除冻结信息）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfos">订单行信息(描述：需求单据)</param>
        /// <param name="linkBusinessInfo">预留关系实体</param>
        /// <param name="isGetCache">是否缓存</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject[] GetAllRelationLink(Context ctx, List<OriBillInfo> billInfos, BusinessInfo linkBusinessInfo, bool isGetCache);

        /// <summary>
        /// LLC需求需要排除不可能供应关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="demandBillInfo">计划订单单据行信息</param>
        /// <param name="linkBusinessInfo">预留关系实体</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject[] GetReserveLinkByLLCDemand(Context ctx, IEnumerable<OriBillInfo> demandBillInfo, BusinessInfo linkBusinessInfo);

        /// <summary>
        /// 查询单据明细行对应的转换日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo">单据编码、单据ID、分录内码列表集合：可为上下侧（用于视图明细显示）</param>      
        /// <param name="queryType">查询的业务类型：用于区分视图预留明细(需求供应动态关系表中的转换日志)</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetLinkConvertLog(Context ctx, IEnumerable<OriBillInfo> billInfo, int queryType = 0);

        /// <summary>
        /// 查询指定单据行集合的供需预留树型结构数据（高效版）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo">订单行信息</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GetReserveLinkTree(Context ctx, IEnumerable<OriBillInfo> billInfo);

        /// <summary>
        /// 查询指定单据行集合的供需预留树型结构数据（高效版）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo">订单行信息</param>
        /// <param name="linkMetaSubBusinessInfo">子关系实体</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GetReserveLinkTree(Context ctx, IEnumerable<OriBillInfo> billInfo, BusinessInfo linkMetaSubBusinessInfo);

        /// <summary>
        /// 查询指定单据行集合的供需预留树型结构数据（高效版）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo">订单行信息</param>
        /// <param name="computerId">模拟编码</param>
        /// <param name="option"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GetMrpReserveLinkTree(Context ctx, IEnumerable<OriBillInfo> billInfo, string computerId, OperateOption option);

        /// <summary>
        /// 查询预留预警信息
        /// </summary>    
        /// <param name="ctx"></param>
        /// <param name="tranId">转换ID</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetReserveWarningInfo(Context ctx, string tranId);

        /// <summary>
        /// 获取采购订单委外相关信息 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="poBill"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSubconByPurOrder(Context ctx, OriBillInfo poBill);

        /// <summary>
        /// 根据单据及操作类型查找预留关系数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcBillInfo">原始订单分录信息描述</param>
        /// <param name="sourceType">查询数据来源类型</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject[] GetReserveLinkByType(Context ctx, IEnumerable<OriBillInfo> srcBillInfo, IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveQueryType sourceType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveQueryType.None);

        /// <summary>
        /// 根据计划员（维护）和采购员(维护)获取查询过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillInfo">已过滤好的原始单据分录信息</param>
        /// <param name="isDemand">是否上层配置</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<QueryBuilderParemeter> GetBillQueryParemeter(Context ctx, IEnumerable<OriBillInfo> lstBillInfo, bool isDemand);

        /// <summary>
        /// 根据计划员（维护）和采购员(维护)获取查询过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillInfo">已过滤好的原始单据分录信息</param>
        /// <param name="isDemand">是否上层配置</param>
        /// <param name="t_MRP_MATERIALDATA">t_MRP_MATERIALDATA</param>
        /// <param name="t_MRP_MATERIALDATA_C">t_MRP_MATERIALDATA_C</param>
        /// <param name="computeId">单据编码,默认为None</param>
        /// <param name="mrpSchemeSqlVarItems">sql参数集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<QueryBuilderParemeter> GetBillQueryParemeter(Context ctx,
            IEnumerable<OriBillInfo> lstBillInfo,
            bool isDemand,
            string t_MRP_MATERIALDATA,
            string t_MRP_MATERIALDATA_C,
            string computeId,
            Dictionary<string, string> mrpSchemeSqlVarItems);

        /// <summary>
        /// 获取需要删除的非供应计划订单内码并且将预留删除
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="computeId"></param>
        /// <param name="demandBillInfo"></param>
        /// <param name="t_MRP_SUPPLYDATA"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<object> DeleteNoSupplyRL4LLCDemand(Context ctx,
            string computeId,
            IEnumerable<OriBillInfo> demandBillInfo,
            string t_MRP_SUPPLYDATA);

        /// <summary>
        /// 更新预留关系表中与销售订单相关的记录
        /// </summary>   
        /// <param name="ctx"></param>
        /// <param name="lsSoEntryId">需求单据主键集合</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateSoLockOrManualReserveFlagAndQty(Context ctx, List<long> lsSoEntryId);

        /// <summary>
        /// 是否是需求
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="isDemand"></param>
        /// <param name="dstControlEntity"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool IsDemand(Context ctx, string formId, bool isDemand, string dstControlEntity = "");

        /// <summary>
        /// 根据计划参数方案获取服务提供者
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="simReserveLinkMeta">计划参数方案对应的预留关系配置元数据</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IReserveLinkQueryService GetSimReserveLinkQueryService(Context ctx, FormMetadata simReserveLinkMeta);
    }
}
