namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// Values of a business object's permission control (ObjectPermissionAction.PermissionControl, column
    /// FPERMISSIONCONTROL): 0 identity only, 1 identity and visibility.
    /// </summary>
    public static class PermissionController
    {
        public const int IdentityAndVisibility = 1;
    }
}
