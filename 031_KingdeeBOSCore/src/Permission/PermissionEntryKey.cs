namespace Kingdee.BOS.Core.Permission
{
    using Kingdee.BOS.Core.Metadata.FormElement;

    /// <summary>
    /// 权限明细子实体标识
    /// </summary>
    public static class PermissionEntryKey
    {
        /// <summary>
        /// 子实体唯一标识
        /// </summary>
        public const string EntryKey = "FEntityPermission";
    }
}
