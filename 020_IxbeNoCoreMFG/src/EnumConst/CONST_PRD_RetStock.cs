namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 生产退料单
    /// </summary>
    public static class CONST_PRD_RetStock
    {
        #region 属性

        /// <summary>
        /// Every value in this file is a C# const, so it is copied into each assembly that reads it
        /// when that assembly is compiled. If you change a string here, rebuild every consumer, or
        /// they keep using the old key. This key sits on the outer class, outside every entity.
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";
        #endregion

        #region 抬头表

        /// <summary>
        /// Header keys of the production return document. Each field comes in pairs: a KEY_
        /// constant holding the form field key and an ORM_ constant holding the data property name.
        /// Several pairs also have an ORM_..._Id constant. Callers must use the member of the right
        /// pair. Many ORM_ names also appear in CONST_FEntity with the same value, so the entity
        /// being read tells them apart.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// Entity key used to find the header on the form.
            /// CONST_PRD_SrcOrderScheduleQuery.CONST_FBillHead uses the same value, so the owning
            /// form decides which document it refers to.
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// Data-side name of the header, kept apart from the form key FBillHead. Code that
            /// walks the data model must use this value, not ENTITY_FBillHead.
            /// </summary>
            public const string ENTITY_ORM_BillHead = "BillHead";
            /// <summary>
            /// Table name for the header. Any text built from it must match the database table
            /// exactly.
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_RESTOCK = "T_PRD_RESTOCK";

            /// <summary>
            /// ID
            /// </summary>
            public const string KEY_FID = "FID";

            /// <summary>
            /// 单据编号
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";

            /// <summary>
            /// 单据编号
            /// </summary>
            public const string ORM_BillNo = "BillNo";

            /// <summary>
            /// 单据类型
            /// </summary>
            public const string KEY_FBillType = "FBillType";
            
            /// <summary>
            /// 单据类型
            /// </summary>
            public const string ORM_BillType = "BillType";

            /// <summary>
            /// Same name as ORM_BillType plus an "_Id" suffix. Every ORM_..._Id constant in this
            /// file follows this pattern, and the value must stay in step with its base name.
            /// </summary>
            public const string ORM_BillType_Id = "BillType_Id";
            /// <summary>
            /// 日期
            /// </summary>
            public const string KEY_FDate = "FDate";

            /// <summary>
            /// 日期
            /// </summary>
            public const string ORM_Date = "Date";
            /// <summary>
            /// 单据状态
            /// </summary>
            public const string KEY_FDocumentStatus = "FDocumentStatus";
            
            /// <summary>
            /// 单据状态
            /// </summary>
            public const string ORM_DocumentStatus = "DocumentStatus";
            /// <summary>
            /// 库存组织
            /// </summary>
            public const string KEY_FStockOrgId = "FStockOrgId";
            
            /// <summary>
            /// 库存组织
            /// </summary>
            public const string ORM_StockOrgId = "StockOrgId";

            /// <summary>
            /// Pairs with ORM_StockOrgId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_StockOrgId_Id = "StockOrgId_Id";
            /// <summary>
            /// IOS平账
            /// </summary>
            public const string KEY_FIsIOSForFin = "FIsIOSForFin";
            
            /// <summary>
            /// IOS平账
            /// </summary>
            public const string ORM_IsIOSForFin = "IsIOSForFin";
            /// <summary>
            /// 仓库
            /// </summary>
            public const string KEY_FStockId0 = "FStockId0";
            
            /// <summary>
            /// 仓库
            /// </summary>
            public const string ORM_StockId = "StockId";

            /// <summary>
            /// The header stock field has the form key FStockId0, but its ORM names StockId and
            /// StockId_Id are the same as the entry's. Only the entity being read tells header and
            /// entry apart.
            /// </summary>
            public const string ORM_StockId_Id = "StockId_Id";
            /// <summary>
            /// 生产组织
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";
            
            /// <summary>
            /// 生产组织
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";

            /// <summary>
            /// Pairs with ORM_PrdOrgId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";
            /// <summary>
            /// 生产车间
            /// </summary>
            public const string KEY_FWorkShopId = "FWorkShopId";
            
            /// <summary>
            /// 生产车间
            /// </summary>
            public const string ORM_WorkShopId = "WorkShopId";

            /// <summary>
            /// Same ORM names as the entry workshop field, but the form keys differ: FWorkShopId
            /// here and FWorkShopId1 on the entry.
            /// </summary>
            public const string ORM_WorkShopId_Id = "WorkShopId_Id";
            /// <summary>
            /// 货主类型
            /// </summary>
            public const string KEY_FOwnerTypeId0 = "FOwnerTypeId0";
            
            /// <summary>
            /// 货主类型
            /// </summary>
            public const string ORM_OwnerTypeId = "OwnerTypeId";
            /// <summary>
            /// 货主
            /// </summary>
            public const string KEY_FOwnerId0 = "FOwnerId0";
            
            /// <summary>
            /// 货主
            /// </summary>
            public const string ORM_OwnerId = "OwnerId";

            /// <summary>
            /// Header owner keys end in "0" (FOwnerTypeId0, FOwnerId0), while their ORM names match
            /// the entry's OwnerTypeId and OwnerId. Do not swap header and entry form keys.
            /// </summary>
            public const string ORM_OwnerId_Id = "OwnerId_Id";
            /// <summary>
            /// 仓管员
            /// </summary>
            public const string KEY_FSTOCKERID = "FSTOCKERID";
            
            /// <summary>
            /// 仓管员
            /// </summary>
            public const string ORM_FSTOCKERID = "FSTOCKERID";

            /// <summary>
            /// Here the ORM name keeps the form key's spelling, FSTOCKERID, so the "_Id" form is
            /// FSTOCKERID_Id and not a name without the "F" prefix.
            /// </summary>
            public const string ORM_FSTOCKERID_Id = "FSTOCKERID_Id";
            /// <summary>
            /// 备注
            /// </summary>
            public const string KEY_FDescription = "FDescription";
            
            /// <summary>
            /// 备注
            /// </summary>
            public const string ORM_Description = "Description";
            /// <summary>
            /// 创建人
            /// </summary>
            public const string KEY_FCreatorId = "FCreatorId";
            
            /// <summary>
            /// 创建人
            /// </summary>
            public const string ORM_CreatorId = "CreatorId";

            /// <summary>
            /// Pairs with ORM_CreatorId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_CreatorId_Id = "CreatorId_Id";
            /// <summary>
            /// 创建日期
            /// </summary>
            public const string KEY_FCreateDate = "FCreateDate";
            
            /// <summary>
            /// 创建日期
            /// </summary>
            public const string ORM_CreateDate = "CreateDate";
            /// <summary>
            /// 审核人
            /// </summary>
            public const string KEY_FApproverId = "FApproverId";
            
            /// <summary>
            /// 审核人
            /// </summary>
            public const string ORM_ApproverId = "ApproverId";

            /// <summary>
            /// Pairs with ORM_ApproverId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_ApproverId_Id = "ApproverId_Id";
            /// <summary>
            /// 修改人
            /// </summary>
            public const string KEY_FModifierId = "FModifierId";
            
            /// <summary>
            /// 修改人
            /// </summary>
            public const string ORM_ModifierId = "ModifierId";

            /// <summary>
            /// Pairs with ORM_ModifierId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_ModifierId_Id = "ModifierId_Id";
            /// <summary>
            /// 审核日期
            /// </summary>
            public const string KEY_FApproveDate = "FApproveDate";
            
            /// <summary>
            /// 审核日期
            /// </summary>
            public const string ORM_ApproveDate = "ApproveDate";
            /// <summary>
            /// 修改日期
            /// </summary>
            public const string KEY_FModifyDate = "FModifyDate";
            
            /// <summary>
            /// 修改日期
            /// </summary>
            public const string ORM_ModifyDate = "ModifyDate";
            /// <summary>
            /// 作废人
            /// </summary>
            public const string KEY_FCanceler = "FCanceler";
            
            /// <summary>
            /// 作废人
            /// </summary>
            public const string ORM_CANCELER = "CANCELER";

            /// <summary>
            /// The ORM base name is upper-case CANCELER, while the form key is FCanceler. Keep this
            /// spelling, because the string is compared as written.
            /// </summary>
            public const string ORM_CANCELER_Id = "CANCELER_Id";
            /// <summary>
            /// 作废日期
            /// </summary>
            public const string KEY_FCancelDate = "FCancelDate";
            
            /// <summary>
            /// 作废日期
            /// </summary>
            public const string ORM_CancelDate = "CancelDate";
            /// <summary>
            /// 作废状态
            /// </summary>
            public const string KEY_FCancelStatus = "FCancelStatus";
            
            /// <summary>
            /// 作废状态
            /// </summary>
            public const string ORM_CancelStatus = "CancelStatus";
            /// <summary>
            /// 是否已生成IOS表
            /// </summary>
            public const string KEY_FISGENFORIOS = "FISGENFORIOS";
            
            /// <summary>
            /// 是否已生成IOS表
            /// </summary>
            public const string ORM_ISGENFORIOS = "ISGENFORIOS";
            /// <summary>
            /// 币别
            /// </summary>
            public const string KEY_FCurrId = "FCurrId";
            
            /// <summary>
            /// 币别
            /// </summary>
            public const string ORM_CurrId = "CurrId";

            /// <summary>
            /// Pairs with ORM_CurrId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_CurrId_Id = "CurrId_Id";
            /// <summary>
            /// IOS业务类型
            /// </summary>
            public const string KEY_FIOSBizTypeId = "FIOSBizTypeId";
            
            /// <summary>
            /// IOS业务类型
            /// </summary>
            public const string ORM_FIOSBizTypeId = "FIOSBizTypeId";

            /// <summary>
            /// As with FSTOCKERID, the ORM name keeps the "F" prefix of the form key, so the
            /// suffixed form is FIOSBizTypeId_Id.
            /// </summary>
            public const string ORM_FIOSBizTypeId_Id = "FIOSBizTypeId_Id";
            /// <summary>
            /// 用于记录扫描的箱码
            /// </summary>
            public const string KEY_FScanBox = "FScanBox";
            
            /// <summary>
            /// 用于记录扫描的箱码
            /// </summary>
            public const string ORM_ScanBox = "ScanBox";
        }
        #endregion

        #region Control

        /// <summary>
        /// (Control)系统重新定义部分
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// Keys of layout controls: tabs, group titles, toolbars, panels. They are not data
            /// fields and have no ORM_ pair. Each value must match the control key on the form
            /// exactly.
            /// </summary>
            public const string KEY__Bill = "_Bill";
            /// <summary>
            /// Control key, with no ORM pair.
            /// </summary>
            public const string KEY_FWaterMark = "FWaterMark";
            /// <summary>
            /// FTab and FTab1 are two separate tab controls. Their pages use the suffixes _P0, _P1
            /// and _P.
            /// </summary>
            public const string KEY_FTab = "FTab";
            /// <summary>
            /// A page of FTab.
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";
            /// <summary>
            /// A second tab control, separate from FTab.
            /// </summary>
            public const string KEY_FTab1 = "FTab1";
            /// <summary>
            /// First page of FTab1.
            /// </summary>
            public const string KEY_FTab1_P0 = "FTab1_P0";
            /// <summary>
            /// Second page of FTab1.
            /// </summary>
            public const string KEY_FTab1_P1 = "FTab1_P1";
            /// <summary>
            /// A page of FTab with no number.
            /// </summary>
            public const string KEY_FTab_P = "FTab_P";
            /// <summary>
            /// A page of FTab.
            /// </summary>
            public const string KEY_FTab_P1 = "FTab_P1";
            /// <summary>
            /// The spelling "Grop" is part of the key and must be kept as written.
            /// </summary>
            public const string KEY_FGropTitle = "FGropTitle";
            /// <summary>
            /// Same spelling rule as KEY_FGropTitle.
            /// </summary>
            public const string KEY_FGropTitle1 = "FGropTitle1";
            /// <summary>
            /// Declared before FGropTitle2. The order of declaration has no effect on these
            /// constants.
            /// </summary>
            public const string KEY_FGropTitle3 = "FGropTitle3";
            /// <summary>
            /// Same spelling rule as KEY_FGropTitle.
            /// </summary>
            public const string KEY_FGropTitle2 = "FGropTitle2";
            /// <summary>
            /// The value is "Toolbar" with a lower-case b. The menu classes below use "ToolBar".
            /// These two strings differ in case, so they are not the same key.
            /// </summary>
            public const string KEY_Toolbar = "Toolbar";
            /// <summary>
            /// A second toolbar control, separate from Toolbar.
            /// </summary>
            public const string KEY_Toolbar2 = "Toolbar2";
            /// <summary>
            /// The spelling "Splite" is part of the key and must be kept as written.
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";
            /// <summary>
            /// Control key, with no ORM pair.
            /// </summary>
            public const string KEY_FTabSN = "FTabSN";
            /// <summary>
            /// The spelling "Toor" is part of the key and must be kept as written.
            /// </summary>
            public const string KEY_FToorBarSN = "FToorBarSN";
            /// <summary>
            /// Control key, with no ORM pair.
            /// </summary>
            public const string KEY_FPanel = "FPanel";
        }
        #endregion

        #region 明细
        /// <summary>
        /// 明细
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            /// Entry (detail row) entity of the return document. It uses the same KEY_ and ORM_
            /// pairing as the header.
            /// </summary>
            public const string ENTITY_FEntity        = "FEntity";
            /// <summary>
            /// Data-side name of the entry, kept apart from the form key FEntity.
            /// </summary>
            public const string ENTITY_ORM_Entity        = "Entity";   
            /// <summary>
            /// Table name for the entry rows.
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_RESTOCKENTRY   = "T_PRD_RESTOCKENTRY";

            /// <summary>
            /// 行标识
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";

            /// <summary>
            /// 序号
            /// </summary>
            public const string KEY_FSeq = "FSeq";

            /// <summary>
            /// 业务流程
            /// </summary>
            public const string KEY_FBFLowId = "FBFLowId";
            
            /// <summary>
            /// 业务流程
            /// </summary>
            public const string ORM_BFLowId = "BFLowId";

            /// <summary>
            /// Pairs with ORM_BFLowId and keeps its mixed case ("FLow").
            /// </summary>
            public const string ORM_BFLowId_Id = "BFLowId_Id";
            /// <summary>
            /// 源单行内码
            /// </summary>
            public const string KEY_FSrcEntryId = "FSrcEntryId";
            
            /// <summary>
            /// 源单行内码
            /// </summary>
            public const string ORM_SrcEntryId = "SrcEntryId";
            /// <summary>
            /// 物料编码
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";
            
            /// <summary>
            /// 物料编码
            /// </summary>
            public const string ORM_MaterialId = "MaterialId";

            /// <summary>
            /// Pairs with ORM_MaterialId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_MaterialId_Id = "MaterialId_Id";
            /// <summary>
            /// 物料名称
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";
            
            /// <summary>
            /// 物料名称
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";
            /// <summary>
            /// 规格型号
            /// </summary>
            public const string KEY_FSpecification = "FSpecification";
            
            /// <summary>
            /// 规格型号
            /// </summary>
            public const string ORM_Specification = "Specification";
            /// <summary>
            /// 序列号单位
            /// </summary>
            public const string KEY_FSNUnitID = "FSNUnitID";
            
            /// <summary>
            /// 序列号单位
            /// </summary>
            public const string ORM_SNUnitId = "SNUnitId";

            /// <summary>
            /// Pairs with ORM_SNUnitId. The form key is spelled FSNUnitID, with a capital D, which
            /// differs from the ORM casing.
            /// </summary>
            public const string ORM_SNUnitId_Id = "SNUnitId_Id";
            /// <summary>
            /// 序列号管理数量
            /// </summary>
            public const string KEY_FSNQty = "FSNQty";
            
            /// <summary>
            /// 序列号管理数量
            /// </summary>
            public const string ORM_SNQty = "SNQty";
            /// <summary>
            /// 是否分配型产品
            /// </summary>
            public const string KEY_FCheckProduct = "FCheckProduct";
            
            /// <summary>
            /// 是否分配型产品
            /// </summary>
            public const string ORM_CheckProduct = "CheckProduct";
            /// <summary>
            /// 产品类型
            /// </summary>
            public const string KEY_FProductType = "FProductType";
            
            /// <summary>
            /// 产品类型
            /// </summary>
            public const string ORM_ProductType = "ProductType";
            /// <summary>
            /// 入库类型
            /// </summary>
            public const string KEY_FInStockType = "FInStockType";
            
            /// <summary>
            /// 入库类型
            /// </summary>
            public const string ORM_InStockType = "InStockType";
            /// <summary>
            /// 生产单位
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";
            
            /// <summary>
            /// 生产单位
            /// </summary>
            public const string ORM_FUnitID = "FUnitID";

            /// <summary>
            /// As with FSTOCKERID on the header, the ORM name equals the form key FUnitID, so the
            /// suffixed form is FUnitID_Id.
            /// </summary>
            public const string ORM_FUnitID_Id = "FUnitID_Id";
            /// <summary>
            /// 应退数量
            /// </summary>
            public const string KEY_FMustQty = "FMustQty";
            
            /// <summary>
            /// 应退数量
            /// </summary>
            public const string ORM_MustQty = "MustQty";
            /// <summary>
            /// 实退数量
            /// </summary>
            public const string KEY_FRealQty = "FRealQty";
            
            /// <summary>
            /// 实退数量
            /// </summary>
            public const string ORM_RealQty = "RealQty";
            /// <summary>
            /// 标准累计直接成本
            /// </summary>
            public const string KEY_FCostRate = "FCostRate";
            
            /// <summary>
            /// 标准累计直接成本
            /// </summary>
            public const string ORM_COSTRATE = "COSTRATE";
            /// <summary>
            /// 基本单位
            /// </summary>
            public const string KEY_FBaseUnitId = "FBaseUnitId";
            
            /// <summary>
            /// 基本单位
            /// </summary>
            public const string ORM_BaseUnitId = "BaseUnitId";

            /// <summary>
            /// Pairs with ORM_BaseUnitId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";
            /// <summary>
            /// 基本单位应退数量
            /// </summary>
            public const string KEY_FBaseMustQty = "FBaseMustQty";
            
            /// <summary>
            /// 基本单位应退数量
            /// </summary>
            public const string ORM_BaseMustQty = "BaseMustQty";
            /// <summary>
            /// 基本单位实退数量
            /// </summary>
            public const string KEY_FBaseRealQty = "FBaseRealQty";
            
            /// <summary>
            /// 基本单位实退数量
            /// </summary>
            public const string ORM_BaseRealQty = "BaseRealQty";
            /// <summary>
            /// 货主类型
            /// </summary>
            public const string KEY_FOwnerTypeId = "FOwnerTypeId";
            
            /// <summary>
            /// 货主类型
            /// </summary>
            public const string ORM_OwnerTypeId = "OwnerTypeId";
            /// <summary>
            /// 货主
            /// </summary>
            public const string KEY_FOwnerId = "FOwnerId";
            
            /// <summary>
            /// 货主
            /// </summary>
            public const string ORM_OwnerId = "OwnerId";

            /// <summary>
            /// Entry-level owner. Same ORM names as the header owner, but the form key has no
            /// trailing "0".
            /// </summary>
            public const string ORM_OwnerId_Id = "OwnerId_Id";
            /// <summary>
            /// 仓库
            /// </summary>
            public const string KEY_FStockId = "FStockId";
            
            /// <summary>
            /// 仓库
            /// </summary>
            public const string ORM_StockId = "StockId";

            /// <summary>
            /// Entry-level stock. Form key FStockId, against FStockId0 on the header.
            /// </summary>
            public const string ORM_StockId_Id = "StockId_Id";
            /// <summary>
            /// 仓位
            /// </summary>
            public const string KEY_FStockLocId = "FStockLocId";
            
            /// <summary>
            /// 仓位
            /// </summary>
            public const string ORM_StockLocId = "StockLocId";
            /// <summary>
            /// BOM
            /// </summary>
            public const string KEY_FBomId = "FBomId";
            
            /// <summary>
            /// BOM
            /// </summary>
            public const string ORM_BomId = "BomId";

            /// <summary>
            /// Pairs with ORM_BomId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_BomId_Id = "BomId_Id";
            /// <summary>
            /// 批号
            /// </summary>
            public const string KEY_FLot = "FLot";
            
            /// <summary>
            /// 批号
            /// </summary>
            public const string ORM_Lot = "Lot";

            /// <summary>
            /// The lot field has both a Lot and a Lot_Id ORM name. Pick the one that matches what
            /// the caller reads.
            /// </summary>
            public const string ORM_Lot_Id = "Lot_Id";
            /// <summary>
            /// 计划跟踪号
            /// </summary>
            public const string KEY_FMtoNo = "FMtoNo";
            
            /// <summary>
            /// 计划跟踪号
            /// </summary>
            public const string ORM_MtoNo = "MtoNo";
            /// <summary>
            /// 项目号
            /// </summary>
            public const string KEY_FProjectNo = "FProjectNo";
            
            /// <summary>
            /// 项目号
            /// </summary>
            public const string ORM_ProjectNo = "ProjectNo";
            /// <summary>
            /// 车间
            /// </summary>
            public const string KEY_FWorkShopId1 = "FWorkShopId1";
            
            /// <summary>
            /// 车间
            /// </summary>
            public const string ORM_WorkShopId = "WorkShopId";

            /// <summary>
            /// Entry workshop. Form key FWorkShopId1, ORM names identical to the header workshop.
            /// </summary>
            public const string ORM_WorkShopId_Id = "WorkShopId_Id";
            /// <summary>
            /// 班组
            /// </summary>
            public const string KEY_FShiftGroupId = "FShiftGroupId";
            
            /// <summary>
            /// 班组
            /// </summary>
            public const string ORM_ShiftGroupId = "ShiftGroupId";

            /// <summary>
            /// Pairs with ORM_ShiftGroupId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_ShiftGroupId_Id = "ShiftGroupId_Id";
            /// <summary>
            /// 生产订单编号
            /// </summary>
            public const string KEY_FMoBillNo = "FMoBillNo";
            
            /// <summary>
            /// 生产订单编号
            /// </summary>
            public const string ORM_MoBillNo = "MoBillNo";
            /// <summary>
            /// 生产订单ID
            /// </summary>
            public const string KEY_FMoId = "FMoId";
            
            /// <summary>
            /// 生产订单ID
            /// </summary>
            public const string ORM_MoId = "MoId";
            /// <summary>
            /// 生产订单分录ID
            /// </summary>
            public const string KEY_FMoEntryId = "FMoEntryId";
            
            /// <summary>
            /// 生产订单分录ID
            /// </summary>
            public const string ORM_MoEntryId = "MoEntryId";
            /// <summary>
            /// 生产订单分录序号
            /// </summary>
            public const string KEY_FMoEntrySeq = "FMoEntrySeq";
            
            /// <summary>
            /// 生产订单分录序号
            /// </summary>
            public const string ORM_MoEntrySeq = "MoEntrySeq";
            /// <summary>
            /// 备注
            /// </summary>
            public const string KEY_FMemo = "FMemo";
            
            /// <summary>
            /// 备注
            /// </summary>
            public const string ORM_Memo = "Memo";
            /// <summary>
            /// 入库单位ID
            /// </summary>
            public const string KEY_FStockUnitId = "FStockUnitId";
            
            /// <summary>
            /// 入库单位ID
            /// </summary>
            public const string ORM_StockUnitId = "StockUnitId";

            /// <summary>
            /// Pairs with ORM_StockUnitId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_StockUnitId_Id = "StockUnitId_Id";
            /// <summary>
            /// 入库实收数量
            /// </summary>
            public const string KEY_FStockRealQty = "FStockRealQty";
            
            /// <summary>
            /// 入库实收数量
            /// </summary>
            public const string ORM_StockRealQty = "StockRealQty";
            /// <summary>
            /// 辅助单位
            /// </summary>
            public const string KEY_FSecUnitId = "FSecUnitId";
            
            /// <summary>
            /// 辅助单位
            /// </summary>
            public const string ORM_SecUnitId = "SecUnitId";

            /// <summary>
            /// Pairs with ORM_SecUnitId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_SecUnitId_Id = "SecUnitId_Id";
            /// <summary>
            /// 辅助单位数量
            /// </summary>
            public const string KEY_FSecRealQty = "FSecRealQty";
            
            /// <summary>
            /// 辅助单位数量
            /// </summary>
            public const string ORM_SecRealQty = "SecRealQty";
            /// <summary>
            /// 辅助属性ID
            /// </summary>
            public const string KEY_FAuxpropId = "FAuxpropId";
            
            /// <summary>
            /// 辅助属性ID
            /// </summary>
            public const string ORM_AuxpropId = "AuxpropId";
            /// <summary>
            /// 采购价
            /// </summary>
            public const string KEY_FPrice = "FPrice";
            
            /// <summary>
            /// 采购价
            /// </summary>
            public const string ORM_Price = "Price";
            /// <summary>
            /// 采购金额
            /// </summary>
            public const string KEY_FAmount = "FAmount";
            
            /// <summary>
            /// 采购金额
            /// </summary>
            public const string ORM_Amount = "Amount";
            /// <summary>
            /// 是否退库
            /// </summary>
            public const string KEY_FStockFlag = "FStockFlag";
            
            /// <summary>
            /// 是否退库
            /// </summary>
            public const string ORM_StockFlag = "StockFlag";
            /// <summary>
            /// 上游单据类型
            /// </summary>
            public const string KEY_FSrcBillType = "FSrcBillType";
            
            /// <summary>
            /// 上游单据类型
            /// </summary>
            public const string ORM_SrcBillType = "SrcBillType";
            /// <summary>
            /// 退料原因
            /// </summary>
            public const string KEY_FReStkReason = "FReStkReason";
            
            /// <summary>
            /// 退料原因
            /// </summary>
            public const string ORM_ReStkReason = "ReStkReason";

            /// <summary>
            /// Pairs with ORM_ReStkReason and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_ReStkReason_Id = "ReStkReason_Id";
            /// <summary>
            /// 上游单据编号
            /// </summary>
            public const string KEY_FSrcBillNo = "FSrcBillNo";
            
            /// <summary>
            /// 上游单据编号
            /// </summary>
            public const string ORM_SrcBillNo = "SrcBillNo";
            /// <summary>
            /// 上游单据ID
            /// </summary>
            public const string KEY_FSrcInterId = "FSrcInterId";
            
            /// <summary>
            /// 上游单据ID
            /// </summary>
            public const string ORM_SrcInterId = "SrcInterId";
            /// <summary>
            /// 生产单位实收数量
            /// </summary>
            public const string KEY_FBasePrdRealQty = "FBasePrdRealQty";
            
            /// <summary>
            /// 生产单位实收数量
            /// </summary>
            public const string ORM_BasePrdRealQty = "BasePrdRealQty";
            /// <summary>
            /// 上游单据分录序号
            /// </summary>
            public const string KEY_FSrcEntrySeq = "FSrcEntrySeq";
            
            /// <summary>
            /// 上游单据分录序号
            /// </summary>
            public const string ORM_SrcEntrySeq = "SrcEntrySeq";
            /// <summary>
            /// 库存状态
            /// </summary>
            public const string KEY_FStockStatusId = "FStockStatusId";
            
            /// <summary>
            /// 库存状态
            /// </summary>
            public const string ORM_StockStatusId = "StockStatusId";
            
            /// <summary>
            /// Pairs with ORM_StockStatusId. The blank line above has no meaning.
            /// </summary>
            public const string ORM_StockStatusId_Id = "StockStatusId_Id";
            /// <summary>
            /// 生产主分录ID
            /// </summary>
            public const string KEY_FMOMAINENTRYID = "FMOMAINENTRYID";
            
            /// <summary>
            /// 生产主分录ID
            /// </summary>
            public const string ORM_MoMainEntryId = "MoMainEntryId";
            /// <summary>
            /// 保管者类型
            /// </summary>
            public const string KEY_FKeeperTypeId = "FKeeperTypeId";
            
            /// <summary>
            /// 保管者类型
            /// </summary>
            public const string ORM_KeeperTypeId = "KeeperTypeId";
            /// <summary>
            /// 保管者
            /// </summary>
            public const string KEY_FKeeperId = "FKeeperId";
            
            /// <summary>
            /// 保管者
            /// </summary>
            public const string ORM_KeeperId = "KeeperId";
            
            /// <summary>
            /// Pairs with ORM_KeeperId and follows the "_Id" suffix pattern.
            /// </summary>
            public const string ORM_KeeperId_Id = "KeeperId_Id";
            /// <summary>
            /// 生产日期
            /// </summary>
            public const string KEY_FProduceDate = "FProduceDate";
            
            /// <summary>
            /// 生产日期
            /// </summary>
            public const string ORM_ProduceDate = "ProduceDate";
            /// <summary>
            /// 有效期至
            /// </summary>
            public const string KEY_FExpiryDate = "FExpiryDate";
            
            /// <summary>
            /// 有效期至
            /// </summary>
            public const string ORM_ExpiryDate = "ExpiryDate";
            /// <summary>
            /// 有效期单位ID
            /// </summary>
            public const string KEY_FExpperiodUnitId = "FExpperiodUnitId";
            
            /// <summary>
            /// 有效期单位ID
            /// </summary>
            public const string ORM_ExpperiodUnitId = "ExpperiodUnitId";
            /// <summary>
            /// 有效期
            /// </summary>
            public const string KEY_FExpperiod = "FExpperiod";
            
            /// <summary>
            /// 有效期
            /// </summary>
            public const string ORM_Expperiod = "Expperiod";
        }

        /// <summary>
        /// 明细[单据关联表](FEntity_Link)
        /// </summary>
        public static class CONST_FEntity_Link
        {
            /// <summary>
            /// Link entity attached to the entry. Its field keys carry the prefix "FEntity_Link_",
            /// except FLinkId.
            /// </summary>
            public const string ENTITY_FEntity_Link        = "FEntity_Link";
            /// <summary>
            /// Unlike the other entities, the ORM name here is the same string as the form key.
            /// </summary>
            public const string ENTITY_ORM_FEntity_Link        = "FEntity_Link";
            /// <summary>
            /// Table name for the link rows of the entry.
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_RESTOCKENTRY_LK = "T_PRD_RESTOCKENTRY_LK";

            /// <summary>
            /// 行关系ID
            /// </summary>
            public const string KEY_FLinkId = "FLinkId";

            /// <summary>
            /// 流程ID
            /// </summary>
            public const string KEY_FEntity_Link_FFlowId = "FEntity_Link_FFlowId";

            /// <summary>
            /// 流程ID
            /// </summary>
            public const string ORM_FlowId = "FlowId";

            /// <summary>
            /// 流程行
            /// </summary>
            public const string KEY_FEntity_Link_FFlowLineId = "FEntity_Link_FFlowLineId";

            /// <summary>
            /// 流程行
            /// </summary>
            public const string ORM_FlowLineId = "FlowLineId";

            /// <summary>
            /// 规则ID
            /// </summary>
            public const string KEY_FEntity_Link_FRuleId = "FEntity_Link_FRuleId";

            /// <summary>
            /// 规则ID
            /// </summary>
            public const string ORM_RuleId = "RuleId";

            /// <summary>
            /// 上游单据体内码
            /// </summary>
            public const string KEY_FEntity_Link_FSTableId = "FEntity_Link_FSTableId";

            /// <summary>
            /// 上游单据体内码
            /// </summary>
            public const string ORM_STableId = "STableId";

            /// <summary>
            /// 上游单据体
            /// </summary>
            public const string KEY_FEntity_Link_FSTableName = "FEntity_Link_FSTableName";

            /// <summary>
            /// 上游单据体
            /// </summary>
            public const string ORM_STableName = "STableName";

            /// <summary>
            /// 上游单据内码
            /// </summary>
            public const string KEY_FEntity_Link_FSBillId = "FEntity_Link_FSBillId";

            /// <summary>
            /// 上游单据内码
            /// </summary>
            public const string ORM_SBillId = "SBillId";

            /// <summary>
            /// 上游分录内码
            /// </summary>
            public const string KEY_FEntity_Link_FSId = "FEntity_Link_FSId";

            /// <summary>
            /// 上游分录内码
            /// </summary>
            public const string ORM_SId = "SId";

            /// <summary>
            /// 生产单位实生产数量（老）
            /// </summary>
            public const string KEY_FEntity_Link_FBasePrdRealQtyOld = "FEntity_Link_FBasePrdRealQtyOld";

            /// <summary>
            /// 生产单位实生产数量（老）
            /// </summary>
            public const string ORM_BasePrdRealQtyOld = "BasePrdRealQtyOld";

            /// <summary>
            /// 生产单位实生产数量
            /// </summary>
            public const string KEY_FEntity_Link_FBasePrdRealQty = "FEntity_Link_FBasePrdRealQty";

            /// <summary>
            /// 生产单位实生产数量
            /// </summary>
            public const string ORM_BasePrdRealQty = "BasePrdRealQty";
        }
        #endregion

    /// <summary>
    /// 菜单-[单据视图] 常量定义
    /// </summary>
    public static class CONST_FMenuBill
    {
        /// <summary>
        /// ToolBar
        /// </summary>
        public const string KEY_ToolBar = "ToolBar";

        /// <summary>
        /// 关闭
        /// </summary>
        public const string KEY_tbClose = "tbClose";

        /// <summary>
        /// 保存
        /// </summary>
        public const string KEY_tbSplitSave = "tbSplitSave";

        /// <summary>
        /// 保存
        /// </summary>
        public const string KEY_tbSave = "tbSave";

        /// <summary>
        /// 暂存
        /// </summary>
        public const string KEY_tbSaveTemp = "tbSaveTemp";

        /// <summary>
        /// 附件
        /// </summary>
        public const string KEY_tbAccessory = "tbAccessory";

        /// <summary>
        /// 上一项
        /// </summary>
        public const string KEY_tbSplitPrevious = "tbSplitPrevious";

        /// <summary>
        /// 上一项
        /// </summary>
        public const string KEY_tbPrevious = "tbPrevious";

        /// <summary>
        /// 第一项
        /// </summary>
        public const string KEY_tbFirst = "tbFirst";

        /// <summary>
        /// 下一项
        /// </summary>
        public const string KEY_tbSplitNext = "tbSplitNext";

        /// <summary>
        /// 下一项
        /// </summary>
        public const string KEY_tbNext = "tbNext";

        /// <summary>
        /// 最后一项
        /// </summary>
        public const string KEY_tbLast = "tbLast";

        /// <summary>
        /// 分割新增
        /// </summary>
        public const string KEY_tbSNew = "tbSNew";

        /// <summary>
        /// 新增
        /// </summary>
        public const string KEY_tbNew = "tbNew";

        /// <summary>
        /// 复制
        /// </summary>
        public const string KEY_tbCopy = "tbCopy";

        /// <summary>
        /// 草稿箱
        /// </summary>
        public const string KEY_tbWBShare = "tbWBShare";

        /// <summary>
        /// 业务查询
        /// </summary>
        public const string KEY_tbCallList = "tbCallList";

        /// <summary>
        /// 关联查询
        /// </summary>
        public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

        /// <summary>
        /// 业务操作
        /// </summary>
        public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

        /// <summary>
        /// 业务查询
        /// </summary>
        public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";

        /// <summary>
        /// 单据流程图
        /// </summary>
        public const string KEY_tbWorkflowchart = "tbWorkflowchart";

        /// <summary>
        /// 业务关联导航
        /// </summary>
        public const string KEY_tbOptionList = "tbOptionList";

        /// <summary>
        /// 打印设置
        /// </summary>
        public const string KEY_tbPrintSet = "tbPrintSet";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_PSeperator_999_5 = "PSeperator_999_5";

        /// <summary>
        /// 套打
        /// </summary>
        public const string KEY_tbPrint = "tbPrint";

        /// <summary>
        /// 套打预览
        /// </summary>
        public const string KEY_tbPreview = "tbPreview";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_PSeperator_5 = "PSeperator_5";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_PSeperator_995 = "PSeperator_995";

        /// <summary>
        /// 文档下载
        /// </summary>
        public const string KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad";

        /// <summary>
        /// 文档预览
        /// </summary>
        public const string KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView";

        /// <summary>
        /// 文档打印
        /// </summary>
        public const string KEY_tbB_BOS_FileOnLinePrint = "tbB_BOS_FileOnLinePrint";

        /// <summary>
        /// 审核
        /// </summary>
        public const string KEY_tbButton = "tbButton";

        /// <summary>
        /// 分组
        /// </summary>
        public const string KEY_tbSplitSubmit = "tbSplitSubmit";

        /// <summary>
        /// 分组
        /// </summary>
        public const string KEY_tbSplitApprove = "tbSplitApprove";

        /// <summary>
        /// 审核
        /// </summary>
        public const string KEY_tbApprove = "tbApprove";

        /// <summary>
        /// 反审核
        /// </summary>
        public const string KEY_tbReject = "tbReject";

        /// <summary>
        /// 提交
        /// </summary>
        public const string KEY_tbSubmit = "tbSubmit";

        /// <summary>
        /// 分配取消
        /// </summary>
        public const string KEY_tbCancelAssign = "tbCancelAssign";

        /// <summary>
        /// 全流程跟踪
        /// </summary>
        public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

        /// <summary>
        /// 选项
        /// </summary>
        public const string KEY_tbPara = "tbPara";

        /// <summary>
        /// Seperator
        /// </summary>
        public const string KEY_Seperator_1 = "Seperator_1";

        /// <summary>
        /// 选项
        /// </summary>
        public const string KEY_tbOption = "tbOption";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_PSeperator_999_1 = "PSeperator_999_1";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_Seperator = "Seperator";

        /// <summary>
        /// 作废
        /// </summary>
        public const string KEY_tbCancel = "tbCancel";

        /// <summary>
        /// 上游单据
        /// </summary>
        public const string KEY_tbTrackUp = "tbTrackUp";

        /// <summary>
        /// 下推
        /// </summary>
        public const string KEY_tbPull = "tbPull";

        /// <summary>
        /// 新增
        /// </summary>
        public const string KEY_tbNew_MFG = "tbNew_MFG";

        /// <summary>
        /// 下游单据
        /// </summary>
        public const string KEY_tbTrackDown = "tbTrackDown";

        /// <summary>
        /// 关联跟踪
        /// </summary>
        public const string KEY_tbTrack = "tbTrack";

        /// <summary>
        /// 下推
        /// </summary>
        public const string KEY_tbPush = "tbPush";

        /// <summary>
        /// 序列号
        /// </summary>
        public const string KEY_tbViewSN = "tbViewSN";

        /// <summary>
        /// 查看业务凭证
        /// </summary>
        public const string KEY_tbViewBizVoucher = "tbViewBizVoucher";

        /// <summary>
        /// 查看会计凭证
        /// </summary>
        public const string KEY_tbViewGlVoucher = "tbViewGlVoucher";
    }

    /// <summary>
    /// 菜单-[单据列表] 常量定义
    /// </summary>
    public static class CONST_FMenuList
    {
        /// <summary>
        /// ToolBar
        /// </summary>
        public const string KEY_ToolBar = "ToolBar";

        /// <summary>
        /// 复制
        /// </summary>
        public const string KEY_tbCopy = "tbCopy";

        /// <summary>
        /// 查看
        /// </summary>
        public const string KEY_tbView = "tbView";

        /// <summary>
        /// 删除
        /// </summary>
        public const string KEY_tbDelete = "tbDelete";

        /// <summary>
        /// 过滤
        /// </summary>
        public const string KEY_tbFilter = "tbFilter";

        /// <summary>
        /// 刷新
        /// </summary>
        public const string KEY_tbRefresh = "tbRefresh";

        /// <summary>
        /// 关闭
        /// </summary>
        public const string KEY_tbClose = "tbClose";

        /// <summary>
        /// 新增
        /// </summary>
        public const string KEY_tbNew = "tbNew";

        /// <summary>
        /// 草稿箱
        /// </summary>
        public const string KEY_tbWBShare = "tbWBShare";

        /// <summary>
        /// 列表数据
        /// </summary>
        public const string KEY_tbSplitInput = "tbSplitInput";

        /// <summary>
        /// 打印设置
        /// </summary>
        public const string KEY_tbPrintSet = "tbPrintSet";

        /// <summary>
        /// 导入导出
        /// </summary>
        public const string KEY_tbSplitButton_1 = "tbSplitButton_1";

        /// <summary>
        /// 输出
        /// </summary>
        public const string KEY_tbOutput = "tbOutput";

        /// <summary>
        /// 分割新增
        /// </summary>
        public const string KEY_tbSNew = "tbSNew";

        /// <summary>
        /// List toolbar button with no description. Its value is used as written.
        /// </summary>
        public const string KEY_tbReturn = "tbReturn";

        /// <summary>
        /// 导入导出
        /// </summary>
        public const string KEY_tbInputOutput = "tbInputOutput";

        /// <summary>
        /// 关联查询
        /// </summary>
        public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

        /// <summary>
        /// 业务操作
        /// </summary>
        public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

        /// <summary>
        /// 业务查询
        /// </summary>
        public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";

        /// <summary>
        /// 输出列表数据
        /// </summary>
        public const string KEY_tbOutputBillList = "tbOutputBillList";

        /// <summary>
        /// 单据流程图
        /// </summary>
        public const string KEY_tbWorkflowchart = "tbWorkflowchart";

        /// <summary>
        /// 输出数据
        /// </summary>
        public const string KEY_tbOutputData = "tbOutputData";

        /// <summary>
        /// 导入
        /// </summary>
        public const string KEY_tbInput = "tbInput";

        /// <summary>
        /// 导入模板
        /// </summary>
        public const string KEY_tbInputTemplate = "tbInputTemplate";

        /// <summary>
        /// 选项
        /// </summary>
        public const string KEY_tbOptionLists = "tbOptionLists";

        /// <summary>
        /// 全部打印
        /// </summary>
        public const string KEY_tbPrintAll = "tbPrintAll";

        /// <summary>
        /// 打印选中行
        /// </summary>
        public const string KEY_tbPrintSelectId = "tbPrintSelectId";

        /// <summary>
        /// 全部预览
        /// </summary>
        public const string KEY_tbPreviewAll = "tbPreviewAll";

        /// <summary>
        /// 预览选定
        /// </summary>
        public const string KEY_tbPriviewSelected = "tbPriviewSelected";

        /// <summary>
        /// 全部合并打印
        /// </summary>
        public const string KEY_tbMergeAll = "tbMergeAll";

        /// <summary>
        /// 合并打印选定
        /// </summary>
        public const string KEY_tbMergeSelected = "tbMergeSelected";

        /// <summary>
        /// 全部合并预览
        /// </summary>
        public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";

        /// <summary>
        /// 合并预览选定
        /// </summary>
        public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";

        /// <summary>
        /// 附件
        /// </summary>
        public const string KEY_tbAttachMent = "tbAttachMent";

        /// <summary>
        /// 套打
        /// </summary>
        public const string KEY_tbPrint = "tbPrint";

        /// <summary>
        /// 套打预览
        /// </summary>
        public const string KEY_tbPreview = "tbPreview";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_PLSeperator_999_8 = "PLSeperator_999_8";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_PLSeperator_999_5 = "PLSeperator_999_5";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_PLSeperator_3 = "PLSeperator_3";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_PLSeperator_10 = "PLSeperator_10";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_PLSeperator_998 = "PLSeperator_998";

        /// <summary>
        /// 导出设置
        /// </summary>
        public const string KEY_tbExportSetting = "tbExportSetting";

        /// <summary>
        /// 导出
        /// </summary>
        public const string KEY_tbPrintExport = "tbPrintExport";

        /// <summary>
        /// 添加到数据集
        /// </summary>
        public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";

        /// <summary>
        /// 添加到数据集
        /// </summary>
        public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection";

        /// <summary>
        /// 打开数据集
        /// </summary>
        public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection";

        /// <summary>
        /// 退回已选行并关闭
        /// </summary>
        public const string KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas";

        /// <summary>
        /// 退回已选行并清除
        /// </summary>
        public const string KEY_tbButton_ReturnAndClearDatas = "tbButton_ReturnAndClearDatas";

        /// <summary>
        /// 打印选中行(不清空数据集)
        /// </summary>
        public const string KEY_tbPrintSelectedQuick = "tbPrintSelectedQuick";

        /// <summary>
        /// 全部打印(不清空数据集)
        /// </summary>
        public const string KEY_tbPrintAllQuick = "tbPrintAllQuick";

        /// <summary>
        /// 提交
        /// </summary>
        public const string KEY_tbSplitSubmit = "tbSplitSubmit";

        /// <summary>
        /// 分组
        /// </summary>
        public const string KEY_tbSplitApprove = "tbSplitApprove";

        /// <summary>
        /// 审核
        /// </summary>
        public const string KEY_tbApprove = "tbApprove";

        /// <summary>
        /// 反审核
        /// </summary>
        public const string KEY_tbReject = "tbReject";

        /// <summary>
        /// 提交
        /// </summary>
        public const string KEY_tbSubmit = "tbSubmit";

        /// <summary>
        /// 分配取消
        /// </summary>
        public const string KEY_tbCancelAssign = "tbCancelAssign";

        /// <summary>
        /// 全流程跟踪
        /// </summary>
        public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_Seperator = "Seperator";

        /// <summary>
        /// 选项
        /// </summary>
        public const string KEY_tbPara = "tbPara";

        /// <summary>
        /// 关闭/打开
        /// </summary>
        public const string KEY_tbBillClose = "tbBillClose";

        /// <summary>
        /// 关闭/打开
        /// </summary>
        public const string KEY_tbUnBillClose = "tbUnBillClose";

        /// <summary>
        /// 关联跟踪
        /// </summary>
        public const string KEY_tbTrack = "tbTrack";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_Seperator_3 = "Seperator_3";

        /// <summary>
        /// 新增
        /// </summary>
        public const string KEY_tbNew_MFG = "tbNew_MFG";

        /// <summary>
        /// 上游单据
        /// </summary>
        public const string KEY_tbTrackUp = "tbTrackUp";

        /// <summary>
        /// 下游单据
        /// </summary>
        public const string KEY_tbTrackDown = "tbTrackDown";

        /// <summary>
        /// 下推
        /// </summary>
        public const string KEY_tbPush = "tbPush";

        /// <summary>
        /// 单据工作流程图
        /// </summary>
        public const string KEY_tbShowFlowChart = "tbShowFlowChart";

        /// <summary>
        /// 工作流程图
        /// </summary>
        public const string KEY_tbWorkFlowChart = "tbWorkFlowChart";

        /// <summary>
        /// 复制、查询
        /// </summary>
        public const string KEY_tbButton_1 = "tbButton_1";

        /// <summary>
        /// 调整顺序
        /// </summary>
        public const string KEY_tbButton_2 = "tbButton_2";

        /// <summary>
        /// 分配、取消分配
        /// </summary>
        public const string KEY_tbButton_3 = "tbButton_3";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_Seperator_2 = "Seperator_2";

        /// <summary>
        /// 作废
        /// </summary>
        public const string KEY_tbCancel = "tbCancel";

        /// <summary>
        /// 序列号
        /// </summary>
        public const string KEY_tbViewSN = "tbViewSN";

        /// <summary>
        /// 分隔符
        /// </summary>
        public const string KEY_Seperator_1 = "Seperator_1";

        /// <summary>
        /// 查看业务凭证
        /// </summary>
        public const string KEY_tbViewBizVoucher = "tbViewBizVoucher";

        /// <summary>
        /// 查看会计凭证
        /// </summary>
        public const string KEY_tbViewGlVoucher = "tbViewGlVoucher";

        /// <summary>
        /// 产线批级锁定
        /// </summary>
        public const string KEY_tbLotSNR = "tbLotSNR";
    }

    /// <summary>
    /// 菜单-[单据主体-行] 常量定义
    /// </summary>
    public static class CONST_FMenu_FEntity
    {
        /// <summary>
        /// ToolBar
        /// </summary>
        public const string KEY_ToolBar = "ToolBar";

        /// <summary>
        /// 插入行
        /// </summary>
        public const string KEY_tbInsertEntry = "tbInsertEntry";

        /// <summary>
        /// 删除行
        /// </summary>
        public const string KEY_tbDeleteEntry = "tbDeleteEntry";

        /// <summary>
        /// 批量填充
        /// </summary>
        public const string KEY_tbBatchFill = "tbBatchFill";

        /// <summary>
        /// 新组新行
        /// </summary>
        public const string KEY_tbNewList = "tbNewList";

        /// <summary>
        /// 新增行
        /// </summary>
        public const string KEY_tbNewEntry = "tbNewEntry";

        /// <summary>
        /// 上移行
        /// </summary>
        public const string KEY_tbMoveUp = "tbMoveUp";

        /// <summary>
        /// 下移行
        /// </summary>
        public const string KEY_tbMoveDown = "tbMoveDown";

        /// <summary>
        /// 行关联查询
        /// </summary>
        public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";

        /// <summary>
        /// 库存查询
        /// </summary>
        public const string KEY_tbQueryStock = "tbQueryStock";

        /// <summary>
        /// 分割线
        /// </summary>
        public const string KEY_Seperator = "Seperator";

        /// <summary>
        /// 行业务操作
        /// </summary>
        public const string KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";

        /// <summary>
        /// 复制行
        /// </summary>
        public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";

        /// <summary>
        /// 生成批号
        /// </summary>
        public const string KEY_tbGenLot = "tbGenLot";

        /// <summary>
        /// 批次特征管理
        /// </summary>
        public const string KEY_tbLotMaster = "tbLotMaster";

        /// <summary>
        /// 扫描序列号
        /// </summary>
        public const string KEY_tbScanSN = "tbScanSN";

        /// <summary>
        /// 产线批级锁定
        /// </summary>
        public const string KEY_tbLotSNR = "tbLotSNR";
    }

    /// <summary>
    /// 菜单-[单据主体-行-序列号子体] 常量定义
    /// </summary>
    public static class CONST_FMenu_FSerialSubEntity
    {
        /// <summary>
        /// ToolBar
        /// </summary>
        public const string KEY_ToolBar = "ToolBar";

        /// <summary>
        /// 新增序列号
        /// </summary>
        public const string KEY_tbNewSN = "tbNewSN";

        /// <summary>
        /// 删除SN
        /// </summary>
        public const string KEY_tbDelSN = "tbDelSN";

        /// <summary>
        /// 选择序列号
        /// </summary>
        public const string KEY_tbChoseSN = "tbChoseSN";

        /// <summary>
        /// 批量生成SN
        /// </summary>
        public const string KEY_tbBatchSN = "tbBatchSN";

        /// <summary>
        /// 查看序列号档案
        /// </summary>
        public const string KEY_tbViewSNMainFile = "tbViewSNMainFile";
    }

    /// <summary>
    /// 明细[序列号明细](FSerialSubEntity)
    /// </summary>
    public static class CONST_FSerialSubEntity
    {
        /// <summary>
        /// Serial-number entity. This class sits directly in CONST_PRD_RetStock, not inside
        /// CONST_FEntity, even though the menu caption places it under the entry.
        /// </summary>
        public const string ENTITY_FSerialSubEntity       = "FSerialSubEntity";
        /// <summary>
        /// The ORM name differs in form from the others: it is the table name without the "T_"
        /// prefix, not a short word.
        /// </summary>
        public const string ENTITY_ORM_PRD_RESTOCKSERIAL       = "PRD_RESTOCKSERIAL";
        /// <summary>
        /// Table name for the serial-number rows.
        /// </summary>
        public const string ENTITY_TABLE_T_PRD_RESTOCKSERIAL  = "T_PRD_RESTOCKSERIAL";

        /// <summary>
        /// 行标识
        /// </summary>
        public const string KEY_FDetailID = "FDetailID";

        /// <summary>
        /// 序号
        /// </summary>
        public const string KEY_FSEQ     = "FSEQ";

        /// <summary>
        /// 序列号
        /// </summary>
        public const string KEY_FSerialNo = "FSerialNo";
        
        /// <summary>
        /// 序列号
        /// </summary>
        public const string ORM_SerialNo = "SerialNo";

        /// <summary>
        /// 序列号
        /// </summary>
        public const string KEY_FSerialId = "FSerialId";
        
        /// <summary>
        /// 序列号
        /// </summary>
        public const string ORM_SerialId = "SerialId";

        /// <summary>
        /// Pairs with ORM_SerialId. FSerialNo and FSerialId carry the same caption but are separate
        /// fields.
        /// </summary>
        public const string ORM_SerialId_Id = "SerialId_Id";
        /// <summary>
        /// 备注
        /// </summary>
        public const string KEY_FSerialNote = "FSerialNote";
        
        /// <summary>
        /// 备注
        /// </summary>
        public const string ORM_SerialNote = "SerialNote";
    }
    }
}
