/*
 * Holds string constants for a bill made of a head, an option entry, a result entry and a source
 * entry, plus layout control keys and the menu keys of one toolbar. Most fields pair a KEY_ string
 * that starts with F with an ORM_ string, and reference fields add an ORM_..._Id string. Each data
 * group names its ENTITY_ key, ORM entity and T_ENG table. In the result group, many keys end in 2
 * or differ in casing from their ORM names, so neither can be computed from the other. All values
 * are const and compiled into callers, which must be rebuilt after a change.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
	/// <summary>
	/// Nested groups reuse member names with different values. ORM_UnitId is "UnitId" in both the
	/// result and source groups, but its key is FUnitID2 in one and FUnitId in the other. The
	/// enclosing group must therefore always be named.
	/// </summary>
	public static class CONST_ENG_BomExpandBill
	{
		public const string KEY_FFormId = "FFormId";

		public static class CONST_FBillHead
		{
			public const string ENTITY_FBillHead = "FBillHead";
			/// <summary>
			/// The head's ORM entity is BomExpandView while its table is T_ENG_BomExpandHead. In
			/// the option, result and source groups, by contrast, the ORM and table names share a
			/// stem.
			/// </summary>
			public const string ENTITY_ORM_BomExpandView = "BomExpandView";
			public const string ENTITY_TABLE_T_ENG_BomExpandHead = "T_ENG_BomExpandHead";

			public const string KEY_FID = "FID";

			/// <summary>
			/// The same key and ORM strings as the FBomExpandId field in the head of
			/// CONST_ENG_BomExpandBackBill.
			/// </summary>
			public const string KEY_FBomExpandId = "FBomExpandId";
			public const string ORM_BomExpandId = "BomExpandId";

			public const string KEY_FAlgorithmCost = "FAlgorithmCost";
			public const string ORM_AlgorithmCost = "AlgorithmCost";

			/// <summary>
			/// FUseOrgId is the only head field with an _Id form.
			/// </summary>
			public const string KEY_FUseOrgId = "FUseOrgId";
			public const string ORM_UseOrgId = "UseOrgId";
			public const string ORM_UseOrgId_Id = "UseOrgId_Id";
			public const string KEY_FBillNo = "FBillNo";
			public const string ORM_BillNo = "BillNo";
		}

		public static class CONST_FBomOption
		{
			/// <summary>
			/// Option entry: its keys are named for valid date, expand level, plug-in list, scrap
			/// rate type and the handling of virtual and expired material. None of its fields has
			/// an ORM_..._Id string.
			/// </summary>
			public const string ENTITY_FBomOption = "FBomOption";
			public const string ENTITY_ORM_BomExpandOption = "BomExpandOption";
			public const string ENTITY_TABLE_T_ENG_BomExpandOption = "T_ENG_BomExpandOption";
			
			/// <summary>
			/// As in every data group of this class, FEntryId has a key but no ORM_ partner.
			/// </summary>
			public const string KEY_FEntryId = "FEntryId";
			public const string KEY_FValidDate = "FValidDate";
			public const string ORM_ValidDate = "ValidDate";
			public const string KEY_FDeleteVirtualMaterial = "FDeleteVirtualMaterial";
			public const string ORM_DeleteVirtualMaterial = "DeleteVirtualMaterial";
			public const string KEY_FExpandVirtualMaterial = "FExpandVirtualMaterial";
			public const string ORM_ExpandVirtualMaterial = "ExpandVirtualMaterial";
			public const string KEY_FExpandLevel = "FExpandLevel";
			public const string ORM_ExpandLevel = "ExpandLevel";
			public const string KEY_FPlugInList = "FPlugInList";
			public const string ORM_PlugInList = "PlugInList";
			public const string KEY_FScrapRateType = "FScrapRateType";
			public const string ORM_ScrapRateType = "ScrapRateType";
			public const string KEY_FDeleteExpireMaterial = "FDeleteExpireMaterial";
			public const string ORM_DeleteExpireMaterial = "DeleteExpireMaterial";
		}

		/// <summary>
		/// The result entry is the largest group. Apart from FEntryId, each field has a KEY_/ORM_
		/// pair, but many keys diverge from their ORM names, as noted at the points where they
		/// occur.
		/// </summary>
		public static class CONST_FBomResult
		{
			public const string ENTITY_FBomResult = "FBomResult";
			public const string ENTITY_ORM_BomExpandResult = "BomExpandResult";
			public const string ENTITY_TABLE_T_ENG_BomExpandResult = "T_ENG_BomExpandResult";
			
			public const string KEY_FEntryId = "FEntryId";
			public const string KEY_FIsExpanded = "FIsExpanded";
			public const string ORM_IsExpanded = "IsExpanded";
			/// <summary>
			/// FMaterialId2 maps to plain MaterialId, not MaterialId2 as in the two backward
			/// classes. The same key-ends-in-2 pattern holds for FBomId2, FDayId2, FWorkCalId2,
			/// FNeedDate2, FTimeUnit2, FMtoNo2, FRowId2, FUnitID2, FBaseUnitId2, FNeedQty2, the
			/// five FSrc...2 keys and FDemandOrgId2. In each case the ORM name has no 2.
			/// </summary>
			public const string KEY_FMaterialId2 = "FMaterialId2";
			public const string ORM_MaterialId = "MaterialId";
			public const string ORM_MaterialId_Id = "MaterialId_Id";
			public const string KEY_FMaterialType = "FMaterialType";
			public const string ORM_MaterialType = "MaterialType";
			public const string KEY_FDosageType = "FDosageType";
			public const string ORM_DosageType = "DosageType";
			public const string KEY_FBomLevel = "FBomLevel";
			public const string ORM_BomLevel = "BomLevel";
			public const string KEY_FBomId2 = "FBomId2";
			public const string ORM_BomId = "BomId";
			public const string ORM_BomId_Id = "BomId_Id";
			public const string KEY_FBomEntryId = "FBomEntryId";
			public const string ORM_BomEntryId = "BomEntryId";
			public const string KEY_FSupplyDate = "FSupplyDate";
			public const string ORM_SupplyDate = "SupplyDate";
			/// <summary>
			/// DayId and NeedDate are plain ORM names with no _Id form, whereas WorkCalId just
			/// below also has WorkCalId_Id.
			/// </summary>
			public const string KEY_FDayId2 = "FDayId2";
			public const string ORM_DayId = "DayId";
			public const string KEY_FWorkCalId2 = "FWorkCalId2";
			public const string ORM_WorkCalId = "WorkCalId";
			public const string ORM_WorkCalId_Id = "WorkCalId_Id";
			public const string KEY_FNeedDate2 = "FNeedDate2";
			public const string ORM_NeedDate = "NeedDate";
			public const string KEY_FTimeUnit2 = "FTimeUnit2";
			public const string ORM_TimeUnit = "TimeUnit";
			public const string KEY_FOffsetTime = "FOffsetTime";
			public const string ORM_OffsetTime = "OffsetTime";
			public const string KEY_FMtoNo2 = "FMtoNo2";
			public const string ORM_MtoNo = "MtoNo";
			public const string KEY_FRowId2 = "FRowId2";
			public const string ORM_RowId = "RowId";
			public const string KEY_FParentEntryId = "FParentEntryId";
			public const string ORM_ParentEntryId = "ParentEntryId";
			public const string KEY_FTopEntryId = "FTopEntryId";
			public const string ORM_TopEntryId = "TopEntryId";
			public const string KEY_FEffectDate = "FEffectDate";
			public const string ORM_EffectDate = "EffectDate";
			public const string KEY_FExpireDate = "FExpireDate";
			public const string ORM_ExpireDate = "ExpireDate";
			public const string KEY_FUnitID2 = "FUnitID2";
			public const string ORM_UnitId = "UnitId";
			public const string ORM_UnitId_Id = "UnitId_Id";
			public const string KEY_FQty = "FQty";
			public const string ORM_Qty = "Qty";
			public const string KEY_FActualQty = "FActualQty";
			public const string ORM_ActualQty = "ActualQty";
			/// <summary>
			/// Numerator and denominator keys come in sets: plain, Base, Accu and BillAccu. Further
			/// down, FBaseActDenominator stands alone, with no numerator key in this class.
			/// </summary>
			public const string KEY_FNumerator = "FNumerator";
			public const string ORM_Numerator = "Numerator";
			public const string KEY_FDenominator = "FDenominator";
			public const string ORM_Denominator = "Denominator";
			/// <summary>
			/// The ORM strings equal those of the source group's base unit, whose key is
			/// FBaseUnitID, with different casing and no trailing 2.
			/// </summary>
			public const string KEY_FBaseUnitId2 = "FBaseUnitId2";
			public const string ORM_BaseUnitId = "BaseUnitId";
			public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";
			/// <summary>
			/// FNeedQty2 shares the ORM name NeedQty with the source group's FNeedQty.
			/// </summary>
			public const string KEY_FNeedQty2 = "FNeedQty2";
			public const string ORM_NeedQty = "NeedQty";
			public const string KEY_FBaseQty = "FBaseQty";
			public const string ORM_BaseQty = "BaseQty";
			public const string KEY_FBaseActualQty = "FBaseActualQty";
			public const string ORM_BaseActualQty = "BaseActualQty";
			public const string KEY_FBaseNumerator = "FBaseNumerator";
			public const string ORM_BaseNumerator = "BaseNumerator";
			public const string KEY_FBaseDenominator = "FBaseDenominator";
			public const string ORM_BaseDenominator = "BaseDenominator";
			public const string KEY_FAccuNumerator = "FAccuNumerator";
			public const string ORM_AccuNumerator = "AccuNumerator";
			public const string KEY_FAccuDenominator = "FAccuDenominator";
			public const string ORM_AccuDenominator = "AccuDenominator";
			public const string KEY_FBaseFixScrapQty = "FBaseFixScrapQty";
			public const string ORM_BaseFixScrapQty = "BaseFixScrapQty";
			public const string KEY_FFixScrapQty = "FFixScrapQty";
			public const string ORM_FixScrapQty = "FixScrapQty";
			public const string KEY_FScrapRate = "FScrapRate";
			public const string ORM_ScrapRate = "ScrapRate";
			/// <summary>
			/// Both strings here are upper case, FDISASSMBLERATE and DISASSMBLERATE, while
			/// FAccuDisassmbleRate further down is mixed case. Lookups must match each spelling and
			/// casing exactly.
			/// </summary>
			public const string KEY_FDISASSMBLERATE = "FDISASSMBLERATE";
			public const string ORM_DISASSMBLERATE = "DISASSMBLERATE";
			public const string KEY_FBomEntryControl = "FBomEntryControl";
			public const string ORM_BomEntryControl = "BomEntryControl";
			/// <summary>
			/// The five FSrc...2 keys mirror the source group's FSrcFormId, FSrcInterId,
			/// FSrcEntryId, FSrcBillNo and FSrcSeqNo, and they share those ORM names. Only
			/// SrcFormId has an _Id form.
			/// </summary>
			public const string KEY_FSrcFormId2 = "FSrcFormId2";
			public const string ORM_SrcFormId = "SrcFormId";
			public const string ORM_SrcFormId_Id = "SrcFormId_Id";
			public const string KEY_FSrcInterId2 = "FSrcInterId2";
			public const string ORM_SrcInterId = "SrcInterId";
			public const string KEY_FSrcEntryId2 = "FSrcEntryId2";
			public const string ORM_SrcEntryId = "SrcEntryId";
			public const string KEY_FSrcBillNo2 = "FSrcBillNo2";
			public const string ORM_SrcBillNo = "SrcBillNo";
			public const string KEY_FSrcSeqNo2 = "FSrcSeqNo2";
			public const string ORM_SrcSeqNo = "SrcSeqNo";
			/// <summary>
			/// OWNERTYPEID, OWNERID, STOCKID, STOCKLOCID and ISSUETYPE keep upper-case ORM names.
			/// Of these, only OWNERID and STOCKID add an _Id string.
			/// </summary>
			public const string KEY_FOWNERTYPEID = "FOWNERTYPEID";
			public const string ORM_OWNERTYPEID = "OWNERTYPEID";
			public const string KEY_FOWNERID = "FOWNERID";
			public const string ORM_OWNERID = "OWNERID";
			public const string ORM_OWNERID_Id = "OWNERID_Id";
			public const string KEY_FPickOrgId = "FPickOrgId";
			public const string ORM_PickOrgId = "PickOrgId";
			public const string ORM_PickOrgId_Id = "PickOrgId_Id";
			public const string KEY_FSTOCKID = "FSTOCKID";
			public const string ORM_STOCKID = "STOCKID";
			public const string ORM_STOCKID_Id = "STOCKID_Id";
			/// <summary>
			/// Here the key FAuxPropId maps to AuxPropId. The two backward classes use the pair
			/// FAuxptyID and AUXPROPID for their result groups.
			/// </summary>
			public const string KEY_FAuxPropId = "FAuxPropId";
			public const string ORM_AuxPropId = "AuxPropId";
			public const string KEY_FSTOCKLOCID = "FSTOCKLOCID";
			public const string ORM_STOCKLOCID = "STOCKLOCID";
			public const string KEY_FISSUETYPE = "FISSUETYPE";
			public const string ORM_ISSUETYPE = "ISSUETYPE";
			/// <summary>
			/// The ORM value keeps the F prefix and equals the key string "FISGETSCRAP". It is the
			/// only KEY_/ORM_ pair in this class whose two strings are the same.
			/// </summary>
			public const string KEY_FISGETSCRAP = "FISGETSCRAP";
			public const string ORM_FISGETSCRAP = "FISGETSCRAP";
			public const string KEY_FParentUnitId = "FParentUnitId";
			public const string ORM_ParentUnitId = "ParentUnitId";
			public const string ORM_ParentUnitId_Id = "ParentUnitId_Id";
			public const string KEY_FBomEntryGuid = "FBomEntryGuid";
			public const string ORM_BomEntryGuid = "BomEntryGuid";
			public const string KEY_FReplaceGroup = "FReplaceGroup";
			public const string ORM_ReplaceGroup = "ReplaceGroup";
			public const string KEY_FIsSubsKeyItem = "FIsSubsKeyItem";
			public const string ORM_IsSubsKeyItem = "IsSubsKeyItem";
			public const string KEY_FBackFlushType = "FBackFlushType";
			public const string ORM_BackFlushType = "BackFlushType";
			public const string KEY_FMemo = "FMemo";
			public const string ORM_Memo = "Memo";
			public const string KEY_FIsKeyItem = "FIsKeyItem";
			public const string ORM_IsKeyItem = "IsKeyItem";
			public const string KEY_FAllowOver = "FAllowOver";
			public const string ORM_AllowOver = "AllowOver";
			/// <summary>
			/// OperId, OverRate and PositionNo have no _Id form, while ProcessId on the next lines
			/// does.
			/// </summary>
			public const string KEY_FOperId = "FOperId";
			public const string ORM_OperId = "OperId";
			public const string KEY_FOverRate = "FOverRate";
			public const string ORM_OverRate = "OverRate";
			public const string KEY_FPositionNo = "FPositionNo";
			public const string ORM_PositionNo = "PositionNo";
			public const string KEY_FProcessId = "FProcessId";
			public const string ORM_ProcessId = "ProcessId";
			public const string ORM_ProcessId_Id = "ProcessId_Id";
			public const string KEY_FBillAccuNumerator = "FBillAccuNumerator";
			public const string ORM_BillAccuNumerator = "BillAccuNumerator";
			public const string KEY_FBillAccuDenominator = "FBillAccuDenominator";
			public const string ORM_BillAccuDenominator = "BillAccuDenominator";
			public const string KEY_FSupRate = "FSupRate";
			public const string ORM_SupRate = "SupRate";
			public const string KEY_FExceptionCode = "FExceptionCode";
			public const string ORM_ExceptionCode = "ExceptionCode";
			public const string KEY_FStartDate = "FStartDate";
			public const string ORM_StartDate = "StartDate";
			/// <summary>
			/// The same FErpClsId key and ErpClsId ORM strings as in the result groups of the two
			/// backward classes.
			/// </summary>
			public const string KEY_FErpClsId = "FErpClsId";
			public const string ORM_ErpClsId = "ErpClsId";
			public const string KEY_FDemandOrgId2 = "FDemandOrgId2";
			public const string ORM_DemandOrgId = "DemandOrgId";
			public const string ORM_DemandOrgId_Id = "DemandOrgId_Id";
			/// <summary>
			/// In this group the supply organisation key is FSupplyOrgId. The source group reaches
			/// the same ORM names through FSupplyOrgId1.
			/// </summary>
			public const string KEY_FSupplyOrgId = "FSupplyOrgId";
			public const string ORM_SupplyOrgId = "SupplyOrgId";
			public const string ORM_SupplyOrgId_Id = "SupplyOrgId_Id";
			public const string KEY_FInstockOrgId = "FInstockOrgId";
			public const string ORM_InstockOrgId = "InstockOrgId";
			public const string ORM_InstockOrgId_Id = "InstockOrgId_Id";
			public const string KEY_FSupplyManagerId = "FSupplyManagerId";
			public const string ORM_SupplyManagerId = "SupplyManagerId";
			public const string ORM_SupplyManagerId_Id = "SupplyManagerId_Id";
			public const string KEY_FReplacePolicy = "FReplacePolicy";
			public const string ORM_ReplacePolicy = "ReplacePolicy";
			public const string KEY_FBillAccuYieldRate = "FBillAccuYieldRate";
			public const string ORM_BillAccuYieldRate = "BillAccuYieldRate";
			public const string KEY_FReplaceType = "FReplaceType";
			public const string ORM_ReplaceType = "ReplaceType";
			public const string KEY_FSupplyManagerEntryId = "FSupplyManagerEntryId";
			public const string ORM_SupplyManagerEntryId = "SupplyManagerEntryId";
			public const string KEY_FReplacePriority = "FReplacePriority";
			public const string ORM_ReplacePriority = "ReplacePriority";
			public const string KEY_FSupplyGroup = "FSupplyGroup";
			public const string ORM_SupplyGroup = "SupplyGroup";
			/// <summary>
			/// The ORM name OPTQUEUE is upper case while the key FOptQueue is mixed case, so
			/// trimming the F from the key does not give the ORM name.
			/// </summary>
			public const string KEY_FOptQueue = "FOptQueue";
			public const string ORM_OPTQUEUE = "OPTQUEUE";
			public const string KEY_FAccuDisassmbleRate = "FAccuDisassmbleRate";
			public const string ORM_AccuDisassmbleRate = "AccuDisassmbleRate";
			public const string KEY_FOverControlMode = "FOverControlMode";
			public const string ORM_OverControlMode = "OverControlMode";
			public const string KEY_FTotalGroup = "FTotalGroup";
			public const string ORM_TotalGroup = "TotalGroup";
			/// <summary>
			/// FBatchQty holds the same strings as in the result group of
			/// CONST_ENG_BomExpandBackBill.
			/// </summary>
			public const string KEY_FBatchQty = "FBatchQty";
			public const string ORM_BatchQty = "BatchQty";
			public const string KEY_FBaseActDenominator = "FBaseActDenominator";
			public const string ORM_BaseActDenominator = "BaseActDenominator";
			public const string KEY_FBillAccuScrapRate = "FBillAccuScrapRate";
			public const string ORM_BillAccuScrapRate = "BillAccuScrapRate";
			public const string KEY_FBillAccuFixScrapRate = "FBillAccuFixScrapRate";
			public const string ORM_BillAccuFixScrapRate = "BillAccuFixScrapRate";
		}

		/// <summary>
		/// Source entry. Eight of its fields carry an ORM_..._Id string: MaterialId, BomId,
		/// WorkCalId, UnitId, BaseUnitId, SrcFormId, DemandOrgId and SupplyOrgId.
		/// </summary>
		public static class CONST_FBomSource
		{
			public const string ENTITY_FBomSource = "FBomSource";
			public const string ENTITY_ORM_BomExpandSource = "BomExpandSource";
			public const string ENTITY_TABLE_T_ENG_BomExpandSource = "T_ENG_BomExpandSource";

			public const string KEY_FEntryId = "FEntryId";

			public const string KEY_FMaterialId = "FMaterialId";
			public const string ORM_MaterialId = "MaterialId";
			public const string ORM_MaterialId_Id = "MaterialId_Id";

			public const string KEY_FBomId = "FBomId";
			public const string ORM_BomId = "BomId";
			public const string ORM_BomId_Id = "BomId_Id";

			public const string KEY_FNeedDate = "FNeedDate";
			public const string ORM_NeedDate = "NeedDate";

			public const string KEY_FWorkCalId = "FWorkCalId";
			public const string ORM_WorkCalId = "WorkCalId";
			public const string ORM_WorkCalId_Id = "WorkCalId_Id";

			public const string KEY_FUnitId = "FUnitId";
			public const string ORM_UnitId = "UnitId";
			public const string ORM_UnitId_Id = "UnitId_Id";

			/// <summary>
			/// The key's casing (FBaseUnitID) differs from the ORM name BaseUnitId, so a
			/// case-sensitive lookup needs the constant.
			/// </summary>
			public const string KEY_FBaseUnitID = "FBaseUnitID";
			public const string ORM_BaseUnitId = "BaseUnitId";
			public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";

			public const string KEY_FNeedQty = "FNeedQty";
			public const string ORM_NeedQty = "NeedQty";
			
			public const string KEY_FTimeUnit = "FTimeUnit";
			public const string ORM_TimeUnit = "TimeUnit";

			public const string KEY_FSrcFormId = "FSrcFormId";
			public const string ORM_SrcFormId = "SrcFormId";
			public const string ORM_SrcFormId_Id = "SrcFormId_Id";

			public const string KEY_FSrcBillNo = "FSrcBillNo";
			public const string ORM_SrcBillNo = "SrcBillNo";

			public const string KEY_FSrcInterId = "FSrcInterId";
			public const string ORM_SrcInterId = "SrcInterId";

			public const string KEY_FSrcEntryId = "FSrcEntryId";
			public const string ORM_SrcEntryId = "SrcEntryId";
			
			public const string KEY_FSrcSeqNo = "FSrcSeqNo";
			public const string ORM_SrcSeqNo = "SrcSeqNo";
			
			public const string KEY_FRowId = "FRowId";
			public const string ORM_RowId = "RowId";

			/// <summary>
			/// The ORM strings equal the result group's demand organisation members, whose key is
			/// FDemandOrgId2.
			/// </summary>
			public const string KEY_FDemandOrgId = "FDemandOrgId";
			public const string ORM_DemandOrgId = "DemandOrgId";
			public const string ORM_DemandOrgId_Id = "DemandOrgId_Id";

			/// <summary>
			/// The key ends in 1, while the ORM names SupplyOrgId and SupplyOrgId_Id are the same
			/// strings as in the result group.
			/// </summary>
			public const string KEY_FSupplyOrgId1 = "FSupplyOrgId1";
			public const string ORM_SupplyOrgId = "SupplyOrgId";
			public const string ORM_SupplyOrgId_Id = "SupplyOrgId_Id";
		}

		/// <summary>
		/// Compared with the control groups of the two backward classes, this one adds FBomExpand,
		/// FPanel1 and FAdvOption and has no FTab1_P2.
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
			public const string KEY_FBomExpand = "FBomExpand";
			public const string KEY_FPanel1 = "FPanel1";
			public const string KEY_FAdvOption = "FAdvOption";
		}
		/// <summary>
		/// Toolbar and row-command keys grouped under a class named for the source entry. None of
		/// the values themselves refers to FBomSource, so only the class name links them to it.
		/// </summary>
		public static class CONST_FMenu_FBomSource
		{
			public const string KEY_ToolBar = "ToolBar";
			public const string KEY_tbNewRow = "tbNewRow";
			public const string KEY_tbDelRow = "tbDelRow";
			public const string KEY_tbCopyRow = "tbCopyRow";
		}
	}

}
