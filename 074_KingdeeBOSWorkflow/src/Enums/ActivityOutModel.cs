/*
 * Two outgoing modes, reset and keep; ResetModel is 0 and therefore the default.
 */
namespace Kingdee.BOS.Workflow.Enums
{
    public enum ActivityOutModel
    {
        ResetModel,
        KeepModel
    }
}
