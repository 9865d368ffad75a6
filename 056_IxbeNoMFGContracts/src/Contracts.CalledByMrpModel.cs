// Contract operations 079 (MRP model) calls whose implementations already stand in 078
// (ReserveLinkService, MrpDSDataService, MrpAdjustService, BomCheckService, NewWriteOffService, MTOINVAdjustService) and 022
// (CommonService); signatures copied from those implementations. Interfaces are partial.
// BuildSubsManualReserveLinkData takes 055's BomView.TreeEntity as 078 does: 056 references 055 (055 does not
// reference 056, so no cycle).
using System.Collections.Generic;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using TreeEntity = IxbeNo.MFG.Common.BusinessEntity.ENG.BomView.TreeEntity;

namespace IxbeNo.MFG.Contracts.PLN.Reserve
{
    public partial interface IReserveLinkService
    {
        /// <summary>
        /// Both BuildSubsManualReserveLinkData overloads take the BomView TreeEntity aliased above
        /// rather than a contract-layer type, so every implementation must accept that tree type.
        /// This overload has no OperateOption argument.
        /// </summary>
        IOperationResult BuildSubsManualReserveLinkData(Context ctx, MrpDemandContext mrpDemandContext, TreeEntity subsBomEntityData, IExtendServiceProvider serviceProvider);
        /// <summary>
        /// Takes the same inputs as the overload above plus an OperateOption named
        /// reserveLinkDicOption, which sits just before the service provider.
        /// </summary>
        IOperationResult BuildSubsManualReserveLinkData(Context ctx, MrpDemandContext mrpDemandContext, TreeEntity subsBomEntityData, OperateOption reserveLinkDicOption, IExtendServiceProvider serviceProvider);
        /// <summary>
        /// CreateMrpReserveLink, CreateMrpReserveLinkByPL and CreateMrpReserveLinkByRO share one
        /// shape: a demand MrpRelationLinkData row, a DynamicObject on the other side and a decimal
        /// link quantity. They differ only in which DynamicObject the caller hands over.
        /// </summary>
        IOperationResult CreateMrpReserveLink(Context ctx, MrpRelationLinkData demandLinkRow, DynamicObject supplyRow, decimal dLinkQty, IExtendServiceProvider serviceProvider);
        IOperationResult CreateMrpReserveLinkByPL(Context ctx, MrpRelationLinkData demandLinkRow, DynamicObject planOrderData, decimal dLinkQty, IExtendServiceProvider serviceProvider);
        IOperationResult CreateMrpReserveLinkByRO(Context ctx, MrpRelationLinkData demandlinkrow, DynamicObject requirementOrderData, decimal dLinkQty, IExtendServiceProvider serviceProvider);
        /// <summary>
        /// Takes one MrpSubstitutionData with a whole sequence of MrpReserveLinkInfo items instead
        /// of a single row and quantity.
        /// </summary>
        IOperationResult CreateMrpSubsReserveLink(Context ctx, MrpSubstitutionData mrpSubstitutionData, IEnumerable<MrpReserveLinkInfo> linkItems, IExtendServiceProvider serviceProvider);
        void DeleteNullDemandAndSOCloseLink(Context ctx, List<long> lstMaterialId);
        void DeleteReserveLinkById(Context ctx, IEnumerable<object> linkIds, FormMetadata LinkMetaData);
        /// <summary>
        /// The option parameter defaults to null. Implementations of GetDSBySelBill, ReleaseForward
        /// and ReleaseForwardBySelBill therefore receive null whenever a caller leaves it out.
        /// </summary>
        ReserveOperationResult GetDSBySelBill(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null);
        /// <summary>
        /// There are three GetMrpReserveLinkData overloads: one demand context, one demand context
        /// with an OperateOption, or a list of demand contexts in a single call.
        /// </summary>
        IOperationResult GetMrpReserveLinkData(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider);
        IOperationResult GetMrpReserveLinkData(Context ctx, MrpDemandContext mrpDemandContext, OperateOption reserveDicOption, IExtendServiceProvider serviceProvider);
        IOperationResult GetMrpReserveLinkData(Context ctx, List<MrpDemandContext> lstMrpDemandContext, IExtendServiceProvider serviceProvider);
        /// <summary>
        /// Returns another IReserveLinkService built with the given service provider, so callers
        /// can go on using this same member set on the returned instance.
        /// </summary>
        IReserveLinkService GetSimReserveLinkService(Context ctx, IExtendServiceProvider mrpServiceProvider);
        Dictionary<long, OriBillInfo> GetSubOrderAndPoLinkDic(Context ctx, List<long> lstSubOrderEntryId);
        /// <summary>
        /// Here the service provider comes before the list of OriBillInfo named grapSupplys. In the
        /// other MRP link methods it is the last parameter.
        /// </summary>
        IOperationResult GrabMrpReserveLink(Context ctx, MrpRelationLinkData demandLinkRow, IExtendServiceProvider serviceProvider, List<OriBillInfo> grapSupplys);
        ReserveOperationResult ReleaseForward(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null);
        ReserveOperationResult ReleaseForwardBySelBill(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null);
        void UpdateReserveLinkIntFieldByMulTask(Context ctx, IEnumerable<DynamicObject> lstReserveLink);
    }
}

