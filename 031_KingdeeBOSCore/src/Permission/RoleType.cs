namespace Kingdee.BOS.Core.Permission
{
    using System;

    /// <summary>
    /// The role type.
    /// </summary>
    [Serializable]
    public enum RoleType
    {
        /// <summary>
        /// 普通角色
        /// </summary>
        NormalRole = 0,

        /// <summary>
        /// 子管理员角色
        /// </summary>
        SubAdminRole = 1,
    }
}
