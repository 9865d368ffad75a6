/*
 * Level an error is attributed to: the process, an activity, or an action event.
 */
namespace Kingdee.BOS.Workflow.Elements
{
    public enum ErrorPosition
    {
        Process,
        Activity,
        ActionEvent
    }
}
