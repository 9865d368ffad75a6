/*
 * Gives the header fields, entry fields and toolbar buttons of one form stable string names, so
 * code can address them without repeating literals. Most fields come as a pair: a KEY_ value that
 * names the field in the form's metadata, and an ORM_ value that names the matching property on
 * the row or header data object. The ORM_ value is usually the key with its leading F dropped.
 * Fields that point at other records add a third name ending in _Id. Because these are const,
 * callers in other assemblies get the values copied in at compile time, so changing one means
 * rebuilding those callers.
 */
using Kingdee.BOS;

namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 物料追料明细表
    /// </summary>
    public static class CONST_PRD_TraceMaterialQuery
    {
        /// <summary>
        /// Header-level names. The ENTITY_ values name the header entity itself, once as the form
        /// sees it and once as the data object sees it. The KEY_/ORM_ pairs below name fields on
        /// that entity.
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
            /// 生产组织
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";
            /// <summary>
            /// Property name for reading the production organization from the header data object.
            /// Use KEY_FPrdOrgId instead when addressing the field through the form.
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// The _Id form names a separate property from PrdOrgId. Use it where only the
            /// organization's key is wanted, not the referenced object.
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";

            /// <summary>
            /// 追料单号
            /// </summary>
            public const string KEY_FLANumber = "FLANumber";
            /// <summary>
            /// The trace number is plain text, so it has a single ORM name and no _Id form.
            /// </summary>
            public const string ORM_LANumber = "LANumber";
        }

        /// <summary>
        /// Entry-level names. ENTITY_FEntity addresses the grid on the form and ENTITY_ORM_Entity
        /// the collection of row objects behind it. Every field below belongs to a single row.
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
            /// 物料编码
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";
            public const string ORM_MaterialId = "MaterialId";
            /// <summary>
            /// Companion of MaterialId. Read this one when only the material's key is needed, for
            /// example to compare or filter rows by material.
            /// </summary>
            public const string ORM_MaterialId_Id = "MaterialId_Id";

            /// <summary>
            /// 物料名称
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";
            public const string ORM_MaterialName = "MaterialName";

            /// <summary>
            /// 规格型号
            /// </summary>
            public const string KEY_FSpecification = "FSpecification";
            /// <summary>
            /// Unlike its neighbours, this ORM name keeps the leading F, so it equals
            /// KEY_FSpecification. Building the property name by stripping F from the key would
            /// give a different string.
            /// </summary>
            public const string ORM_FSpecification = "FSpecification";

            /// <summary>
            /// 辅助属性
            /// </summary>
            public const string KEY_FAuxPropId = "FAuxPropId";
            public const string ORM_AuxPropId= "AuxPropId";

            /// <summary>
            /// 计划跟踪号
            /// </summary>
            public const string KEY_FMTONO = "FMTONO";
            public const string ORM_MTONO = "MTONO";

            /// <summary>
            /// BOM版本号
            /// </summary>
            public const string KEY_FBomId = "FBomId";
            public const string ORM_BomId = "BomId";
            /// <summary>
            /// The BOM field refers to another record, so it has the same three-name pattern as
            /// material and unit.
            /// </summary>
            public const string ORM_BomId_Id = "BomId_Id";

            /// <summary>
            /// 基本单位
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";
            public const string ORM_UnitId = "UnitId";
            /// <summary>
            /// This unit goes with the demand and remaining quantities. The base unit further down
            /// has its own KEY_/ORM_ names and is a different field.
            /// </summary>
            public const string ORM_UnitId_Id = "UnitId_Id";

            /// <summary>
            /// 需求欠料量
            /// </summary>
            public const string KEY_FLackQtyLack = "FLackQtyLack";
            /// <summary>
            /// Demand shortage quantity in the row's unit. FBaseLackQtyLack further down is a
            /// separate field holding the base-unit figure.
            /// </summary>
            public const string ORM_LackQtyLack = "LackQtyLack";

            /// <summary>
            /// 剩余欠料量
            /// </summary>
            public const string KEY_FRemainLackQty = "FRemainLackQty";
            public const string ORM_RemainLackQty = "RemainLackQty";

            /// <summary>
            /// 采购单号
            /// </summary>
            public const string KEY_FPurOrderNumber = "FPurOrderNumber";
            public const string ORM_PurOrderNumber = "PurOrderNumber";

            /// <summary>
            /// 采购单序号
            /// </summary>
            public const string KEY_FPurOrderSeq = "FPurOrderSeq";
            public const string ORM_PurOrderSeq = "PurOrderSeq";

            /// <summary>
            /// 采购单位
            /// </summary>
            public const string KEY_FPurOrderUnitID = "FPurOrderUnitID";
            public const string ORM_PurOrderUnitID = "PurOrderUnitID";
            /// <summary>
            /// The purchase unit refers to another record, so it also has an _Id property name.
            /// </summary>
            public const string ORM_PurOrderUnitID_Id = "PurOrderUnitID_Id";

            /// <summary>
            /// 采购数量
            /// </summary>
            public const string KEY_FPurQty = "FPurQty";
            public const string ORM_PurQty = "PurQty";

            /// <summary>
            /// 要料日期
            /// </summary>
            public const string KEY_FDeliveryDate = "FDeliveryDate";
            public const string ORM_DeliveryDate = "DeliveryDate";

            /// <summary>
            /// 入库未汇总数
            /// </summary>
            public const string KEY_FRemainInStkQty = "FRemainInStkQty";
            /// <summary>
            /// Stock-in and collected-but-not-stocked quantities each have a single ORM name and no
            /// _Id form.
            /// </summary>
            public const string ORM_RemainInStkQty = "RemainInStkQty";

            /// <summary>
            /// 已领未领料数
            /// </summary>
            public const string KEY_FColtedMtrlNoStkQty = "FColtedMtrlNoStkQty";
            public const string ORM_ColtedMtrlNoStkQty = "ColtedMtrlNoStkQty";

            /// <summary>
            /// 追料日期
            /// </summary>
            public const string KEY_FTraceMtrlDate = "FTraceMtrlDate";
            public const string ORM_TraceMtrlDate = "TraceMtrlDate";

            /// <summary>
            /// 追料量
            /// </summary>
            public const string KEY_FTraceMtrlQty = "FTraceMtrlQty";
            /// <summary>
            /// Trace quantity in the row's unit. Its base-unit counterpart is FBaseTraceMtrlQty.
            /// </summary>
            public const string ORM_TraceMtrlQty = "TraceMtrlQty";

            /// <summary>
            /// 供应商
            /// </summary>
            public const string KEY_FSupplierId = "FSupplierId";
            public const string ORM_SupplierId = "SupplierId";
            /// <summary>
            /// The supplier is a reference, so this _Id name gives its key. The contact number that
            /// follows is plain text with a single name.
            /// </summary>
            public const string ORM_SupplierId_Id = "SupplierId_Id";

            /// <summary>
            /// 供应商联系电话
            /// </summary>
            public const string KEY_FSupplierContactNO = "FSupplierContactNO";
            public const string ORM_SupplierContactNO = "SupplierContactNO";

            /// <summary>
            /// 基本需求欠料量
            /// </summary>
            public const string KEY_FBaseLackQtyLack = "FBaseLackQtyLack";
            /// <summary>
            /// Start of the base-unit quantity fields: demand shortage, trace quantity and
            /// remaining shortage, each kept beside its row-unit field.
            /// </summary>
            public const string ORM_BaseLackQtyLack = "BaseLackQtyLack";

            /// <summary>
            /// 基本追料量
            /// </summary>
            public const string KEY_FBaseTraceMtrlQty = "FBaseTraceMtrlQty";
            public const string ORM_BaseTraceMtrlQty = "BaseTraceMtrlQty";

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
            /// 基本剩余欠料量
            /// </summary>
            public const string KEY_FBaseRemainLackQty = "FBaseRemainLackQty";
            public const string ORM_BaseRemainLackQty = "BaseRemainLackQty";

            /// <summary>
            /// 需求单据类型
            /// </summary>
            public const string KEY_FDEMANDTYPE = "FDEMANDTYPE";
            /// <summary>
            /// The key is written all in capitals while the ORM name is mixed case, so this name
            /// cannot be derived from the key by removing the F alone.
            /// </summary>
            public const string ORM_DemandType = "DemandType";

            /// <summary>
            /// 需求单据编码
            /// </summary>
            public const string KEY_FDemandBillNo = "FDemandBillNo";
            public const string ORM_DemandBillNo = "DemandBillNo";

            /// <summary>
            /// 需求单据分录内码
            /// </summary>
            public const string KEY_FDemandBillEntrySeq = "FDemandBillEntrySeq";
            /// <summary>
            /// The demand bill number and entry sequence are each a single plain value with no _Id
            /// form.
            /// </summary>
            public const string ORM_DemandBillEntrySeq = "DemandBillEntrySeq";
        }

        /// <summary>
        /// Toolbar names. KEY_ToolBar identifies the bar and each tb value identifies one of its
        /// items. These are not data fields, so none has an ORM name.
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// 工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 导出
            /// </summary>
            public const string KEY_tbExport = "tbExport";

            /// <summary>
            /// 刷新 
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";

            /// <summary>
            /// 退出
            /// </summary>
            public const string KEY_tbExit = "tbExit";
        }
    }
}
