namespace Kingdee.BOS.Core.Permission
{
    using System;

    /// <summary>
    /// 权限控制类型
    /// </summary>
    [Serializable]
    public enum PermissionActionType
    {
        /// <summary>
        /// 允许访问
        /// </summary>
        Allow = 0,

        /// <summary>
        /// 不受限
        /// </summary>
        NotAllow = 1,
        
        /// <summary>
        /// 禁止
        /// </summary>
        Deny = 2,
    }

}
