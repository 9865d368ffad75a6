// Contract operations that 080's helpers call (interfaces are partial), from 080's calls (types from 080's call sites).
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using IxbeNo.Core.MFG.PRD.MoSchedulDetail;
using IxbeNo.Core.MFG.PRD.MoveMtrl;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.Contracts.Common
{
    public partial interface ILicenseVerifierService
    {
        /// <summary>
        /// Returns void and takes only the Context. Any outcome therefore has to surface as an
        /// exception or a side effect rather than a return value.
        /// </summary>
        void CheckWisdomWorkshop(Context ctx);
    }
}

namespace IxbeNo.MFG.Contracts.ENG
{
    public partial interface IBOGaldeRo
    {
        /// <summary>
        /// Returns a single DynamicObject looked up from a material id, a main org id and a
        /// material aux prop id.
        /// </summary>
        DynamicObject GetSimpleHighVersionBom(Context ctx, long materialid, long mainOrgId, long materialauxpropid);
}

    public partial interface ICalendarService
    {
        /// <summary>
        /// date is a nullable DateTime, so callers may pass null. ownerType is a plain int passed
        /// with the workshop id list.
        /// </summary>
        DynamicObjectCollection GetIsWorkDay(Context ctx, List<long> workShopIds, int ownerType, DateTime? date);
    }

    public partial interface IRouteService
    {
        /// <summary>
        /// Returns a long routing id from eleven inputs, among them a decimal quantity, a
        /// non-nullable start date, and the routing source and bill type id as strings.
        /// </summary>
        long GetDefaultRoutingId(Context ctx, long fOrgId, long fWorkShopId, long fMaterialId, long fBomVerId, long fAuxPropId, decimal fqty, DateTime fStartDate, string routingSource, string fBillTypeId, long fUnitID);
    }

    public partial interface ISubStituteService
    {
        /// <summary>
        /// Returns void, and the passed DynamicObjectCollection is the only data it gets besides
        /// the Context. IPPBOGaldeRo.SetReplaceGroupValue below takes a List&lt;DynamicObject&gt;
        /// instead.
        /// </summary>
        void SetReplaceGroupValue(Context ctx, DynamicObjectCollection bomEntry);
    }

    public partial interface ISubStituteViewService
    {
        /// <summary>
        /// Returns IEnumerable&lt;DynamicObject&gt; rather than a list or collection, so a caller
        /// that needs a count or an index must materialise it first.
        /// </summary>
        IEnumerable<DynamicObject> GetSubstitueSchemeDataForOther(Context ctx, List<DynamicObject> rows, string formId);
    }
}

namespace IxbeNo.MFG.Contracts.PLN.Reserve
{
    public partial interface IReserveLinkService
    {
        /// <summary>
        /// Adds a member to the same IReserveLinkService that declares the MRP link methods. It
        /// takes a form id, a ppbom DynamicObject and a list of its entry rows. Unlike the release
        /// methods, its OperateOption has no default.
        /// </summary>
        ReserveOperationResult GetOrCreateReservelinkByPPbomEntry(Context ctx, string formId, DynamicObject ppbom, List<DynamicObject> ppbomEntryRow, OperateOption option);
    }
}

namespace IxbeNo.MFG.Contracts.PRD
{
    public partial interface IBackFlushService
    {
        bool ClearConflict(Context ctx);
        /// <summary>
        /// GetProgressRate takes a string task id. GetBackFlushData below takes an id of the same
        /// kind alongside a BackFlushParam.
        /// </summary>
        IOperationResult GetProgressRate(Context ctx, string taskId);
        List<DynamicObject> GetDynamicObjectItems(Context ctx, SearchParam param);
        List<DynamicObject> GetReturnMtrlDynamicObjectItems(Context ctx, SearchParam searchParam);
        /// <summary>
        /// BackFlushReturnMtrl and GetBackFlushReturnData both take a BackFlushParam. The first
        /// returns an IOperationResult; the second returns the rows as a list.
        /// </summary>
        IOperationResult BackFlushReturnMtrl(Context ctx, BackFlushParam param);
        List<DynamicObject> GetBackFlushReturnData(Context ctx, BackFlushParam param);
        List<DynamicObject> GetBackFlushData(Context ctx, BackFlushParam param, string taskId);
    }