namespace IxbeNo.MFG.Contracts.PLN
{
    public partial interface IMrpDSDataService
    {
        /// <summary>
        /// The second overload returns a Dictionary&lt;long, List&lt;DynamicObject&gt;&gt;, the
        /// same shape as this overload's allSupplyItems parameter, so its result can be passed
        /// straight in here.
        /// </summary>
        IOperationResult GetMrpSupplyData(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider, Dictionary<long, List<DynamicObject>> allSupplyItems);
        Dictionary<long, List<DynamicObject>> GetMrpSupplyData(Context ctx, IEnumerable<long> masterIds, IExtendServiceProvider serviceProvider);
        /// <summary>
        /// Returns only a bool for one material id and a source and destination pair of aux prop
        /// ids, judged under the given DSMatchOption.
        /// </summary>
        bool IsAuxPropIdMatch(Context ctx, long lMaterialId, long lSrcAuxPropId, long lDstAuxPropId, DSMatchOption option);
    }

    public partial interface IMrpAdjustService
    {
        /// <summary>
        /// isIncludeAdjust defaults to false, so a call that omits it passes false.
        /// </summary>
        void DeleteExceptionInBySupply(Context ctx, List<ReleaseRowInfo> deleteRows, bool isIncludeAdjust = false);
        /// <summary>
        /// Takes two long-to-long dictionaries, one named for PL ids and one for RO ids, each keyed
        /// by what the names call old sim ids.
        /// </summary>
        void UpdateExceptionInterId(Context ctx, Dictionary<long, long> oldSimPLIds, Dictionary<long, long> oldSimROIds);
    }

    public partial interface IMTOINVAdjustService
    {
        IOperationResult GetRLFeelMtoInvInfos(Context ctx, MTOINVOption option);
    }
}

namespace IxbeNo.MFG.Contracts.PLN.WriteOff
{
    public partial interface INewWriteOffService
    {
        /// <summary>
        /// Unlike the other members here, BuildWriteOffArg takes no Context. Its start and end
        /// dates are typed object rather than DateTime.
        /// </summary>
        WriteOffArg BuildWriteOffArg(DynamicObject schema, object startDate, object endDate, bool autoSplit);
        FormMetadata GetResultTableMetadata(Context ctx, long schemeId);
    }
}

namespace IxbeNo.MFG.Contracts
{
    public partial interface ICommonService
    {
        /// <summary>
        /// Numerator and Denominator are out parameters, so every implementation must assign both
        /// before returning, and callers need not initialise them.
        /// </summary>
        void GetNumeratorDenominator(decimal baseNumerator, decimal baseDenominator, UnitConvert convertRate, UnitConvert parentConvertRate, out decimal Numerator, out decimal Denominator);
        /// <summary>
        /// Returns a DynamicObjectCollection for an option id and a parameter name, which is passed
        /// as papamName.
        /// </summary>
        DynamicObjectCollection GetMFGOptionParam(Context ctx, long OptionId, string papamName);
    }
}
