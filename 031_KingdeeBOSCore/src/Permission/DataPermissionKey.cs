/*
 * Holds the string keys used to read fields of the data-permission business object. The role and
 * object-type keys point at PermissionInfoKey constants, so they always hold the same strings as
 * that class.
 */
namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 数据权限 BusinessObject key
    /// </summary>
    public static class DataPermissionKey
    {
        /// <summary>
        /// Spelled with a capital D, so this string is not equal to PermissionItemKey.FItemId.
        /// </summary>
        public const string FItemID = "FItemID";
        public const string FRoleId = PermissionInfoKey.FRoleId;
        public const string FRoleId_Id = PermissionInfoKey.FRoleId_Id;
        public const string FObjectTypeId = PermissionInfoKey.FObjectTypeId;
        public const string FObjectTypeId_Id = PermissionInfoKey.FObjectTypeId_Id;
        public const string FFilterGrid = "FFilterGrid";
        public const string FEntitySelect = "FEntitySelect";
        public const string FSelectEntity = "FSelectEntity";
        public const string FFilterSetting = "FFilterSetting";
        public const string tbFuncPermission = "tbFuncPermission";
        public const string FFilter = "FFilter";
    }
}
