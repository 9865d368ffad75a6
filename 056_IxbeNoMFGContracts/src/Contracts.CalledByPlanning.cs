// Contract operations that 078 (IxbeNo.MFG.PLN.App.Core) calls: signatures copied from the classes that implement them (078's
// services, 022's CommonService); where no class implements the contract, the form of 078's call.
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;

namespace IxbeNo.MFG.Contracts
{
    public partial interface ICommonService
    {
        Dictionary<long, string> GetMaterialAuxPropCloumn(Context ctx, DynamicObject material, bool curIsCheckAffectPlan);
        Dictionary<long, string> GetFlexColumnValue(string curMaterialName, string curAuxPtyName, bool curIsCheckAffectPlan, DynamicObject rowData, Dictionary<long, string> dictAuxPropId, BusinessInfo flexBussiness);
    }
}

namespace IxbeNo.MFG.Contracts.PLN
{
    public partial interface IMrpComputeService
    {
        void CleareBigDataMrpSnapshot(Context ctx, List<string> lstComputerid, bool isNeedDeleteMrpLog);
    }

    public partial interface IMrpDSDataService
    {
        bool IsBomIdMatch(Context ctx, long lMaterialId, long lSrcBomId, long lDstBomId, Enu_InvPtyMatchType matchType = Enu_InvPtyMatchType.KdPlanFlexItem);
        bool IsMtoNoMatch(Context ctx, long lMaterialId, string srcMtoNo, string dstMtoNo, Enu_InvPtyMatchType matchType = Enu_InvPtyMatchType.KdPlanFlexItem);
        IOperationResult CreateDSData(Context ctx, IEnumerable<long> materialIds, IEnumerable<long> demandOrgIds, IEnumerable<long> supplyOrgIds, OperateOption option);
    }

    public partial interface IMTOINVAdjustService
    {
        DynamicObject GetPlanScheduleMtoParam(Context ctx, string computeId);
    }

    public partial interface IMRPCalDataAnalysisService
    {
        void ClearBomExpandHisData(Context ctx);
    }

    public partial interface IMRPOrderDSQueryService
    {
        List<DynamicObject> GetRLSupplyTreeDatas(Context ctx, List<DynamicObject> selEntrys);
    }
}

namespace IxbeNo.MFG.Contracts.PLN.Reserve
{
    public partial interface IReserveLinkService
    {
        ReserveOperationResult ReserveLinkInvSupplyConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option);
        ReserveOperationResult ReserveLinkOnTransStockConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option);
        ReserveOperationResult ReleaseReserveLinkByOutStock(Context ctx, ReserveArgs<ConvertRowInfo> releaseLinkArg, OperateOption option);
    }
}

namespace IxbeNo.MFG.Contracts.PLN.WriteOff
{
    public partial interface INewWriteOffService
    {
        void AssembleRelationResult(Context ctx, string newResultTableName, string newRelationTableName, string newRelationResultTableName);
    }
}

namespace IxbeNo.MFG.Contracts.SUB
{
    public partial interface ISUBPPBOMCalQtyService
    {
        // No implementation in the tree: the form of 078's calls (SubPPBOMAdjustAction.cs:177).
        decimal CalPickedQty(Context ctx, DynamicObject subPPBom, int rowIndex);
    }
}

namespace IxbeNo.MFG.Contracts.ENG
{
    public partial interface IBomQueryService
    {
        // No implementation in the tree: the form of 078's call (PlanOrderService.cs:668): the co-product rows of the BOMs.
        List<DynamicObject> GetBomCobyForPlOrderSave(Context ctx, List<long> lstBomId);
    }

    public partial interface IWorkCenterService
    {
        // No implementation in the tree: the form of 078's call (ReleaseMo.cs:108).
        void UpdateMOREMWorkShopId(Context ctx, IEnumerable<DynamicObject> moDataEntities);
    }
}

namespace IxbeNo.MFG.Contracts.REM
{
    public partial interface IREMCommonService
    {
        // No implementation in the tree: the form of 078's call (MrpComputeService.cs:313).
        void GenRemPPBom(Context ctx, List<long> demandOrgIds, List<long> materialIds);
    }
}
