/*
 * Lazily creates one in-memory warning queue held in a static field, so every provider instance
 * and both GetQueue overloads return that same queue. Only a call that finds the field null
 * creates it, and the context argument has no effect on which queue comes back.
 */
namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息队列提供类
    /// </summary>
    public class MessageQueueProvider
    {
        /// <summary>
        /// 预警消息队列
        /// </summary>
        private static IMessageQueue _warnMessageQueue = null;

        /// <summary>
        /// 获取内存中的预警消息队列
        /// (空或者null)则初始化操作
        /// </summary>
        /// <returns></returns>
        public IMessageQueue GetQueue()
        {
            if (_warnMessageQueue == null)
            {
                _warnMessageQueue = new MemoryMessageQueue();
            }

            return _warnMessageQueue;
        }


        /// <summary>
        /// 获取内存中的预警消息队列
        /// (空或者null)则初始化操作
        /// </summary>
        /// <returns></returns>
        public IMessageQueue GetQueue(Context ctx)
        {
            if (_warnMessageQueue == null)
            {
                _warnMessageQueue = new MemoryMessageQueue();
            }

            return _warnMessageQueue;
        }
    }
}
