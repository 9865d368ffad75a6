namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Key names for the filter form of the picking execution statistics report. It shares the
    /// header naming rule of the exception filter: KEY_ names start with "F", and ORM_ names are
    /// the same without it. Unlike the exception filter, its workshop constant names match their
    /// strings ("FWorkShopIDS", "WorkShopIDS"). Instead of chkitem and convey date ranges, it adds
    /// plan start date, plan finish date and picked rate ranges. BeginPickedRate and EndPickedRate
    /// bound a percentage, as the "(%)" in their summaries shows. The report header reads them back
    /// through a single PICKEDRATESCOPE field. The filter keys for order number, material, status,
    /// organization, bill type, suspend and control item have the same strings as in the exception
    /// filter. A change to a shared form field has to be made in both classes.
    /// </summary>
    public static class CONST_PRD_MOPickedMtrlSFilter
    {
        /// <summary>
        /// 单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 实体:单据头
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// 属性名:生产订单结束编号
            /// </summary>
            public const string KEY_FEndMONumber = "FEndMONumber";
            /// <summary>
            /// ORM属性名:生产订单结束编号
            /// </summary>
            public const string ORM_EndMONumber = "EndMONumber";
            /// <summary>
            /// 属性名:生产订单起始编号
            /// </summary>
            public const string KEY_FBeginMONumber = "FBeginMONumber";
            /// <summary>
            /// ORM属性名:生产订单起始编号
            /// </summary>
            public const string ORM_BeginMONumber = "BeginMONumber";

            /// <summary>
            /// 属性名:核算体系
            /// </summary>
            public const string KEY_Fchkscheme = "Fchkscheme";
            /// <summary>
            /// ORM属性名:核算体系
            /// </summary>
            public const string ORM_chkscheme = "chkscheme";

            /// <summary>
            /// 属性名:起始计划完工日期
            /// </summary>
            public const string KEY_FBeginPlanFinishDate = "FBeginPlanFinishDate";
            /// <summary>
            /// ORM属性名:起始计划完工日期
            /// </summary>
            public const string ORM_BeginPlanFinishDate = "BeginPlanFinishDate";
            /// <summary>
            /// 属性名:结束计划完工日期
            /// </summary>
            public const string KEY_FEndPlanFinishDate = "FEndPlanFinishDate";
            /// <summary>
            /// ORM属性名:结束计划完工日期
            /// </summary>
            public const string ORM_EndPlanFinishDate = "EndPlanFinishDate";
            /// <summary>
            /// 属性名:起始计划开工日期
            /// </summary>
            public const string KEY_FBeginPlanStartDate = "FBeginPlanStartDate";
            /// <summary>
            /// ORM属性名:起始计划开工日期
            /// </summary>
            public const string ORM_BeginPlanStartDate = "BeginPlanStartDate";
            /// <summary>
            /// 属性名:结束计划开工日期
            /// </summary>
            public const string KEY_FEndPlanStartDate = "FEndPlanStartDate";
            /// <summary>
            /// ORM属性名:结束计划开工日期
            /// </summary>
            public const string ORM_EndPlanStartDate = "EndPlanStartDate";

            /// <summary>
            /// 属性名:结束物料内码
            /// </summary>
            public const string KEY_FEndMaterialId = "FEndMaterialId";
            /// <summary>
            /// ORM属性名:结束物料内码
            /// </summary>
            public const string ORM_EndMaterialId = "EndMaterialId";
            /// <summary>
            /// 数据Id属性名:结束物料内码
            /// </summary>
            public const string ORM_EndMaterialId_Id = "EndMaterialId_Id";

            /// <summary>
            /// 属性名:起始物料内码
            /// </summary>
            public const string KEY_FBeginMaterialId = "FBeginMaterialId";
            /// <summary>
            /// ORM属性名:起始物料内码
            /// </summary>
            public const string ORM_BeginMaterialId = "BeginMaterialId";
            /// <summary>
            /// 数据Id属性名:起始物料内码
            /// </summary>
            public const string ORM_BeginMaterialId_Id = "BeginMaterialId_Id";

            /// <summary>
            /// 属性名:生产订单状态
            /// </summary>
            public const string KEY_FStatus = "FStatus";
            /// <summary>
            /// ORM属性名:生产订单状态
            /// </summary>
            public const string ORM_Status = "Status";
            /// <summary>
            /// 属性名:汇总依据
            /// </summary>
            public const string KEY_FSummaryBasis = "FSummaryBasis";
            /// <summary>
            /// ORM属性名:汇总依据
            /// </summary>
            public const string ORM_SummaryBasis = "SummaryBasis";
            /// <summary>
            /// 属性名:生产组织
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";
            /// <summary>
            /// ORM属性名:生产组织
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// 属性名:生产车间
            /// </summary>
            public const string KEY_FWorkShopIDS = "FWorkShopIDS";
            /// <summary>
            /// ORM属性名:生产车间
            /// </summary>
            public const string ORM_WorkShopIDS = "WorkShopIDS";
            /// <summary>
            /// 属性名:订单类型
            /// </summary>
            public const string KEY_FMOBillType = "FMOBillType";
            /// <summary>
            /// ORM属性名:订单类型
            /// </summary>
            public const string ORM_MOBillType = "MOBillType";
            /// <summary>
            /// 属性名:调整挂起
            /// </summary>
            public const string KEY_FIsSuspend = "FIsSuspend";
            /// <summary>
            /// ORM属性名:调整挂起
            /// </summary>
            public const string ORM_IsSuspend = "IsSuspend";
            /// <summary>
            /// 属性名:结束完工入库累计限额(%)
            /// </summary>
            public const string KEY_FEndPickedRate = "FEndPickedRate";
            /// <summary>
            /// ORM属性名:结束完工入库累计限额(%)
            /// </summary>
            public const string ORM_EndPickedRate = "EndPickedRate";
            /// <summary>
            /// 属性名:起始完工入库累计限额(%)
            /// </summary>
            public const string KEY_FBeginPickedRate = "FBeginPickedRate";
            /// <summary>
            /// ORM属性名:起始完工入库累计限额(%)
            /// </summary>
            public const string ORM_BeginPickedRate = "BeginPickedRate";
            /// <summary>
            /// 属性名:控制项目
            /// </summary>
            public const string KEY_FCtrlItem = "FCtrlItem";
            /// <summary>
            /// ORM属性名:控制项目
            /// </summary>
            public const string ORM_CtrlItem = "CtrlItem";
        }

        /// <summary>
        /// Control keys on the filter form: panels, tabs, buttons, grid and toolbar. They name
        /// layout elements rather than data fields, so none has an ORM_ counterpart. KEY__Bill has
        /// a double underscore because its value itself begins with an underscore ("_Bill").
        /// KEY_FSpliteContainer and the FGropTitle keys spell their strings exactly as shown. The
        /// misspellings are part of the control names, and a lookup by a corrected spelling finds
        /// nothing. The FTab_P11 and FTab_P21 tab keys are told apart only by their summaries,
        /// common filter and scheme group.
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// 属性名:单据
            /// </summary>
            public const string KEY__Bill = "_Bill";
            /// <summary>
            /// 属性名:方案列表
            /// </summary>
            public const string KEY_FSchemeList = "FSchemeList";
            /// <summary>
            /// 属性名:SplitContainer
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";
            /// <summary>
            /// 属性名:Panel
            /// </summary>
            public const string KEY_FPanel = "FPanel";
            /// <summary>
            /// 属性名:确定
            /// </summary>
            public const string KEY_FBtnOK = "FBtnOK";
            /// <summary>
            /// 属性名:取消
            /// </summary>
            public const string KEY_FBtnCancel = "FBtnCancel";
            /// <summary>
            /// 属性名:FTab
            /// </summary>
            public const string KEY_FTab = "FTab";
            /// <summary>
            /// 属性名:自定义
            /// </summary>
            public const string KEY_FTab_Custom = "FTab_Custom";
            /// <summary>
            /// 属性名:通用筛选
            /// </summary>
            public const string KEY_FTab_P11 = "FTab_P11";
            /// <summary>
            /// 属性名:方案组
            /// </summary>
            public const string KEY_FTab_P21 = "FTab_P21";
            /// <summary>
            /// 属性名:FTab_P
            /// </summary>
            public const string KEY_FTab_P = "FTab_P";
            /// <summary>
            /// 属性名:分组
            /// </summary>
            public const string KEY_FTab_Group = "FTab_Group";
            /// <summary>
            /// 属性名:工具栏
            /// </summary>
            public const string KEY_Toolbar = "Toolbar";
            /// <summary>
            /// 属性名:FPanel1
            /// </summary>
            public const string KEY_FPanel1 = "FPanel1";
            /// <summary>
            /// 属性名:FFilterGrid
            /// </summary>
            public const string KEY_FFilterGrid = "FFilterGrid";
            // 设计时配置
            /// <summary>
            /// 属性名:排序设置
            /// </summary>
            public const string KEY_FSortSet = "FSortSet";
            /// <summary>
            /// 属性名:字段显示隐藏设置
            /// </summary>
            public const string KEY_FFieldShowHideSet = "FFieldShowHideSet";

            /// <summary>
            /// 属性名:FCustomPanel
            /// </summary>
            public const string KEY_FCustomPanel = "FCustomPanel";
            /// <summary>
            /// 属性名:FPanel2
            /// </summary>
            public const string KEY_FPanel2 = "FPanel2";
            /// <summary>
            /// 属性名:FSummarySet
            /// </summary>
            public const string KEY_FSummarySet = "FSummarySet";
            /// <summary>
            /// 属性名:FGropTitle1
            /// </summary>
            public const string KEY_FGropTitle1 = "FGropTitle1";
            /// <summary>
            /// 属性名:FGropTitle2
            /// </summary>
            public const string KEY_FGropTitle2 = "FGropTitle2";
            /// <summary>
            /// 属性名:FGropTitle3
            /// </summary>
            public const string KEY_FGropTitle3 = "FGropTitle3";
            /// <summary>
            /// 属性名:FGropTitle
            /// </summary>
            public const string KEY_FGropTitle = "FGropTitle";
        }
    }
}