    public partial interface ICVAService
    {
        /// <summary>
        /// ICVAService methods take either a CVAFilterOption, for the entity queries, or a
        /// CVAConvertOption, for the two bill-building calls.
        /// </summary>
        IOperationResult GetStockEntityData(Context ctx, CVAFilterOption filterOption);
        /// <summary>
        /// Here the MO entry ids are passed as strings, although most services in this namespace
        /// take entry ids as List&lt;long&gt;.
        /// </summary>
        IOperationResult GetProMaterialIds(Context ctx, List<string> moEntryIds);
        /// <summary>
        /// Returns a long-to-long dictionary built from material ids and a pair of production and
        /// stock org ids.
        /// </summary>
        Dictionary<long, long> GetDesOrgMaterialIds(Context ctx, List<long> matarial, long prdOrgId, long stockOrgId);
        IOperationResult GetMOEntityData(Context ctx, CVAFilterOption filterOption);
        DynamicObjectCollection GetTargetBills(Context ctx, List<long> mtlIds);
        IOperationResult BuildFeedMtrlBill(Context ctx, CVAConvertOption convertOption);
        IOperationResult BuildReturnMtrlBill(Context ctx, CVAConvertOption convertOption);
    }

    public partial interface IFeedMtrlService
    {
        /// <summary>
        /// The feed, in-stock, return and pick services each offer entry-id lookups by MO entry ids
        /// or by production entry ids for transfer, and all of these return a
        /// DynamicObjectCollection.
        /// </summary>
        DynamicObjectCollection GetFeedEntryIdsByMoEntryIds(Context ctx, List<long> moEntryIdList);
        DynamicObjectCollection GetFeedEntryIdsByPrdEntryIdsForTransfer(Context ctx, List<long> prdEntryList);
        List<DynamicObject> GetPPBOMDatasByFeedData(Context ctx, List<DynamicObject> listBaseDatas, DynamicObject dataObject);
    }

    public partial interface IInStockService
    {
        DynamicObjectCollection GetInstockEntryIdsByMoEntryIds(Context ctx, List<long> moEntryIdList);
        /// <summary>
        /// Source row ids are strings here, the same as in IPickMtrlService.GetDatasByMOSendRowIds.
        /// </summary>
        DynamicObjectCollection GetDatasByMOSendRowIds(Context ctx, List<string> sourceRowIds);
        /// <summary>
        /// Returns serials as strings for one in-stock entry, given an MO bill type parameter
        /// object.
        /// </summary>
        List<string> GetCanScanSerials(Context ctx, DynamicObject instockEntry, DynamicObject moBillTypePara);
    }

    public partial interface IIssueMtrlQueryService
    {
        DynamicObjectCollection GetStockDatas(Context ctx, List<long> isktIds);
        /// <summary>
        /// inventoryIds are strings, unlike the long id lists taken by the neighbouring queries.
        /// </summary>
        DynamicObjectCollection GetReserveLinkDatas(Context ctx, List<string> inventoryIds);
        DynamicObjectCollection GetSourceAndTargetIdsByPickEntryIds(Context ctx, List<long> pickEntryIds);
        /// <summary>
        /// entryKey is a string passed together with the ppbom entry ids.
        /// </summary>
        DynamicObjectCollection GetPPBOMTabByPPBOMEntryIds(Context ctx, List<long> ppbomEntryIds, string entryKey);
        DynamicObjectCollection GetPickEntryIdsByPrdEntryIds(Context ctx, List<long> prdEntryList);
        DynamicObjectCollection GetPickDataByNoticeEntryIds(Context ctx, List<long> entryPkids);
        DynamicObjectCollection GetPpBomEntryData(Context ctx, List<long> entryPkids);
        List<DynamicObject> GetPickMtrlDatasByIssueEntryId(Context ctx, List<long> sumEntryIds);
        /// <summary>
        /// RecomputeIssueActPickedQty, UpdateIssueMtrlPickStaus and WriteBackWhenDeleteEntry all
        /// return void and receive only ids or rows besides the Context.
        /// </summary>
        void RecomputeIssueActPickedQty(Context ctx, List<long> updatePkIds, List<long> sumEntryIds);
        void UpdateIssueMtrlPickStaus(Context ctx, List<long> updatePkIds);
        void WriteBackWhenDeleteEntry(Context ctx, List<DynamicObject> delEntryDatas);
    }

