/*
 * Names the fields of the production in-stock bill twice. Key_ constants hold the form keys of the
 * head and the entry rows, and Orm_ constants hold the matching ORM keys; one database column
 * name, the entry primary key, comes last. Head and entry fields often share a meaning. The form
 * keys keep them apart with suffixes in the values, while several ORM keys are identical, such as
 * "OwnerTypeId" for both. All are const strings compiled into each caller.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 入库单动态业务字段属性名常量(反射时做属性名中使用)
    /// </summary>
    public static class Consts_PRD_InStock
    {

        /// <summary>
        /// Head form keys. The warehouse, owner-type and owner values end in 0, although the
        /// constant names do not.
        /// </summary>
        public const string Key_FBillHead = "FBillHead";
        public const string Key_FStockOrgId = "FStockOrgId";
        public const string Key_FPrdOrgId="FPrdOrgId";
        /// <summary>
        /// Key_Entry_FStockId1 holds plain "FStockId", so head and entry warehouse are told apart
        /// by the values, not by the digits in the constant names.
        /// </summary>
        public const string Key_FStockId = "FStockId0";
        public const string Key_FWorkShopId = "FWorkShopId";
        public const string Key_FOwnerTypeId = "FOwnerTypeId0";
        /// <summary>
        /// The head owner is "FOwnerId0" and the entry owner is "FOwnerId2"; neither is plain
        /// "FOwnerId".
        /// </summary>
        public const string Key_FOwnerId = "FOwnerId0";
        public const string Key_FFinDate = "FFinDate";
        public const string Key_FBillDate = "FDate";
        /// <summary>
        /// This has the same value as Key_Entry_FCurrId, so the string alone does not say whether
        /// head or entry currency is meant.
        /// </summary>
        public const string Key_FCURRID = "FCurrId";


        /// <summary>
        /// Entry-row form keys begin here; "FEntity" names the row collection itself.
        /// </summary>
        public const string Key_Entry_FBFLOWID = "FBFLowId";
        public const string Key_Entry_FEntity="FEntity";
        public const string Key_Entry_FMaterialId = "FMaterialId";
        public const string Key_Entry_FMaterialName = "FMaterialName";
        public const string Key_Entry_FSpecification = "FSpecification";
        public const string Key_Entry_FProductType = "FProductType";
        public const string Key_Entry_FInStockType = "FInStockType";
        public const string Key_Entry_FUnitID = "FUnitID";
        public const string Key_Entry_FMustQty = "FMustQty";
        public const string Key_Entry_FRealQty = "FRealQty";
        public const string Key_Entry_FBaseUnitId = "FBaseUnitId";
        public const string Key_Entry_FBaseMustQty = "FBaseMustQty";
        public const string Key_Entry_FBaseRealQty = "FBaseRealQty";
        public const string Key_Entry_FOwnerTypeId = "FOwnerTypeId";
        public const string Key_Entry_FOwnerId = "FOwnerId2";
        public const string Key_Entry_FStockId1 = "FStockId";
        public const string Key_Entry_FStockLocId = "FStockLocId";
        public const string Key_Entry_FBomId = "FBomId";
        public const string Key_Entry_FLot = "FLot";
        public const string Key_Entry_FAuxpropId = "FAuxpropId";
        public const string Key_Entry_FMtoNo = "FMtoNo";
        public const string Key_Entry_FProjectNo = "FProjectNo";
        /// <summary>
        /// The value "FWorkShopId1" keeps the entry workshop apart from the head's "FWorkShopId".
        /// Its ORM key, Orm_Entry_WorkShopId1, is "WorkShopId", the same as the head's.
        /// </summary>
        public const string Key_Entry_FWorkShopId1 = "FWorkShopId1";
        public const string Key_Entry_FMoBillNo = "FMoBillNo";
        public const string Key_Entry_FMoId = "FMoId";
        public const string Key_Entry_FMoEntryId = "FMoEntryId";
        public const string Key_Entry_FMoEntrySeq = "FMoEntrySeq";
        public const string Key_Entry_FMemo = "FMemo";
        public const string Key_Entry_FStockUnitId = "FStockUnitId";
        public const string Key_Entry_FStockRealQty = "FStockRealQty";
        public const string Key_Entry_FSecUnitId = "FSecUnitId";
        public const string Key_Entry_FSecRealQty = "FSecRealQty";
        public const string Key_Entry_FPrice = "FPrice";
        public const string Key_Entry_FAmount = "FAmount";
        public const string Key_Entry_FCurrId = "FCurrId";
        public const string Key_Entry_FStockFlag = "FStockFlag";
        public const string Key_Entry_FSrcBillType = "FSrcBillType";
        public const string Key_Entry_FSrcBillNo = "FSrcBillNo";
        public const string Key_Entry_FSrcInterId = "FSrcInterId";
        /// <summary>
        /// This is spelled "FSrcEntryId", while the feed-material constants in this namespace spell
        /// their source-entry key "FEntrySrcEnteryId", so the two bills' keys are not
        /// interchangeable.
        /// </summary>
        public const string Key_Entry_FSrcEntryId = "FSrcEntryId";
        public const string Key_Entry_FSrcEntrySeq = "FSrcEntrySeq";
        public const string Key_Entry_FStockStatusId = "FStockStatusId";
        public const string Key_Entry_FProxyStockStatusId = "FProxyStockStatusId";
        public const string Key_Entry_FKeeperTypeId = "FKeeperTypeId";
        public const string Key_Entry_FKeeperId = "FKeeperId";
        public const string Key_Entry_FProduceDate = "FProduceDate";
        public const string Key_Entry_FExpiryDate = "FExpiryDate";
        /// <summary>
        /// The Expperiod keys are spelled with a lower-case p after Exp in both the form and ORM
        /// groups; a case-sensitive lookup needs this spelling.
        /// </summary>
        public const string Key_Entry_FExpperiodUnitId = "FExpperiodUnitId";
        public const string Key_Entry_FExpperiod = "FExpperiod";

        /// <summary>
        /// ORM keys start here. Id and BillNo have no Key_ form counterpart in this class.
        /// </summary>
        public const string Orm_Id = "Id";
        public const string Orm_BillNo = "BillNo";

        /// <summary>
        /// The ORM head key "BillHead" drops the F of Key_FBillHead. Likewise, the bill date maps
        /// from "FDate" to "Date", not to "BillDate".
        /// </summary>
        public const string Orm_BillHead="BillHead";
        public const string Orm_StockOrgId="StockOrgId";
        public const string Orm_PrdOrgId = "PrdOrgId";
        public const string Orm_StockId = "StockId";
        /// <summary>
        /// StockId_Id is a separate key from StockId. The same _Id pairing appears for WorkShopId,
        /// MaterialId and StockStatusId.
        /// </summary>
        public const string Orm_StockId_Id = "StockId_Id";
        public const string Orm_WorkShopId = "WorkShopId";
        public const string Orm_WorkShopId_Id = "WorkShopId_Id";
        public const string Orm_OwnerTypeId = "OwnerTypeId";
        public const string Orm_OwnerId = "OwnerId";
        public const string Orm_CurrId = "CurrId";
        public const string Orm_FinDate = "FinDate";
        public const string Orm_BillDate = "Date";

        public const string Orm_Entry_Entity="Entity";
        public const string Orm_Entry_Seq = "Seq";
        public const string Orm_Entry_MaterialId = "MaterialId";
        public const string Orm_Entry_MaterialId_Id = "MaterialId_Id";
        public const string Orm_Entry_MaterialName = "MaterialName";
        public const string Orm_Entry_Specification = "Specification";
        public const string Orm_Entry_ProductType = "ProductType";
        public const string Orm_Entry_InStockType = "InStockType";
        public const string Orm_Entry_UnitID = "UnitID";
        public const string Orm_Entry_MustQty = "MustQty";
        public const string Orm_Entry_RealQty = "RealQty";
        public const string Orm_Entry_BaseUnitId = "BaseUnitId";
        public const string Orm_Entry_BaseMustQty = "BaseMustQty";
        public const string Orm_Entry_BaseRealQty = "BaseRealQty";
        /// <summary>
        /// The entry owner type and owner use "OwnerTypeId" and "OwnerId", the same ORM keys as the
        /// head, although their form keys differ.
        /// </summary>
        public const string Orm_Entry_OwnerType = "OwnerTypeId";
        public const string Orm_Entry_OwnerId = "OwnerId";
        public const string Orm_Entry_StockId1 = "StockId";
        public const string Orm_Entry_StockLocId = "StockLocId";
        public const string Orm_Entry_BomId = "BomId";
        /// <summary>
        /// This is keyed "BFLowId_Id" with a capital L, matching the form key "FBFLowId". There is
        /// no plain BFLowId ORM constant here.
        /// </summary>
        public const string Orm_Entry_FBFLOWID_Id = "BFLowId_Id";
        /// <summary>
        /// The lot has two ORM keys, "Lot" and "Lot_Text", behind the single form key "FLot".
        /// </summary>
        public const string Orm_Entry_LotNo = "Lot";
        public const string Orm_Entry_LotNo_Text = "Lot_Text";
        public const string Orm_Entry_AuxpropId = "AuxpropId";
        public const string Orm_Entry_MtoNo = "MtoNo";
        public const string Orm_Entry_ProjectNo = "ProjectNo";
        public const string Orm_Entry_WorkShopId1 = "WorkShopId";
        public const string Orm_Entry_MoBillNo = "MoBillNo";
        public const string Orm_Entry_MoId = "MoId";
        public const string Orm_Entry_MoEntryId = "MoEntryId";
        public const string Orm_Entry_MoEntrySeq = "MoEntrySeq";
        public const string Orm_Entry_Memo = "Memo";
        public const string Orm_Entry_StockUnitId = "StockUnitId";
        public const string Orm_Entry_StockRealQty = "StockRealQty";
        public const string Orm_Entry_SecUnitId = "SecUnitId";
        public const string Orm_Entry_SecRealQty = "SecRealQty";
        public const string Orm_Entry_Price = "Price";
        public const string Orm_Entry_Amount = "Amount";
        public const string Orm_Entry_CurrId = "CurrId";
        public const string Orm_Entry_StockFlag = "StockFlag";
        public const string Orm_Entry_SrcBillType = "SrcBillType";
        public const string Orm_Entry_SrcBillNo = "SrcBillNo";
        public const string Orm_Entry_SrcInterId = "SrcInterId";
        public const string Orm_Entry_SrcEntryId = "SrcEntryId";
        public const string Orm_Entry_SrcEntrySeq = "SrcEntrySeq";
        public const string Orm_Entry_StockStatusId = "StockStatusId";
        public const string Orm_Entry_StockStatusId_Id = "StockStatusId_Id";
        public const string Orm_Entry_KeeperTypeId = "KeeperTypeId";
        public const string Orm_Entry_KeeperId = "KeeperId";
        public const string Orm_Entry_ProduceDate = "ProduceDate";
        public const string Orm_Entry_ExpiryDate = "ExpiryDate";
        public const string Orm_Entry_ExpperiodUnitId = "ExpperiodUnitId";
        public const string Orm_Entry_Expperiod = "Expperiod";

        /// <summary>
        /// 入库单分录的主键
        /// </summary>
        public const string DB_Entry_FEntryID = "FEntryID";
    }
}
