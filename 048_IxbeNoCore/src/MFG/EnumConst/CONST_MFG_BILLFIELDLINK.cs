/*
 * Holds the string keys for a form that links source-bill fields to destination-bill fields. The
 * keys sit in nested static classes: one each for the header, layout controls, the field-mapping
 * entry grid, the bill and list toolbars, the grid toolbar and an MRP property entry. Callers
 * write paths such as CONST_MFG_BILLFIELDLINK.CONST_FEntity.KEY_FSrcFieldKey instead of bare
 * literals. No class holds state or methods, so nothing depends on call order. Each member is a
 * const string, which C# copies into every calling assembly at build time, so a changed value
 * reaches callers only after they are rebuilt.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Static, so it can never be instantiated; every member is reached through the type name.
    /// </summary>
    public static class CONST_MFG_BILLFIELDLINK
    {
        /// <summary>
        /// Declared outside every nested class, so it is reached as
        /// CONST_MFG_BILLFIELDLINK.KEY_FFORMID. Its value is all capitals, unlike the mixed-case
        /// KEY_ values below.
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";

        /// <summary>
        /// Header keys. A KEY_ value and its ORM_ partner usually differ only by the leading "F":
        /// KEY_FBillNo is "FBillNo" and ORM_BillNo is "BillNo". Several references also have an
        /// ORM_..._Id twin.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// The first three constants are separate strings for the same header: the entity key,
            /// the ORM_ entity name and a table name. The code derives none of them from another,
            /// so a change to one leaves the other two as they are.
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";

            public const string ENTITY_ORM_BillLinkView = "BillLinkView";

            public const string ENTITY_TABLE_T_MFG_BILLLINK = "T_MFG_BILLLINK";

            /// <summary>
            /// Has no ORM_ partner in this class, unlike most header keys below.
            /// </summary>
            public const string KEY_FID = "FID";

            public const string KEY_FDstFilter = "FDstFilter";

            public const string ORM_DstFilter = "DstFilter";

            public const string KEY_FSrcControlEntity = "FSrcControlEntity";

            public const string ORM_SrcControlEntity = "SrcControlEntity";

            public const string KEY_FBillNo = "FBillNo";

            public const string ORM_BillNo = "BillNo";

            public const string KEY_FDocumentStatus = "FDocumentStatus";

            public const string ORM_DocumentStatus = "DocumentStatus";

            public const string KEY_FSrcFormId = "FSrcFormId";

            public const string ORM_SrcFormId = "SrcFormId";

            /// <summary>
            /// Twin of ORM_SrcFormId with "_Id" appended, giving "SrcFormId_Id". DstFormId,
            /// CreatorId, ApproverId and ModifierId follow the same pattern, and CANCELER follows
            /// it in capitals.
            /// </summary>
            public const string ORM_SrcFormId_Id = "SrcFormId_Id";

            public const string KEY_FDstFormId = "FDstFormId";

            public const string ORM_DstFormId = "DstFormId";

            public const string ORM_DstFormId_Id = "DstFormId_Id";

            public const string KEY_FDescription = "FDescription";

            public const string ORM_Description = "Description";

            public const string KEY_FCreatorId = "FCreatorId";

            public const string ORM_CreatorId = "CreatorId";

            public const string ORM_CreatorId_Id = "CreatorId_Id";

            public const string KEY_FCreateDate = "FCreateDate";

            public const string ORM_CreateDate = "CreateDate";

            public const string KEY_FModifyDate = "FModifyDate";

            public const string ORM_ModifyDate = "ModifyDate";

            public const string KEY_FApproverId = "FApproverId";

            public const string ORM_ApproverId = "ApproverId";

            public const string ORM_ApproverId_Id = "ApproverId_Id";

            public const string KEY_FModifierId = "FModifierId";

            public const string ORM_ModifierId = "ModifierId";

            public const string ORM_ModifierId_Id = "ModifierId_Id";

            public const string KEY_FApproveDate = "FApproveDate";

            public const string ORM_ApproveDate = "ApproveDate";

            /// <summary>
            /// Stripping the leading "F" from this key gives "Canceler", not the ORM_ value
            /// "CANCELER". The case differs, so the partner has to be taken from the constant below
            /// and cannot be built from this key.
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
        /// Layout control keys. Tab page keys are the tab key plus "_P" and an index, for example
        /// FTab1 gives FTab1_P0 and FTab1_P1. "_Bill" is the only key here that starts with an
        /// underscore.
        /// </summary>
        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";

            public const string KEY_FTab = "FTab";

            public const string KEY_FTab_P0 = "FTab_P0";

            public const string KEY_FTab1 = "FTab1";

            public const string KEY_FTab1_P0 = "FTab1_P0";

            public const string KEY_FTab1_P1 = "FTab1_P1";

            public const string KEY_FMrpPropTab = "FMrpPropTab";
        }

        /// <summary>
        /// Keys for the mapping entry grid. As with the header, the first three constants name the
        /// entity three ways: entity key, ORM_ name and table name.
        /// </summary>
        public static class CONST_FEntity
        {
            public const string ENTITY_FEntity = "FEntity";

            public const string ENTITY_ORM_LinkEntity = "LinkEntity";

            public const string ENTITY_TABLE_T_MFG_BILLLINKENTRY = "T_MFG_BILLLINKENTRY";

            /// <summary>
            /// FEntryID and FSeq have no ORM_ partners, unlike the mapping keys that follow.
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";

            public const string KEY_FSeq = "FSeq";

            /// <summary>
            /// Each source key from here on has a destination counterpart with the same suffix,
            /// "Src" swapped for "Dst". For example, FSrcFieldKey pairs with FDstFieldKey.
            /// </summary>
            public const string KEY_FSrcEntityKey = "FSrcEntityKey";

            public const string ORM_SrcEntityKey = "SrcEntityKey";

            public const string KEY_FSrcEntityName = "FSrcEntityName";

            public const string ORM_SrcEntityName = "SrcEntityName";

            public const string KEY_FSrcFieldKey = "FSrcFieldKey";

            public const string ORM_SrcFieldKey = "SrcFieldKey";

            public const string KEY_FSrcFieldName = "FSrcFieldName";

            public const string ORM_SrcFieldName = "SrcFieldName";

            /// <summary>
            /// Sits between the source and destination pairs and has no Src or Dst counterpart.
            /// </summary>
            public const string KEY_FMapType = "FMapType";

            public const string ORM_MapType = "MapType";

            public const string KEY_FDstEntityKey = "FDstEntityKey";

            public const string ORM_DstEntityKey = "DstEntityKey";

            public const string KEY_FDstEntityName = "FDstEntityName";

            public const string ORM_DstEntityName = "DstEntityName";

            public const string KEY_FDstFieldKey = "FDstFieldKey";

            public const string ORM_DstFieldKey = "DstFieldKey";

            public const string KEY_FDstFieldName = "FDstFieldName";

            public const string ORM_DstFieldName = "DstFieldName";
        }

        /// <summary>
        /// Toolbar item keys for the single-bill view. Many of these values repeat in
        /// CONST_FMenuList, for example tbSave here and tbNew in both. Each class holds its own
        /// constants, so editing one class's value leaves the other unchanged.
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

            public const string KEY_tbSubmit = "tbSubmit";

            public const string KEY_tbSplitApprove = "tbSplitApprove";

            public const string KEY_tbApprove = "tbApprove";

            public const string KEY_tbReject = "tbReject";

            public const string KEY_tbPara = "tbPara";

            public const string KEY_tbUnCancel = "tbUnCancel";

            /// <summary>
            /// Separator items get keys in the same way as buttons, and the numbered suffix is part
            /// of the key text.
            /// </summary>
            public const string KEY_Seperator_1 = "Seperator_1";

            public const string KEY_Seperator = "Seperator";

            public const string KEY_tbCancel = "tbCancel";

            public const string KEY_tbTrackUp = "tbTrackUp";

            public const string KEY_tbPull = "tbPull";

            public const string KEY_tbNew_MFG = "tbNew_MFG";

            public const string KEY_tbTrackDown = "tbTrackDown";

            public const string KEY_tbTrack = "tbTrack";

            public const string KEY_tbPush = "tbPush";

            public const string KEY_tbSqlScript = "tbSqlScript";
        }

        /// <summary>
        /// Toolbar item keys for the list view. Some values, such as tbView, tbDelete and
        /// tbRefresh, appear only here and not in CONST_FMenuBill.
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

            public const string KEY_tbPreviewAll = "tbPreviewAll";

            public const string KEY_tbPriviewSelected = "tbPriviewSelected";

            public const string KEY_tbInput = "tbInput";

            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";

            public const string KEY_tbSubmit = "tbSubmit";

            public const string KEY_tbSplitApprove = "tbSplitApprove";

            public const string KEY_tbApprove = "tbApprove";

            public const string KEY_tbReject = "tbReject";

            public const string KEY_tbButton = "tbButton";

            public const string KEY_tbBillClose = "tbBillClose";

            public const string KEY_tbUnBillClose = "tbUnBillClose";

            public const string KEY_tbTrack = "tbTrack";

            public const string KEY_Seperator_3 = "Seperator_3";

            public const string KEY_tbNew_MFG = "tbNew_MFG";

            public const string KEY_tbTrackUp = "tbTrackUp";

            public const string KEY_tbTrackDown = "tbTrackDown";

            public const string KEY_tbPara = "tbPara";

            public const string KEY_Seperator = "Seperator";

            public const string KEY_tbPush = "tbPush";

            public const string KEY_tbShowFlowChart = "tbShowFlowChart";

            public const string KEY_tbWorkFlowChart = "tbWorkFlowChart";

            /// <summary>
            /// The numbered button keys differ from KEY_tbButton only by their "_1" to "_3"
            /// suffixes, so each is a distinct value.
            /// </summary>
            public const string KEY_tbButton_1 = "tbButton_1";

            public const string KEY_tbButton_2 = "tbButton_2";

            public const string KEY_tbButton_3 = "tbButton_3";

            public const string KEY_Seperator_2 = "Seperator_2";

            public const string KEY_tbCancel = "tbCancel";

            public const string KEY_tbUnCancel = "tbUnCancel";
        }

        /// <summary>
        /// Toolbar keys for the mapping grid. KEY_ToolBar here has the same value "ToolBar" as in
        /// the two menu classes above, so the value alone does not tell the three toolbars apart;
        /// the nesting class does.
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            public const string KEY_ToolBar = "ToolBar";

            public const string KEY_tbNewEntry = "tbNewEntry";

            public const string KEY_tbDeleteEntry = "tbDeleteEntry";

            public const string KEY_tbBatchFill = "tbBatchFill";

            public const string KEY_tbInsertEntry = "tbInsertEntry";

            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";

            public const string KEY_tbMoveUp = "tbMoveUp";

            public const string KEY_tbMoveDown = "tbMoveDown";

            public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";

            public const string KEY_tbQueryStock = "tbQueryStock";

            public const string KEY_tbQueryLot = "tbQueryLot";

            public const string KEY_Seperator = "Seperator";

            public const string KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";

            /// <summary>
            /// The last three item keys appear only in this grid toolbar and not in the other menu
            /// classes.
            /// </summary>
            public const string KEY_tbAutoMapField = "tbAutoMapField";

            public const string KEY_tbCreateBySrcForm = "tbCreateBySrcForm";

            public const string KEY_tbCreateByControlEntity = "tbCreateByControlEntity";
        }

        /// <summary>
        /// Keys for the MRP property entry, again with entity key, ORM_ name and table name given
        /// separately.
        /// </summary>
        public static class CONST_FMrpPropEntity
        {
            public const string ENTITY_FMrpPropEntity = "FMrpPropEntity";

            public const string ENTITY_ORM_MrpLinkProperty = "MrpLinkProperty";

            public const string ENTITY_TABLE_T_MFG_MRPLINKPROPERTY = "T_MFG_MRPLINKPROPERTY";

            /// <summary>
            /// Its value "FEntryId" has a lower-case "d", while CONST_FEntity.KEY_FEntryID is
            /// "FEntryID". They are different strings and cannot stand in for each other.
            /// </summary>
            public const string KEY_FEntryId = "FEntryId";

            public const string KEY_FCanBuildLink = "FCanBuildLink";

            public const string ORM_CanBuildLink = "CanBuildLink";

            public const string KEY_FMrpDataPolicy = "FMrpDataPolicy";

            public const string ORM_MrpDataPolicy = "MrpDataPolicy";
        }
    }
}
