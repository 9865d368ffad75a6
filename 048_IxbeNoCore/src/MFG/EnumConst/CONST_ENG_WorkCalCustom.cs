/*
 * Holds the string names for the WorkCalCustom object as compile-time constants: its bill head,
 * one entry entity and its form controls. A single constant, KEY_FFormId, is declared directly on
 * the outer class. Each constant's name is its prefix followed by its exact value, and each value
 * is copied into any assembly that uses it when that assembly is compiled.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_ENG_WorkCalCustom
    {
        /// <summary>
        /// The only constant placed directly on the outer class rather than in a nested group. It
        /// is reached as CONST_ENG_WorkCalCustom.KEY_FFormId.
        /// </summary>
        public const string KEY_FFormId="FFormId"; 
        /// <summary>
        /// Head-level names in KEY_/ORM_ pairs. The fields StdCalId, WorkCalRuleId and CalUserId,
        /// along with the audit and organization fields, also have an "_Id" ORM form.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// The entity key "FBillHead" matches the text used by the other two objects; only the
            /// ORM name "WorkCal" separates this head from theirs.
            /// </summary>
            public const string ENTITY_FBillHead="FBillHead";
            public const string ENTITY_ORM_WorkCal="WorkCal";
            public const string KEY_FID="FID"; 
            public const string KEY_FStdCalId="FStdCalId"; 
            public const string ORM_StdCalId="StdCalId"; 
            public const string ORM_StdCalId_Id="StdCalId_Id"; 
            public const string KEY_FWorkCalRuleId="FWorkCalRuleId"; 
            public const string ORM_WorkCalRuleId="WorkCalRuleId"; 
            public const string ORM_WorkCalRuleId_Id="WorkCalRuleId_Id"; 
            public const string KEY_FCalUserType="FCalUserType"; 
            public const string ORM_CalUserType="CalUserType"; 
            public const string KEY_FCalUserId="FCalUserId"; 
            public const string ORM_CalUserId="CalUserId"; 
            public const string ORM_CalUserId_Id="CalUserId_Id"; 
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
        }

        /// <summary>
        /// Keys of layout controls only, with no ORM_ names. They are the same values as the first
        /// eight SHIFT control keys.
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
        }

        /// <summary>
        /// Names for the entry entity. It shares the entity key "FEntity" with SHIFT but has the
        /// ORM name "WorkCalData", and its sequence key is the capitalised "FSeq".
        /// </summary>
        public static class CONST_FEntity
        {
            public const string ENTITY_FEntity="FEntity";
            public const string ENTITY_ORM_WorkCalData="WorkCalData";
            public const string KEY_FEntryID="FEntryID"; 
            public const string KEY_FSeq="FSeq"; 
            public const string KEY_FDay="FDay"; 
            public const string ORM_Day="Day"; 
            public const string KEY_FDateStyle="FDateStyle"; 
            public const string ORM_DateStyle="DateStyle"; 
            public const string KEY_FDayId="FDayId"; 
            public const string ORM_DayId="DayId"; 
            public const string KEY_FIsWorkTime="FIsWorkTime"; 
            public const string ORM_IsWorkTime="IsWorkTime"; 
            public const string KEY_FWeekId="FWeekId"; 
            public const string ORM_WeekId="WeekId"; 
            /// <summary>
            /// ShiftId is the one entry field here with an extra "_Id" ORM form. Every other entry
            /// field pairs a key with a single ORM name.
            /// </summary>
            public const string KEY_FShiftId="FShiftId"; 
            public const string ORM_ShiftId="ShiftId"; 
            public const string ORM_ShiftId_Id="ShiftId_Id"; 
            public const string KEY_FMonthId="FMonthId"; 
            public const string ORM_MonthId="MonthId"; 
            public const string KEY_FResQty="FResQty"; 
            public const string ORM_ResQty="ResQty"; 
            public const string KEY_FIsCustom="FIsCustom"; 
            public const string ORM_IsCustom="IsCustom"; 
            public const string KEY_FYearId="FYearId"; 
            public const string ORM_YearId="YearId"; 
            /// <summary>
            /// The PreDay/PreId and NxtDay/NxtId pairs follow the same rule as the rest: the ORM
            /// name is the key without its leading F.
            /// </summary>
            public const string KEY_FPreDay="FPreDay"; 
            public const string ORM_PreDay="PreDay"; 
            public const string KEY_FPreId="FPreId"; 
            public const string ORM_PreId="PreId"; 
            public const string KEY_FNxtDay="FNxtDay"; 
            public const string ORM_NxtDay="NxtDay"; 
            public const string KEY_FNxtId="FNxtId"; 
            public const string ORM_NxtId="NxtId"; 
            public const string KEY_FInterId="FInterId"; 
            public const string ORM_InterId="InterId";
        }
    }
}
