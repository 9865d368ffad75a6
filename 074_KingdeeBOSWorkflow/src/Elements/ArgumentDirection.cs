/*
 * Direction in which an argument's value flows: in, out, or both ways.
 */
namespace Kingdee.BOS.Workflow.Elements
{
    public enum ArgumentDirection
    {
        In,
        Out,
        InOut
    }
}
