// Written for part 077 (IxbeNo.FIN.Core, beside CABOMEnums.cs): the cost (CB) report enums that 051's reports name
// unqualified; every file using them imports IxbeNo.FIN.Core (where 077 already keeps the CBCA_* report enums). Members are
// those 051 names. ProOrderType and SFCSeqType are written into SQL by name (their numbers do not matter); the others are
// written as numbers: where a name gives the number it is kept (CBCA_CalLineType.LineType10 = 10), otherwise they are
// numbered in writing order — chosen values, no evidence (say so in the README). CostRptLineDataType is formatted into SQL
// with string.Format, so it is a class of int constants, not an enum; the report writes and reads these line types in its own
// table beside the literal 10 (material lines), so 1-3 only need to differ from 10 (chosen). Not here: CostDetailDataType (its
// one user, ProductRestoreCostDiffRpt.RestoreCalc.cs, imports only IxbeNo.FIN.App.Core).
namespace IxbeNo.FIN.Core
{
    public enum ProOrderType
    {
        OutSrc = 0,
        OUTSRC = 1,
        PO = 2,
        SI = 3,
        RE = 4,
        PROORDER = 5,
        SimpOrder = 6,
        REMOULDSOLO = 7,
        FGeneral = 8,
        FEmulation = 9,
        FUnRemember = 10,
        GX = 11,
        Norm = 12,
        Sim = 13,
        Repair = 14,
        FMO = 15,
        FMO_PRD_PPBOM = 16,
        MTO = 17,
        REM = 18,
        SaleOut = 19,
        SaleReturn = 20,
        ManuFacture = 21,
        ProjectManufacture = 22,
        ProductionOrder = 23,
        QTZZ = 24,
        SPO = 25
    }

    public enum RptRowType
    {
        Data = 0,
        SubTotal = 1
    }

    public enum LineDataType
    {
        AssemblyFee = 0,
        Charge = 1,
        Material = 2,
        MaterialSubTotal = 3,
        OriginalData = 4,
        SumLine = 5,
        ExpenseSubtotalLine = 6
    }

    public enum LineTypeEnum
    {
        DataLine = 0
    }

    public enum SmallTypeRow
    {
        Normal = 0,
        Total = 1
    }

    public enum CBCA_RestoreLineDataType
    {
        RestoreProdCost = 0,
        RestorePingangOutItemByMat = 1,
        RestoreRowDataByMat = 2,
        RestoreRowDealItem = 3
    }

    public enum TotalTypeRow
    {
        Normal = 0
    }

    public enum ExpenseAllocBilllGroupBy
    {
        CostCenter = 0,
        NoGroup = 1,
        ProOrder = 2,
        Bill = 3
    }

    public enum CBReportLineType
    {
        LineType_Product = 0,
        LineType_CostItem = 1,
        LineType_Material = 2,
        LineType_ExpenseItem = 3
    }

    public enum DataTypeOption
    {
        MatItem = 0,
        Basic = 1,
        ExpTypeItem = 2
    }

    public enum CBCA_CalLineType
    {
        LineType10 = 10,
        LineType40 = 40,
        LineType30 = 30,
        LineType20 = 20
    }

    public enum ExpenseAllocResult
    {
        Normal = 0,
        Important = 1
    }

    public enum Enu_RowDataType
    {
        NORMAL = 0,
        DETAIL = 1,
        SUMMATION = 2
    }

    public enum CB_ExpType
    {
        ExpTypeProcess = 0,
        ExpTypeIn = 1,
        ExpTypeOut = 2
    }

    public enum CBCA_CostExpenseType_Restore
    {
        MaterialExp = 0,
        ExpenseExp = 1,
        JointMaterialExp = 2
    }

    public enum MaterialType
    {
        ParentMaterial = 0,
        JointProduct = 1
    }

    public enum CostProportioning
    {
        CurryPeriod = 0,
        NextPeriod = 1
    }

    public enum AuxValueType
    {
        RestoreRatio = 0,
        ProCostMaterial = 1
    }

    public enum SFCSeqType
    {
        Return = 0,
        Backbone = 1,
        Parallel = 2,
        Alternative = 3
    }

    public enum StockState
    {
        Qualified = 0,
        Bad = 1,
        Reject = 2
    }

    public enum Enu_SalType
    {
        InterCroP = 0,
        InterCroPNoCorp = 1,
        ExterCorp = 2
    }

    public enum CBCA_RptLineDataType_Restore
    {
        PrdCost = 0,
        CostItemSum = 1,
        MaterialSum = 2
    }

    public enum CBCA_RptProLineDataType_Restore
    {
        CostTypeData = 0,
        SubMatData = 1
    }

    public enum ProductType
    {
        StandardProduct = 0
    }

    public enum ProductCostType
    {
        ProductCostType_Material = 0,
        ProductCostType_Customer = 1,
        ProductCostType_Expense = 2
    }

    public enum MaterialValueType
    {
        ValueType = 0
    }

    public enum CBCA_CostExpTypeType
    {
        MaterialType = 0,
        PHSType = 1,
        PerpareType = 2
    }

    public enum CBCA_RptSelectType_Restore
    {
        Level1 = 0,
        Level2 = 1
    }

    public enum ProductCostExpType_Restore
    {
        MaterialExp = 0
    }

    public enum LineDataTypeEnum
    {
        Detail = 0
    }

    public enum InitProWIPRow
    {
        Row = 0
    }

    public enum FA_ReportLineDataType
    {
        LineInsert = 0
    }

    public enum EnumExpType
    {
        omssCN = 0
    }

    public enum CBCA_RptMatExpenseType
    {
        Material = 0
    }

    public enum CBCA_CostSelectType
    {
        SavedValue = 0
    }

    /// <summary>Line types of the product planned/real cost difference report's table (FLINEDATATYPE); 10 marks material lines.</summary>
    public static class CostRptLineDataType
    {
        public const int ProductType = 1;
        public const int MainType = 2;
        public const int SubType = 3;
    }
}