    public partial interface IMoDirectSendingService
    {
        /// <summary>
        /// GetPickMtrlEntryItems takes a QueryPickParam, while the build and convert methods below
        /// take a BuildBillParam.
        /// </summary>
        List<DynamicObject> GetPickMtrlEntryItems(Context ctx, QueryPickParam queryParam);
        IOperationResult BuildPickMtrlAction(Context ctx, BuildBillParam paraBuildBill);
        IOperationResult BuildInStockAction(Context ctx, BuildBillParam formParam);
        DynamicObjectCollection GetTargetDataByBillConvertOnInStock(Context ctx, BuildBillParam param);
        List<DynamicObject> GetTargetDataByBillConvertOnPickMtrl(Context ctx, BuildBillParam item);
    }

    public partial interface IMoPriorityCalcService
    {
        /// <summary>
        /// succMos is passed by ref. The caller's variable must be assigned before the call, and
        /// the implementation may replace the list that the caller sees afterwards.
        /// </summary>
        IOperationResult CalcMo(Context ctx, List<long> validateMos, ref List<string> succMos);
    }

    public partial interface IMoReserveService
    {
        DynamicObjectCollection GetMrpPPBomDatas(Context ctx, List<DynamicObject> isSelectPPBOMDatas);
        DynamicObjectCollection GetPPBomEntryDatas(Context ctx, List<long> ppbomEntryIds);
        DynamicObjectCollection GetReserveLinkDatas(Context ctx, List<string> strPPbomeEntryIds);
        /// <summary>
        /// Returns a UnitConvert for each long key of the given rows, with a bool isBase passed
        /// alongside.
        /// </summary>
        Dictionary<long, UnitConvert> GetPPUnitConvertRateList(Context ctx, List<DynamicObject> datas, bool isBase);
        /// <summary>
        /// Returns a decimal from one ppbom entry and an input quantity.
        /// </summary>
        decimal CalMustQty(Context ctx, DynamicObject ppbomEntry, decimal qty);
        DynamicObjectCollection GetNeedDatasBySupplyData(Context ctx, List<DynamicObject> supplyDatas);
        /// <summary>
        /// Takes the supply rows together with a separate list of ppbom rows.
        /// </summary>
        List<DynamicObject> GetReserveLinkDatasBySupplyData(Context ctx, List<DynamicObject> supplyDatas, List<DynamicObject> ppbomDatas);
        void UpdatePPBomReserveType(Context ctx, List<long> ppbomEntryIds);
        /// <summary>
        /// GetMoDatas and GetPPBomDatas take the same PrdReserveOption input.
        /// </summary>
        IOperationResult GetMoDatas(Context ctx, PrdReserveOption prdOption);
        IOperationResult GetPPBomDatas(Context ctx, PrdReserveOption prdOption);
    }

    public partial interface IMoRptService
    {
        /// <summary>
        /// The serial lookups come in pairs: a plain one and a FromArchivedSerial one with the same
        /// parameters. A caller that needs both sources must call both.
        /// </summary>
        DynamicObjectCollection GetSerialStatusByMaAndOrg(Context ctx, List<long> orgIds, List<long> materialMasterIds);
        DynamicObjectCollection GetSerialStatusFromArchivedSerialByMaOrg(Context ctx, List<long> orgIds, List<long> materialMasterIds);
        /// <summary>
        /// bEntryKey is a bool switch passed with the target link ids.
        /// </summary>
        List<long> GetMoRptEntryIdsByMoEntryId(Context ctx, List<long> tragetLinkId, bool bEntryKey);
        DynamicObjectCollection GetSerialInfoFromPrdSerialMaster(Context ctx, List<long> orgIds, List<long> materialMasterIds);
        DynamicObjectCollection GetSerialStatus(Context ctx, List<long> orgIds, List<string> serialList, List<long> matIds);
        DynamicObjectCollection GetSerialStatusFromArchivedSerial(Context ctx, List<long> orgIds, List<string> serialList, List<long> matIds);
        DynamicObjectCollection GetSerialInfoForPrdTrace(Context ctx, List<long> orgIds, List<string> serialNos, List<long> materialMasterIds);
        DynamicObjectCollection GetMoRptSerialNos(Context ctx, List<long> materialIDList, List<string> serialNos);
    }

