/*
 * Holds the string keys for a filter form identified as PRD_MOPickedDetailFilter. CONST_FBillHead
 * pairs head field keys with ORM_ property names, and CONST_FControl lists layout and control
 * keys. Most head fields are named as Begin/End pairs over order numbers, plan dates, convey dates
 * and materials, and the material bounds also get an _Id name. The field set overlaps
 * CONST_PRD_MOESF but adds the convey-date bounds and MoStatus. It drops Status, SummaryBasis,
 * CtrlItem and MODocumentStatus.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_PRD_MOPickedDetailFilter
    {
        // 主单据信息实体
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// Unlike CONST_PRD_MOESF, this head also carries the property-level name BillHead.
            /// </summary>
            public const string ENTITY_ORM_BillHead = "BillHead";

            public const string KEY_FEndMONumber = "FEndMONumber";
            public const string ORM_EndMONumber = "EndMONumber";
            public const string KEY_FBeginMONumber = "FBeginMONumber";
            public const string ORM_BeginMONumber = "BeginMONumber";

            // 方案列表
            public const string KEY_Fchkscheme = "Fchkscheme";
            /// <summary>
            /// Scheme-list field; its ORM_ name drops the F, giving chkscheme.
            /// </summary>
            public const string ORM_chkscheme = "chkscheme";

            public const string KEY_FEndMaterialId = "FEndMaterialId";
            public const string ORM_EndMaterialId = "EndMaterialId";
            public const string ORM_EndMaterialId_Id = "EndMaterialId_Id";

            // 过滤条件实体
            public const string KEY_FBeginPlanFinishDate="FBeginPlanFinishDate";
            public const string ORM_BeginPlanFinishDate="BeginPlanFinishDate";

            /// <summary>
            /// Convey-date bounds appear in this filter but in neither CONST_PRD_MOESF nor
            /// CONST_PRD_MOPickedDiffFilter. Their names line up with CONVEYDATESCOPE in
            /// CONST_PRD_MOPickedDetailRpt, but nothing in this code links the two.
            /// </summary>
            public const string KEY_FBeginConveyDate = "FBeginConveyDate";
            public const string ORM_BeginConveyDate = "BeginConveyDate";
            public const string KEY_FEndPlanStartDate="FEndPlanStartDate";
            public const string ORM_EndPlanStartDate="EndPlanStartDate";
            public const string KEY_FBeginPlanStartDate="FBeginPlanStartDate";
            public const string ORM_BeginPlanStartDate="BeginPlanStartDate";

            public const string KEY_FBeginMaterialId = "FBeginMaterialId";
            public const string ORM_BeginMaterialId = "BeginMaterialId";
            public const string ORM_BeginMaterialId_Id = "BeginMaterialId_Id";
            /// <summary>
            /// Workshop key uses the plural IDS form, the same strings as in CONST_PRD_MOESF.
            /// </summary>
            public const string KEY_FWorkShopIDS = "FWorkShopIDS";
            public const string ORM_WorkShopIDS = "WorkShopIDS";

            public const string KEY_FEndConveyDate = "FEndConveyDate";
            public const string ORM_EndConveyDate = "EndConveyDate";

            /// <summary>
            /// Status key spelled MoStatus here, where CONST_PRD_MOESF uses FStatus; the two
            /// strings differ.
            /// </summary>
            public const string KEY_FMoStatus = "FMoStatus";
            public const string ORM_MoStatus = "MoStatus";

            public const string KEY_FMOBillType = "FMOBillType";
            public const string ORM_MOBillType = "MOBillType";
            public const string KEY_FEndPlanFinishDate = "FEndPlanFinishDate";
            public const string ORM_EndPlanFinishDate = "EndPlanFinishDate";

            public const string KEY_FIsSuspend="FIsSuspend";
            public const string ORM_IsSuspend="IsSuspend";

            // 生产组织
            public const string KEY_FPrdOrgId = "FPrdOrgId";
            /// <summary>
            /// Organisation key and property name match CONST_PRD_MOESF's PrdOrgId pair exactly.
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
        }
        public static class CONST_FControl
        {
            /// <summary>
            /// Same control keys as CONST_PRD_MOESF.CONST_FControl except that FGropTitle3 is
            /// absent. The group titles are declared out of numeric order, which does not matter
            /// for constants.
            /// </summary>
            public const string KEY__Bill = "_Bill";

            public const string KEY_FSchemeList = "FSchemeList";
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

            public const string KEY_FGropTitle2 = "FGropTitle2";
            public const string KEY_FGropTitle = "FGropTitle";
            public const string KEY_FGropTitle1 = "FGropTitle1";
        }
    }
}
