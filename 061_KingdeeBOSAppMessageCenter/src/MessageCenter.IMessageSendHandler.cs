/*
 * Declares a handler that turns a SendMessageInfo in a context into a SendMessageResult.
 */
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 消息发送帮助器
    /// </summary>
    public interface IMessageSendHandler
    {
        SendMessageResult SendMessage(Context ctx, SendMessageInfo sendMessageInfo);
    }
}
