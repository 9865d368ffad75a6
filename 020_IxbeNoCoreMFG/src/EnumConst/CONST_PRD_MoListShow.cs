namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 未知。(PRD_MoListShow)生产订单展开呈现业务常量定义类。
    /// 动态表达式类型：1、ORM字段名（区分大小写）；2、ENTITY(实体)、SUB_ENTITY(子实体)、TABLE(表)；3、KEY_(Key值)
    /// 注意：完全按照实际的字段宿主去定义。
    /// </summary>
    public static class CONST_PRD_MoListShow
    {
        #region 实体:单据头
        /// <summary>
        /// 实体:单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 动态表达式类型:ENTITY
            /// 实体:单据头
            /// 表标识1
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// 动态表达式类型:ORM表名称
            /// 
            /// </summary>
            public const string ENTITY_ORM_K00505694 = "K00505694";
        }
        #endregion
        #region 表单控件:暂无

        /// <summary>
        /// 表单控件:暂无
        /// </summary>
        public static class CONST_FControl
        {

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:背景图控件
            /// </summary>
            public const string KEY__Bill = "_Bill";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:分割容器
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 按  钮:确认
            /// </summary>
            public const string KEY_FBtnOK = "FBTNOK";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 按  钮:取消
            /// </summary>
            public const string KEY_FBtnCanCel = "FBTNCANCEL";
        }
        #endregion
        #region 实体:分录
        /// <summary>
        /// 实体:分录
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            /// 动态表达式类型:ENTITY
            /// 实体:分录
            /// 实体标识
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";
            /// <summary>
            /// 动态表达式类型:ORM表名称
            /// 
            /// </summary>
            public const string ENTITY_ORM_PRD_SUB_Entity = "PRD_SUB_Entity";

            /// <summary>
            /// Form key of the entry row sequence number. No ORM constant is paired with it here.
            /// </summary>
            public const string KEY_FSeq = "FSeq";
            /// <summary>
            /// Form key of the selection checkbox on each listed line; its ORM property is
            /// ORM_IsSelected.
            /// </summary>
            public const string KEY_FIsSelected = "FIsSelected";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 是否选中
            /// </summary>
            public const string ORM_IsSelected = "IsSelected";
            /// <summary>
            /// Form key of the bill number column; its ORM property is ORM_BillNo.
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 单据编码
            /// </summary>
            public const string ORM_BillNo = "BillNo";
            /// <summary>
            /// Form key of the bill type column; its ORM property is ORM_BillType.
            /// </summary>
            public const string KEY_FBillType = "FBillType";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 单据类型
            /// </summary>
            public const string ORM_BillType = "BillType";
            /// <summary>
            /// Form key of the date column. The key is FDate, but its ORM property is named
            /// BillDate (ORM_BillDate), so the two names do not share a stem.
            /// </summary>
            public const string KEY_FDate = "FDate";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产日期
            /// </summary>
            public const string ORM_BillDate = "BillDate";
            /// <summary>
            /// Form key of the document status column; its ORM property is ORM_DocumentStatus.
            /// </summary>
            public const string KEY_FDocumentStatus = "FDocumentStatus";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 单据状态
            /// </summary>
            public const string ORM_DocumentStatus = "DocumentStatus";
            /// <summary>
            /// Form key of the product type column; its ORM property is ORM_ProductType.
            /// </summary>
            public const string KEY_FProductType = "FProductType";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 产品类型
            /// </summary>
            public const string ORM_ProductType = "ProductType";
            /// <summary>
            /// Form key of the product column. ORM_MaterialId reads the object and
            /// ORM_MaterialId_Id reads its id.
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 产品编码
            /// </summary>
            public const string ORM_MaterialId = "MaterialId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (MATERIALID)_(ID)
            /// </summary>
            public const string ORM_MaterialId_Id = "MaterialId_Id";
            /// <summary>
            /// Form key of the product name column; its ORM property is ORM_MaterialName.
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 产品名称
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";
            /// <summary>
            /// Form key of the specification column; its ORM property is ORM_Specification.
            /// </summary>
            public const string KEY_FSpecification = "FSpecification";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 规格型号
            /// </summary>
            public const string ORM_Specification = "Specification";
            /// <summary>
            /// Form key of the workshop column. ORM_WorkShopID reads the object and
            /// ORM_WorkShopID_Id reads its id.
            /// </summary>
            public const string KEY_FWorkShopID = "FWorkShopID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 车间
            /// </summary>
            public const string ORM_WorkShopID = "WorkShopID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (WORKSHOPID)_(ID)
            /// </summary>
            public const string ORM_WorkShopID_Id = "WorkShopID_Id";
            /// <summary>
            /// Form key of the product base unit column, paired with the quantity column FQty.
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 产品基本单位
            /// </summary>
            public const string ORM_UnitID = "UnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (UNIT)_(ID)
            /// </summary>
            public const string ORM_UnitID_Id = "UnitID_Id";
            /// <summary>
            /// Form key of the quantity column; its ORM property is ORM_Qty.
            /// </summary>
            public const string KEY_FQty = "FQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 数量
            /// </summary>
            public const string ORM_Qty = "Qty";
            /// <summary>
            /// Form key of the production status column; its ORM property is ORM_Status.
            /// </summary>
            public const string KEY_FStatus = "FStatus";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产状态
            /// </summary>
            public const string ORM_Status = "Status";
            /// <summary>
            /// Form key of the priority column; its ORM property is ORM_Priority.
            /// </summary>
            public const string KEY_FPriority = "FPriority";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 优先级
            /// </summary>
            public const string ORM_Priority = "Priority";
            /// <summary>
            /// Form key of the production order entry internal id. With FMOID, it identifies the
            /// order line behind each row.
            /// </summary>
            public const string KEY_FMoEntryID = "FMoEntryID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单分录内码
            /// </summary>
            public const string ORM_MoEntryID = "MoEntryID";
            /// <summary>
            /// Form key of the order line sequence; its ORM property is ORM_MOENTRYSEQ.
            /// </summary>
            public const string KEY_FMOENTRYSEQ = "FMOENTRYSEQ";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 序号
            /// </summary>
            public const string ORM_MOENTRYSEQ = "MOENTRYSEQ";
            /// <summary>
            /// Form key of the production order internal id; its ORM property is ORM_MOID.
            /// </summary>
            public const string KEY_FMOID = "FMOID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单内码
            /// </summary>
            public const string ORM_MOID = "MOID";
            /// <summary>
            /// Form key of the bill type internal id. It is kept separately from the FBillType
            /// column above.
            /// </summary>
            public const string KEY_FBILLTYPEID = "FBILLTYPEID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 单据类型内码
            /// </summary>
            public const string ORM_BILLTYPEID = "BILLTYPEID";
        }
        #endregion

        #region 单据工具栏 (FMenuBill)
        /// <summary>
        /// 动态表达式类型:Key值
        /// 单据工具栏 (FMenuBill)
        /// </summary>
        public static class CONST_FMenuBill
        {

            /// <summary>
            /// 动态表达式类型:Key值
            /// 界面公共工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 刷新
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 退出
            /// </summary>
            public const string KEY_tbExit = "tbExit";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 过滤
            /// </summary>
            public const string KEY_tbFilter = "tbFilter";
        }
        #endregion
    }
}
