/*
 * Whether a variable belongs to the whole process or to one activity; Process is the default.
 */
namespace Kingdee.BOS.Workflow.Elements
{
    public enum VariableScope
    {
        Process,
        Activity
    }
}
