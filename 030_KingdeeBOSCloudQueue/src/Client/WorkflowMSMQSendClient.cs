/*
 * Sends AsyncMessage objects to the local private MSMQ queue K3AsyncQueue, binary-formatted and in
 * a single-message transaction, with a singleton through GetInstance. The connection methods are
 * no-ops because each send opens the queue itself.
 */
using Kingdee.BOS.Core.Schedules;
using System;
using System.Messaging;

namespace Kingdee.BOS.CloudQueue.Client
{
	public class WorkflowMSMQSendClient : IMessageSendClient<AsyncMessage>, IDisposable
	{
		private static volatile WorkflowMSMQSendClient _client;

		public WorkflowMSMQSendClient()
		{
		}

		public static WorkflowMSMQSendClient GetInstance()
		{
			if (WorkflowMSMQSendClient._client == null)
			{
                lock (typeof(WorkflowMSMQSendClient))
				{
					if (WorkflowMSMQSendClient._client == null)
					{
                        WorkflowMSMQSendClient._client = new WorkflowMSMQSendClient();
					}
				}
			}
			return WorkflowMSMQSendClient._client;
		}

		public void SendMessage(AsyncMessage msg)
		{
			// The queue must already exist; only WorkflowMSMQReceiveClient creates it, as a
			// transactional queue, which Single matches.
			using (MessageQueue messageQueue = new MessageQueue(".\\private$\\K3AsyncQueue"))
			{
				using (CommonTransactionScope commonTransactionScope = new CommonTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
				{
					Message message = new Message();
					message.Formatter = new BinaryMessageFormatter();
					message.Body = msg;
					messageQueue.Send(message, MessageQueueTransactionType.Single);
					commonTransactionScope.Complete();
				}
			}
		}

        /// <summary>
        /// Always true, since there is no held connection to check.
        /// </summary>
        public bool IsConnected()
		{
			return true;
		}

        public void Connect()
		{
		}

        public void DisConnect()
		{
		}

        public void Dispose()
		{
		}
	}
}
