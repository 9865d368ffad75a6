/*
 * Declares a sender that takes a context and send info and returns a MessageSendResultInfo.
 */
using Kingdee.BOS.MessageCenter.Model;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 消息发送器接口
    /// </summary>
    public interface IMessageSender
    {
        MessageSendResultInfo SendMessage(Context ctx, AbstractMessageSendInfo messageSendInfo);
    }
}
