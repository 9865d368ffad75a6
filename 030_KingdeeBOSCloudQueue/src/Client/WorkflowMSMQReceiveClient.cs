/*
 * Receives asynchronous messages from the local private transactional MSMQ queue K3AsyncQueue and
 * hands them to subscribers of MSMessageRecived. The shared instance from GetInstance opens or
 * creates the queue. Connect starts an asynchronous peek. When a peek completes and subscribers
 * exist, one message is removed in a single-message transaction, deserialized with the binary
 * formatter and raised as the event, and then the next peek starts. DisConnect detaches the peek
 * handler and disposes the queue.
 */
using Kingdee.BOS.Core.Schedules;
using System;
using System.Messaging;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.CloudQueue.Client
{
	public class WorkflowMSMQReceiveClient : IDisposable, IMessageReciveClient<AsyncMessage>
	{
		/// <summary>
		/// Volatile so the unlocked first check in GetInstance sees a fully published instance.
		/// </summary>
		private static volatile WorkflowMSMQReceiveClient _client;

		private MSMessageRecivedHandle<AsyncMessage> _MSMessageRecivedHandle;

		private MessageQueue _queue;

		public event MSMessageRecivedHandle<AsyncMessage> MSMessageRecived
		{
			add
			{
				MSMessageRecivedHandle<AsyncMessage> MSMessageRecivedHandle = this._MSMessageRecivedHandle;
				MSMessageRecivedHandle<AsyncMessage> MSMessageRecivedHandle2;
				// Lock-free subscribe: combine onto a snapshot and swap it in only if the field
				// still holds that snapshot; otherwise CompareExchange returns the newer list and
				// the loop retries with it.
				do
				{
					MSMessageRecivedHandle2 = MSMessageRecivedHandle;
					MSMessageRecivedHandle<AsyncMessage> newHandlers = (MSMessageRecivedHandle<AsyncMessage>)Delegate.Combine(MSMessageRecivedHandle2, value);
					MSMessageRecivedHandle = Interlocked.CompareExchange<MSMessageRecivedHandle<AsyncMessage>>(ref this._MSMessageRecivedHandle, newHandlers, MSMessageRecivedHandle2);
				}
				while (!object.ReferenceEquals(MSMessageRecivedHandle, MSMessageRecivedHandle2));
			}
			remove
			{
				MSMessageRecivedHandle<AsyncMessage> MSMessageRecivedHandle = this._MSMessageRecivedHandle;
				MSMessageRecivedHandle<AsyncMessage> MSMessageRecivedHandle2;
				// Same retry loop as add but with Delegate.Remove; removing a handler that is not
				// subscribed leaves the list unchanged.
				do
				{
					MSMessageRecivedHandle2 = MSMessageRecivedHandle;
					MSMessageRecivedHandle<AsyncMessage> newHandlers = (MSMessageRecivedHandle<AsyncMessage>)Delegate.Remove(MSMessageRecivedHandle2, value);
					MSMessageRecivedHandle = Interlocked.CompareExchange<MSMessageRecivedHandle<AsyncMessage>>(ref this._MSMessageRecivedHandle, newHandlers, MSMessageRecivedHandle2);
				}
				while (!object.ReferenceEquals(MSMessageRecivedHandle, MSMessageRecivedHandle2));
			}
		}

		public WorkflowMSMQReceiveClient()
		{
			this._queue = this.CreateQueue();
		}

		public static WorkflowMSMQReceiveClient GetInstance()
		{
			if (WorkflowMSMQReceiveClient._client == null)
			{
				lock (typeof(WorkflowMSMQReceiveClient))
				{
					// The second check inside the lock stops two threads that both passed the
					// first check from each creating an instance.
					if (WorkflowMSMQReceiveClient._client == null)
					{
						WorkflowMSMQReceiveClient._client = new WorkflowMSMQReceiveClient();
					}
				}
			}
			return WorkflowMSMQReceiveClient._client;
		}

		private AsyncMessage Receive()
		{
			// Opens its own handle on the same path rather than using _queue. Receive blocks with
			// no timeout until a message is there, and the Single transaction type needs the
			// transactional queue that CreateQueue makes.
			using (MessageQueue messageQueue = new MessageQueue(".\\private$\\K3AsyncQueue"))
			{
				Message message = messageQueue.Receive(MessageQueueTransactionType.Single);
				if (message != null)
				{
					// The formatter must be set before Body is read so the body is deserialized as
					// binary; a body of another type gives null through the as cast.
					message.Formatter = new BinaryMessageFormatter();
					return message.Body as AsyncMessage;
				}
				return null;
			}
		}

		public void Connect()
		{
			this._queue.PeekCompleted += new PeekCompletedEventHandler(this._queue_PeekCompleted);
			this._queue.BeginPeek();
		}

		private void _queue_PeekCompleted(object sender, PeekCompletedEventArgs e)
		{
			try
			{
				if (this._MSMessageRecivedHandle != null)
				{
					// The sender passed to handlers is the peeking queue, not the handle Receive
					// used.
					this._MSMessageRecivedHandle(sender, new MSMessageRecivedEventArgs<AsyncMessage>(this.Receive()));
				}
			}
			finally
			{
				// Inside finally so a throwing receive or handler still re-arms the next peek.
				this._queue.BeginPeek();
			}
		}

		public void DisConnect()
		{
			// A new delegate for the same method and target compares equal, so this detaches the
			// handler Connect added.
			this._queue.PeekCompleted -= new PeekCompletedEventHandler(this._queue_PeekCompleted);
			this.Dispose();
		}

		private MessageQueue CreateQueue()
		{
			if (MessageQueue.Exists(".\\private$\\K3AsyncQueue"))
			{
				return new MessageQueue(".\\private$\\K3AsyncQueue");
			}
			// Passing true makes the queue transactional. Everyone may only send, while SYSTEM and
			// the Administrators group get full control.
			MessageQueue queue = MessageQueue.Create(".\\private$\\K3AsyncQueue", true);
			queue.SetPermissions("SYSTEM", MessageQueueAccessRights.FullControl);
			queue.SetPermissions("Everyone", MessageQueueAccessRights.GenericWrite);
            System.Messaging.Trustee trustee = new System.Messaging.Trustee();
			trustee.Name = "Administrators";
			trustee.TrusteeType = TrusteeType.Group;
			MessageQueueAccessControlEntry accessControlEntry = new MessageQueueAccessControlEntry(trustee, MessageQueueAccessRights.FullControl);
			queue.SetPermissions(accessControlEntry);
			return queue;
		}

		public void Dispose()
		{
			if (this._queue != null)
			{
				this._queue.Dispose();
			}
		}
	}
}
