/*
 * Holds the string keys for a batch-edit form as const strings grouped in nested static classes:
 * the batch entry grid, the header, layout controls, the bill toolbar and the grid toolbar. There
 * is no state or logic. C# copies const values into calling assemblies at build time, so callers
 * must be rebuilt for a changed value to reach them.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_MFG_BatchEditTemp
    {
        public static class CONST_FBatchEntity
        {
            public const string ENTITY_FBatchEntity = "FBatchEntity";

            public const string ENTITY_ORM_BatchEntity = "BatchEntity";

            /// <summary>
            /// KEY_ values keep the leading "F" and ORM_ values drop it: "FChoose" and "Choose",
            /// "FRowType" and "RowType".
            /// </summary>
            public const string KEY_FChoose = "FChoose";

            public const string ORM_Choose = "Choose";

            public const string KEY_FRowType = "FRowType";

            public const string ORM_RowType = "RowType";
        }

        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";

            public const string ENTITY_ORM_BillHead = "BillHead";
        }

        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";

            public const string KEY_FPanel = "FPanel";

            public const string KEY_FTab = "FTab";

            public const string KEY_FTab_P0 = "FTab_P0";
        }

        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar = "ToolBar";

            public const string KEY_tbSelBill = "tbSelBill";

            public const string KEY_tbClose = "tbClose";

            public const string KEY_tbSave = "tbSave";

            public const string KEY_tbAudit = "tbAudit";
        }

        public static class CONST_FMenu_FBatchEntity
        {
            public const string KEY_ToolBar = "ToolBar";

            public const string KEY_tbNewEntry = "tbNewEntry";

            public const string KEY_tbDeleteEntry = "tbDeleteEntry";
        }
    }
}
