using Indirect = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_IndirectDemandSourceType;

namespace IxbeNo.MFG.PLN.App.Core
{
    // Demand source types of the supply-demand report filter (FDemandEntity.FormType, written by
    // SupplyDemandStateRptService.GetDemandSourceBillTypeInfo). The list is PlanSchemaService's demand list for the same
    // forms in the same order, so each type takes the number PlanSchemaService writes for that form
    // (048 Enu_IndirectDemandSourceType); the direct sources (forecast, sales order, write-off) would clash with those
    // numbers there and take free ones.
    public enum Enu_DemandSourceType
    {
        SuborderMO = Indirect.KdSubReqOrder,
        EqualtoMO = Indirect.KdMO,
        SchemeMO = Indirect.KdPL,
        FPLANORDER = SchemeMO,
        RequestSupply = Indirect.UrgentRequirementPlan,
        ProductReturn = Indirect.KdReturnMtrlBill,
        ProductPick = Indirect.Picking,
        MisDelivery = Indirect.KdStkMisDelivery,
        TransferOut = Indirect.KdStkTransferOut,
        SubItemPicking = Indirect.PickMtrlOfPOToSubReqOrder,
        SubItemReturn = Indirect.KdSubReturnMtrlBill,
        TransferDirect = Indirect.KdTransferDirect,
        IndepenReqPlan = Indirect.kdREMIndepenReqPlan,
        MixedFlowPlan = Indirect.kdREMMixedFlowPlan,
        ProdSubDayPlan = Indirect.kdREMProdSubDayPlan,
        TransferApply = Indirect.kdSTK_TRANSFERAPPLY,
        OutStockApply = Indirect.MaterialRequisition,
        ConsumeApply = Indirect.OperationRework,
        ForecastOrder = 25, // value without evidence: the next free number after 048's Enu_IndirectDemandSourceType
        SaleOrder = 26, // value without evidence
        WriteOff = 27, // value without evidence
        FSaleCSDOrderBOT = 28, // value without evidence (no form of the list is of this type)
    }
}
