/*
 * Groups the string keys for one form, identified here as PRD_MOESF, into two nested static
 * classes. CONST_FBillHead pairs each head field key (KEY_, with a leading F) with a property name
 * (ORM_, the same text without the F). CONST_FControl lists layout and control keys such as
 * panels, buttons, tabs and group titles. Callers reach a value through both levels, as in
 * CONST_PRD_MOESF.CONST_FBillHead.KEY_FStatus. These are const strings, so the compiler copies
 * each value into the calling code, and changing one means rebuilding those callers. Nothing here
 * checks that a key exists on the form.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_PRD_MOESF
    {
        // 主单据信息实体
        public static class CONST_FBillHead
        {
            /// <summary>
            /// Head entity key only; unlike CONST_PRD_MOPickedDetailFilter, this head defines no
            /// ENTITY_ORM_BillHead property-level name.
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";

            /// <summary>
            /// Order-number range kept as an End key and a Begin key. Each ORM_ name is the key
            /// with its leading F dropped, e.g. FEndMONumber becomes EndMONumber.
            /// </summary>
            public const string KEY_FEndMONumber = "FEndMONumber";
            public const string ORM_EndMONumber = "EndMONumber";
            public const string KEY_FBeginMONumber = "FBeginMONumber";
            public const string ORM_BeginMONumber = "BeginMONumber";

            // 方案列表
            public const string KEY_Fchkscheme = "Fchkscheme";
            public const string ORM_chkscheme = "chkscheme";

            // 过滤条件实体
            public const string KEY_FBeginPlanFinishDate = "FBeginPlanFinishDate";
            public const string ORM_BeginPlanFinishDate = "BeginPlanFinishDate";
            public const string KEY_FEndPlanFinishDate = "FEndPlanFinishDate";
            public const string ORM_EndPlanFinishDate = "EndPlanFinishDate";
            public const string KEY_FBeginPlanStartDate = "FBeginPlanStartDate";
            public const string ORM_BeginPlanStartDate = "BeginPlanStartDate";
            public const string KEY_FEndPlanStartDate = "FEndPlanStartDate";
            public const string ORM_EndPlanStartDate = "EndPlanStartDate";

            /// <summary>
            /// Each material bound has a third constant, the ORM_ name plus an _Id suffix
            /// (EndMaterialId_Id), which the order-number and date bounds above do not have.
            /// </summary>
            public const string KEY_FEndMaterialId = "FEndMaterialId";
            public const string ORM_EndMaterialId = "EndMaterialId";
            public const string ORM_EndMaterialId_Id = "EndMaterialId_Id";
            public const string KEY_FBeginMaterialId = "FBeginMaterialId";
            public const string ORM_BeginMaterialId = "BeginMaterialId";
            public const string ORM_BeginMaterialId_Id = "BeginMaterialId_Id";
            public const string KEY_FStatus = "FStatus";
            public const string ORM_Status = "Status";
            public const string KEY_FSummaryBasis = "FSummaryBasis";
            public const string ORM_SummaryBasis = "SummaryBasis";

            public const string KEY_FPrdOrgId = "FPrdOrgId";
            public const string ORM_PrdOrgId = "PrdOrgId";

            /// <summary>
            /// Key and property name end in IDS (FWorkShopIDS), not the singular FWorkShopID used
            /// for the list column in CONST_PRD_MOPickedDetailRpt.
            /// </summary>
            public const string KEY_FWorkShopIDS = "FWorkShopIDS";
            public const string ORM_WorkShopIDS = "WorkShopIDS";

            public const string KEY_FMOBillType = "FMOBillType";
            public const string ORM_MOBillType = "MOBillType";

            public const string KEY_FMODocumentStatus = "FMODocumentStatus";
            public const string ORM_MODocumentStatus = "MODocumentStatus";

            public const string KEY_FIsSuspend = "FIsSuspend";
            public const string ORM_IsSuspend = "IsSuspend";

            public const string KEY_FCtrlItem = "FCtrlItem";
            public const string ORM_CtrlItem = "CtrlItem";
        }

        public static class CONST_FControl
        {
            /// <summary>
            /// Control keys have no ORM_ partner. This set repeats, value for value, the keys in
            /// CONST_PRD_MOPickedDetailFilter.CONST_FControl, which lacks only FGropTitle3.
            /// </summary>
            public const string KEY__Bill = "_Bill";

            public const string KEY_FSchemeList = "FSchemeList";

            /// <summary>
            /// The text FSpliteContainer is matched as written, and the same spelling appears in
            /// the report classes' control keys.
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";

            // 条件面板
            public const string KEY_FPanel = "FPanel";
            public const string KEY_FBtnOK = "FBtnOK";
            public const string KEY_FBtnCancel = "FBtnCancel";

            // 选项卡控件
            public const string KEY_FTab = "FTab";

            // 选项卡-自定义
            public const string KEY_FTab_Custom = "FTab_Custom";

            // 选项卡-过滤条件
            public const string KEY_FTab_P11 = "FTab_P11";
            public const string KEY_FTab_P21 = "FTab_P21";
            public const string KEY_FTab_P = "FTab_P";
            public const string KEY_FTab_Group = "FTab_Group";

            // 工具栏-自定义
            public const string KEY_Toolbar = "Toolbar";

            public const string KEY_FPanel1 = "FPanel1";
            public const string KEY_FFilterGrid = "FFilterGrid";
            public const string KEY_FSortSet = "FSortSet";

            public const string KEY_FFieldShowHideSet = "FFieldShowHideSet";

            public const string KEY_FCustomPanel = "FCustomPanel";
            public const string KEY_FPanel2 = "FPanel2";
            public const string KEY_FSummarySet = "FSummarySet";

            /// <summary>
            /// Group-title keys numbered 1 to 3 plus an unnumbered FGropTitle. The digits are part
            /// of the literal text; nothing here computes them from an index.
            /// </summary>
            public const string KEY_FGropTitle1 = "FGropTitle1";
            public const string KEY_FGropTitle2 = "FGropTitle2";
            public const string KEY_FGropTitle3 = "FGropTitle3";
            public const string KEY_FGropTitle = "FGropTitle";
        }
    }
}
