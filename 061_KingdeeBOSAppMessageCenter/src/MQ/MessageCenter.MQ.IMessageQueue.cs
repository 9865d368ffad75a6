namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息队列接口
    /// </summary>
    public interface IMessageQueue<T>
    {
        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="item">消息实体</param>
        void Enqueue(T item);

        /// <summary>
        /// 取出消息
        /// </summary>
        /// <returns></returns>
        T Dequeue();

        /// <summary>
        /// 消息数量
        /// </summary>
        int Count { get; }

    }

    /// <summary>
    /// 消息中心的消息队列: queue of MQMessageItem (MemoryMessageQueue, MessageQueueProvider, MQProcessor, MessageSender)
    /// </summary>
    public interface IMessageQueue : IMessageQueue<MQMessageItem>
    {
    }
}
