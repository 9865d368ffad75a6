namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// PRD_MOEDF的内部常量集合
    /// </summary>
    public static class CONST_PRD_MOEDF
    {
        #region 单据头

        /// <summary>
        /// 单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// FBillHead
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";

            #region 属性键

            /// <summary>
            ///FEndMONumber
            /// </summary>
            public const string KEY_FEndMONumber = "FEndMONumber";

            /// <summary>
            ///EndMONumber
            /// </summary>
            public const string ORM_EndMONumber = "EndMONumber";

            /// <summary>
            ///FBeginMONumber
            /// </summary>
            public const string KEY_FBeginMONumber = "FBeginMONumber";

            /// <summary>
            ///BeginMONumber
            /// </summary>
            public const string ORM_BeginMONumber = "BeginMONumber";

            /// <summary>
            ///Fchkscheme
            /// </summary>
            public const string KEY_Fchkscheme = "Fchkscheme";

            /// <summary>
            ///chkscheme
            /// </summary>
            public const string ORM_chkscheme = "chkscheme";

            /// <summary>
            ///FBeginConveyDate
            /// </summary>
            public const string KEY_FBeginConveyDate = "FBeginConveyDate";

            /// <summary>
            ///BeginConveyDate
            /// </summary>
            public const string ORM_BeginConveyDate = "BeginConveyDate";

            /// <summary>
            ///FBeginMaterialId
            /// </summary>
            public const string KEY_FBeginMaterialId = "FBeginMaterialId";

            /// <summary>
            ///BeginMaterialId
            /// </summary>
            public const string ORM_BeginMaterialId = "BeginMaterialId";

            /// <summary>
            ///BeginMaterialId_Id
            /// </summary>
            public const string ORM_BeginMaterialId_Id = "BeginMaterialId_Id";

            /// <summary>
            ///FEndPlanFinishDate
            /// </summary>
            public const string KEY_FEndPlanFinishDate = "FEndPlanFinishDate";

            /// <summary>
            ///EndPlanFinishDate
            /// </summary>
            public const string ORM_EndPlanFinishDate = "EndPlanFinishDate";

            /// <summary>
            ///FBeginPlanFinishDate
            /// </summary>
            public const string KEY_FBeginPlanFinishDate = "FBeginPlanFinishDate";

            /// <summary>
            ///BeginPlanFinishDate
            /// </summary>
            public const string ORM_BeginPlanFinishDate = "BeginPlanFinishDate";

            /// <summary>
            ///FMOBillType
            /// </summary>
            public const string KEY_FMOBillType = "FMOBillType";

            /// <summary>
            ///MOBillType
            /// </summary>
            public const string ORM_MOBillType = "MOBillType";

            /// <summary>
            ///FEndMaterialId
            /// </summary>
            public const string KEY_FEndMaterialId = "FEndMaterialId";

            /// <summary>
            ///EndMaterialId
            /// </summary>
            public const string ORM_EndMaterialId = "EndMaterialId";

            /// <summary>
            ///EndMaterialId_Id
            /// </summary>
            public const string ORM_EndMaterialId_Id = "EndMaterialId_Id";

            /// <summary>
            ///FEndPlanStartDate
            /// </summary>
            public const string KEY_FEndPlanStartDate = "FEndPlanStartDate";

            /// <summary>
            ///EndPlanStartDate
            /// </summary>
            public const string ORM_EndPlanStartDate = "EndPlanStartDate";

            /// <summary>
            ///FBeginPlanStartDate
            /// </summary>
            public const string KEY_FBeginPlanStartDate = "FBeginPlanStartDate";

            /// <summary>
            ///BeginPlanStartDate
            /// </summary>
            public const string ORM_BeginPlanStartDate = "BeginPlanStartDate";

            /// <summary>
            ///FEndConveyDate
            /// </summary>
            public const string KEY_FEndConveyDate = "FEndConveyDate";

            /// <summary>
            ///EndConveyDate
            /// </summary>
            public const string ORM_EndConveyDate = "EndConveyDate";

            /// <summary>
            ///FStatus
            /// </summary>
            public const string KEY_FStatus = "FStatus";

            /// <summary>
            ///Status
            /// </summary>
            public const string ORM_Status = "Status";

            /// <summary>
            ///FIsSuspend
            /// </summary>
            public const string KEY_FIsSuspend = "FIsSuspend";

            /// <summary>
            ///IsSuspend
            /// </summary>
            public const string ORM_IsSuspend = "IsSuspend";

            /// <summary>
            ///FPrdOrgId
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";

            /// <summary>
            ///PrdOrgId
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";

            /// <summary>
            ///FWorkShopIDS
            /// </summary>
            public const string KEY_FWorkShopIDS = "FWorkShopIDS";

            /// <summary>
            ///WorkShopIDS
            /// </summary>
            public const string ORM_WorkShopIDS = "WorkShopIDS";

            #endregion
        }

        #endregion

        #region 界面控件

        /// <summary>
        /// 界面控件 
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            ///_Bill
            /// </summary>
            public const string KEY__Bill = "_Bill";

            /// <summary>
            ///FSchemeList
            /// </summary>
            public const string KEY_FSchemeList = "FSchemeList";

            /// <summary>
            ///FSpliteContainer
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";

            /// <summary>
            ///FPanel
            /// </summary>
            public const string KEY_FPanel = "FPanel";

            /// <summary>
            ///FBtnOK
            /// </summary>
            public const string KEY_FBtnOK = "FBtnOK";

            /// <summary>
            ///FBtnCancel
            /// </summary>
            public const string KEY_FBtnCancel = "FBtnCancel";

            /// <summary>
            ///FTab
            /// </summary>
            public const string KEY_FTab = "FTab";

            /// <summary>
            ///FTab_Custom
            /// </summary>
            public const string KEY_FTab_Custom = "FTab_Custom";

            /// <summary>
            ///FTab_P11
            /// </summary>
            public const string KEY_FTab_P11 = "FTab_P11";

            /// <summary>
            ///FTab_P21
            /// </summary>
            public const string KEY_FTab_P21 = "FTab_P21";

            /// <summary>
            ///FTab_P
            /// </summary>
            public const string KEY_FTab_P = "FTab_P";

            /// <summary>
            ///FTab_Group
            /// </summary>
            public const string KEY_FTab_Group = "FTab_Group";

            /// <summary>
            ///Toolbar
            /// </summary>
            public const string KEY_Toolbar = "Toolbar";

            /// <summary>
            ///FPanel1
            /// </summary>
            public const string KEY_FPanel1 = "FPanel1";

            /// <summary>
            ///FFilterGrid
            /// </summary>
            public const string KEY_FFilterGrid = "FFilterGrid";

            /// <summary>
            ///FSortSet
            /// </summary>
            public const string KEY_FSortSet = "FSortSet";

            /// <summary>
            ///FFieldShowHideSet
            /// </summary>
            public const string KEY_FFieldShowHideSet = "FFieldShowHideSet";

            /// <summary>
            ///FCustomPanel
            /// </summary>
            public const string KEY_FCustomPanel = "FCustomPanel";

            /// <summary>
            ///FPanel2
            /// </summary>
            public const string KEY_FPanel2 = "FPanel2";

            /// <summary>
            ///FSummarySet
            /// </summary>
            public const string KEY_FSummarySet = "FSummarySet";

            /// <summary>
            ///FGropTitle
            /// </summary>
            public const string KEY_FGropTitle = "FGropTitle";

            /// <summary>
            ///FGropTitle2
            /// </summary>
            public const string KEY_FGropTitle2 = "FGropTitle2";

            /// <summary>
            ///FGropTitle1
            /// </summary>
            public const string KEY_FGropTitle1 = "FGropTitle1";
        }

        #endregion
    }
}
