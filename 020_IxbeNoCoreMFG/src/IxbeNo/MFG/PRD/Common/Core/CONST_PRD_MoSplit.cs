namespace IxbeNo.MFG.PRD.Common.Core
{
    /// <summary>
    /// 制造-分批下达
    /// </summary>
    public static class CONST_PRD_MoSplit
    {
        /// <summary>
        /// 表头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 表头_实体
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";

            /// <summary>
            /// 表头_Orm
            /// </summary>
            public const string ENTITY_ORM_BillHead = "BillHead";
            /// <summary>
            /// 随工单会签组织
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";

            /// <summary>
            /// 随工单会签组织_Orm
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";

            /// <summary>
            /// 随工单会签组织_Orm_Id
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";
            /// <summary>
            /// 车间
            /// </summary>
            public const string KEY_FHeadWorkShopID = "FHeadWorkShopID";

            /// <summary>
            /// 车间_Orm
            /// </summary>
            public const string ORM_HeadWorkShopID = "HeadWorkShopID";

            /// <summary>
            /// 车间_Orm_Id
            /// </summary>
            public const string ORM_HeadWorkShopID_Id = "HeadWorkShopID_Id";
            /// <summary>
            /// 生产小组
            /// </summary>
            public const string KEY_FWorkGroupId = "FWorkGroupId";

            /// <summary>
            /// 生产小组_Orm
            /// </summary>
            public const string ORM_WorkGroupId = "WorkGroupId";

            /// <summary>
            /// 生产小组_Orm_Id
            /// </summary>
            public const string ORM_WorkGroupId_Id = "WorkGroupId_Id";
            /// <summary>
            /// 计划员
            /// </summary>
            public const string KEY_FPlannerID = "FPlannerID";

            /// <summary>
            /// 计划员_Orm
            /// </summary>
            public const string ORM_PlannerID = "PlannerID";

            /// <summary>
            /// 计划员_Orm_Id
            /// </summary>
            public const string ORM_PlannerID_Id = "PlannerID_Id";
            /// <summary>
            /// 分批类型
            /// </summary>
            public const string KEY_FMoSplitType = "FMoSplitType";

            /// <summary>
            /// 分批类型_Orm
            /// </summary>
            public const string ORM_MoSplitType = "MoSplitType";
            /// <summary>
            /// 汇总日期
            /// </summary>
            public const string KEY_FDate = "FDate";

            /// <summary>
            /// 汇总日期_Orm
            /// </summary>
            public const string ORM_Date = "Date";
        }

        /// <summary>
        /// 画布
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// 主容器
            /// </summary>
            public const string KEY__Bill = "_Bill";
            /// <summary>
            /// 单据
            /// </summary>
            public const string KEY_FPanel = "FPanel";
            /// <summary>
            /// 分割容器2
            /// </summary>
            public const string KEY_FSpliteContainer2 = "FSpliteContainer2";
            /// <summary>
            /// 分割容器3
            /// </summary>
            public const string KEY_FSpliteContainer3 = "FSpliteContainer3";
            /// <summary>
            /// 页签
            /// </summary>
            public const string KEY_FTab = "FTab";
            /// <summary>
            /// 订单行信息
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";
            /// <summary>
            /// 页签1
            /// </summary>
            public const string KEY_FTab1 = "FTab1";
            /// <summary>
            /// 分批结果
            /// </summary>
            public const string KEY_FTab1_P0 = "FTab1_P0";
        }

        /// <summary>
        /// 菜单
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// 工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 下推计算
            /// </summary>
            public const string KEY_tbPull = "tbPull";
            /// <summary>
            /// 生成计划订单
            /// </summary>
            public const string KEY_tbCreate = "tbCreate";
            /// <summary>
            /// 撤消
            /// </summary>
            public const string KEY_tbCancel = "tbCancel";
        }

        /// <summary>
        /// 菜单FMOEntry
        /// </summary>
        public static class CONST_FMenu_FMoEntity
        {
            /// <summary>
            /// 工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 仅增加行
            /// </summary>
            public const string KEY_tbAddRow = "tbAddRow";
            /// <summary>
            /// 删除行
            /// </summary>
            public const string KEY_tbDeleteEntry = "tbDeleteEntry";
        }

        /// <summary>
        /// 菜单FSpiltEntity
        /// </summary>
        public static class CONST_FMenu_FSpiltEntity
        {
            /// <summary>
            /// 工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 复制行
            /// </summary>
            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";
            /// <summary>
            /// 删除行
            /// </summary>
            public const string KEY_tbDeleteSplitEntry = "tbDeleteSplitEntry";
            /// <summary>
            /// 批量填充
            /// </summary>
            public const string KEY_tbBatchFill = "tbBatchFill";
            /// <summary>
            /// 批量插入
            /// </summary>
            public const string KEY_tbBatchAdd = "tbBatchAdd";
        }

        /// <summary>
        /// 生产订单
        /// </summary>
        public static class CONST_FMoEntity
        {
            /// <summary>
            /// 生产订单_实体
            /// </summary>
            public const string ENTITY_FMoEntity = "FMoEntity";

            /// <summary>
            /// 生产订单_Orm
            /// </summary>
            public const string ENTITY_ORM_MoEntity = "MoEntity";
            /// <summary>
            /// 生产订单编号
            /// </summary>
            public const string KEY_FMOBillNO = "FMOBillNO";

            /// <summary>
            /// 生产订单编号_Orm
            /// </summary>
            public const string ORM_MOBillNO = "MOBillNO";
            /// <summary>
            /// 物料行号
            /// </summary>
            public const string KEY_FMoSeq = "FMoSeq";

            /// <summary>
            /// 物料行号_Orm
            /// </summary>
            public const string ORM_MoSeq = "MoSeq";
            /// <summary>
            /// 物料编码
            /// </summary>
            public const string KEY_FMaterialID = "FMaterialID";

            /// <summary>
            /// 物料编码_Orm
            /// </summary>
            public const string ORM_MaterialID = "MaterialID";

            /// <summary>
            /// 物料编码_Orm_Id
            /// </summary>
            public const string ORM_MaterialID_Id = "MaterialID_Id";
            /// <summary>
            /// 物料名称
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";

            /// <summary>
            /// 物料名称_Orm
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";
            /// <summary>
            /// 规格型号
            /// </summary>
            public const string KEY_FMaterialModel = "FMaterialModel";

            /// <summary>
            /// 规格型号_Orm
            /// </summary>
            public const string ORM_MaterialModel = "MaterialModel";
            /// <summary>
            /// BOM版本
            /// </summary>
            public const string KEY_FBomId = "FBomId";

            /// <summary>
            /// BOM版本_Orm
            /// </summary>
            public const string ORM_BomId = "BomId";

            /// <summary>
            /// BOM版本_Orm_Id
            /// </summary>
            public const string ORM_BomId_Id = "BomId_Id";
            /// <summary>
            /// 车间
            /// </summary>
            public const string KEY_FWorkshopID = "FWorkshopID";

            /// <summary>
            /// 车间_Orm
            /// </summary>
            public const string ORM_WorkshopID = "WorkshopID";

            /// <summary>
            /// 车间_Orm_Id
            /// </summary>
            public const string ORM_WorkshopID_Id = "WorkshopID_Id";
            /// <summary>
            /// 数量
            /// </summary>
            public const string KEY_FQty = "FQty";

            /// <summary>
            /// 数量_Orm
            /// </summary>
            public const string ORM_Qty = "Qty";
            /// <summary>
            /// 基本单位数量
            /// </summary>
            public const string KEY_FBaseQty = "FBaseQty";

            /// <summary>
            /// 基本单位数量_Orm
            /// </summary>
            public const string ORM_BaseQty = "BaseQty";
            /// <summary>
            /// 单位
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";

            /// <summary>
            /// 单位_Orm
            /// </summary>
            public const string ORM_UnitId = "UnitId";

            /// <summary>
            /// 单位_Orm_Id
            /// </summary>
            public const string ORM_UnitId_Id = "UnitId_Id";
            /// <summary>
            /// 基本单位
            /// </summary>
            public const string KEY_FBaseUnitID = "FBaseUnitID";

            /// <summary>
            /// 基本单位_Orm
            /// </summary>
            public const string ORM_BaseUnitId = "BaseUnitId";

            /// <summary>
            /// 基本单位_Orm_Id
            /// </summary>
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";
            /// <summary>
            /// 计划开工日期
            /// </summary>
            public const string KEY_FPlanStartDate = "FPlanStartDate";

            /// <summary>
            /// 计划开工日期_Orm
            /// </summary>
            public const string ORM_PlanStartDate = "PlanStartDate";
            /// <summary>
            /// 计划完工日期
            /// </summary>
            public const string KEY_FPlanFinishDate = "FPlanFinishDate";

            /// <summary>
            /// 计划完工日期_Orm
            /// </summary>
            public const string ORM_PlanFinishDate = "PlanFinishDate";
            /// <summary>
            /// 状态
            /// </summary>
            public const string KEY_FMOStatus = "FMOStatus";

            /// <summary>
            /// 状态_Orm
            /// </summary>
            public const string ORM_MOStatus = "MOStatus";
            /// <summary>
            /// 报工数量
            /// </summary>
            public const string KEY_FRptQty = "FRptQty";

            /// <summary>
            /// 报工数量_Orm
            /// </summary>
            public const string ORM_RptQty = "RptQty";
            /// <summary>
            /// 基本单位报工数量
            /// </summary>
            public const string KEY_FBaseRptQty = "FBaseRptQty";

            /// <summary>
            /// 基本单位报工数量_Orm
            /// </summary>
            public const string ORM_BaseRptQty = "BaseRptQty";
            /// <summary>
            /// 入库数量
            /// </summary>
            public const string KEY_FStockInQty = "FStockInQty";

            /// <summary>
            /// 入库数量_Orm
            /// </summary>
            public const string ORM_StockInQty = "StockInQty";
            /// <summary>
            /// 基本单位入库数量
            /// </summary>
            public const string KEY_FBaseStockInQty = "FBaseStockInQty";

            /// <summary>
            /// 基本单位入库数量_Orm
            /// </summary>
            public const string ORM_BaseStockInQty = "BaseStockInQty";
            /// <summary>
            /// 本次分批数量
            /// </summary>
            public const string KEY_FSplitQty = "FSplitQty";

            /// <summary>
            /// 本次分批数量_Orm
            /// </summary>
            public const string ORM_SplitQty = "SplitQty";
            /// <summary>
            /// 基本单位本次分批数量
            /// </summary>
            public const string KEY_FBaseSpiltQty = "FBaseSpiltQty";

            /// <summary>
            /// 基本单位本次分批数量_Orm
            /// </summary>
            public const string ORM_BaseSpiltQty = "BaseSpiltQty";
            /// <summary>
            /// 已下达数量
            /// </summary>
            public const string KEY_FTotalSpiltQty = "FTotalSpiltQty";

            /// <summary>
            /// 已下达数量_Orm
            /// </summary>
            public const string ORM_TotalSpiltQty = "TotalSpiltQty";
            /// <summary>
            /// 基本单位已下达数量
            /// </summary>
            public const string KEY_FBaseTotalSpiltQty = "FBaseTotalSpiltQty";

            /// <summary>
            /// 基本单位已下达数量_Orm
            /// </summary>
            public const string ORM_BaseTotalSpiltQty = "BaseTotalSpiltQty";
            /// <summary>
            /// 源单ID
            /// </summary>
            public const string KEY_FMoId = "FMoId";

            /// <summary>
            /// 源单ID_Orm
            /// </summary>
            public const string ORM_MoId = "MoId";
            /// <summary>
            /// 源单分录ID
            /// </summary>
            public const string KEY_FMoEntryId = "FMoEntryId";

            /// <summary>
            /// 源单分录ID_Orm
            /// </summary>
            public const string ORM_MoEntryId = "MoEntryId";
            /// <summary>
            /// 委外组织
            /// </summary>
            public const string KEY_FEnTrustOrgId = "FEnTrustOrgId";

            /// <summary>
            /// 委外组织_Orm
            /// </summary>
            public const string ORM_EnTrustOrgId = "EnTrustOrgId";

            /// <summary>
            /// 委外组织_Orm_Id
            /// </summary>
            public const string ORM_EnTrustOrgId_Id = "EnTrustOrgId_Id";
            /// <summary>
            /// 齐套日期
            /// </summary>
            public const string KEY_FConveyDate = "FConveyDate";

            /// <summary>
            /// 齐套日期_Orm
            /// </summary>
            public const string ORM_ConveyDate = "ConveyDate";
        }

        /// <summary>
        /// 表身
        /// </summary>
        public static class CONST_FSpiltEntity
        {
            /// <summary>
            /// 表身_实体
            /// </summary>
            public const string ENTITY_FSpiltEntity = "FSpiltEntity";

            /// <summary>
            /// 表身_Orm
            /// </summary>
            public const string ENTITY_ORM_SpiltEntity = "SpiltEntity";
            /// <summary>
            /// 分录主键
            /// </summary>
            public const string KEY_Seq = "Seq";
            /// <summary>
            /// 选择
            /// </summary>
            public const string KEY_FIsSelect = "FIsSelect";

            /// <summary>
            /// 选择_Orm
            /// </summary>
            public const string ORM_IsSelect = "IsSelect";
            /// <summary>
            /// 分批生产订单ID
            /// </summary>
            public const string KEY_FSplitMoId = "FSplitMoId";

            /// <summary>
            /// 分批生产订单ID_Orm
            /// </summary>
            public const string ORM_SplitMoId = "SplitMoId";
            /// <summary>
            /// 分批分录ID
            /// </summary>
            public const string KEY_FSplitMoEntryId = "FSplitMoEntryId";

            /// <summary>
            /// 分批分录ID_Orm
            /// </summary>
            public const string ORM_SplitMoEntryId = "SplitMoEntryId";
            /// <summary>
            /// 分批生产订单编号
            /// </summary>
            public const string KEY_FMOBillNO2 = "FMOBillNO2";

            /// <summary>
            /// 分批生产订单编号_Orm
            /// </summary>
            public const string ORM_MoBillNo = "MoBillNo";
            /// <summary>
            /// 分批物料行号
            /// </summary>
            public const string KEY_FMoEntrySeq = "FMoEntrySeq";

            /// <summary>
            /// 分批物料行号_Orm
            /// </summary>
            public const string ORM_MoEntrySeq = "MoEntrySeq";
            /// <summary>
            /// 生单方式
            /// </summary>
            public const string KEY_FGenerateType = "FGenerateType";

            /// <summary>
            /// 生单方式_Orm
            /// </summary>
            public const string ORM_GenerateType = "GenerateType";
            /// <summary>
            /// 分批工单组织
            /// </summary>
            public const string KEY_FEntryOrgId = "FEntryOrgId";

            /// <summary>
            /// 分批工单组织_Orm
            /// </summary>
            public const string ORM_EntryOrgId = "EntryOrgId";

            /// <summary>
            /// 分批工单组织_Orm_Id
            /// </summary>
            public const string ORM_EntryOrgId_Id = "EntryOrgId_Id";
            /// <summary>
            /// 工单类型
            /// </summary>
            public const string KEY_FBillType = "FBillType";

            /// <summary>
            /// 工单类型_Orm
            /// </summary>
            public const string ORM_BillType = "BillType";

            /// <summary>
            /// 工单类型_Orm_Id
            /// </summary>
            public const string ORM_BillType_Id = "BillType_Id";
            /// <summary>
            /// 分批货主
            /// </summary>
            public const string KEY_FSubOrgId = "FSubOrgId";

            /// <summary>
            /// 分批货主_Orm
            /// </summary>
            public const string ORM_SubOrgId = "SubOrgId";

            /// <summary>
            /// 分批货主_Orm_Id
            /// </summary>
            public const string ORM_SubOrgId_Id = "SubOrgId_Id";
            /// <summary>
            /// BOM版本
            /// </summary>
            public const string KEY_FBOMID2 = "FBOMID2";

            /// <summary>
            /// BOM版本_Orm
            /// </summary>
            public const string ORM_BOMId = "BOMId";

            /// <summary>
            /// BOM版本_Orm_Id
            /// </summary>
            public const string ORM_BOMId_Id = "BOMId_Id";
            /// <summary>
            /// 分批数量
            /// </summary>
            public const string KEY_FQty2 = "FQty2";

            /// <summary>
            /// 分批数量_Orm
            /// </summary>
            public const string ORM_Qty = "Qty";
            /// <summary>
            /// 分批车间
            /// </summary>
            public const string KEY_FWorkShopId2 = "FWorkShopId2";

            /// <summary>
            /// 分批车间_Orm
            /// </summary>
            public const string ORM_WorkShopId = "WorkShopId";

            /// <summary>
            /// 分批车间_Orm_Id
            /// </summary>
            public const string ORM_WorkShopId_Id = "WorkShopId_Id";
            /// <summary>
            /// 采购组织
            /// </summary>
            public const string KEY_FPurorgId = "FPurorgId";

            /// <summary>
            /// 采购组织_Orm
            /// </summary>
            public const string ORM_PurorgId = "PurorgId";

            /// <summary>
            /// 采购组织_Orm_Id
            /// </summary>
            public const string ORM_PurorgId_Id = "PurorgId_Id";
            /// <summary>
            /// 委外供应商
            /// </summary>
            public const string KEY_FSupplierId = "FSupplierId";

            /// <summary>
            /// 委外供应商_Orm
            /// </summary>
            public const string ORM_SupplierId = "SupplierId";

            /// <summary>
            /// 委外供应商_Orm_Id
            /// </summary>
            public const string ORM_SupplierId_Id = "SupplierId_Id";
            /// <summary>
            /// 分批计划开工日期
            /// </summary>
            public const string KEY_FPlanStartDate2 = "FPlanStartDate2";

            /// <summary>
            /// 分批计划开工日期_Orm
            /// </summary>
            public const string ORM_PlanStartDate = "PlanStartDate";
            /// <summary>
            /// 分批计划完工日期
            /// </summary>
            public const string KEY_FPlanFinishDate2 = "FPlanFinishDate2";

            /// <summary>
            /// 分批计划完工日期_Orm
            /// </summary>
            public const string ORM_PlanFinishDate = "PlanFinishDate";
            /// <summary>
            /// 入库货主类型
            /// </summary>
            public const string KEY_FInStockOwnerTypeId = "FInStockOwnerTypeId";

            /// <summary>
            /// 入库货主类型_Orm
            /// </summary>
            public const string ORM_InStockOwnerTypeId = "InStockOwnerTypeId";
            /// <summary>
            /// 生产入库货主
            /// </summary>
            public const string KEY_FStockInOwnerId = "FStockInOwnerId";

            /// <summary>
            /// 生产入库货主_Orm
            /// </summary>
            public const string ORM_StockInOwnerId = "StockInOwnerId";

            /// <summary>
            /// 生产入库货主_Orm_Id
            /// </summary>
            public const string ORM_StockInOwnerId_Id = "StockInOwnerId_Id";
            /// <summary>
            /// 生产入库库存组织
            /// </summary>
            public const string KEY_FStockOrgId = "FStockOrgId";

            /// <summary>
            /// 生产入库库存组织_Orm
            /// </summary>
            public const string ORM_StockOrgId = "StockOrgId";

            /// <summary>
            /// 生产入库库存组织_Orm_Id
            /// </summary>
            public const string ORM_StockOrgId_Id = "StockOrgId_Id";
            /// <summary>
            /// 生产入库仓库
            /// </summary>
            public const string KEY_FStockId = "FStockId";

            /// <summary>
            /// 生产入库仓库_Orm
            /// </summary>
            public const string ORM_StockId = "StockId";

            /// <summary>
            /// 生产入库仓库_Orm_Id
            /// </summary>
            public const string ORM_StockId_Id = "StockId_Id";
            /// <summary>
            /// 生产入库仓位
            /// </summary>
            public const string KEY_FStockLocId = "FStockLocId";

            /// <summary>
            /// 生产入库仓位_Orm
            /// </summary>
            public const string ORM_StockLocId = "StockLocId";
            /// <summary>
            /// 分批物料编码
            /// </summary>
            public const string KEY_FSplitMaterialID = "FSplitMaterialID";

            /// <summary>
            /// 分批物料编码_Orm
            /// </summary>
            public const string ORM_SplitMaterialID = "SplitMaterialID";

            /// <summary>
            /// 分批物料编码_Orm_Id
            /// </summary>
            public const string ORM_SplitMaterialID_Id = "SplitMaterialID_Id";
            /// <summary>
            /// 本次分批基本数量
            /// </summary>
            public const string KEY_FBaseSplitQty = "FBaseSplitQty";

            /// <summary>
            /// 本次分批基本数量_Orm
            /// </summary>
            public const string ORM_BaseSplitQty = "BaseSplitQty";
            /// <summary>
            /// 本次分批单位
            /// </summary>
            public const string KEY_FSplitUnitID = "FSplitUnitID";

            /// <summary>
            /// 本次分批单位_Orm
            /// </summary>
            public const string ORM_SplitUnitID = "SplitUnitID";

            /// <summary>
            /// 本次分批单位_Orm_Id
            /// </summary>
            public const string ORM_SplitUnitID_Id = "SplitUnitID_Id";
            /// <summary>
            /// 本次分批基本单位
            /// </summary>
            public const string KEY_FBaseSplitUnitID = "FBaseSplitUnitID";

            /// <summary>
            /// 本次分批基本单位_Orm
            /// </summary>
            public const string ORM_BaseSplitUnitID = "BaseSplitUnitID";

            /// <summary>
            /// 本次分批基本单位_Orm_Id
            /// </summary>
            public const string ORM_BaseSplitUnitID_Id = "BaseSplitUnitID_Id";
            /// <summary>
            /// 工艺路线
            /// </summary>
            public const string KEY_FRoutingId = "FRoutingId";

            /// <summary>
            /// 工艺路线_Orm
            /// </summary>
            public const string ORM_RoutingId = "RoutingId";

            /// <summary>
            /// 工艺路线_Orm_Id
            /// </summary>
            public const string ORM_RoutingId_Id = "RoutingId_Id";
            /// <summary>
            /// 原工单数量
            /// </summary>
            public const string KEY_FOldMoQty = "FOldMoQty";

            /// <summary>
            /// 原工单数量_Orm
            /// </summary>
            public const string ORM_OldMoQty = "OldMoQty";
            /// <summary>
            /// 原工单基本单位数量
            /// </summary>
            public const string KEY_FOldBaseQty = "FOldBaseQty";

            /// <summary>
            /// 原工单基本单位数量_Orm
            /// </summary>
            public const string ORM_OldBaseQty = "OldBaseQty";
        }
    }
}
