/*
 * Holds the string names for the SHIFT object as compile-time constants: its bill head, one entry
 * entity, its form controls and three toolbars. Each constant's name is its prefix followed by its
 * exact value. Because const values are copied into every assembly that uses them, those
 * assemblies must be rebuilt after any value changes. There are no methods or shared state.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Static container reached through two levels, for example
    /// CONST_ENG_SHIFT.CONST_FEntity.KEY_FHours. Its nested classes reuse class names that also
    /// appear under CONST_ENG_Resource, so the outer class name is what picks the set.
    /// </summary>
    public static class CONST_ENG_SHIFT
    {
        /// <summary>
        /// Head-level names. Each KEY_ value carries the leading F and its ORM_ partner drops it.
        /// Reference-style fields have an extra ORM_..._Id form, which is the ORM name with "_Id"
        /// appended.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// The entity key "FBillHead" and the ORM name "SHIFT" are two different strings that
            /// name the same head. This class declares no table-name constant.
            /// </summary>
            public const string ENTITY_FBillHead="FBillHead";
            public const string ENTITY_ORM_SHIFT="SHIFT";
            public const string KEY_FID="FID"; 
            public const string KEY_FCreateOrgId="FCreateOrgId"; 
            public const string ORM_CreateOrgId="CreateOrgId"; 
            public const string ORM_CreateOrgId_Id="CreateOrgId_Id"; 
            public const string KEY_FNumber="FNumber"; 
            public const string ORM_Number="Number"; 
            public const string KEY_FUseOrgId="FUseOrgId"; 
            public const string ORM_UseOrgId="UseOrgId"; 
            public const string ORM_UseOrgId_Id="UseOrgId_Id"; 
            public const string KEY_FName="FName"; 
            public const string ORM_Name="Name"; 
            public const string KEY_FAllHours="FAllHours"; 
            public const string ORM_AllHours="AllHours"; 
            public const string KEY_FEffectDate="FEffectDate"; 
            public const string ORM_EffectDate="EffectDate"; 
            public const string KEY_FExpireDate="FExpireDate"; 
            public const string ORM_ExpireDate="ExpireDate"; 
            public const string KEY_FDescription="FDescription"; 
            public const string ORM_Description="Description"; 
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
            public const string KEY_FIsSystemSet="FIsSystemSet"; 
            public const string ORM_IsSystemSet="IsSystemSet"; 
            public const string KEY_FIsPrivate="FIsPrivate"; 
            public const string ORM_IsPrivate="IsPrivate";
        }

        /// <summary>
        /// Keys of layout controls only: tabs, panels and a container. They have no ORM_ names, and
        /// KEY__Bill has a double underscore because its value starts with "_".
        /// </summary>
        public static class CONST_FControl
        {
            public const string KEY__Bill="_Bill"; 
            public const string KEY_FTabHead="FTabHead"; 
            public const string KEY_FTabHeadGeneral="FTabHeadGeneral"; 
            public const string KEY_FTabHeadOther="FTabHeadOther"; 
            public const string KEY_FPanel="FPanel"; 
            public const string KEY_FPanel1="FPanel1"; 
            public const string KEY_FTabEntry="FTabEntry"; 
            public const string KEY_FTabEntryGeneral="FTabEntryGeneral"; 
            public const string KEY_FSpliteContainer="FSpliteContainer";
        }

        /// <summary>
        /// Names for the shift entry entity. Its entity key is the generic "FEntity", the same text
        /// WorkCalCustom uses, so only the ORM name "ShiftData" distinguishes the two.
        /// </summary>
        public static class CONST_FEntity
        {
            public const string ENTITY_FEntity="FEntity";
            public const string ENTITY_ORM_ShiftData="ShiftData";
            public const string KEY_FEntryID="FEntryID"; 
            /// <summary>
            /// The sequence key here is "FSeq" with a capital F, unlike the lowercase "fSeq" in
            /// CONST_ENG_Resource.
            /// </summary>
            public const string KEY_FSeq="FSeq"; 
            /// <summary>
            /// The entry number key is "FEntryNumber", but its ORM name is just "Number", the same
            /// text as the head's ORM_Number. Code that works with both levels must track which
            /// entity the name belongs to.
            /// </summary>
            public const string KEY_FEntryNumber="FEntryNumber"; 
            public const string ORM_Number="Number"; 
            public const string KEY_FEntryName="FEntryName"; 
            public const string ORM_EntryName="EntryName"; 
            public const string KEY_FIsFirstPeriod="FIsFirstPeriod"; 
            public const string ORM_IsFirstPeriod="IsFirstPeriod"; 
            public const string KEY_FStartTime="FStartTime"; 
            public const string ORM_StartTime="StartTime"; 
            public const string KEY_FEndTime="FEndTime"; 
            public const string ORM_EndTime="EndTime"; 
            public const string KEY_FHours="FHours"; 
            public const string ORM_Hours="Hours"; 
            /// <summary>
            /// Key and ORM name here are both in capitals. The key keeps its F prefix ("FREMARKS"
            /// and "REMARKS").
            /// </summary>
            public const string KEY_FREMARKS="FREMARKS"; 
            public const string ORM_REMARKS="REMARKS"; 
            /// <summary>
            /// The key is all capitals ("FSHIFTSLICEID"), while both ORM forms use mixed case
            /// ("ShiftSliceId" and "ShiftSliceId_Id"). Case-sensitive lookups must use the stored
            /// constants.
            /// </summary>
            public const string KEY_FSHIFTSLICEID="FSHIFTSLICEID"; 
            public const string ORM_ShiftSliceId="ShiftSliceId"; 
            public const string ORM_ShiftSliceId_Id="ShiftSliceId_Id";
        }

        /// <summary>
        /// Item keys for the bill toolbar. The values are declared again in CONST_FMenuList where
        /// both toolbars share them, so editing one class leaves the other's value unchanged.
        /// </summary>
        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar="ToolBar"; 
            public const string KEY_tbNew="tbNew"; 
            public const string KEY_tbClose="tbClose"; 
            public const string KEY_tbSubmit="tbSubmit"; 
            public const string KEY_tbSplitNew="tbSplitNew"; 
            public const string KEY_tbSplitBussinessOpt="tbSplitBussinessOpt"; 
            public const string KEY_tbAccessory="tbAccessory"; 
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
            public const string KEY_tbPara="tbPara"; 
            public const string KEY_tbCallList="tbCallList"; 
            public const string KEY_tbForbid="tbForbid"; 
            public const string KEY_tbEnable="tbEnable"; 
            public const string KEY_tbAllocateInquire="tbAllocateInquire"; 
            public const string KEY_tbAllocate="tbAllocate"; 
            public const string KEY_tbCancelAllocate="tbCancelAllocate";
        }

        /// <summary>
        /// Item keys for the list toolbar. This toolbar uses the singular tbAllocate,
        /// tbCancelAllocate and tbAllocateInquire, the same forms as this object's bill toolbar.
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
            public const string KEY_tbSubmit="tbSubmit"; 
            public const string KEY_tbSplitNew="tbSplitNew"; 
            public const string KEY_tbAccessory="tbAccessory"; 
            public const string KEY_tbSplitApprove="tbSplitApprove"; 
            public const string KEY_tbApprove="tbApprove"; 
            public const string KEY_tbReject="tbReject"; 
            public const string KEY_tbSplitPrint="tbSplitPrint"; 
            public const string KEY_tbPrint="tbPrint"; 
            public const string KEY_tbPreview="tbPreview"; 
            public const string KEY_tbInputAndOutPut="tbInputAndOutPut"; 
            public const string KEY_tbOutputList="tbOutputList"; 
            public const string KEY_tbExportBillList="tbExportBillList"; 
            public const string KEY_tbCopy="tbCopy"; 
            public const string KEY_tbPara="tbPara"; 
            public const string KEY_tbInput="tbInput"; 
            public const string KEY_tbSplitBussinessOpt="tbSplitBussinessOpt"; 
            public const string KEY_tbForbid="tbForbid"; 
            /// <summary>
            /// Holds "tbEnabe", while the bill toolbar's enable item holds "tbEnable". Each
            /// toolbar's item must be matched against its own constant.
            /// </summary>
            public const string KEY_tbEnabe="tbEnabe"; 
            public const string KEY_tbBulkEdit="tbBulkEdit"; 
            public const string KEY_tbAllocate="tbAllocate"; 
            public const string KEY_tbCancelAllocate="tbCancelAllocate"; 
            public const string KEY_tbAllocateInquire="tbAllocateInquire";
        }

        /// <summary>
        /// Keys for the toolbar of the FEntity grid. Its own toolbar key is "FEntityToolBar" rather
        /// than the "ToolBar" used by the two form toolbars.
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            public const string KEY_FEntityToolBar="FEntityToolBar"; 
            public const string KEY_tbNewEntryRow="tbNewEntryRow"; 
            public const string KEY_tbInsertEntryRow="tbInsertEntryRow"; 
            public const string KEY_tbDelEntryRow="tbDelEntryRow"; 
            public const string KEY_tbCopyEntryRow="tbCopyEntryRow"; 
            public const string KEY_tbMoveUp="tbMoveUp"; 
            public const string KEY_tbMoveDown="tbMoveDown";
        }
    }
}
