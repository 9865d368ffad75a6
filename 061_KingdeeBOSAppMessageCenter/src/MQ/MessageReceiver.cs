/*
 * Dispatches a received queue item by its runtime type. A SendMessageMQMessageItem goes to a
 * handler built by MessageSendHandlerFactory, and a MessageSendMQMessageItem goes to a sender
 * built by MessageSenderFactory, each with the event's context. Exceptions from building or
 * sending are logged and not rethrown, and items of any other type are ignored.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using System;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息接收者
    /// </summary>
    public class MessageReceiver : IMessageReceiver
    {
        /// <summary>
        /// 消息接收触发器
        /// </summary>
        /// <param name="e"></param>
        public void MessageReceived(MessageReceivedEventArgs e)
        {
            MQMessageItem messageItem = e.MessageItem;

            var ctx = e.Context;
            //获取发送消息中心消息的定时任务类型
            var sendMessage = messageItem as SendMessageMQMessageItem;

            if (sendMessage != null)
            {
                try
                {
                    Message.MessageSendHandlerFactory messageSenderFactory = Message.MessageSendHandlerFactory.GetMessageSendHandlerFactory();
                    // The factory picks the handler from the send info, and the same info is then
                    // passed to the send call.
                    var sender = messageSenderFactory.Create(ctx, sendMessage.SendMessageInfo);
                    sender.SendMessage(ctx, sendMessage.SendMessageInfo);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "the message send hanlder send message call is error.");
                }
                // Returning here keeps an already handled item from also being tested as a warning
                // message item.
                return;
            }

            //获取预警消息
            var sendWarn = messageItem as MessageSendMQMessageItem;
            if (sendWarn != null)
            {
                try
                {
                    Message.MessageSenderFactory messageSenderFactory = Message.MessageSenderFactory.GetMessageSenderFactory();
                    var sender = messageSenderFactory.Create(ctx, sendWarn.MessageSendInfo);
                    sender.SendMessage(ctx, sendWarn.MessageSendInfo);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "the message send hanlder send message call is error.");
                }
            }
        }
    }
}
