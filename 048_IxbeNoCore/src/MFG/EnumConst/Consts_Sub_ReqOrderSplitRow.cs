/*
 * Holds string keys for a form that splits a subcontract order row. The header keys describe the
 * source row: bill number, row number, organization, material, demand quantity and unit, and the
 * selected, split and picked totals. The entry keys describe each split row: its quantity and
 * units, plan dates, material and stock-in limit ratios. Most fields come as an F-prefixed field
 * key plus an ORM name. Reference fields add an _Id ORM name for the referenced id.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>委外订单拆分FORM表单常量Key定义</summary>
    public static class Consts_Sub_ReqOrderSplitRow
    {
        /// <summary>委外订单单据头表单Key定义</summary>
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";//单头分录标识
            public const string ENTITY_ORM_BillHead = "BillHead";//单头分录ORM键
            public const string KEY_FSubReqBillNo = "FSubReqBillNo";//来源单据编号FLD
            /// <summary>
            /// The source row number is paired with the bill number above it to identify the row
            /// being split.
            /// </summary>
            public const string ORM_SubReqBillNo = "SubReqBillNo";//来源单据编号Orm
            public const string KEY_FSubReqEntitySeq = "FSubReqEntitySeq";//来源单据行号FLD
            public const string ORM_SubReqEntitySeq = "SubReqEntitySeq";//来源单据行号Orm
            public const string KEY_FSubOrgId = "FSubOrgId";//委外组织FLD
            public const string ORM_SubOrgId = "SubOrgId";//委外组织Orm
            /// <summary>
            /// The _Id suffix names the ORM property holding the referenced organization's id,
            /// while ORM_SubOrgId names the reference itself.
            /// </summary>
            public const string ORM_SubOrgId_Id = "SubOrgId_Id";//委外组织eid Orm
            public const string KEY_FSubReqMaterialId = "FSubReqMaterialId";//来源单据物料FLD
            public const string ORM_SubReqMaterialId = "SubReqMaterialId";//来源单据物料Orm
            public const string ORM_SubReqMaterialId_Id = "SubReqMaterialId_Id";//来源单据物料eid Orm
            public const string KEY_FSubReqMaterialName = "FSubReqMaterialName";//来源单据物料名称FLD
            public const string ORM_SubReqMaterialName = "SubReqMaterialName";//来源单据物料名称Orm
            public const string KEY_FSubReqEntryQty = "FSubReqEntryQty";//需求数量
            /// <summary>
            /// Unlike its neighbours, this ORM name keeps the F prefix and equals the field key,
            /// "FSubReqEntryQty".
            /// </summary>
            public const string ORM_FSubReqEntryQty = "FSubReqEntryQty";//需求数量
            public const string KEY_FSubReqEntryUnitID = "FSubReqEntryUnitID";//需求单位FLD
            public const string ORM_SubReqEntryUnitID = "SubReqEntryUnitID";//需求单位Orm名
            public const string ORM_SubReqEntryUnitID_Id = "SubReqEntryUnitID_Id";//需求单位eid Orm名
            public const string KEY_FPurSelQty = "FPurSelQty";//已指定数量
            public const string ORM_PurSelQty = "PurSelQty";//已指定数量
            public const string KEY_FTotalSplitQty = "FTotalSplitQty";//累计拆分量
            public const string ORM_TotalSplitQty = "TotalSplitQty";//累计拆分量
            public const string KEY_FPickMtlQty = "FPickMtlQty";//已领料数量
            public const string ORM_PickMtlQty = "PickMtlQty";//已领料数量
        }
        /// <summary>委外订单单据体表单常量Key定义</summary>
        public static class CONST_FEntity
        {
            public const string ENTITY_FEntity = "FEntity";//分录标识
            public const string ENTITY_ORM_Entity = "Entity";//分录ORM键
            /// <summary>
            /// FSeq has no ORM partner in this class.
            /// </summary>
            public const string KEY_FSeq = "FSeq";//分录序号FLD名
            /// <summary>
            /// Each split quantity has a base-unit counterpart, KEY_FBaseQty, measured in the unit
            /// named by KEY_FBaseUnitId.
            /// </summary>
            public const string KEY_FSplitQty = "FSplitQty";//拆分量FLD名
            public const string ORM_SplitQty = "SplitQty";//拆分量Orm名
            public const string KEY_FUnitID = "FUnitID";//拆分单位FLD名
            public const string ORM_UnitID = "UnitID";//拆分单位Orm名
            public const string ORM_UnitID_Id = "UnitID_Id";//单位拆分单位eid Orm名
            public const string KEY_FPlanStartDate = "FPlanStartDate";//计划开工日期FLD名
            public const string ORM_PlanStartDate = "PlanStartDate";//计划开工日期Orm名
            public const string KEY_FPlanFinishDate = "FPlanFinishDate";//计划完工日期FLD名
            public const string ORM_PlanFinishDate = "PlanFinishDate";//计划完工日期Orm名
            public const string KEY_FBaseQty = "FBaseQty";//拆分量基本FLD名
            public const string ORM_BaseQty = "BaseQty";//拆分量基本Orm名
            public const string KEY_FBaseUnitId = "FBaseUnitId";//基本单位FLD名
            public const string ORM_BaseUnitId = "BaseUnitId";//基本单位Orm名
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";//基本单位eid Orm名
            /// <summary>
            /// The material keys follow the same pattern as the header's: a field key, an ORM name
            /// and an _Id ORM name.
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";//物料编码FLD名
            public const string ORM_MaterialId = "MaterialId";//物料编码Orm名
            public const string ORM_MaterialId_Id = "MaterialId_Id";//物料编码eid Orm名
            ///<summary>计划入库上限比例FLD名</summary>
            public const string KEY_FStockInLimitH = "FStockInLimitH";//计划入库上限比例FLD名
            /// <summary>
            /// The limit ratios come in two sets, one as entered and one in the base unit (the
            /// FBase-prefixed keys). Each set has an upper bound, H, and a lower bound, L.
            /// </summary>
            public const string ORM_StockInLimitH = "StockInLimitH";//计划入库上限比例Orm名
            public const string KEY_FStockInLimitL = "FStockInLimitL";//计划入库下限比例FLD名
            public const string ORM_StockInLimitL = "StockInLimitL";//计划入库下限比例Orm名
            public const string KEY_FBaseStockInLimitH = "FBaseStockInLimitH";//计划入库上限比例基本单位FLD名
            public const string ORM_BaseStockInLimitH = "BaseStockInLimitH";//计划入库上限比例基本单位Orm名
            public const string KEY_FBaseStockInLimitL = "FBaseStockInLimitL";//计划入库下限比例基本单位FLD名
            public const string ORM_BaseStockInLimitL = "BaseStockInLimitL";//计划入库下限比例基本单位Orm名
        }
    }
}
