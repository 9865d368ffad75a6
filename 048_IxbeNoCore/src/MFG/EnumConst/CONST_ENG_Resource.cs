/*
 * Holds the string names for one business object as compile-time constants, with one nested static
 * class per group: the bill head, two entry entities, the form controls, and four toolbars. Each
 * constant's name is its prefix followed by its exact value, for example KEY_FQty holds "FQty" and
 * ORM_Qty holds "Qty". The classes have no state and no methods, so no call order applies. Because
 * these are const fields, C# copies each value into every assembly that uses it. Changing a value
 * therefore takes effect only after those assemblies are rebuilt.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Static container only. Callers reach a value through two levels, such as
    /// CONST_ENG_Resource.CONST_FBillHead.KEY_FName. The same text (for example "FBillHead",
    /// "ToolBar" or "FEntryID") is declared again in several nested classes and in the sibling
    /// SHIFT and WorkCalCustom classes. These are separate constants, so editing one leaves the
    /// others unchanged.
    /// </summary>
    public static class CONST_ENG_Resource
    {
        /// <summary>
        /// Head-level names, in pairs: a KEY_ constant with the F-prefixed key, then an ORM_
        /// constant with the matching name. Fields that also carry an ORM_..._Id constant
        /// (CreateOrgId, UseOrgId, UnitID, CapacityUnitID, CreatorId, ModifierId, ApproverId,
        /// ForbidderId) have a third name, formed by appending "_Id" to the ORM name.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// Three names for the same head: the entity key, the ORM entity name and the table
            /// name. They differ in text and case ("FBillHead", "RESOURCE", "T_ENG_RESOURCE"), so
            /// each use must pick the constant that matches its context.
            /// </summary>
            public const string ENTITY_FBillHead="FBillHead";
            public const string ENTITY_ORM_RESOURCE="RESOURCE";
            public const string ENTITY_TABLE_T_ENG_RESOURCE="T_ENG_RESOURCE";
            /// <summary>
            /// FID has only a KEY_ constant here; no ORM_ counterpart is declared for it in this
            /// class.
            /// </summary>
            public const string KEY_FID="FID"; 
            public const string KEY_FCreateOrgId="FCreateOrgId"; 
            /// <summary>
            /// CreateOrgId has two ORM forms: the plain name and the same name with "_Id" appended.
            /// They are different strings, so a lookup that needs one form will not match the
            /// other.
            /// </summary>
            public const string ORM_CreateOrgId="CreateOrgId"; 
            public const string ORM_CreateOrgId_Id="CreateOrgId_Id"; 
            public const string KEY_FNumber="FNumber"; 
            public const string ORM_Number="Number"; 
            public const string KEY_FUseOrgId="FUseOrgId"; 
            public const string ORM_UseOrgId="UseOrgId"; 
            public const string ORM_UseOrgId_Id="UseOrgId_Id"; 
            public const string KEY_FName="FName"; 
            public const string ORM_Name="Name"; 
            /// <summary>
            /// The ORM name is not always the key with its leading F removed. Here "FRSRCCategory"
            /// pairs with "RsrcCategory", which differs in case, so case-sensitive code must use
            /// the stored constant rather than build the name.
            /// </summary>
            public const string KEY_FRSRCCategory="FRSRCCategory"; 
            public const string ORM_RsrcCategory="RsrcCategory"; 
            public const string KEY_FQty="FQty"; 
            public const string ORM_Qty="Qty"; 
            public const string KEY_FUnitID="FUnitID"; 
            public const string ORM_UnitID="UnitID"; 
            public const string ORM_UnitID_Id="UnitID_Id"; 
            public const string KEY_FEffectDate="FEffectDate"; 
            public const string ORM_EffectDate="EffectDate"; 
            public const string KEY_FExpireDate="FExpireDate"; 
            public const string ORM_ExpireDate="ExpireDate"; 
            /// <summary>
            /// This pair is not spelled letter-for-letter alike: the key ends "ShareRsc" and the
            /// ORM name ends "ShareRcs". Always take each value from its own constant.
            /// </summary>
            public const string KEY_FIsShareRsc="FIsShareRsc"; 
            public const string ORM_IsShareRcs="IsShareRcs"; 
            public const string KEY_FDescription="FDescription"; 
            public const string ORM_Description="Description"; 
            public const string KEY_FIsCalcCapacity="FIsCalcCapacity"; 
            public const string ORM_IsCalcCapacity="IsCalcCapacity"; 
            public const string KEY_FCapaUnitType="FCapaUnitType"; 
            public const string ORM_CapaUnitType="CapaUnitType"; 
            public const string KEY_FCapacityUnitID="FCapacityUnitID"; 
            public const string ORM_CapacityUnitID="CapacityUnitID"; 
            public const string ORM_CapacityUnitID_Id="CapacityUnitID_Id"; 
            public const string KEY_FEfficiency="FEfficiency"; 
            public const string ORM_Efficiency="Efficiency"; 
            /// <summary>
            /// The key "FIsSetWorCal" pairs with the ORM name "IsSetWorkCal", which has an extra k.
            /// As above, the ORM name cannot be produced by trimming the F from the key.
            /// </summary>
            public const string KEY_FIsSetWorCal="FIsSetWorCal"; 
            public const string ORM_IsSetWorkCal="IsSetWorkCal"; 
            public const string KEY_FIsOneselfRsrc="FIsOneselfRsrc"; 
            public const string ORM_IsOneselfRsrc="IsOneselfRsrc"; 
            public const string KEY_FIsLimitedCap="FIsLimitedCap"; 
            public const string ORM_IsLimitedCap="IsLimitedCap"; 
            public const string KEY_FCreatorId="FCreatorId"; 
            public const string ORM_CreatorId="CreatorId"; 
            public const string ORM_CreatorId_Id="CreatorId_Id"; 
            public const string KEY_FCreateDate="FCreateDate"; 
            public const string ORM_CreateDate="CreateDate"; 
            public const string KEY_FModifierId="FModifierId"; 
            public const string ORM_ModifierId="ModifierId"; 
            public const string ORM_ModifierId_Id="ModifierId_Id"; 
            public const string KEY_FModifyDate="FModifyDate"; 
            public const string ORM_ModifyDate="ModifyDate"; 
            public const string KEY_FApproverId="FApproverId"; 
            public const string ORM_ApproverId="ApproverId"; 
            public const string ORM_ApproverId_Id="ApproverId_Id"; 
            public const string KEY_FApproveDate="FApproveDate"; 
            public const string ORM_ApproveDate="ApproveDate"; 
            public const string KEY_FDocumentStatus="FDocumentStatus"; 
            public const string ORM_DocumentStatus="DocumentStatus"; 
            public const string KEY_FForbidderId="FForbidderId"; 
            public const string ORM_ForbidderId="ForbidderId"; 
            public const string ORM_ForbidderId_Id="ForbidderId_Id"; 
            public const string KEY_FForbidDate="FForbidDate"; 
            public const string ORM_ForbidDate="ForbidDate"; 
            public const string KEY_FForbidStatus="FForbidStatus"; 
            public const string ORM_ForbidStatus="ForbidStatus";
        }

        /// <summary>
        /// Names for the FCapaExceptionEntity entry entity, which has its own entity key, ORM name
        /// and table. Its date, quantity and remark fields follow the same KEY_/ORM_ pairing as the
        /// head.
        /// </summary>
        public static class CONST_FCapaExceptionEntity
        {
            public const string ENTITY_FCapaExceptionEntity="FCapaExceptionEntity";
            public const string ENTITY_ORM_ResourceCapaExcp="ResourceCapaExcp";
            public const string ENTITY_TABLE_T_ENG_RESOURCECAPAEXCP="T_ENG_RESOURCECAPAEXCP";
            /// <summary>
            /// Entry ID and sequence have only KEY_ constants in this class, with no ORM_ partners.
            /// </summary>
            public const string KEY_FEntryID="FEntryID"; 
            /// <summary>
            /// This sequence key is written with a lowercase f ("fSeq"), while the SHIFT and
            /// WorkCalCustom entities use "FSeq". Case-sensitive comparisons treat the two as
            /// different keys.
            /// </summary>
            public const string KEY_fSeq="fSeq"; 
            public const string KEY_FBgDate="FBgDate"; 
            public const string ORM_BgDate="BgDate"; 
            public const string KEY_FEndDate="FEndDate"; 
            public const string ORM_EndDate="EndDate"; 
            public const string KEY_FRsrcQty="FRsrcQty"; 
            public const string ORM_RsrcQty="RsrcQty"; 
            public const string KEY_FExcptEfficient="FExcptEfficient"; 
            public const string ORM_ExcptEfficient="ExcptEfficient"; 
            public const string KEY_FExcptRemark="FExcptRemark"; 
            public const string ORM_ExcptRemark="ExcptRemark";
        }

        /// <summary>
        /// Keys of layout controls (tabs, panels, groups and a button) rather than data fields, so
        /// none has an ORM_ partner. KEY__Bill has a double underscore because its value itself
        /// starts with "_".
        /// </summary>
        public static class CONST_FControl
        {
            public const string KEY__Bill="_Bill"; 
            public const string KEY_FTabHead="FTabHead"; 
            public const string KEY_FTabHeadGeneral="FTabHeadGeneral"; 
            public const string KEY_FTabHeadOther="FTabHeadOther"; 
            public const string KEY_FPanel="FPanel"; 
            public const string KEY_FPanel1="FPanel1"; 
            public const string KEY_FPanel2="FPanel2"; 
            public const string KEY_FCapacityException="FCapacityException"; 
            public const string KEY_FBaseGrop="FBaseGrop"; 
            public const string KEY_FCapciityGrop="FCapciityGrop"; 
            public const string KEY_FbtnSetWorkCalSetup="FbtnSetWorkCalSetup"; 
            public const string KEY_FResDetail="FResDetail";
        }

        /// <summary>
        /// Item keys for the bill toolbar. These share many values with CONST_FMenuList, such as
        /// tbNew and tbApprove, but they are declared separately, so each toolbar's set can be
        /// changed on its own.
        /// </summary>
        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar="ToolBar"; 
            public const string KEY_tbNew="tbNew"; 
            public const string KEY_tbClose="tbClose"; 
            public const string KEY_tbSplitSubmit="tbSplitSubmit"; 
            public const string KEY_tbSplitNew="tbSplitNew"; 
            public const string KEY_tbSplitBussinessOpt="tbSplitBussinessOpt"; 
            public const string KEY_tbSplitSave="tbSplitSave"; 
            public const string KEY_tbSave="tbSave"; 
            public const string KEY_tbSaveTemp="tbSaveTemp"; 
            public const string KEY_tbSplitApprove="tbSplitApprove"; 
            public const string KEY_tbApprove="tbApprove"; 
            public const string KEY_tbReject="tbReject"; 
            public const string KEY_tbSplitPrevious="tbSplitPrevious"; 
            public const string KEY_tbPrevious="tbPrevious"; 
            public const string KEY_tbFirst="tbFirst"; 
            public const string KEY_tbSplitNext="tbSplitNext"; 
            public const string KEY_tbNext="tbNext"; 
            public const string KEY_tbLast="tbLast"; 
            public const string KEY_tbCopy="tbCopy"; 
            public const string KEY_tbAccessory="tbAccessory"; 
            public const string KEY_tbCallList="tbCallList"; 
            public const string KEY_tbForbid="tbForbid"; 
            public const string KEY_tbEnable="tbEnable"; 
            public const string KEY_tbSplitRelaQuery="tbSplitRelaQuery"; 
            public const string KEY_tbWorkflowchart="tbWorkflowchart"; 
            public const string KEY_tbCancelAssign="tbCancelAssign"; 
            public const string KEY_tbSubmit="tbSubmit"; 
            public const string KEY_tbLangTextTransla="tbLangTextTransla"; 
            public const string KEY_tbParaList="tbParaList"; 
            public const string KEY_tbPara="tbPara"; 
            /// <summary>
            /// Separator items. Their numeric suffixes are part of the key text and must match
            /// exactly.
            /// </summary>
            public const string KEY_PSeperator_5="PSeperator_5"; 
            public const string KEY_PSeperator_995="PSeperator_995"; 
            public const string KEY_PSeperator_999_2="PSeperator_999_2"; 
            /// <summary>
            /// The bill toolbar uses the plural forms tbAllocateInquires, tbAllocates and
            /// tbCancelAllocates. The list toolbar at CONST_FMenuList uses the singular forms, so
            /// the two sets do not match each other.
            /// </summary>
            public const string KEY_tbAllocateInquires="tbAllocateInquires"; 
            public const string KEY_tbAllocates="tbAllocates"; 
            public const string KEY_tbCancelAllocates="tbCancelAllocates"; 
            public const string KEY_PSeperator_7_3="PSeperator_7_3"; 
            public const string KEY_PSeperator_7_7="PSeperator_7_7";
        }

        /// <summary>
        /// Item keys for the list toolbar. Several values differ from the bill toolbar's, so code
        /// that handles both must compare against each class's own constant. For example,
        /// tbParaLists and tbParas here pair with tbParaList and tbPara on the bill toolbar.
        /// </summary>
        public static class CONST_FMenuList
        {
            public const string KEY_ToolBar="ToolBar"; 
            public const string KEY_tbNew="tbNew"; 
            public const string KEY_tbView="tbView"; 
            public const string KEY_tbDelete="tbDelete"; 
            public const string KEY_tbFilter="tbFilter"; 
            public const string KEY_tbReturn="tbReturn"; 
            public const string KEY_tbRefresh="tbRefresh"; 
            public const string KEY_tbClose="tbClose"; 
            public const string KEY_tbSplitSubmit="tbSplitSubmit"; 
            public const string KEY_tbSplitNew="tbSplitNew"; 
            public const string KEY_tbSplitApprove="tbSplitApprove"; 
            public const string KEY_tbApprove="tbApprove"; 
            public const string KEY_tbReject="tbReject"; 
            public const string KEY_tbSplitInput="tbSplitInput"; 
            public const string KEY_tbImportTemplate="tbImportTemplate"; 
            public const string KEY_tbInput="tbInput"; 
            public const string KEY_tbAccessory="tbAccessory"; 
            public const string KEY_tbCopy="tbCopy"; 
            public const string KEY_tbInputAndOutPut="tbInputAndOutPut"; 
            public const string KEY_tbPSplitBussinessOpt="tbPSplitBussinessOpt"; 
            public const string KEY_tbForbid="tbForbid"; 
            /// <summary>
            /// The enable item on this toolbar holds "tbEnabe", while the bill toolbar holds
            /// "tbEnable". A check written against one constant will not match the other toolbar's
            /// item.
            /// </summary>
            public const string KEY_tbEnabe="tbEnabe"; 
            public const string KEY_tbBulkEdit="tbBulkEdit"; 
            public const string KEY_tbExportBillList="tbExportBillList"; 
            public const string KEY_tbOutputList="tbOutputList"; 
            public const string KEY_tbSplitRelaQuery="tbSplitRelaQuery"; 
            public const string KEY_tbWorkflowchart="tbWorkflowchart"; 
            public const string KEY_tbSubmit="tbSubmit"; 
            public const string KEY_tbCancelAssign="tbCancelAssign"; 
            public const string KEY_tbBLangTextTranslate="tbBLangTextTranslate"; 
            public const string KEY_tbParaLists="tbParaLists"; 
            public const string KEY_tbParas="tbParas"; 
            public const string KEY_tbOutputData="tbOutputData"; 
            public const string KEY_tbPrint="tbPrint"; 
            public const string KEY_tbPreview="tbPreview"; 
            public const string KEY_PLSeperator_3="PLSeperator_3"; 
            public const string KEY_PLSeperator_9="PLSeperator_9"; 
            public const string KEY_PLSeperator_998="PLSeperator_998"; 
            public const string KEY_PLSeperator_999_1="PLSeperator_999_1"; 
            public const string KEY_PLSeperator_999_4="PLSeperator_999_4"; 
            public const string KEY_PLSeperator_999_7="PLSeperator_999_7"; 
            public const string KEY_tbExportSetting="tbExportSetting"; 
            public const string KEY_tbAllocate="tbAllocate"; 
            public const string KEY_tbCancelAllocate="tbCancelAllocate"; 
            public const string KEY_tbAllocateInquire="tbAllocateInquire"; 
            public const string KEY_PLSeperator_13_3="PLSeperator_13_3"; 
            public const string KEY_PLSeperator_13_7="PLSeperator_13_7";
        }

        /// <summary>
        /// Toolbar item keys for the FCapaExceptionEntity grid. The item key "tbDelteEntry" keeps
        /// its spelling as stored and must be matched exactly as written.
        /// </summary>
        public static class CONST_FMenu_FCapaExceptionEntity
        {
            public const string KEY_ToolBar="ToolBar"; 
            public const string KEY_tbDelteEntry="tbDelteEntry"; 
            public const string KEY_tbNewList="tbNewList"; 
            public const string KEY_tbNewEntry="tbNewEntry"; 
            public const string KEY_tbInsertEntry="tbInsertEntry";
        }

        /// <summary>
        /// Toolbar item keys for the FResourceDetailEntry grid. They use ResDetail suffixes rather
        /// than the Entry suffixes of the other grid's toolbar.
        /// </summary>
        public static class CONST_FMenu_FResourceDetailEntry
        {
            public const string KEY_ToolBar="ToolBar"; 
            public const string KEY_tbSplitButton_AddNew="tbSplitButton_AddNew"; 
            public const string KEY_tbDelResDetail="tbDelResDetail"; 
            public const string KEY_tbNewResDetail="tbNewResDetail"; 
            public const string KEY_tbInsResDetail="tbInsResDetail";
        }

        /// <summary>
        /// Names for the FResourceDetailEntry entry entity and its table, in the same KEY_/ORM_
        /// layout as the other entities. The sequence key here is also the lowercase "fSeq".
        /// </summary>
        public static class CONST_FResourceDetailEntry
        {
            public const string ENTITY_FResourceDetailEntry="FResourceDetailEntry";
            public const string ENTITY_ORM_ResourceDetailEntry="ResourceDetailEntry";
            public const string ENTITY_TABLE_T_ENG_RESOURCEDETAIL="T_ENG_RESOURCEDETAIL";
            public const string KEY_FEntryID="FEntryID"; 
            public const string KEY_fSeq="fSeq"; 
            public const string KEY_FResourceTypeId="FResourceTypeId"; 
            public const string ORM_ResourceTypeId="ResourceTypeId"; 
            /// <summary>
            /// FResId has both an ORM name and an "_Id" form, while FResourceTypeId and FResName
            /// have only the plain ORM name.
            /// </summary>
            public const string KEY_FResId="FResId"; 
            public const string ORM_ResId="ResId"; 
            public const string ORM_ResId_Id="ResId_Id"; 
            public const string KEY_FResName="FResName"; 
            public const string ORM_ResName="ResName"; 
            public const string KEY_FIsForbidden="FIsForbidden"; 
            public const string ORM_IsForbidden="IsForbidden";
        }
    }
}
