using Kingdee.BOS.Rpc;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 需求查询服务
    /// </summary>
    public interface IPCPlatForgaldeRo
    {
        /// <summary>
        /// 获取销售订单数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryOption">获取销售订单数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetSalOrderDatas(Context ctx, PCPlatQueryOption queryOption);

        /// <summary>
        /// 获取预测单数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryOption">获取预测单数据包参数</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult GetFCOrderDatas(Context ctx, PCPlatQueryOption queryOption);

        /// <summary>
        /// 获取生产订单数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryOption">获取生产订单数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetMoDatas(Context ctx, PCPlatQueryOption queryOption);

        /// <summary>
        /// 获取委外订单数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryOption">获取委外订单数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetSubDatas(Context ctx, PCPlatQueryOption queryOption);

        /// <summary>
        /// 根据销售订单获取生产订单/委外订单数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcDatas">销售订单数据</param>
        /// <param name="reqSrc">来源类型</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetMoOrSubDatasBySrcData(Context ctx, List<DynamicObject> srcDatas, string reqSrc);

        /// <summary>
        /// 根据销售订单获取生产订单/委外订单数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcDatas">销售订单数据</param>
        /// <param name="reqSrc">来源类型</param>
        /// <param name="queryOption">参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetMoOrSubDatasBySrcData(Context ctx, List<DynamicObject> srcDatas, string reqSrc, PCPlatQueryOption queryOption);

        /// <summary>
        /// 获取物料数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryOption">获取物料数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetMtrlDatas(Context ctx, PCPlatQueryOption queryOption);

        /// <summary>
        /// 获取关联主供应关系数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcDatas">源单数据</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetRLSupplyTreeDatas(Context ctx, List<DynamicObject> srcDatas);

        /// <summary>
        /// 获取生产用料清单包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryPPBOMOption">获取生产用料清单数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetPrdPPBOMDatas(Context ctx, PCPlatQueryPPBOMOption queryPPBOMOption);

        /// <summary>
        /// 获取委外用料清单包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryPPBOMOption">获取委外用料清单数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetSubPPBOMDatas(Context ctx, PCPlatQueryPPBOMOption queryPPBOMOption);

        /// <summary>
        /// 获取生产领料数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryIMCOMOption">获取生产领料数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetPRDIMCOMDatas(Context ctx, PCPlatQueryPPBOMOption queryIMCOMOption);

        /// <summary>
        /// 获取委外领料数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryIMCOMOption">获取委外领料数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetSUBIMCOMDatas(Context ctx, PCPlatQueryPPBOMOption queryIMCOMOption);

        /// <summary>
        /// 获取变更后生产订单数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">生产订单分录Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetAfterMoTranferDatas(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 获取变更后委外订单数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="subEntryIds">委外订单分录Id</param>
        List<DynamicObject> GetAfterSubTranferDatas(Context ctx, List<long> subEntryIds);

        /// <summary>
        /// 获取生产用料超发欠料数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryShorOption">获取生产用料超发欠料数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetPrdShorDatas(Context ctx, PCPlatQueryPPBOMOption queryShorOption);

        /// <summary>
        /// 获取委外用料超发欠料数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryShorOption">获取委外用料超发欠料数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetSubShorDatas(Context ctx, PCPlatQueryPPBOMOption queryShorOption);

        /// <summary>
        /// 获取库存数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryOption">获取库存数据包参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMtrlInvDatas(Context ctx, PCPlatQueryPPBOMOption queryOption);

        /// <summary>
        /// 获取物料辅助属性数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="queryOption">获取物料辅助属性参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMtrlAuxDatas(Context ctx, PCPlatQueryPPBOMOption queryOption);

        /// <summary>
        /// 获取物料辅助属性定义数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetAuxFlexDatas(Context ctx);

        /// <summary>
        ///计算单位转换后数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialId">物料Id</param>
        /// <param name="unitInfo">单位</param>
        /// <param name="baseUnitInfo">基本单位</param>
        /// <param name="qty">数量</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        decimal GetBaseToUnitPrecisionQty(Context ctx, long materialId, DynamicObject unitInfo, DynamicObject baseUnitInfo, decimal qty);

        /// <summary>
        /// 获取生产领料数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">单据体Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, IGrouping<long, DynamicObject>> GetPrdPickQtyDatas(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 获取PPBOM领料数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">单据体Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, IGrouping<long, DynamicObject>> GetPrdPPBOMPickDatas(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 获取委外领料数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="subEntryIds">单据体Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, IGrouping<long, DynamicObject>> GetSubPickQtyDatas(Context ctx, List<long> subEntryIds);

        /// <summary>
        /// 获取委外PPBOM领料数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="subEntryIds">单据体Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, IGrouping<long, DynamicObject>> GetSubPPBOMPickDatas(Context ctx, List<long> subEntryIds);

        /// <summary>
        /// 获取生产用料对应领料数量表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">单据体Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetPrdPPBOMConfirmUseRateDatas(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 获取委外用料对应领料数量表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="subEntryIds">单据体Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetSubPPBOMConfirmUseRateDatas(Context ctx, List<long> subEntryIds);

        /// <summary>
        /// 更新调整过的生产订单或委外订单对应的指定PPBom或材料分录的用料匹配结果日志
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="prdPPBomEntryIds">生产用料清单分录Id</param>
        /// <param name="subPPBomEntryIds">委外用料清单分录Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateAdjustPMMatchDetailLog(Context ctx, List<long> prdPPBomEntryIds, List<long> subPPBomEntryIds);

        /// <summary>
        /// 更新指定生产用料对应的用料匹配结果日志
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="prdPPBomEntryIds">生产用料清单分录Id</param>
        /// <param name="subPPBomEntryIds">委外用料清单分录Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdatePMMatchDetailLog(Context ctx, List<long> prdPPBomEntryIds, List<long> subPPBomEntryIds);


    }
}