    public partial interface IMoSNService
    {
        DynamicObjectCollection GetMoSerialNos(Context ctx, List<long> listMatId, List<string> listSerialNo);
        DynamicObjectCollection GetSnManageInfo(Context ctx, List<long> materialIds, List<long> orgIds);
        /// <summary>
        /// Both DeleteSerialId methods take serial numbers grouped under long keys plus a single
        /// org id, and both return void.
        /// </summary>
        void DeleteSerialIdForCloseNoSave(Context ctx, Dictionary<long, List<string>> serialNos, long orgId);
        void DeleteSerialIdForPrdCloseNoSave(Context ctx, Dictionary<long, List<string>> serialNos, long orgId);
    }

    public partial interface IMoSchedulDetailService
    {
        IOperationResult GetMoScheduleDetailData(Context ctx, MoSchedulDetailOption options);
        /// <summary>
        /// Context is the last parameter here, after the row ids and the org id, so positional
        /// calls must follow that order.
        /// </summary>
        List<DynamicObject> GetCanNotCanceleRowId(List<string> scheduleRowIds, long orgId, Context ctx);
    }

    public partial interface IMoScheduleService
    {
        IOperationResult RunSchedule(Context ctx, DynamicObject clonedObj, OperateOption option);
        IOperationResult GetProgressRate(Context ctx, string computeId);
        DynamicObject GetRunExceptionObject(Context ctx, string computeId);
    }

    public partial interface IMoSchedulingService
    {
        /// <summary>
        /// Most IMoSchedulingService members take Context last. GetDailyLoad,
        /// DeleteReScheduledData, UpdateLockFieldInDB and EntryMappingFun take it first.
        /// </summary>
        IOperationResult GetMoEInfo4SchedulingTab(List<string> strMoEntryIdLst, long materialPushGroup, Context ctx);
        IOperationResult GetMoEInfo4ScheduledTab(long materialPushGroup, Context ctx);
        IOperationResult DoMoScheduling(MoSchedulingOption scheduleOption, Context ctx);
        DynamicObjectCollection GetDailyLoad(Context ctx, DateTime startDateTime, long productLine);
        /// <summary>
        /// Each tuple carries four long values, and the result maps a long key to a UnitConvert.
        /// </summary>
        Dictionary<long, UnitConvert> GetUnitConvertRate(List<Tuple<long, long, long, long>> materialInfoDic, Context ctx);
        /// <summary>
        /// Each dictionary value is an IGrouping with a long key, the type that LINQ GroupBy
        /// produces, which is why System.Linq is imported.
        /// </summary>
        IOperationResult DeleteReScheduledData(Context ctx, Dictionary<long, IGrouping<long, DynamicObject>> doCancelDict);
        /// <summary>
        /// lockCode is an int applied to the listed string row ids.
        /// </summary>
        void UpdateLockFieldInDB(Context ctx, List<string> holdOnRowIds, int lockCode);
        void EntryMappingFun(Context ctx, DynamicObject entitySchedulingOne, DynamicObject moSchTabCur, DynamicObject moSchDeTabCur, string entityKey);
    }

    public partial interface IMoveMtrlService
    {
        DynamicObjectCollection GetMaterialAndBomIdByMoEntryIds(Context ctx, List<long> parentRowMoEntryIds);
        DynamicObjectCollection GetSourceAndTargetIdsByReturnEntryIds(Context ctx, List<long> returnEntryIds);
        List<long> GetPPBOMEntryIdsByMoveMtrlEntryID(Context ctx, List<long> tragetLinkId, bool isSelectAll);
        DynamicObjectCollection GetSourceAndTargetIdsByPickMtrl(Context ctx, List<long> ids, bool selectRowsKeyOrBill);
        void RefreshCanMoveQtyAndMoveQty(Context ctx, DynamicObject dataObject);
        /// <summary>
        /// DoMoveMtrlWithReturn takes a BulkMoveMtrlParam. DrawPPBOM and DoMoveMtrl instead take a
        /// list of object key/value pairs and an int insert row index.
        /// </summary>
        IOperationResult DoMoveMtrlWithReturn(Context ctx, DynamicObject dataObject, BulkMoveMtrlParam bulkMoveMtrlParam);
        void DrawPPBOM(Context ctx, DynamicObject dataObject, List<KeyValuePair<object, object>> list, int insertRowIndex);
        void DoMoveMtrl(Context ctx, DynamicObject dataObject, List<KeyValuePair<object, object>> list, int insertRowIndex);
    }

