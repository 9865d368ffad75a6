/*
 * Permission results: None is zero, and the later members take 1 through 4 implicitly.
 */
namespace Kingdee.BOS.Workflow.Models.Template
{
    public enum PermissionResultType
    {
        None = 0,
        Permission,
        Nonpermission,
        NoTemplate,
        /// <summary>
        /// 无效
        /// </summary>
        INVALID,
    }
}
