/*
 * Department scope for a permission; the values are implicit, with superintendent at zero.
 */
namespace Kingdee.BOS.Workflow.Models.Template.Auth
{
    public enum DepartmentAuthLautitude
    {
        superintendent,
        DirectlyUnder,
        All
    }
}
