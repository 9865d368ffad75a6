/*
 * Purpose of a user selection, from Default at zero through PassRound.
 */
namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    public enum UserSelectType
    {
        Default = 0,
        Approval = 1,
        AddSign = 2,
        Forward = 3,
        PassRound = 4 //传阅
    }
}
