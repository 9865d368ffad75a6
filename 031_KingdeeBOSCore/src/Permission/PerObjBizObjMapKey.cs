/*
 * Keys for mapping permission objects to business object types.
 */
namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 权限对象业务对象映射 BusinessObject key
    /// </summary>
    public static class PerObjBizObjMapKey
    {
        public const string FPermissionObjectId = "FPermissionObjectId";
        /// <summary>
        /// A plain literal, but its value equals PermissionInfoKey.FObjectTypeId.
        /// </summary>
        public const string FObjectTypeId = "FObjectTypeId";

    }
}
