/*
 * Hands out a new in-memory message queue on every Create call, so callers never share a queue
 * through this factory.
 */
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 创建Message Queue
    /// </summary>
    public class MessageQueueFactory
    {
        public IMessageQueue Create()
        {
            return new MemoryMessageQueue();
        }
    }
}
