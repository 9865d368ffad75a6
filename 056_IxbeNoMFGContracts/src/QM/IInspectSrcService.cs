using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.QM
{
    /// <summary>
    /// 质量检验来源单据取值获取服务
    /// </summary>
    public interface IInspectSrcService
    {
        /// <summary>
        /// 获取采购订单来源取值
        /// StockStatusId 库存状态
        /// MaterialId 物料Id
        /// Qty（-入库累计入库数量）检验单列表数量总计
        /// QtyDecimal（-入库累计入库数量）检验单列表库存基本单位总计
        /// MustQty 采购数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">采购订单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcPurOrderInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取生产订单来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">生产订单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcMoInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取生产报告单来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">生产用料明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoRptSNInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取发货通知单来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">发货通知单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcIBSNInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取发货单来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">发货通知单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcIBAuxPropInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取调拨申请来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">生产订单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcStkAppInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取调拨申请来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">生产订单明细id</param>
        /// <param name="inspectType">检验类型</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcStkAppInfo(Context ctx, List<long> entryIds, string inspectType);

        /// <summary>
        /// 获取质量检验参照来源序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">质检申请单明细Id</param>
        /// <returns>序列号</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcInspectReferInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取工序汇报来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">工序汇报单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcOperRptInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取工序转移单来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">工序转移单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcOperTransferInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取退货通知单取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">退货通知单ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcReturnNoticeInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取WMS入库单来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">生产订单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcWMSInStockInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 根据通知单ID带出序列号
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="optEntryIds">通知单ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetOptRptSNInfo(Context ctx, List<long> optEntryIds);

        /// <param name="ctx">ctx</param>
        /// <param name="snIds">序列号ID集合数据</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetOptRptEntryInfo(Context ctx, List<long> snIds);

        /// <summary>
        /// 关联检验结果表获取检验单明细体ID(因检验结果表没放在明细上，所以通过头体右链接得到明细体)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fids">检验单主键数据</param>
        /// <returns>检验单明细体ID数据</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetInspectBillEntryIds(Context ctx, List<long> fids);

        /// <summary>
        /// 获取(采购订单-入库-检验单)的序列号
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="entryIds">采购订单明细ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcSTKAppSNInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取wms入库的序列号
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="entryIds">wms入库单明细ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetWmsInsSNInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取(报工单-入库-检验单)的序列号
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="entryIds">报工单id(gzd_moptrptentry)</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetRptSNInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取(采购申请单-采购订单-入库-检验单)的序列号
        /// </summary>
        /// <param name="purEntryid">采购申请单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetPurSNInfo(Context ctx, List<long> purEntryid);

        /// <summary>
        /// 获取计划/独立需求分配表来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">生产任务单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetAllMoRptSNInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取分检单来源取值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">生产任务单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetMoRptAuxPropInfo(Context ctx, List<long> entryIds);

        /// <summary>
        ///签收单委外 
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="entryIds">签收单明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcStkOEMReceiveInfo(Context ctx, List<long> entryIds);

        #region 取质检项目
        /// <summary>
        /// 取检验项目
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="entryIds">明细ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcInspectItemInfo(Context ctx, List<long> entryIds);
        #endregion

        #region 取缺陷明细
        /// <summary>
        /// 取缺陷明细明细数据
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="entryIds">明细ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcInspectDefectInfo(Context ctx, List<long> entryIds);
        #endregion

        /// <summary>
        ///任务计划 
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="entryIds">任务计划明细id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcOperPlanningInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 关联生产订单获取状态
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="moEntryIds">生产订单ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<DynamicObject> GetSrcMoEntryStatusInfo(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 关联返工单获取状态
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="moEntryIds">返工单ID</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IEnumerable<DynamicObject> GetSrcRoEntryStatusInfo(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// 获取退料来源序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">退料明细Id</param>
        /// <returns>序列号</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcReturnMtrlStkAppInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 获取委外退料来源序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">退料明细Id</param>
        /// <returns>序列号</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSrcSubReturnMtrlStkAppInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// Returns serial numbers for the given return-material entry ids. Unlike the members
        /// above, it carries no [OperationContract], so WCF does not publish it as a service
        /// operation and it has to be called in-process. It also declares no [FaultContract] for
        /// ServiceFault, so no typed fault is part of its contract. Adding the attributes would
        /// change the published contract that every client proxy is built from.
        /// </summary>
        IEnumerable<DynamicObject> GetReturnMtrlSNInfo(Context ctx, List<long> returnMtrlEntryIds);

        /// <summary>
        /// Same shape as GetReturnMtrlSNInfo, but for subcontract return-material application
        /// entries. It has no [OperationContract] or [FaultContract] either, so it is not exposed
        /// as a WCF operation. The parameter name matches the previous method even though the ids
        /// belong to a different document type, so callers must pass subcontract return entry ids
        /// here.
        /// </summary>
        IEnumerable<DynamicObject> GetSubRtnMtrlAppSNInfo(Context ctx, List<long> returnMtrlEntryIds);

        /// <summary>
		/// 获取退货通知单序列号
		/// </summary>
		/// <param name="ctx">ctx</param>
		/// <param name="salReturnEntryIds">退货通知单的明细体Ids</param>
		/// <returns></returns>
		[FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IEnumerable<DynamicObject> GetSalReturnNoticeSNInfo(Context ctx, List<long> salReturnEntryIds);

        /// <summary>
        /// Serial number lookup for other-quality-check application entries. Like the two
        /// return-material lookups above, it has no [OperationContract], so WCF leaves it out of
        /// the service operations and only in-process callers can use it. The parameter name begins
        /// with an upper-case letter, unlike the other parameters in this interface; named-argument
        /// callers must match it exactly.
        /// </summary>
        IEnumerable<DynamicObject> GetOtherQcAppSNInfo(Context ctx, List<long> OtherQcAppEntryIds);
        /// <summary>
        /// Source values for other-quality-check application entries, returned as a
        /// DynamicObjectCollection like the other GetSrc...Info members. It is the only
        /// GetSrc...Info member without [OperationContract] and [FaultContract], so it is not a WCF
        /// operation. Every contract member of the same name style returns one row set per call for
        /// the whole id list.
        /// </summary>
        DynamicObjectCollection GetSrcOtherQcAppInfo(Context ctx, List<long> entryIds);
    }
}
