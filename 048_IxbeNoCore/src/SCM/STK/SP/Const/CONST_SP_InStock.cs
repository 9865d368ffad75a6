/*
 * Holds string constants that name the fields of one bill, in a header group, an entry-row group
 * and one class-level FFORMID key. Within a group most fields come as a KEY_ constant whose value
 * starts with "F" and an ORM_ constant whose value usually drops that "F". Fields that also get an
 * ORM_..._Id constant have a name ending in "_Id". The classes hold no state or behaviour. Because
 * the members are const, C# compiles each value into every caller, so changing a value means
 * rebuilding every assembly that reads it.
 */
namespace IxbeNo.Core.SCM.STK.SP.Const
{
	public static class CONST_SP_InStock
	{
		/// <summary>
		/// Header fields. The two ENTITY_ constants name the group itself in each scheme:
		/// "FBillHead" as a key and "BillHead" as an ORM name.
		/// </summary>
		public static class CONST_FBillHead
		{
			public const string ENTITY_FBillHead = "FBillHead";
			public const string ENTITY_ORM_BillHead = "BillHead";
			/// <summary>
			/// FID has only a KEY_ form in this class. There is no ORM_ counterpart.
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
			public const string KEY_FCurrId = "FCurrId";
			public const string ORM_CurrId = "CurrId";
			public const string ORM_CurrId_Id = "CurrId_Id";
			/// <summary>
			/// The key ends in "0" but its ORM partner does not. The entry group also defines
			/// ORM_OwnerTypeId and ORM_OwnerId with the same values, so only the enclosing class
			/// tells header from entry on the ORM side.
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
			/// These two ORM values are upper case ("CANCELER", "CANCELER_Id"). Under ordinal
			/// comparison they do not equal "Canceler" or "Canceler_Id".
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
		/// Entry-row fields. FEntryID has only a KEY_ form here, while FSeq has both a KEY_ and an
		/// ORM_ form.
		/// </summary>
		public static class CONST_FEntity
		{
			public const string ENTITY_FEntity = "FEntity";
			public const string ENTITY_ORM_Entity = "Entity";
			public const string KEY_FEntryID = "FEntryID";
			public const string KEY_FSeq = "FSeq";
			public const string ORM_Seq = "Seq";
			public const string KEY_FMaterialId = "FMaterialId";
			public const string ORM_MaterialId = "MaterialId";
			public const string ORM_MaterialId_Id = "MaterialId_Id";
			public const string KEY_FMaterialName = "FMaterialName";
			public const string ORM_MaterialName = "MaterialName";
			public const string KEY_FSpecification = "FSpecification";
			public const string ORM_Specification = "Specification";
			public const string KEY_FInStockType = "FInStockType";
			public const string ORM_InStockType = "InStockType";
			/// <summary>
			/// The ORM values keep the "F" prefix, so ORM_FUnitID equals KEY_FUnitID ("FUnitID")
			/// and the _Id form is "FUnitID_Id". Removing "F" from the key would give "UnitID",
			/// which matches neither.
			/// </summary>
			public const string KEY_FUnitID = "FUnitID";
			public const string ORM_FUnitID = "FUnitID";
			public const string ORM_FUnitID_Id = "FUnitID_Id";
			public const string KEY_FMustQty = "FMustQty";
			public const string ORM_MustQty = "MustQty";
			public const string KEY_FRealQty = "FRealQty";
			public const string ORM_RealQty = "RealQty";
			public const string KEY_FStockId = "FStockId";
			public const string ORM_StockId = "StockId";
			public const string ORM_StockId_Id = "StockId_Id";
			/// <summary>
			/// StockLocId has no _Id form in this class.
			/// </summary>
			public const string KEY_FStockLocId = "FStockLocId";
			public const string ORM_StockLocId = "StockLocId";
			/// <summary>
			/// The key carries a trailing "1" that the ORM names ("WorkShopId", "WorkShopId_Id") do
			/// not. This is one case where the ORM name cannot be built by editing the key.
			/// </summary>
			public const string KEY_FWorkShopId1 = "FWorkShopId1";
			public const string ORM_WorkShopId = "WorkShopId";
			public const string ORM_WorkShopId_Id = "WorkShopId_Id";
			public const string KEY_FProductNo = "FProductNo";
			public const string ORM_ProductNo = "ProductNo";
			/// <summary>
			/// Upper-case ORM value: "ISPICK" differs from "IsPick" under ordinal comparison.
			/// </summary>
			public const string KEY_FIsPick = "FIsPick";
			public const string ORM_ISPICK = "ISPICK";
			public const string KEY_FBaseUnitId = "FBaseUnitId";
			public const string ORM_BaseUnitId = "BaseUnitId";
			public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";
			public const string KEY_FBaseMustQty = "FBaseMustQty";
			public const string ORM_BaseMustQty = "BaseMustQty";
			public const string KEY_FBaseRealQty = "FBaseRealQty";
			public const string ORM_BaseRealQty = "BaseRealQty";
			/// <summary>
			/// Entry-level owner keys have no "0" suffix ("FOwnerTypeId", "FOwnerId"), unlike the
			/// header's "FOwnerTypeId0" and "FOwnerId0". The ORM values match the header's, though.
			/// </summary>
			public const string KEY_FOwnerTypeId = "FOwnerTypeId";
			public const string ORM_OwnerTypeId = "OwnerTypeId";
			public const string KEY_FOwnerId = "FOwnerId";
			public const string ORM_OwnerId = "OwnerId";
			public const string ORM_OwnerId_Id = "OwnerId_Id";
			public const string KEY_FBomId = "FBomId";
			public const string ORM_BomId = "BomId";
			public const string ORM_BomId_Id = "BomId_Id";
			public const string KEY_FLot = "FLot";
			public const string ORM_Lot = "Lot";
			public const string ORM_Lot_Id = "Lot_Id";
			/// <summary>
			/// AuxpropId, MtoNo and Memo have no _Id form here.
			/// </summary>
			public const string KEY_FAuxpropId = "FAuxpropId";
			public const string ORM_AuxpropId = "AuxpropId";
			public const string KEY_FMtoNo = "FMtoNo";
			public const string ORM_MtoNo = "MtoNo";
			public const string KEY_FMemo = "FMemo";
			public const string ORM_Memo = "Memo";
			public const string KEY_FStockUnitId = "FStockUnitId";
			public const string ORM_StockUnitId = "StockUnitId";
			public const string ORM_StockUnitId_Id = "StockUnitId_Id";
			public const string KEY_FStockRealQty = "FStockRealQty";
			public const string ORM_StockRealQty = "StockRealQty";
			public const string KEY_FSecUnitId = "FSecUnitId";
			public const string ORM_SecUnitId = "SecUnitId";
			public const string ORM_SecUnitId_Id = "SecUnitId_Id";
			public const string KEY_FSecRealQty = "FSecRealQty";
			public const string ORM_SecRealQty = "SecRealQty";
			public const string KEY_FPrice = "FPrice";
			public const string ORM_Price = "Price";
			public const string KEY_FAmount = "FAmount";
			public const string ORM_Amount = "Amount";
			public const string KEY_FStockFlag = "FStockFlag";
			public const string ORM_StockFlag = "StockFlag";
			public const string KEY_FStockStatusId = "FStockStatusId";
			public const string ORM_StockStatusId = "StockStatusId";
			public const string ORM_StockStatusId_Id = "StockStatusId_Id";
			public const string KEY_FKeeperTypeId = "FKeeperTypeId";
			public const string ORM_KeeperTypeId = "KeeperTypeId";
			public const string KEY_FKeeperId = "FKeeperId";
			public const string ORM_KeeperId = "KeeperId";
			public const string ORM_KeeperId_Id = "KeeperId_Id";
			public const string KEY_FProduceDate = "FProduceDate";
			public const string ORM_ProduceDate = "ProduceDate";
			public const string KEY_FExpiryDate = "FExpiryDate";
			public const string ORM_ExpiryDate = "ExpiryDate";
			/// <summary>
			/// The spelling "Expperiod", with a lower-case second "p", is used in both the key and
			/// the ORM value. The pick-material constants spell it "ExpPeriod", and the two differ
			/// under ordinal comparison.
			/// </summary>
			public const string KEY_FExpperiodUnitId = "FExpperiodUnitId";
			public const string ORM_ExpperiodUnitId = "ExpperiodUnitId";
			public const string KEY_FExpperiod = "FExpperiod";
			public const string ORM_Expperiod = "Expperiod";
		}

		/// <summary>
		/// Declared on the outer class, outside both groups, so callers reference it as
		/// CONST_SP_InStock.KEY_FFORMID.
		/// </summary>
		public const string KEY_FFORMID = "FFORMID";
	}
}
