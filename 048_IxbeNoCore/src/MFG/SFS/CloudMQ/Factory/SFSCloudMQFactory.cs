/*
 * Picks the send or receive client for the SFS cloud message queue, switching to the print
 * variants when isPrint is true. Send clients come from the generic GetInstance of
 * AbstractMessageSendClient, typed per client class, while each receive call builds a new client
 * around the caller's canAcknown predicate.
 */
using System;
using Kingdee.BOS.CloudQueue;
using Kingdee.BOS.Core.Schedules;
using IxbeNo.Core.MFG.SFS.CloudMQ.Client;
using IxbeNo.Core.MFG.SFS.CloudMQ.MessageInfo;

namespace IxbeNo.Core.MFG.SFS.CloudMQ.Factory
{
    /// <summary>
    /// 云MQ方法清单
    /// </summary>
    public static class SFSCloudMQFactory
    {
        /// <summary>
        /// 获取消息队列发送端客户端
        /// </summary>
        /// <returns>消息队列发送端客户端</returns>
        public static SFSMQBaseSendClient GetSFSMQSendClient(bool isPrint = false)
        {
            if (isPrint == true)
            {
                // The print sender is returned through its SFSMQBaseSendClient base type.
                return AbstractMessageSendClient<SFSMQPrintSendClient>.GetInstance();
            }
            return AbstractMessageSendClient<SFSMQBaseSendClient>.GetInstance();

        }
        /// <summary>
        /// 获取消息队列接收端客户端
        /// </summary>
        /// <returns>消息队列接收端客户端</returns>
        public static SFSMQBaseReceiveClient GetSFSMQReceiveClient(Func<SFSMessageInfo, bool> canAcknown, bool isPrint = false)
        {
            if (isPrint == true)
            {
                // A new receiver is built on every call; canAcknown is handed to it unchanged.
                return new SFSMQPrintReceiveClient(canAcknown);
            }
            // The default when isPrint is false or omitted.
            return new SFSMQMessageReceiveClient(canAcknown);
        }
    }
}
