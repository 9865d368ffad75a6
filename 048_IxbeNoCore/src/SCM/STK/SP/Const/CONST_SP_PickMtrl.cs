/*
 * Holds string constants for a second bill, laid out like the in-stock constants: a header group,
 * an entry-row group and a class-level FFORMID key. KEY_ values begin with "F", and ORM_ values
 * mostly drop it, with ORM_..._Id forms for some fields. Compared with the in-stock set, the
 * header adds a workshop field. The entry adds source-bill links, a parent owner, and return
 * quantities kept in four unit scales. Many constant names repeat in both outer classes within the
 * same namespace, so references are qualified by the outer class. As in the other file, the values
 * are const and are compiled into callers.
 */
namespace IxbeNo.Core.SCM.STK.SP.Const
{
	public static class CONST_SP_PickMtrl
	{
		/// <summary>
		/// Header fields. The workshop key here is "FWorkShopId" with no suffix, while the in-stock
		/// entry group uses "FWorkShopId1".
		/// </summary>
		public static class CONST_FBillHead
		{
			public const string ENTITY_FBillHead = "FBillHead";
			public const string ENTITY_ORM_BillHead = "BillHead";
			/// <summary>
			/// FID has only a KEY_ form. There is no ORM_ counterpart.
			/// </summary>
			public const string KEY_FID = "FID";
			public const string KEY_FBillNo = "FBillNo";
			public const string ORM_BillNo = "BillNo";
			public const string KEY_FBillType = "FBillType";
			public const string ORM_BillType = "BillType";
			public const string KEY_FDate = "FDate";
			public const string ORM_Date = "Date";
			public const string KEY_FDocumentStatus = "FDocumentStatus";
			public const string ORM_DocumentStatus = "DocumentStatus";
			public const string KEY_FStockOrgId = "FStockOrgId";
			public const string ORM_StockOrgId = "StockOrgId";
			public const string ORM_StockOrgId_Id = "StockOrgId_Id";
			public const string KEY_FPrdOrgId = "FPrdOrgId";
			public const string ORM_PrdOrgId = "PrdOrgId";
			public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";
			public const string KEY_FWorkShopId = "FWorkShopId";
			public const string ORM_WorkShopId = "WorkShopId";
			public const string ORM_WorkShopId_Id = "WorkShopId_Id";
			public const string KEY_FCurrId = "FCurrId";
			public const string ORM_CurrId = "CurrId";
			public const string ORM_CurrId_Id = "CurrId_Id";
			/// <summary>
			/// Same "0"-suffixed owner keys as the in-stock header, mapped to ORM names without the
			/// suffix.
			/// </summary>
			public const string KEY_FOwnerTypeId0 = "FOwnerTypeId0";
			public const string ORM_OwnerTypeId = "OwnerTypeId";
			public const string KEY_FOwnerId0 = "FOwnerId0";
			public const string ORM_OwnerId = "OwnerId";
			public const string ORM_OwnerId_Id = "OwnerId_Id";
			public const string KEY_FDescription = "FDescription";
			public const string ORM_Description = "Description";
			public const string KEY_FCreatorId = "FCreatorId";
			public const string ORM_CreatorId = "CreatorId";
			public const string ORM_CreatorId_Id = "CreatorId_Id";
			public const string KEY_FCreateDate = "FCreateDate";
			public const string ORM_CreateDate = "CreateDate";
			public const string KEY_FModifierId = "FModifierId";
			public const string ORM_ModifierId = "ModifierId";
			public const string ORM_ModifierId_Id = "ModifierId_Id";
			public const string KEY_FModifyDate = "FModifyDate";
			public const string ORM_ModifyDate = "ModifyDate";
			public const string KEY_FApproverId = "FApproverId";
			public const string ORM_ApproverId = "ApproverId";
			public const string ORM_ApproverId_Id = "ApproverId_Id";
			public const string KEY_FApproveDate = "FApproveDate";
			public const string ORM_ApproveDate = "ApproveDate";
			/// <summary>
			/// Upper-case ORM values "CANCELER" and "CANCELER_Id", as in the in-stock header.
			/// </summary>
			public const string KEY_FCanceler = "FCanceler";
			public const string ORM_CANCELER = "CANCELER";
			public const string ORM_CANCELER_Id = "CANCELER_Id";
			public const string KEY_FCancelDate = "FCancelDate";
			public const string ORM_CancelDate = "CancelDate";
			public const string KEY_FCancelStatus = "FCancelStatus";
			public const string ORM_CancelStatus = "CancelStatus";
		}

