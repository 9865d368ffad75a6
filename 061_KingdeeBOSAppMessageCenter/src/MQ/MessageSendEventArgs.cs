/*
 * Marks message events raised on the send side; it adds no members.
 */
namespace Kingdee.BOS.App.MessageCenter.MQ
{
    public class MessageSendEventArgs : MessageEventArgs
    {
    }
}
