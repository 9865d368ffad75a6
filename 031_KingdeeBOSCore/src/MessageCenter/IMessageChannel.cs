using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 消息发送管道
    /// </summary>
    public interface IMessageChannel
    {
        /// <summary>
        /// 发送单个消息
        /// </summary>
        /// <param name="ctx">接收消息的用户上下文</param>
        /// <param name="messageItem">消息对象</param>
        /// <returns>消息发送结果</returns>
        MessageSendResult SendMessage(Context ctx, MessageItemInfo messageItem);


        /// <summary>
        /// 发送多条消息
        /// </summary>
        MessageSendResultCollection SendMessage(Context ctx, List<MessageItemInfo> messageItems);


    }
}