    public partial interface IMulScheduleIssueService
    {
        IOperationResult GetMoScheduleDatas(Context ctx, MulScheduleIssueOption option);
    }

    public partial interface IMultiLineMoScheduleService
    {
        List<DynamicObject> GetMoScheduleDetailExecutedData(Context ctx, List<string> detailRowIds);
        DynamicObjectCollection GetMoScheduleAdjustData(MoLineScheduleAdjustOption moLineScheduleAdjustOption, Context ctx);
        /// <summary>
        /// reScheduleDate is a non-nullable DateTime, and Context again comes last.
        /// </summary>
        IOperationResult MoScheduledDelete(List<DynamicObject> selectRows, DateTime reScheduleDate, Context ctx);
        /// <summary>
        /// Takes the same dictionary shape as IMoSchedulingService.DeleteReScheduledData, plus an
        /// extra bool flag.
        /// </summary>
        IOperationResult DeleteReScheduledData(Context ctx, Dictionary<long, IGrouping<long, DynamicObject>> cancelDatas, bool flag);
        DynamicObjectCollection GetDailyLoad(Context ctx, DateTime currentDate, List<long> allRelationLineIds);
        /// <summary>
        /// Takes two DateTime inputs, a schedule date and a work date, besides the line ids.
        /// </summary>
        DynamicObjectCollection GetMoEInfo4Query(List<long> allRelationLineIds, Context ctx, DateTime scheduleDate, DateTime workDate);
        List<DynamicObject> GetLinesByQueryOption(MoSchedulDetailOption queryOption, Context ctx);
        IOperationResult GetMoEInfo4SchedulingTab(List<string> strMoEntryIdLst, Context ctx);
        List<long> GetLinesByMainMtrlId(List<long> materialIdLst, List<long> workShopIdLst, Context ctx);
        IOperationResult GetMoEInfo4ScheduledTab(List<long> lineIdLst, Context ctx);
        /// <summary>
        /// Has the same shape as IMoSchedulingService.UpdateLockFieldInDB: string row ids with an
        /// int status.
        /// </summary>
        void UpdateLockFieldInDB(Context ctx, List<string> rowIds, int lockStatus);
        DynamicObjectCollection MoDailyScheduleDetail(DailyScheduleDetailOption multiLineScheduleAdjustOpt, Context ctx);
        IOperationResult DoMoScheduling(MoSchedulingOption option, Context ctx);
        IOperationResult GetMoScheduleDatasForOnline(Context ctx, MulScheduleIssueOption option);
        DynamicObjectCollection GetMoEInfo4LineTab(List<long> allRelationLineIds, Context ctx);
    }

    public partial interface IPPBOGaldeRo
    {
        void SetReplaceGroupValue(Context ctx, List<DynamicObject> entryDatas);
        List<DynamicObject> RefreshInvetoryDatasForBackFlush(Context ctx, List<long> ppBomEntryIds);
        /// <summary>
        /// Takes ids in three forms: a long-to-list dictionary, ppbom ids and ppbom entry ids.
        /// </summary>
        DynamicObjectCollection GetPPBOMEntryDatas(Context ctx, Dictionary<long, List<long>> dicPPBOMIdS, List<long> ppbomIds, List<long> ppbomEntryIds);
        DynamicObjectCollection GetPPBOMCHEntryDatas(Context ctx, List<long> ppbomCHEntryIds);
        DynamicObjectCollection LoadPPBomData(Context ctx, List<long> entryIds);
        /// <summary>
        /// Returns the IDictionary&lt;long, long&gt; interface rather than a concrete Dictionary.
        /// </summary>
        IDictionary<long, long> GetPpBomInfo(Context ctx, List<long> moEntryIds);
        /// <summary>
        /// Takes FormMetadata and an entry key with the ppbom ids, and returns a list of longs.
        /// </summary>
        List<long> ValidatePpBomIsPush(Context ctx, FormMetadata metadata, string entryKey, List<long> ppbomIds);
        DynamicObjectCollection GetPPBomEntityForSort(Context ctx, List<long> pPBOMEntryIdesByMOEntryID);
        List<DynamicObject> GetBomDatas(Context ctx, List<long> ids);
        DynamicObjectCollection GetBaseWipInfo(Context ctx, List<long> ppbomEntryIds);
        /// <summary>
        /// The return type is written out in full, Enums.Enu_BOMChildType under
        /// IxbeNo.Core.MFG.EnumConst, and it is returned for a single ppbom entry id.
        /// </summary>
        IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMChildType GetMaterialType(Context ctx, long ppbomEntryId);
        /// <summary>
        /// Returns a single DynamicObject built from MO entry rows and one sub-row entry;
        /// isSkipLayer is a bool switch.
        /// </summary>
        DynamicObject AddExpandRToPPBOMEntrys(Context ctx, List<DynamicObject> moEntrys, DynamicObject subRowEntry, bool isSkipLayer);
    }

