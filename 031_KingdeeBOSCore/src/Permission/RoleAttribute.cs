namespace Kingdee.BOS.Core.Permission
{
    using System;

    /// <summary>
    /// The role attribute.
    /// </summary>
    [Serializable]
    public enum RoleAttribute
    {
        /// <summary>
        /// 公共角色
        /// </summary>
        Public = 0,

        /// <summary>
        /// 私有角色
        /// </summary>
        Private = 1,
    }
}
