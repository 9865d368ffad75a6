/*
 * Keeps a single processor in a static field shared by all provider instances. Whichever
 * GetMQProcessor overload runs first builds it around a queue from MessageQueueProvider. Later
 * calls return that same processor, so a context passed afterwards never changes which queue is
 * drained.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.MessageCenter.MQ;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    public class MQProcessorProvider
    {
        private static IMQProcessor _mqProcessor = null;

        /// <summary>
        /// 得到队列处理器
        /// </summary>
        /// <returns></returns>
        public IMQProcessor GetMQProcessor()
        {
            if (_mqProcessor == null)
            {
                IMessageQueue messageQueue = new MessageQueueProvider().GetQueue();
                _mqProcessor = new MQProcessor(messageQueue);
            }
            return _mqProcessor;
        }

        public IMQProcessor GetMQProcessor(Context ctx)
        {
            if (_mqProcessor == null)
            {
                IMessageQueue messageQueue = new MessageQueueProvider().GetQueue(ctx);
                _mqProcessor = new MQProcessor(messageQueue);
            }
            return _mqProcessor;
        }
    }
}
