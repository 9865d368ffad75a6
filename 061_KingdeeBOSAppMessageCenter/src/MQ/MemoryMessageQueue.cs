/*
 * Stores queued message items in a process-local ConcurrentQueue, in first-in, first-out order.
 * Dequeue returns null instead of throwing when the queue is empty, and Count is only a momentary
 * snapshot.
 */
using System.Collections.Concurrent;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    public class MemoryMessageQueue : IMessageQueue, IMessageQueue<MQMessageItem>
    {
        private ConcurrentQueue<MQMessageItem> _queues = new ConcurrentQueue<MQMessageItem>();

        public void Enqueue(MQMessageItem item)
        {
            _queues.Enqueue(item);
        }

        public MQMessageItem Dequeue()
        {
            MQMessageItem item = null;
            if (_queues.TryDequeue(out item))
            {
                return item;
            }
            return null;
        }

        public int Count
        {
            get { return _queues.Count; }
        }
    }
}
