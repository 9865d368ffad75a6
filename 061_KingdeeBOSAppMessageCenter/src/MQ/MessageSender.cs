/*
 * Puts a message item on the queue given at construction, then notifies the processor obtained
 * from MQProcessorProvider, so Send returns once the item is queued and the processor has been
 * told to work.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息发送类
    /// </summary>
    public class MessageSender : IMessageSender
    {
        private IMessageQueue _queue = null;
        /// <summary>
        /// 消息发送类构造函数
        /// </summary>
        /// <param name="queue">消息队列</param>
        public MessageSender(IMessageQueue queue)
        {
            _queue = queue;
        }

        /// <summary>
        /// Queue消息
        /// </summary>
        /// <param name="messageItem">消息</param>
        public void Send(MQMessageItem messageItem)
        {
            #region 原有逻辑
            // Enqueueing comes before Notify so that the processor, once woken, can find the item.
            _queue.Enqueue(messageItem);

            //通知资源锁定消息：
            IMQProcessor processor = new MQProcessorProvider().GetMQProcessor();

            //通知处理消息：
            processor.Notify();
            #endregion
        }
    }
}