    public partial interface IPPBOMCalQtyService
    {
        /// <summary>
        /// row is an int index into dataObject, and the result is a decimal.
        /// </summary>
        decimal CalPickedQty(Context ctx, DynamicObject dataObject, int row);
        DynamicObject LoadMoData(Context ctx, long moEntryId);
    }

    public partial interface IPRDCommonService
    {
        /// <summary>
        /// Takes the table and entry table names as strings.
        /// IPRDMonEndTransferService.GetEntryIsForTansfer takes only the ids.
        /// </summary>
        DynamicObjectCollection GetEntryIsForTansfer(Context ctx, List<long> entryIds, string tableName, string entryTableName);
    }

    public partial interface IPRDInStkPickMtlService
    {
        IOperationResult GetInstkPickMtlPPBomData(Context ctx, InStkPickMtlOption param);
        IOperationResult GetInstkPickMtlData(Context ctx, InStkPickMtlOption param);
    }

    public partial interface IPRDMonEndTransferService
    {
        DynamicObjectCollection GetEntryIsForTansfer(Context ctx, List<long> entryIds);
        DynamicObjectCollection GetSourceAndTargetIdsByPickEntryIds(Context ctx, List<long> pickEntryIds);
        /// <summary>
        /// Returns a decimal for each long key, from MO ids and ppbom entry ids at a single
        /// transDate.
        /// </summary>
        Dictionary<long, decimal> GetRealQty(Context ctx, List<long> moids, List<long> ppBomEntryIds, DateTime transDate);
    }

    public partial interface IPRDSystemParaService
    {
        /// <summary>
        /// Takes four strings and returns a list of EnumItem.
        /// </summary>
        List<EnumItem> GetFReceiveTypeItems(Context ctx, string formId, string fieldKey, string fieldValue, string paraFormId);
}

    public partial interface IPickMtrlService
    {
        DynamicObjectCollection GetPickEntryIdsByPMFID(Context ctx, List<string> prepareMtrlFIDLst);
        List<long> GetPickEntryIdsBySrcBizEntryID(Context ctx, List<long> moveMtrlEntryIds);
        DynamicObjectCollection GetPickEntryIdsByPrdEntryIdsForTransfer(Context ctx, List<long> prdEntryList);
        DynamicObjectCollection GetDatasByMOSendRowIds(Context ctx, List<string> sourceRowIds);
        /// <summary>
        /// Returns a DynamicObject for the one passed in, whereas RefreshInvetoryDatas below takes
        /// a list and returns void.
        /// </summary>
        DynamicObject RefreshInvetoryDatasForUnSave(Context ctx, DynamicObject dataObject);
        DynamicObjectCollection GetInvDatas(Context ctx, PickMtrlInventoryRefreashOption pickMtrlInventoryRefreashOption);
        void RefreshInvetoryDatas(Context ctx, List<DynamicObject> d);
    }

    public partial interface IPrepareMtrlService
    {
        /// <summary>
        /// MatchAnaylseForPRDManage receives an IOperationResult and returns void.
        /// AsyncMatchAnalyse below takes the concrete OperationResult class and an OperateOption
        /// named threadOption.
        /// </summary>
        void MatchAnaylseForPRDManage(Context ctx, DynamicObject pmSchemeObj, IOperationResult result, OperateOption option);
        DynamicObjectCollection GetPPBOMEntryIdesByPMFID(Context ctx, List<long> targetBill);
        List<string> GetBillNoList(Context ctx, List<long> targetBill);
        void AsyncMatchAnalyse(Context ctx, DynamicObject dataObject, OperationResult operateResult, OperateOption threadOption);
    }

