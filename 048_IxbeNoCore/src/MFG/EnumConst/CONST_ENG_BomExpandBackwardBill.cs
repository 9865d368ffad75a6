/*
 * Holds string constants for a bill laid out like CONST_ENG_BomExpandBackBill, with head, result,
 * source and control groups and the same KEY_/ORM_/ORM_..._Id pattern. It defines no ENTITY_TABLE_
 * names. Its head and result ORM entity names are BomExpandHead and BomExpandResult, without
 * "Backward". As const strings, the values are copied into callers at compile time, so every
 * consuming assembly must be rebuilt after an edit.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
	/// <summary>
	/// Most member names match CONST_ENG_BomExpandBackBill, but some values differ, such as the
	/// head ORM entity name. The outer class a caller names or imports therefore decides which
	/// strings it reads.
	/// </summary>
	public static class CONST_ENG_BomExpandBackwardBill
	{
		public const string KEY_FFormId = "FFormId";

		public static class CONST_FBillHead
		{
			public const string ENTITY_FBillHead = "FBillHead";
			/// <summary>
			/// This head group has no FBomExpandId field, unlike the head group of
			/// CONST_ENG_BomExpandBackBill.
			/// </summary>
			public const string ENTITY_ORM_BomExpandHead = "BomExpandHead";

			public const string KEY_FID = "FID";

			public const string KEY_FTableLastName = "FTableLastName";
			public const string ORM_TableLastName = "TableLastName";

			public const string KEY_FExpandLevel = "FExpandLevel";
			public const string ORM_ExpandLevel = "ExpandLevel";

			/// <summary>
			/// FExpandLevel and FValidDate sit on the head here. In CONST_ENG_BomExpandBill the
			/// same keys belong to the option entry instead.
			/// </summary>
			public const string KEY_FValidDate = "FValidDate";
			public const string ORM_ValidDate = "ValidDate";
		}

		public static class CONST_FBomResult
		{
			public const string ENTITY_FBomResult = "FBomResult";
			/// <summary>
			/// The same string as the result ORM entity name in CONST_ENG_BomExpandBill. Both
			/// classes therefore point at one entity name despite describing different result
			/// groups.
			/// </summary>
			public const string ENTITY_ORM_BomExpandResult = "BomExpandResult";

			/// <summary>
			/// Compared with the result group of CONST_ENG_BomExpandBackBill, this one has no
			/// FBatchQty, FRowId, FTopEntryId or FBomEntryControl, and it adds FBomEntryGuid.
			/// </summary>
			public const string KEY_FEntryId = "FEntryId";

			public const string KEY_FBomLevel = "FBomLevel";
			public const string ORM_BomLevel = "BomLevel";

			/// <summary>
			/// The ORM name here keeps the trailing 2 (MaterialId2). In CONST_ENG_BomExpandBill,
			/// the key FMaterialId2 maps to plain MaterialId instead.
			/// </summary>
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

			public const string KEY_FChildQty = "FChildQty";
			public const string ORM_ChildQty = "ChildQty";

			public const string KEY_FFixScrapQty = "FFixScrapQty";
			public const string ORM_FixScrapQty = "FixScrapQty";

			public const string KEY_FScrapRate = "FScrapRate";
			public const string ORM_ScrapRate = "ScrapRate";

			/// <summary>
			/// As in the back bill class, the key FAuxptyID maps to the upper-case AUXPROPID, so
			/// the ORM name cannot be derived from the key.
			/// </summary>
			public const string KEY_FAuxptyID = "FAuxptyID";
			public const string ORM_AUXPROPID = "AUXPROPID";

			public const string KEY_FIsExpanded = "FIsExpanded";
			public const string ORM_IsExpanded = "IsExpanded";

			public const string KEY_FBomEntryId = "FBomEntryId";
			public const string ORM_BomEntryId = "BomEntryId";

			/// <summary>
			/// FBomEntryGuid exists here and in the result group of CONST_ENG_BomExpandBill, but
			/// not in CONST_ENG_BomExpandBackBill.
			/// </summary>
			public const string KEY_FBomEntryGuid = "FBomEntryGuid";
			public const string ORM_BomEntryGuid = "BomEntryGuid";

			public const string KEY_FParentEntryId = "FParentEntryId";
			public const string ORM_ParentEntryId = "ParentEntryId";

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
		}

		public static class CONST_FBomSource
		{
			public const string ENTITY_FBomSource = "FBomSource";
			/// <summary>
			/// The source group matches the one in CONST_ENG_BomExpandBackBill field for field,
			/// including the FAUXPROPID/AuxPropId casing split. It only lacks a table name.
			/// </summary>
			public const string ENTITY_ORM_BomExpandSource = "BomExpandSource";

			public const string KEY_FEntryId = "FEntryId";

			public const string KEY_FMaterialId = "FMaterialId";
			public const string ORM_MaterialId = "MaterialId";
			public const string ORM_MaterialId_Id = "MaterialId_Id";

			public const string KEY_FAUXPROPID = "FAUXPROPID";
			public const string ORM_AuxPropId = "AuxPropId";

		}

		/// <summary>
		/// The same set of layout keys as the control group of CONST_ENG_BomExpandBackBill, with
		/// FTab1 pages P0 and P2 only.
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
