/*
 * Holds string constants for a bill with a head, a result entry and a source entry, plus layout
 * control keys, each set in its own nested static class. A field usually gets a KEY_ string that
 * starts with F and an ORM_ string without the F. Reference fields add a third ORM_..._Id string.
 * Each of the three data groups also names its ENTITY_ key, its ORM entity and its T_ENG table.
 * The values are const, so they are compiled into every calling assembly, and callers must be
 * rebuilt before a changed value takes effect.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
	/// <summary>
	/// Several nested classes declare members with the same name and value, such as KEY_FEntryId =
	/// "FEntryId". The nested class a caller qualifies through is therefore the only thing that
	/// tells which entity a key belongs to.
	/// </summary>
	public static class CONST_ENG_BomExpandBackBill
	{
		public const string KEY_FFormId = "FFormId";

		public static class CONST_FBillHead
		{
			public const string ENTITY_FBillHead = "FBillHead";
			/// <summary>
			/// Both the ORM entity name and the table name of the head carry "Backward". In the
			/// source group below, only the table name carries it.
			/// </summary>
			public const string ENTITY_ORM_BomExpandBackwardHead = "BomExpandBackwardHead";
			public const string ENTITY_TABLE_T_ENG_BomExpandBackwardHead = "T_ENG_BomExpandBackwardHead";

			/// <summary>
			/// FID has a key but no ORM_ partner, as with KEY_FEntryId in the result and source
			/// groups.
			/// </summary>
			public const string KEY_FID = "FID";

			public const string KEY_FTableLastName = "FTableLastName";
			public const string ORM_TableLastName = "TableLastName";

			public const string KEY_FExpandLevel = "FExpandLevel";
			public const string ORM_ExpandLevel = "ExpandLevel";

			public const string KEY_FValidDate = "FValidDate";
			public const string ORM_ValidDate = "ValidDate";

			/// <summary>
			/// FBomExpandId also appears, with the same strings, in the head group of
			/// CONST_ENG_BomExpandBill. It is absent from the head of
			/// CONST_ENG_BomExpandBackwardBill.
			/// </summary>
			public const string KEY_FBomExpandId = "FBomExpandId";
			public const string ORM_BomExpandId = "BomExpandId";

		}

		/// <summary>
		/// Seven fields of the result entry carry an extra ORM_..._Id string: MaterialId2, BomId,
		/// UnitId, ChildUnitID, BomChildMaterialId, UpperChildUnitId and ChildQtyUnitId. Every
		/// other field has only the KEY_/ORM_ pair.
		/// </summary>
		public static class CONST_FBomResult
		{
			public const string ENTITY_FBomResult = "FBomResult";
			public const string ENTITY_ORM_BomExpandBackwardResult = "BomExpandBackwardResult";
			public const string ENTITY_TABLE_T_ENG_BomExpandBackwardResult = "T_ENG_BomExpandBackwardResult";

			public const string KEY_FEntryId = "FEntryId";

			public const string KEY_FBomLevel = "FBomLevel";
			public const string ORM_BomLevel = "BomLevel";

			public const string KEY_FMaterialId2 = "FMaterialId2";
			public const string ORM_MaterialId2 = "MaterialId2";
			public const string ORM_MaterialId2_Id = "MaterialId2_Id";

			public const string KEY_FBomId = "FBomId";
			public const string ORM_BomId = "BomId";
			public const string ORM_BomId_Id = "BomId_Id";

			public const string KEY_FUnitId = "FUnitId";
			public const string ORM_UnitId = "UnitId";
			public const string ORM_UnitId_Id = "UnitId_Id";

			public const string KEY_FMaterialType = "FMaterialType";
			public const string ORM_MaterialType = "MaterialType";

			public const string KEY_FDosageType = "FDosageType";
			public const string ORM_DosageType = "DosageType";

			public const string KEY_FChildUnitID = "FChildUnitID";
			public const string ORM_ChildUnitID = "ChildUnitID";
			public const string ORM_ChildUnitID_Id = "ChildUnitID_Id";

			public const string KEY_FNumerator = "FNumerator";
			public const string ORM_Numerator = "Numerator";

			public const string KEY_FDenominator = "FDenominator";
			public const string ORM_Denominator = "Denominator";

			public const string KEY_FBatchQty = "FBatchQty";
			public const string ORM_BatchQty = "BatchQty";

			public const string KEY_FChildQty = "FChildQty";
			public const string ORM_ChildQty = "ChildQty";

			public const string KEY_FFixScrapQty = "FFixScrapQty";
			public const string ORM_FixScrapQty = "FixScrapQty";

			public const string KEY_FScrapRate = "FScrapRate";
			public const string ORM_ScrapRate = "ScrapRate";

			/// <summary>
			/// This ORM name does not follow from its key: FAuxptyID maps to the upper-case
			/// AUXPROPID. Code that builds ORM names by stripping the leading F would get this pair
			/// wrong, so it must use the constant.
			/// </summary>
			public const string KEY_FAuxptyID = "FAuxptyID";
			public const string ORM_AUXPROPID = "AUXPROPID";

			public const string KEY_FIsExpanded = "FIsExpanded";
			public const string ORM_IsExpanded = "IsExpanded";

			public const string KEY_FBomEntryId = "FBomEntryId";
			public const string ORM_BomEntryId = "BomEntryId";

			public const string KEY_FRowId = "FRowId";
			public const string ORM_RowId = "RowId";

			public const string KEY_FBomChildMaterialId = "FBomChildMaterialId";
			public const string ORM_BomChildMaterialId = "BomChildMaterialId";
			public const string ORM_BomChildMaterialId_Id = "BomChildMaterialId_Id";

			public const string KEY_FErpClsId = "FErpClsId";
			public const string ORM_ErpClsId = "ErpClsId";

			public const string KEY_FPathEntryId = "FPathEntryId";
			public const string ORM_PathEntryId = "PathEntryId";

			public const string KEY_FEffectDate = "FEffectDate";
			public const string ORM_EffectDate = "EffectDate";

			public const string KEY_FExpireDate = "FExpireDate";
			public const string ORM_ExpireDate = "ExpireDate";

			public const string KEY_FUpperChildUnitId = "FUpperChildUnitId";
			public const string ORM_UpperChildUnitId = "UpperChildUnitId";
			public const string ORM_UpperChildUnitId_Id = "UpperChildUnitId_Id";

			public const string KEY_FChildQtyUnitId = "FChildQtyUnitId";
			public const string ORM_ChildQtyUnitId = "ChildQtyUnitId";
			public const string ORM_ChildQtyUnitId_Id = "ChildQtyUnitId_Id";

			/// <summary>
			/// FParentEntryId, FTopEntryId and FBomEntryControl hold the same key and ORM strings
			/// as the matching members in the result group of CONST_ENG_BomExpandBill.
			/// </summary>
			public const string KEY_FParentEntryId = "FParentEntryId";
			public const string ORM_ParentEntryId = "ParentEntryId";

			public const string KEY_FTopEntryId = "FTopEntryId";
			public const string ORM_TopEntryId = "TopEntryId";

			public const string KEY_FBomEntryControl = "FBomEntryControl";
			public const string ORM_BomEntryControl = "BomEntryControl";
		}

		public static class CONST_FBomSource
		{
			public const string ENTITY_FBomSource = "FBomSource";
			/// <summary>
			/// The ORM entity name "BomExpandSource" is the same string used by the source groups
			/// of the other two bill classes. Only the table name here is the Backward one.
			/// </summary>
			public const string ENTITY_ORM_BomExpandSource = "BomExpandSource";
			public const string ENTITY_TABLE_T_ENG_BomExpandBackwardSource = "T_ENG_BomExpandBackwardSource";

			public const string KEY_FEntryId = "FEntryId";

			public const string KEY_FMaterialId = "FMaterialId";
			public const string ORM_MaterialId = "MaterialId";
			public const string ORM_MaterialId_Id = "MaterialId_Id";

			/// <summary>
			/// Key and ORM name differ in casing, FAUXPROPID against AuxPropId. A case-sensitive
			/// lookup has to use the exact constant.
			/// </summary>
			public const string KEY_FAUXPROPID = "FAUXPROPID";
			public const string ORM_AuxPropId = "AuxPropId";

		}

		/// <summary>
		/// Layout keys rather than data fields, so none has an ORM_ partner. The FTab1 pages listed
		/// are P0 and P2, with no FTab1_P1.
		/// </summary>
		public static class CONST_FControl
		{
			public const string KEY__Bill = "_Bill";
			public const string KEY_FPanel = "FPanel";
			public const string KEY_FLabel = "FLabel";

			public const string KEY_FTab = "FTab";
			public const string KEY_FTab_P0 = "FTab_P0";
			public const string KEY_FTab_P1 = "FTab_P1";
			public const string KEY_FTab_P2 = "FTab_P2";

			public const string KEY_FTab1 = "FTab1";
			public const string KEY_FTab1_P0 = "FTab1_P0";
			public const string KEY_FTab1_P2 = "FTab1_P2";
		}
	}
}
