namespace Kingdee.BOS.Core.Permission
{
    using System;

    /// <summary>
    /// 用户类型
    /// </summary>
    [Serializable]
    public enum UserType
    {
        /// <summary>
        ///  普通用户
        /// </summary>
        NormalUser = 0,

        /// <summary>
        /// 管理员
        /// </summary>
        AdminUser = 1,

        /// <summary>
        ///  子管理员
        /// </summary>
        SubAdminUser = 2,
        /// <summary>管理员（同AdminUser）</summary>
        Administrator = AdminUser,
        /// <summary>系统用户. 3 is the next free number, chosen without evidence.</summary>
        SystemUser = 3,
        /// <summary>数据库用户. 4 is the next free number, chosen without evidence.</summary>
        DbUser = 4
    }
}
