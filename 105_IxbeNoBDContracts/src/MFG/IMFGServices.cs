// Assembly IxbeNo.BD.Contracts: the services the manufacturing application (022 IxbeNo.MFG.App) offers to
// the base-data, finance and supply-chain applications; members = the public methods of 022's
// MFGServiceImplForBD / MFGServiceImplForFIN / MFGServiceImplForSCM, which implement them.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.PRD.PickedMtrl;
using IxbeNo.Core.MFG.SUB;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.BD.Contracts.MFG
{
    /// <summary>
    /// Declares the manufacturing services that other application areas call across assembly
    /// boundaries, split by consumer into three interfaces: one for base data, one for finance and
    /// one for supply chain. ServiceFactory in this assembly maps each interface, by
    /// assembly-qualified name, to its implementing class, and callers get an instance through
    /// ServiceFactory.GetService&lt;T&gt;(ctx). Every method takes the caller's Context first, and
    /// most take lists of entry, material or bill ids and hand back DynamicObject rows or id-keyed
    /// dictionaries, so a batch of rows costs one call. Optional-parameter defaults declared here
    /// are the ones that callers using the interface compile against.
    /// </summary>
    public interface IMFGServiceForBD
    {
        /// <summary>
        /// This overload also takes an in-stock type; the two-argument form below takes the entry
        /// ids alone.
        /// </summary>
        DynamicObjectCollection GetMoRptToInStkSNInfo(Context ctx, List<long> entryIds, string instockType);
        DynamicObjectCollection GetMoRptToInStkSNInfo(Context ctx, List<long> entryIds);
        DynamicObjectCollection GetMoToInStkSNInfo(Context ctx, List<long> entryIds);
        DynamicObjectCollection GetSerialNosByMtrl(Context ctx, List<long> materialId, List<long> orgId, List<string> stackStatus);
        Dictionary<long, string> GetMoTypeByMoId(Context ctx, List<long> moIds);
        DynamicObjectCollection GetMoRptSerialNosByMtrl(Context ctx, long materialId);
        DynamicObjectCollection GetMoSNInfo(Context ctx, List<long> entryIds);
        IxbeNo.Core.MFG.Common.TaskProgressItem GetTaskProgressItemById(Context ctx, string taskId);
        DynamicObjectCollection GetPickMtrlSerialInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetFeedMtrlSerialInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetSubFeedMtrlSerialInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetSubPickMtrlSerialInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetReturnMtrlSerialInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetSubReturnMtrlSerialInfo(Context ctx, List<long> entryId);
        System.Collections.Generic.IEnumerable<DynamicObject> GetReturnMtrlStkAppSNInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetReturnMtrlStkAppValidateSnInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetMoSerialNosByMtrl(Context ctx, long materialId);
        /// <summary>
        /// Two shapes of the same lookup. This one takes a single id as object together with a
        /// result cap; the generic one below takes many ids of any key type T. Both carry the key's
        /// Type in pkType.
        /// </summary>
        List<BaseDataRefResult> GetExitsDataRefResults(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, object id, Type pkType, int resultCount);
        List<BaseDataRefResult> GetExitsDataRefResults<T>(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, IEnumerable<T> ids, Type pkType);
        bool CheckRefItemsIsNeedWarm(Context ctx, string billName, long materialId);
        List<BaseDataRefResult> GetAllExitsDataRefResults(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, object id, Type pkType);
        List<BaseDataRefItem> GetBaseDataRefItem(Context ctx, string baseDataFromId, List<ObjectTypeRef> datas);
        void UpdateSkipBatch(Context ctx, List<long> virMtrlIds, List<long> nonVirMtrlIds);
        DynamicObjectCollection GetReturnMtrlAppSerialNosByMtrl(Context ctx, long materialId);
        DynamicObjectCollection GetPickMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId);
        List<long> GetBomIdByMtrlAndUseOrgIds(Context ctx, Dictionary<long, long> dicMtrlAndUseOrgIds);
        DynamicObjectCollection GetFeedMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId);
        System.Collections.Generic.IEnumerable<DynamicObject> GetSubRtnMtrlAppSNInfo(Context ctx, List<long> entryId);
        DynamicObjectCollection GetSubRtnMtrlAppSerialNosByMtrl(Context ctx, long materialId);
        DynamicObjectCollection GetSubPickMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId);
        DynamicObjectCollection GetSubFeedMtrlUnAppSerialInfo(Context ctx, List<long> srcEntryId);
        Dictionary<string, IxbeNo.Core.BD.UnitConvert> GetUnitConvertRates(Context ctx, List<string> lstRateKeys);
    }

    public interface IMFGServiceForFIN
    {
        /// <summary>
        /// The finance interface works on BOM queries and picked quantities. The forward queries
        /// take the _ForPSV option, while the backward ones take BomQueryOption or
        /// MemBomExpandOption.
        /// </summary>
        List<DynamicObject> GetBomQueryForwardResult(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        List<DynamicObject> GetBomQueryForwardMemResult(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        /// <summary>
        /// Returns a single IGrouping, one key with its lists, not a sequence of groups.
        /// </summary>
        IGrouping<long, List<DynamicObject>> GetBomQueryForwordResultGroupBySource(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        List<DynamicObject> GetBomQueryBackwardResult(Context ctx, List<DynamicObject> sourceData, BomQueryOption option);
        List<DynamicObject> GetBomQueryBackwardMemResult(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption option);
        IEnumerable<DynamicObject> GetHightVersionBom(Context ctx, List<Tuple<long, long, long>> masterOrgIds);
        /// <summary>
        /// Both picked-quantity queries take the same form id, entry ids, date range and control
        /// item, and return decimal quantities keyed by long ids.
        /// </summary>
        Dictionary<long, decimal> GetBasePickedQty(Context ctx, String formId, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        Dictionary<long, decimal> GetMaxBasePickedQty(Context ctx, String formId, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem);
        List<Tuple<long, long, long, long>> GetDefaultRouteKeys(Context ctx, List<Tuple<long, long, long>> mtrlInfos, DateTime startDate, string produceType);
        void UpdatePPBOMPicekedQty(Context ctx, string formId, Dictionary<long, List<Tuple<long, decimal>>> dicPPBOMDatas, bool isForward);
    }

    public interface IMFGServiceForSCM
    {
        /// <summary>
        /// The supply-chain interface covers subcontract back-flush, BOM lookups and reservation.
        /// Calls that change data return IOperationResult or ReserveOperationResult for the caller
        /// to inspect.
        /// </summary>
        List<DynamicObject> GetSubBackFlushItems(Context ctx, SUBBackFlushSearchParam filterParam);
        void ClearBomExpandResult(Context ctx, MemBomExpandOption option);
        DynamicObject ExpandBomForward(Context ctx, List<DynamicObject> lstBomOpenSource, MemBomExpandOption option);
        List<DynamicObject> GetBomCobyData(Context ctx, List<long> lstBomId);
        IOperationResult SUBStateTransfer(Context ctx, IEnumerable<long> subEntryIds, string operation, OperateOption option);
        DynamicObjectCollection GetSubEntityIdsByPPBomEntityId(Context ctx, List<long> lstPPBomEntityId);
        IOperationResult BackFlushMtrl(Context ctx, BackFlushParam param);
        IOperationResult DeleteFlushData(Context ctx, List<object> pkIds, string formId);
        IOperationResult SUBBFReturnMtrl(Context ctx, BackFlushParam param);
        IOperationResult DeleteBFReturnMtrlData(Context ctx, List<object> pkIds, string formId);
        void SUBUpdateConsumeMem(Context ctx, List<long> lstMoEntryIds);
        /// <summary>
        /// IsPpbomEntryIds defaults to true, so a two-argument call treats the list as PPBOM entry
        /// ids; passing false declares the ids to be of the other kind.
        /// </summary>
        void SUBUpdateWipMem(Context ctx, List<long> lstEntryIds, bool IsPpbomEntryIds = true);
        /// <summary>
        /// CtrlItem defaults to Enu_ROPMCtrlItem.PickedPcsDiff when it is omitted.
        /// </summary>
        List<PickedMtrlParam> GetBasePickedPcs(Context ctx, List<long> lstRoEntryId, Enu_ROPMCtrlItem CtrlItem = Enu_ROPMCtrlItem.PickedPcsDiff);
        void SUBUpdateSupply(Context ctx, List<long> lstRoeId);
        int UpdataSupplierId(Context ctx, long supplyerId, List<long> lstReqOrderEntryIds);
        /// <summary>
        /// option may be omitted here and then arrives as null, as in ReleaseWeakSupply.
        /// ReserveLinkOnConvert, ReleaseReserveLink and ReleaseAllSupply take it without a default.
        /// </summary>
        ReserveOperationResult OnBizBillChange(Context ctx, ReserveArgs<ReserveChangeRow> bizBillChangeArgs, OperateOption option = null);
        ReserveOperationResult ReserveLinkOnConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option);
        void FlushPrioriytCascade(Context ctx, List<BillInfoWithPrioriyt> billInfos);
        List<DynamicObject> GetBomQueryForwardResult_ForPSV(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        DynamicObject GetWorkCalendarData(Context ctx, long lFId, Enu_CalendarOwnerLayerType iTypeCode);
        /// <summary>
        /// Two forms of the same input: the dictionary cannot repeat a key, while the tuple list
        /// can hold several triples with the same first value.
        /// </summary>
        IEnumerable<DynamicObject> GetDefCfgBoms(Context ctx, Dictionary<long, long> masterOrgIds);
        IEnumerable<DynamicObject> GetDefCfgBoms(Context ctx, List<Tuple<long, long, long>> masterOrgIds);
        /// <summary>
        /// Returns the configured BOM and hands back the matching standard BOM through standBom.
        /// </summary>
        DynamicObject GetConfigBom(Context ctx, long bomId, out DynamicObject standBom);
        /// <summary>
        /// Overload choice among these depends on argument types. With a long masterId and org id,
        /// a fourth argument written as the int literal 3 binds to returnTag, because an identity
        /// conversion beats int-to-long, while a long value such as 3L can only bind to auxpropId.
        /// returnTag defaults to 0 wherever it is optional.
        /// </summary>
        long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, int returnTag = 0);
        long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, long auxpropId, int returnTag = 0);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, int returnTag = 0);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, int returnTag = 0);
        /// <summary>
        /// These three pick the first BOM use through Enu_BOMUse and carry no returnTag. The
        /// auxiliary property is given as an id or as a DynamicObject.
        /// </summary>
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, Enu_BOMUse firstBomUse);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, Enu_BOMUse firstBomUse);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, DynamicObject auxpropObject, Enu_BOMUse firstBomUse);
        /// <summary>
        /// Each of these BOM-id lookups has one overload taking the auxiliary property as an id and
        /// one taking it as a DynamicObject.
        /// </summary>
        List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid);
        List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, DynamicObject auxpropData);
        List<long> GetAllBomIdByAuxProp(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid, bool isShowApproved, bool isShowUsed);
        List<long> GetAllBomIdByAuxProp(Context ctx, long lMaterialMasterId, long lOrgId, DynamicObject auxpropData, bool isShowApproved, bool isShowUsed);
        void SplitSubReqOrderForWf(Context ctx, long reqOrderId, long rowId);
        void AutoSplitSubReqOrder(Context ctx, long reqOrderId, long rowId);
        void UpdateNoStockInQtyInDB(Context ctx, List<long> instockEntryIds);
        /// <summary>
        /// Returns the rows together with a long in one Tuple.
        /// </summary>
        Tuple<List<DynamicObject>, long> GetLotSNRBySrcBillInfo(Context ctx, string billFormId, long srcId, ListSelectedRow selRow);
        DynamicObjectCollection GetOperProcessQuality(Context ctx, long soEntryId);
        DynamicObjectCollection GetDefectTypeAnalysis(Context ctx, long soEntryId);
        void UpdatePpBomInfo(Context ctx, List<long> subReqEntryIds);
        ReserveOperationResult ReleaseWeakSupply(Context ctx, ReserveArgs<ReleaseRowInfo> releaseWeakSupplyArgs, OperateOption option = null);
        ReserveOperationResult ReleaseReserveLink(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option);
        ReserveOperationResult ReleaseAllSupply(Context ctx, ReserveArgs<ReleaseRowInfo> releaseSupplyArgs, OperateOption option);
        void DeleteAllReserveLink(Context ctx);
        Dictionary<long, DynamicObject> GetSORelationLink(Context ctx, IEnumerable<OriBillInfo> demandBillInfo);
        void EntryClosedControl(Context ctx, List<long> forecastEntryIds);
    }
}
