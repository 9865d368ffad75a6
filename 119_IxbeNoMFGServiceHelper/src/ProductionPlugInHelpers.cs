// Static client helpers of 119 over 056's contracts (open the service, call, close),
// one wrapper per contract method of the name 080 calls (all its overloads).
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.SFC.ParamOption;
using IxbeNo.Core.MFG.SFC.SFCStruct;
using IxbeNo.Core.MFG.SFC;
using IxbeNo.Core.MFG.SUB;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.Common;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.QM;
using IxbeNo.MFG.Contracts.SFC;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;
using Kingdee.BOS;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System;
using enumBillStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus;
using enumMoStatus = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.ServiceHelper.ENG
{
    /// <summary>Client helper over IBomQueryService (080's calls).</summary>
    public static partial class BomQueryServiceHelper
    {
        /// <summary>
        /// Every helper below has the same shape. It gets a contract instance from
        /// MFGServiceFactory for the given Context and passes the arguments on unchanged, with ctx
        /// placed first. It then closes the instance in a finally block. This one passes lstBomId
        /// through and returns the service's list without touching it.
        /// </summary>
        public static List<DynamicObject> GetBomCobyDataContainNote(Context ctx, List<long> lstBomId)
        {
            // The same ctx is used to get the service and as the first argument of the call, so
            // one helper call cannot mix two contexts.
            IBomQueryService service = MFGServiceFactory.GetService<IBomQueryService>(ctx);
            // The instance is obtained before try, so if GetService itself throws, the finally
            // block never runs and CloseService is not called for it.
            try
            {
                return service.GetBomCobyDataContainNote(ctx, lstBomId);
            }
            finally
            {
                // This runs whether the call returns or throws, so the instance is released on
                // both paths. An exception from the service still reaches the caller after the
                // close, because finally does not swallow it.
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.PLN
{
    /// <summary>Client helper over IPlanForecastService (080's calls).</summary>
    public static partial class PlanForecastServiceHelper
    {
        /// <summary>
        /// This overload takes one material id. C# picks it for a long argument; a List&lt;long&gt;
        /// argument binds to the dictionary overload below instead.
        /// </summary>
        public static DynamicObject GetMaterialPlanStratgy(Context ctx, long MaterialId)
        {
            IPlanForecastService service = MFGServiceFactory.GetService<IPlanForecastService>(ctx);
            try
            {
                return service.GetMaterialPlanStratgy(ctx, MaterialId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the list overload. The helper neither checks MaterialIds for null, empty or
        /// duplicate values nor shapes the result: the Dictionary&lt;long, DynamicObject&gt; comes
        /// straight from the service.
        /// </summary>
        public static Dictionary<long, DynamicObject> GetMaterialPlanStratgy(Context ctx, List<long> MaterialIds)
        {
            IPlanForecastService service = MFGServiceFactory.GetService<IPlanForecastService>(ctx);
            try
            {
                return service.GetMaterialPlanStratgy(ctx, MaterialIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over IPriorityCalcService (080's calls).</summary>
    public static partial class PriorityCalcServiceHelper
    {
        /// <summary>
        /// This is a void wrapper, so success is known only by the absence of an exception.
        /// billInfos is forwarded exactly as received.
        /// </summary>
        public static void FlushPrioriytCascade(Context ctx, List<BillInfoWithPrioriyt> billInfos)
        {
            IPriorityCalcService service = MFGServiceFactory.GetService<IPriorityCalcService>(ctx);
            try
            {
                // There is no return value to hand back. The finally block still closes the
                // service after the call, whether or not the call completes.
                service.FlushPrioriytCascade(ctx, billInfos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over IRequirementOrderService (080's calls).</summary>
    public static partial class RequirementOrderServiceHelper
    {
        /// <summary>
        /// Returns the service's list of strings for lstRoId. The wrapper adds no filtering,
        /// ordering or null check of its own.
        /// </summary>
        public static List<string> GetApproveRoId(Context ctx, List<long> lstRoId)
        {
            IRequirementOrderService service = MFGServiceFactory.GetService<IRequirementOrderService>(ctx);
            try
            {
                return service.GetApproveRoId(ctx, lstRoId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over ISupplyDemandStateRptService (080's calls).</summary>
    public static partial class SupplyDemandStateRptServiceHelper
    {
        /// <summary>
        /// The outcome comes back as an IOperationResult. The wrapper returns it without inspecting
        /// it, so any success flag or error in it must be checked by the caller.
        /// </summary>
        public static IOperationResult LoadCustPropertyByEFM(Context ctx, ExtFieldMapOption efmOption)
        {
            ISupplyDemandStateRptService service = MFGServiceFactory.GetService<ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.LoadCustPropertyByEFM(ctx, efmOption);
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
    /// <summary>Client helper over IBackFlushService (080's calls).</summary>
    public static partial class BackFlushServiceHelper
    {
        /// <summary>
        /// option defaults to null, and that null is forwarded as is. Any handling of a missing
        /// OperateOption is therefore up to the service, not this helper.
        /// </summary>
        public static IOperationResult BackFlushMtrl(Context ctx, BackFlushParam param, OperateOption option = null)
        {
            IBackFlushService service = MFGServiceFactory.GetService<IBackFlushService>(ctx);
            try
            {
                // The result is returned from inside try, yet the finally block still closes the
                // service before control reaches the caller.
                return service.BackFlushMtrl(ctx, param, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over IMOService (080's calls).</summary>
    public static partial class MOServiceHelper
    {
        /// <summary>
        /// This is a void call. moEntryid is forwarded without a null or empty check, and, like
        /// every helper here, the call opens and closes its own service instance.
        /// </summary>
        public static void ClearForceCloseReason(Context ctx, List<long> moEntryid)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                service.ClearForceCloseReason(ctx, moEntryid);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// formId is passed through as a plain string. Nothing here checks it against known forms
        /// before the service receives it.
        /// </summary>
        public static DynamicObjectCollection GetBillTypeUnAudit(Context ctx, string formId)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetBillTypeUnAudit(ctx, formId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the service's DynamicObjectCollection for moEntryIds unchanged. Calling several
        /// helpers in a row opens and closes one instance per call, because the shown methods keep
        /// no state between calls.
        /// </summary>
        public static DynamicObjectCollection GetConveryDateByMoEntryIds(Context ctx, List<long> moEntryIds)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetConveryDateByMoEntryIds(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The same pass-through pattern: the list of entry ids goes to the service, and the
        /// collection it returns comes back as is.
        /// </summary>
        public static DynamicObjectCollection GetDetailMoInfoByMoEntryId(Context ctx, List<long> moEntryIds)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetDetailMoInfoByMoEntryId(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes a single organisation id as a long, so a caller with several organisations must
        /// call once per id, each call using its own service instance.
        /// </summary>
        public static List<DynamicObject> GetFlexProductLines(Context ctx, long prdOrgId)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetFlexProductLines(ctx, prdOrgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The same single-id shape as the previous method. The list of DynamicObject comes
        /// straight from the service.
        /// </summary>
        public static List<DynamicObject> GetLatestSelLines(Context ctx, long prdOrgId)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetLatestSelLines(ctx, prdOrgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// userName and dtNow are forwarded unchanged. The helper takes no clock reading of its
        /// own, so the caller decides which moment dtNow holds.
        /// </summary>
        public static DynamicObjectCollection GetMOAnalysisData(Context ctx, string userName, DateTime dtNow)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMOAnalysisData(ctx, userName, dtNow);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Has the same parameters as the previous method and forwards them as given. The result is
        /// whatever collection the service builds for that user and moment.
        /// </summary>
        public static DynamicObjectCollection GetMOQtyOfThisWeek(Context ctx, string userName, DateTime dtNow)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMOQtyOfThisWeek(ctx, userName, dtNow);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// moMeta and count go to the service unchanged. The helper does not check count for zero
        /// or negative values.
        /// </summary>
        public static DynamicObjectCollection GetMORowDataObject(Context ctx, FormMetadata moMeta, int count)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMORowDataObject(ctx, moMeta, count);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the list of strings the service produces for moIds. The helper does not check
        /// whether its length matches the number of ids passed in.
        /// </summary>
        public static List<string> GetMoBillNOByMoId(Context ctx, List<long> moIds)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoBillNOByMoId(ctx, moIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The return type nests an IGrouping inside a Dictionary. Both are produced by the service
        /// and handed back without regrouping or copying here.
        /// </summary>
        public static Dictionary<long, IGrouping<long, DynamicObject>> GetMoChNotAuditDatas(Context ctx, List<long> moEntryIds)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoChNotAuditDatas(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lstPPBomEntityId is passed straight through. The resulting collection is returned as the
        /// service gives it.
        /// </summary>
        public static DynamicObjectCollection GetMoEntityIdsByPPBomEntityId(Context ctx, List<long> lstPPBomEntityId)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoEntityIdsByPPBomEntityId(ctx, lstPPBomEntityId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// A plain forward of lMoEntryId. Null or empty handling is left entirely to the service.
        /// </summary>
        public static DynamicObjectCollection GetMoEntryRelatedBillNo(Context ctx, List<long> lMoEntryId)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoEntryRelatedBillNo(ctx, lMoEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes one entry id rather than a list. The result is still a DynamicObjectCollection,
        /// exactly as the service returns it.
        /// </summary>
        public static DynamicObjectCollection GetMoEntrySelQty(Context ctx, long moEntryId)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoEntrySelQty(ctx, moEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the single-row overload of GetMoEntryStatus. A long argument binds here and
        /// returns one DynamicObject, not a collection.
        /// </summary>
        public static DynamicObject GetMoEntryStatus(Context ctx, long lMoEntryId)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoEntryStatus(ctx, lMoEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the list overload. GetMoEntryStatus(ctx, ids) with a List&lt;long&gt; binds
        /// here. A bare null literal also binds here, because null cannot convert to long, which
        /// rules out the single-id overload.
        /// </summary>
        public static DynamicObjectCollection GetMoEntryStatus(Context ctx, List<long> lMoEntryId)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoEntryStatus(ctx, lMoEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// A leading bool argument selects this third overload. isEntryId, lsKeyId and allowStatus
        /// are forwarded as given, and allowStatus defaults to null when omitted.
        /// </summary>
        public static DynamicObjectCollection GetMoEntryStatus(Context ctx, bool isEntryId, List<long> lsKeyId, List<Enu_MOREQ_Status> allowStatus = null)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoEntryStatus(ctx, isEntryId, lsKeyId, allowStatus);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Forwards moEntryIds and returns the service's collection unchanged, following the shared
        /// open, call and close pattern.
        /// </summary>
        public static DynamicObjectCollection GetMoInfoByMoEntryId(Context ctx, List<long> moEntryIds)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoInfoByMoEntryId(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// moEntryid is handed on as received. The report rows come back exactly as the service
        /// produces them.
        /// </summary>
        public static DynamicObjectCollection GetMoRptInfoByEntryId(Context ctx, List<long> moEntryid)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoRptInfoByEntryId(ctx, moEntryid);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the Dictionary&lt;long, String&gt; built by the service. The wrapper adds no
        /// default entry for ids the service leaves out.
        /// </summary>
        public static Dictionary<long, String> GetMoTypeByMoId(Context ctx, List<long> moIds)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetMoTypeByMoId(ctx, moIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Both ids go to the service as separate long arguments. The wrapper does not check that
        /// they belong together.
        /// </summary>
        public static DynamicObject GetSampleMoe(Context ctx, long lMoId, long lMoEntryId)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetSampleMoe(ctx, lMoId, lMoEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// moEntryData and dicMoentryId are forwarded by reference as received, and option defaults
        /// to null. The IOperationResult is returned without being inspected.
        /// </summary>
        public static IOperationResult GetSimulatedPPBOM(Context ctx, List<DynamicObject> moEntryData, Dictionary<string, List<long>> dicMoentryId, OperateOption option = null)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.GetSimulatedPPBOM(ctx, moEntryData, dicMoentryId, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// These are three MOStateTransfer overloads. An IEnumerable&lt;long&gt; with a string
        /// operation binds here. Passing a bare null as the second argument alongside a string is
        /// ambiguous with the ExtendedDataEntity and string overload, so the caller must cast it.
        /// </summary>
        public static IOperationResult MOStateTransfer(Context ctx, IEnumerable<long> moEntryIds, string operation, OperateOption option)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.MOStateTransfer(ctx, moEntryIds, operation, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload is chosen when the operation is given as a FormOperation rather than a
        /// string. The entities and option are forwarded untouched.
        /// </summary>
        public static IOperationResult MOStateTransfer(Context ctx, IEnumerable<ExtendedDataEntity> moEntryDataEntities, FormOperation formOperation, OperateOption option)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.MOStateTransfer(ctx, moEntryDataEntities, formOperation, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes ExtendedDataEntity items with a string operation. Unlike
        /// BackFlushMtrl, option here has no default, so callers must pass it explicitly, even if
        /// only as null.
        /// </summary>
        public static IOperationResult MOStateTransfer(Context ctx, IEnumerable<ExtendedDataEntity> moEntryDataEntities, string operation, OperateOption option)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                return service.MOStateTransfer(ctx, moEntryDataEntities, operation, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// A void call that passes both ids and the split row straight to the service. Nothing is
        /// returned to show what the split produced.
        /// </summary>
        public static void SplitMoBill(Context ctx, long moBillId, long rowId, DynamicObject moBillSplitRow)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                service.SplitMoBill(ctx, moBillId, rowId, moBillSplitRow);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// isCount defaults to false when omitted, and that value is forwarded explicitly, so the
        /// service always receives a bool.
        /// </summary>
        public static void UpdateMoPickQty(Context ctx, List<long> moEntryId, bool isCount = false)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                service.UpdateMoPickQty(ctx, moEntryId, isCount);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// A void call. moEntryDatas goes to the service as the same list object the caller
        /// supplied.
        /// </summary>
        public static void UpdateNoStockInQty(Context ctx, List<DynamicObject> moEntryDatas)
        {
            IMOService service = MFGServiceFactory.GetService<IMOService>(ctx);
            try
            {
                service.UpdateNoStockInQty(ctx, moEntryDatas);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over IMoBatchEditService (080's calls).</summary>
    public static partial class MoBatchEditServiceHelper
    {
        /// <summary>
        /// Returns the service's dictionary for moEntryIds. The helper does not check that every id
        /// appears as a key.
        /// </summary>
        public static Dictionary<long, DynamicObject> GetMoHeadInfo(Context ctx, List<long> moEntryIds)
        {
            IMoBatchEditService service = MFGServiceFactory.GetService<IMoBatchEditService>(ctx);
            try
            {
                return service.GetMoHeadInfo(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The IOperationResult from the service is returned unchecked, so the caller must read it
        /// to know whether the update succeeded.
        /// </summary>
        public static IOperationResult UpdateMoInfo(Context ctx, List<DynamicObject> moInfos)
        {
            IMoBatchEditService service = MFGServiceFactory.GetService<IMoBatchEditService>(ctx);
            try
            {
                return service.UpdateMoInfo(ctx, moInfos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over IMoBillListQueryService (080's calls).</summary>
    public static partial class MoBillListQueryServiceHelper
    {
        /// <summary>
        /// bomIds and userOrgIds are forwarded as two separate lists. The result comes back as an
        /// IOperationResult, not as a data collection.
        /// </summary>
        public static IOperationResult GetMoBillListData(Context ctx, List<long> bomIds, List<long> userOrgIds)
        {
            IMoBillListQueryService service = MFGServiceFactory.GetService<IMoBillListQueryService>(ctx);
            try
            {
                return service.GetMoBillListData(ctx, bomIds, userOrgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over IMoBillSplitService (080's calls).</summary>
    public static partial class MoBillSplitServiceHelper
    {
        /// <summary>
        /// netCtrlId is a string and is forwarded without validation. The list of strings comes
        /// straight from the service.
        /// </summary>
        public static List<string> GetMoNetworkCtrl(Context ctx, string netCtrlId)
        {
            IMoBillSplitService service = MFGServiceFactory.GetService<IMoBillSplitService>(ctx);
            try
            {
                return service.GetMoNetworkCtrl(ctx, netCtrlId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// In this method the entry ids are strings, not longs, and fieldKey is passed alongside
        /// them unchanged.
        /// </summary>
        public static List<DynamicObject> GetMoOrderInfo(Context ctx, List<string> moEntryIds, string fieldKey)
        {
            IMoBillSplitService service = MFGServiceFactory.GetService<IMoBillSplitService>(ctx);
            try
            {
                return service.GetMoOrderInfo(ctx, moEntryIds, fieldKey);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over IMoSNService (080's calls).</summary>
    public static partial class MoSNServiceHelper
    {
        /// <summary>
        /// Forwards entryIds and returns the resulting collection unchanged, using a fresh service
        /// instance for the call.
        /// </summary>
        public static DynamicObjectCollection GetMoSNInfo(Context ctx, List<long> entryIds)
        {
            IMoSNService service = MFGServiceFactory.GetService<IMoSNService>(ctx);
            try
            {
                return service.GetMoSNInfo(ctx, entryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over IReturnMtrService (080's calls).</summary>
    public static partial class ReturnMtrServiceHelper
    {
        /// <summary>
        /// The sequence is returned after the finally block has closed the service. Any enumeration
        /// the caller does therefore happens with this instance already closed.
        /// </summary>
        public static IEnumerable<DynamicObject> GetReturnMtrlStkAppSNInfo(Context ctx, List<long> entryId)
        {
            IReturnMtrService service = MFGServiceFactory.GetService<IReturnMtrService>(ctx);
            try
            {
                return service.GetReturnMtrlStkAppSNInfo(ctx, entryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.QM
{
    /// <summary>Client helper over ILotSNRelationService (080's calls).</summary>
    public static partial class LotSNRelationServiceHelper
    {
        /// <summary>
        /// The tuple comes back as the service builds it: Item1 is a List&lt;DynamicObject&gt; and
        /// Item2 is a List&lt;long&gt;. The four inputs are forwarded unchanged.
        /// </summary>
        public static Tuple<List<DynamicObject>, List<long>> GetLotSNRBySrcBillInfos(Context ctx, string srcBillFormId, long srcEntryId, ListSelectedRow selectedRow)
        {
            ILotSNRelationService service = MFGServiceFactory.GetService<ILotSNRelationService>(ctx);
            try
            {
                return service.GetLotSNRBySrcBillInfos(ctx, srcBillFormId, srcEntryId, selectedRow);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.SFC
{
    /// <summary>Client helper over IOperationPlanningService (080's calls).</summary>
    public static partial class OperationPlanningServiceHelper
    {
        /// <summary>
        /// moEntrys is handed over as received, and the list of DynamicObject returned by the
        /// service is passed back as is.
        /// </summary>
        public static List<DynamicObject> GetMoOperationPlanning(Context ctx, List<DynamicObject> moEntrys)
        {
            IOperationPlanningService service = MFGServiceFactory.GetService<IOperationPlanningService>(ctx);
            try
            {
                return service.GetMoOperationPlanning(ctx, moEntrys);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the service's Dictionary&lt;string, object&gt;. Callers must cast each value
        /// themselves, because the helper applies no typing.
        /// </summary>
        public static Dictionary<string, object> IsAutoGetRouting(Context ctx, string billTypeId)
        {
            IOperationPlanningService service = MFGServiceFactory.GetService<IOperationPlanningService>(ctx);
            try
            {
                return service.IsAutoGetRouting(ctx, billTypeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// There are two IsExistMoOperationPlanning overloads. A DynamicObject argument binds here,
        /// and a long binds to the next one. A bare null literal binds here, because null cannot
        /// convert to long.
        /// </summary>
        public static bool IsExistMoOperationPlanning(Context ctx, DynamicObject moEntry)
        {
            IOperationPlanningService service = MFGServiceFactory.GetService<IOperationPlanningService>(ctx);
            try
            {
                return service.IsExistMoOperationPlanning(ctx, moEntry);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the id-based overload. The bool comes straight from the service, and an
        /// exception, not false, is what reaches the caller if the call fails.
        /// </summary>
        public static bool IsExistMoOperationPlanning(Context ctx, long moEntryId)
        {
            IOperationPlanningService service = MFGServiceFactory.GetService<IOperationPlanningService>(ctx);
            try
            {
                return service.IsExistMoOperationPlanning(ctx, moEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Validation problems are returned as a list of ValidationErrorInfo rather than thrown.
        /// Whether an empty list means success is left to the caller to interpret.
        /// </summary>
        public static List<ValidationErrorInfo> MoProcessHandleValidate(Context ctx, List<DynamicObject> moEntrys, string operation)
        {
            IOperationPlanningService service = MFGServiceFactory.GetService<IOperationPlanningService>(ctx);
            try
            {
                return service.MoProcessHandleValidate(ctx, moEntrys, operation);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>Client helper over IOperationReportService (080's calls).</summary>
    public static partial class OperationReportServiceHelper
    {
        /// <summary>
        /// isMoeId defaults to true when omitted and is always forwarded. The list of long the
        /// service returns is handed back unchanged.
        /// </summary>
        public static List<long> GetOptRptEntryIdsByMOEntryID(Context ctx, List<long> lstMoEntryId, bool isMoeId = true)
        {
            IOperationReportService service = MFGServiceFactory.GetService<IOperationReportService>(ctx);
            try
            {
                return service.GetOptRptEntryIdsByMOEntryID(ctx, lstMoEntryId, isMoeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

