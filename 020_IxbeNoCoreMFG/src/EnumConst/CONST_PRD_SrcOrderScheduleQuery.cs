/*
 * Supplies string constants naming the header fields, controls, entry fields and view toolbar
 * items of a source-order scheduling query form, with one nested static class for each part of the
 * form. Most fields come as a pair: a KEY_ value that keeps the leading "F" (for example
 * "FBillNo") and an ORM_ value without it ("BillNo"). Reference-type fields also get an ORM_..._Id
 * value, which appends "_Id" to the ORM name. The values are compile-time literals with no logic
 * or shared state, so callers must use the exact spelling and case.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 上游订单排程 
    /// </summary>
    public static class CONST_PRD_SrcOrderScheduleQuery
    {

        #region 抬头表

        /// <summary>
        /// Header constants. The header's entity key and ORM entity name differ, so code must pick
        /// the one that matches the lookup it makes.
        /// </summary>
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// The ORM entity name is kept exactly as it stands and bears no relation to the
            /// "FBillHead" key, so it cannot be derived from that key.
            /// </summary>
            public const string ENTITY_ORM_Kc1bb341b97d4311a = "Kc1bb341b97d4311a";

            /// <summary>
            /// 源单类型
            /// </summary>
            public const string KEY_FSourceCob = "FSourceCob";

            /// <summary>
            /// 源单类型
            /// </summary>
            public const string ORM_SourceCob = "SourceCob";

            /// <summary>
            /// 单据编号
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";

            /// <summary>
            /// 单据编号
            /// </summary>
            public const string ORM_BillNo = "BillNo";

            /// <summary>
            /// 排程天数
            /// </summary>
            public const string KEY_FDisplayDays = "FDisplayDays";

            /// <summary>
            /// 排程天数
            /// </summary>
            public const string ORM_DisplayDays = "DisplayDays";
        }
        #endregion

        #region Control

        /// <summary>
        /// (Control)系统重新定义部分
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// Control keys are shared names from the form layout and have no ORM counterpart, so
            /// only KEY_ values are defined here.
            /// </summary>
            public const string KEY__Bill = "_Bill";
            public const string KEY_FSpliteContainer = "FSpliteContainer";
        }
        #endregion

        #region 明细
        /// <summary>
        /// 明细
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            /// The entry entity follows the usual pattern: key "FEntity" and ORM name "Entity",
            /// which is the key without its leading "F".
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";
            public const string ENTITY_ORM_Entity = "Entity";

            /// <summary>
            /// 序号
            /// </summary>
            public const string KEY_FDisplaySeq = "FDisplaySeq";

            /// <summary>
            /// 序号
            /// </summary>
            public const string ORM_DisplaySeq = "DisplaySeq";

            /// <summary>
            /// 源单据编号+序号
            /// </summary>
            public const string KEY_FSrcBillNoAndSeq = "FSrcBillNoAndSeq";

            /// <summary>
            /// 源单据编号+序号
            /// </summary>
            public const string ORM_SrcBillNoAndSeq = "SrcBillNoAndSeq";

            /// <summary>
            /// 源单内码
            /// </summary>
            public const string KEY_FSrcBiillId = "FSrcBiillId";

            /// <summary>
            /// 源单内码
            /// </summary>
            public const string ORM_SrcBiillId = "SrcBiillId";

            /// <summary>
            /// 源单分录id
            /// </summary>
            public const string KEY_FSrcBillEntryId = "FSrcBillEntryId";

            /// <summary>
            /// 源单分录id
            /// </summary>
            public const string ORM_SrcBillEntryId = "SrcBillEntryId";

            /// <summary>
            /// 物料
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";

            /// <summary>
            /// 物料
            /// </summary>
            public const string ORM_MaterialId = "MaterialId";

            /// <summary>
            /// "MaterialId" with "_Id" appended gives "MaterialId_Id", the name that pairs with the
            /// material reference field.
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
            /// BOM
            /// </summary>
            public const string KEY_FBomId = "FBomId";

            /// <summary>
            /// BOM
            /// </summary>
            public const string ORM_BomId = "BomId";

            /// <summary>
            /// Same rule as for the material field: "BomId" + "_Id" gives "BomId_Id".
            /// </summary>
            public const string ORM_BomId_Id = "BomId_Id";
            /// <summary>
            /// 辅助属性
            /// </summary>
            public const string KEY_FAuxpropId = "FAuxpropId";

            /// <summary>
            /// 辅助属性
            /// </summary>
            public const string ORM_AuxpropId = "AuxpropId";

            /// <summary>
            /// 基本单位
            /// </summary>
            public const string KEY_FBaseUnitID = "FBaseUnitID";

            /// <summary>
            /// 基本单位
            /// </summary>
            public const string ORM_BaseUnitID = "BaseUnitID";

            /// <summary>
            /// Keeps the uppercase "ID" of its base name, giving "BaseUnitID_Id" rather than
            /// "BaseUnitId_Id".
            /// </summary>
            public const string ORM_BaseUnitID_Id = "BaseUnitID_Id";
            /// <summary>
            /// 生产单位
            /// </summary>
            public const string KEY_FPrdUnitID = "FPrdUnitID";

            /// <summary>
            /// 生产单位
            /// </summary>
            public const string ORM_PrdUnitID = "PrdUnitID";

            /// <summary>
            /// Built the same way from "PrdUnitID". This is the last field constant of the entry.
            /// </summary>
            public const string ORM_PrdUnitID_Id = "PrdUnitID_Id";
        }
        #endregion

        #region [单据视图]相关常量

        /// <summary>
        /// 菜单-[单据视图] 常量定义
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// Item keys of the view toolbar. They have no summary comments, so the key strings are
            /// the only identifiers.
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbRefresh = "tbRefresh";
            public const string KEY_tbOption = "tbOption";
            public const string KEY_tbPrint = "tbPrint";
            /// <summary>
            /// Spelled with a capital "V", unlike the "tbPreview" keys in CONST_PRD_RetStock, so a
            /// case-sensitive string comparison treats the two as different items.
            /// </summary>
            public const string KEY_tbPreView = "tbPreView";
            public const string KEY_tbTempletSet = "tbTempletSet";
            public const string KEY_tbExport = "tbExport";
            public const string KEY_tbExit = "tbExit";
        }
        #endregion
    }
}
