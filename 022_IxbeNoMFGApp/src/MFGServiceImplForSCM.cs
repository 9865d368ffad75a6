/*
 * Serves as the manufacturing entry point for supply-chain callers, covering subcontract
 * backflush, BOM expansion and default-BOM lookup, reservation links, priorities, calendars,
 * lot/serial data and operation-report charts. Most methods do no work of their own. They ask
 * AppServiceContext for a manufacturing service (through GetMFGService<T>, or the ENGService and
 * SUBService properties), or call the static MFGBomHelperUtil, and hand back that call's result
 * with the caller's Context passed through. The class has no fields, so calls share no state here,
 * and any order a caller must keep between calls is kept by the target services. GetSORelationLink
 * is the only method that also shapes the data it receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.SUB;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.MFG.Contracts.SUB;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.PickedMtrl;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.MFG.Contracts.PLN;
using System.Web;
using System.Collections;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.MFG.Contracts.QM;
using IxbeNo.MFG.Contracts.SFC;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.App.Data;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 提供供应链调用的制造公共服务
    /// </summary>
    public class MFGServiceImplForSCM : BD.Contracts.MFG.IMFGServiceForSCM
    {
        /// <summary>
        /// 获取委外倒冲数据
        /// </summary>
        /// <param name="filterParam"></param>
        /// <returns></returns>
        public List<DynamicObject> GetSubBackFlushItems(Context ctx, SUBBackFlushSearchParam filterParam)
        {
            // Filtering and shaping of the rows happen inside ISUBBackFlushService. That same
            // service also serves BackFlushMtrl and DeleteFlushData below.
            return AppServiceContext.GetMFGService<ISUBBackFlushService>().GetDynamicObjectItems(ctx, filterParam);
        }

        /// <summary>
        /// 指定需要清理的序时簿，清理位于内存中的BOM展开结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="option">内存BOM展开参数</param>
        public void ClearBomExpandResult(Context ctx, MemBomExpandOption option)
        {
            // Uses the same IBomExpandMegaldeRo service and MemBomExpandOption type as
            // ExpandBomForward, whose in-memory results this method is meant to clear.
            AppServiceContext.GetMFGService<IBomExpandMegaldeRo>().ClearBomExpandResult(ctx, option);
        }

        /// <summary>
        /// 对指定的数据执行不考虑库存，不遵循BOM用料顺序的BOM多级正向展开
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstBomOpenSource">BOM展开源数据</param>
        /// <param name="option">BOM查询参数</param>
        /// <returns>BOM展开明细结果</returns>
        public DynamicObject ExpandBomForward(Context ctx, List<DynamicObject> lstBomOpenSource, MemBomExpandOption option)
        {
            // All source rows are expanded in one call, and a single DynamicObject comes back for
            // the whole list rather than one per source row.
            return AppServiceContext.GetMFGService<IBomExpandMegaldeRo>().ExpandBomForward(ctx, lstBomOpenSource, option);
        }

        /// <summary>
        /// 获取多个BOM复制字段数据，用于作为子BOM数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBomId">需要获取复制数据的BOM列表</param>
        /// <returns>返回复制的字段数据集合</returns>
        public List<DynamicObject> GetBomCobyData(Context ctx, List<long> lstBomId)
        {
            // Unlike the other BOM queries in this class, this one reaches its service through the
            // ENGService.BomQueryService property instead of GetMFGService.
            return AppServiceContext.ENGService.BomQueryService.GetBomCobyData(ctx, lstBomId);
        }
        #region 委外订单
        /// <summary>
        /// 委外状态变更
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subEntryIds">委外单ID列表</param>
        /// <param name="operation">操作</param>
        /// <returns>dOperateResult执行结果</returns>
        public IOperationResult SUBStateTransfer(Context ctx, IEnumerable<long> subEntryIds, string operation, OperateOption option)
        {
            // The operation string and option are forwarded untouched. Deciding what the operation
            // means, and reporting success or failure per entry, is left to SubReqOrderService
            // through the returned IOperationResult.
            return AppServiceContext.SUBService.SubReqOrderService.SUBStateTransfer(ctx, subEntryIds, operation, option);
        }

        /// <summary>
        /// 通过生产用料清单indId查询生产用料清单下游委外单
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="lstPPBomEntityId">生产用料清单id</param>
        /// <returns>返回委外单信息集合</returns>
        public DynamicObjectCollection GetSubEntityIdsByPPBomEntityId(Context ctx, List<long> lstPPBomEntityId)
        {
            // The collection is returned exactly as the subcontract request service builds it,
            // with no filtering or de-duplication here.
            return AppServiceContext.SUBService.SubReqOrderService.GetSubEntityIdsByPPBomEntityId(ctx, lstPPBomEntityId);
        }  

        /// <summary>
        /// 委外用料倒冲匹配
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="param">倒冲回退参数</param>
        /// <returns>执行结果</returns>
        public IOperationResult BackFlushMtrl(Context ctx, BackFlushParam param)
        {
            // SUBBFReturnMtrl takes the same BackFlushParam type but sends it to
            // ISUBBFReturnMtrlService, so the two methods are not interchangeable.
            return AppServiceContext.GetMFGService<ISUBBackFlushService>().BackFlushMtrl(ctx, param);
        }

        /// <summary>
        /// 删除倒冲数据
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="pkIds">委出库单内码集合</param>
        /// <param name="formId">委出库单表单标识</param>
        /// <returns>操作结果</returns>
        public IOperationResult DeleteFlushData(Context ctx, List<object> pkIds, string formId)
        {
            // The IDs are typed as object and forwarded without conversion. formId tells the
            // service which bill type those IDs belong to.
            return AppServiceContext.GetMFGService<ISUBBackFlushService>().DeleteFlushData(ctx, pkIds, formId);
        }
        
        /// <summary>
        /// 跳转发料通知单滚动倒冲委托加工发料
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="param">委外回冲参数</param>
        /// <returns>操作结果</returns>
        public IOperationResult SUBBFReturnMtrl(Context ctx, BackFlushParam param)
        {
            // Together with DeleteBFReturnMtrlData, this method is served by
            // ISUBBFReturnMtrlService, separate from the backflush service used above.
            return AppServiceContext.GetMFGService<ISUBBFReturnMtrlService>().SUBBFReturnMtrl(ctx, param);
        }

        /// <summary>
        /// 删除倒冲退料数据
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="pkIds">生产退料单内码集合</param>
        /// <param name="formId">生产退料单表单标识</param>
        /// <returns>操作结果</returns>
        public IOperationResult DeleteBFReturnMtrlData(Context ctx, List<object> pkIds, string formId)
        {
            // This is the deletion counterpart of SUBBFReturnMtrl and runs on the same service. It
            // returns that service's IOperationResult unchanged.
            return AppServiceContext.GetMFGService<ISUBBFReturnMtrlService>().DeleteBFReturnMtrlData(ctx, pkIds, formId);
        }

        /// <summary>
        /// 并行更新委外库存在制明细表的消耗明细的内存里包字段
        /// </summary>
        /// <param name="lstMoEntryIds">分录ID列表</param>
        public void SUBUpdateConsumeMem(Context ctx, List<long> lstMoEntryIds)
        {
            // UpdateConsumeMem and UpdateWipMem both live on ISUBWIPConsumeService. This method is
            // void, so no outcome reaches the caller except through exceptions.
            AppServiceContext.GetMFGService<ISUBWIPConsumeService>().UpdateConsumeMem(ctx, lstMoEntryIds);
        }
        /// <summary>
        /// 并行更新委外库存在制明细表的内存里包字段
        /// </summary>
        /// <param name="lstEntryIds">分录ID列表</param>
        public void SUBUpdateWipMem(Context ctx, List<long> lstEntryIds, bool IsPpbomEntryIds = true)
        {
            //true:IsPpbomEntryIds传过来的是生产用料清单分录ID; false:IsPpbomEntryIds传过来的是委外订单分录ID
            AppServiceContext.GetMFGService<ISUBWIPConsumeService>().UpdateWipMem(ctx, lstEntryIds, IsPpbomEntryIds);
        }

        /// <summary>
        /// 返回基本投料数量的数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstRoEntryId">委外订单ID列表</param>
        /// <param name="CtrlItem">要计算的差异类型（保证与PPBOM计算投料方式一致）</param>
        /// <returns>委外用料PickedMtrlParam列表</returns>
        public List<PickedMtrlParam> GetBasePickedPcs(Context ctx, List<long> lstRoEntryId, Enu_ROPMCtrlItem CtrlItem = Enu_ROPMCtrlItem.PickedPcsDiff)
        {
            // When the caller omits CtrlItem, PickedPcsDiff is used. The list of PickedMtrlParam
            // is passed back exactly as the service produces it.
            return AppServiceContext.GetMFGService<ISUBPPBOGaldeRo>().GetBasePickedPcs(ctx, lstRoEntryId, CtrlItem);
        }

        /// <summary>
        /// 更新委外单供应状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstRoeId">委外订单ID列表</param>
        public void SUBUpdateSupply(Context ctx, List<long> lstRoeId)
        {
            // Calls the same GetBasePickedPcs as the method above, with PickedPcsDiff fixed as the
            // control item. The list it returns is not handed back to the caller.
            AppServiceContext.GetMFGService<ISUBPPBOGaldeRo>().GetBasePickedPcs(ctx, lstRoeId, Enu_ROPMCtrlItem.PickedPcsDiff);
        }

        /// <summary>
        /// 同步委外供应商ID列表
        /// </summary>
        /// <param name="lstReqOrderEntryIds">采购系统传入的委外订单明细ID</param>
        /// <returns></returns>
        public int UpdataSupplierId(Context ctx, long supplyerId, List<long> lstReqOrderEntryIds)
        {
            // The integer result comes straight from ISubReqOrderService. Every entry ID in the
            // list is sent together with the single supplyerId.
            return AppServiceContext.GetMFGService<ISubReqOrderService>().UpdataSupplierId(ctx, supplyerId, lstReqOrderEntryIds);
        }
        #endregion

        #region 预留相关
        /// <summary>
        /// 处理需求单据单据变更
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bizBillChangeArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult OnBizBillChange(Context ctx,
            ReserveArgs<ReserveChangeRow> bizBillChangeArgs, OperateOption option = null)
        {
            // option defaults to null and reaches IReserveLinkService as null when the caller
            // omits it. Any defaulting of options happens in that service.
            return AppServiceContext.GetMFGService<IReserveLinkService>().OnBizBillChange(ctx,
                bizBillChangeArgs, option);
        }

        /// <summary>
        /// 预留关系转换
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReserveLinkOnConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option)
        {
            // Here option has no default, unlike OnBizBillChange and ReleaseWeakSupply, so callers
            // must pass it explicitly, even if only as null.
            return AppServiceContext.GetMFGService<IReserveLinkService>().ReserveLinkOnConvert(ctx, convertArgs, option);
        }
        #endregion

        #region 优先级相关
        /// <summary>
        /// 级联刷优先级
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfos"></param>
        public void FlushPrioriytCascade(Context ctx, List<BillInfoWithPrioriyt> billInfos)
        {
            // The cascade over related bills is done entirely by IPriorityCalcService. This method
            // returns nothing.
            AppServiceContext.GetMFGService<IPriorityCalcService>().FlushPrioriytCascade(ctx, billInfos);
        }
        #endregion

        #region PSV客制化BOM正展开接口
        public List<DynamicObject> GetBomQueryForwardResult_ForPSV(Context ctx,
          List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option)
        {
            // Resolves IBomQueryService through GetMFGService, whereas GetBomCobyData reaches a
            // BomQueryService through the ENGService property.
            return AppServiceContext.GetMFGService<IBomQueryService>().GetBomQueryForwardResult_ForPSV(ctx, sourceData, option);
        }
        #endregion
        #region 工作日历
        /// <summary>
        /// 根据ID获取工作日历
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lFId">工作日历ID</param>
        /// <returns></returns>
        public DynamicObject GetWorkCalendarData(Context ctx, long lFId, Enu_CalendarOwnerLayerType iTypeCode)
        {
            // The record returned depends on both lFId and iTypeCode. The same ID can be looked up
            // under a different owner layer type.
            return AppServiceContext.GetMFGService<ICalendarService>().GetWorkCalendarData(ctx, lFId, iTypeCode);
        }
        #endregion

        #region 默认BOM
        /// <summary>
        /// 获取默认配置BOM集合，供PSV使用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="masterOrgIds">物料、组织（主业务、生产、销售、采购）</param>
        /// <returns>BOM表头数据包集合</returns>
        [Obsolete("己停用，由于BOM表头增加了辅助属性，请调用同名重载方法传入辅助属性，以获得精确的默认BOM，该方法默认以没有辅助属性调用同名重载方法")]
        public IEnumerable<DynamicObject> GetDefCfgBoms(Context ctx, Dictionary<long, long> masterOrgIds)
        {
            // A dictionary lets each key appear only once. The Tuple-list overload below accepts
            // repeated first values, because each entry also carries a third ID.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefCfgBoms(ctx, masterOrgIds);
        }

        /// <summary>
        /// 获取默认配置BOM集合（含辅助属性），供PSV使用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="masterOrgIds">物料、组织、辅助属性</param>
        /// <returns>BOM表头数据包集合</returns>
        public IEnumerable<DynamicObject> GetDefCfgBoms(Context ctx, List<Tuple<long, long, long>> masterOrgIds)
        {
            // The three-value tuple list is forwarded as-is to the matching IBOGaldeRo overload.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefCfgBoms(ctx, masterOrgIds);
        }

        /// <summary>
        /// 获取配置BOM及其标准BOM
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="bomId">BOM内码</param>
        /// <param name="standBom">标准BOM</param>
        /// <returns>配置BOM</returns>
        public DynamicObject GetConfigBom(Context ctx, long bomId, out DynamicObject standBom)
        {
            // standBom is assigned by the service through the out parameter, so one call gives the
            // caller both the configured BOM and its standard BOM.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetConfigBom(ctx, bomId, out standBom);
        }

        /// <summary>
        /// return物料关联的BOM
        /// </summary>
        /// <param name="materialObj">物料数据包</param>
        /// <param name="lOrgId">启用制造的组织</param>
        /// <param name="returnTag">[缺省]0=返bomid ,1=返控制策略</param>
        /// <returns></returns>
        /// <remarks>
        /// 获取默认生效BOM
        ///</remarks>
		[Obsolete("己停用，由于BOM表头增加了辅助属性，请调用同名重载方法传入辅助属性，以获得精确的默认BOM，该方法默认以没有辅助属性调用同名重载方法")]
        public long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, int returnTag = 0)
        {
            // This overload identifies the material by its data package. The overloads below take
            // the master ID as a long.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(ctx, materialObj, lOrgId, returnTag);
        }

        public long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, long auxpropId, int returnTag = 0)
        {
            // Same as the previous overload, with an extra auxpropId. That ID is passed through to
            // the matching service overload.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(ctx, materialObj, lOrgId, auxpropId, returnTag);
        }

        [Obsolete("己停用，由于BOM表头增加了辅助属性，请调用同名重载方法传入辅助属性，以获得精确的默认BOM，该方法默认以没有辅助属性调用同名重载方法")]
        public long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, int returnTag = 0)
        {
            // Takes the material master ID instead of the material data package. returnTag still
            // defaults to 0.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(ctx, masterId, lOrgId, returnTag);
        }

        public long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, int returnTag = 0)
        {
            // Master-ID form with an auxiliary property ID added. It is resolved by the same
            // IBOGaldeRo service.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(ctx, masterId, lOrgId, auxpropId, returnTag);
        }

        [Obsolete("己停用，由于BOM表头增加了辅助属性，请调用同名重载方法传入辅助属性，以获得精确的默认BOM，该方法默认以没有辅助属性调用同名重载方法")]
        public long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, Enu_BOMUse firstBomUse)
        {
            // In this overload, Enu_BOMUse firstBomUse takes the place of returnTag, so there is
            // no returnTag choice.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(ctx, masterId, lOrgId, firstBomUse);
        }

        public long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, Enu_BOMUse firstBomUse)
        {
            // firstBomUse overload with an auxiliary property given as an ID.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(ctx, masterId, lOrgId, auxpropId, firstBomUse);
        }

        public long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, DynamicObject auxpropObject, Enu_BOMUse firstBomUse)
        {
            // firstBomUse overload with the auxiliary property given as a data package rather than
            // an ID.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(ctx, masterId, lOrgId, auxpropObject, firstBomUse);
        }

        /// <summary>
        /// 获取物料对应组织下已审核的BOM
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lMaterialMasterId">物料内码</param>
        /// <param name="lOrgId">组织内码</param>
        /// <returns></returns>
        public List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid)
        {
            // Goes through the static MFGBomHelperUtil instead of a resolved service, unlike the
            // neighbouring BOM lookups.
            return MFGBomHelperUtil.GetApprovedBomIdByOrgId(ctx, lMaterialMasterId, lOrgId, auxpropid);
        }

        public List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, DynamicObject auxpropData)
        {
            // Same helper, with the auxiliary property given as a data package instead of an ID.
            return MFGBomHelperUtil.GetApprovedBomIdByOrgId(ctx, lMaterialMasterId, lOrgId, auxpropData);
        }

        public List<long> GetAllBomIdByAuxProp(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid, bool isShowApproved, bool isShowUsed)
        {
            // The isShowApproved and isShowUsed flags are forwarded unchanged. Any filtering they
            // cause happens in IBOGaldeRo.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetAllBomIdByAuxProp(ctx, lMaterialMasterId, lOrgId, auxpropid, isShowApproved, isShowUsed);
        }

        public List<long> GetAllBomIdByAuxProp(Context ctx, long lMaterialMasterId, long lOrgId, DynamicObject auxpropData, bool isShowApproved, bool isShowUsed)
        {
            // Data-package form of the auxiliary property, with the same two flags.
            return AppServiceContext.GetMFGService<IBOGaldeRo>().GetAllBomIdByAuxProp(ctx, lMaterialMasterId, lOrgId, auxpropData, isShowApproved, isShowUsed);
        }
        #endregion 默认BOM

        #region 委外工作流

        /// <summary>
        /// 委外订单-分批工作流
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reqOrderId">委外单ID</param>
        /// <param name="rowId">委外订单行ID</param>
        public void SplitSubReqOrderForWf(Context ctx, long reqOrderId, long rowId)
        {
            // The manual workflow split and AutoSplitSubReqOrder both take an order ID plus a row
            // ID and run on ISubReqOrderService.
            AppServiceContext.GetMFGService<ISubReqOrderService>().SplitSubReqOrderForWf(ctx, reqOrderId, rowId);
        }

        /// <summary>
        /// 委外订单-自动分批
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reqOrderId">委外单ID</param>
        /// <param name="rowId">委外订单行ID</param>
        public void AutoSplitSubReqOrder(Context ctx, long reqOrderId, long rowId)
        {
            // Returns nothing, so the caller sees a failed split only as an exception.
            AppServiceContext.GetMFGService<ISubReqOrderService>().AutoSplitSubReqOrder(ctx, reqOrderId, rowId);
        }
        #endregion

        #region 委外入库单
        /// <summary>
        /// 跳转入库通知单反写库存入库数量
        /// </summary>
        /// <param name="ctx">上线文</param>
        /// <param name="instockEntryIds">入库单明细ID集合</param>
        public void UpdateNoStockInQtyInDB(Context ctx, List<long> instockEntryIds)
        {
            // The whole list of entry IDs is handed to ISubReqOrderService in one call.
            AppServiceContext.GetMFGService<ISubReqOrderService>().UpdateNoStockInQtyInDB(ctx, instockEntryIds);
        }
        #endregion

        #region 序列号相关
        /// <summary>
        /// 根据检验与保留单Id、来源单据类型、来源单据分录ID获取库存信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billFormId">单据标识</param>
        /// <param name="srcId">来源单据ID</param>
        /// <param name="selRow">批号控制属性字段</param>
        /// <returns></returns>
        public Tuple<List<DynamicObject>, long> GetLotSNRBySrcBillInfo(Context ctx, string billFormId, long srcId, ListSelectedRow selRow)
        {
            // Both the list in Item1 and the long in Item2 are built by ILotSNRelationService. The
            // tuple is returned unchanged.
            return AppServiceContext.GetMFGService<ILotSNRelationService>().GetLotSNRBySrcBillInfo(ctx, billFormId, srcId, selRow);
        }
        #endregion

        #region 报工单折线图
        public DynamicObjectCollection GetOperProcessQuality(Context ctx, long soEntryId)
        {
            // Both chart queries take a single soEntryId and read from IOperationReportService.
            return AppServiceContext.GetMFGService<IOperationReportService>().GetOperProcessQuality(ctx, soEntryId);
        }
        #endregion

        #region 不良分析饼图
        public DynamicObjectCollection GetDefectTypeAnalysis(Context ctx, long soEntryId)
        {
            // Returns the service's collection unchanged for the defect-type chart.
            return AppServiceContext.GetMFGService<IOperationReportService>().GetDefectTypeAnalysis(ctx, soEntryId);
        }
        #endregion

        public void UpdatePpBomInfo(Context ctx, List<long> subReqEntryIds)
        {
            // Runs on ISUBPPBOGaldeRo, the same service behind GetBasePickedPcs.
            AppServiceContext.GetMFGService<ISUBPPBOGaldeRo>().UpdatePpBomInfo(ctx, subReqEntryIds);
        }

        #region 计划类单据预留相关
        
        /// <summary>
        /// 弱关系释放
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseWeakSupplyArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReleaseWeakSupply(Context ctx,
            ReserveArgs<ReleaseRowInfo> releaseWeakSupplyArgs, OperateOption option = null)
        {
            // option defaults to null, as in OnBizBillChange. All four link-release methods in
            // this region go to IReserveLinkService.
            return AppServiceContext.GetMFGService<IReserveLinkService>().ReleaseWeakSupply(ctx,
                releaseWeakSupplyArgs, option);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseLinkArg"></param>
        /// <returns></returns>
        public ReserveOperationResult ReleaseReserveLink(Context ctx,
            ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option)
        {
            // The row selection in releaseLinkArg and the option are forwarded unchanged.
            return AppServiceContext.GetMFGService<IReserveLinkService>().ReleaseReserveLink(ctx, releaseLinkArg, option);
        }

        /// <summary>
        /// 按单据删除关联
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseSupplyArgs"></param>
        /// <returns></returns>
        public ReserveOperationResult ReleaseAllSupply(Context ctx,
            ReserveArgs<ReleaseRowInfo> releaseSupplyArgs, OperateOption option)
        {
            // Takes the same ReserveArgs<ReleaseRowInfo> type as ReleaseReserveLink, but calls a
            // different service method.
            return AppServiceContext.GetMFGService<IReserveLinkService>().ReleaseAllSupply(ctx, releaseSupplyArgs, option);
        }

        /// <summary>
        /// 删除所有关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public void DeleteAllReserveLink(Context ctx)
        {
            // Takes no arguments beyond ctx, so there are no rows or bills here to narrow which
            // links the service removes.
            AppServiceContext.GetMFGService<IReserveLinkService>().DeleteAllReserveLink(ctx);
        }
        #endregion

        /// <summary>
        /// 销售订单的关联数据生成下游计划类单据
        /// 暂时专为生产用料或其他下游来源与计划类单据的生成设计
        /// （因为销售订单的关系追踪数据会修改源单状态，
        /// 这里也是对源单进行查找，所以，不想在用料里还需要处理难以归类的预关闭查询）
        /// </summary>
        public Dictionary<long, DynamicObject> GetSORelationLink(Context ctx, IEnumerable<OriBillInfo> demandBillInfo)
        {
            // Enumerable.ToList throws ArgumentNullException if demandBillInfo is null. A null or
            // empty array from the query leaves rt empty.
            DynamicObject[] lstlinkinfos = AppServiceContext.GetMFGService<IReserveLinkQueryService>().GetAllRelationLink(ctx, demandBillInfo.ToList());
            Dictionary<long, DynamicObject> rt = new Dictionary<long, DynamicObject>();
            if (lstlinkinfos != null && lstlinkinfos.Length > 0)
            {
                // Keeps only links whose DemandFormID_Id equals SAL_SaleOrder, compared without
                // regard to case. It then groups them by DemandEntryID and keeps the first link of
                // each group. Example: rows for entries 101, 101 and 102 give two keys, and key
                // 101 maps to the earlier of its two rows.
                rt = lstlinkinfos.Where(w => StringUtils.EqualsIgnoreCase("SAL_SaleOrder", Convert.ToString(w["DemandFormID_Id"])))
                    .GroupBy(g=> Convert.ToInt64(g["DemandEntryID"]))
                    .ToDictionary(x=>x.Key,y=>y.FirstOrDefault());
            }
            // Returns an empty dictionary rather than null when no sale-order links are found.
            return rt;
        }
        /// <summary>
        /// 计划确认单字段控制逻辑
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="forecastEntryIds">预测ID</param>
        public void EntryClosedControl(Context ctx, List<long> forecastEntryIds)
        {
            // Forwards the forecast entry IDs to IPlanForecastService. This method returns
            // nothing.
            AppServiceContext.GetMFGService<IPlanForecastService>().EntryClosedControl(ctx, forecastEntryIds);
        }
    }
}
