// Service helpers of 119 that 057 calls: each opens the 056 contract through MFGServiceFactory, calls it and closes it
// (the style of MFGServiceHelper.cs).
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.PRD.PickedMtrl;
using IxbeNo.Core.MFG.SFC.ParamOption;
using IxbeNo.Core.MFG.SFC.SFCStruct;
using IxbeNo.Core.MFG.SFC;
using IxbeNo.Core.MFG.SFS.Utils;
using IxbeNo.Core.MFG.SUB;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN.PlanOrderService;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN.WriteOff;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.QM;
using IxbeNo.MFG.Contracts.REM;
using IxbeNo.MFG.Contracts.SFC;
using IxbeNo.MFG.Contracts.SUB;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.SQL;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Transactions;
using System.Web;
using System;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.ServiceHelper
{
    public static partial class MFGServiceHelper
    {
        /// <summary>
        /// Every method below has the same shape. The contract is fetched with ctx before the try,
        /// the call runs inside the try, and CloseService runs in finally whether the call returns
        /// or throws. If GetService itself throws, the try is never entered and there is nothing to
        /// close.
        /// </summary>
        public static void ClearMFGCacheData(Context ctx)
        {
            // The contract type carries its full namespace. The compiler therefore binds
            // IxbeNo.MFG.Contracts.ICommonService, whatever other ICommonService the long list of
            // using directives may bring into scope.
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                // This is a void call, so nothing comes back. An exception from the service passes
                // to the caller only after the finally has closed the service.
                service.ClearMFGCacheData(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The three-argument overload forwards only the form id and the source bill type, and
        /// binds to the contract's three-parameter method. The overload below adds userId and
        /// reaches a different contract overload.
        /// </summary>
        public static void DeleteAllBusinessConflictData(Context ctx, string confilctFormId, string srcBillType)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                // confilctFormId is forwarded under that exact spelling. The name matters only to
                // callers who use named arguments, and they must spell it the same way.
                service.DeleteAllBusinessConflictData(ctx, confilctFormId, srcBillType);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// userId has no default, so callers must always supply it. Whatever long they pass, zero
        /// included, reaches the contract unchanged.
        /// </summary>
        public static void DeleteAllBusinessConflictData(Context ctx, string confilctFormId, string srcBillType,long userId)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                // The four arguments keep their order, and the contract's four-parameter overload
                // is the one called.
                service.DeleteAllBusinessConflictData(ctx, confilctFormId, srcBillType, userId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The contract's enum value is returned as is. The return type is written with its full
        /// Kingdee.BOS.Core.Enums.BOSEnums path, so it cannot bind to a same-named enum from
        /// another using directive.
        /// </summary>
        public static Kingdee.BOS.Core.Enums.BOSEnums.Enu_BaseDataPolicyType GetBaseDataPolicyType(Context ctx, string formId)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                return service.GetBaseDataPolicyType(ctx, formId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// fIds and formId travel together in one call. The long-to-string dictionary the contract
        /// builds goes back to the caller without being copied, merged or filtered here.
        /// </summary>
        public static Dictionary<long, string> GetBillType(Context ctx, List<long> fIds, string formId)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                return service.GetBillType(ctx, fIds, formId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// custMasterIds is passed as given, whether null, empty or holding duplicates. The list
        /// the contract returns comes straight back.
        /// </summary>
        public static List<long> GetCustIdsByCustMasterIds(Context ctx, List<long> custMasterIds)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                return service.GetCustIdsByCustMasterIds(ctx, custMasterIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lstMaterialId goes to the contract unchanged, and its long-to-long dictionary is
        /// returned as is. Any lookup of an id absent from that dictionary happens in the caller.
        /// </summary>
        public static Dictionary<long, long> GetMaterialMasterid(Context ctx, List<long> lstMaterialId)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                return service.GetMaterialMasterid(ctx, lstMaterialId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// formId is the only input besides ctx. The list of strings comes back from the contract
        /// without further work here.
        /// </summary>
        public static List<string> GetNetWorkCtrlrecordsByFormId(Context ctx, string formId)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                return service.GetNetWorkCtrlrecordsByFormId(ctx, formId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The org ids go to the contract once, in a single call. The resulting id-to-string map is
        /// handed back unchanged.
        /// </summary>
        public static Dictionary<long, string> GetOrgName(Context ctx, List<long> orgIds)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                return service.GetOrgName(ctx, orgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// orgIds is forwarded as is. The returned List&lt;DynamicObject&gt; is the contract's own
        /// object, not a copy made here.
        /// </summary>
        public static List<DynamicObject> GetStockInfo(Context ctx, List<long> orgIds)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                return service.GetStockInfo(ctx, orgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// loadReferenceData defaults to true and option to null. Both are forwarded explicitly, so
        /// the contract always receives this helper's defaults rather than any defaults of its own.
        /// </summary>
        public static DynamicObject[] LoadWithCache(Context ctx, object[] pkIds, DynamicObjectType type, bool loadReferenceData = true, OperateOption option = null)
        {
            IxbeNo.MFG.Contracts.ICommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx);
            try
            {
                // pkIds and type are passed through untouched. The caching named in the method is
                // entirely the service's concern, since this wrapper keeps nothing between calls.
                return service.LoadWithCache(ctx, pkIds, type, loadReferenceData, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class TaskProxyServiceHelper
    {
        /// <summary>
        /// The contract comes from IxbeNo.Core.MFG.Common rather than IxbeNo.MFG.Contracts, yet it
        /// is still opened and closed through MFGServiceFactory like the others.
        /// </summary>
        public static void SetTaskProgressMessage(Context ctx, string taskId, string message)
        {
            IxbeNo.Core.MFG.Common.ITaskProgressService service = MFGServiceFactory.GetService<IxbeNo.Core.MFG.Common.ITaskProgressService>(ctx);
            try
            {
                // taskId and message are forwarded as given. Each progress update opens and closes
                // its own service, so frequent updates each pay for a GetService/CloseService
                // pair.
                service.SetTaskProgressMessage(ctx, taskId, message);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// progressValue is an int sent without any range check here. Whatever bounds apply are up
        /// to the progress service.
        /// </summary>
        public static void SetTaskProgressValue(Context ctx, string taskId, int progressValue)
        {
            IxbeNo.Core.MFG.Common.ITaskProgressService service = MFGServiceFactory.GetService<IxbeNo.Core.MFG.Common.ITaskProgressService>(ctx);
            try
            {
                // This is the same per-call pattern as the message setter above. The two setters
                // share no service instance, even when called back to back.
                service.SetTaskProgressValue(ctx, taskId, progressValue);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.ENG
{
    public static partial class BOGaldeRoHelper
    {
        /// <summary>
        /// The contract is the ENG IBOGaldeRo, written with its full name. ctx is the only
        /// argument, and the void result means the caller learns of failure only through an
        /// exception.
        /// </summary>
        public static void CalMtrlAccuLeadTime(Context ctx)
        {
            IxbeNo.MFG.Contracts.ENG.IBOGaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ENG.IBOGaldeRo>(ctx);
            try
            {
                service.CalMtrlAccuLeadTime(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes the fourth argument as a long. A null literal cannot convert to
        /// long, so a call with null in that position binds only to the DynamicObject overload
        /// below.
        /// </summary>
        public static List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid)
        {
            IxbeNo.MFG.Contracts.ENG.IBOGaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ENG.IBOGaldeRo>(ctx);
            try
            {
                // The contract overload is chosen by the static type of auxpropid, so this call
                // always reaches the long variant on the service.
                return service.GetApprovedBomIdByOrgId(ctx, lMaterialMasterId, lOrgId, auxpropid);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes auxpropData as a DynamicObject, and null is forwarded as is. The id
        /// list from the contract is returned unchanged.
        /// </summary>
        public static List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, DynamicObject auxpropData)
        {
            IxbeNo.MFG.Contracts.ENG.IBOGaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ENG.IBOGaldeRo>(ctx);
            try
            {
                return service.GetApprovedBomIdByOrgId(ctx, lMaterialMasterId, lOrgId, auxpropData);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// selectFieldList and oqlFilter go to the contract in one call. Which fields are loaded
        /// and which rows match is decided by the service from those two arguments.
        /// </summary>
        public static List<DynamicObject> GetBOM(Context ctx, List<SelectorItemInfo> selectFieldList, OQLFilter oqlFilter)
        {
            IxbeNo.MFG.Contracts.ENG.IBOGaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ENG.IBOGaldeRo>(ctx);
            try
            {
                return service.GetBOM(ctx, selectFieldList, oqlFilter);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// masterId, orgId and auxPropId keep their order. The single long the contract returns is
        /// passed back without any check, zero included.
        /// </summary>
        public static long GetHightVersionBomKey(Context ctx, long masterId, long orgId, long auxPropId)
        {
            IxbeNo.MFG.Contracts.ENG.IBOGaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ENG.IBOGaldeRo>(ctx);
            try
            {
                return service.GetHightVersionBomKey(ctx, masterId, orgId, auxPropId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.PLN
{
    public static partial class BomCheckServiceHelper
    {
        /// <summary>
        /// orgIds defaults to null. BomIntegrityCheck(ctx) with no second argument therefore binds
        /// to this overload, because it is the only one with an optional parameter.
        /// </summary>
        public static IOperationResult BomIntegrityCheck(Context ctx, List<long> orgIds = null)
        {
            IxbeNo.MFG.Contracts.PLN.IBomCheckService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IBomCheckService>(ctx);
            try
            {
                // The explicit null default reaches the contract as null. Any meaning given to a
                // null org list is the service's.
                return service.BomIntegrityCheck(ctx, orgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes an OperateOption instead of an org list. A bare null second argument
        /// matches this, the list overload and the string overload alike, so such a call cannot be
        /// resolved and the caller must pass a typed value.
        /// </summary>
        public static IOperationResult BomIntegrityCheck(Context ctx, OperateOption bomCheckOption)
        {
            IxbeNo.MFG.Contracts.PLN.IBomCheckService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IBomCheckService>(ctx);
            try
            {
                return service.BomIntegrityCheck(ctx, bomCheckOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// computeId is a string, which separates this overload from the other two. It reaches the
        /// contract's string overload unchanged.
        /// </summary>
        public static IOperationResult BomIntegrityCheck(Context ctx, string computeId)
        {
            IxbeNo.MFG.Contracts.PLN.IBomCheckService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IBomCheckService>(ctx);
            try
            {
                return service.BomIntegrityCheck(ctx, computeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lowestBomCodeOption is forwarded whole. The IOperationResult the contract builds is the
        /// caller's to inspect for success or failure.
        /// </summary>
        public static IOperationResult GenerateLowestBomCode(Context ctx, LowestBomCodeOption lowestBomCodeOption)
        {
            IxbeNo.MFG.Contracts.PLN.IBomCheckService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IBomCheckService>(ctx);
            try
            {
                return service.GenerateLowestBomCode(ctx, lowestBomCodeOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// materialIds defaults to null and isMasterId to true. Both defaults are written into the
        /// call, so GetLowBomCode(ctx) asks the contract with null and true.
        /// </summary>
        public static IOperationResult GetLowBomCode(Context ctx, List<long> materialIds = null, bool isMasterId = true)
        {
            IxbeNo.MFG.Contracts.PLN.IBomCheckService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IBomCheckService>(ctx);
            try
            {
                return service.GetLowBomCode(ctx, materialIds, isMasterId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// supOrgMtrlIdMaps goes in as a string-to-long dictionary, and a dictionary of the same
        /// shape comes back. Whether it is the same instance, modified, is decided by the service.
        /// </summary>
        public static Dictionary<string, long> GetSupplyOrgMaterialIds(Context ctx, Dictionary<string, long> supOrgMtrlIdMaps)
        {
            IxbeNo.MFG.Contracts.PLN.IBomCheckService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IBomCheckService>(ctx);
            try
            {
                return service.GetSupplyOrgMaterialIds(ctx, supOrgMtrlIdMaps);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lowBomCode is an int passed unchanged. The bool answer is the contract's, with no
        /// caching in this wrapper.
        /// </summary>
        public static bool LowBomCodeIsExists(Context ctx, int lowBomCode)
        {
            IxbeNo.MFG.Contracts.PLN.IBomCheckService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IBomCheckService>(ctx);
            try
            {
                return service.LowBomCodeIsExists(ctx, lowBomCode);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class CascadeAdjustServiceHelper
    {
        /// <summary>
        /// ppbomData and row are forwarded as they are. row is an int index with no bounds check
        /// here, so an out-of-range row is handled or rejected by the service.
        /// </summary>
        public static decimal CalNeedQty(Context ctx, DynamicObject ppbomData, int row)
        {
            IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService>(ctx);
            try
            {
                return service.CalNeedQty(ctx, ppbomData, row);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the standard-quantity counterpart of CalNeedQty above. It has the same arguments
        /// and also returns a decimal, and each call opens its own service.
        /// </summary>
        public static decimal CalStdQty(Context ctx, DynamicObject ppbomData, int row)
        {
            IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService>(ctx);
            try
            {
                return service.CalStdQty(ctx, ppbomData, row);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Five arguments keep their order: parentBillData, demandBillData, newPlanStartDate and
        /// sysDateTime. The DateTime result is returned as computed by the service.
        /// </summary>
        public static DateTime GetChildDemandDate(Context ctx, DynamicObject parentBillData, DynamicObject demandBillData, DateTime newPlanStartDate, DateTime sysDateTime)
        {
            IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService>(ctx);
            try
            {
                return service.GetChildDemandDate(ctx, parentBillData, demandBillData, newPlanStartDate, sysDateTime);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Unlike its neighbours, this method takes ctx last. The service is still resolved from
        /// ctx before the call, and the contract receives the same order, ctx last.
        /// </summary>
        public static List<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetFinishMoOrSubEntryId(List<long> moEntryIds, List<long> subEntryIds, List<long> moPPbomIds, List<long> subPPbomIds, Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService>(ctx);
            try
            {
                // The four id lists are forwarded in the order given. Swapping moEntryIds with
                // subEntryIds at the call site would compile, because every argument is a
                // List<long>.
                return service.GetFinishMoOrSubEntryId(moEntryIds, subEntryIds, moPPbomIds, subPPbomIds, ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lstPoEntryId is forwarded as given, and the DynamicObject list from the contract is
        /// returned unchanged.
        /// </summary>
        public static List<DynamicObject> GetPOSrcSubOrderInfo(Context ctx, List<long> lstPoEntryId)
        {
            IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService>(ctx);
            try
            {
                return service.GetPOSrcSubOrderInfo(ctx, lstPoEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The parameter is named lstPoEntryIds here, against lstPoEntryId in the sibling method
        /// above. Callers using named arguments must match each spelling.
        /// </summary>
        public static List<DynamicObject> GetPurRequisitionInfo(Context ctx, List<long> lstPoEntryIds)
        {
            IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService>(ctx);
            try
            {
                return service.GetPurRequisitionInfo(ctx, lstPoEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The contract returns a Tuple of a bool and a List&lt;int&gt;, and it is passed back as
        /// is. Reading Item1 and Item2 is left to the caller.
        /// </summary>
        public static Tuple<bool, List<int>> GetValidatorCascadeReserveMatch(Context ctx, DynamicObject cascadeBill, List<DynamicObject> lstReserveLink)
        {
            IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ICascadeAdjustService>(ctx);
            try
            {
                return service.GetValidatorCascadeReserveMatch(ctx, cascadeBill, lstReserveLink);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class ExpMsgAdjustServiceHelper
    {
        /// <summary>
        /// adjustBill and option reach the contract unchanged. The IOperationResult it returns is
        /// the only channel for reporting partial results back.
        /// </summary>
        public static IOperationResult AdjustBillByAdjustInfo(Context ctx, DynamicObject adjustBill, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IExpMsgAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IExpMsgAdjustService>(ctx);
            try
            {
                return service.AdjustBillByAdjustInfo(ctx, adjustBill, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a void call over a list of ids. Nothing tells the caller how many entries were
        /// affected, and only an exception signals failure.
        /// </summary>
        public static void DelExpMsgAdjustConflict(Context ctx, List<long> delCfIds)
        {
            IxbeNo.MFG.Contracts.PLN.IExpMsgAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IExpMsgAdjustService>(ctx);
            try
            {
                service.DelExpMsgAdjustConflict(ctx, delCfIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// selEntrys is forwarded as a List&lt;DynamicObject&gt;. The contract's IOperationResult
        /// is returned without inspection.
        /// </summary>
        public static IOperationResult SetExpMsgAdjustConflict(Context ctx, List<DynamicObject> selEntrys)
        {
            IxbeNo.MFG.Contracts.PLN.IExpMsgAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IExpMsgAdjustService>(ctx);
            try
            {
                return service.SetExpMsgAdjustConflict(ctx, selEntrys);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class InvReserveLinkServiceHelper
    {
        /// <summary>
        /// lisInvIds is a list of strings rather than longs, unlike the three siblings below. It is
        /// forwarded unchanged, and the string-to-string map comes back as is.
        /// </summary>
        public static Dictionary<string, string> GetInvDateInfo(Context ctx, List<string> lisInvIds)
        {
            IxbeNo.MFG.Contracts.PLN.IInvReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IInvReserveLinkService>(ctx);
            try
            {
                return service.GetInvDateInfo(ctx, lisInvIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lisPbomReserve goes to the contract, and the long-keyed dictionary of strings returns
        /// untouched.
        /// </summary>
        public static Dictionary<long, string> GetPbomStockInfo(Context ctx, List<long> lisPbomReserve)
        {
            IxbeNo.MFG.Contracts.PLN.IInvReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IInvReserveLinkService>(ctx);
            try
            {
                return service.GetPbomStockInfo(ctx, lisPbomReserve);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This follows the shape of GetPbomStockInfo but calls GetSalStockInfo on the same
        /// contract, with its own service open and close.
        /// </summary>
        public static Dictionary<long, string> GetSalStockInfo(Context ctx, List<long> lisSalReserve)
        {
            IxbeNo.MFG.Contracts.PLN.IInvReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IInvReserveLinkService>(ctx);
            try
            {
                return service.GetSalStockInfo(ctx, lisSalReserve);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the third member of the stock-info trio. It is forwarded the same way to
        /// GetSubPStockInfo, with no state shared between the three calls.
        /// </summary>
        public static Dictionary<long, string> GetSubPStockInfo(Context ctx, List<long> lisSubPReserve)
        {
            IxbeNo.MFG.Contracts.PLN.IInvReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IInvReserveLinkService>(ctx);
            try
            {
                return service.GetSubPStockInfo(ctx, lisSubPReserve);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MPSComputeServiceHelper
    {
        /// <summary>
        /// The context parameter is named context here rather than ctx. It is used both to resolve
        /// the contract and as the first argument of RunCompute.
        /// </summary>
        public static IOperationResult RunCompute(Context context, MPSComputeOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IMPSComputeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMPSComputeService>(context);
            try
            {
                // option is forwarded as an MPSComputeOption. The run's outcome comes back only
                // through the returned IOperationResult or an exception.
                return service.RunCompute(context, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MRPCalDataAnalysisServiceHelper
    {
        /// <summary>
        /// This is one of seven parameterless cleanup calls on IMRPCalDataAnalysisService. Each one
        /// opens and closes the contract on its own, so calling several in a row makes several
        /// round trips rather than one.
        /// </summary>
        public static void CleanAllMrpLogData(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService>(ctx);
            try
            {
                service.CleanAllMrpLogData(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a void call taking only ctx. Nothing returns on success, and a failure surfaces
        /// only as an exception after CloseService has run.
        /// </summary>
        public static void ClearBomIntChkInfo(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService>(ctx);
            try
            {
                service.ClearBomIntChkInfo(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the same single-call pattern, for ClearDelPloRecord. No ordering against the
        /// other cleanup methods is enforced here.
        /// </summary>
        public static void ClearDelPloRecord(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService>(ctx);
            try
            {
                service.ClearDelPloRecord(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This forwards to ClearDelRORecord with ctx alone.
        /// </summary>
        public static void ClearDelRORecord(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService>(ctx);
            try
            {
                service.ClearDelRORecord(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This forwards to ClearExceptionInfo. Each call is its own acquire-call-release cycle.
        /// </summary>
        public static void ClearExceptionInfo(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService>(ctx);
            try
            {
                service.ClearExceptionInfo(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This forwards to ClearMtrlDSInfo, with no arguments other than ctx.
        /// </summary>
        public static void ClearMtrlDSInfo(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService>(ctx);
            try
            {
                service.ClearMtrlDSInfo(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the last of the cleanup calls. It forwards to ClearMtrlSubSugInfo on the same
        /// contract.
        /// </summary>
        public static void ClearMtrlSubSugInfo(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPCalDataAnalysisService>(ctx);
            try
            {
                service.ClearMtrlSubSugInfo(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MRPLogServiceHelper
    {
        /// <summary>
        /// This method uses IMrpLogService, while several siblings in this class use
        /// IMrpLogExtService. One helper class therefore fronts two contracts. logDetailClass is
        /// the PLN_MrpModel enum and is forwarded unchanged.
        /// </summary>
        public static List<long> GetAutoReleaseTargetBillInfo(Context ctx, string computeNo, PLN_MrpModel.Enu_MrpLogDetailClass logDetailClass)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpLogService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpLogService>(ctx);
            try
            {
                return service.GetAutoReleaseTargetBillInfo(ctx, computeNo, logDetailClass);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This one resolves IMrpLogExtService, not IMrpLogService. filterObj is passed as is, and
        /// the scheme ids come back as a List&lt;long&gt;.
        /// </summary>
        public static List<long> GetCalSchemeIdsByFilter(Context ctx, DynamicObject filterObj)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpLogExtService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpLogExtService>(ctx);
            try
            {
                return service.GetCalSchemeIdsByFilter(ctx, filterObj);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the same contract and filter as GetCalSchemeIdsByFilter, but the result is a
        /// list of compute id strings.
        /// </summary>
        public static List<string> GetComputeIdsByFilter(Context ctx, DynamicObject filterObj)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpLogExtService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpLogExtService>(ctx);
            try
            {
                return service.GetComputeIdsByFilter(ctx, filterObj);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This one is back on IMrpLogService. It takes only ctx and returns a single long, which
        /// is passed through without interpretation.
        /// </summary>
        public static long GetLastestMrpLogId(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpLogService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpLogService>(ctx);
            try
            {
                return service.GetLastestMrpLogId(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// computeIds goes to IMrpLogExtService, and the returned list is whatever subset or order
        /// the service produces.
        /// </summary>
        public static List<string> GetValidComputeIds(Context ctx, List<string> computeIds)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpLogExtService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpLogExtService>(ctx);
            try
            {
                return service.GetValidComputeIds(ctx, computeIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the single-id form of GetValidComputeIds on the same extension contract. Each
        /// call opens its own service, so checking many ids one at a time repeats the open and
        /// close for each id.
        /// </summary>
        public static bool IsValidComputeId(Context ctx, string computeId)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpLogExtService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpLogExtService>(ctx);
            try
            {
                return service.IsValidComputeId(ctx, computeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MRPOrderDSQueryServiceHelper
    {
        /// <summary>
        /// demandInfos is an IEnumerable and is forwarded without being materialised here. The
        /// enumerable the contract returns reaches the caller after CloseService has run.
        /// </summary>
        public static IEnumerable<DynamicObject> GetComputeIdByDemandInfo(Context ctx, IEnumerable<DynamicObject> demandInfos)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPOrderDSQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPOrderDSQueryService>(ctx);
            try
            {
                return service.GetComputeIdByDemandInfo(ctx, demandInfos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// demandFormId and computeId are both strings. They are forwarded in the declared order,
        /// and swapping them at a call site would still compile.
        /// </summary>
        public static IEnumerable<DynamicObject> GetDemandInfoByComputeId(Context ctx, string demandFormId, string computeId)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPOrderDSQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPOrderDSQueryService>(ctx);
            try
            {
                return service.GetDemandInfoByComputeId(ctx, demandFormId, computeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MRPPeriodPlanServiceHelper
    {
        /// <summary>
        /// mppOption carries the period-plan settings and option the operation settings. Both go
        /// unchanged to GetMRPPeriodPlanDatas.
        /// </summary>
        public static IOperationResult GetMRPPeriodPlanDatas(Context ctx, MRPPeriodPlanOption mppOption, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IMRPPeriodPlanService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMRPPeriodPlanService>(ctx);
            try
            {
                return service.GetMRPPeriodPlanDatas(ctx, mppOption, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MTOINVAdjustServiceHelper
    {
        /// <summary>
        /// infos and option are forwarded, and the returned IEnumerable is the contract's. The
        /// caller enumerates it only after the service has been closed.
        /// </summary>
        public static IEnumerable<DynamicObject> AppendSerialNos(Context ctx, IEnumerable<DynamicObject> infos, MTOINVOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IMTOINVAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMTOINVAdjustService>(ctx);
            try
            {
                return service.AppendSerialNos(ctx, infos, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The return type is spelled with its full Kingdee.BOS.Core.DynamicForm namespace but is
        /// the same IOperationResult the other helpers return.
        /// </summary>
        public static Kingdee.BOS.Core.DynamicForm.IOperationResult GetFeelMtoInvInfos(Context ctx, MTOINVOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IMTOINVAdjustService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMTOINVAdjustService>(ctx);
            try
            {
                return service.GetFeelMtoInvInfos(ctx, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MasterPlanApprovalServiceHelper
    {
        /// <summary>
        /// Five arguments go through in order: centerIds, curDailyLoad, timeZoneField, centerType.
        /// The DynamicObject list comes back unchanged.
        /// </summary>
        public static List<DynamicObject> BindCenterEntry(Context ctx, List<long> centerIds, List<DynamicObject> curDailyLoad, List<PLNTimeZoneField> timeZoneField, DynamicObjectType centerType)
        {
            IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService>(ctx);
            try
            {
                return service.BindCenterEntry(ctx, centerIds, curDailyLoad, timeZoneField, centerType);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// currDate and centerIds are forwarded, and the daily-load list returned is the contract's
        /// instance.
        /// </summary>
        public static List<DynamicObject> GetDailyLoad(Context ctx, DateTime currDate, List<long> centerIds)
        {
            IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService>(ctx);
            try
            {
                return service.GetDailyLoad(ctx, currDate, centerIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The result pairs a BusinessInfo with a LayoutInfo in one Tuple. templateFiled is
        /// forwarded under that spelling.
        /// </summary>
        public static Tuple<BusinessInfo, LayoutInfo> GetNewBusinessInfo(Context ctx, FormMetadata metaData, List<string> entityKeys, List<PLNTimeZoneField> newField, string templateFiled)
        {
            IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService>(ctx);
            try
            {
                return service.GetNewBusinessInfo(ctx, metaData, entityKeys, newField, templateFiled);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// queryParam and timeZoneSettings go to the contract, and the list of PLNTimeZoneField it
        /// builds is returned as is.
        /// </summary>
        public static List<PLNTimeZoneField> GetTimeZoneField(Context ctx, MasterPlanApprovalQueryParam queryParam, List<PLNTimeZoneSetting> timeZoneSettings)
        {
            IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService>(ctx);
            try
            {
                return service.GetTimeZoneField(ctx, queryParam, timeZoneSettings);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// As in GetFinishMoOrSubEntryId, ctx is not the first parameter here: centerEntrs comes
        /// first. The service is still resolved from ctx before the call.
        /// </summary>
        public static IOperationResult SaveLineChangeEntity(List<DynamicObject> centerEntrs, Context ctx, long capCenterId)
        {
            IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMasterPlanApprovalService>(ctx);
            try
            {
                return service.SaveLineChangeEntity(centerEntrs, ctx, capCenterId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MrpComputeServiceHelper
    {
        /// <summary>
        /// The method name keeps the spelling CleareMrpMetaDataCache, matching the contract member
        /// it calls. It is a void call with ctx only.
        /// </summary>
        public static void CleareMrpMetaDataCache(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpComputeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpComputeService>(ctx);
            try
            {
                service.CleareMrpMetaDataCache(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// conflictData is forwarded unchanged. This wrapper does nothing to pair a deregistration
        /// with an earlier RegisterMrpConflictPoint, since each runs in its own service session.
        /// </summary>
        public static void DeregisterMrpConflictPoint(Context ctx, MrpConflictData conflictData)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpComputeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpComputeService>(ctx);
            try
            {
                service.DeregisterMrpConflictPoint(ctx, conflictData);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The string-to-string dictionary returned by the contract is handed back, with no caching
        /// in this helper.
        /// </summary>
        public static Dictionary<string, string> GetLatestMrpResultId(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpComputeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpComputeService>(ctx);
            try
            {
                return service.GetLatestMrpResultId(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// mrpComputeId selects the run whose progress the contract reports. The result comes back
        /// as an IOperationResult rather than a number.
        /// </summary>
        public static IOperationResult GetMrpProgressRate(Context ctx, string mrpComputeId)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpComputeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpComputeService>(ctx);
            try
            {
                return service.GetMrpProgressRate(ctx, mrpComputeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The bool comes straight from IMrpComputeService.IsRunning.
        /// PLNCommonServiceHelper.IsMrpRunning further down asks IPLNCommonService instead, and the
        /// two are separate contract calls.
        /// </summary>
        public static bool IsRunning(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpComputeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpComputeService>(ctx);
            try
            {
                return service.IsRunning(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the registration counterpart of DeregisterMrpConflictPoint. A caller that
        /// registers must itself make the matching deregister call, because nothing here links the
        /// two.
        /// </summary>
        public static void RegisterMrpConflictPoint(Context ctx, MrpConflictData conflictData)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpComputeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpComputeService>(ctx);
            try
            {
                service.RegisterMrpConflictPoint(ctx, conflictData);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// mrpDataObject and option go to RunMrp unchanged. The whole run's outcome is carried back
        /// in the IOperationResult.
        /// </summary>
        public static IOperationResult RunMrp(Context ctx, DynamicObject mrpDataObject, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpComputeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpComputeService>(ctx);
            try
            {
                return service.RunMrp(ctx, mrpDataObject, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Although it sits in MrpComputeServiceHelper, this method resolves IMrpValidationService.
        /// Every type in its signature is fully qualified, but they name the same Context,
        /// DynamicObject and OperateOption types used elsewhere.
        /// </summary>
        public static Kingdee.BOS.Core.DynamicForm.IOperationResult ValidateWizardStep1DataObject(Kingdee.BOS.Context ctx, Kingdee.BOS.Orm.DataEntity.DynamicObject mrpWizardData, Kingdee.BOS.Orm.OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpValidationService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpValidationService>(ctx);
            try
            {
                return service.ValidateWizardStep1DataObject(ctx, mrpWizardData, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MrpModelServiceHelper
    {
        /// <summary>
        /// id defaults to null and is written into the call, so ResetBusinessModelData(ctx) sends
        /// null to the contract. The String alias is the same type as string.
        /// </summary>
        public static void ResetBusinessModelData(Context ctx, String id = null)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpModelService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpModelService>(ctx);
            try
            {
                service.ResetBusinessModelData(ctx, id);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This has the same optional-id pattern as ResetBusinessModelData, but forwards to
        /// ResetDataPolicyData.
        /// </summary>
        public static void ResetDataPolicyData(Context ctx, String id = null)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpModelService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpModelService>(ctx);
            try
            {
                service.ResetDataPolicyData(ctx, id);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the third reset method on IMrpModelService, again with a null default for id
        /// that is forwarded as is.
        /// </summary>
        public static void ResetLogicUnitData(Context ctx, String id = null)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpModelService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpModelService>(ctx);
            try
            {
                service.ResetLogicUnitData(ctx, id);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MrpWizardServiceHelper
    {
        /// <summary>
        /// orgIds is forwarded, and the DynamicObjectCollection from the contract is returned
        /// without copying.
        /// </summary>
        public static DynamicObjectCollection GetCalInfoByOrgIds(Context ctx, List<long> orgIds)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpWizardService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpWizardService>(ctx);
            try
            {
                return service.GetCalInfoByOrgIds(ctx, orgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// isFromWriteOff defaults to false. A call that passes only the first four values binds
        /// here, not to the seven-parameter overload, and the contract receives false.
        /// </summary>
        public static DynamicObjectCollection GetFoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial, bool isFromWriteOff = false)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpWizardService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpWizardService>(ctx);
            try
            {
                return service.GetFoEntryIdByFilter(ctx, dsOptionList, orgs, isOnlyMpsMaterial, isFromWriteOff);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload has no defaults and adds isEnableMultiOrgWriteOff and writeOffSchemeId.
        /// All seven arguments reach the contract's matching overload in the same order.
        /// </summary>
        public static DynamicObjectCollection GetFoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial, bool isFromWriteOff, bool isEnableMultiOrgWriteOff, long writeOffSchemeId)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpWizardService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpWizardService>(ctx);
            try
            {
                return service.GetFoEntryIdByFilter(ctx, dsOptionList, orgs, isOnlyMpsMaterial, isFromWriteOff, isEnableMultiOrgWriteOff, writeOffSchemeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This takes the same first four parameters as GetFoEntryIdByFilter but calls
        /// GetPlIdByFilter4List, which has no write-off flags.
        /// </summary>
        public static DynamicObjectCollection GetPlIdByFilter4List(Context ctx, List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpWizardService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpWizardService>(ctx);
            try
            {
                return service.GetPlIdByFilter4List(ctx, dsOptionList, orgs, isOnlyMpsMaterial);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// supplyOrgs sits between orgs and isOnlyMpsMaterial, one place later than in the Fo
        /// variant. isFromWriteOff again defaults to false and is forwarded explicitly.
        /// </summary>
        public static DynamicObjectCollection GetSoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs, List<long> supplyOrgs, bool isOnlyMpsMaterial, bool isFromWriteOff = false)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpWizardService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpWizardService>(ctx);
            try
            {
                return service.GetSoEntryIdByFilter(ctx, dsOptionList, orgs, supplyOrgs, isOnlyMpsMaterial, isFromWriteOff);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the full form with the multi-org write-off flag and scheme id. It is chosen
        /// whenever all eight arguments are supplied.
        /// </summary>
        public static DynamicObjectCollection GetSoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs, List<long> supplyOrgs, bool isOnlyMpsMaterial, bool isFromWriteOff, bool isEnableMultiOrgWriteOff, long writeOffSchemeId)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpWizardService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpWizardService>(ctx);
            try
            {
                return service.GetSoEntryIdByFilter(ctx, dsOptionList, orgs, supplyOrgs, isOnlyMpsMaterial, isFromWriteOff, isEnableMultiOrgWriteOff, writeOffSchemeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class MtrlDSDataSumCalcServiceHelper
    {
        /// <summary>
        /// The return type is written as Boolean, which is the same type as bool. computeId is
        /// forwarded and the contract's answer returned.
        /// </summary>
        public static Boolean CheckMtrlDSDataByComputeId(Context ctx, string computeId)
        {
            IxbeNo.MFG.Contracts.PLN.IMtrlDSDataSumCalcService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMtrlDSDataSumCalcService>(ctx);
            try
            {
                return service.CheckMtrlDSDataByComputeId(ctx, computeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a void delete keyed by computeId. The caller may call CheckMtrlDSDataByComputeId
        /// first, but this helper does not require it.
        /// </summary>
        public static void DeleteMtrlDSDataByComputeId(Context ctx, string computeId)
        {
            IxbeNo.MFG.Contracts.PLN.IMtrlDSDataSumCalcService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMtrlDSDataSumCalcService>(ctx);
            try
            {
                service.DeleteMtrlDSDataByComputeId(ctx, computeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class NewWriteOffServiceHelper
    {
        /// <summary>
        /// This is the first of six AutoWriteOff overloads on INewWriteOffService. This one takes
        /// autoSplit and dateDay and returns an IOperationResult.
        /// </summary>
        public static IOperationResult AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                // The arguments keep their order. Because startDate, endDate and dateDay are all
                // DateTime, a swapped pair still compiles.
                return service.AutoWriteOff(ctx, schema, startDate, endDate, autoSplit, dateDay);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the same as the overload above plus writeOffFilterOption. It binds only when
        /// that seventh argument is supplied.
        /// </summary>
        public static IOperationResult AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay, WriteOffFilterOption writeOffFilterOption)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.AutoWriteOff(ctx, schema, startDate, endDate, autoSplit, dateDay, writeOffFilterOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload has autoSplit but no dateDay, and still returns an IOperationResult.
        /// </summary>
        public static IOperationResult AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.AutoWriteOff(ctx, schema, startDate, endDate, autoSplit);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload returns void even though it takes dateDay. The fifth argument's type,
        /// DateTime here and bool above, decides which of the five-argument overloads a call
        /// reaches.
        /// </summary>
        public static void AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, DateTime dateDay)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                service.AutoWriteOff(ctx, schema, startDate, endDate, dateDay);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the shortest schema-based form: the date range only, with no flags and a void
        /// result.
        /// </summary>
        public static void AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                service.AutoWriteOff(ctx, schema, startDate, endDate);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes a scheme id as a long instead of the schema DynamicObject. It is the
        /// only form where the schema is not passed as an object.
        /// </summary>
        public static IOperationResult AutoWriteOff(Context ctx, long schemaId)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.AutoWriteOff(ctx, schemaId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// schema and writeOffDatas are forwarded unchanged. The result reports the outcome of the
        /// write-off applied to that collection.
        /// </summary>
        public static IOperationResult DoWriteOff(Context ctx, DynamicObject schema, DynamicObjectCollection writeOffDatas)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.DoWriteOff(ctx, schema, writeOffDatas);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The method name keeps the spelling GetAtoWriteOffResutl, as on the contract. computeId,
        /// lstMaterialMasterId and option go through in order.
        /// </summary>
        public static IOperationResult GetAtoWriteOffResutl(Context ctx, string computeId, List<long> lstMaterialMasterId, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.GetAtoWriteOffResutl(ctx, computeId, lstMaterialMasterId, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This mirrors the AutoWriteOff overload with autoSplit and dateDay, but calls
        /// GetBillScope.
        /// </summary>
        public static IOperationResult GetBillScope(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.GetBillScope(ctx, schema, startDate, endDate, autoSplit, dateDay);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the GetBillScope counterpart that also takes writeOffFilterOption.
        /// </summary>
        public static IOperationResult GetBillScope(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay, WriteOffFilterOption writeOffFilterOption)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.GetBillScope(ctx, schema, startDate, endDate, autoSplit, dateDay, writeOffFilterOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the GetBillScope form without dateDay.
        /// </summary>
        public static IOperationResult GetBillScope(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.GetBillScope(ctx, schema, startDate, endDate, autoSplit);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// schemeId is a long, and the string returned is the contract's table name, handed back
        /// unchanged.
        /// </summary>
        public static string GetRelationResultTableName(Context ctx, long schemeId)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.GetRelationResultTableName(ctx, schemeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the sibling of GetRelationResultTableName for the same schemeId. Each call
        /// resolves the service anew.
        /// </summary>
        public static string GetResultTableName(Context ctx, long schemeId)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.GetResultTableName(ctx, schemeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// tableName is forwarded as given. The other methods in this class that yield table names
        /// are GetResultTableName and GetRelationResultTableName.
        /// </summary>
        public static DynamicObjectCollection GetWriteOffPersonAndDate(Context ctx, string tableName)
        {
            IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.WriteOff.INewWriteOffService>(ctx);
            try
            {
                return service.GetWriteOffPersonAndDate(ctx, tableName);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class OrderDSStateServiceHelper
    {
        /// <summary>
        /// infos is an IEnumerable forwarded without enumeration here. If it is lazy, it is
        /// enumerated only inside the contract call.
        /// </summary>
        public static void UpdateODSState(Context ctx, IEnumerable<DynamicObject> infos)
        {
            IxbeNo.MFG.Contracts.PLN.IOrderDSStateService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IOrderDSStateService>(ctx);
            try
            {
                service.UpdateODSState(ctx, infos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the same argument shape as UpdateODSState, but the call goes to UpdateOtherQty.
        /// </summary>
        public static void UpdateOtherQty(Context ctx, IEnumerable<DynamicObject> infos)
        {
            IxbeNo.MFG.Contracts.PLN.IOrderDSStateService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IOrderDSStateService>(ctx);
            try
            {
                service.UpdateOtherQty(ctx, infos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class OrderUpdateIsMrpServiceHelper
    {
        /// <summary>
        /// eIds defaults to null and is forwarded explicitly, so UpdateForeOrderIsMrp(ctx) hands
        /// null to the contract.
        /// </summary>
        public static void UpdateForeOrderIsMrp(Context ctx, List<long> eIds = null)
        {
            IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService>(ctx);
            try
            {
                service.UpdateForeOrderIsMrp(ctx, eIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the production-order variant of the same null-default pattern on
        /// IOrderUpdateIsMrpService.
        /// </summary>
        public static void UpdateMOIsMrp(Context ctx, List<long> eIds = null)
        {
            IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService>(ctx);
            try
            {
                service.UpdateMOIsMrp(ctx, eIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the plan-order variant, with the same optional eIds.
        /// </summary>
        public static void UpdatePlanOrderIsMrp(Context ctx, List<long> eIds = null)
        {
            IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService>(ctx);
            try
            {
                service.UpdatePlanOrderIsMrp(ctx, eIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// UpdateROIsMrp follows the same pattern, with eIds defaulting to null.
        /// </summary>
        public static void UpdateROIsMrp(Context ctx, List<long> eIds = null)
        {
            IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService>(ctx);
            try
            {
                service.UpdateROIsMrp(ctx, eIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Here the parameter is named ids rather than eIds, which matters only to callers using
        /// named arguments.
        /// </summary>
        public static void UpdateReqOrderIsMrp(Context ctx, List<long> ids = null)
        {
            IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService>(ctx);
            try
            {
                service.UpdateReqOrderIsMrp(ctx, ids);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the last of the six updaters. Calling several of them makes that many separate
        /// service sessions.
        /// </summary>
        public static void UpdateSalOrderIsMrp(Context ctx, List<long> eIds = null)
        {
            IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IOrderUpdateIsMrpService>(ctx);
            try
            {
                service.UpdateSalOrderIsMrp(ctx, eIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PCPlatForgaldeRoHelper
    {
        /// <summary>
        /// moEntryIds goes to GetAfterMoTranferDatas, whose name is spelled that way on the
        /// contract. The list comes back unchanged.
        /// </summary>
        public static List<DynamicObject> GetAfterMoTranferDatas(Context ctx, List<long> moEntryIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetAfterMoTranferDatas(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the subcontract counterpart, taking subEntryIds.
        /// </summary>
        public static List<DynamicObject> GetAfterSubTranferDatas(Context ctx, List<long> subEntryIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetAfterSubTranferDatas(ctx, subEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This takes only ctx, and returns the contract's List&lt;DynamicObject&gt; as is.
        /// </summary>
        public static List<DynamicObject> GetAuxFlexDatas(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetAuxFlexDatas(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// materialId, unitInfo, baseUnitInfo and qty are forwarded. The decimal result is whatever
        /// the contract computes, with no rounding added here.
        /// </summary>
        public static decimal GetBaseToUnitPrecisionQty(Context ctx, long materialId, DynamicObject unitInfo, DynamicObject baseUnitInfo, decimal qty)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetBaseToUnitPrecisionQty(ctx, materialId, unitInfo, baseUnitInfo, qty);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// queryOption is a PCPlatQueryOption. The same type also drives GetMoDatas,
        /// GetSalOrderDatas and GetSubDatas in this class.
        /// </summary>
        public static IOperationResult GetFCOrderDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetFCOrderDatas(ctx, queryOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the same query-option shape as GetFCOrderDatas, sent to GetMoDatas.
        /// </summary>
        public static IOperationResult GetMoDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetMoDatas(ctx, queryOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// reqSrc is a string passed alongside srcDatas. This three-argument form binds to the
        /// contract overload without a query option.
        /// </summary>
        public static IOperationResult GetMoOrSubDatasBySrcData(Context ctx, List<DynamicObject> srcDatas, string reqSrc)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetMoOrSubDatasBySrcData(ctx, srcDatas, reqSrc);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This adds queryOption, and a call reaches this overload only when a PCPlatQueryOption is
        /// supplied.
        /// </summary>
        public static IOperationResult GetMoOrSubDatasBySrcData(Context ctx, List<DynamicObject> srcDatas, string reqSrc, PCPlatQueryOption queryOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetMoOrSubDatasBySrcData(ctx, srcDatas, reqSrc, queryOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This takes a PCPlatQueryPPBOMOption, not the PCPlatQueryOption used by the order-level
        /// queries.
        /// </summary>
        public static List<DynamicObject> GetMtrlAuxDatas(Context ctx, PCPlatQueryPPBOMOption queryOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetMtrlAuxDatas(ctx, queryOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This uses the order-level option type but returns a List&lt;long&gt; rather than an
        /// IOperationResult.
        /// </summary>
        public static List<long> GetMtrlDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetMtrlDatas(ctx, queryOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This has the same option type as GetMtrlAuxDatas, and returns a
        /// List&lt;DynamicObject&gt;.
        /// </summary>
        public static List<DynamicObject> GetMtrlInvDatas(Context ctx, PCPlatQueryPPBOMOption queryOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetMtrlInvDatas(ctx, queryOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The parameter is named queryIMCOMOption but has the PCPlatQueryPPBOMOption type shared
        /// with the PPBOM queries.
        /// </summary>
        public static IOperationResult GetPRDIMCOMDatas(Context ctx, PCPlatQueryPPBOMOption queryIMCOMOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetPRDIMCOMDatas(ctx, queryIMCOMOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// moEntryIds goes to GetPrdPPBOMConfirmUseRateDatas. GetSubPPBOMConfirmUseRateDatas below
        /// takes subEntryIds instead.
        /// </summary>
        public static List<DynamicObject> GetPrdPPBOMConfirmUseRateDatas(Context ctx, List<long> moEntryIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetPrdPPBOMConfirmUseRateDatas(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The production PPBOM query is forwarded to GetPrdPPBOMDatas and its IOperationResult
        /// returned.
        /// </summary>
        public static IOperationResult GetPrdPPBOMDatas(Context ctx, PCPlatQueryPPBOMOption queryPPBOMOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetPrdPPBOMDatas(ctx, queryPPBOMOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The result is a dictionary whose values are IGrouping&lt;long, DynamicObject&gt;, keyed
        /// by long. It is returned exactly as the contract built it.
        /// </summary>
        public static Dictionary<long, IGrouping<long, DynamicObject>> GetPrdPPBOMPickDatas(Context ctx, List<long> moEntryIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetPrdPPBOMPickDatas(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// queryShorOption goes to GetPrdShorDatas. The Sub counterpart further down takes the same
        /// option type.
        /// </summary>
        public static IOperationResult GetPrdShorDatas(Context ctx, PCPlatQueryPPBOMOption queryShorOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetPrdShorDatas(ctx, queryShorOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// srcDatas is forwarded unchanged, and the returned list is the contract's instance.
        /// </summary>
        public static List<DynamicObject> GetRLSupplyTreeDatas(Context ctx, List<DynamicObject> srcDatas)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetRLSupplyTreeDatas(ctx, srcDatas);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the subcontract counterpart of GetPRDIMCOMDatas, with the same option type.
        /// </summary>
        public static IOperationResult GetSUBIMCOMDatas(Context ctx, PCPlatQueryPPBOMOption queryIMCOMOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetSUBIMCOMDatas(ctx, queryIMCOMOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This has the same order-level option type as GetMoDatas, sent to GetSalOrderDatas.
        /// </summary>
        public static IOperationResult GetSalOrderDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetSalOrderDatas(ctx, queryOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the subcontract order query with the same option type.
        /// </summary>
        public static IOperationResult GetSubDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetSubDatas(ctx, queryOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// subEntryIds goes to GetSubPPBOMConfirmUseRateDatas.
        /// </summary>
        public static List<DynamicObject> GetSubPPBOMConfirmUseRateDatas(Context ctx, List<long> subEntryIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetSubPPBOMConfirmUseRateDatas(ctx, subEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the subcontract PPBOM query with the same option type as GetPrdPPBOMDatas.
        /// </summary>
        public static IOperationResult GetSubPPBOMDatas(Context ctx, PCPlatQueryPPBOMOption queryPPBOMOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetSubPPBOMDatas(ctx, queryPPBOMOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This returns the same grouping-dictionary shape as GetPrdPPBOMPickDatas, keyed from
        /// subEntryIds.
        /// </summary>
        public static Dictionary<long, IGrouping<long, DynamicObject>> GetSubPPBOMPickDatas(Context ctx, List<long> subEntryIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetSubPPBOMPickDatas(ctx, subEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the subcontract shortage query.
        /// </summary>
        public static IOperationResult GetSubShorDatas(Context ctx, PCPlatQueryPPBOMOption queryShorOption)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                return service.GetSubShorDatas(ctx, queryShorOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Both entry-id lists are forwarded in one call, production ones first. It is a void call
        /// with no count returned.
        /// </summary>
        public static void UpdateAdjustPMMatchDetailLog(Context ctx, List<long> prdPPBomEntryIds, List<long> subPPBomEntryIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                service.UpdateAdjustPMMatchDetailLog(ctx, prdPPBomEntryIds, subPPBomEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This takes the same two lists as UpdateAdjustPMMatchDetailLog but calls
        /// UpdatePMMatchDetailLog. Each opens its own service session.
        /// </summary>
        public static void UpdatePMMatchDetailLog(Context ctx, List<long> prdPPBomEntryIds, List<long> subPPBomEntryIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPCPlatForgaldeRo>(ctx);
            try
            {
                service.UpdatePMMatchDetailLog(ctx, prdPPBomEntryIds, subPPBomEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PLNCommonServiceHelper
    {
        /// <summary>
        /// lstComputeId is forwarded as a list of strings, and the void result gives no count of
        /// removed logs.
        /// </summary>
        public static void DeleteMrpLogByComputeId(Context ctx, List<string> lstComputeId)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                service.DeleteMrpLogByComputeId(ctx, lstComputeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// billFormId is forwarded, and the string id comes back unchanged.
        /// </summary>
        public static string GetDefaultBillTypeID(Context ctx, string billFormId)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                return service.GetDefaultBillTypeID(ctx, billFormId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// args is a ComputeFinishDateArgs forwarded whole. The DateTime result is returned without
        /// adjustment.
        /// </summary>
        public static DateTime GetFinishDate(Context ctx, ComputeFinishDateArgs args)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                return service.GetFinishDate(ctx, args);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// position defaults to true and is written into the call. This overload returns a
        /// List&lt;long&gt;, while the one below returns a single long.
        /// </summary>
        public static List<long> GetOrgByBizRelation(Context ctx, long srcOrgId, List<string> bizRelation, bool position = true)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                return service.GetOrgByBizRelation(ctx, srcOrgId, bizRelation, position);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes a FormMetadata and an orgRelShip string instead of a list of
        /// relations. The different third parameter type keeps the two overloads apart.
        /// </summary>
        public static long GetOrgByBizRelation(Context ctx, long srcOrgId, Kingdee.BOS.Core.Metadata.FormMetadata brTypeMeta, string orgRelShip)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                return service.GetOrgByBizRelation(ctx, srcOrgId, brTypeMeta, orgRelShip);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// position defaults to true here as well and is forwarded explicitly.
        /// </summary>
        public static List<long> GetOrgByPlanRelation(Context ctx, long srcOrgId, bool position = true)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                return service.GetOrgByPlanRelation(ctx, srcOrgId, position);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// orgId is forwarded, and the contract's string is returned as is.
        /// </summary>
        public static string GetOrgFunctions(Context ctx, long orgId)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                return service.GetOrgFunctions(ctx, orgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This method lives in PLNCommonServiceHelper but resolves IMrpDSDataService. The three
        /// IEnumerable&lt;long&gt; arguments are forwarded without being enumerated here.
        /// </summary>
        public static IOperationResult GetSupplyData(Context ctx, IEnumerable<long> materialIds, IEnumerable<long> demandOrgIds, IEnumerable<long> supplyOrgIds, GetSupplyBillListOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpDSDataService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpDSDataService>(ctx);
            try
            {
                return service.GetSupplyData(ctx, materialIds, demandOrgIds, supplyOrgIds, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This asks IPLNCommonService. MrpComputeServiceHelper.IsRunning asks IMrpComputeService,
        /// and the two calls are independent.
        /// </summary>
        public static bool IsMrpRunning(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                return service.IsMrpRunning(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// calendarType is the Enu_CalendarOwnerLayerType enum, written with its full path. All
        /// five arguments keep their order.
        /// </summary>
        public static bool JudgeDateCalender(Context ctx, DateTime dateTime, long judgeDptId, IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType calendarType, long mainOrgId)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                return service.JudgeDateCalender(ctx, dateTime, judgeDptId, calendarType, mainOrgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This resolves IMrpDSDataService, like GetSupplyData above. It is a void call on ctx
        /// alone.
        /// </summary>
        public static void PreRefreshDefBomCache(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpDSDataService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpDSDataService>(ctx);
            try
            {
                service.PreRefreshDefBomCache(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// isEnableReserve is forwarded as is, and the void call returns nothing to the caller.
        /// </summary>
        public static void UpdateMetadataByReserveParam(Context ctx, bool isEnableReserve)
        {
            IxbeNo.MFG.Contracts.PLN.IPLNCommonService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPLNCommonService>(ctx);
            try
            {
                service.UpdateMetadataByReserveParam(ctx, isEnableReserve);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PlanAreaServiceHelper
    {
        /// <summary>
        /// planAreaIds is forwarded, and the list the contract builds is returned unchanged.
        /// </summary>
        public static List<long> GetLowerPlanAreas(Context ctx, List<long> planAreaIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanAreaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanAreaService>(ctx);
            try
            {
                return service.GetLowerPlanAreas(ctx, planAreaIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// height and width are ints forwarded with option. No bounds are applied here.
        /// </summary>
        public static IOperationResult GetPWSTopoGraphXml(Context ctx, int height, int width, ShowPlanAreaGraphOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanAreaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanAreaService>(ctx);
            try
            {
                return service.GetPWSTopoGraphXml(ctx, height, width, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// billStatus defaults to KdApproved and forbidStatus to KdNormal. As optional parameters,
        /// those values are fixed into each caller's call and forwarded explicitly, so the contract
        /// never applies defaults of its own.
        /// </summary>
        public static IOperationResult GetPlanWorkshopList(Context ctx, ShowPlanAreaGraphOption option, BOSEnums.Enu_BillStatus billStatus = BOSEnums.Enu_BillStatus.KdApproved, BOSEnums.Enu_ForbidStatus forbidStatus = BOSEnums.Enu_ForbidStatus.KdNormal)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanAreaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanAreaService>(ctx);
            try
            {
                return service.GetPlanWorkshopList(ctx, option, billStatus, forbidStatus);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// businessInfo, dataObject and selectIds go through in order, and the bool result is the
        /// contract's answer.
        /// </summary>
        public static bool IsPAConstainsSelectIds(Context ctx, BusinessInfo businessInfo, DynamicObject dataObject, List<long> selectIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanAreaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanAreaService>(ctx);
            try
            {
                return service.IsPAConstainsSelectIds(ctx, businessInfo, dataObject, selectIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This takes only ctx and returns a single DynamicObject, which may be whatever the
        /// service yields, null included.
        /// </summary>
        public static DynamicObject LoadSalePlanArea(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanAreaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanAreaService>(ctx);
            try
            {
                return service.LoadSalePlanArea(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a parameterless check whose findings come back in the IOperationResult.
        /// </summary>
        public static IOperationResult PlanWorkshopNestingCheck(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanAreaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanAreaService>(ctx);
            try
            {
                return service.PlanWorkshopNestingCheck(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// planAreaType is an int forwarded with no mapping here. useOrgid keeps its spelling.
        /// </summary>
        public static IOperationResult RefreshMaterialPlanArea(Context ctx, List<long> workshopIds, long planAreaId, int planAreaType, long useOrgid)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanAreaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanAreaService>(ctx);
            try
            {
                return service.RefreshMaterialPlanArea(ctx, workshopIds, planAreaId, planAreaType, useOrgid);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// planAreaIds is forwarded, and the outcome is reported through IOperationResult.
        /// </summary>
        public static IOperationResult UnLockPlanArea(Context ctx, List<long> planAreaIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanAreaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanAreaService>(ctx);
            try
            {
                return service.UnLockPlanArea(ctx, planAreaIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a void call over the same kind of id list used by UnLockPlanArea.
        /// </summary>
        public static void UpdateAllLowerPlanAreaToLockStatus(Context ctx, List<long> planAreaIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanAreaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanAreaService>(ctx);
            try
            {
                service.UpdateAllLowerPlanAreaToLockStatus(ctx, planAreaIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PlanForecastServiceHelper
    {
        /// <summary>
        /// averaRows, forecastOrgId and currentDate are forwarded. The result type is
        /// OperateResultCollection, not IOperationResult.
        /// </summary>
        public static OperateResultCollection AveraValidation(Context ctx, List<DynamicObject> averaRows, long forecastOrgId, DateTime currentDate)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanForecastService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanForecastService>(ctx);
            try
            {
                return service.AveraValidation(ctx, averaRows, forecastOrgId, currentDate);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The org id comes before the rows here, the reverse of AveraValidation. The result
        /// dictionary maps a DynamicObject key to a list of DynamicObject.
        /// </summary>
        public static Dictionary<DynamicObject, List<DynamicObject>> ForecastAvera(Context ctx, long foreCastOrgId, List<DynamicObject> averaRows)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanForecastService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanForecastService>(ctx);
            try
            {
                return service.ForecastAvera(ctx, foreCastOrgId, averaRows);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// custMaterialId is a string, and the string result comes back unchanged.
        /// </summary>
        public static string GetCustMaterialCustId(Context ctx, string custMaterialId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanForecastService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanForecastService>(ctx);
            try
            {
                return service.GetCustMaterialCustId(ctx, custMaterialId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// number, custId and useOrgId go through in order.
        /// </summary>
        public static string GetCustMaterialId(Context ctx, string number, long custId, long useOrgId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanForecastService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanForecastService>(ctx);
            try
            {
                return service.GetCustMaterialId(ctx, number, custId, useOrgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lstMapId and foreOrgNum are forwarded. The nested string dictionary is returned exactly
        /// as built by the contract.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> GetCustmtrlIdsByCustmtrlNOs(Context ctx, List<string> lstMapId, string foreOrgNum)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanForecastService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanForecastService>(ctx);
            try
            {
                return service.GetCustmtrlIdsByCustmtrlNOs(ctx, lstMapId, foreOrgNum);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This has the same lstMapId input as GetCustmtrlIdsByCustmtrlNOs, but returns a
        /// DynamicObjectCollection.
        /// </summary>
        public static DynamicObjectCollection GetCustomMaterialInfo(Context ctx, List<string> lstMapId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanForecastService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanForecastService>(ctx);
            try
            {
                return service.GetCustomMaterialInfo(ctx, lstMapId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The name keeps the lower-case r in GetrightCustmtrlId, matching the contract member.
        /// </summary>
        public static string GetrightCustmtrlId(Context ctx, string custMaterialId, long custId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanForecastService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanForecastService>(ctx);
            try
            {
                return service.GetrightCustmtrlId(ctx, custMaterialId, custId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PlanOrderBatchServiceHelper
    {
        /// <summary>
        /// filterParam is a FilterParameter forwarded whole. The same type drives
        /// RequirementOrderServiceHelper.GetRoByFilter.
        /// </summary>
        public static IEnumerable<DynamicObject> GetPoByFilter(Context ctx, FilterParameter filterParam)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanOrderBatchService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanOrderBatchService>(ctx);
            try
            {
                return service.GetPoByFilter(ctx, filterParam);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// strSort and poOrderPkId are forwarded. The sorted IEnumerable comes back from the
        /// contract unchanged.
        /// </summary>
        public static IEnumerable<DynamicObject> SortPoOrder(Context ctx, string strSort, List<object> poOrderPkId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanOrderBatchService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanOrderBatchService>(ctx);
            try
            {
                return service.SortPoOrder(ctx, strSort, poOrderPkId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PlanOrderServiceHelper
    {
        /// <summary>
        /// This resolves IPlanOrderService. Other methods in this class use IPlaobroBextService,
        /// IMergeService, IReleaseService and ISplitService, so one helper spans five contracts.
        /// </summary>
        public static DynamicObject BuildDataModel(Context ctx, DynamicObject planOrder)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanOrderService>(ctx);
            try
            {
                return service.BuildDataModel(ctx, planOrder);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This resolves IPlaobroBextService and forwards an Exception object as data. Nothing here
        /// rethrows or logs it.
        /// </summary>
        public static void DelUserParamErrorXmlData(Context ctx, Exception ex)
        {
            IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService>(ctx);
            try
            {
                service.DelUserParamErrorXmlData(ctx, ex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// poRlInfos goes to the extension contract unchanged.
        /// </summary>
        public static List<DynamicObject> GetCanClosePl(Context ctx, List<DynamicObject> poRlInfos)
        {
            IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService>(ctx);
            try
            {
                return service.GetCanClosePl(ctx, poRlInfos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// oriBillInfos is a List&lt;OriBillInfo&gt;, a different input type from the DynamicObject
        /// lists used nearby.
        /// </summary>
        public static List<DynamicObject> GetChildPlByRl(Context ctx, List<OriBillInfo> oriBillInfos)
        {
            IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService>(ctx);
            try
            {
                return service.GetChildPlByRl(ctx, oriBillInfos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is back on IPlanOrderService. billFormId is forwarded and the string returned.
        /// </summary>
        public static string GetDefaultReleaseBillType(Context ctx, string billFormId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanOrderService>(ctx);
            try
            {
                return service.GetDefaultReleaseBillType(ctx, billFormId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The dictionary values are nullable DateTime, so entries can come back without a date.
        /// That is passed through as is.
        /// </summary>
        public static Dictionary<long, DateTime?> GetDemandData(Context ctx, DynamicObject planOrderItem)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanOrderService>(ctx);
            try
            {
                return service.GetDemandData(ctx, planOrderItem);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// destOrgId comes before srcMtrlId, and both are longs, so swapping them would still
        /// compile.
        /// </summary>
        public static long GetMtrl(Context ctx, long destOrgId, long srcMtrlId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanOrderService>(ctx);
            try
            {
                return service.GetMtrl(ctx, destOrgId, srcMtrlId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This returns a long array rather than a list, straight from the contract.
        /// </summary>
        public static long[] GetOrgIdByMtrlId(Context ctx, long mtrlId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanOrderService>(ctx);
            try
            {
                return service.GetOrgIdByMtrlId(ctx, mtrlId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// orgId and firmStartDate are forwarded, and the DateTime result is returned unchanged.
        /// </summary>
        public static DateTime GetPreWorkDate(Context ctx, long orgId, DateTime firmStartDate)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanOrderService>(ctx);
            try
            {
                return service.GetPreWorkDate(ctx, orgId, firmStartDate);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This resolves IMergeService. selectedRows is the list-view selection collection,
        /// forwarded with option.
        /// </summary>
        public static IOperationResult MergeAction(Context ctx, ListSelectedRowCollection selectedRows, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IMergeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMergeService>(ctx);
            try
            {
                return service.MergeAction(ctx, selectedRows, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This resolves IReleaseService. plItems is forwarded without enumeration here.
        /// </summary>
        public static IOperationResult Release(Context ctx, IEnumerable<DynamicObject> plItems, ReleaseOption option)
        {
            IxbeNo.MFG.Contracts.PLN.IReleaseService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IReleaseService>(ctx);
            try
            {
                return service.Release(ctx, plItems, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The parameter is named context in this method. It is used both to resolve
        /// IPlaobroBextService and as the first argument.
        /// </summary>
        public static IOperationResult SetPLBomReserveConvert(Context context, List<DynamicObject> lstItems)
        {
            IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService>(context);
            try
            {
                return service.SetPLBomReserveConvert(context, lstItems);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This resolves ISplitService. pkId is a single long, and splitEntrys holds the rows to
        /// split into.
        /// </summary>
        public static IOperationResult SplitAction(Context ctx, long pkId, DynamicObjectCollection splitEntrys)
        {
            IxbeNo.MFG.Contracts.PLN.ISplitService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISplitService>(ctx);
            try
            {
                return service.SplitAction(ctx, pkId, splitEntrys);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// pkIds is a List&lt;Int64&gt;, and entrustOrgId is a DynamicObject despite its Id suffix.
        /// </summary>
        public static IOperationResult TransOrgEntrust(Context ctx, List<Int64> pkIds, string tgtReleaseType, DynamicObject entrustOrgId)
        {
            IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService>(ctx);
            try
            {
                return service.TransOrgEntrust(ctx, pkIds, tgtReleaseType, entrustOrgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Here pkIds is an object array, unlike the List&lt;Int64&gt; in TransOrgEntrust.
        /// </summary>
        public static IOperationResult TransReleaseType(Context ctx, Object[] pkIds, string tgtReleaseType)
        {
            IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService>(ctx);
            try
            {
                return service.TransReleaseType(ctx, pkIds, tgtReleaseType);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// srcMtrlId is a list even though the name is singular. It and orgId go to the extension
        /// contract.
        /// </summary>
        public static List<DynamicObject> ValidatorMtrlInEntrustOrg(Context ctx, List<long> srcMtrlId, long orgId)
        {
            IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.PlanOrderService.IPlaobroBextService>(ctx);
            try
            {
                return service.ValidatorMtrlInEntrustOrg(ctx, srcMtrlId, orgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PlanPlatForgaldeRoHelper
    {
        /// <summary>
        /// This is a ctx-only query returning a string, forwarded from IPlanPlatForgaldeRo.
        /// </summary>
        public static string GetAbnorScheduleCount(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetAbnorScheduleCount(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This four-argument GetBillNo takes a date, a bill number and an int directionType. Each
        /// value is forwarded as given.
        /// </summary>
        public static JSONObject GetBillNo(Context ctx, DateTime dt, string billNo, int directionType)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetBillNo(ctx, dt, billNo, directionType);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the one-argument GetBillNo. Overload resolution picks it whenever only the bill
        /// number string is passed.
        /// </summary>
        public static JSONObject GetBillNo(Context ctx, string billNo)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetBillNo(ctx, billNo);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The filter arguments go through in order, with customerIds last. The sibling delay
        /// queries end with workshopIds and supplierIds instead.
        /// </summary>
        public static DynamicObjectCollection GetDeliveryDelayInfo(Context ctx, List<long> queryExecStates, int daysToDelay, string isKeyItem, string planner, List<long> customerIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetDeliveryDelayInfo(ctx, queryExecStates, daysToDelay, isKeyItem, planner, customerIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// billNo and computeId are both strings, forwarded in the declared order.
        /// </summary>
        public static List<DynamicObject> GetExpMsgAdjustDatasFillMsg(Context ctx, string billNo, string computeId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetExpMsgAdjustDatasFillMsg(ctx, billNo, computeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This returns an int count straight from the contract.
        /// </summary>
        public static int GetForeCastOrderCountToday(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetForeCastOrderCountToday(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This returns a string rather than a number, passed back unchanged.
        /// </summary>
        public static string GetNotClearLogDays(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetNotClearLogDays(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a ctx-only string query to GetNotGlobalPLNCal.
        /// </summary>
        public static string GetNotGlobalPLNCal(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetNotGlobalPLNCal(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a ctx-only string query to GetNotScheduleDays.
        /// </summary>
        public static string GetNotScheduleDays(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetNotScheduleDays(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This returns an int from GetPlanRunTimesToday.
        /// </summary>
        public static int GetPlanRunTimesToday(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetPlanRunTimesToday(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This has the same parameter shape as GetDeliveryDelayInfo, but the last list is
        /// workshopIds.
        /// </summary>
        public static DynamicObjectCollection GetProduceDelayInfo(Context ctx, List<long> queryExecStates, int daysToDelay, string isKeyItem, string planner, List<long> workshopIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetProduceDelayInfo(ctx, queryExecStates, daysToDelay, isKeyItem, planner, workshopIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This has the same shape again, with supplierIds last.
        /// </summary>
        public static DynamicObjectCollection GetPurchaseDelayInfo(Context ctx, List<long> queryExecStates, int daysToDelay, string isKeyItem, string planner, List<long> supplierIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetPurchaseDelayInfo(ctx, queryExecStates, daysToDelay, isKeyItem, planner, supplierIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This returns an int, with no interpretation here.
        /// </summary>
        public static int GetReserveExceptData(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetReserveExceptData(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This returns the int from GetSaleOrderCountToday.
        /// </summary>
        public static int GetSaleOrderCountToday(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.GetSaleOrderCountToday(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a bool query on ctx alone.
        /// </summary>
        public static bool IsSchedule(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.IsSchedule(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// schemeNumbers and count are forwarded. count is an int with no range check here.
        /// </summary>
        public static DynamicObjectCollection MRPLastlySchemeRunCost(Context ctx, List<string> schemeNumbers, int count)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.MRPLastlySchemeRunCost(ctx, schemeNumbers, count);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a ctx-only query returning a DynamicObjectCollection.
        /// </summary>
        public static DynamicObjectCollection MRPRunningDatas(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanPlatForgaldeRo>(ctx);
            try
            {
                return service.MRPRunningDatas(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PlanSchemaServiceHelper
    {
        /// <summary>
        /// This is a ctx-only query returning an IEnumerable that the caller enumerates after
        /// CloseService.
        /// </summary>
        public static IEnumerable<DynamicObject> GetDSSourceBillTypeInfo(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetDSSourceBillTypeInfo(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This returns the string-keyed DynamicObject dictionary from the contract unchanged.
        /// </summary>
        public static Dictionary<string, DynamicObject> GetDefaultBillTypeIds(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetDefaultBillTypeIds(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This shares its name with SupplyDemandStateRptServiceHelper.GetDemandSourceBillTypeInfo,
        /// but calls IPlanSchemaService instead.
        /// </summary>
        public static IEnumerable<DynamicObject> GetDemandSourceBillTypeInfo(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetDemandSourceBillTypeInfo(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// key defaults to "BatchMRP", the same default as SaveMrpDefaultSchemeId4Batch below. A
        /// get and a save that both omit key therefore pass the same key to the contract.
        /// </summary>
        public static DynamicObjectCollection GetMrpDefaultSchemeId4Batch(Context ctx, string key = "BatchMRP")
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetMrpDefaultSchemeId4Batch(ctx, key);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// key defaults to "MRP", matching SaveMrpDefaultSchemeIdByScene. This method returns a
        /// single long.
        /// </summary>
        public static long GetMrpDefaultSchemeIdByScene(Context ctx, string key = "MRP")
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetMrpDefaultSchemeIdByScene(ctx, key);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// orgIds is forwarded, and the IEnumerable result is returned as is.
        /// </summary>
        public static IEnumerable<DynamicObject> GetMrpStockInfo(Context ctx, List<long> orgIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetMrpStockInfo(ctx, orgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a ctx-only query returning a long count.
        /// </summary>
        public static long GetRightSchemeCount(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetRightSchemeCount(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// types is a list of Enu_DirectDemandSourceType values, forwarded unchanged.
        /// </summary>
        public static List<long> GetSchemaIdsInScope(Context ctx, List<IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType> types)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetSchemaIdsInScope(ctx, types);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the counterpart of GetRightSchemeCount, sent to GetStdRightSchemeCount.
        /// </summary>
        public static long GetStdRightSchemeCount(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetStdRightSchemeCount(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the supply-side counterpart of GetDemandSourceBillTypeInfo on the same contract.
        /// </summary>
        public static IEnumerable<DynamicObject> GetSupplySourceBillTypeInfo(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.GetSupplySourceBillTypeInfo(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lPkId is forwarded, and the single DynamicObject the contract returns is passed back.
        /// </summary>
        public static DynamicObject LoadSchemaData(Context ctx, long lPkId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                return service.LoadSchemaData(ctx, lPkId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a void call on ctx alone.
        /// </summary>
        public static void PLNSysParamEnableReserve(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                service.PLNSysParamEnableReserve(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// schemeTupleLst is a list of five-element tuples (int, long, string, string, string),
        /// forwarded as is. key again defaults to "BatchMRP".
        /// </summary>
        public static void SaveMrpDefaultSchemeId4Batch(Context ctx, List<Tuple<int, long, string, string, string>> schemeTupleLst, string key = "BatchMRP")
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                service.SaveMrpDefaultSchemeId4Batch(ctx, schemeTupleLst, key);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// schemaId and key go to the contract. Leaving key at "MRP" writes to the same key that
        /// GetMrpDefaultSchemeIdByScene reads by default.
        /// </summary>
        public static void SaveMrpDefaultSchemeIdByScene(Context ctx, long schemaId, string key = "MRP")
        {
            IxbeNo.MFG.Contracts.PLN.IPlanSchemaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>(ctx);
            try
            {
                service.SaveMrpDefaultSchemeIdByScene(ctx, schemaId, key);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PlanWorkBenchServiceHelper
    {
        /// <summary>
        /// materialIds, filterParam and strComputeId go through in order.
        /// </summary>
        public static IEnumerable<DynamicObject> BuildPlanWorkBenchItems(Context ctx, IEnumerable<long> materialIds, FilterParameter filterParam, string strComputeId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanWorkBenchService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanWorkBenchService>(ctx);
            try
            {
                return service.BuildPlanWorkBenchItems(ctx, materialIds, filterParam, strComputeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// materialLst defaults to null and is forwarded explicitly, and the result is a
        /// List&lt;object&gt;.
        /// </summary>
        public static List<object> GetMaterialByFilter(Context ctx, FilterParameter filterParameter, List<object> materialLst = null)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanWorkBenchService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanWorkBenchService>(ctx);
            try
            {
                return service.GetMaterialByFilter(ctx, filterParameter, materialLst);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This resolves IMrpDSDataService rather than IPlanWorkBenchService. It takes a compute
        /// id, like MrpComputeServiceHelper.GetMrpProgressRate, but is a separate contract call.
        /// </summary>
        public static IOperationResult GetQueryProgressRate(Context ctx, string mrpComputeId)
        {
            IxbeNo.MFG.Contracts.PLN.IMrpDSDataService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IMrpDSDataService>(ctx);
            try
            {
                return service.GetQueryProgressRate(ctx, mrpComputeId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// demandBomId defaults to 0L and is forwarded, so the contract receives zero when the
        /// caller omits it.
        /// </summary>
        public static IEnumerable<DynamicObject> GetSupplyOrgBomId(Context ctx, long materialId, long supplyOrgId, long demandBomId = 0L)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanWorkBenchService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanWorkBenchService>(ctx);
            try
            {
                return service.GetSupplyOrgBomId(ctx, materialId, supplyOrgId, demandBomId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// formId and entryId are forwarded to GetSupplyOrgBomIdByPriority.
        /// </summary>
        public static IEnumerable<DynamicObject> GetSupplyOrgBomIdByPriority(Context ctx, string formId, long entryId)
        {
            IxbeNo.MFG.Contracts.PLN.IPlanWorkBenchService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlanWorkBenchService>(ctx);
            try
            {
                return service.GetSupplyOrgBomIdByPriority(ctx, formId, entryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PlnBillListQueryServiceHelper
    {
        /// <summary>
        /// bomIds and userOrgIds are forwarded, and the IOperationResult is returned unchanged.
        /// </summary>
        public static IOperationResult GetPlnBillListData(Context ctx, List<long> bomIds, List<long> userOrgIds)
        {
            IxbeNo.MFG.Contracts.PLN.IPlnBillListQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPlnBillListQueryService>(ctx);
            try
            {
                return service.GetPlnBillListData(ctx, bomIds, userOrgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PriorityCalcServiceHelper
    {
        /// <summary>
        /// dc is a List&lt;OriBillInfo&gt;. This overload binds whenever a list is supplied.
        /// </summary>
        public static IOperationResult CalcPriority(Context ctx, List<OriBillInfo> dc)
        {
            IxbeNo.MFG.Contracts.PLN.IPriorityCalcService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPriorityCalcService>(ctx);
            try
            {
                return service.CalcPriority(ctx, dc);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the parameterless CalcPriority, a separate overload on the same contract.
        /// </summary>
        public static IOperationResult CalcPriority(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IPriorityCalcService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPriorityCalcService>(ctx);
            try
            {
                return service.CalcPriority(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// billInfos is a List&lt;BillInfoWithPrioriyt&gt;, with the type name spelled that way.
        /// This is a void call.
        /// </summary>
        public static void FlushPriorityField(Context ctx, List<BillInfoWithPrioriyt> billInfos)
        {
            IxbeNo.MFG.Contracts.PLN.IPriorityCalcService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IPriorityCalcService>(ctx);
            try
            {
                service.FlushPriorityField(ctx, billInfos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class RequirementOrderServiceHelper
    {
        /// <summary>
        /// filterParam is forwarded, and the IEnumerable result is returned without enumeration
        /// here.
        /// </summary>
        public static IEnumerable<DynamicObject> GetRoByFilter(Context ctx, FilterParameter filterParam)
        {
            IxbeNo.MFG.Contracts.PLN.IRequirementOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IRequirementOrderService>(ctx);
            try
            {
                return service.GetRoByFilter(ctx, filterParam);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class ReserveBillServiceHelper
    {
        /// <summary>
        /// isEntryId defaults to true and is forwarded explicitly, so omitting it tells the
        /// contract to treat ids as entry ids.
        /// </summary>
        public static IOperationResult ReleaseReserveLinkForReserveBill(Context ctx, List<long> ids, OperateOption option, bool isEntryId = true)
        {
            IxbeNo.MFG.Contracts.PLN.IReserveBillService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IReserveBillService>(ctx);
            try
            {
                return service.ReleaseReserveLinkForReserveBill(ctx, ids, option, isEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class ReserveLinkServiceHelper
    {
        /// <summary>
        /// This resolves IReserveLinkService and takes only ctx. It is a void call.
        /// </summary>
        public static void DeleteAllReserveLink(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService>(ctx);
            try
            {
                service.DeleteAllReserveLink(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This resolves IReserveLinkQueryService. dstControlEntity and selectFields have defaults
        /// that are forwarded explicitly, and a four-argument call binds to this overload.
        /// </summary>
        public static List<DynamicObject> GetBillInfoWithMrpMapBill(Context ctx, string formId, List<OriBillInfo> billInfos, bool isDemand, string dstControlEntity = "", List<string> selectFields = null)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetBillInfoWithMrpMapBill(ctx, formId, billInfos, isDemand, dstControlEntity, selectFields);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload replaces the two optional parameters with an OperateOption. It is chosen
        /// when queryOption is supplied as the fifth argument.
        /// </summary>
        public static List<DynamicObject> GetBillInfoWithMrpMapBill(Context ctx, string formId, List<OriBillInfo> billInfos, bool isDemand, OperateOption queryOption)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetBillInfoWithMrpMapBill(ctx, formId, billInfos, isDemand, queryOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// dstControlEntity keeps its default and is forwarded with formId and isDemand.
        /// </summary>
        public static IEnumerable<string> GetBillMapFieldByFormId(Context ctx, string formId, bool isDemand, string dstControlEntity = "")
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetBillMapFieldByFormId(ctx, formId, isDemand, dstControlEntity);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The parameter is spelled computerId, and it is forwarded in that position.
        /// </summary>
        public static IOperationResult GetMrpReserveLinkTree(Context ctx, IEnumerable<OriBillInfo> billInfo, string computerId, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetMrpReserveLinkTree(ctx, billInfo, computerId, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// materialId is a string here, not a long, and is forwarded as given.
        /// </summary>
        public static List<OriBillInfo> GetOnlyInParentDemandBills(Context ctx, string materialId)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetOnlyInParentDemandBills(ctx, materialId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the same string materialId input as GetOnlyInParentDemandBills, sent to
        /// GetPLByMasteridInReserveLinkEntry.
        /// </summary>
        public static List<OriBillInfo> GetPLByMasteridInReserveLinkEntry(Context ctx, string materialId)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetPLByMasteridInReserveLinkEntry(ctx, materialId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This resolves IReserveLinkService rather than the query service. parentQty and yieldRate
        /// are decimals forwarded unchanged.
        /// </summary>
        public static decimal GetParentExpandNeedQty(Context ctx, decimal parentQty, DynamicObject demandLinkView, decimal yieldRate)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService>(ctx);
            try
            {
                return service.GetParentExpandNeedQty(ctx, parentQty, demandLinkView, yieldRate);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// sourceType defaults to Enu_ReserveQueryType.None, written with its full enum path and
        /// forwarded explicitly.
        /// </summary>
        public static DynamicObject[] GetReserveLinkByType(Context ctx, IEnumerable<OriBillInfo> srcBillInfo, IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveQueryType sourceType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveQueryType.None)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetReserveLinkByType(ctx, srcBillInfo, sourceType);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the one-argument tree query on the query contract.
        /// </summary>
        public static IOperationResult GetReserveLinkTree(Context ctx, IEnumerable<OriBillInfo> billInfo)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetReserveLinkTree(ctx, billInfo);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This adds linkMetaSubBusinessInfo. A call binds here only when that BusinessInfo is
        /// supplied.
        /// </summary>
        public static IOperationResult GetReserveLinkTree(Context ctx, IEnumerable<OriBillInfo> billInfo, BusinessInfo linkMetaSubBusinessInfo)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetReserveLinkTree(ctx, billInfo, linkMetaSubBusinessInfo);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// tranId is a string, forwarded as given.
        /// </summary>
        public static IEnumerable<DynamicObject> GetReserveWarningInfo(Context ctx, string tranId)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetReserveWarningInfo(ctx, tranId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This takes materialId as a string and calls GetSrcBillByMamualReserve, spelled that way
        /// on the contract.
        /// </summary>
        public static List<OriBillInfo> GetSrcBillByMamualReserve(Context ctx, string materialId)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetSrcBillByMamualReserve(ctx, materialId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// poBill is a single OriBillInfo, and the result is a DynamicObjectCollection.
        /// </summary>
        public static DynamicObjectCollection GetSubconByPurOrder(Context ctx, OriBillInfo poBill)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetSubconByPurOrder(ctx, poBill);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// formId, isDemand and dstControlEntity go through. The bool result is the contract's.
        /// </summary>
        public static bool IsDemand(Context ctx, string formId, bool isDemand, string dstControlEntity = "")
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkQueryService>(ctx);
            try
            {
                return service.IsDemand(ctx, formId, isDemand, dstControlEntity);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is back on IReserveLinkService. option defaults to null and is forwarded
        /// explicitly.
        /// </summary>
        public static ReserveOperationResult ReleaseChildDemand(Context ctx, ReserveArgs<BomChildDemandInfo> releaseChildDemandArgs, OperateOption option = null)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService>(ctx);
            try
            {
                return service.ReleaseChildDemand(ctx, releaseChildDemandArgs, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// option has no default here, unlike ReleaseChildDemand, so callers must pass it.
        /// </summary>
        public static ReserveOperationResult ReleaseWeakSupply(Context ctx, ReserveArgs<ReleaseRowInfo> releaseWeakSupplyArgs, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService>(ctx);
            try
            {
                return service.ReleaseWeakSupply(ctx, releaseWeakSupplyArgs, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// reserveViewDataSet is an IEnumerable forwarded without enumeration here.
        /// </summary>
        public static ReserveOperationResult ReserveLinkCreateByReserveView(Context ctx, IEnumerable<DynamicObject> reserveViewDataSet, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService>(ctx);
            try
            {
                return service.ReserveLinkCreateByReserveView(ctx, reserveViewDataSet, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This has the same shape as ReserveLinkCreateByReserveView, sent to
        /// ReserveLinkEditByReserveEditView.
        /// </summary>
        public static ReserveOperationResult ReserveLinkEditByReserveEditView(Context ctx, IEnumerable<DynamicObject> reserveLinkEditData, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService>(ctx);
            try
            {
                return service.ReserveLinkEditByReserveEditView(ctx, reserveLinkEditData, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class ReserveViewServiceHelper
    {
        /// <summary>
        /// lstEditData is forwarded, and the validation findings come back in the IOperationResult.
        /// </summary>
        public static IOperationResult ReserveEditDataValidation(Context ctx, List<DynamicObject> lstEditData)
        {
            IxbeNo.MFG.Contracts.PLN.IReserveViewService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IReserveViewService>(ctx);
            try
            {
                return service.ReserveEditDataValidation(ctx, lstEditData);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the view-data counterpart of ReserveEditDataValidation.
        /// </summary>
        public static IOperationResult ReserveViewDataValidation(Context ctx, List<DynamicObject> lstViewData)
        {
            IxbeNo.MFG.Contracts.PLN.IReserveViewService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IReserveViewService>(ctx);
            try
            {
                return service.ReserveViewDataValidation(ctx, lstViewData);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// reserveTypeVlue is the Enu_ReserveType enum, with the parameter name spelled that way.
        /// All five arguments keep their order.
        /// </summary>
        public static void WriteBackReserveTypeFild(Context ctx, BusinessInfo businessinfo, string reserveTypeField, List<OriBillInfo> lstBillInfo, IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveType reserveTypeVlue)
        {
            IxbeNo.MFG.Contracts.PLN.IReserveViewService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IReserveViewService>(ctx);
            try
            {
                service.WriteBackReserveTypeFild(ctx, businessinfo, reserveTypeField, lstBillInfo, reserveTypeVlue);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SimuMrpBillServiceHelper
    {
        /// <summary>
        /// lstSimBill and option are forwarded, and the IOperationResult is returned unchanged.
        /// </summary>
        public static IOperationResult GenerateDemandByAcceptSim(Context ctx, List<DynamicObject> lstSimBill, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.ISimuMrpBillService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISimuMrpBillService>(ctx);
            try
            {
                return service.GenerateDemandByAcceptSim(ctx, lstSimBill, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a void call on ctx alone.
        /// </summary>
        public static void UpdateSimuStatus(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.ISimuMrpBillService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISimuMrpBillService>(ctx);
            try
            {
                service.UpdateSimuStatus(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SupplyDemandStateRptServiceHelper
    {
        /// <summary>
        /// This resolves ISupplyDemandStateRptService, separate from the same-named method in
        /// PlanSchemaServiceHelper.
        /// </summary>
        public static IEnumerable<DynamicObject> GetDemandSourceBillTypeInfo(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.GetDemandSourceBillTypeInfo(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// mtrlGroupIds is a List&lt;Int64&gt;, and a list of the same type comes back.
        /// </summary>
        public static List<Int64> GetMtrlSubGroupIds(Context ctx, List<Int64> mtrlGroupIds)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.GetMtrlSubGroupIds(ctx, mtrlGroupIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// summaryType and detailType are DynamicObjectType values passed with queryParam and
        /// taskId, all in declared order.
        /// </summary>
        public static IOperationResult GetMtrlSupplyDemandState(Context ctx, DemandSupplyStateQueryParam queryParam, DynamicObjectType summaryType, DynamicObjectType detailType, string taskId)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.GetMtrlSupplyDemandState(ctx, queryParam, summaryType, detailType, taskId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This takes a single entityKey string, where
        /// MasterPlanApprovalServiceHelper.GetNewBusinessInfo takes a list of keys.
        /// </summary>
        public static Tuple<BusinessInfo, LayoutInfo> GetNewBusinessInfo(Context ctx, FormMetadata metaData, string entityKey, List<PLNTimeZoneField> newField, string templateFiled)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.GetNewBusinessInfo(ctx, metaData, entityKey, newField, templateFiled);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the supply-side counterpart of GetDemandSourceBillTypeInfo on this contract.
        /// </summary>
        public static IEnumerable<DynamicObject> GetSupplySourceBillTypeInfo(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.GetSupplySourceBillTypeInfo(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes a DemandSupplyStateQueryParam. It binds when the second argument is
        /// that type.
        /// </summary>
        public static List<PLNTimeZoneField> GetTimeZoneField(Context ctx, DemandSupplyStateQueryParam queryParam, List<PLNTimeZoneSetting> timeZoneSetting)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.GetTimeZoneField(ctx, queryParam, timeZoneSetting);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes an org-id list and a begin and end date, so the call binds here by
        /// argument types.
        /// </summary>
        public static List<PLNTimeZoneField> GetTimeZoneField(Context ctx, List<Int64> orgIds, DateTime beginDate, DateTime endTime, List<PLNTimeZoneSetting> timeZoneSetting)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.GetTimeZoneField(ctx, orgIds, beginDate, endTime, timeZoneSetting);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// orgIds, beginDate and endDate go through. The two dates are both DateTime, so their
        /// order is not checked by the compiler.
        /// </summary>
        public static IEnumerable<DynamicObject> GetWorkShopDays(Context ctx, List<long> orgIds, DateTime beginDate, DateTime endDate)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.GetWorkShopDays(ctx, orgIds, beginDate, endDate);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The parameter is named MtrlDSData, with a capital M, and is forwarded with
        /// detailDataMaps and option.
        /// </summary>
        public static IOperationResult ProcessDToSExtFieldMaps(Context ctx, DynamicObject MtrlDSData, Dictionary<string, List<DynamicObject>> detailDataMaps, OperateOption option)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyDemandStateRptService>(ctx);
            try
            {
                return service.ProcessDToSExtFieldMaps(ctx, MtrlDSData, detailDataMaps, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SupplyManageCheckServerHelper
    {
        /// <summary>
        /// The class name ends in ServerHelper, not ServiceHelper. The shape is the same, and
        /// supplyManageCheckOption is forwarded whole.
        /// </summary>
        public static IOperationResult GetSupplyManageMaterial(Context ctx, SupplyManageCheckOption supplyManageCheckOption)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyManageCheckService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyManageCheckService>(ctx);
            try
            {
                return service.GetSupplyManageMaterial(ctx, supplyManageCheckOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SupplyManagementServiceHelper
    {
        /// <summary>
        /// supplyManageId is forwarded, and the List&lt;long&gt; is returned unchanged.
        /// </summary>
        public static List<long> GetMaterialBySupply(Context ctx, long supplyManageId)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyManagementService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyManagementService>(ctx);
            try
            {
                return service.GetMaterialBySupply(ctx, supplyManageId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// materialIds, demandOrgId and supplyOrgIds go through in order.
        /// </summary>
        public static List<long> GetNotExistSupplyMaterial(Context ctx, List<long> materialIds, long demandOrgId, List<long> supplyOrgIds)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyManagementService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyManagementService>(ctx);
            try
            {
                return service.GetNotExistSupplyMaterial(ctx, materialIds, demandOrgId, supplyOrgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// mtrlIds and supplyManageId are forwarded, and the void call returns nothing.
        /// </summary>
        public static void SetMaterialSupply(Context ctx, List<long> mtrlIds, long supplyManageId)
        {
            IxbeNo.MFG.Contracts.PLN.ISupplyManagementService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.ISupplyManagementService>(ctx);
            try
            {
                service.SetMaterialSupply(ctx, mtrlIds, supplyManageId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class WriteOffSchemeServiceHelper
    {
        /// <summary>
        /// This is a ctx-only query. SaveDefaultSchemeId below writes through the same contract,
        /// but in a separate service session.
        /// </summary>
        public static long GetDefaultSchemeId(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IWriteOffSchemeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IWriteOffSchemeService>(ctx);
            try
            {
                return service.GetDefaultSchemeId(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// schemaId is forwarded unchanged, with no check here that it exists.
        /// </summary>
        public static void SaveDefaultSchemeId(Context ctx,long schemaId)
        {
            IxbeNo.MFG.Contracts.PLN.IWriteOffSchemeService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IWriteOffSchemeService>(ctx);
            try
            {
                service.SaveDefaultSchemeId(ctx, schemaId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class WriteOffServiceHelper
    {
        /// <summary>
        /// soData and foData default to null and are forwarded explicitly. DoWriteOff(ctx, option)
        /// therefore sends null for both lists.
        /// </summary>
        public static IOperationResult DoWriteOff(Context ctx, WriteOffOption writeOffOption, List<DynamicObject> soData = null, List<DynamicObject> foData = null)
        {
            IxbeNo.MFG.Contracts.PLN.IWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IWriteOffService>(ctx);
            try
            {
                return service.DoWriteOff(ctx, writeOffOption, soData, foData);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// writeOffOption is the only input besides ctx, and it is forwarded to GetFoScope.
        /// </summary>
        public static IOperationResult GetFoScope(Context ctx, WriteOffOption writeOffOption)
        {
            IxbeNo.MFG.Contracts.PLN.IWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IWriteOffService>(ctx);
            try
            {
                return service.GetFoScope(ctx, writeOffOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This has the same option type as the scope queries, sent to GetProgressRate.
        /// </summary>
        public static IOperationResult GetProgressRate(Context ctx, WriteOffOption writeOffOption)
        {
            IxbeNo.MFG.Contracts.PLN.IWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IWriteOffService>(ctx);
            try
            {
                return service.GetProgressRate(ctx, writeOffOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the sales counterpart of GetFoScope.
        /// </summary>
        public static IOperationResult GetSoScope(Context ctx, WriteOffOption writeOffOption)
        {
            IxbeNo.MFG.Contracts.PLN.IWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IWriteOffService>(ctx);
            try
            {
                return service.GetSoScope(ctx, writeOffOption);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the parameterless GetWriteOffResult overload.
        /// </summary>
        public static IOperationResult GetWriteOffResult(Context ctx)
        {
            IxbeNo.MFG.Contracts.PLN.IWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IWriteOffService>(ctx);
            try
            {
                return service.GetWriteOffResult(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload adds isEnableMultiOrgWriteOff and writeOffSchemeId, and binds when both
        /// are supplied.
        /// </summary>
        public static IOperationResult GetWriteOffResult(Context ctx, bool isEnableMultiOrgWriteOff, long writeOffSchemeId)
        {
            IxbeNo.MFG.Contracts.PLN.IWriteOffService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PLN.IWriteOffService>(ctx);
            try
            {
                return service.GetWriteOffResult(ctx, isEnableMultiOrgWriteOff, writeOffSchemeId);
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
    public static partial class PPBOGaldeRoHelper
    {
        /// <summary>
        /// This continues the PRD PPBOGaldeRoHelper declared elsewhere. moEntryId is a single long,
        /// and the single long key is returned unchanged.
        /// </summary>
        public static long GetPPBOMPKeyByMOEntryID(Context ctx, long moEntryId)
        {
            IxbeNo.MFG.Contracts.PRD.IPPBOGaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPPBOGaldeRo>(ctx);
            try
            {
                return service.GetPPBOMPKeyByMOEntryID(ctx, moEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// stockStatusIds is a list of strings, while the result is a list of longs.
        /// </summary>
        public static List<long> GetStatusId(Context ctx, List<string> stockStatusIds)
        {
            IxbeNo.MFG.Contracts.PRD.IPPBOGaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPPBOGaldeRo>(ctx);
            try
            {
                return service.GetStatusId(ctx, stockStatusIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PPBOMCalQtyServiceHelper
    {
        /// <summary>
        /// This is the first of six PPBOMCalQtyServiceHelper methods. Each takes ppBom and rowIndex
        /// and forwards them without a bounds check on the index.
        /// </summary>
        public static decimal CalConsumeQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalConsumeQty(ctx, ppBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This has the same arguments as CalConsumeQty and calls CalMustQty.
        /// </summary>
        public static decimal CalMustQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalMustQty(ctx, ppBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is a separate contract call from CascadeAdjustServiceHelper.CalNeedQty, which uses
        /// ICascadeAdjustService.
        /// </summary>
        public static decimal CalNeedQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalNeedQty(ctx, ppBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This forwards ppBom and rowIndex to CalNoPickedQty.
        /// </summary>
        public static decimal CalNoPickedQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalNoPickedQty(ctx, ppBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This forwards to CalStdQty on the PRD contract.
        /// </summary>
        public static decimal CalStdQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalStdQty(ctx, ppBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the last PRD quantity method, and it calls CalWipQty.
        /// </summary>
        public static decimal CalWipQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalWipQty(ctx, ppBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PRDSystemParaServiceHelper
    {
        /// <summary>
        /// formId is forwarded, and the DynamicObjectCollection comes back unchanged.
        /// </summary>
        public static DynamicObjectCollection GetBillTypeUserParam(Context ctx, string formId)
        {
            IxbeNo.MFG.Contracts.PRD.IPRDSystemParaService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPRDSystemParaService>(ctx);
            try
            {
                return service.GetBillTypeUserParam(ctx, formId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class PrepareMtrlServiceHelper
    {
        /// <summary>
        /// moEntryIds is forwarded to CleanPRDMatchLog, and the void call returns nothing.
        /// </summary>
        public static void CleanPRDMatchLog(Context ctx, List<long> moEntryIds)
        {
            IxbeNo.MFG.Contracts.PRD.IPrepareMtrlService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPrepareMtrlService>(ctx);
            try
            {
                service.CleanPRDMatchLog(ctx, moEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the subcontract counterpart, taking subReqEntryIds.
        /// </summary>
        public static void CleanSUBMatchLog(Context ctx, List<long> subReqEntryIds)
        {
            IxbeNo.MFG.Contracts.PRD.IPrepareMtrlService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.PRD.IPrepareMtrlService>(ctx);
            try
            {
                service.CleanSUBMatchLog(ctx, subReqEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.SUB
{
    public static partial class SUBPPBOGaldeRoHelper
    {
        /// <summary>
        /// This continues the SUB SUBPPBOGaldeRoHelper. subReqEntryId is a single long, and the
        /// contract's long key is returned.
        /// </summary>
        public static long GetPPBOMPKeyBySUBEntryID(Context ctx, long subReqEntryId)
        {
            IxbeNo.MFG.Contracts.SUB.ISUBPPBOGaldeRo service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISUBPPBOGaldeRo>(ctx);
            try
            {
                return service.GetPPBOMPKeyBySUBEntryID(ctx, subReqEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SUBPPBOMCalQtyServiceHelper
    {
        /// <summary>
        /// This mirrors PPBOMCalQtyServiceHelper, but resolves ISUBPPBOMCalQtyService and names its
        /// first data argument subPPBom.
        /// </summary>
        public static decimal CalConsumeQty(Context ctx, DynamicObject subPPBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalConsumeQty(ctx, subPPBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This forwards subPPBom and rowIndex to CalMustQty on the SUB contract.
        /// </summary>
        public static decimal CalMustQty(Context ctx, DynamicObject subPPBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalMustQty(ctx, subPPBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This forwards the same pair to CalNeedQty.
        /// </summary>
        public static decimal CalNeedQty(Context ctx, DynamicObject subPPBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalNeedQty(ctx, subPPBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This forwards the same pair to CalNoPickedQty.
        /// </summary>
        public static decimal CalNoPickedQty(Context ctx, DynamicObject subPPBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalNoPickedQty(ctx, subPPBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This forwards the same pair to CalStdQty.
        /// </summary>
        public static decimal CalStdQty(Context ctx, DynamicObject subPPBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalStdQty(ctx, subPPBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the last SUB quantity method, and it calls CalWipQty.
        /// </summary>
        public static decimal CalWipQty(Context ctx, DynamicObject subPPBom, int rowIndex)
        {
            IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISUBPPBOMCalQtyService>(ctx);
            try
            {
                return service.CalWipQty(ctx, subPPBom, rowIndex);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SubReqServiceHelper
    {
        /// <summary>
        /// This resolves ISubReqOrderService, though the class is named SubReqServiceHelper.
        /// subReqEntryIds is forwarded, and the call is void.
        /// </summary>
        public static void ClearForceCloseReason(Context ctx, List<long> subReqEntryIds)
        {
            IxbeNo.MFG.Contracts.SUB.ISubReqOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISubReqOrderService>(ctx);
            try
            {
                service.ClearForceCloseReason(ctx, subReqEntryIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// subReqIds is forwarded. The result is a long-keyed dictionary of IGrouping values,
        /// returned as built.
        /// </summary>
        public static Dictionary<long, IGrouping<long, DynamicObject>> GetRoChNotAuditDatas(Context ctx, List<long> subReqIds)
        {
            IxbeNo.MFG.Contracts.SUB.ISubReqOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISubReqOrderService>(ctx);
            try
            {
                return service.GetRoChNotAuditDatas(ctx, subReqIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// subReqEntryId is a single long, and the DynamicObjectCollection comes back unchanged.
        /// </summary>
        public static DynamicObjectCollection GetSubReqOrderEntrySelQty(Context ctx, long subReqEntryId)
        {
            IxbeNo.MFG.Contracts.SUB.ISubReqOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISubReqOrderService>(ctx);
            try
            {
                return service.GetSubReqOrderEntrySelQty(ctx, subReqEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// subEntryIds, operation and option are forwarded. operation is a plain string, passed
        /// without validation here.
        /// </summary>
        public static IOperationResult SUBStateTransfer(Context ctx, IEnumerable<long> subEntryIds, string operation, OperateOption option)
        {
            IxbeNo.MFG.Contracts.SUB.ISubReqOrderService service = MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.SUB.ISubReqOrderService>(ctx);
            try
            {
                return service.SUBStateTransfer(ctx, subEntryIds, operation, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

