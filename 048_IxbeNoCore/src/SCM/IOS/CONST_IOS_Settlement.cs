/*
 * Holds the string names a settlement bill's code uses to reach its metadata, grouped into nested
 * static classes by area of the form: the header entity, layout controls, the detail entity, the
 * bill and list toolbars, the detail-grid toolbar and the summary entity. In the entity classes, a
 * KEY_ value is the F-prefixed field key of the form metadata, and an ORM_ value is the matching
 * property name used on the bill's DynamicObject data. An ORM_..._Id value names the companion
 * property that holds a reference field's key. No member holds state or runs logic; each is a
 * compile-time const whose value callers get copied in.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// Each member, nested ones included, is a const string. C# copies const values into every
    /// referencing assembly at compile time, so changing a value here reaches another assembly only
    /// once that assembly is rebuilt.
    /// </summary>
    public static class CONST_IOS_Settlement
    {
        /// <summary>
        /// Sits on the outer class rather than in an entity class, so it belongs to none of the
        /// header, detail or summary groups and is reached as CONST_IOS_Settlement.KEY_FFORMID.
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";

        /// <summary>
        /// Header entity names. For example, KEY_FSettleOrgId is "FSettleOrgId" for the metadata,
        /// ORM_SettleOrgId reads the referenced organization from the header data, and
        /// ORM_SettleOrgId_Id reads that reference's key.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// The F-prefixed entity key. ENTITY_ORM_BillHead on the next line is the same name
            /// without the prefix, so use whichever form the receiving call expects.
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            public const string ENTITY_ORM_BillHead = "BillHead";
            /// <summary>
            /// The header primary key is given only as a field key, with no ORM_ partner in this
            /// class.
            /// </summary>
            public const string KEY_FID = "FID";
            public const string KEY_FBillNo = "FBillNo";
            public const string ORM_BillNo = "BillNo";
            public const string KEY_FDocumentStatus = "FDocumentStatus";
            public const string ORM_DocumentStatus = "DocumentStatus";
            public const string KEY_FDate = "FDate";
            public const string ORM_Date = "Date";
            public const string KEY_FAcctSystemID = "FAcctSystemID";
            public const string ORM_AcctSystemID = "AcctSystemID";
            public const string ORM_AcctSystemID_Id = "AcctSystemID_Id";
            public const string KEY_FAcctOrgId = "FAcctOrgId";
            public const string ORM_AcctOrgId = "AcctOrgId";
            public const string ORM_AcctOrgId_Id = "AcctOrgId_Id";
            public const string KEY_FSettleOrgId = "FSettleOrgId";
            public const string ORM_SettleOrgId = "SettleOrgId";
            public const string ORM_SettleOrgId_Id = "SettleOrgId_Id";
            public const string KEY_FCurrencyId = "FCurrencyId";
            public const string ORM_CurrencyId = "CurrencyId";
            public const string ORM_CurrencyId_Id = "CurrencyId_Id";
            /// <summary>
            /// These two exist here only in the _Id form, with no KEY_ or plain ORM_ entry, so
            /// through this class they can be read only as the key property.
            /// </summary>
            public const string ORM_LocalCurrId_Id = "LocalCurrId_Id";
            public const string ORM_ExchangeTypeId_Id = "ExchangeTypeId_Id";
            public const string KEY_FReferType = "FReferType";
            public const string ORM_ReferType = "ReferType";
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
            public const string KEY_FApproveId = "FApproveId";
            public const string ORM_ApproveId = "ApproveId";
            public const string ORM_ApproveId_Id = "ApproveId_Id";
            public const string KEY_FWholeStatus = "FWholeStatus";
            public const string ORM_WholeStatus = "WholeStatus";
            public const string KEY_FMapAcctOrgId = "FMapAcctOrgId";
            public const string ORM_MapAcctOrgId = "MapAcctOrgId";
            public const string ORM_MapAcctOrgId_Id = "MapAcctOrgId_Id";
            public const string KEY_FMapSettleOrgID = "FMapSettleOrgID";
            public const string ORM_MapSettleOrgID = "MapSettleOrgID";
            public const string ORM_MapSettleOrgID_Id = "MapSettleOrgID_Id";
            public const string KEY_FMapDetailID = "FMapDetailID";
            public const string ORM_MapDetailID = "MapDetailID";
            public const string ORM_MapDetailID_Id = "MapDetailID_Id";
            public const string KEY_FApproveDate = "FApproveDate";
            public const string ORM_ApproveDate = "ApproveDate";
            /// <summary>
            /// Has no _Id form here; the ORM_ name is the only property name given for it, as with
            /// the number, date, status and other non-reference header entries.
            /// </summary>
            public const string KEY_FIsIncludedTax = "FIsIncludedTax";
            public const string ORM_IsIncludedTax = "IsIncludedTax";
        }

        /// <summary>
        /// Names of layout controls rather than data fields, so they come only as keys, with no
        /// ORM_ counterparts.
        /// </summary>
        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";
            public const string KEY_FWaterMark = "FWaterMark";
            public const string KEY_FTab = "FTab";
            /// <summary>
            /// Page keys are built as the tab key plus "_P" plus an index starting at 0, so FTab
            /// has FTab_P0 and FTab_P1.
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";
            public const string KEY_FTab_P1 = "FTab_P1";
            public const string KEY_FSpliteContainer = "FSpliteContainer";
            public const string KEY_FTab1 = "FTab1";
            public const string KEY_FTab1_P0 = "FTab1_P0";
            public const string KEY_FTab1_P1 = "FTab1_P1";
            /// <summary>
            /// Has no index digit, unlike its siblings FTab1_P0, FTab1_P1 and FTab1_P2. It is a
            /// separate key and matches none of them.
            /// </summary>
            public const string KEY_FTab1_P = "FTab1_P";
            public const string KEY_FTab1_P2 = "FTab1_P2";
            public const string KEY_Toolbar = "Toolbar";
            public const string KEY_Toolbar1 = "Toolbar1";
        }

        /// <summary>
        /// Detail entity names, following the same KEY_, ORM_ and _Id pattern as the header.
        /// KEY_FSeq here and KEY_FSeq in CONST_FSumEntity both hold "FSeq", so a field key alone
        /// does not say which entity it belongs to and has to be paired with the entity key.
        /// </summary>
        public static class CONST_FDetailEntity
        {
            public const string ENTITY_FDetailEntity = "FDetailEntity";
            public const string ENTITY_ORM_DetailEntity = "DetailEntity";
            /// <summary>
            /// The entry primary key is given only as a field key, like FID on the header.
            /// </summary>
            public const string KEY_FDetailID = "FDetailID";
            public const string KEY_FSeq = "FSeq";
            public const string ORM_Seq = "Seq";
            public const string KEY_FBizEntryId = "FBizEntryId";
            public const string ORM_BizEntryId = "BizEntryId";
            public const string KEY_FBizID = "FBizID";
            public const string ORM_BizID = "BizID";
            public const string KEY_FMaterialId = "FMaterialId";
            public const string ORM_MaterialId = "MaterialId";
            public const string ORM_MaterialId_Id = "MaterialId_Id";
            public const string KEY_FMaterialName = "FMaterialName";
            public const string ORM_MaterialName = "MaterialName";
            public const string KEY_FSpecification = "FSpecification";
            public const string ORM_Specification = "Specification";
            public const string KEY_FAuxpropId = "FAuxpropId";
            public const string ORM_AuxpropId = "AuxpropId";
            public const string ORM_AuxpropId_Id = "AuxpropId_Id";
            /// <summary>
            /// The member is named KEY_FLotId but holds "FLot", and the ORM names follow the value
            /// (Lot, Lot_Id). Code has to match on the string, not on the member name.
            /// </summary>
            public const string KEY_FLotId = "FLot";
            public const string ORM_Lot = "Lot";
            public const string ORM_Lot_Id = "Lot_Id";
            public const string KEY_FBomId = "FBomId";
            /// <summary>
            /// ORM_Bom holds "BomId", not "Bom", and ORM_Bom_Id holds "BomId_Id". Here too the
            /// member name and the value differ.
            /// </summary>
            public const string ORM_Bom = "BomId";
            public const string ORM_Bom_Id = "BomId_Id";
            public const string KEY_FUnitID = "FUnitID";
            public const string ORM_UnitID = "UnitID";
            public const string ORM_UnitID_Id = "UnitID_Id";
            /// <summary>
            /// Quantities are listed in three groups, each beside its own unit reference: FQty with
            /// FUnitID, FBaseQty with FBaseUnitID, and further down FPriceQty with FPriceUnitID.
            /// </summary>
            public const string KEY_FQty = "FQty";
            public const string ORM_Qty = "Qty";
            public const string KEY_FBaseUnitID = "FBaseUnitID";
            public const string ORM_BaseUnitID = "BaseUnitID";
            public const string ORM_BaseUnitID_Id = "BaseUnitID_Id";
            public const string KEY_FBaseQty = "FBaseQty";
            public const string ORM_BaseQty = "BaseQty";
            public const string KEY_FPrice = "FPrice";
            public const string ORM_Price = "Price";
            public const string KEY_FAmount = "FAmount";
            public const string ORM_Amount = "Amount";
            public const string KEY_FBizFormId = "FBizFormId";
            public const string ORM_BizFormId = "BizFormId";
            public const string ORM_BizFormId_Id = "BizFormId_Id";
            public const string KEY_FBizDate = "FBizDate";
            public const string ORM_BizDate = "BizDate";
            public const string KEY_FBizBillNo = "FBizBillNo";
            public const string ORM_BizBillNo = "BizBillNo";
            public const string KEY_FBizBillTypeId = "FBizBillTypeId";
            public const string ORM_BizBillTypeId = "BizBillTypeId";
            public const string ORM_BizBillTypeId_Id = "BizBillTypeId_Id";
            public const string KEY_FReferQty = "FReferQty";
            public const string ORM_ReferQty = "ReferQty";
            public const string KEY_FBaseReferQty = "FBaseReferQty";
            public const string ORM_BaseReferQty = "BaseReferQty";
            public const string KEY_FReferAmount = "FReferAmount";
            public const string ORM_ReferAmount = "ReferAmount";
            public const string KEY_FRowStatus = "FRowStatus";
            public const string ORM_RowStatus = "RowStatus";
            public const string KEY_FEntrynote = "FEntrynote";
            public const string ORM_Entrynote = "Entrynote";
            public const string KEY_FSysPrice = "FSysPrice";
            public const string ORM_SysPrice = "SysPrice";
            public const string KEY_FPriceBase = "FPriceBase";
            public const string ORM_PriceBase = "PriceBase";
            public const string KEY_FPriceUnitID = "FPriceUnitID";
            public const string ORM_PriceUnitID = "PriceUnitID";
            public const string ORM_PriceUnitID_Id = "PriceUnitID_Id";
            public const string KEY_FPriceQty = "FPriceQty";
            public const string ORM_PriceQty = "PriceQty";
            /// <summary>
            /// Defined only as a property name, with no KEY_ field key and no _Id form.
            /// </summary>
            public const string ORM_ExchangeRate = "ExchangeRate";
            public const string KEY_FIsFreeGift = "FIsFreeGift";
            public const string ORM_IsFreeGift = "IsFreeGift";
            public const string KEY_FOutSTKOrgId = "FOutSTKOrgId";
            public const string ORM_OutSTKOrgId = "OutSTKOrgId";
            public const string ORM_OutSTKOrgId_Id = "OutSTKOrgId_Id";
            public const string KEY_FOutOwnerId = "FOutOwnerId";
            public const string ORM_OutOwnerId = "OutOwnerId";
            public const string ORM_OutOwnerId_Id = "OutOwnerId_Id";
            public const string KEY_FInSTKOrgId = "FInSTKOrgId";
            public const string ORM_InSTKOrgId = "InSTKOrgId";
            public const string ORM_InSTKOrgId_Id = "InSTKOrgId_Id";
            public const string KEY_FInOwnerId = "FInOwnerId";
            public const string ORM_InOwnerId = "InOwnerId";
            public const string ORM_InOwnerId_Id = "InOwnerId_Id";
            public const string KEY_FTransferBizType = "FTransferBizType";
            public const string ORM_TransferBizType = "TransferBizType";
            public const string ORM_TransferBizType_Id = "TransferBizType_Id";
            public const string KEY_FTransferBizTypeEntryId = "FTransferBizTypeEntryId";
            public const string ORM_TransferBizTypeEntryId = "TransferBizTypeEntryId";
            public const string KEY_FTransferDirect = "FTransferDirect";
            public const string ORM_TransferDirect = "TransferDirect";
            /// <summary>
            /// In this source group only the form and the bill type have _Id forms. The bill
            /// number, ID and entry ID get plain ORM_ names only.
            /// </summary>
            public const string KEY_FSrcFormId = "FSrcFormId";
            public const string ORM_SrcFormId = "SrcFormId";
            public const string ORM_SrcFormId_Id = "SrcFormId_Id";
            public const string KEY_FSrcBillTypeId = "FSrcBillTypeId";
            public const string ORM_SrcBillTypeId = "SrcBillTypeId";
            public const string ORM_SrcBillTypeId_Id = "SrcBillTypeId_Id";
            public const string KEY_FSrcBillNo = "FSrcBillNo";
            public const string ORM_SrcBillNo = "SrcBillNo";
            public const string KEY_FSrcID = "FSrcID";
            public const string ORM_SrcID = "SrcID";
            public const string KEY_FMarkKey = "FMarkKey";
            public const string ORM_MarkKey = "MarkKey";
            public const string KEY_FCheckAccount = "FCheckAccount";
            public const string ORM_CheckAccount = "CheckAccount";
            public const string KEY_FSrcEntryId = "FSrcEntryId";
            public const string ORM_SrcEntryId = "SrcEntryId";
            /// <summary>
            /// These two mirror the header's FMapAcctOrgId and FMapSettleOrgID, including the
            /// capital "ID" ending on the settlement one. The casing differs between the two keys
            /// and is part of each value.
            /// </summary>
            public const string KEY_FReMapAcctOrgId = "FReMapAcctOrgId";
            public const string ORM_ReMapAcctOrgId = "ReMapAcctOrgId";
            public const string ORM_ReMapAcctOrgId_Id = "ReMapAcctOrgId_Id";
            public const string KEY_FReMapSettleOrgID = "FReMapSettleOrgID";
            public const string ORM_ReMapSettleOrgID = "ReMapSettleOrgID";
            public const string ORM_ReMapSettleOrgID_Id = "ReMapSettleOrgID_Id";
            public const string KEY_FOutDeptId = "FOutDeptId";
            public const string ORM_OutDeptId = "OutDeptId";
            public const string ORM_OutDeptId_Id = "OutDeptId_Id";
            public const string KEY_FInDeptId = "FInDeptId";
            public const string ORM_InDeptId = "InDeptId";
            public const string ORM_InDeptId_Id = "InDeptId_Id";
            public const string KEY_FAcctPolicyId = "FAcctPolicyId";
            public const string ORM_AcctPolicyId = "AcctPolicyId";
            public const string ORM_AcctPolicyId_Id = "AcctPolicyId_Id";
            public const string KEY_FPriceSources = "FPriceSources";
            public const string ORM_PriceSources = "PriceSources";
            public const string KEY_FConfigId = "FConfigId";
            public const string ORM_ConfigId = "ConfigId";
            public const string KEY_FRowMark = "FRowMark";
            public const string ORM_RowMark = "RowMark";
            /// <summary>
            /// The tax price, rate, amount and total entries have field and property names only,
            /// with no _Id forms.
            /// </summary>
            public const string KEY_FTaxPrice = "FTaxPrice";
            public const string ORM_TaxPrice = "TaxPrice";
            public const string KEY_FTaxRate = "FTaxRate";
            public const string ORM_TaxRate = "TaxRate";
            public const string KEY_FTaxAmount = "FTaxAmount";
            public const string ORM_TaxAmount = "TaxAmount";
            public const string KEY_FAllAmount = "FAllAmount";
            public const string ORM_AllAmount = "AllAmount";
            public const string KEY_FStaffId = "FStaffId";
            public const string ORM_StaffId = "StaffId";
            public const string ORM_StaffId_Id = "StaffId_Id";
            public const string KEY_FToStaffId = "FToStaffId";
            public const string ORM_ToStaffId = "ToStaffId";
            public const string ORM_ToStaffId_Id = "ToStaffId_Id";
            /// <summary>
            /// The four SettleReconciliation pairs run parallel to FQty, FAmount, FTaxAmount and
            /// FAllAmount above, one each for quantity, amount, tax amount and total.
            /// </summary>
            public const string KEY_FSettleReconciliationQty = "FSettleReconciliationQty";
            public const string ORM_SettleReconciliationQty = "SettleReconciliationQty";
            public const string KEY_FSettleReconciliationAmount = "FSettleReconciliationAmount";
            public const string ORM_SettleReconciliationAmount = "SettleReconciliationAmount";
            public const string KEY_FSettleReconciliationTaxAmount = "FSettleReconciliationTaxAmount";
            public const string ORM_SettleReconciliationTaxAmount = "SettleReconciliationTaxAmount";
            public const string KEY_FSettleReconciliationAllAmount = "FSettleReconciliationAllAmount";
            public const string ORM_SettleReconciliationAllAmount = "SettleReconciliationAllAmount";
        }

        /// <summary>
        /// Button keys of the bill form's toolbar, given only as keys. Many values repeat in
        /// CONST_FMenuList, for example tbNew, tbCopy, tbDelete and tbSubmit.
        /// </summary>
        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbClose = "tbClose";
            public const string KEY_tbAccessory = "tbAccessory";
            public const string KEY_tbSplitSave = "tbSplitSave";
            public const string KEY_tbSave = "tbSave";
            public const string KEY_tbSaveTemp = "tbSaveTemp";
            public const string KEY_tbPrint = "tbPrint";
            public const string KEY_tbSplitPrint = "tbSplitPrint";
            public const string KEY_tbPreview = "tbPreview";
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";
            public const string KEY_tbPrevious = "tbPrevious";
            public const string KEY_tbFirst = "tbFirst";
            public const string KEY_tbSplitNext = "tbSplitNext";
            public const string KEY_tbNext = "tbNext";
            public const string KEY_tbLast = "tbLast";
            public const string KEY_tbSNew = "tbSNew";
            public const string KEY_tbNew = "tbNew";
            public const string KEY_tbCopy = "tbCopy";
            public const string KEY_tbNoteTemplateSetting = "tbNoteTemplateSetting";
            public const string KEY_tbCallList = "tbCallList";
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            public const string KEY_tbWBShare = "tbWBShare";
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            public const string KEY_tbApprove = "tbApprove";
            public const string KEY_tbReject = "tbReject";
            public const string KEY_tbPara = "tbPara";
            public const string KEY_tbSubmit = "tbSubmit";
            public const string KEY_tbCancelAssign = "tbCancelAssign";
            public const string KEY_tbDelete = "tbDelete";
            public const string KEY_tbDraw = "tbDraw";
            public const string KEY_tbPush = "tbPush";
            public const string KEY_tbTrackUp = "tbTrackUp";
            public const string KEY_tbTrackDown = "tbTrackDown";
            public const string KEY_tbFlowChart = "tbFlowChart";
            public const string KEY_Seperator = "Seperator";
            /// <summary>
            /// The same key and value appear in CONST_FMenuList, so this button name is matched by
            /// the same string on either toolbar.
            /// </summary>
            public const string KEY_tbBtGetCustAndSupply = "tbBtGetCustAndSupply";

        }

        /// <summary>
        /// List form toolbar keys. Because several values equal those in CONST_FMenuBill, comparing
        /// an incoming key against these strings does not by itself show which of the two forms
        /// raised it.
        /// </summary>
        public static class CONST_FMenuList
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbCopy = "tbCopy";
            public const string KEY_tbView = "tbView";
            public const string KEY_tbDelete = "tbDelete";
            public const string KEY_tbFilter = "tbFilter";
            public const string KEY_tbRefresh = "tbRefresh";
            public const string KEY_tbClose = "tbClose";
            public const string KEY_tbNew = "tbNew";
            public const string KEY_tbAccessory = "tbAccessory";
            public const string KEY_tbSplitPrint = "tbSplitPrint";
            public const string KEY_tbPrint = "tbPrint";
            public const string KEY_tbPreview = "tbPreview";
            public const string KEY_tbInputOutput = "tbInputOutput";
            public const string KEY_tbOutputList = "tbOutputList";
            public const string KEY_tbOutputBillList = "tbOutputBillList";
            public const string KEY_tbSNew = "tbSNew";
            public const string KEY_tbReturn = "tbReturn";
            public const string KEY_tbPrintAll = "tbPrintAll";
            public const string KEY_tbPrintSelected = "tbPrintSelected";
            public const string KEY_tbPriviewSelected = "tbPriviewSelected";
            public const string KEY_tbSplitInput = "tbSplitInput";
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            public const string KEY_tbWBShare = "tbWBShare";
            public const string KEY_tbInput = "tbInput";
            public const string KEY_tbInputTemplate = "tbInputTemplate";
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";
            public const string KEY_tbOutputData = "tbOutputData";
            public const string KEY_tbMergeAll = "tbMergeAll";
            public const string KEY_tbMergeSelected = "tbMergeSelected";
            public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";
            public const string KEY_tbPreviewAll = "tbPreviewAll";
            public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            public const string KEY_tbApprove = "tbApprove";
            public const string KEY_tbReject = "tbReject";
            public const string KEY_tbSubmit = "tbSubmit";
            public const string KEY_tbCancelAssign = "tbCancelAssign";
            public const string KEY_tbSetting = "tbSetting";
            public const string KEY_tbNotePrintSet = "tbNotePrintSet";
            public const string KEY_tbBusinessPush = "tbBusinessPush";
            public const string KEY_tbBusinessTrackUp1 = "tbBusinessTrackUp1";
            public const string KEY_tbBusinessTrackDown1 = "tbBusinessTrackDown1";
            public const string KEY_tbBusinessFlowChart = "tbBusinessFlowChart";
            /// <summary>
            /// Holds the same value, "tbWorkflowchart", as KEY_tbWorkflowchart above; the member
            /// names differ only in letter case. Either one matches the same key, but using both as
            /// case labels in one switch is a duplicate-label compile error.
            /// </summary>
            public const string KEY_tbWorkFlowChart = "tbWorkflowchart";
            public const string KEY_tbBtGetCustAndSupply = "tbBtGetCustAndSupply";


        }

        /// <summary>
        /// Keys for the detail grid's toolbar. Its KEY_ToolBar is "ToolBar", the same as in both
        /// menu classes, so that key alone does not tell the toolbars apart.
        /// </summary>
        public static class CONST_FMenu_FDetailEntity
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbBizQuery = "tbBizQuery";
            public const string KEY_tbDelRow = "tbDelRow";
            public const string KEY_tbSpBizQuery = "tbSpBizQuery";
            public const string KEY_tbTsQuery = "tbTsQuery";
            public const string KEY_tbStQuery = "tbStQuery";
            public const string KEY_tbSpRowAudit = "tbSpRowAudit";
            public const string KEY_tbRowAudit = "tbRowAudit";
            public const string KEY_tbRowUnAudit = "tbRowUnAudit";

        }

        /// <summary>
        /// Summary entity names, following the same pattern as the other entity classes. FSummaryID
        /// is given only as a field key, and FSumType has the reference _Id form.
        /// </summary>
        public static class CONST_FSumEntity
        {
            public const string ENTITY_FSumEntity = "FSumEntity";
            public const string ENTITY_ORM_SumEntity = "SumEntity";
            public const string KEY_FSummaryID = "FSummaryID";
            public const string KEY_FSeq = "FSeq";
            public const string ORM_Seq = "Seq";
            public const string KEY_FSumType = "FSumType";
            public const string ORM_SumType = "SumType";
            public const string ORM_SumType_Id = "SumType_Id";
            public const string KEY_FBaseProperty = "FBaseProperty";
            /// <summary>
            /// Unlike every other ORM_ value in this file, this one keeps the F prefix:
            /// ORM_FBaseProperty is "FBaseProperty", identical to KEY_FBaseProperty.
            /// </summary>
            public const string ORM_FBaseProperty = "FBaseProperty";
            public const string KEY_FSumAcount = "FSumAcount";
            public const string ORM_SumAcount = "SumAcount";
            public const string KEY_FSumAmount = "FSumAmount";
            public const string ORM_SumAmount = "SumAmount";
            public const string KEY_FSumNote = "FSumNote";
            public const string ORM_SumNote = "SumNote";
        }

    }
}
