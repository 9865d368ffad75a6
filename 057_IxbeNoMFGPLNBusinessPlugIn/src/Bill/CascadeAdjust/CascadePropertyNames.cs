// Property and field names of the cascade adjustment bill's data objects, as CascadeUpdateBill reads and
// writes them (the same names stand as string literals in CascadeAdjustEdit and AbstractCascadeSelBillBase).
namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
    /// <summary>
    /// Adjustment entry rows: the "A" properties of a PPBom adjust row.
    /// </summary>
    internal static class BillEntryPlnPackageProp
    {
        /// <summary>
        /// Every constant's value equals its own name, so a lookup written as
        /// row[BillEntryPlnPackageProp.AQty] and one written as row["AQty"] use the same key;
        /// renaming a constant changes no lookup, but editing its value does.
        /// </summary>
        public const string AAdjustQty = "AAdjustQty";
        public const string AAuxPropId_Id = "AAuxPropId_Id";
        public const string ABaseAdjustQty = "ABaseAdjustQty";
        public const string ABaseQty = "ABaseQty";
        public const string ABaseUnitId_Id = "ABaseUnitId_Id";
        public const string ABizOrgId_Id = "ABizOrgId_Id";
        public const string ADate = "ADate";
        public const string ADsAdjDate = "ADsAdjDate";
        /// <summary>
        /// AMaterialId and AMaterialId_Id are two distinct keys, the only pair in this class with
        /// and without the _Id suffix; code must pick the one whose property it means.
        /// </summary>
        public const string AMaterialId = "AMaterialId";
        public const string AMaterialId_Id = "AMaterialId_Id";
        public const string APlanStartDate = "APlanStartDate";
        public const string AQty = "AQty";
        public const string ARelationBillNo = "ARelationBillNo";
        public const string ARelationEntryId = "ARelationEntryId";
        public const string ARelationEntrySeq = "ARelationEntrySeq";
        public const string ARelationFormId_Id = "ARelationFormId_Id";
        public const string ARelationInterId = "ARelationInterId";
        public const string AStockId_Id = "AStockId_Id";
        public const string AStockLocId_Id = "AStockLocId_Id";
        public const string ASupplyEntityKey = "ASupplyEntityKey";
        public const string AUnitId_Id = "AUnitId_Id";
        /// <summary>
        /// From AdjType down, the names carry no "A" prefix, although they belong to the same
        /// adjustment rows.
        /// </summary>
        public const string AdjType = "AdjType";
        public const string BaseNumerator = "BaseNumerator";
        /// <summary>
        /// The lowercase d in Basedenominator is part of the key, while Denominator below has a
        /// capital D; the two differ in more than the Base prefix.
        /// </summary>
        public const string Basedenominator = "Basedenominator";
        public const string CascadeRowID = "CascadeRowID";
        public const string DemandBillInfo = "DemandBillInfo";
        public const string Denominator = "Denominator";
        public const string Seq = "Seq";
    }

    /// <summary>
    /// Cascade tree entry rows.
    /// </summary>
    internal static class RowTreeEntryPlnPackageProp
    {
        /// <summary>
        /// Several values here (BaseAdjBizQty, BaseQty, DsAdjDate, Qty, RelationEntryId,
        /// RelationFormId_Id, RelationInterId) recur as separate constants in PLNFormDataProp and
        /// PLNFormDataPropertyOriginalValue; they are independent, so editing one class's value
        /// leaves the others unchanged.
        /// </summary>
        public const string AdjBizQty = "AdjBizQty";
        public const string Adjust = "Adjust";
        public const string AdjustQty = "AdjustQty";
        public const string BaseAdjBizQty = "BaseAdjBizQty";
        public const string BaseAdjustQty = "BaseAdjustQty";
        public const string BaseQty = "BaseQty";
        public const string BaseReserveQty = "BaseReserveQty";
        public const string BaseUnitId_Id = "BaseUnitId_Id";
        /// <summary>
        /// BizOrgId has no _Id suffix here, unlike ABizOrgId_Id in the adjustment rows; the two
        /// name different kinds of key.
        /// </summary>
        public const string BizOrgId = "BizOrgId";
        public const string DsAdjDate = "DsAdjDate";
        public const string Level = "Level";
        public const string ParentRowId = "ParentRowId";
        public const string PlanStartDate = "PlanStartDate";
        public const string Qty = "Qty";
        public const string RelationEntryId = "RelationEntryId";
        public const string RelationFormId_Id = "RelationFormId_Id";
        public const string RelationInterId = "RelationInterId";
        public const string ReserveID = "ReserveID";
        public const string ReserveQty = "ReserveQty";
        public const string RowId = "RowId";
        public const string SrcEntryId = "SrcEntryId";
        /// <summary>
        /// UnitID_Id has a capital D, unlike BaseUnitId_Id above; each casing must stay as written.
        /// </summary>
        public const string UnitID_Id = "UnitID_Id";
    }

    /// <summary>
    /// Property names and field keys (F...) of the cascade rows.
    /// </summary>
    internal static class PLNFormDataProp
    {
        /// <summary>
        /// FBaseAdjBizQty, FBaseQty and FDsAdjDate pair with BaseAdjBizQty, BaseQty and DsAdjDate,
        /// while FDemandOrgId, FMaterialId and FPlanStartDate have no unprefixed twin in this
        /// class, and DsDate, Qty and YieldRate have no F-prefixed one.
        /// </summary>
        public const string BaseAdjBizQty = "BaseAdjBizQty";
        public const string BaseQty = "BaseQty";
        public const string DsAdjDate = "DsAdjDate";
        public const string DsDate = "DsDate";
        public const string FBaseAdjBizQty = "FBaseAdjBizQty";
        public const string FBaseQty = "FBaseQty";
        public const string FDemandOrgId = "FDemandOrgId";
        public const string FDsAdjDate = "FDsAdjDate";
        public const string FMaterialId = "FMaterialId";
        public const string FPlanStartDate = "FPlanStartDate";
        public const string Qty = "Qty";
        public const string RelationEntryId = "RelationEntryId";
        public const string RelationFormId_Id = "RelationFormId_Id";
        public const string RelationInterId = "RelationInterId";
        public const string YieldRate = "YieldRate";
    }

    /// <summary>
    /// Property names of the cascade rows' source values.
    /// </summary>
    internal static class PLNFormDataPropertyOriginalValue
    {
        /// <summary>
        /// Most names repeat the adjustment-row properties without their "A" prefix, e.g. AdjustQty
        /// here against AAdjustQty, and StockId_Id against AStockId_Id.
        /// </summary>
        public const string AdjBizQty = "AdjBizQty";
        public const string AdjustQty = "AdjustQty";
        public const string AuxPropId_Id = "AuxPropId_Id";
        public const string BaseAdjBizQty = "BaseAdjBizQty";
        public const string BaseAdjustQty = "BaseAdjustQty";
        public const string BaseQty = "BaseQty";
        public const string BaseReserveQty = "BaseReserveQty";
        /// <summary>
        /// BaseUnFinishQty, RelationBillTypeId and ReserveEntryId appear in no other class of this
        /// file.
        /// </summary>
        public const string BaseUnFinishQty = "BaseUnFinishQty";
        public const string DsAdjDate = "DsAdjDate";
        public const string DsDate = "DsDate";
        public const string MaterialId_Id = "MaterialId_Id";
        public const string PlanStartDate = "PlanStartDate";
        public const string RelationBillNo = "RelationBillNo";
        public const string RelationBillTypeId = "RelationBillTypeId";
        public const string RelationEntryId = "RelationEntryId";
        public const string RelationEntrySeq = "RelationEntrySeq";
        public const string RelationFormId_Id = "RelationFormId_Id";
        public const string RelationInterId = "RelationInterId";
        public const string ReserveEntryId = "ReserveEntryId";
        public const string ReserveQty = "ReserveQty";
        public const string StockId_Id = "StockId_Id";
        public const string StockLocId_Id = "StockLocId_Id";
        public const string SupplyEntityKey = "SupplyEntityKey";
    }

    /// <summary>
    /// Base data objects (material): the master id property, spelt as the data objects carry it.
    /// </summary>
    internal static class BaseDataEntityProp
    {
        public const string msterID = "msterID";
    }
}
