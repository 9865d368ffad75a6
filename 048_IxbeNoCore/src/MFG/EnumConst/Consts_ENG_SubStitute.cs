/*
 * Names the keys of the substitute-material bill in two parallel sets: F-prefixed PLM entity and
 * field keys, and ORM keys that mostly drop the F, for example FieldKey_Qty "FQty" and Orm_Qty
 * "Qty". Operation codes and physical table names follow. Every value is a const string compiled
 * into each caller, so changing one means rebuilding those callers.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class Consts_ENG_SubStitute
    {
        #region PLM entrykey entity key
        /// <summary>
        /// Entity keys for the bill head and its three row collections; each row key has an ORM
        /// counterpart below without the F, such as "FEntity" and "Entity" for sub items.
        /// </summary>
        public const string EntityKey_Head = "FBillHead";
        public const string EntityKey_MainItem = "FEntityMainItems";
        public const string EntityKey_SubItem = "FEntity";
        public const string EntityKey_BomItem = "FEntityBomList";
        #endregion

        #region orm entity key
        /// <summary>
        /// The ORM head key is "ENG_SUBSTITUTE", not "BillHead", so it does not follow the
        /// drop-the-F pattern of the three row keys.
        /// </summary>
        public const string OrmEntityKey_Head = "ENG_SUBSTITUTE";
        public const string OrmEntityKey_MainItem = "EntityMainItems";
        public const string OrmEntityKey_SubItem = "Entity";
        public const string OrmEntityKey_BomItem = "EntityBomList";
        #endregion

        #region PLM entrykey field key
        public const string FieldKey_UseOrgId = "FUseOrgId";
        public const string FieldKey_DocumentStatus = "FDocumentStatus";
        public const string FieldKey_Number = "FNumber";
        public const string FieldKey_MaterialID = "FMaterialID";
        /// <summary>
        /// The BOM group form key is "FGroup", and its ORM key is "Group", with no Bom prefix in
        /// either value.
        /// </summary>
        public const string FieldKey_BomGroup = "FGroup";
        public const string FieldKey_IsCombReplace = "FIsCombReplace";
        public const string FieldKey_IsKeyItem = "FIsKeyItem";
        public const string FieldKey_SubIsKeyItem = "FSubIsKeyItem";
        public const string FieldKey_IsApplicableBOM = "FIsApplicableBOM";
        public const string FieldKey_DesignatedBom = "FDesignatedBom";
        public const string FieldKey_ExcludeBom = "FExcludeBom";
        public const string FieldKey_Priority = "FPriority";
        /// <summary>
        /// The two BOM id keys differ only in letter case, "FBomID" and "FBOMID". An ordinal string
        /// comparison treats them as distinct, so the constant used must match the exact spelling
        /// being looked up.
        /// </summary>
        public const string FieldKey_BomID = "FBomID";
        public const string FieldKey_BomID_Upper = "FBOMID";
        public const string FieldKey_BomChildSeq = "FBomChildSeq";
        public const string FieldKey_BomChildEntryID = "FBomChildEntryID";
        public const string FieldKey_BomChildMaterialID = "FBomChildMaterialID";
        public const string FieldKey_BomMaterialID = "FBomMaterialID";
        public const string FieldKey_BomIsKeyItem = "FBomIsKeyItem";
        public const string FieldKey_Oper = "FOper";
        public const string FieldKey_ProcessID = "FProcessID";
        public const string FieldKey_PositionNo = "FPositionNo";
        public const string FieldKey_Qty = "FQty";
        public const string FieldKey_BomQty = "FBomQty";
        #endregion

        #region orm entrykey field key
        /// <summary>
        /// Some ORM keys have no form counterpart, such as BaseQty, Seq and MaterialID_Id. Number,
        /// DesignatedBom and ExcludeBom exist only as form keys.
        /// </summary>
        public const string Orm_UseOrgId = "UseOrgId";
        public const string Orm_DocumentStatus = "DocumentStatus";
        public const string Orm_MaterialID = "MaterialID";
        public const string Orm_MaterialID_Id = "MaterialID_Id";
        public const string Orm_BaseQty = "BaseQty";
        public const string Orm_IsApplicableBOM = "IsApplicableBOM";
        public const string Orm_Qty = "Qty";
        public const string Orm_IsCombReplace = "IsCombReplace";
        public const string Orm_IsKeyItem = "IsKeyItem";
        public const string Orm_SubIsKeyItem = "SubIsKeyItem";
        public const string Orm_Priority = "Priority";
        public const string Orm_BomGroup = "Group";
        public const string Orm_Seq = "Seq";
        /// <summary>
        /// The ORM BOM id is spelled "Bomid" with a lower-case i, unlike both form spellings above.
        /// </summary>
        public const string Orm_BomID = "Bomid";
        public const string Orm_BomMaterialID = "BomMaterialID";
        public const string Orm_BomChildEntryID = "BomChildEntryID";
        public const string Orm_BomChildSeq = "BomChildSeq";
        public const string Orm_BomIsKeyItem = "BomIsKeyItem";
        public const string Orm_BomChildMaterialID = "BomChildMaterialID";
        /// <summary>
        /// These ORM values drop the Bom prefix that their constant names carry: "Oper",
        /// "ProcessID" and "PositionNo".
        /// </summary>
        public const string Orm_BomOper = "Oper";
        public const string Orm_BomProcessID = "ProcessID";
        public const string Orm_BomPositionNo = "PositionNo";
        public const string Orm_BomQty = "BomQty";
        #endregion

        #region 操作
        /// <summary>
        /// Operation codes are upper-case strings: audit, unaudit, and the four moves first, last,
        /// previous and next.
        /// </summary>
        public const string Operation_Audit = "AUDIT";
        public const string Operation_UnAudit = "UNAUDIT";
        public const string Operation_First = "FIRST";
        public const string Operation_Last = "LAST";
        public const string Operation_Previous = "PREVIOUS";
        public const string Operation_Next = "NEXT";
        #endregion

        #region 单据中关联的物理表名
        /// <summary>
        /// 单据体_替代
        /// </summary>
        public const string T_ENG_SUBSTITUTESUBITEMS = "T_ENG_SUBSTITUTESUBITEMS";
        /// <summary>
        /// 单据体_替代对象
        /// </summary>
        public const string T_ENG_MAINITEMS = "T_ENG_SUBSTITUTEMAINITEMS";
        /// <summary>
        /// 单据体_替代_L
        /// </summary>
        public const string T_ENG_SUBSTITUTESUBITEMS_L = "T_ENG_SUBSTITUTESUBITEMS_L";
        /// <summary>
        /// 单据体_替代条件
        /// </summary>
        public const string T_ENG_SUBSTITUTECONDITIONS = "T_ENG_SUBSTITUTECONDITIONS";
        /// <summary>
        /// 单据头_替代料清单
        /// </summary>
        public const string T_ENG_SUBSTITUTE = "T_ENG_SUBSTITUTE";
        #endregion

    }
}
