/*
 * Gives one form's header fields, layout controls, entry fields and entry toolbar items stable
 * string names, sorted into four nested classes. Data fields follow a KEY_/ORM_ pattern: the KEY_
 * value addresses the field in the form's metadata and the ORM_ value names the property on the
 * header or row data object. Fields that point at other records also carry an _Id-suffixed
 * property name. The header holds one production order line with several subtotal quantities,
 * while each entry row holds a quantity, unit, planned dates and stock-in limits. Because these
 * are const, callers in other assemblies get the values copied in at compile time, so changing one
 * means rebuilding them.
 */
using Kingdee.BOS;

namespace IxbeNo.Core.MFG.EnumConst
{
    public static class Consts_PRD_MoBillSplitRow
    {
        /// <summary>
        /// Header fields: the production order number and line, the organization, material,
        /// quantity and unit, followed by the subtotal quantities.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 单据头
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";

            /// <summary>
            /// 单据头ORM Entity.Key
            /// </summary>
            public const string ENTITY_ORM_BillHead = "BillHead";

            /// <summary>
            /// 生产订单号
            /// </summary>
            public const string KEY_FPrdMoBillNo = "FPrdMoBillNo";
            /// <summary>
            /// The ORM name uses "PRD" in capitals, so it differs in case from the key's "Prd".
            /// </summary>
            public const string ORM_PRDMoBillNo = "PRDMoBillNo";

            /// <summary>
            /// 生产行号
            /// </summary>
            public const string KEY_FPrdMoEntitySeq = "FPrdMoEntitySeq";
            /// <summary>
            /// The property name paired with the line-number key is SubReqEntitySeq, which does not
            /// follow the key's own name. Always take it from this constant rather than deriving it
            /// from KEY_FPrdMoEntitySeq.
            /// </summary>
            public const string ORM_SubReqEntitySeq = "SubReqEntitySeq";

            /// <summary>
            /// 委外组织
            /// </summary>
            public const string KEY_FSubOrgId = "FSubOrgId";
            public const string ORM_SubOrgId = "SubOrgId";
            /// <summary>
            /// _Id companion of the organization reference, naming the property that carries the
            /// organization's key.
            /// </summary>
            public const string ORM_SubOrgId_Id = "SubOrgId_Id";

            /// <summary>
            /// 生产订单物料编码
            /// </summary>
            public const string KEY_FPrdMoMaterialId = "FPrdMoMaterialId";
            public const string ORM_PrdMoMaterialId = "PrdMoMaterialId";
            public const string ORM_PrdMoMaterialId_Id = "PrdMoMaterialId_Id";

            /// <summary>
            /// 生产订单物料名称
            /// </summary>
            public const string KEY_FPrdMoMaterialName = "FPrdMoMaterialName";
            public const string ORM_PrdMoMaterialName = "PrdMoMaterialName";

            /// <summary>
            /// 生产数量
            /// </summary>
            public const string KEY_FPrdMoEntryQty = "FPrdMoEntryQty";
            /// <summary>
            /// This ORM name keeps the leading F, so it equals KEY_FPrdMoEntryQty.
            /// </summary>
            public const string ORM_FPrdMoEntryQty = "FPrdMoEntryQty";

            /// <summary>
            /// 生产订单单位
            /// </summary>
            public const string KEY_FPrdMoEntryUnitID = "FPrdMoEntryUnitID";
            public const string ORM_PrdMoEntryUnitID = "PrdMoEntryUnitID";
            /// <summary>
            /// _Id companion of the order's unit reference.
            /// </summary>
            public const string ORM_PrdMoEntryUnitID_Id = "PrdMoEntryUnitID_Id";

            /// <summary>
            /// 小计-汇报
            /// </summary>
            public const string KEY_FRepQty = "FRepQty";
            /// <summary>
            /// First of six subtotal fields: report, split, stock-in, pick, supply and schedule.
            /// Each is a quantity with one ORM name and no _Id form.
            /// </summary>
            public const string ORM_RepQty = "RepQty";

            /// <summary>
            /// 小计-拆分
            /// </summary>
            public const string KEY_FTotalSplitQty = "FTotalSplitQty";
            public const string ORM_TotalSplitQty = "TotalSplitQty";

            /// <summary>
            /// 小计-入库
            /// </summary>
            public const string KEY_FInstockQty = "FInstockQty";
            public const string ORM_InstockQty = "InstockQty";

            /// <summary>
            /// 小计-领料
            /// </summary>
            public const string KEY_FPickMtlQty = "FPickMtlQty";
            public const string ORM_PickMtlQty = "PickMtlQty";

            /// <summary>
            /// 小计-供应
            /// </summary>
            public const string KEY_FStockReadyQty = "FStockReadyQty";
            public const string ORM_StockReadyQty = "StockReadyQty";

