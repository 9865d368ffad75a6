/*
 * Subject kinds for workflow permissions, numbered from User at zero to Department at five.
 */
namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    public enum WorkflowPermissionType
    {
        User = 0,
        Role = 1,
        Org = 2,
        Staff = 3,
        Post = 4,
        Department = 5
    }
}
