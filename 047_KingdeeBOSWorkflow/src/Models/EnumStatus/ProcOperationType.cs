/*
 * Operations on a process: Unknown is zero, Abort one, Cancel two.
 */
namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    public enum ProcOperationType
    {
        Unknown = 0,
        Abort = 1,
        Cancel = 2
    }
}
