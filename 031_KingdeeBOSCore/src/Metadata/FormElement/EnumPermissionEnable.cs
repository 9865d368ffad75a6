namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 表单是否启用权限控制（Form.SupportPermissionControl 的取值）; int constants, since callers compare them with that int.
    /// Disable = 0: the platform tests SupportPermissionControl == 1 for an enabled form (071 MobileListController, 031 AbstractUnitTestPlugIn).
    /// </summary>
    public static class EnumPermissionEnable
    {
        /// <summary>不启用</summary>
        public const int Disable = 0;
    }
}