            /// <summary>
            /// 小计-排程 
            /// </summary>
            public const string KEY_FScheduledQtySum = "FScheduledQtySum";
            public const string ORM_ScheduledQtySum = "ScheduledQtySum";
        }

        /// <summary>
        /// Names of layout controls rather than data fields, so they have no ORM counterparts.
        /// </summary>
        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";//基础资料列表
            public const string KEY_FBottomPnl = "FBottomPnl";//下部容器
            public const string KEY_FOK = "FOK";//确认按钮
            public const string KEY_FCancel = "FCancel";//取消按钮
            public const string KEY_FTopPnl = "FTopPnl";//上部容器
        }

        /// <summary>
        /// Entry grid names. ENTITY_FEntity addresses the grid on the form and ENTITY_ORM_Entity
        /// the collection of row objects behind it. FSeq below has only a form key and no ORM name.
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            /// 单据体
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";

            /// <summary>
            /// 单据体ORM Entity.Key
            /// </summary>
            public const string ENTITY_ORM_Entity = "Entity";

            /// <summary>
            /// 行号
            /// </summary>
            public const string KEY_FSeq = "FSeq";

            /// <summary>
            /// 拆分量
            /// </summary>
            public const string KEY_FSplitQty = "FSplitQty";
            /// <summary>
            /// Quantity entered on each row, expressed in the row's unit (FUnitID).
            /// </summary>
            public const string ORM_SplitQty = "SplitQty";

            /// <summary>
            /// 单位
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";
            public const string ORM_UnitID = "UnitID";
            /// <summary>
            /// _Id companion of the row unit reference.
            /// </summary>
            public const string ORM_UnitID_Id = "UnitID_Id";

            /// <summary>
            /// 计划开工时间
            /// </summary>
            public const string KEY_FPlanStartDate = "FPlanStartDate";
            public const string ORM_PlanStartDate = "PlanStartDate";

            /// <summary>
            /// 计划完工时间
            /// </summary>
            public const string KEY_FPlanFinishDate = "FPlanFinishDate";
            public const string ORM_PlanFinishDate = "PlanFinishDate";

            /// <summary>
            /// 基本单位数量
            /// </summary>
            public const string KEY_FBaseQty = "FBaseQty";
            /// <summary>
            /// Quantity in the base unit, paired with FBaseUnitId just below.
            /// </summary>
            public const string ORM_BaseQty = "BaseQty";

            /// <summary>
            /// 基本单位
            /// </summary>
            public const string KEY_FBaseUnitId = "FBaseUnitId";
            public const string ORM_BaseUnitId = "BaseUnitId";
            /// <summary>
            /// _Id companion of the base unit reference.
            /// </summary>
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";

            /// <summary>
            /// 物料编码 
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";
            public const string ORM_MaterialId = "MaterialId";
            /// <summary>
            /// _Id companion of the row's material reference.
            /// </summary>
            public const string ORM_MaterialId_Id = "MaterialId_Id";

            /// <summary>
            /// 入库超收上限数量
            /// </summary>
            public const string KEY_FStockInLimitH = "FStockInLimitH";
            /// <summary>
            /// The stock-in limits come as an upper (H) and lower (L) pair in the row unit. The
            /// same pair then repeats for the base unit.
            /// </summary>
            public const string ORM_StockInLimitH = "StockInLimitH";

            /// <summary>
            /// 入库超收下限数量
            /// </summary>
            public const string KEY_FStockInLimitL = "FStockInLimitL";
            public const string ORM_StockInLimitL = "StockInLimitL";

            /// <summary>
            /// 基本单位入库超收上限数量
            /// </summary>
            public const string KEY_FBaseStockInLimitH = "FBaseStockInLimitH";
            /// <summary>
            /// Base-unit versions of the two stock-in limits. Each is a separate field, not a view
            /// of the row-unit values.
            /// </summary>
            public const string ORM_BaseStockInLimitH = "BaseStockInLimitH";

            /// <summary>
            /// 基本单位入库超收下限数量
            /// </summary>
            public const string KEY_FBaseStockInLimitL = "FBaseStockInLimitL";
            public const string ORM_BaseStockInLimitL = "BaseStockInLimitL";

            /// <summary>
            /// 车间
            /// </summary>
            public const string KEY_FWorkShopId = "FWorkShopId";
            public const string ORM_WorkShopId = "WorkShopId";
            /// <summary>
            /// The workshop is a reference, so it follows the three-name pattern with an _Id
            /// property.
            /// </summary>
            public const string ORM_WorkShopId_Id = "WorkShopId_Id";
        }

        /// <summary>
        /// Toolbar above the entry grid. The tb values identify its items for adding and deleting
        /// rows.
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            /// <summary>
            /// 工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 新增分录
            /// </summary>
            public const string KEY_tbNewEntry = "tbNewEntry";

            /// <summary>
            /// 删除分录
            /// </summary>
            public const string KEY_tbDeleteEntry = "tbDeleteEntry";
        }
    }
}
