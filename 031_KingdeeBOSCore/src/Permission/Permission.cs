/*
 * Business permission modes, and string keys for data permission info.
 */
using System;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 业务权限模式
    /// </summary>
    [Serializable]
    public enum BusinessPermissionMode
    {
        BaseNoOrg = 0,
        BaseWithOrg = 1,
        BasePrivate = 2,
        Sheet = 3
    }

    /// <summary>
    /// 数据权限信息标识
    /// </summary>
    public static class DataPermissionInfoKey
    {
        /// <summary>
        /// Each key's value equals its member name, so nameof(DataPermissionInfoKey.FFilter) and
        /// the constant give the same string.
        /// </summary>
        public const string FFilterGrid = "FFilterGrid";
        public const string FEntitySelect = "FEntitySelect";
        public const string FSelectEntity = "FSelectEntity";
        public const string FFilterSetting = "FFilterSetting";
        public const string FFilter = "FFilter";
        public const string Name = "Name";
    }
}