    public partial interface IProScheduleTrackService
    {
        /// <summary>
        /// GetMatchDatasByEntryIds and GetOrderDatas take the same ProScheduleTrackOption.
        /// </summary>
        List<DynamicObject> GetMatchDatasByEntryIds(Context ctx, ProScheduleTrackOption option);
        List<DynamicObject> GetOrderDatas(Context ctx, ProScheduleTrackOption option);
    }

    public partial interface IReturnMtrService
    {
        DynamicObjectCollection GetRetEntryIdsByMoEntryIds(Context ctx, List<long> moEntryIdList);
        List<long> GetReturnEntryIdsBySrcBizEntryID(Context ctx, List<long> moveMtrlEntryIds);
        DynamicObjectCollection GetRetEntryIdsByPrdEntryIdsForTransfer(Context ctx, List<long> prdEntryList);
        /// <summary>
        /// Has the same shape as IFeedMtrlService.GetPPBOMDatasByFeedData: a list of rows plus one
        /// data object.
        /// </summary>
        DynamicObjectCollection GetPPBOMDatasByReturnData(Context ctx, List<DynamicObject> selectMoDatas, DynamicObject dataObject);
    }

    public partial interface IScheduleReserveService
    {
        /// <summary>
        /// Has the same signature as IMulScheduleIssueService.GetMoScheduleDatas.
        /// </summary>
        IOperationResult GetMoScheduleDatas(Context ctx, MulScheduleIssueOption option);
    }

    public partial interface ISetOfFeedMtrService
    {
        /// <summary>
        /// GetPpBomInfo differs across services. Here it returns a DynamicObjectCollection and
        /// takes one bool; ISetOfPickMtrService returns a list with no bool;
        /// IWholeSetReturnMtrlService returns a list and takes two bools.
        /// </summary>
        DynamicObjectCollection GetPpBomInfo(Context ctx, List<long> moEntryIds, bool backFlushSupport);
        /// <summary>
        /// GetMoOrderInfo has the same signature on the set-of-feed, set-of-pick and
        /// whole-set-return services.
        /// </summary>
        IOperationResult GetMoOrderInfo(Context ctx, List<long> moEntryIdLst);
    }

    public partial interface ISetOfPickMtrService
    {
        IOperationResult GetMoOrderInfo(Context ctx, List<long> moEntryIdLst);
        /// <summary>
        /// Returns a decimal for each long key of the given MO entry ids.
        /// </summary>
        Dictionary<long, decimal> GetDefaultReinforceQty(Context ctx, List<long> moEntryIdLst);
        List<DynamicObject> GetPpBomInfo(Context ctx, List<long> moEntryIdLst);
    }

    public partial interface ISrcOrderScheduleService
    {
        DynamicObjectCollection GetSalesOrderScheduleDetail(Context ctx, SrcOScheQueryOption option);
        DynamicObjectCollection GetSrcOrderMaterialMasterId(Context ctx, List<string> srcBillNo);
        /// <summary>
        /// Takes source rows with a MemBomExpandOption and returns a list.
        /// </summary>
        List<DynamicObject> GetBomQueryForwardResult(Context ctx, List<DynamicObject> source, MemBomExpandOption memBomExpandOption);
        DynamicObjectCollection GetData4ValidateScheduledQty(Context ctx, List<string> scheduledRowIdsOld);
        /// <summary>
        /// Takes one line id, one material id and one date.
        /// </summary>
        DynamicObjectCollection GetDailyOutQty(Context ctx, long lineId, long materialId, DateTime date);
        DynamicObjectCollection MoDailyScheduleDetail(DailyScheduleDetailOption dailyScheDetailOpt, Context ctx);
    }

    public partial interface ITraceMtrlQueryService
    {
        /// <summary>
        /// Takes both a long id and a bill number string.
        /// </summary>
        IOperationResult GetTraceMtrlEntityData(Context ctx, long id, string billNo);
        /// <summary>
        /// Returns void and takes only a bill number besides the Context.
        /// </summary>
        void UpdateLackBillPushFlag(Context ctx, string billNo);
    }

    public partial interface IWholeSetReturnMtrlService
    {
        IOperationResult GetMoOrderInfo(Context ctx, List<long> moEntryIdLst);
        /// <summary>
        /// Takes two bools, supportBackFlush and supportReturnMtrl, with the MO entry ids.
        /// </summary>
        List<DynamicObject> GetPpBomInfo(Context ctx, List<long> moEntryIds, bool supportBackFlush, bool supportReturnMtrl);
    }
}

