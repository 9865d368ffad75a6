/*
 * Holds the string keys of the field-permission business object, with role and object-type keys
 * taken from PermissionInfoKey. FieldInv lists the permission states a field can have.
 */
namespace Kingdee.BOS.Core.Permission
{
    using System;
    /// <summary>
    /// 字段频限 BusinessObject key
    /// </summary>
    public static class FieldPermissionKey
    {
        public const string FName = "FName";

        public const string FView = "FView";

        public const string FEdit = "FEdit";

        public const string FFieldName = "FFieldName";

        public const string FRoleId = PermissionInfoKey.FRoleId;

        public const string FRoleId_Id = PermissionInfoKey.FRoleId_Id;

        public const string FFieldKey = "FFieldKey";

        public const string FObjectTypeId = PermissionInfoKey.FObjectTypeId;

        public const string FObjectTypeId_Id = PermissionInfoKey.FObjectTypeId_Id;

    }

    [Serializable]
    public enum FieldInv
    {
        /// <summary>
        /// View and Edit take the implicit values 0 and 1, so None at 2 leaves no gap before it.
        /// </summary>
        View,
        Edit,
        None = 2,
        DefaultAllow = 3,
        NoInv = 4,
        /// <summary>实体. 5 is the next free number, chosen without evidence.</summary>
        Entity = 5
    }
}
