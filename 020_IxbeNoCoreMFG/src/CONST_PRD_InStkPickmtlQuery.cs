using Kingdee.BOS;

/// <summary> 常量集 </summary>
public static class CONST_PRD_InStkPickmtlQuery
{
    /// <summary> 单据头 </summary>
    public static class CONST_FBillHead
    {
        /// <summary> 导出界面中，单据头对应的Key </summary>
        public const string ENTITY_FBillHead = "FBillHead";
        /// <summary> 数据源ID </summary> 
        public const string ENTITY_ORM_K00505694 = "K00505694";
        /// <summary> 生产组织 </summary> 
        public const string KEY_FPrdOrgId = "FPrdOrgId";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_PrdOrgId = "PrdOrgId";
        /// <summary> 数据包属性 </summary> 
        public const string ORM_PrdOrgId_Id = "PrdOrgId_Id"; // 数据包属性
        /// <summary> 生产订单编号 </summary> 
        public const string KEY_FMONumber = "FMONumber";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MONumber = "MONumber";
        /// <summary> 关账日期 </summary> 
        public const string KEY_FBeginInStkDate = "FBeginInStkDate";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_BeginInStkDate = "BeginInStkDate";
        /// <summary> 生产车间 </summary> 
        public const string KEY_FWorkShopID = "FWorkShopID";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_WorkShopId = "WorkShopId";
        /// <summary> 数据包属性 </summary> 
        public const string ORM_WorkShopId_Id = "WorkShopId_Id"; 
        /// <summary> 物料范围 </summary> 
        public const string KEY_FMaterialIdSCop = "FMaterialIdSCop";
        /// <summary> 单据体上属性 </summary>
        public const string ORM_MaterialIdScop = "MaterialIdScop";
        /// <summary> 数据包属性 </summary>
        public const string ORM_MaterialIdScop_Id = "MaterialIdScop_Id";
        /// <summary> 截至日期 </summary>
        public const string KEY_FEndInStkDate= "FEndInStkDate";
        /// <summary> 单据体上属性 </summary>
        public const string ORM_EndInStkDate = "EndInStkDate";
        /// <summary> 领料表达式 </summary>
        public const string KEY_FPickMtlExp = "FPickMtlExp";
        /// <summary> 单据体上属性 </summary>
        public const string ORM_PickMtlExp = "PickMtlExp";
        /// <summary> 控制项目 </summary>
        public const string KEY_FCtrlItem = "FCtrlItem";
        /// <summary> 单据体上属性 </summary>
        public const string ORM_CtrlItem = "CtrlItem";
        /// <summary> 查询界面是否显示已关闭的数据 </summary>
        public const string KEY_FIsShowClosed = "FIsShowClosed";
        /// <summary> 单据体上属性 </summary>
        public const string ORM_FIsShowClosed = "FIsShowClosed";
    }
    /// <summary> 多单据容器中，相关分组Key值 </summary>
    public static class CONST_FControl
    {
        /// <summary> 单据界面 </summary> 
        public const string KEY__Bill = "_Bill";
        /// <summary> 首层容器(就是strFieldNameFPanel) </summary>
        public const string KEY_FPanel = "FPanel";
        /// <summary> 二层拆分容器 </summary>
        public const string KEY_FSpliteContainer = "FSpliteContainer";
        /// <summary> 标题 </summary>
        public const string KEY_FPanelTitle = "FPanelTitle";
        /// <summary> 左分组 </summary>
        public const string KEY_FPanelList = "FPanelList";
        /// <summary> 右分组 </summary>
        public const string KEY_FTab = "FTab";
        /// <summary> 右侧上分组TabPage(弃用) </summary>
        public const string KEY_FTab_P = "FTab_P";
        /// <summary> 右侧下分组TabPage(弃用) </summary>
        public const string KEY_FTab_P1 = "FTab_P1";
    }
    /// <summary> 生产订单信息 </summary>
    public static class CONST_FMOEntryList
    {
        /// <summary> 导出界面中，生产订单信息对应的Key </summary>
        public const string ENTITY_FMOEntryList = "FMOEntryList";
        /// <summary> 数据源ID K1c187bac</summary> 
        public const string ENTITY_ORM_K1c187bac = "K1c187bac";
        /// <summary> 生产订单号 </summary> 
        public const string KEY_FMOBILLNO = "FMOBILLNO";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MOBILLNO = "MOBILLNO";
        /// <summary> 生产订单行号 </summary> 
        public const string KEY_FMOENTRYSEQ = "FMOENTRYSEQ";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MOENTRYSEQ = "MOENTRYSEQ";
        /// <summary> 订单状态 </summary> 
        public const string KEY_FStatus = "FStatus";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_Status = "Status";
        /// <summary> 物料名称 </summary> 
        public const string KEY_FMATERIALID = "FMATERIALID";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MATERIALID = "MATERIALID";
        /// <summary> 数据包属性 </summary> 
        public const string ORM_MATERIALID_Id = "MATERIALID_Id";
        /// <summary> 物料名称 </summary> 
        public const string KEY_FMaterialName = "FMaterialName";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MaterialName = "MaterialName";
        /// <summary> 规格型号 </summary> 
        public const string KEY_FMATERIALMODEL = "FMATERIALMODEL";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MATERIALMODEL = "MATERIALMODEL";
        /// <summary> 单位(主)</summary> 
        public const string KEY_FPRDUnitID = "FPRDUnitID";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_PRDUnitID = "PRDUnitID";
        /// <summary> 数据包属性 </summary> 
        public const string ORM_PRDUnitID_Id = "PRDUnitID_Id";
        /// <summary> 生产数量(主)</summary> 
        public const string KEY_FPLANQTY = "FPLANQTY";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_PLANQTY = "PLANQTY";
        /// <summary> 期初入库数量(主)</summary> 
        public const string KEY_FIniInStockQty = "FIniInStockQty";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_IniInStockQty = "IniInStockQty";
        /// <summary> 期初累计领料数量(主)</summary> 
        public const string KEY_FIniPickMtlQty = "FIniPickMtlQty";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_IniPickMtlQty = "IniPickMtlQty";
        /// <summary> 完工入库数量(主)</summary> 
        public const string KEY_FCpInStockQty = "FCpInStockQty";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_CpInStockQty = "CpInStockQty";
        /// <summary> 累计领料数量(主)</summary> 
        public const string KEY_FCPPickMtlQty = "FCPPickMtlQty";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_CPPickMtlQty = "CPPickMtlQty";
        /// <summary> 是否已领料</summary> 
        public const string KEY_FPickMtlFlag = "FPickMtlFlag";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_PickMtlFlag = "PickMtlFlag";
        /// <summary> 主订单行ID </summary> 
        public const string KEY_FMainMoEntryID = "FMainMoEntryID";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MainMoEntryID = "MainMoEntryID";
    }
    /// <summary> 菜单 </summary>
    public static class CONST_FMenuBill
    {
        /// <summary> 工具栏KEY </summary> 
        public const string KEY_ToolBar = "ToolBar";
        /// <summary> 刷新菜单 </summary> 
        public const string KEY_tbRefresh = "tbRefresh";
        /// <summary> 导出EXCEL菜单 </summary> 
        public const string KEY_tbExport = "tbExport";
        /// <summary> 退出菜单 </summary>
        public const string KEY_tbExit = "tbExit";
    }
    /// <summary> 生产订单子项信息 </summary>
    public static class CONST_FMoEntryChildList
    {
        /// <summary> 导出界面中，生产订单子项信息对应的Key </summary>
        public const string ENTITY_FMoEntryChildList = "FMoEntryChildList";
        /// <summary> 数据源ID </summary> 
        public const string ENTITY_ORM_K2d57719e = "K2d57719e";
        /// <summary> 序号 </summary>
        public const string KEY_FDetailID = "FDetailID";
        /// <summary> 生产订单编号 </summary> 
        public const string KEY_FMOBILLNOChild = "FMOBILLNOChild";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MOBILLNOChild = "MOBILLNOChild";
        /// <summary> 序列号 </summary> 
        public const string KEY_FMOENTRYSEQChild = "FMOENTRYSEQChild";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MOENTRYSEQChild = "MOENTRYSEQChild";
        /// <summary> 物料名称 </summary> 
        public const string KEY_FMaterialIdChild = "FMaterialIdChild";
        /// <summary> 单据体上属性 </summary>
        public const string ORM_MaterialIdChild = "MaterialIdChild";
        /// <summary> 数据包属性 </summary>
        public const string ORM_MaterialIdChild_Id = "MaterialIdChild_Id";
        /// <summary> 物料名称 </summary> 
        public const string KEY_FMATERIALNAMEChild = "FMATERIALNAMEChild";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MATERIALNAMEChild = "MATERIALNAMEChild";
        /// <summary> 规格型号 </summary> 
        public const string KEY_FMATERIALMODELChild = "FMATERIALMODELChild";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_MATERIALMODELChild = "MATERIALMODELChild";
        /// <summary> 分子 </summary> 
        public const string KEY_FNUMERATOR = "FNUMERATOR";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_NUMERATOR = "NUMERATOR";
        /// <summary> 分母 </summary> 
        public const string KEY_FDENOMINATOR = "FDENOMINATOR";
        /// <summary> 单据体上属性 </summary>
        public const string ORM_DENOMINATOR = "DENOMINATOR";
        /// <summary> 单位 </summary> 
        public const string KEY_FUnitID = "FUnitID";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_UnitID = "UnitID";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_UnitID_Id = "UnitID_Id";
        /// <summary> 领料方式 </summary> 
        public const string KEY_FIssueType = "FIssueType";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_IssueType = "IssueType";
        /// <summary> 是否为关键件 </summary> 
        public const string KEY_FIsKeyComponent = "FIsKeyComponent";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_IsKeyComponent = "IsKeyComponent";
        /// <summary> 期初累计领料数量(子)</summary> 
        public const string KEY_FIniPickMtlChildQty = "FIniPickMtlChildQty";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_IniPickMtlChildQty = "IniPickMtlChildQty";
        /// <summary> 累计领料数量(子)</summary> 
        public const string KEY_FCPPickMtlChildQty = "FCPPickMtlChildQty";
        /// <summary> 单据体上属性 </summary> 
        public const string ORM_CPPickMtlChildQty = "CPPickMtlChildQty";
        /// <summary> 累计领料批定率(%)</summary>
        public const string KEY_FCPPickMtlKnot = "FCPPickMtlKnot";
        /// <summary> 单据体上属性 </summary>
        public const string ORM_CPPickMtlKnot = "CPPickMtlKnot";
    }
}
