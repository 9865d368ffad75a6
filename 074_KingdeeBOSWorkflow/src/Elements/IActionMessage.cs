/*
 * Implementers report whether they match a given action message type within a map state context.
 */
namespace Kingdee.BOS.Workflow.Elements
{
    using Kingdee.BOS.Workflow.Kernel;
    using Kingdee.BOS.Workflow.Kernel.Enum;

    public interface IActionMessage
    {
        bool IsMessageType(MapStateContext ctx, ActionMessageType type);
    }
}
