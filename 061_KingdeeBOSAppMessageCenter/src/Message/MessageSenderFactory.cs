/*
 * Chooses the IMessageSender for a send request from the runtime type of its
 * AbstractMessageSendInfo, creating a new sender on each call.
 */
using Kingdee.BOS.App.MessageCenter.Message.Sender;
using Kingdee.BOS.MessageCenter.Model;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息发送器工厂
    /// </summary>
    public class MessageSenderFactory
    {
        /// <summary>
        /// 获取消息发送器工厂
        /// </summary>
        /// <returns></returns>
        public static MessageSenderFactory GetMessageSenderFactory()
        {
            // Each call returns a new factory; because Create is virtual, a derived factory can
            // replace the type-to-sender mapping.
            MessageSenderFactory messageSenderFactory = new MessageSenderFactory();
            return messageSenderFactory;
        }


        public virtual IMessageSender Create(Context ctx, AbstractMessageSendInfo mesageSendInfo)
        {
            // Types are tested in the order batch, object, notice, simple text, test, and the
            // first match wins, so a type deriving from two checked types gets the earlier sender.
            // Any other type, or null, leaves messageSender null, and null is returned.
            IMessageSender messageSender = null;
            //批量发送
            if (mesageSendInfo is BatchObjectMessageSendInfo)
            {
                messageSender = new BatchObjectMessageSender();
                return messageSender;
            }

            //提醒消息
            if (mesageSendInfo is ObjectMessageSendInfo)
            {
                messageSender = new ObjectMessageSender();
                return messageSender;
            }

            //通知消息
            if (mesageSendInfo is NoticeMessageSendInfo)
            {
                messageSender = new NoticeMessageSender();
                return messageSender;
            }
            if (mesageSendInfo is SimpleTextMessageSendInfo)
            {
                messageSender = new SimpleTextMessageSender();
                return messageSender;
            }
            if (mesageSendInfo is TestMessageSendInfo)
            {
                messageSender = new TestMessageSender();
                return messageSender;
            }
            return messageSender;
        }
    }
}
