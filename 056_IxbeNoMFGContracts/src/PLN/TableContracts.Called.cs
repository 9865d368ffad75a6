using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Util;
using System.Reflection;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.WriteOff;
using IxbeNo.MFG.Contracts.REM;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using System.Collections.Concurrent;
using System.Collections;
using System.Threading;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using Kingdee.BOS.Core.Metadata.ControlElement;
using System.Globalization;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.DataEntity;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using System.Text;
using System.Transactions;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.Contracts.PLN;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System;
// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
namespace IxbeNo.MFG.Contracts.PLN
{
    public interface IBomCheckService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        IOperationResult BomIntegrityCheck(Context ctx, List<long> orgIds = null);
        IOperationResult BomIntegrityCheck(Context ctx, OperateOption bomCheckOption);
        IOperationResult BomIntegrityCheck(Context ctx, string computeId);
        IOperationResult GenerateLowestBomCode(Context ctx, LowestBomCodeOption lowestBomCodeOption);
        IOperationResult GetLowBomCode(Context ctx, List<long> materialIds = null, bool isMasterId = true);
        Dictionary<string, long> GetSupplyOrgMaterialIds(Context ctx, Dictionary<string, long> supOrgMtrlIdMaps);
        bool LowBomCodeIsExists(Context ctx, int lowBomCode);
    }

    public interface ICascadeAdjustService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        decimal CalNeedQty(Context ctx, DynamicObject ppbomData, int row);
        decimal CalStdQty(Context ctx, DynamicObject ppbomData, int row);
        DateTime GetChildDemandDate(Context ctx, DynamicObject parentBillData, DynamicObject demandBillData, DateTime newPlanStartDate, DateTime sysDateTime);
        List<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetFinishMoOrSubEntryId(List<long> moEntryIds, List<long> subEntryIds, List<long> moPPbomIds, List<long> subPPbomIds, Context ctx);
        List<DynamicObject> GetPOSrcSubOrderInfo(Context ctx, List<long> lstPoEntryId);
        List<DynamicObject> GetPurRequisitionInfo(Context ctx, List<long> lstPoEntryIds);
        Tuple<bool, List<int>> GetValidatorCascadeReserveMatch(Context ctx, DynamicObject cascadeBill, List<DynamicObject> lstReserveLink);
    }

    public interface IExpMsgAdjustService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        IOperationResult AdjustBillByAdjustInfo(Context ctx, DynamicObject adjustBill, OperateOption option);
        void DelExpMsgAdjustConflict(Context ctx, List<long> delCfIds);
        IOperationResult SetExpMsgAdjustConflict(Context ctx, List<DynamicObject> selEntrys);
    }

    public interface IFOChangeService
    {
    }

    public interface IInvReserveLinkService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        Dictionary<string, string> GetInvDateInfo(Context ctx, List<string> lisInvIds);
        Dictionary<long, string> GetPbomStockInfo(Context ctx, List<long> lisPbomReserve);
        Dictionary<long, string> GetSalStockInfo(Context ctx, List<long> lisSalReserve);
        Dictionary<long, string> GetSubPStockInfo(Context ctx, List<long> lisSubPReserve);
    }

    public interface IMPSComputeService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        IOperationResult RunCompute(Context context, MPSComputeOption option);
    }

    public partial interface IMRPCalDataAnalysisService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        void CleanAllMrpLogData(Context ctx);
        void ClearBomIntChkInfo(Context ctx);
        void ClearDelPloRecord(Context ctx);
        void ClearDelRORecord(Context ctx);
        void ClearExceptionInfo(Context ctx);
        void ClearMtrlDSInfo(Context ctx);
        void ClearMtrlSubSugInfo(Context ctx);
    }

    public partial interface IMRPOrderDSQueryService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        IEnumerable<DynamicObject> GetComputeIdByDemandInfo(Context ctx, IEnumerable<DynamicObject> demandInfos);
        IEnumerable<DynamicObject> GetDemandInfoByComputeId(Context ctx, string demandFormId, string computeId);
    }

    public interface IMRPPeriodPlanService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        IOperationResult GetMRPPeriodPlanDatas(Context ctx, MRPPeriodPlanOption mppOption, OperateOption option);
    }

    public partial interface IMTOINVAdjustService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        IEnumerable<DynamicObject> AppendSerialNos(Context ctx, IEnumerable<DynamicObject> infos, MTOINVOption option);
        Kingdee.BOS.Core.DynamicForm.IOperationResult GetFeelMtoInvInfos(Context ctx, MTOINVOption option);
    }

    public interface IMasterPlanApprovalService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        List<DynamicObject> BindCenterEntry(Context ctx, List<long> centerIds, List<DynamicObject> curDailyLoad, List<PLNTimeZoneField> timeZoneField, DynamicObjectType centerType);
        List<DynamicObject> GetDailyLoad(Context ctx, DateTime currDate, List<long> centerIds);
        Tuple<BusinessInfo, LayoutInfo> GetNewBusinessInfo(Context ctx, FormMetadata metaData, List<string> entityKeys, List<PLNTimeZoneField> newField, string templateFiled);
        List<PLNTimeZoneField> GetTimeZoneField(Context ctx, MasterPlanApprovalQueryParam queryParam, List<PLNTimeZoneSetting> timeZoneSettings);
        IOperationResult SaveLineChangeEntity(List<DynamicObject> centerEntrs, Context ctx, long capCenterId);
    }

    public interface IMergeService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        IOperationResult MergeAction(Context ctx, ListSelectedRowCollection selectedRows, OperateOption option);
    }

    public partial interface IMrpAdjustService
    {
    }

    public partial interface IMrpComputeService
    {
        void AccelerateMrpCompute(Kingdee.BOS.Context ctx);
        string GetMrpComputeIdByBillNo(Kingdee.BOS.Context ctx, string mrpBillNo);

        /// <summary>The compute ids of the MRP bills with these numbers (078 MrpComputeService).</summary>
        System.Collections.Generic.List<string> GetMrpComputeIdByBillNo(Kingdee.BOS.Context ctx, System.Collections.Generic.List<string> mrpBillNos);

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        void CleareMrpMetaDataCache(Context ctx);
        void DeregisterMrpConflictPoint(Context ctx, MrpConflictData conflictData);
        Dictionary<string, string> GetLatestMrpResultId(Context ctx);
        IOperationResult GetMrpProgressRate(Context ctx, string mrpComputeId);
        bool IsRunning(Context ctx);
        void RegisterMrpConflictPoint(Context ctx, MrpConflictData conflictData);
        IOperationResult RunMrp(Context ctx, DynamicObject mrpDataObject, OperateOption option);
    }

    public partial interface IMrpDSDataService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        IOperationResult GetSupplyData(Context ctx, IEnumerable<long> materialIds, IEnumerable<long> demandOrgIds, IEnumerable<long> supplyOrgIds, GetSupplyBillListOption option);
        void PreRefreshDefBomCache(Context ctx);
        IOperationResult GetQueryProgressRate(Context ctx, string mrpComputeId);
    }

    public interface IMrpLogExtService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        List<long> GetCalSchemeIdsByFilter(Context ctx, DynamicObject filterObj);
        List<string> GetComputeIdsByFilter(Context ctx, DynamicObject filterObj);
        List<string> GetValidComputeIds(Context ctx, List<string> computeIds);
        bool IsValidComputeId(Context ctx, string computeId);
    }
}
