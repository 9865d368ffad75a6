/*
 * How messages are dispatched: synchronously, asynchronously, or through MSMQ.
 */
namespace Kingdee.BOS.Workflow.Enums
{
    public enum MessageSendMode
    {
        Sync,
        Async,
        MSMQ
    }
}
