/*
 * Holds the string keys for a user-parameter form as const strings in nested static classes: the
 * header options, a bill type entry, layout controls, a list summary field entry and a small
 * toolbar. There are no methods or state. Unlike the other key classes, most header ORM_ values
 * here keep the leading "F" and so equal their KEY_ values, while a few drop it. A partner must be
 * read from its constant and not derived. As consts, the values are compiled into callers, which
 * must be rebuilt after a change.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_PRD_MO_BILLPARAM
    {
        /// <summary>
        /// In this header, ORM_ values usually keep the "F", as in ORM_FSaveAndNew = "FSaveAndNew".
        /// The exceptions that drop it are FreezeColumn, SelectByBillId, LowerMoPrdMode,
        /// DateGenerateType and AutoFinishMode.
        /// </summary>
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";

            public const string ENTITY_ORM_BillUserParameter = "BillUserParameter";

            /// <summary>
            /// One of the five header keys whose ORM_ partner drops the "F": "FFreezeColumn" pairs
            /// with "FreezeColumn".
            /// </summary>
            public const string KEY_FFreezeColumn = "FFreezeColumn";

            public const string ORM_FreezeColumn = "FreezeColumn";

            public const string KEY_FSaveAndNew = "FSaveAndNew";

            public const string ORM_FSaveAndNew = "FSaveAndNew";

            public const string KEY_FSaveAndSubmit = "FSaveAndSubmit";

            public const string ORM_FSaveAndSubmit = "FSaveAndSubmit";

            public const string KEY_FIsShowFilter = "FIsShowFilter";

            public const string ORM_FIsShowFilter = "FIsShowFilter";

            public const string KEY_FDspDetailToF8 = "FDspDetailToF8";

            public const string ORM_FDspDetailToF8 = "FDspDetailToF8";

            public const string KEY_FBatchFillIsNull = "FBatchFillIsNull";

            public const string ORM_FBatchFillIsNull = "FBatchFillIsNull";

            public const string KEY_FTrackWholeBill = "FTrackWholeBill";

            public const string ORM_FTrackWholeBill = "FTrackWholeBill";

            public const string KEY_FMegerHeader = "FMegerHeader";

            public const string ORM_FMegerHeader = "FMegerHeader";

            public const string KEY_FPreForzen = "FPreForzen";

            public const string ORM_FPreForzen = "FPreForzen";

            public const string KEY_FForzen = "FForzen";

            public const string ORM_FForzen = "FForzen";

            public const string KEY_FColorDiff = "FColorDiff";

            public const string ORM_FColorDiff = "FColorDiff";

            public const string KEY_FForbidAutoList = "FForbidAutoList";

            public const string ORM_FForbidAutoList = "FForbidAutoList";

            public const string KEY_FForbidAutoList2Filter = "FForbidAutoList2Filter";

            public const string ORM_FForbidAutoList2Filter = "FForbidAutoList2Filter";

            public const string KEY_FAutoSaveLayout = "FAutoSaveLayout";

            public const string ORM_FAutoSaveLayout = "FAutoSaveLayout";

            public const string KEY_FSelectByBillId = "FSelectByBillId";

            public const string ORM_SelectByBillId = "SelectByBillId";

            public const string KEY_FAllowDspSeq = "FAllowDspSeq";

            public const string ORM_FAllowDspSeq = "FAllowDspSeq";

            public const string KEY_FForbidOpRefleshData = "FForbidOpRefleshData";

            public const string ORM_FForbidOpRefleshData = "FForbidOpRefleshData";

            public const string KEY_FZeroNotDisp = "FZeroNotDisp";

            public const string ORM_FZeroNotDisp = "FZeroNotDisp";

            public const string KEY_FLowerMoPrdMode = "FLowerMoPrdMode";

            public const string ORM_LowerMoPrdMode = "LowerMoPrdMode";

            public const string KEY_FSubmitAndAudit = "FSubmitAndAudit";

            public const string ORM_FSubmitAndAudit = "FSubmitAndAudit";

            public const string KEY_FShowSelectTemplate = "FShowSelectTemplate";

            public const string ORM_FShowSelectTemplate = "FShowSelectTemplate";

            /// <summary>
            /// Its ORM_ partner is ORM_FListShowSelectTemplate1, whose value ends in "1"
            /// ("FListShowSelectTemplate1"). So here, unlike the neighbouring keys, the KEY_ and
            /// ORM_ values are not equal.
            /// </summary>
            public const string KEY_FListShowSelectTemplate = "FListShowSelectTemplate";

            public const string ORM_FListShowSelectTemplate1 = "FListShowSelectTemplate1";

            public const string KEY_FShowEntitySeq = "FShowEntitySeq";

            public const string ORM_FShowEntitySeq = "FShowEntitySeq";

            public const string KEY_FDspListBillCount = "FDspListBillCount";

            public const string ORM_FDspListBillCount = "FDspListBillCount";

            public const string KEY_FListSubmitAndAudit = "FListSubmitAndAudit";

            public const string ORM_FListSubmitAndAudit = "FListSubmitAndAudit";

            public const string KEY_FDateGenerateType = "FDateGenerateType";

            public const string ORM_DateGenerateType = "DateGenerateType";

            public const string KEY_FAutoFinishMode = "FAutoFinishMode";

            public const string ORM_AutoFinishMode = "AutoFinishMode";
        }

        /// <summary>
        /// Keys for the bill type entry. Its ORM_ values are written in capitals without the "F":
        /// "FBillTypeId" pairs with "BILLTYPEID" and "FIsDefault" with "ISDEFAULT".
        /// </summary>
        public static class CONST_FBillTypeEntity
        {
            public const string ENTITY_FBillTypeEntity = "FBillTypeEntity";

            public const string ENTITY_ORM_BillTypeEntity = "BillTypeEntity";

            /// <summary>
            /// Has no ORM_ partner, unlike the other keys in this class.
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";

            public const string KEY_FBillTypeId = "FBillTypeId";

            public const string ORM_BILLTYPEID = "BILLTYPEID";

            public const string KEY_FNumber = "FNumber";

            public const string ORM_NUMBER = "NUMBER";

            public const string KEY_FName = "FName";

            public const string ORM_NAME = "NAME";

            public const string KEY_FIsDefault = "FIsDefault";

            public const string ORM_ISDEFAULT = "ISDEFAULT";

            public const string KEY_FIsHidden = "FIsHidden";

            public const string ORM_ISHIDDEN = "ISHIDDEN";
        }

        /// <summary>
        /// Layout control keys. The tab page keys take descriptive suffixes such as "_Common",
        /// "_BillType" and "_Bos_ListSummaryField", along with a plain "FTab_P".
        /// </summary>
        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";

            public const string KEY_FTab = "FTab";

            public const string KEY_FTab_Common = "FTab_Common";

            public const string KEY_FPanel = "FPanel";

            public const string KEY_FBillTitle = "FBillTitle";

            public const string KEY_FListTitle = "FListTitle";

            public const string KEY_FGropTitle = "FGropTitle";

            public const string KEY_FBillPanel = "FBillPanel";

            public const string KEY_FListPanel = "FListPanel";

            public const string KEY_FSelPanel = "FSelPanel";

            public const string KEY_FTab_Bos_ListSummaryField = "FTab_Bos_ListSummaryField";

            public const string KEY_FListSummaryFieldPanel = "FListSummaryFieldPanel";

            public const string KEY_FTab_P = "FTab_P";

            public const string KEY_FGropTitle1 = "FGropTitle1";

            public const string KEY_FTab_BillType = "FTab_BillType";
        }

        /// <summary>
        /// Keys for the list summary field entry. Each row pairs a field key with its text and a
        /// check box. The ORM_ values drop the "F", as in "FFieldText" and "FieldText".
        /// </summary>
        public static class CONST_FListSummaryFieldEntity
        {
            public const string ENTITY_FListSummaryFieldEntity = "FListSummaryFieldEntity";

            public const string ENTITY_ORM_ListSummaryFieldEntity = "ListSummaryFieldEntity";

            public const string KEY_FEntryID = "FEntryID";

            public const string KEY_FFieldKey = "FFieldKey";

            public const string ORM_FieldKey = "FieldKey";

            public const string KEY_FFieldText = "FFieldText";

            public const string ORM_FieldText = "FieldText";

            public const string KEY_FListSummaryCheckBox = "FListSummaryCheckBox";

            public const string ORM_ListSummaryCheckBox = "ListSummaryCheckBox";
        }

        /// <summary>
        /// Toolbar keys use a "tbn" prefix, as in "tbnSave" and "tbnClose". These are different
        /// strings from the "tbSave" and "tbClose" keys in the other toolbar classes.
        /// </summary>
        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar = "ToolBar";

            public const string KEY_tbnSave = "tbnSave";

            public const string KEY_tbnClose = "tbnClose";
        }
    }
}
