namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// PermissionInfo BusinessObject Key
    /// </summary>
    public static class PermissionInfoKey
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public const string FRoleId = "FRoleId";

        /// <summary>
        /// The _Id suffix names the stored column behind FRoleId; the other permission key classes
        /// copy both names through these constants.
        /// </summary>
        public const string FRoleId_Id = "FRoleId_Id";

        /// <summary>
        /// 业务对象类型
        /// </summary>
        public const string FObjectTypeId = "FObjectTypeId";

        /// <summary>
        /// The stored column behind FObjectTypeId; the other permission key classes reuse it by
        /// constant, so a rename here flows into all of them.
        /// </summary>
        public const string FObjectTypeId_Id = "FObjectTypeId_Id";
        
    }
}
