/*
 * Names the fields of a BOM configuration bill as string constants, pairing each F-prefixed field
 * key with the same name minus the F, used as its ORM property name. Three reference fields also
 * carry an _Id form. Because these are const, each value is copied into calling code at compile
 * time, so changing one here needs dependent code rebuilt.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class Consts_ENG_BomConfigBill
    {
        /// <summary>
        /// Row sequence name; unlike the other entries, it has no F-prefixed key partner in this
        /// class.
        /// </summary>
        public const string ORM_Seq = "Seq";
        /// <summary>
        /// FORM/FCfgNumber   配置编码
        /// </summary>
        public const string FKEY_FCfgNumber = "FCfgNumber";

        public const string ORM_CfgNumber = "CfgNumber";

        /// <summary>
        /// FORM/FName   配置名称
        /// </summary>
        public const string FKEY_FCfgName = "FCfgName";

        public const string ORM_CfgName = "CfgName"; 
        /// <summary>
        /// 用途类型（FEntityBomCategory）
        /// </summary>
        public const string FKEY_FEntityBomCategory = "FEntityBomCategory";

        public const string ORM_EntityBomCategory = "EntityBomCategory";
        /// <summary>
        /// 物料(FParentMaterialId)
        /// </summary>
        public const string FKEY_FParentMaterialId = "FParentMaterialId";

        public const string ORM_ParentMaterialId = "ParentMaterialId";

        /// <summary>
        /// Reference fields get a second ORM name ending in _Id. Here only ParentMaterialId,
        /// ParentMaterialOrgId and ParentMaterialOrgIdMirror have one, so the other fields have no
        /// _Id constant.
        /// </summary>
        public const string ORM_ParentMaterialId_Id = "ParentMaterialId_Id";

        /// <summary>
        /// 默认组织（FParentMaterialOrgId ）
        /// </summary>
        public const string FKEY_FParentMaterialOrgId = "FParentMaterialOrgId";

        public const string ORM_ParentMaterialOrgId = "ParentMaterialOrgId";

        public const string ORM_ParentMaterialOrgId_Id = "ParentMaterialOrgId_Id"; 

        /// <summary>
        /// 核算组织（FParentMaterialOrgIdMirror ）
        /// </summary>
        public const string FKEY_FParentMaterialOrgIdMirror = "FParentMaterialOrgIdMirror";

        /// <summary>
        /// The Mirror key is a separate field from FParentMaterialOrgId, with its own plain and _Id
        /// ORM names.
        /// </summary>
        public const string ORM_ParentMaterialOrgIdMirror = "ParentMaterialOrgIdMirror";

        public const string ORM_ParentMaterialOrgIdMirror_Id = "ParentMaterialOrgIdMirror_Id"; 

        /// <summary>
        /// 当ISSELECT=true为必选特征（FBomLevel）
        /// </summary>
        public const string FKEY_FBomLevel = "FBomLevel";

        public const string ORM_BomLevel = "BomLevel";

        /// <summary>
        /// 选择（FIsSelect）
        /// </summary>
        public const string FKEY_FIsSelect = "FIsSelect";

        public const string ORM_IsSelect = "IsSelect";

        /// <summary>
        /// 父项特征（FIsParentFeature）
        /// </summary>
        public const string FKEY_FIsParentFeature = "FIsParentFeature";

        public const string ORM_IsParentFeature = "IsParentFeature"; 

        /// <summary>
        /// 真正父项罗（FTrueParentRowId）
        /// </summary>
        public const string FKEY_FTrueParentRowId = "FTrueParentRowId";

        public const string ORM_TrueParentRowId = "TrueParentRowId";

        /// <summary>
        /// 物料(FEntryCfgBomId)
        /// </summary>
        public const string FKEY_FEntryCfgBomId = "FEntryCfgBomId";

        /// <summary>
        /// Each ORM name drops only the leading F and keeps the rest of the key's casing unchanged.
        /// </summary>
        public const string ORM_EntryCfgBomId = "EntryCfgBomId";

        /// <summary>
        /// 物料BOM分录(FNormBomEntryId)
        /// </summary>
        public const string FKEY_FNormBomEntryId = "FNormBomEntryId";

        public const string ORM_NormBomEntryId = "NormBomEntryId";

        /// <summary>
        /// 物料BOM(FNormBomId)
        /// </summary>
        public const string FKEY_FNormBomId = "FNormBomId";

        public const string ORM_NormBomId = "NormBomId";
    }
}
