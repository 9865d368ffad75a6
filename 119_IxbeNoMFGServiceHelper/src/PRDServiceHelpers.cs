// Static client helpers of 119 over the contracts (open the service, call, close); classes are partial, from 080's calls (types from 080's call sites).
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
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
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.Common;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PRD;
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

namespace IxbeNo.MFG.ServiceHelper
{
    public static partial class LicenseVerifierServiceHelper
    {
        /// <summary>080 Bill/MOBillList.BeforeOperation.cs:365</summary>
        public static void CheckWisdomWorkshop(Context ctx)
        {
            // Follows the same shape as every helper in this file. The generic type argument
            // selects which service MFGServiceFactory provides for ctx, and the same ctx is passed
            // on to the call.
            ILicenseVerifierService service = MFGServiceFactory.GetService<ILicenseVerifierService>(ctx);
            try
            {
                // No value comes back from CheckWisdomWorkshop. An exception raised by the service
                // propagates to the caller after the finally block has run.
                service.CheckWisdomWorkshop(ctx);
            }
            finally
            {
                // CloseService runs on both the normal path and the exception path. If GetService
                // throws first, the try is never entered and nothing is closed.
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class TaskProxyServiceHelper
    {
}
}

namespace IxbeNo.MFG.ServiceHelper.ENG
{
    public static partial class BOGaldeRoHelper
    {
        /// <summary>080 Bill/MOBillList.BarItemClicks.cs:121</summary>
        public static DynamicObject GetSimpleHighVersionBom(Context ctx, long materialid, long mainOrgId, long materialauxpropid)
        {
            // The three long ids go to IBOGaldeRo by position. Swapping materialid and mainOrgId
            // at a call site would still compile and would simply pass the other value.
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                // The DynamicObject is returned as the service gave it. This helper adds no null
                // check, so the caller must handle whatever the service returns when nothing
                // matches.
                return service.GetSimpleHighVersionBom(ctx, materialid, mainOrgId, materialauxpropid);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

}

    public static partial class CalendarServiceHelper
    {
        /// <summary>080 BasePPBOMCommonEdit.cs:795</summary>
        public static DynamicObjectCollection GetIsWorkDay(Context ctx, List<long> workShopIds, int ownerType, DateTime? date)
        {
            // Uses ICalendarService; like the other helpers, it keeps nothing between calls.
            ICalendarService service = MFGServiceFactory.GetService<ICalendarService>(ctx);
            try
            {
                // workShopIds, ownerType and the nullable date go through as given, including a
                // null date. No default date is filled in here.
                return service.GetIsWorkDay(ctx, workShopIds, ownerType, date);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class RouteServiceHelper
    {
        /// <summary>080 DynamicForm/MoBatchEditPlugIn.cs:541</summary>
        public static long GetDefaultRoutingId(Context ctx, long fOrgId, long fWorkShopId, long fMaterialId, long fBomVerId, long fAuxPropId, decimal fqty, DateTime fStartDate, string routingSource, string fBillTypeId, long fUnitID)
        {
            // Obtains IRouteService for ctx. The ten values after ctx are passed on strictly by
            // position, so same-typed neighbours such as the long ids or the three strings can be
            // swapped at a call site without a compile error.
            IRouteService service = MFGServiceFactory.GetService<IRouteService>(ctx);
            try
            {
                // The long routing id is returned as the service computed it. This helper does not
                // interpret it, and in particular does not treat zero specially.
                return service.GetDefaultRoutingId(ctx, fOrgId, fWorkShopId, fMaterialId, fBomVerId, fAuxPropId, fqty, fStartDate, routingSource, fBillTypeId, fUnitID);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SubStituteServiceHelper
    {
        /// <summary>080 BasePPBOMCommonEdit.cs:929</summary>
        public static void SetReplaceGroupValue(Context ctx, DynamicObjectCollection bomEntry)
        {
            // ISubStituteService here takes a DynamicObjectCollection.
            // PPBOGaldeRoHelper.SetReplaceGroupValue, further down, takes a List<DynamicObject>
            // and goes to a different service.
            ISubStituteService service = MFGServiceFactory.GetService<ISubStituteService>(ctx);
            try
            {
                // Nothing is returned. The caller keeps its own reference to bomEntry, so any
                // values the service sets on those rows are visible there after the call.
                service.SetReplaceGroupValue(ctx, bomEntry);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SubStituteViewServiceHelper
    {
        /// <summary>080 SubStituteSetterForPRD.cs:299</summary>
        public static IEnumerable<DynamicObject> GetSubstitueSchemeDataForOther(Context ctx, List<DynamicObject> rows, string formId)
        {
            // Obtains ISubStituteViewService; rows and formId are passed along unchanged.
            ISubStituteViewService service = MFGServiceFactory.GetService<ISubStituteViewService>(ctx);
            try
            {
                return service.GetSubstitueSchemeDataForOther(ctx, rows, formId);
            }
            finally
            {
                // The return statement has already produced the IEnumerable before this finally
                // block runs. The caller therefore enumerates the sequence only after CloseService
                // has been called.
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.PLN
{
    public static partial class PLNCommonServiceHelper
    {
        /// <summary>080 DynamicForm/MoReserve.SimAllocate.cs:266</summary>
        public static IOperationResult GetSupplyData(Context ctx, List<long> lstChildMtrlIds, List<long> lstDemandOrgIds, List<long> lstSupplyOrgIds, GetSupplyBillListOption supplyOption)
        {
            // Although the class is PLNCommonServiceHelper, the call goes to IMrpDSDataService.
            // The three id lists and supplyOption are passed along in this order.
            IMrpDSDataService service = MFGServiceFactory.GetService<IMrpDSDataService>(ctx);
            try
            {
                // The IOperationResult is returned unchanged. Success or failure is read from that
                // object and is not turned into an exception here.
                return service.GetSupplyData(ctx, lstChildMtrlIds, lstDemandOrgIds, lstSupplyOrgIds, supplyOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class ReserveLinkServiceHelper
    {
        /// <summary>080 DynamicForm/TraceMtrlForPcPlatformEdit.cs:360</summary>
        public static DynamicObject[] GetReserveLinkByType(Context ctx, List<OriBillInfo> srcBillInfo, IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveQueryType sourceType)
        {
            // This is another part of the partial ReserveLinkServiceHelper that also holds
            // GetAllRelationLink. It uses the same IReserveLinkQueryService, so queries filtered
            // by Enu_ReserveQueryType and unfiltered queries go to one interface.
            IReserveLinkQueryService service = MFGServiceFactory.GetService<IReserveLinkQueryService>(ctx);
            try
            {
                // The enum value is passed along without any range check, and the array the
                // service returns is handed back directly.
                return service.GetReserveLinkByType(ctx, srcBillInfo, sourceType);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.CreateReserveLink.cs:119</summary>
        public static ReserveOperationResult GetOrCreateReservelinkByPPbomEntry(Context ctx, string formId, DynamicObject ppbom, List<DynamicObject> ppbomEntryRow, OperateOption option)
        {
            // Creating or fetching links by PPBOM entry goes through the write-side
            // IReserveLinkService, the same interface that ReleaseReserveLinkAndCleanLinkLog uses.
            IReserveLinkService service = MFGServiceFactory.GetService<IReserveLinkService>(ctx);
            try
            {
                // formId, the ppbom header, the selected entry rows and the OperateOption are
                // passed along unchanged, and the ReserveOperationResult comes back as built by
                // the service.
                return service.GetOrCreateReservelinkByPPbomEntry(ctx, formId, ppbom, ppbomEntryRow, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.PRD
{
    public static partial class BackFlushServiceHelper
    {
        /// <summary>080 DynamicForm/BackFlushWork.cs:399</summary>
        public static bool ClearConflict(Context ctx)
        {
            // Each of the seven BackFlushServiceHelper methods obtains its own IBackFlushService,
            // and the class itself has no fields.
            IBackFlushService service = MFGServiceFactory.GetService<IBackFlushService>(ctx);
            try
            {
                // The bool from ClearConflict is returned unchanged. This helper attaches no
                // meaning to true or false beyond passing the value on.
                return service.ClearConflict(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/BackFlushWork.cs:467</summary>
        public static IOperationResult GetProgressRate(Context ctx, string taskId)
        {
            // The helper keeps no state between calls. The taskId string the caller supplies is
            // the only value linking this progress query to GetBackFlushData further down.
            IBackFlushService service = MFGServiceFactory.GetService<IBackFlushService>(ctx);
            try
            {
                // Progress comes back inside an IOperationResult that is returned as is, so a
                // caller that polls repeats the full open, call and close cycle on each poll.
                return service.GetProgressRate(ctx, taskId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/BackFlushWork.cs:691</summary>
        public static List<DynamicObject> GetDynamicObjectItems(Context ctx, SearchParam param)
        {
            // The SearchParam is forwarded unchanged. The returned List<DynamicObject> is the
            // service's own list, not a copy made here.
            IBackFlushService service = MFGServiceFactory.GetService<IBackFlushService>(ctx);
            try
            {
                return service.GetDynamicObjectItems(ctx, param);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/BackFlushWork.cs:801</summary>
        public static List<DynamicObject> GetReturnMtrlDynamicObjectItems(Context ctx, SearchParam searchParam)
        {
            // Takes the same SearchParam type as GetDynamicObjectItems, but the call goes to
            // GetReturnMtrlDynamicObjectItems.
            IBackFlushService service = MFGServiceFactory.GetService<IBackFlushService>(ctx);
            try
            {
                return service.GetReturnMtrlDynamicObjectItems(ctx, searchParam);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/BackFlushWork.cs:1234</summary>
        public static IOperationResult BackFlushReturnMtrl(Context ctx, BackFlushParam param)
        {
            // BackFlushReturnMtrl and GetBackFlushReturnData, below, both take a BackFlushParam.
            // This method returns an IOperationResult, while the data method returns rows.
            IBackFlushService service = MFGServiceFactory.GetService<IBackFlushService>(ctx);
            try
            {
                return service.BackFlushReturnMtrl(ctx, param);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/BackFlushWork.cs:1245</summary>
        public static List<DynamicObject> GetBackFlushReturnData(Context ctx, BackFlushParam param)
        {
            // Obtains a separate IBackFlushService from the one used by BackFlushReturnMtrl, even
            // when the same BackFlushParam is passed to both.
            IBackFlushService service = MFGServiceFactory.GetService<IBackFlushService>(ctx);
            try
            {
                return service.GetBackFlushReturnData(ctx, param);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/BackFlushWork.cs:1307</summary>
        public static List<DynamicObject> GetBackFlushData(Context ctx, BackFlushParam param, string taskId)
        {
            // taskId is the same kind of string that GetProgressRate takes. Ordering the two calls
            // is left to the caller; the helper does not enforce it.
            IBackFlushService service = MFGServiceFactory.GetService<IBackFlushService>(ctx);
            try
            {
                return service.GetBackFlushData(ctx, param, taskId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class CVAServiceHelper
    {
        /// <summary>080 Bill/CVAEdit.cs:745</summary>
        public static IOperationResult GetStockEntityData(Context ctx, CVAFilterOption filterOption)
        {
            // ICVAService is opened per call. GetStockEntityData and GetMOEntityData both take a
            // CVAFilterOption and differ only in the service method they reach.
            ICVAService service = MFGServiceFactory.GetService<ICVAService>(ctx);
            try
            {
                return service.GetStockEntityData(ctx, filterOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/CVAEdit.cs:938</summary>
        public static IOperationResult GetProMaterialIds(Context ctx, List<string> moEntryIds)
        {
            // The MO entry ids arrive as strings, not longs, and are passed along unconverted.
            ICVAService service = MFGServiceFactory.GetService<ICVAService>(ctx);
            try
            {
                return service.GetProMaterialIds(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/CVAEdit.cs:940</summary>
        public static Dictionary<long, long> GetDesOrgMaterialIds(Context ctx, List<long> matarial, long prdOrgId, long stockOrgId)
        {
            // matarial, prdOrgId and stockOrgId are passed by position. The two org ids are both
            // long, so swapping them compiles.
            ICVAService service = MFGServiceFactory.GetService<ICVAService>(ctx);
            try
            {
                // The Dictionary<long, long> is returned unchanged. On the caller's side, reading
                // a key the service did not add through the indexer throws KeyNotFoundException,
                // while TryGetValue does not.
                return service.GetDesOrgMaterialIds(ctx, matarial, prdOrgId, stockOrgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/CVAEdit.cs:1273</summary>
        public static IOperationResult GetMOEntityData(Context ctx, CVAFilterOption filterOption)
        {
            // Same CVAFilterOption type as GetStockEntityData, but the call goes to
            // GetMOEntityData on a freshly obtained service.
            ICVAService service = MFGServiceFactory.GetService<ICVAService>(ctx);
            try
            {
                return service.GetMOEntityData(ctx, filterOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/CVAEdit.cs:1405</summary>
        public static DynamicObjectCollection GetTargetBills(Context ctx, List<long> mtlIds)
        {
            // Takes the list of material ids and returns the DynamicObjectCollection from
            // GetTargetBills unchanged.
            ICVAService service = MFGServiceFactory.GetService<ICVAService>(ctx);
            try
            {
                return service.GetTargetBills(ctx, mtlIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/CVAEdit.cs:1520</summary>
        public static IOperationResult BuildFeedMtrlBill(Context ctx, CVAConvertOption convertOption)
        {
            // BuildFeedMtrlBill and BuildReturnMtrlBill share the CVAConvertOption type. Each
            // opens its own service, and the IOperationResult carries the outcome back.
            ICVAService service = MFGServiceFactory.GetService<ICVAService>(ctx);
            try
            {
                return service.BuildFeedMtrlBill(ctx, convertOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/CVAEdit.cs:1537</summary>
        public static IOperationResult BuildReturnMtrlBill(Context ctx, CVAConvertOption convertOption)
        {
            ICVAService service = MFGServiceFactory.GetService<ICVAService>(ctx);
            try
            {
                // Same input type as BuildFeedMtrlBill, directed to BuildReturnMtrlBill instead.
                return service.BuildReturnMtrlBill(ctx, convertOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class FeedMtrlServiceHelper
    {
        /// <summary>080 BaseControlEdit.cs:146</summary>
        public static DynamicObjectCollection GetFeedEntryIdsByMoEntryIds(Context ctx, List<long> moEntryIdList)
        {
            // IFeedMtrlService is opened per call. The MO entry ids are passed as longs, as they
            // are in InStockServiceHelper and ReturnMtrServiceHelper.
            IFeedMtrlService service = MFGServiceFactory.GetService<IFeedMtrlService>(ctx);
            try
            {
                return service.GetFeedEntryIdsByMoEntryIds(ctx, moEntryIdList);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 BaseControlList.cs:236</summary>
        public static DynamicObjectCollection GetFeedEntryIdsByPrdEntryIdsForTransfer(Context ctx, List<long> prdEntryList)
        {
            // Takes production entry ids for the transfer case; PickMtrlServiceHelper and
            // ReturnMtrServiceHelper have methods of the same shape.
            IFeedMtrlService service = MFGServiceFactory.GetService<IFeedMtrlService>(ctx);
            try
            {
                return service.GetFeedEntryIdsByPrdEntryIdsForTransfer(ctx, prdEntryList);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/FeedMtrlEdit.cs:1294</summary>
        public static List<DynamicObject> GetPPBOMDatasByFeedData(Context ctx, List<DynamicObject> listBaseDatas, DynamicObject dataObject)
        {
            // listBaseDatas and the dataObject are forwarded as the caller built them. The mirror
            // method on the return side is ReturnMtrServiceHelper.GetPPBOMDatasByReturnData.
            IFeedMtrlService service = MFGServiceFactory.GetService<IFeedMtrlService>(ctx);
            try
            {
                // Returns the List<DynamicObject> from GetPPBOMDatasByFeedData without filtering
                // or reordering it.
                return service.GetPPBOMDatasByFeedData(ctx, listBaseDatas, dataObject);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class InStockServiceHelper
    {
        /// <summary>080 BaseControlEdit.cs:154</summary>
        public static DynamicObjectCollection GetInstockEntryIdsByMoEntryIds(Context ctx, List<long> moEntryIdList)
        {
            // IInStockService is opened per call, and the MO entry ids are passed along as a
            // List<long>.
            IInStockService service = MFGServiceFactory.GetService<IInStockService>(ctx);
            try
            {
                return service.GetInstockEntryIdsByMoEntryIds(ctx, moEntryIdList);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoDirectSending.OpenBills.cs:75</summary>
        public static DynamicObjectCollection GetDatasByMOSendRowIds(Context ctx, List<string> sourceRowIds)
        {
            // PickMtrlServiceHelper has a method with this exact name and signature that goes to
            // IPickMtrlService. Which class is called decides which service answers.
            IInStockService service = MFGServiceFactory.GetService<IInStockService>(ctx);
            try
            {
                // sourceRowIds are strings and are passed along unconverted.
                return service.GetDatasByMOSendRowIds(ctx, sourceRowIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/InStockEdit.cs:257</summary>
        public static List<string> GetCanScanSerials(Context ctx, DynamicObject instockEntry, DynamicObject moBillTypePara)
        {
            // instockEntry and moBillTypePara are forwarded as given. The List<string> of serials
            // comes back unchanged, and an empty list is passed through as such.
            IInStockService service = MFGServiceFactory.GetService<IInStockService>(ctx);
            try
            {
                return service.GetCanScanSerials(ctx, instockEntry, moBillTypePara);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class IssueMtrlServiceHelper
    {
        /// <summary>080 DynamicForm/IssuePickQuery.Validation.cs:104</summary>
        public static DynamicObjectCollection GetStockDatas(Context ctx, List<long> isktIds)
        {
            // All eleven IssueMtrlServiceHelper methods go through IIssueMtrlQueryService,
            // including the ones that return nothing.
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                // isktIds is passed along as given, and the DynamicObjectCollection from
                // GetStockDatas is returned unchanged.
                return service.GetStockDatas(ctx, isktIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/IssuePickQuery.Validation.cs:105</summary>
        public static DynamicObjectCollection GetReserveLinkDatas(Context ctx, List<string> inventoryIds)
        {
            // MoReserveServiceHelper has a method with this same name and parameter type that goes
            // to IMoReserveService. This one uses IIssueMtrlQueryService.
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                return service.GetReserveLinkDatas(ctx, inventoryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PickMtrlEdit.cs:137</summary>
        public static DynamicObjectCollection GetSourceAndTargetIdsByPickEntryIds(Context ctx, List<long> pickEntryIds)
        {
            // PRDMonEndTransferServiceHelper.GetSourceAndTargetIdsByPickEntryIds has this
            // signature too but goes to IPRDMonEndTransferService.
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                return service.GetSourceAndTargetIdsByPickEntryIds(ctx, pickEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/IssueMtrlNoticeList.cs:82</summary>
        public static DynamicObjectCollection GetPPBOMTabByPPBOMEntryIds(Context ctx, List<long> ppbomEntryIds, string entryKey)
        {
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                // entryKey is a string passed along with the ids and is not checked here; the
                // collection comes back as is.
                return service.GetPPBOMTabByPPBOMEntryIds(ctx, ppbomEntryIds, entryKey);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/IssueMtrlNoticeList.cs:167</summary>
        public static DynamicObjectCollection GetPickEntryIdsByPrdEntryIds(Context ctx, List<long> prdEntryList)
        {
            // Maps production entry ids through GetPickEntryIdsByPrdEntryIds and returns the
            // service's collection unchanged.
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                return service.GetPickEntryIdsByPrdEntryIds(ctx, prdEntryList);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/IssueMtrlNoticeList.cs:233</summary>
        public static DynamicObjectCollection GetPickDataByNoticeEntryIds(Context ctx, List<long> entryPkids)
        {
            // GetPickDataByNoticeEntryIds and GetPpBomEntryData, below, take the same List<long>
            // type. A caller needing both makes two separate open, call and close cycles.
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                return service.GetPickDataByNoticeEntryIds(ctx, entryPkids);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/IssueMtrlNoticeList.cs:234</summary>
        public static DynamicObjectCollection GetPpBomEntryData(Context ctx, List<long> entryPkids)
        {
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                // Returns the PPBOM entry data collection unchanged.
                return service.GetPpBomEntryData(ctx, entryPkids);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/IssueMtrlNoticeList.cs:242</summary>
        public static List<DynamicObject> GetPickMtrlDatasByIssueEntryId(Context ctx, List<long> sumEntryIds)
        {
            // sumEntryIds is the same kind of list that RecomputeIssueActPickedQty receives as its
            // second argument.
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                return service.GetPickMtrlDatasByIssueEntryId(ctx, sumEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/IssueMtrlNoticeList.cs:342</summary>
        public static void RecomputeIssueActPickedQty(Context ctx, List<long> updatePkIds, List<long> sumEntryIds)
        {
            // RecomputeIssueActPickedQty returns nothing. The helper does nothing to group it with
            // UpdateIssueMtrlPickStaus below; each is its own cycle.
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                // updatePkIds and sumEntryIds are both List<long> and are passed by position, so
                // they can be swapped at a call site without a compile error.
                service.RecomputeIssueActPickedQty(ctx, updatePkIds, sumEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/IssueMtrlNoticeList.cs:343</summary>
        public static void UpdateIssueMtrlPickStaus(Context ctx, List<long> updatePkIds)
        {
            // Takes only the updatePkIds list and returns nothing.
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                service.UpdateIssueMtrlPickStaus(ctx, updatePkIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/IssueMtrlNoticeEdit.cs:274</summary>
        public static void WriteBackWhenDeleteEntry(Context ctx, List<DynamicObject> delEntryDatas)
        {
            // delEntryDatas is the caller's list of deleted entry rows, passed along unchanged.
            // Any write-back happens inside the service, since no value is returned.
            IIssueMtrlQueryService service = MFGServiceFactory.GetService<IIssueMtrlQueryService>(ctx);
            try
            {
                service.WriteBackWhenDeleteEntry(ctx, delEntryDatas);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MoDirectSendingServiceHelper
    {
        /// <summary>080 DynamicForm/MoDirectSending.PickMtrlMatch.cs:143</summary>
        public static List<DynamicObject> GetPickMtrlEntryItems(Context ctx, QueryPickParam queryParam)
        {
            // IMoDirectSendingService is opened per call, and the QueryPickParam is forwarded
            // unchanged.
            IMoDirectSendingService service = MFGServiceFactory.GetService<IMoDirectSendingService>(ctx);
            try
            {
                return service.GetPickMtrlEntryItems(ctx, queryParam);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoDirectSending.PickMtrlBills.cs:369</summary>
        public static IOperationResult BuildPickMtrlAction(Context ctx, BuildBillParam paraBuildBill)
        {
            // BuildPickMtrlAction and BuildInStockAction both take a BuildBillParam and return an
            // IOperationResult. The class does not coordinate the two.
            IMoDirectSendingService service = MFGServiceFactory.GetService<IMoDirectSendingService>(ctx);
            try
            {
                return service.BuildPickMtrlAction(ctx, paraBuildBill);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoDirectSending.StockInBills.cs:111</summary>
        public static IOperationResult BuildInStockAction(Context ctx, BuildBillParam formParam)
        {
            IMoDirectSendingService service = MFGServiceFactory.GetService<IMoDirectSendingService>(ctx);
            try
            {
                // Same parameter type as BuildPickMtrlAction; the call goes to BuildInStockAction.
                return service.BuildInStockAction(ctx, formParam);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoDirectSending.SourceBills.cs:475</summary>
        public static DynamicObjectCollection GetTargetDataByBillConvertOnInStock(Context ctx, BuildBillParam param)
        {
            // Returns a DynamicObjectCollection, while its counterpart
            // GetTargetDataByBillConvertOnPickMtrl below returns a List<DynamicObject>.
            IMoDirectSendingService service = MFGServiceFactory.GetService<IMoDirectSendingService>(ctx);
            try
            {
                return service.GetTargetDataByBillConvertOnInStock(ctx, param);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoDirectSending.OpenBills.cs:39</summary>
        public static List<DynamicObject> GetTargetDataByBillConvertOnPickMtrl(Context ctx, BuildBillParam item)
        {
            // The BuildBillParam named item is forwarded unchanged to
            // GetTargetDataByBillConvertOnPickMtrl.
            IMoDirectSendingService service = MFGServiceFactory.GetService<IMoDirectSendingService>(ctx);
            try
            {
                return service.GetTargetDataByBillConvertOnPickMtrl(ctx, item);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MoPriorityCalcServiceHelper
    {
        /// <summary>080 Bill/MOBillList.AfterOperation.cs:117</summary>
        public static IOperationResult CalcMo(Context ctx, List<long> validateMos, ref List<string> succMos)
        {
            // Obtains IMoPriorityCalcService. validateMos is passed by value, while succMos is
            // passed by ref.
            IMoPriorityCalcService service = MFGServiceFactory.GetService<IMoPriorityCalcService>(ctx);
            try
            {
                // Because succMos is forwarded with ref, any assignment the service makes to that
                // parameter replaces the caller's variable itself and not just its contents. The
                // caller's variable must be definitely assigned before the call.
                return service.CalcMo(ctx, validateMos, ref succMos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MoReserveServiceHelper
    {
        /// <summary>080 DynamicForm/MoReserve.SimAllocate.cs:98</summary>
        public static DynamicObjectCollection GetMrpPPBomDatas(Context ctx, List<DynamicObject> isSelectPPBOMDatas)
        {
            // All ten MoReserveServiceHelper methods open their own IMoReserveService.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                // isSelectPPBOMDatas is passed along unchanged, and the returned collection is
                // handed back as is.
                return service.GetMrpPPBomDatas(ctx, isSelectPPBOMDatas);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.NeedAndSupply.cs:39</summary>
        public static DynamicObjectCollection GetPPBomEntryDatas(Context ctx, List<long> ppbomEntryIds)
        {
            // Takes PPBOM entry ids as longs. GetReserveLinkDatas, below, takes the same kind of
            // ids as strings.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                return service.GetPPBomEntryDatas(ctx, ppbomEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.NeedAndSupply.cs:53</summary>
        public static DynamicObjectCollection GetReserveLinkDatas(Context ctx, List<string> strPPbomeEntryIds)
        {
            // Same name and parameter type as IssueMtrlServiceHelper.GetReserveLinkDatas, but this
            // one reaches IMoReserveService.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                return service.GetReserveLinkDatas(ctx, strPPbomeEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.NeedAndSupply.cs:65</summary>
        public static Dictionary<long, UnitConvert> GetPPUnitConvertRateList(Context ctx, List<DynamicObject> datas, bool isBase)
        {
            // Returns a Dictionary<long, UnitConvert>, the same value type as
            // MoSchedulingServiceHelper.GetUnitConvertRate. The isBase flag is passed along
            // without interpretation.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                return service.GetPPUnitConvertRateList(ctx, datas, isBase);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.NeedAndSupply.cs:80</summary>
        public static decimal CalMustQty(Context ctx, DynamicObject ppbomEntry, decimal qty)
        {
            // The decimal qty and the ppbomEntry row go to CalMustQty.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                // The decimal result is returned as computed by the service. There is no rounding
                // or bounds check in this helper.
                return service.CalMustQty(ctx, ppbomEntry, qty);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.SupplyFilters.cs:303</summary>
        public static DynamicObjectCollection GetNeedDatasBySupplyData(Context ctx, List<DynamicObject> supplyDatas)
        {
            // Takes supply rows and returns the need rows that the service derives from them.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                return service.GetNeedDatasBySupplyData(ctx, supplyDatas);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.ReserveLinks.cs:47</summary>
        public static List<DynamicObject> GetReserveLinkDatasBySupplyData(Context ctx, List<DynamicObject> supplyDatas, List<DynamicObject> ppbomDatas)
        {
            // supplyDatas and ppbomDatas are both List<DynamicObject>, so passing them in swapped
            // order compiles.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                return service.GetReserveLinkDatasBySupplyData(ctx, supplyDatas, ppbomDatas);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.CreateReserveLink.cs:242</summary>
        public static void UpdatePPBomReserveType(Context ctx, List<long> ppbomEntryIds)
        {
            // Returns nothing; the service receives only the entry ids.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                service.UpdatePPBomReserveType(ctx, ppbomEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.FillData.cs:130</summary>
        public static IOperationResult GetMoDatas(Context ctx, PrdReserveOption prdOption)
        {
            // GetMoDatas and GetPPBomDatas, below, take the same PrdReserveOption. Each call opens
            // a separate service.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                return service.GetMoDatas(ctx, prdOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoReserve.FillData.cs:188</summary>
        public static IOperationResult GetPPBomDatas(Context ctx, PrdReserveOption prdOption)
        {
            // Same option type as GetMoDatas; the call goes to GetPPBomDatas, and its
            // IOperationResult is returned unchanged.
            IMoReserveService service = MFGServiceFactory.GetService<IMoReserveService>(ctx);
            try
            {
                return service.GetPPBomDatas(ctx, prdOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MoRptServiceHelper
    {
        /// <summary>080 Bill/MoSNEdit.ValidateSerialNo.cs:196</summary>
        public static DynamicObjectCollection GetSerialStatusByMaAndOrg(Context ctx, List<long> orgIds, List<long> materialMasterIds)
        {
            // All eight MoRptServiceHelper methods go through IMoRptService.
            IMoRptService service = MFGServiceFactory.GetService<IMoRptService>(ctx);
            try
            {
                // orgIds and materialMasterIds are both List<long> and are forwarded by position.
                // GetSerialStatusFromArchivedSerialByMaOrg below takes the same pair.
                return service.GetSerialStatusByMaAndOrg(ctx, orgIds, materialMasterIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MoSNEdit.ValidateSerialNo.cs:242</summary>
        public static DynamicObjectCollection GetSerialStatusFromArchivedSerialByMaOrg(Context ctx, List<long> orgIds, List<long> materialMasterIds)
        {
            // The query against archived serials is a separate call. A caller needing both current
            // and archived status opens the service twice.
            IMoRptService service = MFGServiceFactory.GetService<IMoRptService>(ctx);
            try
            {
                return service.GetSerialStatusFromArchivedSerialByMaOrg(ctx, orgIds, materialMasterIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MOBillList.ConvertAndTrack.cs:257</summary>
        public static List<long> GetMoRptEntryIdsByMoEntryId(Context ctx, List<long> tragetLinkId, bool bEntryKey)
        {
            // tragetLinkId and the bEntryKey flag are passed along unchanged, and the List<long>
            // comes back as is.
            IMoRptService service = MFGServiceFactory.GetService<IMoRptService>(ctx);
            try
            {
                return service.GetMoRptEntryIdsByMoEntryId(ctx, tragetLinkId, bEntryKey);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PRDReportBillEdit.BatchFill.cs:48</summary>
        public static DynamicObjectCollection GetSerialInfoFromPrdSerialMaster(Context ctx, List<long> orgIds, List<long> materialMasterIds)
        {
            // Takes the same orgIds and materialMasterIds pair as GetSerialStatusByMaAndOrg; the
            // call goes to GetSerialInfoFromPrdSerialMaster.
            IMoRptService service = MFGServiceFactory.GetService<IMoRptService>(ctx);
            try
            {
                return service.GetSerialInfoFromPrdSerialMaster(ctx, orgIds, materialMasterIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MoSNEdit.CanSetSerialNo.cs:146</summary>
        public static DynamicObjectCollection GetSerialStatus(Context ctx, List<long> orgIds, List<string> serialList, List<long> matIds)
        {
            // orgIds, serialList and matIds are passed in this order. The two List<long> arguments
            // sit on either side of the List<string>.
            IMoRptService service = MFGServiceFactory.GetService<IMoRptService>(ctx);
            try
            {
                return service.GetSerialStatus(ctx, orgIds, serialList, matIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MoSNEdit.CanSetSerialNo.cs:149</summary>
        public static DynamicObjectCollection GetSerialStatusFromArchivedSerial(Context ctx, List<long> orgIds, List<string> serialList, List<long> matIds)
        {
            // Same parameters as GetSerialStatus; this call goes to the archived-serial lookup
            // instead.
            IMoRptService service = MFGServiceFactory.GetService<IMoRptService>(ctx);
            try
            {
                return service.GetSerialStatusFromArchivedSerial(ctx, orgIds, serialList, matIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MoSNEdit.CanSetSerialNo.cs:196</summary>
        public static DynamicObjectCollection GetSerialInfoForPrdTrace(Context ctx, List<long> orgIds, List<string> serialNos, List<long> materialMasterIds)
        {
            // serialNos is the only List<string>, between two List<long> arguments. All three are
            // forwarded by position.
            IMoRptService service = MFGServiceFactory.GetService<IMoRptService>(ctx);
            try
            {
                return service.GetSerialInfoForPrdTrace(ctx, orgIds, serialNos, materialMasterIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PRDReportBillEdit.CanSetSerialNo.cs:86</summary>
        public static DynamicObjectCollection GetMoRptSerialNos(Context ctx, List<long> materialIDList, List<string> serialNos)
        {
            // Takes material ids first and serial numbers second, which is the reverse of
            // MoSNServiceHelper.GetMoSerialNos in type order but not in meaning.
            IMoRptService service = MFGServiceFactory.GetService<IMoRptService>(ctx);
            try
            {
                return service.GetMoRptSerialNos(ctx, materialIDList, serialNos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MoSNServiceHelper
    {
        /// <summary>080 Bill/MoSNEdit.ValidateSerialNo.cs:150</summary>
        public static DynamicObjectCollection GetMoSerialNos(Context ctx, List<long> listMatId, List<string> listSerialNo)
        {
            // IMoSNService is opened per call, and listMatId and listSerialNo are passed along
            // unchanged.
            IMoSNService service = MFGServiceFactory.GetService<IMoSNService>(ctx);
            try
            {
                return service.GetMoSerialNos(ctx, listMatId, listSerialNo);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PRDReportBillEdit.Operations.cs:127</summary>
        public static DynamicObjectCollection GetSnManageInfo(Context ctx, List<long> materialIds, List<long> orgIds)
        {
            // materialIds comes before orgIds here, the opposite of the MoRptServiceHelper
            // methods. Both are List<long>, so the compiler will not catch a swap.
            IMoSNService service = MFGServiceFactory.GetService<IMoSNService>(ctx);
            try
            {
                return service.GetSnManageInfo(ctx, materialIds, orgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PRDReportBillEdit.Operations.cs:168</summary>
        public static void DeleteSerialIdForCloseNoSave(Context ctx, Dictionary<long, List<string>> serialNos, long orgId)
        {
            // The dictionary maps a long key to a list of serial strings and is forwarded as given
            // together with orgId.
            IMoSNService service = MFGServiceFactory.GetService<IMoSNService>(ctx);
            try
            {
                service.DeleteSerialIdForCloseNoSave(ctx, serialNos, orgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PRDReportBillEdit.Operations.cs:172</summary>
        public static void DeleteSerialIdForPrdCloseNoSave(Context ctx, Dictionary<long, List<string>> serialNos, long orgId)
        {
            // Identical signature to DeleteSerialIdForCloseNoSave; only the service method reached
            // differs.
            IMoSNService service = MFGServiceFactory.GetService<IMoSNService>(ctx);
            try
            {
                service.DeleteSerialIdForPrdCloseNoSave(ctx, serialNos, orgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MoSchedulDetailServiceHelper
    {
        /// <summary>080 DynamicForm/MoSchedulDetailRpt.cs:321</summary>
        public static IOperationResult GetMoScheduleDetailData(Context ctx, MoSchedulDetailOption options)
        {
            // The MoSchedulDetailOption is forwarded unchanged.
            // MultiLineMoScheduleServiceHelper.GetLinesByQueryOption accepts the same option type.
            IMoSchedulDetailService service = MFGServiceFactory.GetService<IMoSchedulDetailService>(ctx);
            try
            {
                return service.GetMoScheduleDetailData(ctx, options);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoSchedulDetailRpt.cs:847</summary>
        public static List<DynamicObject> GetCanNotCanceleRowId(List<string> scheduleRowIds, long orgId, Context ctx)
        {
            // ctx is the last parameter here, mirroring the service method's order. It is still
            // used first, to obtain the service.
            IMoSchedulDetailService service = MFGServiceFactory.GetService<IMoSchedulDetailService>(ctx);
            try
            {
                // scheduleRowIds, orgId and ctx go to GetCanNotCanceleRowId in the same order, and
                // the list of rows is returned unchanged.
                return service.GetCanNotCanceleRowId(scheduleRowIds, orgId, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MoScheduleServiceHelper
    {
        /// <summary>080 DynamicForm/MoSchedule.cs:361</summary>
        public static IOperationResult RunSchedule(Context ctx, DynamicObject clonedObj, OperateOption option)
        {
            // RunSchedule, GetProgressRate and GetRunExceptionObject each open their own
            // IMoScheduleService.
            IMoScheduleService service = MFGServiceFactory.GetService<IMoScheduleService>(ctx);
            try
            {
                // clonedObj and option are passed along unchanged. The returned IOperationResult
                // is the only value this helper gives back from the run.
                return service.RunSchedule(ctx, clonedObj, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoSchedule.cs:384</summary>
        public static IOperationResult GetProgressRate(Context ctx, string computeId)
        {
            // The computeId string is the only value this helper carries between RunSchedule, this
            // progress query and GetRunExceptionObject; calling them in order is up to the caller.
            IMoScheduleService service = MFGServiceFactory.GetService<IMoScheduleService>(ctx);
            try
            {
                return service.GetProgressRate(ctx, computeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoSchedule.cs:436</summary>
        public static DynamicObject GetRunExceptionObject(Context ctx, string computeId)
        {
            // Returns the DynamicObject from GetRunExceptionObject for the same computeId without
            // inspecting it.
            IMoScheduleService service = MFGServiceFactory.GetService<IMoScheduleService>(ctx);
            try
            {
                return service.GetRunExceptionObject(ctx, computeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MoSchedulingServiceHelper
    {
        /// <summary>080 DynamicForm/MoScheduling.cs:822</summary>
        public static IOperationResult GetMoEInfo4SchedulingTab(List<string> strMoEntryIdLst, long materialPushGroup, Context ctx)
        {
            // In this class ctx comes last in most signatures, matching IMoSchedulingService, and
            // is still used first to obtain the service.
            IMoSchedulingService service = MFGServiceFactory.GetService<IMoSchedulingService>(ctx);
            try
            {
                // materialPushGroup is passed along with the string entry ids. The
                // MultiLineMoScheduleServiceHelper method of the same name has no such argument.
                return service.GetMoEInfo4SchedulingTab(strMoEntryIdLst, materialPushGroup, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoScheduling.cs:864</summary>
        public static IOperationResult GetMoEInfo4ScheduledTab(long materialPushGroup, Context ctx)
        {
            // Takes only materialPushGroup and ctx, forwarded in that order.
            IMoSchedulingService service = MFGServiceFactory.GetService<IMoSchedulingService>(ctx);
            try
            {
                return service.GetMoEInfo4ScheduledTab(materialPushGroup, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoScheduling.cs:1196</summary>
        public static IOperationResult DoMoScheduling(MoSchedulingOption scheduleOption, Context ctx)
        {
            // MultiLineMoScheduleServiceHelper.DoMoScheduling takes the same MoSchedulingOption.
            // Which class is called decides which service runs the schedule.
            IMoSchedulingService service = MFGServiceFactory.GetService<IMoSchedulingService>(ctx);
            try
            {
                return service.DoMoScheduling(scheduleOption, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoScheduling.cs:1618</summary>
        public static DynamicObjectCollection GetDailyLoad(Context ctx, DateTime startDateTime, long productLine)
        {
            // startDateTime and a single productLine id are passed here. The multi-line
            // GetDailyLoad takes a list of line ids instead.
            IMoSchedulingService service = MFGServiceFactory.GetService<IMoSchedulingService>(ctx);
            try
            {
                return service.GetDailyLoad(ctx, startDateTime, productLine);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoScheduling.cs:1658</summary>
        public static Dictionary<long, UnitConvert> GetUnitConvertRate(List<Tuple<long, long, long, long>> materialInfoDic, Context ctx)
        {
            // Each Tuple<long, long, long, long> is passed as is; the helper does not read or
            // reorder the tuple items.
            IMoSchedulingService service = MFGServiceFactory.GetService<IMoSchedulingService>(ctx);
            try
            {
                return service.GetUnitConvertRate(materialInfoDic, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoScheduling.cs:1847</summary>
        public static IOperationResult DeleteReScheduledData(Context ctx, Dictionary<long, IGrouping<long, DynamicObject>> doCancelDict)
        {
            // The dictionary is keyed by long, and each value is an IGrouping<long, DynamicObject>
            // such as GroupBy produces. The helper forwards it without enumerating the groups.
            IMoSchedulingService service = MFGServiceFactory.GetService<IMoSchedulingService>(ctx);
            try
            {
                return service.DeleteReScheduledData(ctx, doCancelDict);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoScheduling.cs:1927</summary>
        public static void UpdateLockFieldInDB(Context ctx, List<string> holdOnRowIds, int lockCode)
        {
            // holdOnRowIds and lockCode are passed along unchanged. The int code is not
            // range-checked here.
            IMoSchedulingService service = MFGServiceFactory.GetService<IMoSchedulingService>(ctx);
            try
            {
                service.UpdateLockFieldInDB(ctx, holdOnRowIds, lockCode);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoScheduling.cs:1989</summary>
        public static void EntryMappingFun(Context ctx, DynamicObject entitySchedulingOne, DynamicObject moSchTabCur, DynamicObject moSchDeTabCur, string entityKey)
        {
            // The three DynamicObject arguments are passed by position, so mixing up
            // entitySchedulingOne, moSchTabCur and moSchDeTabCur would compile. entityKey is the
            // last argument.
            IMoSchedulingService service = MFGServiceFactory.GetService<IMoSchedulingService>(ctx);
            try
            {
                // Returns nothing; any mapping is done by the service on the objects passed in.
                service.EntryMappingFun(ctx, entitySchedulingOne, moSchTabCur, moSchDeTabCur, entityKey);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MoveMtrlServiceHelper
    {
        /// <summary>080 DynamicForm/BulkMoveMtrl.cs:59</summary>
        public static DynamicObjectCollection GetMaterialAndBomIdByMoEntryIds(Context ctx, List<long> parentRowMoEntryIds)
        {
            // All eight MoveMtrlServiceHelper methods use IMoveMtrlService, obtained fresh each
            // time.
            IMoveMtrlService service = MFGServiceFactory.GetService<IMoveMtrlService>(ctx);
            try
            {
                return service.GetMaterialAndBomIdByMoEntryIds(ctx, parentRowMoEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/ReturnMtrlList.cs:57</summary>
        public static DynamicObjectCollection GetSourceAndTargetIdsByReturnEntryIds(Context ctx, List<long> returnEntryIds)
        {
            // Takes return entry ids and returns the collection of source and target ids that the
            // service builds.
            IMoveMtrlService service = MFGServiceFactory.GetService<IMoveMtrlService>(ctx);
            try
            {
                return service.GetSourceAndTargetIdsByReturnEntryIds(ctx, returnEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MoveMtrlList.cs:54</summary>
        public static List<long> GetPPBOMEntryIdsByMoveMtrlEntryID(Context ctx, List<long> tragetLinkId, bool isSelectAll)
        {
            // The isSelectAll flag travels with the id list and is not interpreted here.
            IMoveMtrlService service = MFGServiceFactory.GetService<IMoveMtrlService>(ctx);
            try
            {
                return service.GetPPBOMEntryIdsByMoveMtrlEntryID(ctx, tragetLinkId, isSelectAll);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PickMtrlEdit.cs:99</summary>
        public static DynamicObjectCollection GetSourceAndTargetIdsByPickMtrl(Context ctx, List<long> ids, bool selectRowsKeyOrBill)
        {
            // ids and the selectRowsKeyOrBill flag are passed along, and the collection comes back
            // unchanged.
            IMoveMtrlService service = MFGServiceFactory.GetService<IMoveMtrlService>(ctx);
            try
            {
                return service.GetSourceAndTargetIdsByPickMtrl(ctx, ids, selectRowsKeyOrBill);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MoveMtrlEdit.cs:228</summary>
        public static void RefreshCanMoveQtyAndMoveQty(Context ctx, DynamicObject dataObject)
        {
            // Returns nothing. The caller's dataObject reference is the one passed in, so values
            // the service writes to it are visible after the call.
            IMoveMtrlService service = MFGServiceFactory.GetService<IMoveMtrlService>(ctx);
            try
            {
                service.RefreshCanMoveQtyAndMoveQty(ctx, dataObject);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MoveMtrlEdit.cs:627</summary>
        public static IOperationResult DoMoveMtrlWithReturn(Context ctx, DynamicObject dataObject, BulkMoveMtrlParam bulkMoveMtrlParam)
        {
            // dataObject and bulkMoveMtrlParam go to DoMoveMtrlWithReturn. Unlike DoMoveMtrl
            // below, this variant returns an IOperationResult.
            IMoveMtrlService service = MFGServiceFactory.GetService<IMoveMtrlService>(ctx);
            try
            {
                return service.DoMoveMtrlWithReturn(ctx, dataObject, bulkMoveMtrlParam);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MoveMtrlEdit.cs:727</summary>
        public static void DrawPPBOM(Context ctx, DynamicObject dataObject, List<KeyValuePair<object, object>> list, int insertRowIndex)
        {
            // DrawPPBOM and DoMoveMtrl have identical parameter lists. Neither returns a value,
            // and each reaches a different service method.
            IMoveMtrlService service = MFGServiceFactory.GetService<IMoveMtrlService>(ctx);
            try
            {
                // insertRowIndex is passed along as given; this helper does not check it against
                // the row count of dataObject.
                service.DrawPPBOM(ctx, dataObject, list, insertRowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MoveMtrlEdit.cs:733</summary>
        public static void DoMoveMtrl(Context ctx, DynamicObject dataObject, List<KeyValuePair<object, object>> list, int insertRowIndex)
        {
            // The list of object pairs and the row index are forwarded unchanged, exactly as in
            // DrawPPBOM.
            IMoveMtrlService service = MFGServiceFactory.GetService<IMoveMtrlService>(ctx);
            try
            {
                service.DoMoveMtrl(ctx, dataObject, list, insertRowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MulScheduleIssueServiceHelper
    {
        /// <summary>080 DynamicForm/MulScheduleIssue.cs:283</summary>
        public static IOperationResult GetMoScheduleDatas(Context ctx, MulScheduleIssueOption option)
        {
            // ScheduleReserveHelper.GetMoScheduleDatas and
            // MultiLineMoScheduleServiceHelper.GetMoScheduleDatasForOnline also take a
            // MulScheduleIssueOption, each going to its own service.
            IMulScheduleIssueService service = MFGServiceFactory.GetService<IMulScheduleIssueService>(ctx);
            try
            {
                return service.GetMoScheduleDatas(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MultiLineMoScheduleServiceHelper
    {
        /// <summary>080 MultiLineMoScheduling.ScheduleCancel.cs:182</summary>
        public static List<DynamicObject> GetMoScheduleDetailExecutedData(Context ctx, List<string> detailRowIds)
        {
            // All fourteen MultiLineMoScheduleServiceHelper methods open their own
            // IMultiLineMoScheduleService, and ctx sits last in many of them.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                // detailRowIds are strings and are passed along unchanged; the executed rows come
                // back as a List<DynamicObject>.
                return service.GetMoScheduleDetailExecutedData(ctx, detailRowIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoLineScheduleAdjust.cs:325</summary>
        public static DynamicObjectCollection GetMoScheduleAdjustData(MoLineScheduleAdjustOption moLineScheduleAdjustOption, Context ctx)
        {
            // The option is the first parameter and ctx the second, the same order as the service
            // method.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.GetMoScheduleAdjustData(moLineScheduleAdjustOption, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MultiLineMoScheduling.ReSchedule.cs:29</summary>
        public static IOperationResult MoScheduledDelete(List<DynamicObject> selectRows, DateTime reScheduleDate, Context ctx)
        {
            // selectRows, reScheduleDate and ctx go to MoScheduledDelete in this order. The
            // DateTime is forwarded as given.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.MoScheduledDelete(selectRows, reScheduleDate, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MultiLineMoScheduling.ReSchedule.cs:158</summary>
        public static IOperationResult DeleteReScheduledData(Context ctx, Dictionary<long, IGrouping<long, DynamicObject>> cancelDatas, bool flag)
        {
            // Same dictionary shape as MoSchedulingServiceHelper.DeleteReScheduledData, with an
            // extra bool flag that is passed along uninterpreted.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.DeleteReScheduledData(ctx, cancelDatas, flag);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MulLineScheduleQuery.cs:529</summary>
        public static DynamicObjectCollection GetDailyLoad(Context ctx, DateTime currentDate, List<long> allRelationLineIds)
        {
            // Takes a list of line ids, whereas MoSchedulingServiceHelper.GetDailyLoad takes a
            // single product line.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.GetDailyLoad(ctx, currentDate, allRelationLineIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MulLineScheduleQuery.cs:543</summary>
        public static DynamicObjectCollection GetMoEInfo4Query(List<long> allRelationLineIds, Context ctx, DateTime scheduleDate, DateTime workDate)
        {
            // ctx sits between the id list and two DateTime values here. scheduleDate and workDate
            // share a type, so swapping them compiles.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.GetMoEInfo4Query(allRelationLineIds, ctx, scheduleDate, workDate);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MulLineScheduleQuery.cs:613</summary>
        public static List<DynamicObject> GetLinesByQueryOption(MoSchedulDetailOption queryOption, Context ctx)
        {
            // Takes the same MoSchedulDetailOption as
            // MoSchedulDetailServiceHelper.GetMoScheduleDetailData, and returns rows as a
            // List<DynamicObject>.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.GetLinesByQueryOption(queryOption, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MultiLineMoScheduling.BindTabs.cs:221</summary>
        public static IOperationResult GetMoEInfo4SchedulingTab(List<string> strMoEntryIdLst, Context ctx)
        {
            // The multi-line form of GetMoEInfo4SchedulingTab, without the materialPushGroup
            // argument.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.GetMoEInfo4SchedulingTab(strMoEntryIdLst, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MultiLineMoScheduling.BindTabs.cs:338</summary>
        public static List<long> GetLinesByMainMtrlId(List<long> materialIdLst, List<long> workShopIdLst, Context ctx)
        {
            // materialIdLst and workShopIdLst are both List<long> and are forwarded by position.
            // The resulting line ids are returned as a List<long>.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.GetLinesByMainMtrlId(materialIdLst, workShopIdLst, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MultiLineMoScheduling.BindTabs.cs:349</summary>
        public static IOperationResult GetMoEInfo4ScheduledTab(List<long> lineIdLst, Context ctx)
        {
            // The line ids returned by GetLinesByMainMtrlId have the same type that this method
            // takes, so the two can be chained by the caller.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.GetMoEInfo4ScheduledTab(lineIdLst, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MultiLineMoScheduling.RowDoubleClick.cs:171</summary>
        public static void UpdateLockFieldInDB(Context ctx, List<string> rowIds, int lockStatus)
        {
            // rowIds and lockStatus are forwarded unchanged, as in the single-line
            // UpdateLockFieldInDB.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                service.UpdateLockFieldInDB(ctx, rowIds, lockStatus);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/DailyScheduleAdjust.cs:645</summary>
        public static DynamicObjectCollection MoDailyScheduleDetail(DailyScheduleDetailOption multiLineScheduleAdjustOpt, Context ctx)
        {
            // Uses the same DailyScheduleDetailOption type as
            // SrcOrderScheduleServiceHelper.MoDailyScheduleDetail, but reaches
            // IMultiLineMoScheduleService.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.MoDailyScheduleDetail(multiLineScheduleAdjustOpt, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MultiLineMoScheduling.ScheduleDetail.cs:80</summary>
        public static IOperationResult DoMoScheduling(MoSchedulingOption option, Context ctx)
        {
            // The multi-line counterpart of MoSchedulingServiceHelper.DoMoScheduling, with the
            // same option type and ctx last.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.DoMoScheduling(option, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/ScheduleOnline.cs:206</summary>
        public static IOperationResult GetMoScheduleDatasForOnline(Context ctx, MulScheduleIssueOption option)
        {
            // ctx comes first here, unlike most methods in this class. The option and the
            // IOperationResult pass through unchanged.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.GetMoScheduleDatasForOnline(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MultiLineMoScheduling.LineSchedule.cs:75</summary>
        public static DynamicObjectCollection GetMoEInfo4LineTab(List<long> allRelationLineIds, Context ctx)
        {
            // Takes the list of related line ids and returns the collection for the line tab.
            IMultiLineMoScheduleService service = MFGServiceFactory.GetService<IMultiLineMoScheduleService>(ctx);
            try
            {
                return service.GetMoEInfo4LineTab(allRelationLineIds, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PPBOGaldeRoHelper
    {
        /// <summary>080 SubStituteSetterForPRD.cs:277</summary>
        public static void SetReplaceGroupValue(Context ctx, List<DynamicObject> entryDatas)
        {
            // All thirteen PPBOGaldeRoHelper methods open their own IPPBOGaldeRo.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                // Takes a List<DynamicObject>, unlike SubStituteServiceHelper.SetReplaceGroupValue
                // which takes a collection. Nothing is returned.
                service.SetReplaceGroupValue(ctx, entryDatas);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/BackFlushWork.cs:1901</summary>
        public static List<DynamicObject> RefreshInvetoryDatasForBackFlush(Context ctx, List<long> ppBomEntryIds)
        {
            // ppBomEntryIds are passed along, and the refreshed rows come back as a
            // List<DynamicObject>.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.RefreshInvetoryDatasForBackFlush(ctx, ppBomEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/K3.Core.MFG.WIP.PlugIn.DynamicForm.PPBOMMQModify.cs:203</summary>
        public static DynamicObjectCollection GetPPBOMEntryDatas(Context ctx, Dictionary<long, List<long>> dicPPBOMIdS, List<long> ppbomIds, List<long> ppbomEntryIds)
        {
            // The dictionary maps a long key to a list of longs and is passed along with two
            // further id lists. All three go by position to the same service call.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.GetPPBOMEntryDatas(ctx, dicPPBOMIdS, ppbomIds, ppbomEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/K3.Core.MFG.WIP.PlugIn.DynamicForm.PPBOMMQModify.cs:207</summary>
        public static DynamicObjectCollection GetPPBOMCHEntryDatas(Context ctx, List<long> ppbomCHEntryIds)
        {
            // Takes only the ppbomCHEntryIds list and returns the collection unchanged.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.GetPPBOMCHEntryDatas(ctx, ppbomCHEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PrepareMtrlBillEdit.cs:861</summary>
        public static DynamicObjectCollection LoadPPBomData(Context ctx, List<long> entryIds)
        {
            // Loads PPBOM data for the given entry ids in a single service call.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.LoadPPBomData(ctx, entryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MOBillEdit.SplitAndLocks.cs:285</summary>
        public static IDictionary<long, long> GetPpBomInfo(Context ctx, List<long> moEntryIds)
        {
            // Returns an IDictionary<long, long> rather than a concrete Dictionary. Callers should
            // rely only on the interface members.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.GetPpBomInfo(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MOBillEdit.SplitAndLocks.cs:288</summary>
        public static List<long> ValidatePpBomIsPush(Context ctx, FormMetadata metadata, string entryKey, List<long> ppbomIds)
        {
            // metadata, entryKey and ppbomIds go to ValidatePpBomIsPush in this order, and the
            // List<long> it returns is handed back unchanged.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.ValidatePpBomIsPush(ctx, metadata, entryKey, ppbomIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MOBillEdit.NewAndCopy.cs:165</summary>
        public static DynamicObjectCollection GetPPBomEntityForSort(Context ctx, List<long> pPBOMEntryIdesByMOEntryID)
        {
            // The single id list is forwarded, and the rows come back in whatever order the
            // service produces; the helper does not sort them.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.GetPPBomEntityForSort(ctx, pPBOMEntryIdesByMOEntryID);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PPBOMList.cs:941</summary>
        public static List<DynamicObject> GetBomDatas(Context ctx, List<long> ids)
        {
            // ids is passed along unchanged, and the List<DynamicObject> is returned as is.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.GetBomDatas(ctx, ids);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MOMonEndTransferEdit.cs:672</summary>
        public static DynamicObjectCollection GetBaseWipInfo(Context ctx, List<long> ppbomEntryIds)
        {
            // Takes PPBOM entry ids and returns the collection from GetBaseWipInfo without change.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.GetBaseWipInfo(ctx, ppbomEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/ReturnMtrlEdit.cs:1010</summary>
        public static IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMChildType GetMaterialType(Context ctx, long ppbomEntryId)
        {
            // Returns an Enu_BOMChildType value. Because it is an enum, a value outside the
            // declared members can still be carried through unchanged.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.GetMaterialType(ctx, ppbomEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PPBOMEdit.cs:1350</summary>
        public static DynamicObject AddExpandRToPPBOMEntrys(Context ctx, List<DynamicObject> moEntrys, DynamicObject subRowEntry, bool isSkipLayer)
        {
            // moEntrys, subRowEntry and isSkipLayer are forwarded unchanged, and the single
            // DynamicObject from the service is returned.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                return service.AddExpandRToPPBOMEntrys(ctx, moEntrys, subRowEntry, isSkipLayer);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PPBOMCalQtyServiceHelper
    {
        /// <summary>080 BasePPBOMCommonEdit.cs:284</summary>
        public static decimal CalPickedQty(Context ctx, DynamicObject dataObject, int row)
        {
            // IPPBOMCalQtyService is opened per call. dataObject and the int row are forwarded,
            // and row is not range-checked here.
            IPPBOMCalQtyService service = MFGServiceFactory.GetService<IPPBOMCalQtyService>(ctx);
            try
            {
                // The decimal picked quantity is returned exactly as calculated by the service.
                return service.CalPickedQty(ctx, dataObject, row);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PPBOMEdit.cs:110</summary>
        public static DynamicObject LoadMoData(Context ctx, long moEntryId)
        {
            // A single long moEntryId selects the data, and the returned DynamicObject is not
            // checked for null here.
            IPPBOMCalQtyService service = MFGServiceFactory.GetService<IPPBOMCalQtyService>(ctx);
            try
            {
                return service.LoadMoData(ctx, moEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PRDCommonServiceHelper
    {
        /// <summary>080 Bill/ReturnMtrlList.cs:79</summary>
        public static DynamicObjectCollection GetEntryIsForTansfer(Context ctx, List<long> entryIds, string tableName, string entryTableName)
        {
            // tableName and entryTableName are plain strings passed along unchanged.
            // PRDMonEndTransferServiceHelper.GetEntryIsForTansfer has a two-argument form without
            // them.
            IPRDCommonService service = MFGServiceFactory.GetService<IPRDCommonService>(ctx);
            try
            {
                return service.GetEntryIsForTansfer(ctx, entryIds, tableName, entryTableName);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PRDInStkPickMtlServiceHelper
    {
        /// <summary>080 DynamicForm/InStkPickMtlQuery.cs:235</summary>
        public static IOperationResult GetInstkPickMtlPPBomData(Context ctx, InStkPickMtlOption param)
        {
            // GetInstkPickMtlPPBomData and GetInstkPickMtlData both take an InStkPickMtlOption,
            // and each opens its own service.
            IPRDInStkPickMtlService service = MFGServiceFactory.GetService<IPRDInStkPickMtlService>(ctx);
            try
            {
                return service.GetInstkPickMtlPPBomData(ctx, param);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/InStkPickMtlQuery.cs:549</summary>
        public static IOperationResult GetInstkPickMtlData(Context ctx, InStkPickMtlOption param)
        {
            // Same option type as GetInstkPickMtlPPBomData; the call goes to GetInstkPickMtlData.
            IPRDInStkPickMtlService service = MFGServiceFactory.GetService<IPRDInStkPickMtlService>(ctx);
            try
            {
                return service.GetInstkPickMtlData(ctx, param);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PRDMonEndTransferServiceHelper
    {
        /// <summary>080 Bill/MOMonEndTransferList.cs:60</summary>
        public static DynamicObjectCollection GetEntryIsForTansfer(Context ctx, List<long> entryIds)
        {
            // Takes only entry ids, unlike the four-argument
            // PRDCommonServiceHelper.GetEntryIsForTansfer.
            IPRDMonEndTransferService service = MFGServiceFactory.GetService<IPRDMonEndTransferService>(ctx);
            try
            {
                return service.GetEntryIsForTansfer(ctx, entryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PickMtrlEdit.cs:119</summary>
        public static DynamicObjectCollection GetSourceAndTargetIdsByPickEntryIds(Context ctx, List<long> pickEntryIds)
        {
            // Same name and signature as
            // IssueMtrlServiceHelper.GetSourceAndTargetIdsByPickEntryIds; this one reaches
            // IPRDMonEndTransferService.
            IPRDMonEndTransferService service = MFGServiceFactory.GetService<IPRDMonEndTransferService>(ctx);
            try
            {
                return service.GetSourceAndTargetIdsByPickEntryIds(ctx, pickEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MOMonEndTransferEdit.cs:371</summary>
        public static Dictionary<long, decimal> GetRealQty(Context ctx, List<long> moids, List<long> ppBomEntryIds, DateTime transDate)
        {
            // moids and ppBomEntryIds are both List<long> and go by position with transDate.
            IPRDMonEndTransferService service = MFGServiceFactory.GetService<IPRDMonEndTransferService>(ctx);
            try
            {
                // The Dictionary<long, decimal> is returned as built. Reading a key that is not
                // present through the indexer throws on the caller's side.
                return service.GetRealQty(ctx, moids, ppBomEntryIds, transDate);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PRDSystemParaServiceHelper
    {
        /// <summary>080 PRDSystemPara/PRDSystemParaEdit.cs:65</summary>
        public static List<EnumItem> GetFReceiveTypeItems(Context ctx, string formId, string fieldKey, string fieldValue, string paraFormId)
        {
            // formId, fieldKey, fieldValue and paraFormId are four strings passed by position, so
            // any two can be swapped without a compile error.
            IPRDSystemParaService service = MFGServiceFactory.GetService<IPRDSystemParaService>(ctx);
            try
            {
                // The List<EnumItem> from the service is returned unchanged.
                return service.GetFReceiveTypeItems(ctx, formId, fieldKey, fieldValue, paraFormId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

}

    public static partial class PickMtrlServiceHelper
    {
        /// <summary>080 BaseControlEdit.cs:193</summary>
        public static DynamicObjectCollection GetPickEntryIdsByPMFID(Context ctx, List<string> prepareMtrlFIDLst)
        {
            // All seven PickMtrlServiceHelper methods obtain IPickMtrlService per call. The
            // prepare-material ids here are strings.
            IPickMtrlService service = MFGServiceFactory.GetService<IPickMtrlService>(ctx);
            try
            {
                return service.GetPickEntryIdsByPMFID(ctx, prepareMtrlFIDLst);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 BaseControlEdit.cs:231</summary>
        public static List<long> GetPickEntryIdsBySrcBizEntryID(Context ctx, List<long> moveMtrlEntryIds)
        {
            // Takes move-material entry ids as longs and returns pick entry ids as a List<long>.
            // ReturnMtrServiceHelper.GetReturnEntryIdsBySrcBizEntryID has the same shape.
            IPickMtrlService service = MFGServiceFactory.GetService<IPickMtrlService>(ctx);
            try
            {
                return service.GetPickEntryIdsBySrcBizEntryID(ctx, moveMtrlEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 BaseControlList.cs:227</summary>
        public static DynamicObjectCollection GetPickEntryIdsByPrdEntryIdsForTransfer(Context ctx, List<long> prdEntryList)
        {
            // The transfer-case lookup by production entry ids, parallel to the feed and return
            // helpers.
            IPickMtrlService service = MFGServiceFactory.GetService<IPickMtrlService>(ctx);
            try
            {
                return service.GetPickEntryIdsByPrdEntryIdsForTransfer(ctx, prdEntryList);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoDirectSending.OpenBills.cs:121</summary>
        public static DynamicObjectCollection GetDatasByMOSendRowIds(Context ctx, List<string> sourceRowIds)
        {
            // Same signature as InStockServiceHelper.GetDatasByMOSendRowIds, but reaches
            // IPickMtrlService.
            IPickMtrlService service = MFGServiceFactory.GetService<IPickMtrlService>(ctx);
            try
            {
                return service.GetDatasByMOSendRowIds(ctx, sourceRowIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PickMtrlEdit.cs:366</summary>
        public static DynamicObject RefreshInvetoryDatasForUnSave(Context ctx, DynamicObject dataObject)
        {
            // Returns a DynamicObject, which may or may not be the same instance as dataObject;
            // the helper only passes on what the service returns.
            IPickMtrlService service = MFGServiceFactory.GetService<IPickMtrlService>(ctx);
            try
            {
                return service.RefreshInvetoryDatasForUnSave(ctx, dataObject);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PickMtrlEdit.cs:1368</summary>
        public static DynamicObjectCollection GetInvDatas(Context ctx, PickMtrlInventoryRefreashOption pickMtrlInventoryRefreashOption)
        {
            // The PickMtrlInventoryRefreashOption is forwarded unchanged, and the inventory
            // collection comes back as is.
            IPickMtrlService service = MFGServiceFactory.GetService<IPickMtrlService>(ctx);
            try
            {
                return service.GetInvDatas(ctx, pickMtrlInventoryRefreashOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PickMtrlList.cs:277</summary>
        public static void RefreshInvetoryDatas(Context ctx, List<DynamicObject> d)
        {
            // Returns nothing. The list d is the caller's own, so any rows the service updates in
            // place are seen by the caller.
            IPickMtrlService service = MFGServiceFactory.GetService<IPickMtrlService>(ctx);
            try
            {
                service.RefreshInvetoryDatas(ctx, d);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PrepareMtrlServiceHelper
    {
        /// <summary>080 DynamicForm/PMAnalysePlatformEdit.cs:576</summary>
        public static void MatchAnaylseForPRDManage(Context ctx, DynamicObject pmSchemeObj, IOperationResult result, OperateOption option)
        {
            // MatchAnaylseForPRDManage returns nothing. The caller keeps its reference to result,
            // so whatever the service records there remains readable after the call.
            IPrepareMtrlService service = MFGServiceFactory.GetService<IPrepareMtrlService>(ctx);
            try
            {
                service.MatchAnaylseForPRDManage(ctx, pmSchemeObj, result, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PrepareMtrlBillList.cs:85</summary>
        public static DynamicObjectCollection GetPPBOMEntryIdesByPMFID(Context ctx, List<long> targetBill)
        {
            // GetPPBOMEntryIdesByPMFID and GetBillNoList both take targetBill as a List<long>. A
            // caller needing both makes two separate calls.
            IPrepareMtrlService service = MFGServiceFactory.GetService<IPrepareMtrlService>(ctx);
            try
            {
                return service.GetPPBOMEntryIdesByPMFID(ctx, targetBill);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/PrepareMtrlBillList.cs:86</summary>
        public static List<string> GetBillNoList(Context ctx, List<long> targetBill)
        {
            // Returns the List<string> of bill numbers as produced by the service.
            IPrepareMtrlService service = MFGServiceFactory.GetService<IPrepareMtrlService>(ctx);
            try
            {
                return service.GetBillNoList(ctx, targetBill);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/MatchAnalyseBillEdit.cs:720</summary>
        public static void AsyncMatchAnalyse(Context ctx, DynamicObject dataObject, OperationResult operateResult, OperateOption threadOption)
        {
            // Despite the method's name, this helper waits only for the call to return.
            // CloseService runs as soon as AsyncMatchAnalyse returns or throws.
            IPrepareMtrlService service = MFGServiceFactory.GetService<IPrepareMtrlService>(ctx);
            try
            {
                // Takes a concrete OperationResult rather than the IOperationResult used
                // elsewhere, plus the OperateOption, all passed along unchanged.
                service.AsyncMatchAnalyse(ctx, dataObject, operateResult, threadOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class ProScheduleTrackServiceHelper
    {
        /// <summary>080 DynamicForm/ProScheduleTrack.cs:1236</summary>
        public static List<DynamicObject> GetMatchDatasByEntryIds(Context ctx, ProScheduleTrackOption option)
        {
            // GetMatchDatasByEntryIds and GetOrderDatas share the ProScheduleTrackOption type, and
            // each opens its own service.
            IProScheduleTrackService service = MFGServiceFactory.GetService<IProScheduleTrackService>(ctx);
            try
            {
                return service.GetMatchDatasByEntryIds(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/ProScheduleTrack.cs:1290</summary>
        public static List<DynamicObject> GetOrderDatas(Context ctx, ProScheduleTrackOption option)
        {
            // Same option type; the call goes to GetOrderDatas and returns a List<DynamicObject>.
            IProScheduleTrackService service = MFGServiceFactory.GetService<IProScheduleTrackService>(ctx);
            try
            {
                return service.GetOrderDatas(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class ReturnMtrServiceHelper
    {
        /// <summary>080 BaseControlEdit.cs:150</summary>
        public static DynamicObjectCollection GetRetEntryIdsByMoEntryIds(Context ctx, List<long> moEntryIdList)
        {
            // IReturnMtrService is opened per call. The MO entry id lookup parallels the FeedMtrl
            // and InStock helpers.
            IReturnMtrService service = MFGServiceFactory.GetService<IReturnMtrService>(ctx);
            try
            {
                return service.GetRetEntryIdsByMoEntryIds(ctx, moEntryIdList);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 BaseControlEdit.cs:235</summary>
        public static List<long> GetReturnEntryIdsBySrcBizEntryID(Context ctx, List<long> moveMtrlEntryIds)
        {
            // Same shape as PickMtrlServiceHelper.GetPickEntryIdsBySrcBizEntryID, returning return
            // entry ids instead.
            IReturnMtrService service = MFGServiceFactory.GetService<IReturnMtrService>(ctx);
            try
            {
                return service.GetReturnEntryIdsBySrcBizEntryID(ctx, moveMtrlEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 BaseControlList.cs:218</summary>
        public static DynamicObjectCollection GetRetEntryIdsByPrdEntryIdsForTransfer(Context ctx, List<long> prdEntryList)
        {
            // The transfer lookup for return entries takes production entry ids and returns the
            // collection unchanged.
            IReturnMtrService service = MFGServiceFactory.GetService<IReturnMtrService>(ctx);
            try
            {
                return service.GetRetEntryIdsByPrdEntryIdsForTransfer(ctx, prdEntryList);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 Bill/ReturnMtrlEdit.cs:1371</summary>
        public static DynamicObjectCollection GetPPBOMDatasByReturnData(Context ctx, List<DynamicObject> selectMoDatas, DynamicObject dataObject)
        {
            // The return-side mirror of FeedMtrlServiceHelper.GetPPBOMDatasByFeedData, except that
            // it returns a DynamicObjectCollection.
            IReturnMtrService service = MFGServiceFactory.GetService<IReturnMtrService>(ctx);
            try
            {
                return service.GetPPBOMDatasByReturnData(ctx, selectMoDatas, dataObject);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class ScheduleReserveHelper
    {
        /// <summary>080 DynamicForm/ScheduleReserve.cs:312</summary>
        public static IOperationResult GetMoScheduleDatas(Context ctx, MulScheduleIssueOption option)
        {
            // Uses IScheduleReserveService with the same MulScheduleIssueOption type as
            // MulScheduleIssueServiceHelper.GetMoScheduleDatas.
            IScheduleReserveService service = MFGServiceFactory.GetService<IScheduleReserveService>(ctx);
            try
            {
                return service.GetMoScheduleDatas(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SetOfFeedMtrServiceHelper
    {
        /// <summary>080 DynamicForm/SetOfFeedMtr.cs:122</summary>
        public static DynamicObjectCollection GetPpBomInfo(Context ctx, List<long> moEntryIds, bool backFlushSupport)
        {
            // The backFlushSupport flag is passed along with the entry ids, and the collection
            // comes back as is.
            ISetOfFeedMtrService service = MFGServiceFactory.GetService<ISetOfFeedMtrService>(ctx);
            try
            {
                return service.GetPpBomInfo(ctx, moEntryIds, backFlushSupport);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/SetOfFeedMtr.cs:369</summary>
        public static IOperationResult GetMoOrderInfo(Context ctx, List<long> moEntryIdLst)
        {
            // SetOfFeedMtr, SetOfPickMtr and WholeSetReturnMtrl each expose GetMoOrderInfo with
            // this signature, each reaching its own service.
            ISetOfFeedMtrService service = MFGServiceFactory.GetService<ISetOfFeedMtrService>(ctx);
            try
            {
                return service.GetMoOrderInfo(ctx, moEntryIdLst);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SetOfPickMtrServiceHelper
    {
        /// <summary>080 DynamicForm/WholeSetPickMtrl.cs:199</summary>
        public static IOperationResult GetMoOrderInfo(Context ctx, List<long> moEntryIdLst)
        {
            // ISetOfPickMtrService is opened per call, and the entry ids are passed along
            // unchanged.
            ISetOfPickMtrService service = MFGServiceFactory.GetService<ISetOfPickMtrService>(ctx);
            try
            {
                return service.GetMoOrderInfo(ctx, moEntryIdLst);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/WholeSetPickMtrl.cs:222</summary>
        public static Dictionary<long, decimal> GetDefaultReinforceQty(Context ctx, List<long> moEntryIdLst)
        {
            // Returns a Dictionary<long, decimal>. A missing key read with the indexer throws, so
            // TryGetValue suits ids the service may not have included.
            ISetOfPickMtrService service = MFGServiceFactory.GetService<ISetOfPickMtrService>(ctx);
            try
            {
                return service.GetDefaultReinforceQty(ctx, moEntryIdLst);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/WholeSetPickMtrl.cs:377</summary>
        public static List<DynamicObject> GetPpBomInfo(Context ctx, List<long> moEntryIdLst)
        {
            // Takes only the entry ids, unlike SetOfFeedMtr's GetPpBomInfo, which also takes a
            // flag.
            ISetOfPickMtrService service = MFGServiceFactory.GetService<ISetOfPickMtrService>(ctx);
            try
            {
                return service.GetPpBomInfo(ctx, moEntryIdLst);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SrcOrderScheduleServiceHelper
    {
        /// <summary>080 DynamicForm/SrcOrderScheduleQuery.cs:315</summary>
        public static DynamicObjectCollection GetSalesOrderScheduleDetail(Context ctx, SrcOScheQueryOption option)
        {
            // ISrcOrderScheduleService is opened per call, and the SrcOScheQueryOption is
            // forwarded unchanged.
            ISrcOrderScheduleService service = MFGServiceFactory.GetService<ISrcOrderScheduleService>(ctx);
            try
            {
                return service.GetSalesOrderScheduleDetail(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/SrcOrderScheduleQuery.cs:329</summary>
        public static DynamicObjectCollection GetSrcOrderMaterialMasterId(Context ctx, List<string> srcBillNo)
        {
            // srcBillNo is a list of strings and is passed along unchanged.
            ISrcOrderScheduleService service = MFGServiceFactory.GetService<ISrcOrderScheduleService>(ctx);
            try
            {
                return service.GetSrcOrderMaterialMasterId(ctx, srcBillNo);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/SrcOrderScheduleQuery.cs:340</summary>
        public static List<DynamicObject> GetBomQueryForwardResult(Context ctx, List<DynamicObject> source, MemBomExpandOption memBomExpandOption)
        {
            // source and memBomExpandOption are forwarded unchanged, and the List<DynamicObject>
            // from GetBomQueryForwardResult is returned.
            ISrcOrderScheduleService service = MFGServiceFactory.GetService<ISrcOrderScheduleService>(ctx);
            try
            {
                return service.GetBomQueryForwardResult(ctx, source, memBomExpandOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/DailyScheduleAdjust.cs:542</summary>
        public static DynamicObjectCollection GetData4ValidateScheduledQty(Context ctx, List<string> scheduledRowIdsOld)
        {
            // Takes the old scheduled row ids as strings and returns the validation data
            // collection.
            ISrcOrderScheduleService service = MFGServiceFactory.GetService<ISrcOrderScheduleService>(ctx);
            try
            {
                return service.GetData4ValidateScheduledQty(ctx, scheduledRowIdsOld);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoDailyScheduleDetail.cs:124</summary>
        public static DynamicObjectCollection GetDailyOutQty(Context ctx, long lineId, long materialId, DateTime date)
        {
            // lineId and materialId are both long and are forwarded by position with date, so
            // swapping the two ids compiles.
            ISrcOrderScheduleService service = MFGServiceFactory.GetService<ISrcOrderScheduleService>(ctx);
            try
            {
                return service.GetDailyOutQty(ctx, lineId, materialId, date);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/MoDailyScheduleDetail.cs:223</summary>
        public static DynamicObjectCollection MoDailyScheduleDetail(DailyScheduleDetailOption dailyScheDetailOpt, Context ctx)
        {
            // Same option type and ctx-last order as
            // MultiLineMoScheduleServiceHelper.MoDailyScheduleDetail, but reaches
            // ISrcOrderScheduleService.
            ISrcOrderScheduleService service = MFGServiceFactory.GetService<ISrcOrderScheduleService>(ctx);
            try
            {
                return service.MoDailyScheduleDetail(dailyScheDetailOpt, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class TraceMtrlQueryServiceHelper
    {
        /// <summary>080 DynamicForm/TraceMaterialQuery.cs:199</summary>
        public static IOperationResult GetTraceMtrlEntityData(Context ctx, long id, string billNo)
        {
            // id and billNo are forwarded unchanged, and the IOperationResult from the trace query
            // is returned as is.
            ITraceMtrlQueryService service = MFGServiceFactory.GetService<ITraceMtrlQueryService>(ctx);
            try
            {
                return service.GetTraceMtrlEntityData(ctx, id, billNo);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/TraceMaterialQuery.cs:272</summary>
        public static void UpdateLackBillPushFlag(Context ctx, string billNo)
        {
            // Only billNo is passed, and nothing is returned.
            ITraceMtrlQueryService service = MFGServiceFactory.GetService<ITraceMtrlQueryService>(ctx);
            try
            {
                service.UpdateLackBillPushFlag(ctx, billNo);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class WholeSetReturnMtrlServiceHelper
    {
        /// <summary>080 DynamicForm/WholeSetReturnMtrl.cs:205</summary>
        public static IOperationResult GetMoOrderInfo(Context ctx, List<long> moEntryIdLst)
        {
            // IWholeSetReturnMtrlService is opened per call, with the same GetMoOrderInfo
            // signature as the set-of helpers.
            IWholeSetReturnMtrlService service = MFGServiceFactory.GetService<IWholeSetReturnMtrlService>(ctx);
            try
            {
                return service.GetMoOrderInfo(ctx, moEntryIdLst);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 DynamicForm/WholeSetReturnMtrl.cs:358</summary>
        public static List<DynamicObject> GetPpBomInfo(Context ctx, List<long> moEntryIds, bool supportBackFlush, bool supportReturnMtrl)
        {
            // supportBackFlush and supportReturnMtrl are adjacent bools, so swapping them at a
            // call site compiles. Both are forwarded unchanged.
            IWholeSetReturnMtrlService service = MFGServiceFactory.GetService<IWholeSetReturnMtrlService>(ctx);
            try
            {
                return service.GetPpBomInfo(ctx, moEntryIds, supportBackFlush, supportReturnMtrl);
            }
            finally
            {
                // As in every helper here, CloseService runs before the result or exception
                // reaches the caller.
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