		/// <summary>
		/// Entry-row fields. FEntryID and FSeq have only KEY_ forms here, whereas the in-stock
		/// entry group also defines ORM_Seq.
		/// </summary>
		public static class CONST_FEntity
		{
			public const string ENTITY_FEntity = "FEntity";
			public const string ENTITY_ORM_Entity = "Entity";
			public const string KEY_FEntryID = "FEntryID";
			public const string KEY_FSeq = "FSeq";
			public const string KEY_FMaterialId = "FMaterialId";
			public const string ORM_MaterialId = "MaterialId";
			public const string ORM_MaterialId_Id = "MaterialId_Id";
			public const string KEY_FMaterialName = "FMaterialName";
			public const string ORM_MaterialName = "MaterialName";
			public const string KEY_FSpecification = "FSpecification";
			public const string ORM_Specification = "Specification";
			/// <summary>
			/// The key "FUnitID" ends in upper-case "ID", while the ORM values "UnitId" and
			/// "UnitId_Id" end in "Id" and drop the "F". This is unlike the in-stock group, whose
			/// ORM value is "FUnitID".
			/// </summary>
			public const string KEY_FUnitID = "FUnitID";
			public const string ORM_UnitId = "UnitId";
			public const string ORM_UnitId_Id = "UnitId_Id";
			public const string KEY_FAppQty = "FAppQty";
			public const string ORM_AppQty = "AppQty";
			public const string KEY_FActualQty = "FActualQty";
			public const string ORM_ActualQty = "ActualQty";
			public const string KEY_FStockId = "FStockId";
			public const string ORM_StockId = "StockId";
			public const string ORM_StockId_Id = "StockId_Id";
			/// <summary>
			/// StockLocId has an _Id form here, which the in-stock group lacks.
			/// </summary>
			public const string KEY_FStockLocId = "FStockLocId";
			public const string ORM_StockLocId = "StockLocId";
			public const string ORM_StockLocId_Id = "StockLocId_Id";
			public const string KEY_FSrcBillType = "FSrcBillType";
			public const string ORM_SrcBillType = "SrcBillType";
			public const string ORM_SrcBillType_Id = "SrcBillType";
			public const string KEY_FProductNo = "FProductNo";
			public const string ORM_ProductNo = "ProductNo";
			/// <summary>
			/// The parent-owner fields are separate from the row's own OwnerTypeId and OwnerId
			/// declared further down. Each pair has its own keys and ORM names.
			/// </summary>
			public const string KEY_FParentOwnerTypeId = "FParentOwnerTypeId";
			public const string ORM_ParentOwnerTypeId = "ParentOwnerTypeId";
			public const string KEY_FParentOwnerId = "FParentOwnerId";
			public const string ORM_ParentOwnerId = "ParentOwnerId";
			public const string ORM_ParentOwnerId_Id = "ParentOwnerId_Id";
			/// <summary>
			/// This class uses the key "FExpPeriod" and the unit key "FExpUnit". The in-stock group
			/// uses "FExpperiod" and "FExpperiodUnitId", so the key strings are not shared between
			/// the two bills.
			/// </summary>
			public const string KEY_FExpPeriod = "FExpPeriod";
			public const string ORM_ExpPeriod = "ExpPeriod";
			public const string KEY_FBomId = "FBomId";
			public const string ORM_BomId = "BomId";
			public const string ORM_BomId_Id = "BomId_Id";
			public const string KEY_FExpUnit = "FExpUnit";
			public const string ORM_ExpUnit = "ExpUnit";
			/// <summary>
			/// Capital "P" in "FAuxPropId" and "AuxPropId". The in-stock group writes "FAuxpropId"
			/// and "AuxpropId", and the two differ under ordinal comparison.
			/// </summary>
			public const string KEY_FAuxPropId = "FAuxPropId";
			public const string ORM_AuxPropId = "AuxPropId";
			public const string KEY_FSrcBillNo = "FSrcBillNo";
			public const string ORM_SrcBillNo = "SrcBillNo";
			/// <summary>
			/// The keys carry an "Entry" infix that the ORM values drop, for example
			/// "FEntrySrcInterId" to "SrcInterId". The spelling "Entery" appears in both
			/// KEY_FEntrySrcEnteryId and ORM_SrcEnteryId, so any match must use that spelling.
			/// </summary>
			public const string KEY_FEntrySrcInterId = "FEntrySrcInterId";
			public const string ORM_SrcInterId = "SrcInterId";
			public const string KEY_FEntrySrcEnteryId = "FEntrySrcEnteryId";
			public const string ORM_SrcEnteryId = "SrcEnteryId";
			public const string KEY_FEntrySrcEntrySeq = "FEntrySrcEntrySeq";
			public const string ORM_SrcEntrySeq = "SrcEntrySeq";
			/// <summary>
			/// These ORM values keep the "F" and equal their keys ("FPrice", "FAmount"). The
			/// in-stock group maps the same keys to "Price" and "Amount".
			/// </summary>
			public const string KEY_FPrice = "FPrice";
			public const string ORM_FPrice = "FPrice";
			public const string KEY_FAmount = "FAmount";
			public const string ORM_FAmount = "FAmount";
			/// <summary>
			/// The return quantity appears in four forms: plain, Base, Stock and Sec. Each form has
			/// its own KEY_ and ORM_ pair, listed alongside the matching AppQty and ActualQty
			/// fields.
			/// </summary>
			public const string KEY_FSelPrcdReturnQty = "FSelPrcdReturnQty";
			public const string ORM_SelPrcdReturnQty = "SelPrcdReturnQty";
			public const string KEY_FOwnerTypeId = "FOwnerTypeId";
			public const string ORM_OwnerTypeId = "OwnerTypeId";
			public const string KEY_FOwnerId = "FOwnerId";
			public const string ORM_OwnerId = "OwnerId";
			public const string ORM_OwnerId_Id = "OwnerId_Id";
			public const string KEY_FKeeperTypeId = "FKeeperTypeId";
			public const string ORM_KeeperTypeId = "KeeperTypeId";
			public const string KEY_FKeeperId = "FKeeperId";
			public const string ORM_KeeperId = "KeeperId";
			public const string ORM_KeeperId_Id = "KeeperId_Id";
			public const string KEY_FStockFlag = "FStockFlag";
			public const string ORM_StockFlag = "StockFlag";
			/// <summary>
			/// The ORM value here is upper case, "MTONO", whereas the in-stock group uses "MtoNo"
			/// for the same key "FMtoNo".
			/// </summary>
			public const string KEY_FMtoNo = "FMtoNo";
			public const string ORM_MTONO = "MTONO";
			public const string KEY_FStockStatusId = "FStockStatusId";
			public const string ORM_StockStatusId = "StockStatusId";
			public const string ORM_StockStatusId_Id = "StockStatusId_Id";
			public const string KEY_FLot = "FLot";
			public const string ORM_Lot = "Lot";
			public const string ORM_Lot_Id = "Lot_Id";
			public const string KEY_FProduceDate = "FProduceDate";
			public const string ORM_ProduceDate = "ProduceDate";
			public const string KEY_FExpiryDate = "FExpiryDate";
			public const string ORM_ExpiryDate = "ExpiryDate";
			/// <summary>
			/// The entry key "FEntryWorkShopId" maps to "WorkShopId" and "WorkShopId_Id". These are
			/// the same ORM values as the header's workshop constants, so the group decides which
			/// one is meant.
			/// </summary>
			public const string KEY_FEntryWorkShopId = "FEntryWorkShopId";
			public const string ORM_WorkShopId = "WorkShopId";
			public const string ORM_WorkShopId_Id = "WorkShopId_Id";
			/// <summary>
			/// The key is spelled "FEntrtyMemo", and its ORM value is plain "Memo".
			/// </summary>
			public const string KEY_FEntrtyMemo = "FEntrtyMemo";
			public const string ORM_Memo = "Memo";
			/// <summary>
			/// Base-unit quantities: application, actual and return, measured against BaseUnitId.
			/// </summary>
			public const string KEY_FBaseUnitId = "FBaseUnitId";
			public const string ORM_BaseUnitId = "BaseUnitId";
			public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";
			public const string KEY_FBaseAppQty = "FBaseAppQty";
			public const string ORM_BaseAppQty = "BaseAppQty";
			public const string KEY_FBaseActualQty = "FBaseActualQty";
			public const string ORM_BaseActualQty = "BaseActualQty";
			public const string KEY_FBaseSelPrcdReturnQty = "FBaseSelPrcdReturnQty";
			public const string ORM_BaseSelPrcdReturnQty = "BaseSelPrcdReturnQty";
			/// <summary>
			/// Stock-unit and secondary-unit quantity sets. Each set has a unit reference with an
			/// _Id form and actual and return quantities, but no application quantity.
			/// </summary>
			public const string KEY_FStockUnitId = "FStockUnitId";
			public const string ORM_StockUnitId = "StockUnitId";
			public const string ORM_StockUnitId_Id = "StockUnitId_Id";
			public const string KEY_FStockActualQty = "FStockActualQty";
			public const string ORM_StockActualQty = "StockActualQty";
			public const string KEY_FStockSelPrcdReturnQty = "FStockSelPrcdReturnQty";
			public const string ORM_StockSelPrcdReturnQty = "StockSelPrcdReturnQty";
			public const string KEY_FSecUnitId = "FSecUnitId";
			public const string ORM_SecUnitId = "SecUnitId";
			public const string ORM_SecUnitId_Id = "SecUnitId_Id";
			public const string KEY_FSecActualQty = "FSecActualQty";
			public const string ORM_SecActualQty = "SecActualQty";
			public const string KEY_FSecSelPrcdReturnQty = "FSecSelPrcdReturnQty";
			public const string ORM_SecSelPrcdReturnQty = "SecSelPrcdReturnQty";
		}

		/// <summary>
		/// Declared on the outer class, with the same value as CONST_SP_InStock.KEY_FFORMID. Either
		/// constant compiles to the same string.
		/// </summary>
		public const string KEY_FFORMID = "FFORMID";
	}
}
