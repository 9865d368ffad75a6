using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 供需计划状态表服务
    /// </summary>
    public interface ISupplyDemandStateRptService
    {
        /// <summary>
        /// 获取车间日历数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds">组织Id列表集合</param>
        /// <param name="beginDate">车间日历开始日期</param>
        /// <param name="endDate">车间日历结束日期</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetWorkShopDays(Context ctx, List<long> orgIds, DateTime beginDate, DateTime endDate);

        /// <summary>
        /// 获取时区表头字段信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryParam">查询条件</param>       
        /// <param name="timeZoneSetting">时区设置信息</param>
        /// <returns>时区表头字段信息</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<PLNTimeZoneField> GetTimeZoneField(Context ctx, DemandSupplyStateQueryParam queryParam, List<PLNTimeZoneSetting> timeZoneSetting);

        /// <summary>
        /// 获取时区表头字段信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIds">组织列表</param>       
        /// <param name="beginDate">开始日期</param>
        /// <param name="endTime">截至日期</param>
        /// <param name="timeZoneSetting">时区设置</param>
        /// <returns>时区表头字段信息</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<PLNTimeZoneField> GetTimeZoneField(Context ctx, List<Int64> orgIds, DateTime beginDate, DateTime endTime, List<PLNTimeZoneSetting> timeZoneSetting);

        /// <summary>
        /// 转换表头动态字段类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metaData">form元数据</param>
        /// <param name="entityKey">实体KEY</param>
        /// <param name="newField">新的动态列</param>
        /// <param name="templateFiled">固定字段和动态对应的模板列</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Tuple<BusinessInfo, LayoutInfo> GetNewBusinessInfo(Context ctx, FormMetadata metaData, string entityKey, List<PLNTimeZoneField> newField, string templateFiled);

        /// <summary>
        /// 查询指定供应组织、需求组织下的物料ID清单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIds">组织Id列表</param>
        /// <param name="beginMaterialNumber">物料起始编码</param>
        /// <param name="endMaterialNumber">物料结束编码</param>
        /// <param name="erpClsID">物料类型</param>
        /// <param name="isExpandMaterial">展开替代、替换料</param>
        /// <param name="planerId">计划员ID</param>
        /// <param name="buyerId">采购员ID</param>
        /// <returns>键为物料ID，值为主物料ID类型的字典</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<long, long> GetMtrlMasts(Context ctx, List<long> orgIds,
            string beginMaterialNumber, string endMaterialNumber, List<string> erpClsID, bool isExpandMaterial, long planerId, long buyerId);

        /// <summary>
        /// 获取物料供需状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryParam">供需状态查询参数</param>
        /// <param name="summaryType">汇总数据包类型</param>
        /// <param name="detailType">明细数据包类型</param>
        /// <param name="taskId"></param>
        /// <returns>执行结果</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult GetMtrlSupplyDemandState(Context ctx, DemandSupplyStateQueryParam queryParam, DynamicObjectType summaryType, DynamicObjectType detailType, string taskId);

        /// <summary>
        /// 获取需求来源单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetDemandSourceBillTypeInfo(Context ctx);

        /// <summary>
        /// 信息供应来源单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetSupplySourceBillTypeInfo(Context ctx);

        /// <summary>
        /// 加载相关字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="efmOption">扩展字段映射参数</param>       
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult LoadCustPropertyByEFM(Context ctx, ExtFieldMapOption efmOption);

        /// <summary>
        /// 获取组织下父物料组的子孙物料组内码列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mtrlGroupIds">物料组内码列表</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<Int64> GetMtrlSubGroupIds(Context ctx, List<Int64> mtrlGroupIds);

        /// <summary>
        /// 用于处理源单扩展字段达到需求跟供给单据对应赋值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MtrlDSData">DS物料供需状态报表数据包</param>
        /// <param name="detailDataMaps">物料供需状态报表详细数据包</param>
        /// <param name="option"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult ProcessDToSExtFieldMaps(Context ctx, DynamicObject MtrlDSData, Dictionary<string, List<DynamicObject>> detailDataMaps, OperateOption option);
    }
}
