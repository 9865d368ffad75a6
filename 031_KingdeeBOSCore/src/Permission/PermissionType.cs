namespace Kingdee.BOS.Core.Permission
{
    using System;

    /// <summary>
    /// 权限类型
    /// </summary>
    [Serializable]
    public enum PermissionType
    {
        /// <summary>
        ///  功能权限
        /// </summary>
        Func = 0,

        /// <summary>
        /// 字段权限
        /// </summary>
        Field = 1,

        /// <summary>
        ///  数据权限
        /// </summary>
        Data = 2,

        /// <summary>
        ///  菜单权限
        /// </summary>
        Menu = 3
    }
}
