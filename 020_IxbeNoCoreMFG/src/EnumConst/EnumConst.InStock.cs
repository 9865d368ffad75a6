/*
 * Holds string constants for one document form, grouped into nested static classes by part of the
 * form: the header entity, the detail entity, its link entity, a serial sub-entity, the layout
 * controls and several toolbars. Each data group pairs KEY_ strings, which mostly begin with F,
 * with ORM_ strings, which mostly drop that F. Each data group also has ENTITY_ strings naming the
 * entity, its ORM name and its table. No code runs here; callers reach members by path, such as
 * CONST_PRD_INSTOCK.CONST_FBillHead.KEY_FID. Every member is a const, so its value is copied into
 * each calling assembly at compile time, and a changed value only takes effect where callers are
 * rebuilt.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Static outer container that cannot be instantiated. Apart from KEY_FFORMID it has no members
    /// of its own and serves as the first step of the qualified path to each nested group.
    /// </summary>
    public static class CONST_PRD_INSTOCK
    {
        /// <summary>
        /// Sits at the outer level rather than in a nested group, so it is reached as
        /// CONST_PRD_INSTOCK.KEY_FFORMID. No ORM_ counterpart is declared for it.
        /// </summary>
        public const string KEY_FFORMID = @"FFORMID";

        /// <summary>
        /// Header-level names. Most fields have a KEY_ string holding the F-prefixed key and an
        /// ORM_ string holding the same name without the F. Some fields also get a third ORM_..._Id
        /// string, formed by appending _Id to the ORM name. For example, KEY_FBillType is
        /// FBillType, ORM_BillType is BillType and ORM_BillType_Id is BillType_Id.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// The three ENTITY_ strings name the same header in three different ways: the key
            /// FBillHead, the ORM name BillHead (the key minus its leading F) and the table
            /// T_PRD_INSTOCK. They hold different text, so pass the one the receiving call expects.
            /// </summary>
            public const string ENTITY_FBillHead = @"FBillHead";
            public const string ENTITY_ORM_BillHead = @"BillHead";
            public const string ENTITY_TABLE_T_PRD_INSTOCK = @"T_PRD_INSTOCK";
            /// <summary>
            /// FID has a KEY_ string only; no ORM_ counterpart is declared for it, unlike FBillNo,
            /// which maps to BillNo.
            /// </summary>
            public const string KEY_FID = @"FID";
            public const string KEY_FBillNo = @"FBillNo";
            public const string ORM_BillNo = @"BillNo";
            public const string KEY_FBillType = @"FBillType";
            public const string ORM_BillType = @"BillType";
            public const string ORM_BillType_Id = @"BillType_Id";
            /// <summary>
            /// Plain value fields such as FDate, FDocumentStatus and FIsIOSForFin get a KEY_ and
            /// ORM_ pair but no _Id string. Fields such as FStockOrgId below carry the extra
            /// ORM_..._Id constant.
            /// </summary>
            public const string KEY_FDate = @"FDate";
            public const string ORM_Date = @"Date";
            public const string KEY_FDocumentStatus = @"FDocumentStatus";
            public const string ORM_DocumentStatus = @"DocumentStatus";
            public const string KEY_FStockOrgId = @"FStockOrgId";
            public const string ORM_StockOrgId = @"StockOrgId";
            public const string ORM_StockOrgId_Id = @"StockOrgId_Id";
            public const string KEY_FIsIOSForFin = @"FIsIOSForFin";
            public const string ORM_IsIOSForFin = @"IsIOSForFin";
            /// <summary>
            /// The header stock key ends in 0 (FStockId0), while the detail key in CONST_FEntity is
            /// FStockId. Yet both groups map to the same ORM names, StockId and StockId_Id, so the
            /// key tells header from detail and the ORM string alone does not.
            /// </summary>
            public const string KEY_FStockId0 = @"FStockId0";
            public const string ORM_StockId = @"StockId";
            public const string ORM_StockId_Id = @"StockId_Id";
            public const string KEY_FPrdOrgId = @"FPrdOrgId";
            public const string ORM_PrdOrgId = @"PrdOrgId";
            public const string ORM_PrdOrgId_Id = @"PrdOrgId_Id";
            /// <summary>
            /// Same split as the stock field: the header key is FWorkShopId and the detail key is
            /// FWorkShopId1, while both groups use the ORM names WorkShopId and WorkShopId_Id.
            /// </summary>
            public const string KEY_FWorkShopId = @"FWorkShopId";
            public const string ORM_WorkShopId = @"WorkShopId";
            public const string ORM_WorkShopId_Id = @"WorkShopId_Id";
            /// <summary>
            /// FOwnerTypeId0 and FOwnerId0 are the header forms of the detail keys FOwnerTypeId and
            /// FOwnerId. The ORM names OwnerTypeId, OwnerId and OwnerId_Id are identical in both
            /// groups.
            /// </summary>
            public const string KEY_FOwnerTypeId0 = @"FOwnerTypeId0";
            public const string ORM_OwnerTypeId = @"OwnerTypeId";
            public const string KEY_FOwnerId0 = @"FOwnerId0";
            public const string ORM_OwnerId = @"OwnerId";
            public const string ORM_OwnerId_Id = @"OwnerId_Id";
            /// <summary>
            /// Here the ORM string keeps the leading F and equals the key (FSTOCKERID), and its _Id
            /// form is FSTOCKERID_Id. ORM names therefore cannot be derived by stripping F from the
            /// key; use the declared constant.
            /// </summary>
            public const string KEY_FSTOCKERID = @"FSTOCKERID";
            public const string ORM_FSTOCKERID = @"FSTOCKERID";
            public const string ORM_FSTOCKERID_Id = @"FSTOCKERID_Id";
            public const string KEY_FDescription = @"FDescription";
            public const string ORM_Description = @"Description";
            public const string KEY_FCreatorId = @"FCreatorId";
            public const string ORM_CreatorId = @"CreatorId";
            public const string ORM_CreatorId_Id = @"CreatorId_Id";
            public const string KEY_FCreateDate = @"FCreateDate";
            public const string ORM_CreateDate = @"CreateDate";
            public const string KEY_FApproverId = @"FApproverId";
            public const string ORM_ApproverId = @"ApproverId";
            public const string ORM_ApproverId_Id = @"ApproverId_Id";
            public const string KEY_FModifierId = @"FModifierId";
            public const string ORM_ModifierId = @"ModifierId";
            public const string ORM_ModifierId_Id = @"ModifierId_Id";
            public const string KEY_FApproveDate = @"FApproveDate";
            public const string ORM_ApproveDate = @"ApproveDate";
            public const string KEY_FModifyDate = @"FModifyDate";
            public const string ORM_ModifyDate = @"ModifyDate";
            /// <summary>
            /// The key FCanceler maps to the upper-case ORM names CANCELER and CANCELER_Id, so
            /// letter case also differs between key and ORM name. A case-sensitive comparison
            /// treats Canceler and CANCELER as different strings.
            /// </summary>
            public const string KEY_FCanceler = @"FCanceler";
            public const string ORM_CANCELER = @"CANCELER";
            public const string ORM_CANCELER_Id = @"CANCELER_Id";
            public const string KEY_FCancelDate = @"FCancelDate";
            public const string ORM_CancelDate = @"CancelDate";
            public const string KEY_FCancelStatus = @"FCancelStatus";
            public const string ORM_CancelStatus = @"CancelStatus";
            public const string KEY_FIsEntrust = @"FIsEntrust";
            public const string ORM_IsEntrust = @"IsEntrust";
            public const string KEY_FCurrId = @"FCurrId";
            public const string ORM_CurrId = @"CurrId";
            public const string ORM_CurrId_Id = @"CurrId_Id";
            /// <summary>
            /// Like FSTOCKERID, FIOSBizTypeId keeps its F in both the ORM string and its _Id form.
            /// </summary>
            public const string KEY_FIOSBizTypeId = @"FIOSBizTypeId";
            public const string ORM_FIOSBizTypeId = @"FIOSBizTypeId";
            public const string ORM_FIOSBizTypeId_Id = @"FIOSBizTypeId_Id";
            /// <summary>
            /// FEntrustInStockId and FScanBox map to EntrustInStockId and ScanBox, with no _Id
            /// string declared for either.
            /// </summary>
            public const string KEY_FEntrustInStockId = @"FEntrustInStockId";
            public const string ORM_EntrustInStockId = @"EntrustInStockId";
            public const string KEY_FScanBox = @"FScanBox";
            public const string ORM_ScanBox = @"ScanBox";
        }

        /// <summary>
        /// Layout control keys only: tabs, tab pages, group titles, toolbars, a split container and
        /// a panel. The group declares only KEY_ constants, so none of these has an ORM_ or table
        /// string.
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// The member name is KEY_ followed by the value _Bill, which produces the double
            /// underscore.
            /// </summary>
            public const string KEY__Bill = @"_Bill";
            public const string KEY_FWaterMark = @"FWaterMark";
            public const string KEY_FTab = @"FTab";
            public const string KEY_FTab_P0 = @"FTab_P0";
            public const string KEY_FTab1 = @"FTab1";
            public const string KEY_FTab1_P0 = @"FTab1_P0";
            public const string KEY_FTab1_P1 = @"FTab1_P1";
            public const string KEY_FTab_P = @"FTab_P";
            public const string KEY_FTab_P1 = @"FTab_P1";
            public const string KEY_FGropTitle = @"FGropTitle";
            public const string KEY_FGropTitle1 = @"FGropTitle1";
            public const string KEY_FGropTitle3 = @"FGropTitle3";
            public const string KEY_FGropTitle2 = @"FGropTitle2";
            /// <summary>
            /// Toolbar here has a lower-case b, while every menu group below declares KEY_ToolBar
            /// as ToolBar with an upper-case B. These are different strings and do not match under
            /// case-sensitive comparison.
            /// </summary>
            public const string KEY_Toolbar = @"Toolbar";
            public const string KEY_Toolbar2 = @"Toolbar2";
            public const string KEY_FSpliteContainer = @"FSpliteContainer";
            public const string KEY_FTabSN = @"FTabSN";
            public const string KEY_FToorBarSN = @"FToorBarSN";
            public const string KEY_FPanel = @"FPanel";
        }

        /// <summary>
        /// Detail-row names, following the same KEY_/ORM_/ORM_..._Id pattern as the header group.
        /// The entity is keyed FEntity, named Entity for ORM and stored in T_PRD_INSTOCKENTRY.
        /// </summary>
        public static class CONST_FEntity
        {
            public const string ENTITY_FEntity = @"FEntity";
            public const string ENTITY_ORM_Entity = @"Entity";
            public const string ENTITY_TABLE_T_PRD_INSTOCKENTRY = @"T_PRD_INSTOCKENTRY";
            /// <summary>
            /// Like FID in the header, FEntryID and FSeq have keys only; no ORM string is declared
            /// for either.
            /// </summary>
            public const string KEY_FEntryID = @"FEntryID";
            public const string KEY_FSeq = @"FSeq";
            /// <summary>
            /// FBFLowId maps to BFLowId and BFLowId_Id, keeping the key's mixed-case spelling once
            /// the F is dropped.
            /// </summary>
            public const string KEY_FBFLowId = @"FBFLowId";
            public const string ORM_BFLowId = @"BFLowId";
            public const string ORM_BFLowId_Id = @"BFLowId_Id";
            public const string KEY_FSrcEntryId = @"FSrcEntryId";
            public const string ORM_SrcEntryId = @"SrcEntryId";
            public const string KEY_FIsNew = @"FIsNew";
            public const string ORM_IsNew = @"IsNew";
            public const string KEY_FMaterialId = @"FMaterialId";
            public const string ORM_MaterialId = @"MaterialId";
            public const string ORM_MaterialId_Id = @"MaterialId_Id";
            public const string KEY_FMaterialName = @"FMaterialName";
            public const string ORM_MaterialName = @"MaterialName";
            public const string KEY_FSpecification = @"FSpecification";
            public const string ORM_Specification = @"Specification";
            public const string KEY_FSNUnitID = @"FSNUnitID";
            public const string ORM_SNUnitId = @"SNUnitId";
            public const string ORM_SNUnitId_Id = @"SNUnitId_Id";
            public const string KEY_FSNQty = @"FSNQty";
            public const string ORM_SNQty = @"SNQty";
            public const string KEY_FProductType = @"FProductType";
            public const string ORM_ProductType = @"ProductType";
            public const string KEY_FInStockType = @"FInStockType";
            public const string ORM_InStockType = @"InStockType";
            public const string KEY_FCheckProduct = @"FCheckProduct";
            public const string ORM_CheckProduct = @"CheckProduct";
            /// <summary>
            /// FUnitID keeps its F in its ORM strings (FUnitID, FUnitID_Id), while FBaseUnitId,
            /// FStockUnitId and FSecUnitId further down drop it. Each unit field needs its own
            /// declared constant.
            /// </summary>
            public const string KEY_FUnitID = @"FUnitID";
            public const string ORM_FUnitID = @"FUnitID";
            public const string ORM_FUnitID_Id = @"FUnitID_Id";
            public const string KEY_FQAIP = @"FQAIP";
            public const string ORM_QAIP = @"QAIP";
            public const string KEY_FMustQty = @"FMustQty";
            public const string ORM_MustQty = @"MustQty";
            public const string KEY_FRealQty = @"FRealQty";
            public const string ORM_RealQty = @"RealQty";
            /// <summary>
            /// FCostRate maps to the upper-case COSTRATE, so the ORM name differs in case from the
            /// key.
            /// </summary>
            public const string KEY_FCostRate = @"FCostRate";
            public const string ORM_COSTRATE = @"COSTRATE";
            public const string KEY_FBaseUnitId = @"FBaseUnitId";
            public const string ORM_BaseUnitId = @"BaseUnitId";
            public const string ORM_BaseUnitId_Id = @"BaseUnitId_Id";
            /// <summary>
            /// Quantity fields come in pairs with and without a Base prefix, such as FMustQty and
            /// FBaseMustQty, or FRealQty and FBaseRealQty. Each has its own ORM name, so the two
            /// are separate strings.
            /// </summary>
            public const string KEY_FBaseMustQty = @"FBaseMustQty";
            public const string ORM_BaseMustQty = @"BaseMustQty";
            public const string KEY_FBaseRealQty = @"FBaseRealQty";
            public const string ORM_BaseRealQty = @"BaseRealQty";
            public const string KEY_FOwnerTypeId = @"FOwnerTypeId";
            public const string ORM_OwnerTypeId = @"OwnerTypeId";
            public const string KEY_FOwnerId = @"FOwnerId";
            public const string ORM_OwnerId = @"OwnerId";
            public const string ORM_OwnerId_Id = @"OwnerId_Id";
            /// <summary>
            /// This ORM name collides with the header's: both groups map to StockId and StockId_Id,
            /// while the keys are FStockId here and FStockId0 in the header.
            /// </summary>
            public const string KEY_FStockId = @"FStockId";
            public const string ORM_StockId = @"StockId";
            public const string ORM_StockId_Id = @"StockId_Id";
            /// <summary>
            /// FStockLocId maps to StockLocId with no _Id string, unlike FStockId just above. The
            /// same holds for FAuxpropId further down.
            /// </summary>
            public const string KEY_FStockLocId = @"FStockLocId";
            public const string ORM_StockLocId = @"StockLocId";
            public const string KEY_FBomId = @"FBomId";
            public const string ORM_BomId = @"BomId";
            public const string ORM_BomId_Id = @"BomId_Id";
            /// <summary>
            /// FLot gets both Lot and Lot_Id, whereas FMtoNo and FProjectNo below get only a plain
            /// ORM name.
            /// </summary>
            public const string KEY_FLot = @"FLot";
            public const string ORM_Lot = @"Lot";
            public const string ORM_Lot_Id = @"Lot_Id";
            public const string KEY_FISBACKFLUSH = @"FISBACKFLUSH";
            public const string ORM_ISBACKFLUSH = @"ISBACKFLUSH";
            public const string KEY_FAuxpropId = @"FAuxpropId";
            public const string ORM_AuxpropId = @"AuxpropId";
            public const string KEY_FMtoNo = @"FMtoNo";
            public const string ORM_MtoNo = @"MtoNo";
            public const string KEY_FProjectNo = @"FProjectNo";
            public const string ORM_ProjectNo = @"ProjectNo";
            /// <summary>
            /// The detail workshop key carries a 1 (FWorkShopId1) where the header key has none
            /// (FWorkShopId). The ORM names WorkShopId and WorkShopId_Id are shared with the
            /// header.
            /// </summary>
            public const string KEY_FWorkShopId1 = @"FWorkShopId1";
            public const string ORM_WorkShopId = @"WorkShopId";
            public const string ORM_WorkShopId_Id = @"WorkShopId_Id";
            public const string KEY_FShiftGroupId = @"FShiftGroupId";
            public const string ORM_ShiftGroupId = @"ShiftGroupId";
            public const string ORM_ShiftGroupId_Id = @"ShiftGroupId_Id";
            /// <summary>
            /// The four Mo fields below (bill number, id, entry id, entry sequence) each map to an
            /// ORM name without the F and have no _Id string.
            /// </summary>
            public const string KEY_FMoBillNo = @"FMoBillNo";
            public const string ORM_MoBillNo = @"MoBillNo";
            public const string KEY_FMoId = @"FMoId";
            public const string ORM_MoId = @"MoId";
            public const string KEY_FMoEntryId = @"FMoEntryId";
            public const string ORM_MoEntryId = @"MoEntryId";
            public const string KEY_FMoEntrySeq = @"FMoEntrySeq";
            public const string ORM_MoEntrySeq = @"MoEntrySeq";
            public const string KEY_FMemo = @"FMemo";
            public const string ORM_Memo = @"Memo";
            public const string KEY_FStockUnitId = @"FStockUnitId";
            public const string ORM_StockUnitId = @"StockUnitId";
            public const string ORM_StockUnitId_Id = @"StockUnitId_Id";
            public const string KEY_FStockRealQty = @"FStockRealQty";
            public const string ORM_StockRealQty = @"StockRealQty";
            public const string KEY_FSecUnitId = @"FSecUnitId";
            public const string ORM_SecUnitId = @"SecUnitId";
            public const string ORM_SecUnitId_Id = @"SecUnitId_Id";
            public const string KEY_FSecRealQty = @"FSecRealQty";
            public const string ORM_SecRealQty = @"SecRealQty";
            public const string KEY_FPrice = @"FPrice";
            public const string ORM_Price = @"Price";
            public const string KEY_FAmount = @"FAmount";
            public const string ORM_Amount = @"Amount";
            public const string KEY_FStockFlag = @"FStockFlag";
            public const string ORM_StockFlag = @"StockFlag";
            /// <summary>
            /// FSrcBillType, FSrcInterId and FSrcBillNo, like FSrcEntryId and FSrcEntrySeq
            /// elsewhere in this group, map to ORM names without F and without _Id.
            /// </summary>
            public const string KEY_FSrcBillType = @"FSrcBillType";
            public const string ORM_SrcBillType = @"SrcBillType";
            public const string KEY_FSrcInterId = @"FSrcInterId";
            public const string ORM_SrcInterId = @"SrcInterId";
            public const string KEY_FSrcBillNo = @"FSrcBillNo";
            public const string ORM_SrcBillNo = @"SrcBillNo";
            public const string KEY_FBasePrdRealQty = @"FBasePrdRealQty";
            public const string ORM_BasePrdRealQty = @"BasePrdRealQty";
            public const string KEY_FIsFinished = @"FIsFinished";
            public const string ORM_IsFinished = @"IsFinished";
            public const string KEY_FSrcEntrySeq = @"FSrcEntrySeq";
            public const string ORM_SrcEntrySeq = @"SrcEntrySeq";
            public const string KEY_FStockStatusId = @"FStockStatusId";
            public const string ORM_StockStatusId = @"StockStatusId";
            public const string ORM_StockStatusId_Id = @"StockStatusId_Id";
            public const string KEY_FKeeperTypeId = @"FKeeperTypeId";
            public const string ORM_KeeperTypeId = @"KeeperTypeId";
            /// <summary>
            /// The key FMOMAINENTRYID is all upper case, while its ORM name MoMainEntryId is mixed
            /// case, so dropping the F from the key does not produce the ORM name.
            /// </summary>
            public const string KEY_FMOMAINENTRYID = @"FMOMAINENTRYID";
            public const string ORM_MoMainEntryId = @"MoMainEntryId";
            public const string KEY_FKeeperId = @"FKeeperId";
            public const string ORM_KeeperId = @"KeeperId";
            public const string ORM_KeeperId_Id = @"KeeperId_Id";
            public const string KEY_FProduceDate = @"FProduceDate";
            public const string ORM_ProduceDate = @"ProduceDate";
            public const string KEY_FExpiryDate = @"FExpiryDate";
            public const string ORM_ExpiryDate = @"ExpiryDate";
            public const string KEY_FExpperiodUnitId = @"FExpperiodUnitId";
            public const string ORM_ExpperiodUnitId = @"ExpperiodUnitId";
            public const string KEY_FExpperiod = @"FExpperiod";
            public const string ORM_Expperiod = @"Expperiod";
            /// <summary>
            /// The Req fields below (source, bill number, bill id, entry sequence, entry id) follow
            /// the plain KEY_/ORM_ pair pattern, with no _Id strings.
            /// </summary>
            public const string KEY_FReqSrc = @"FReqSrc";
            public const string ORM_ReqSrc = @"ReqSrc";
            public const string KEY_FReqBillNo = @"FReqBillNo";
            public const string ORM_ReqBillNo = @"ReqBillNo";
            public const string KEY_FReqBillId = @"FReqBillId";
            public const string ORM_ReqBillId = @"ReqBillId";
            public const string KEY_FReqEntrySeq = @"FReqEntrySeq";
            public const string ORM_ReqEntrySeq = @"ReqEntrySeq";
            public const string KEY_FReqEntryId = @"FReqEntryId";
            public const string ORM_ReqEntryId = @"ReqEntryId";
            public const string KEY_FSrcBusinessType = @"FSrcBusinessType";
            public const string ORM_SrcBusinessType = @"SrcBusinessType";
            public const string KEY_FIsOverLegalOrg = @"FIsOverLegalOrg";
            public const string ORM_IsOverLegalOrg = @"IsOverLegalOrg";
        }

        /// <summary>
        /// Link rows for the detail entity. Unlike the other data groups, the ENTITY_ and
        /// ENTITY_ORM_ strings hold the same value, FEntity_Link. The table is
        /// T_PRD_INSTOCKENTRY_LK.
        /// </summary>
        public static class CONST_FEntity_Link
        {
            public const string ENTITY_FEntity_Link = @"FEntity_Link";
            public const string ENTITY_ORM_FEntity_Link = @"FEntity_Link";
            public const string ENTITY_TABLE_T_PRD_INSTOCKENTRY_LK = @"T_PRD_INSTOCKENTRY_LK";
            /// <summary>
            /// FLinkId is the only key in this group without the FEntity_Link_ prefix, and it has
            /// no ORM string.
            /// </summary>
            public const string KEY_FLinkId = @"FLinkId";
            /// <summary>
            /// Each remaining key is FEntity_Link_ followed by a field key, and its ORM name is
            /// that field name without the F. For example, FEntity_Link_FFlowId maps to FlowId. No
            /// _Id strings are declared in this group.
            /// </summary>
            public const string KEY_FEntity_Link_FFlowId = @"FEntity_Link_FFlowId";
            public const string ORM_FlowId = @"FlowId";
            public const string KEY_FEntity_Link_FFlowLineId = @"FEntity_Link_FFlowLineId";
            public const string ORM_FlowLineId = @"FlowLineId";
            public const string KEY_FEntity_Link_FRuleId = @"FEntity_Link_FRuleId";
            public const string ORM_RuleId = @"RuleId";
            public const string KEY_FEntity_Link_FSTableId = @"FEntity_Link_FSTableId";
            public const string ORM_STableId = @"STableId";
            public const string KEY_FEntity_Link_FSTableName = @"FEntity_Link_FSTableName";
            public const string ORM_STableName = @"STableName";
            public const string KEY_FEntity_Link_FSBillId = @"FEntity_Link_FSBillId";
            public const string ORM_SBillId = @"SBillId";
            public const string KEY_FEntity_Link_FSId = @"FEntity_Link_FSId";
            public const string ORM_SId = @"SId";
            public const string KEY_FEntity_Link_FBaseRealQtyOld = @"FEntity_Link_FBaseRealQtyOld";
            public const string ORM_BaseRealQtyOld = @"BaseRealQtyOld";
            /// <summary>
            /// ORM_BaseRealQty holds BaseRealQty, the same string as CONST_FEntity.ORM_BaseRealQty,
            /// although the keys differ (FEntity_Link_FBaseRealQty against FBaseRealQty).
            /// BaseRealQtyOld above is a separate field.
            /// </summary>
            public const string KEY_FEntity_Link_FBaseRealQty = @"FEntity_Link_FBaseRealQty";
            public const string ORM_BaseRealQty = @"BaseRealQty";
        }

        /// <summary>
        /// Toolbar item keys for the single-document view, declared as KEY_ strings only. Many
        /// values, such as tbClose, tbNew, tbCopy and tbPrint, recur in CONST_FMenuList with
        /// identical text, so a value alone does not show which toolbar it came from.
        /// </summary>
        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar = @"ToolBar";
            public const string KEY_tbClose = @"tbClose";
            /// <summary>
            /// Split entries such as tbSplitSave, tbSplitPrevious and tbSplitNext are keys of their
            /// own, distinct from tbSave, tbPrevious and tbNext.
            /// </summary>
            public const string KEY_tbSplitSave = @"tbSplitSave";
            public const string KEY_tbSave = @"tbSave";
            public const string KEY_tbSaveTemp = @"tbSaveTemp";
            public const string KEY_tbAccessory = @"tbAccessory";
            public const string KEY_tbSplitPrevious = @"tbSplitPrevious";
            public const string KEY_tbPrevious = @"tbPrevious";
            public const string KEY_tbFirst = @"tbFirst";
            public const string KEY_tbSplitNext = @"tbSplitNext";
            public const string KEY_tbNext = @"tbNext";
            public const string KEY_tbLast = @"tbLast";
            public const string KEY_tbSNew = @"tbSNew";
            public const string KEY_tbNew = @"tbNew";
            public const string KEY_tbCopy = @"tbCopy";
            public const string KEY_tbWBShare = @"tbWBShare";
            public const string KEY_tbCallList = @"tbCallList";
            public const string KEY_tbSplitRelaQuery = @"tbSplitRelaQuery";
            public const string KEY_tbSplitBussinessOpt = @"tbSplitBussinessOpt";
            public const string KEY_tbSplitBussinessQuery = @"tbSplitBussinessQuery";
            public const string KEY_tbWorkflowchart = @"tbWorkflowchart";
            public const string KEY_tbOptionList = @"tbOptionList";
            public const string KEY_tbPrintSet = @"tbPrintSet";
            /// <summary>
            /// Separator keys carry their numeric suffixes as part of the string, and some also
            /// carry a P prefix. They must be matched exactly, suffix and prefix included.
            /// </summary>
            public const string KEY_PSeperator_999_5 = @"PSeperator_999_5";
            public const string KEY_tbPrint = @"tbPrint";
            public const string KEY_tbPreview = @"tbPreview";
            public const string KEY_PSeperator_5 = @"PSeperator_5";
            public const string KEY_PSeperator_995 = @"PSeperator_995";
            public const string KEY_tbB_BOS_FileDownLoad = @"tbB_BOS_FileDownLoad";
            public const string KEY_tbB_BOS_FileOnLineView = @"tbB_BOS_FileOnLineView";
            public const string KEY_tbB_BOS_FileOnLinePrint = @"tbB_BOS_FileOnLinePrint";
            public const string KEY_tbSplitSubmit = @"tbSplitSubmit";
            public const string KEY_tbSplitApprove = @"tbSplitApprove";
            public const string KEY_tbApprove = @"tbApprove";
            public const string KEY_tbReject = @"tbReject";
            public const string KEY_tbSubmit = @"tbSubmit";
            public const string KEY_tbCancelAssign = @"tbCancelAssign";
            public const string KEY_tbTrackAllFlows = @"tbTrackAllFlows";
            public const string KEY_tbPara = @"tbPara";
            public const string KEY_Seperator_1 = @"Seperator_1";
            public const string KEY_tbOption = @"tbOption";
            public const string KEY_PSeperator_999_1 = @"PSeperator_999_1";
            public const string KEY_Seperator = @"Seperator";
            public const string KEY_tbCancel = @"tbCancel";
            public const string KEY_tbTrackUp = @"tbTrackUp";
            public const string KEY_tbPull = @"tbPull";
            public const string KEY_tbNew_MFG = @"tbNew_MFG";
            public const string KEY_tbTrackDown = @"tbTrackDown";
            public const string KEY_tbTrack = @"tbTrack";
            public const string KEY_tbPush = @"tbPush";
            public const string KEY_tbViewSN = @"tbViewSN";
            public const string KEY_tbViewBizVoucher = @"tbViewBizVoucher";
            public const string KEY_tbViewGlVoucher = @"tbViewGlVoucher";
        }

        /// <summary>
        /// Toolbar item keys for the list view, declared as KEY_ strings only and sharing many
        /// values with CONST_FMenuBill.
        /// </summary>
        public static class CONST_FMenuList
        {
            public const string KEY_ToolBar = @"ToolBar";
            public const string KEY_tbCopy = @"tbCopy";
            public const string KEY_tbView = @"tbView";
            public const string KEY_tbDelete = @"tbDelete";
            public const string KEY_tbFilter = @"tbFilter";
            public const string KEY_tbRefresh = @"tbRefresh";
            public const string KEY_tbClose = @"tbClose";
            public const string KEY_tbNew = @"tbNew";
            public const string KEY_tbWBShare = @"tbWBShare";
            public const string KEY_tbSplitInput = @"tbSplitInput";
            public const string KEY_tbPrintSet = @"tbPrintSet";
            public const string KEY_tbSplitButton_1 = @"tbSplitButton_1";
            public const string KEY_tbOutput = @"tbOutput";
            public const string KEY_tbSNew = @"tbSNew";
            public const string KEY_tbReturn = @"tbReturn";
            public const string KEY_tbInputOutput = @"tbInputOutput";
            public const string KEY_tbSplitRelaQuery = @"tbSplitRelaQuery";
            public const string KEY_tbSplitBussinessOpt = @"tbSplitBussinessOpt";
            public const string KEY_tbSplitBussinessQuery = @"tbSplitBussinessQuery";
            public const string KEY_tbOutputBillList = @"tbOutputBillList";
            /// <summary>
            /// tbWorkflowchart here and tbWorkFlowChart further down differ only in letter case.
            /// Both are declared in this group, and they are distinct strings under case-sensitive
            /// comparison.
            /// </summary>
            public const string KEY_tbWorkflowchart = @"tbWorkflowchart";
            public const string KEY_tbOutputData = @"tbOutputData";
            public const string KEY_tbInput = @"tbInput";
            public const string KEY_tbInputTemplate = @"tbInputTemplate";
            /// <summary>
            /// This list key is tbOptionLists, ending in s, whereas CONST_FMenuBill declares
            /// tbOptionList, so the two values are not equal.
            /// </summary>
            public const string KEY_tbOptionLists = @"tbOptionLists";
            public const string KEY_tbPrintAll = @"tbPrintAll";
            public const string KEY_tbPrintSelectId = @"tbPrintSelectId";
            public const string KEY_tbPreviewAll = @"tbPreviewAll";
            public const string KEY_tbPriviewSelected = @"tbPriviewSelected";
            public const string KEY_tbMergeAll = @"tbMergeAll";
            public const string KEY_tbMergeSelected = @"tbMergeSelected";
            public const string KEY_tbMergePreviewAll = @"tbMergePreviewAll";
            public const string KEY_tbMergePreviewSelect = @"tbMergePreviewSelect";
            public const string KEY_tbAttachMent = @"tbAttachMent";
            public const string KEY_tbPrint = @"tbPrint";
            public const string KEY_tbPreview = @"tbPreview";
            /// <summary>
            /// List separators use a PL prefix, where the bill menu uses either P or no prefix.
            /// </summary>
            public const string KEY_PLSeperator_999_8 = @"PLSeperator_999_8";
            public const string KEY_PLSeperator_999_5 = @"PLSeperator_999_5";
            public const string KEY_PLSeperator_3 = @"PLSeperator_3";
            public const string KEY_PLSeperator_10 = @"PLSeperator_10";
            public const string KEY_PLSeperator_998 = @"PLSeperator_998";
            public const string KEY_tbExportSetting = @"tbExportSetting";
            public const string KEY_tbPrintExport = @"tbPrintExport";
            public const string KEY_tbSplitButton_AddToDataCollection = @"tbSplitButton_AddToDataCollection";
            public const string KEY_tbButton_AddToDataCollection = @"tbButton_AddToDataCollection";
            public const string KEY_tbButton_OpenDataCollection = @"tbButton_OpenDataCollection";
            public const string KEY_tbButton_CloseReturnDatas = @"tbButton_CloseReturnDatas";
            public const string KEY_tbButton_ReturnAndClearDatas = @"tbButton_ReturnAndClearDatas";
            public const string KEY_tbSplitSubmit = @"tbSplitSubmit";
            public const string KEY_tbSplitApprove = @"tbSplitApprove";
            public const string KEY_tbApprove = @"tbApprove";
            public const string KEY_tbReject = @"tbReject";
            public const string KEY_tbSubmit = @"tbSubmit";
            public const string KEY_tbCancelAssign = @"tbCancelAssign";
            public const string KEY_tbTrackAllFlows = @"tbTrackAllFlows";
            public const string KEY_Seperator = @"Seperator";
            public const string KEY_tbPara = @"tbPara";
            /// <summary>
            /// tbBillClose and tbUnBillClose, like tbShowBackFlush below, appear in this list group
            /// but not in CONST_FMenuBill.
            /// </summary>
            public const string KEY_tbBillClose = @"tbBillClose";
            public const string KEY_tbUnBillClose = @"tbUnBillClose";
            public const string KEY_tbTrack = @"tbTrack";
            public const string KEY_Seperator_3 = @"Seperator_3";
            public const string KEY_tbNew_MFG = @"tbNew_MFG";
            public const string KEY_tbTrackUp = @"tbTrackUp";
            public const string KEY_tbTrackDown = @"tbTrackDown";
            public const string KEY_tbPush = @"tbPush";
            public const string KEY_tbShowFlowChart = @"tbShowFlowChart";
            public const string KEY_tbWorkFlowChart = @"tbWorkFlowChart";
            public const string KEY_tbButton_1 = @"tbButton_1";
            public const string KEY_tbButton_2 = @"tbButton_2";
            public const string KEY_tbButton_3 = @"tbButton_3";
            public const string KEY_Seperator_2 = @"Seperator_2";
            public const string KEY_tbCancel = @"tbCancel";
            public const string KEY_tbViewSN = @"tbViewSN";
            public const string KEY_Seperator_1 = @"Seperator_1";
            public const string KEY_tbShowBackFlush = @"tbShowBackFlush";
            public const string KEY_tbViewBizVoucher = @"tbViewBizVoucher";
            public const string KEY_tbViewGlVoucher = @"tbViewGlVoucher";
        }

        /// <summary>
        /// Toolbar keys for the detail-row grid, declared as KEY_ strings only. Its KEY_ToolBar
        /// holds ToolBar, the same value as in the menu groups above.
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            public const string KEY_ToolBar = @"ToolBar";
            public const string KEY_tbInsertEntry = @"tbInsertEntry";
            public const string KEY_tbDeleteEntry = @"tbDeleteEntry";
            public const string KEY_tbBatchFill = @"tbBatchFill";
            public const string KEY_tbNewList = @"tbNewList";
            public const string KEY_tbNewEntry = @"tbNewEntry";
            public const string KEY_tbMoveUp = @"tbMoveUp";
            public const string KEY_tbMoveDown = @"tbMoveDown";
            public const string KEY_tbESplitBussinessQuery = @"tbESplitBussinessQuery";
            /// <summary>
            /// tbQueryStock, tbGenLot, tbLotMaster and tbScanSN are grid keys that neither the bill
            /// nor the list menu group declares.
            /// </summary>
            public const string KEY_tbQueryStock = @"tbQueryStock";
            public const string KEY_Seperator = @"Seperator";
            public const string KEY_tbESplitBussinessOpt = @"tbESplitBussinessOpt";
            public const string KEY_tbCopyEntryRow = @"tbCopyEntryRow";
            public const string KEY_tbGenLot = @"tbGenLot";
            public const string KEY_tbLotMaster = @"tbLotMaster";
            public const string KEY_tbScanSN = @"tbScanSN";
        }

        /// <summary>
        /// Toolbar keys for the serial-number sub-entity grid, again declared as KEY_ strings only.
        /// </summary>
        public static class CONST_FMenu_FSerialSubEntity
        {
            public const string KEY_ToolBar = @"ToolBar";
            public const string KEY_tbNewSN = @"tbNewSN";
            public const string KEY_tbDelSN = @"tbDelSN";
            public const string KEY_tbChoseSN = @"tbChoseSN";
            public const string KEY_tbBatchSN = @"tbBatchSN";
            public const string KEY_tbViewSNMainFile = @"tbViewSNMainFile";
        }

        /// <summary>
        /// Serial sub-entity names. Here the ORM name PRD_INSTOCKMTRLSERIAL is the table name
        /// without its T_ prefix, rather than the key without F as in the header and detail groups.
        /// </summary>
        public static class CONST_FSerialSubEntity
        {
            public const string ENTITY_FSerialSubEntity = @"FSerialSubEntity";
            public const string ENTITY_ORM_PRD_INSTOCKMTRLSERIAL = @"PRD_INSTOCKMTRLSERIAL";
            public const string ENTITY_TABLE_T_PRD_INSTOCKMTRLSERIAL = @"T_PRD_INSTOCKMTRLSERIAL";
            /// <summary>
            /// FDetailID and FSEQ have keys only. FSEQ is upper case here, whereas the detail group
            /// declares FSeq, so the two keys are different strings.
            /// </summary>
            public const string KEY_FDetailID = @"FDetailID";
            public const string KEY_FSEQ = @"FSEQ";
            /// <summary>
            /// FSerialNo maps to SerialNo with no _Id string, while FSerialId below gets both
            /// SerialId and SerialId_Id. FSerialNote is a plain pair.
            /// </summary>
            public const string KEY_FSerialNo = @"FSerialNo";
            public const string ORM_SerialNo = @"SerialNo";
            public const string KEY_FSerialId = @"FSerialId";
            public const string ORM_SerialId = @"SerialId";
            public const string ORM_SerialId_Id = @"SerialId_Id";
            public const string KEY_FSerialNote = @"FSerialNote";
            public const string ORM_SerialNote = @"SerialNote";
        }

    }
}
