/*
 * Defines the payload types that travel through the in-memory queue and the async sender. The base
 * class holds the Context that the receiver runs under and an ItemType, which is passed to the
 * receiver factory. The two subclasses differ only in which send-info object they carry.
 */
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息队列消息
    /// </summary>
    public abstract class MQMessageItem
    {
        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 消息类别
        /// </summary>
        public int ItemType
        {
            get;
            set;
        }
    }

    public class MessageSendMQMessageItem : MQMessageItem
    {
        /// <summary>
        /// 消息发送信息
        /// </summary>
        public AbstractMessageSendInfo MessageSendInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 消息发送队列消息
    /// </summary>
    public class SendMessageMQMessageItem : MQMessageItem
    {
        public SendMessageInfo SendMessageInfo
        {
            get;
            set;
        }
    }
}
