/*
 * Holds one permission parameter: whether sub-admin permission is enabled, which is off by
 * default.
 */
namespace Kingdee.BOS.Core.Objects.Permission.Objects
{
    public class SysAdminPermissionParameterSetting
    {
        public bool IsEnableSubAdminPermission { get; set; } = false;
    }
}
