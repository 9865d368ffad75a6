namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 首选检索。(PRD_MOVEMTRL)工单领料转移单业务常量定义类。
    /// 动态表达式类型：1、ORM字段名（区分大小写）；2、ENTITY(实体)、SUB_ENTITY(子实体)、TABLE(表)；3、KEY_(Key值)
    /// 注意：完全按照实际的字段宿主去定义。
    /// </summary>
    public static class CONST_PRD_MOVEMTRL
    {
        /// <summary>
        /// 动态表达式类型:Key值
        /// 表单标识1
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";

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
            public const string ENTITY_ORM_PRD_MOVEMTRL = "PRD_MOVEMTRL";
            /// <summary>
            /// 动态表达式类型:SQL表名称
            /// 
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_MOVEMTRL = "T_PRD_MOVEMTRL";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 内码
            /// 主键 不参与操作
            /// </summary>
            public const string KEY_FID = "FID";
            /// <summary>
            /// Form key of the bill number field; its ORM property name is the ORM_BillNo constant
            /// below. Use this key for form and model calls, and the ORM name when reading the
            /// entity's data object; ORM names are case-sensitive.
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 单据编号
            /// </summary>
            public const string ORM_BillNo = "BillNo";
            /// <summary>
            /// Form key of the bill type field. It has two ORM names: ORM_BillType for the
            /// referenced object and ORM_BillType_Id for its id value.
            /// </summary>
            public const string KEY_FBillType = "FBillType";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 单据类型
            /// </summary>
            public const string ORM_BillType = "BillType";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (BILLTYPE)_(ID)
            /// </summary>
            public const string ORM_BillType_Id = "BillType_Id";
            /// <summary>
            /// Form key of the bill date field; its ORM property is ORM_Date.
            /// </summary>
            public const string KEY_FDate = "FDate";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 日期
            /// </summary>
            public const string ORM_Date = "Date";
            /// <summary>
            /// Form key of the production organization field. ORM_PrdOrgId reads the referenced
            /// object and ORM_PrdOrgId_Id reads its id value.
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产组织
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (PRDORGID)_(ID)
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";
            /// <summary>
            /// Form key of the workshop header field. Keys and ORM names in this class keep the
            /// upper-case spelling the form defines, so match it exactly when reading ORM
            /// properties.
            /// </summary>
            public const string KEY_FWORKSHOPID = "FWORKSHOPID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 车间
            /// </summary>
            public const string ORM_WORKSHOPID = "WORKSHOPID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (WORKSHOPID)_(ID)
            /// </summary>
            public const string ORM_WORKSHOPID_Id = "WORKSHOPID_Id";
            /// <summary>
            /// Form key of the business type field on the header; its ORM property is
            /// ORM_BUSINESSTYPE.
            /// </summary>
            public const string KEY_FBUSINESSTYPE = "FBUSINESSTYPE";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 业务类型
            /// </summary>
            public const string ORM_BUSINESSTYPE = "BUSINESSTYPE";
            /// <summary>
            /// Form key of the move-out method field on the header; its ORM property is
            /// ORM_MOVEOUTTYPE.
            /// </summary>
            public const string KEY_FMOVEOUTTYPE = "FMOVEOUTTYPE";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 转出方式
            /// </summary>
            public const string ORM_MOVEOUTTYPE = "MOVEOUTTYPE";
            /// <summary>
            /// Form key of the move-in method field on the header; its ORM property is
            /// ORM_MOVEINTYPE.
            /// </summary>
            public const string KEY_FMOVEINTYPE = "FMOVEINTYPE";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 转入方式
            /// </summary>
            public const string ORM_MOVEINTYPE = "MOVEINTYPE";
            /// <summary>
            /// Form key of the document status field; its ORM property is ORM_DocumentStatus.
            /// </summary>
            public const string KEY_FDocumentStatus = "FDocumentStatus";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 单据状态
            /// </summary>
            public const string ORM_DocumentStatus = "DocumentStatus";
            /// <summary>
            /// Form key of the remark field; its ORM property is ORM_Description.
            /// </summary>
            public const string KEY_FDescription = "FDescription";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 备注
            /// </summary>
            public const string ORM_Description = "Description";
            /// <summary>
            /// Form key of the creator field. ORM_CreatorId reads the user object and
            /// ORM_CreatorId_Id reads its id.
            /// </summary>
            public const string KEY_FCreatorId = "FCreatorId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 创建人
            /// </summary>
            public const string ORM_CreatorId = "CreatorId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (CREATORID)_(ID)
            /// </summary>
            public const string ORM_CreatorId_Id = "CreatorId_Id";
            /// <summary>
            /// Form key of the creation date field; its ORM property is ORM_CreateDate.
            /// </summary>
            public const string KEY_FCreateDate = "FCreateDate";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 创建日期
            /// </summary>
            public const string ORM_CreateDate = "CreateDate";
            /// <summary>
            /// Form key of the modifier field. ORM_ModifierId reads the user object and
            /// ORM_ModifierId_Id reads its id.
            /// </summary>
            public const string KEY_FModifierId = "FModifierId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 修改人
            /// </summary>
            public const string ORM_ModifierId = "ModifierId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (MODIFIERID)_(ID)
            /// </summary>
            public const string ORM_ModifierId_Id = "ModifierId_Id";
            /// <summary>
            /// Form key of the modification date field; its ORM property is ORM_ModifyDate.
            /// </summary>
            public const string KEY_FModifyDate = "FModifyDate";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 修改日期
            /// </summary>
            public const string ORM_ModifyDate = "ModifyDate";
            /// <summary>
            /// Form key of the approver field. ORM_ApproverId reads the user object and
            /// ORM_ApproverId_Id reads its id.
            /// </summary>
            public const string KEY_FApproverId = "FApproverId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 审核人
            /// </summary>
            public const string ORM_ApproverId = "ApproverId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (APPROVERID)_(ID)
            /// </summary>
            public const string ORM_ApproverId_Id = "ApproverId_Id";
            /// <summary>
            /// Form key of the approval date field; its ORM property is ORM_ApproveDate.
            /// </summary>
            public const string KEY_FApproveDate = "FApproveDate";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 审核日期
            /// </summary>
            public const string ORM_ApproveDate = "ApproveDate";
            /// <summary>
            /// Form key of the header field for the number of sets to move; its ORM property is
            /// ORM_MOVESETQTY.
            /// </summary>
            public const string KEY_FMOVESETQTY = "FMOVESETQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 转移套数
            /// </summary>
            public const string ORM_MOVESETQTY = "MOVESETQTY";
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
            /// 界面加水印图
            /// </summary>
            public const string KEY_FWaterMark = "FWaterMark";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 表格:页签
            /// </summary>
            public const string KEY_FTab = "FTab";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:标签页
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 表格:页签
            /// </summary>
            public const string KEY_FTab1 = "FTab1";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:标签页
            /// </summary>
            public const string KEY_FTab1_P0 = "FTab1_P0";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:标签页1
            /// </summary>
            public const string KEY_FTab1_P1 = "FTab1_P1";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:分割容器
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:标签页
            /// </summary>
            public const string KEY_FTab_PPBOM = "FTab_PPBOM";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:标签页
            /// </summary>
            public const string KEY_FTab_P1 = "FTab_P1";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:工具栏
            /// </summary>
            public const string KEY_Toolbar = "Toolbar";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 表格:工具栏
            /// </summary>
            public const string KEY_Toolbar1 = "Toolbar1";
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
            public const string ENTITY_ORM_Entity = "Entity";
            /// <summary>
            /// 动态表达式类型:SQL表名称
            /// 
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_MOVEMTRLENTRY = "T_PRD_MOVEMTRLENTRY";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分录内码
            /// 主键 不参与操作
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";
            /// <summary>
            /// Form key of the entry row sequence number. No ORM constant is paired with it here.
            /// </summary>
            public const string KEY_FSeq = "FSeq";
            /// <summary>
            /// Form key of the row type field on the entry; its ORM property is ORM_ROWTYPE.
            /// </summary>
            public const string KEY_FROWTYPE = "FROWTYPE";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 行类型
            /// </summary>
            public const string ORM_ROWTYPE = "ROWTYPE";
            /// <summary>
            /// Form key of the production order number on each entry row; its ORM property is
            /// ORM_MOBILLNO.
            /// </summary>
            public const string KEY_FMOBILLNO = "FMOBILLNO";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单编号
            /// </summary>
            public const string ORM_MOBILLNO = "MOBILLNO";
            /// <summary>
            /// Form key of the production order line sequence on each entry row; its ORM property
            /// is ORM_MOENTRYSEQ.
            /// </summary>
            public const string KEY_FMOENTRYSEQ = "FMOENTRYSEQ";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单行号
            /// </summary>
            public const string ORM_MOENTRYSEQ = "MOENTRYSEQ";
            /// <summary>
            /// Form key of the product field on the entry. ORM_MATERIALID reads the material object
            /// and ORM_MATERIALID_Id reads its id.
            /// </summary>
            public const string KEY_FMATERIALID = "FMATERIALID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 产品
            /// </summary>
            public const string ORM_MATERIALID = "MATERIALID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (MATERIALID)_(ID)
            /// </summary>
            public const string ORM_MATERIALID_Id = "MATERIALID_Id";
            /// <summary>
            /// Form key of the product name shown on the entry; its ORM property is
            /// ORM_MaterialName.
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 产品名称
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";
            /// <summary>
            /// Form key of the product specification shown on the entry; its ORM property is
            /// ORM_Specification.
            /// </summary>
            public const string KEY_FSpecification = "FSpecification";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 产品规格型号
            /// </summary>
            public const string ORM_Specification = "Specification";
            /// <summary>
            /// Form key of the child material field. ORM_MATERIALCHILDID reads the object and
            /// ORM_MATERIALCHILDID_Id reads its id.
            /// </summary>
            public const string KEY_FMATERIALCHILDID = "FMATERIALCHILDID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 子项物料
            /// </summary>
            public const string ORM_MATERIALCHILDID = "MATERIALCHILDID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (MATERIAL)_(ID)
            /// </summary>
            public const string ORM_MATERIALCHILDID_Id = "MATERIALCHILDID_Id";
            /// <summary>
            /// Form key of the child material name; its ORM property is ORM_MaterialName2.
            /// </summary>
            public const string KEY_FMaterialName2 = "FMaterialName2";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 子项物料名称
            /// </summary>
            public const string ORM_MaterialName2 = "MaterialName2";
            /// <summary>
            /// Form key of the child material specification; its ORM property is
            /// ORM_SpecificationChild.
            /// </summary>
            public const string KEY_FSpecificationChild = "FSpecificationChild";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 子项物料规格型号
            /// </summary>
            public const string ORM_SpecificationChild = "SpecificationChild";
            /// <summary>
            /// Form key of the unit field. Quantities without the BASE prefix in this entity are
            /// paired with this unit.
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 单位
            /// </summary>
            public const string ORM_UnitID = "UnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (UNIT)_(ID)
            /// </summary>
            public const string ORM_UnitID_Id = "UnitID_Id";
            /// <summary>
            /// Form key of the required quantity in the unit above. FBASEMUSTQTY holds the same
            /// measure in the base unit.
            /// </summary>
            public const string KEY_FMUSTQTY = "FMUSTQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 应领数量
            /// </summary>
            public const string ORM_MUSTQTY = "MUSTQTY";
            /// <summary>
            /// Form key of the picked quantity in the unit above. FBASEPICKEDQTY holds the
            /// base-unit counterpart.
            /// </summary>
            public const string KEY_FPICKEDQTY = "FPICKEDQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 已领数量
            /// </summary>
            public const string ORM_PICKEDQTY = "PICKEDQTY";
            /// <summary>
            /// Form key of the returned quantity in the unit above. FBASERETURNQTY holds the
            /// base-unit counterpart.
            /// </summary>
            public const string KEY_FRETURNQTY = "FRETURNQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 已退库数量
            /// </summary>
            public const string ORM_RETURNQTY = "RETURNQTY";
            /// <summary>
            /// Form key of the work-in-process quantity in the unit above. FBASEWIPQTY holds the
            /// base-unit counterpart.
            /// </summary>
            public const string KEY_FWIPQTY = "FWIPQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 在制量
            /// </summary>
            public const string ORM_WIPQTY = "WIPQTY";
            /// <summary>
            /// Form key of the movable quantity in the unit above. FBASECANMOVEQTY holds the
            /// base-unit counterpart.
            /// </summary>
            public const string KEY_FCANMOVEQTY = "FCANMOVEQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 可转移数量
            /// </summary>
            public const string ORM_CANMOVEQTY = "CANMOVEQTY";
            /// <summary>
            /// Form key of the quantity to move in the unit above. FBASEMOVEQTY holds the base-unit
            /// counterpart.
            /// </summary>
            public const string KEY_FMOVEQTY = "FMOVEQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 转移数量
            /// </summary>
            public const string ORM_MOVEQTY = "MOVEQTY";
            /// <summary>
            /// Form key of the production order internal id on the entry; its ORM property is
            /// ORM_MOID.
            /// </summary>
            public const string KEY_FMOID = "FMOID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单内码
            /// </summary>
            public const string ORM_MOID = "MOID";
            /// <summary>
            /// Form key of the production order entry internal id; its ORM property is
            /// ORM_MOENTRYID.
            /// </summary>
            public const string KEY_FMOENTRYID = "FMOENTRYID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单分录内码
            /// </summary>
            public const string ORM_MOENTRYID = "MOENTRYID";
            /// <summary>
            /// Form key of the PPBOM bill number field on the entry; its ORM property is
            /// ORM_PPBOMBILLNO.
            /// </summary>
            public const string KEY_FPPBOMBILLNO = "FPPBOMBILLNO";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 空
            /// </summary>
            public const string ORM_PPBOMBILLNO = "PPBOMBILLNO";
            /// <summary>
            /// Form key of the PPBOM id field on the entry; its ORM property is ORM_PPBOMID.
            /// </summary>
            public const string KEY_FPPBOMID = "FPPBOMID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 空
            /// </summary>
            public const string ORM_PPBOMID = "PPBOMID";
            /// <summary>
            /// Form key of the PPBOM entry id field on the entry; its ORM property is
            /// ORM_PPBOMENTRYID.
            /// </summary>
            public const string KEY_FPPBOMENTRYID = "FPPBOMENTRYID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 空
            /// </summary>
            public const string ORM_PPBOMENTRYID = "PPBOMENTRYID";
            /// <summary>
            /// Form key of the PPBOM entry sequence field on the entry; its ORM property is
            /// ORM_PPBOMENTRYSEQ.
            /// </summary>
            public const string KEY_FPPBOMENTRYSEQ = "FPPBOMENTRYSEQ";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 空
            /// </summary>
            public const string ORM_PPBOMENTRYSEQ = "PPBOMENTRYSEQ";
            /// <summary>
            /// Form key of the pick bill number field; its ORM property is ORM_PICKBILLNO.
            /// </summary>
            public const string KEY_FPICKBILLNO = "FPICKBILLNO";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 作废-领料单编号弃用
            /// </summary>
            public const string ORM_PICKBILLNO = "PICKBILLNO";
            /// <summary>
            /// Form key of the pick material field; its ORM property is ORM_PICKMTRLID.
            /// </summary>
            public const string KEY_FPICKMTRLID = "FPICKMTRLID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 作废-领料产品弃用
            /// </summary>
            public const string ORM_PICKMTRLID = "PICKMTRLID";
            /// <summary>
            /// Form key of the return bill number field; its ORM property is ORM_RETURNBILLNO.
            /// </summary>
            public const string KEY_FRETURNBILLNO = "FRETURNBILLNO";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 作废-退库单编号弃用
            /// </summary>
            public const string ORM_RETURNBILLNO = "RETURNBILLNO";
            /// <summary>
            /// Form key of the return material field; its ORM property is ORM_RETURNMTRLID.
            /// </summary>
            public const string KEY_FRETURNMTRLID = "FRETURNMTRLID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 作废-退库产品弃用
            /// </summary>
            public const string ORM_RETURNMTRLID = "RETURNMTRLID";
            /// <summary>
            /// Form key of the base unit field. All BASE-prefixed quantities in this entity are
            /// measured in this unit.
            /// </summary>
            public const string KEY_FBASEUNITID = "FBASEUNITID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 基本单位
            /// </summary>
            public const string ORM_BASEUNITID = "BASEUNITID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (BASEUNIT)_(ID)
            /// </summary>
            public const string ORM_BASEUNITID_Id = "BASEUNITID_Id";
            /// <summary>
            /// Form key of the required quantity in the base unit; its ORM property is
            /// ORM_BASEMUSTQTY.
            /// </summary>
            public const string KEY_FBASEMUSTQTY = "FBASEMUSTQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 应领基本数量
            /// </summary>
            public const string ORM_BASEMUSTQTY = "BASEMUSTQTY";
            /// <summary>
            /// Form key of the picked quantity in the base unit; its ORM property is
            /// ORM_BASEPICKEDQTY.
            /// </summary>
            public const string KEY_FBASEPICKEDQTY = "FBASEPICKEDQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 已领基本数量
            /// </summary>
            public const string ORM_BASEPICKEDQTY = "BASEPICKEDQTY";
            /// <summary>
            /// Form key of the returned quantity in the base unit; its ORM property is
            /// ORM_BASERETURNQTY.
            /// </summary>
            public const string KEY_FBASERETURNQTY = "FBASERETURNQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 已退库基本数量
            /// </summary>
            public const string ORM_BASERETURNQTY = "BASERETURNQTY";
            /// <summary>
            /// Form key of the work-in-process quantity in the base unit; its ORM property is
            /// ORM_BASEWIPQTY.
            /// </summary>
            public const string KEY_FBASEWIPQTY = "FBASEWIPQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 在制基本数量
            /// </summary>
            public const string ORM_BASEWIPQTY = "BASEWIPQTY";
            /// <summary>
            /// Form key of the movable quantity in the base unit; its ORM property is
            /// ORM_BASECANMOVEQTY.
            /// </summary>
            public const string KEY_FBASECANMOVEQTY = "FBASECANMOVEQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 可转移基本数量
            /// </summary>
            public const string ORM_BASECANMOVEQTY = "BASECANMOVEQTY";
            /// <summary>
            /// Form key of the quantity to move in the base unit; its ORM property is
            /// ORM_BASEMOVEQTY.
            /// </summary>
            public const string KEY_FBASEMOVEQTY = "FBASEMOVEQTY";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 转移基本数量
            /// </summary>
            public const string ORM_BASEMOVEQTY = "BASEMOVEQTY";
            /// <summary>
            /// Form key of the parent row identifier. Together with FROWID below, it links an entry
            /// row to the row it belongs under.
            /// </summary>
            public const string KEY_FPARENTROWID = "FPARENTROWID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 父行标识
            /// </summary>
            public const string ORM_PARENTROWID = "PARENTROWID";
            /// <summary>
            /// Form key of the row identifier that FPARENTROWID values refer to; its ORM property
            /// is ORM_ROWID.
            /// </summary>
            public const string KEY_FROWID = "FROWID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 行标识
            /// </summary>
            public const string ORM_ROWID = "ROWID";
            /// <summary>
            /// Form key of the source bill type on the entry; its ORM property is
            /// ORM_SourceBillType.
            /// </summary>
            public const string KEY_FSourceBillType = "FSourceBillType";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 来源单据类型
            /// </summary>
            public const string ORM_SourceBillType = "SourceBillType";
            /// <summary>
            /// Form key of the source bill number on the entry; its ORM property is
            /// ORM_SourceBillNo.
            /// </summary>
            public const string KEY_FSourceBillNo = "FSourceBillNo";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 来源单据编号
            /// </summary>
            public const string ORM_SourceBillNo = "SourceBillNo";
        }
        #endregion
        #region 实体:分录联接信息子实体
        /// <summary>
        /// 实体:分录联接信息子实体
        /// </summary>
        public static class CONST_FEntity_Link
        {
            /// <summary>
            /// 动态表达式类型:SUB_ENTITY
            /// 实体:分录联接信息子实体
            /// 实体标识
            /// </summary>
            public const string ENTITY_FEntity_Link = "FEntity_Link";
            /// <summary>
            /// 动态表达式类型:ORM表名称
            /// 
            /// </summary>
            public const string ENTITY_ORM_FEntity_Link = "FEntity_Link";
            /// <summary>
            /// 动态表达式类型:SQL表名称
            /// 
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_MOVEMTRLENTRY_LK = "T_PRD_MOVEMTRLENTRY_LK";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 联接表内码
            /// 主键 不参与操作
            /// </summary>
            public const string KEY_FLinkId = "FLinkId";
            /// <summary>
            /// 动态表达式类型:Key值
            /// 子实体Key
            /// </summary>
            public const string KEY_FEntity_Link_FFlowId = "FEntity_Link_FFlowId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 流程内码
            /// </summary>
            public const string ORM_FlowId = "FlowId";
            /// <summary>
            /// 动态表达式类型:Key值
            /// 子实体Key
            /// </summary>
            public const string KEY_FEntity_Link_FFlowLineId = "FEntity_Link_FFlowLineId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 流程线内码
            /// </summary>
            public const string ORM_FlowLineId = "FlowLineId";
            /// <summary>
            /// 动态表达式类型:Key值
            /// 子实体Key
            /// </summary>
            public const string KEY_FEntity_Link_FRuleId = "FEntity_Link_FRuleId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 转换规则
            /// </summary>
            public const string ORM_RuleId = "RuleId";
            /// <summary>
            /// 动态表达式类型:Key值
            /// 子实体Key
            /// </summary>
            public const string KEY_FEntity_Link_FSTableId = "FEntity_Link_FSTableId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 来源单据内码
            /// </summary>
            public const string ORM_STableId = "STableId";
            /// <summary>
            /// 动态表达式类型:Key值
            /// 子实体Key
            /// </summary>
            public const string KEY_FEntity_Link_FSTableName = "FEntity_Link_FSTableName";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 来源单据类型
            /// </summary>
            public const string ORM_STableName = "STableName";
            /// <summary>
            /// 动态表达式类型:Key值
            /// 子实体Key
            /// </summary>
            public const string KEY_FEntity_Link_FSBillId = "FEntity_Link_FSBillId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 来源单据内码
            /// </summary>
            public const string ORM_SBillId = "SBillId";
            /// <summary>
            /// 动态表达式类型:Key值
            /// 子实体Key
            /// </summary>
            public const string KEY_FEntity_Link_FSId = "FEntity_Link_FSId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 来源单据行内码
            /// </summary>
            public const string ORM_SId = "SId";
        }
        #endregion

        #region 单据工具栏(FMenuBill)
        /// <summary>
        /// 动态表达式类型:Key值
        /// 单据工具栏(FMenuBill)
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
            /// 关闭
            /// </summary>
            public const string KEY_tbClose = "tbClose";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-保存
            /// </summary>
            public const string KEY_tbSplitSave = "tbSplitSave";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 保存
            /// </summary>
            public const string KEY_tbSave = "tbSave";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 暂存
            /// </summary>
            public const string KEY_tbSaveTemp = "tbSaveTemp";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 附件
            /// </summary>
            public const string KEY_tbAccessory = "tbAccessory";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-上翻页
            /// </summary>
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 上翻页
            /// </summary>
            public const string KEY_tbPrevious = "tbPrevious";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 首页
            /// </summary>
            public const string KEY_tbFirst = "tbFirst";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-下翻页
            /// </summary>
            public const string KEY_tbSplitNext = "tbSplitNext";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 下翻页
            /// </summary>
            public const string KEY_tbNext = "tbNext";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 尾页
            /// </summary>
            public const string KEY_tbLast = "tbLast";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-新增
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 新增
            /// </summary>
            public const string KEY_tbNew = "tbNew";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 复制
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 视图共享
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 列表
            /// </summary>
            public const string KEY_tbCallList = "tbCallList";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-关联查询
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-业务操作
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-业务查询
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 审批流图
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 选项列表
            /// </summary>
            public const string KEY_tbOptionList = "tbOptionList";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印设置
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮之间的分隔符Id
            /// </summary>
            public const string KEY_PSeperator_999_5 = "PSeperator_999_5";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印单据
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印预览
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 独立按钮之间的分隔符Id
            /// </summary>
            public const string KEY_PSeperator_5 = "PSeperator_5";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮之间的分隔符Id
            /// </summary>
            public const string KEY_PSeperator_995 = "PSeperator_995";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 下载附件
            /// 实体菜单
            /// </summary>
            public const string KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 在线查看附件.PDF  EXCEL WORK Text
            /// 实体菜单
            /// </summary>
            public const string KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-提交
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-审核
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 审核
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 驳回
            /// </summary>
            public const string KEY_tbReject = "tbReject";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 提交
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 撤销分配
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 跟踪所有流程
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 流程相关参数
            /// </summary>
            public const string KEY_tbPara = "tbPara";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 菜单分隔符
            /// </summary>
            public const string KEY_Seperator_1 = "Seperator_1";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 更多操作
            /// </summary>
            public const string KEY_tbOption = "tbOption";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮之间的分隔符Id
            /// </summary>
            public const string KEY_PSeperator_999_1 = "PSeperator_999_1";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 拉式生成
            /// 操作菜单
            /// </summary>
            public const string KEY_tbPull = "tbPull";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 推式生成
            /// </summary>
            public const string KEY_tbPush = "tbPush";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 上查
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 下查
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 关联查询菜单分隔符
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 跟踪
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";
        }
        #endregion
        #region 列表菜单菜单(FMenuList)
        /// <summary>
        /// 动态表达式类型:Key值
        /// 列表菜单菜单(FMenuList)
        /// </summary>
        public static class CONST_FMenuList
        {

            /// <summary>
            /// 动态表达式类型:Key值
            /// 列表公共工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 复制
            /// 列表菜单菜单
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 查看
            /// </summary>
            public const string KEY_tbView = "tbView";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 删除
            /// </summary>
            public const string KEY_tbDelete = "tbDelete";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 过滤
            /// </summary>
            public const string KEY_tbFilter = "tbFilter";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 刷新
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 关闭
            /// </summary>
            public const string KEY_tbClose = "tbClose";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 新增
            /// </summary>
            public const string KEY_tbNew = "tbNew";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 视图共享
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-输入
            /// </summary>
            public const string KEY_tbSplitInput = "tbSplitInput";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印设置
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-输出
            /// </summary>
            public const string KEY_tbSplitButton_1 = "tbSplitButton_1";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 复制
            /// </summary>
            public const string KEY_tbOutput = "tbOutput";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-新增
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 退出
            /// </summary>
            public const string KEY_tbReturn = "tbReturn";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-输出下拉菜单
            /// </summary>
            public const string KEY_tbInputOutput = "tbInputOutput";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-关联查询
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-业务操作
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-业务查询
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 列表输出
            /// </summary>
            public const string KEY_tbOutputBillList = "tbOutputBillList";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 审批流图
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 数据输出
            /// </summary>
            public const string KEY_tbOutputData = "tbOutputData";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 数据输入
            /// </summary>
            public const string KEY_tbInput = "tbInput";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 下载模版
            /// </summary>
            public const string KEY_tbInputTemplate = "tbInputTemplate";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 选项
            /// </summary>
            public const string KEY_tbOptionLists = "tbOptionLists";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印所有
            /// </summary>
            public const string KEY_tbPrintAll = "tbPrintAll";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印所选
            /// </summary>
            public const string KEY_tbPrintSelectId = "tbPrintSelectId";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印预览所有
            /// </summary>
            public const string KEY_tbPreviewAll = "tbPreviewAll";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 预览所选
            /// </summary>
            public const string KEY_tbPriviewSelected = "tbPriviewSelected";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 合并打印联打
            /// </summary>
            public const string KEY_tbMergeAll = "tbMergeAll";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 合并打印选择
            /// </summary>
            public const string KEY_tbMergeSelected = "tbMergeSelected";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 联打预览
            /// </summary>
            public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 联打预览选择
            /// </summary>
            public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 附件管理
            /// </summary>
            public const string KEY_tbAttachMent = "tbAttachMent";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印单据
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印预览
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮之间的分隔符Id
            /// </summary>
            public const string KEY_PLSeperator_999_8 = "PLSeperator_999_8";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮之间的分隔符Id
            /// </summary>
            public const string KEY_PLSeperator_999_5 = "PLSeperator_999_5";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 独立按钮之间的分隔符Id
            /// </summary>
            public const string KEY_PLSeperator_3 = "PLSeperator_3";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 独立按钮之间的分隔符Id
            /// </summary>
            public const string KEY_PLSeperator_10 = "PLSeperator_10";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮之间的分隔符Id
            /// </summary>
            public const string KEY_PLSeperator_998 = "PLSeperator_998";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印导出设置
            /// </summary>
            public const string KEY_tbExportSetting = "tbExportSetting";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-打印导出
            /// </summary>
            public const string KEY_tbPrintExport = "tbPrintExport";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-添加到数据收集器
            /// </summary>
            public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 添加到数据收集器
            /// </summary>
            public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打开数据收集器
            /// </summary>
            public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 关闭并返回数据
            /// </summary>
            public const string KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-提交
            /// 操作菜单
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-审核
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 审核
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 驳回
            /// </summary>
            public const string KEY_tbReject = "tbReject";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 提交
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 撤销分配
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 跟踪所有流程
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 流程相关参数
            /// </summary>
            public const string KEY_tbPara = "tbPara";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 查看审批流图
            /// </summary>
            public const string KEY_tbShowFlowChart = "tbShowFlowChart";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 菜单分隔符
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 跟踪
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 流程相关参数
            /// 关联查询菜单
            /// </summary>
            public const string KEY_tbWorkFlowChart = "tbWorkFlowChart";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 上查
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 下查
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 操作菜单
            /// </summary>
            public const string KEY_tbPush = "tbPush";
        }
        #endregion

        #region 子实体菜单(FMenu_FEntity)
        /// <summary>
        /// 动态表达式类型:Key值
        /// 子实体菜单(FMenu_FEntity)
        /// </summary>
        public static class CONST_FMenu_FEntity
        {

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分录工具条
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 插行
            /// </summary>
            public const string KEY_tbInsertEntry = "tbInsertEntry";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 删除行
            /// </summary>
            public const string KEY_tbDeleteEntry = "tbDeleteEntry";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 批量填充
            /// </summary>
            public const string KEY_tbBatchFill = "tbBatchFill";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 新增序时
            /// </summary>
            public const string KEY_tbNewList = "tbNewList";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 新增行
            /// </summary>
            public const string KEY_tbNewEntry = "tbNewEntry";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 下移
            /// </summary>
            public const string KEY_tbMoveDown = "tbMoveDown";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 上移
            /// </summary>
            public const string KEY_tbMoveUp = "tbMoveUp";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-业务查询
            /// </summary>
            public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 关联查询菜单分隔符
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 即时库存
            /// </summary>
            public const string KEY_tbQueryStock = "tbQueryStock";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-业务操作
            /// </summary>
            public const string KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 复制行
            /// </summary>
            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 冻结列设置
            /// </summary>
            public const string KEY_tb_ffreeze = "tb_ffreeze";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 转移
            /// </summary>
            public const string KEY_tbMoveMTRL = "tbMoveMTRL";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 批量转移
            /// </summary>
            public const string KEY_tbBulkMove = "tbBulkMove";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 新增行
            /// </summary>
            public const string KEY_tbAddEntry = "tbAddEntry";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 插入行
            /// </summary>
            public const string KEY_tbInsertRow = "tbInsertRow";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 调整数量
            /// </summary>
            public const string KEY_tbAdjustQty = "tbAdjustQty";
        }
        #endregion
    }
}
