// Stand-in for the queue client's message types: the transmit rule of an outgoing message and the
// control messages that a controller connection exchanges with the server (list the waiting messages
// of each application, remove one waiting message).
using System.Collections.Generic;

namespace MDS.Communication.Messages
{
	public enum MessageTransmitRules
	{
		StoreAndForward,
		NonPersistent
	}
}

namespace MDS.Communication.Messages.ControllerMessages
{
	public abstract class ControlMessage
	{
		internal const int MessageTypeIdGetApplicationWaitingMessage = 101;

		internal const int MessageTypeIdGetApplicationWaitingResponseMessage = 102;

		internal const int MessageTypeIdRemoveMsgMessage = 103;

		internal const int MessageTypeIdRemoveMsgResponseMessage = 104;

		public abstract int MessageTypeId { get; }
	}

	public class GetApplicationWaitingMessage : ControlMessage
	{
		public override int MessageTypeId
		{
			get { return MessageTypeIdGetApplicationWaitingMessage; }
		}
	}

	public class ClientWaitingMessage
	{
		public int RecordId { get; set; }

		public byte[] Data { get; set; }
	}

	public class ClientWaitingMessageInfo
	{
		public string Name { get; set; }

		public List<ClientWaitingMessage> ClientWaitingMessages { get; set; }
	}

	public class GetApplicationWaitingResponseMessage : ControlMessage
	{
		public override int MessageTypeId
		{
			get { return MessageTypeIdGetApplicationWaitingResponseMessage; }
		}

		public List<ClientWaitingMessageInfo> ClientWaitingMessageInfos { get; set; }
	}

	public class RemoveMsgMessage : ControlMessage
	{
		public override int MessageTypeId
		{
			get { return MessageTypeIdRemoveMsgMessage; }
		}

		public string ApplicationName { get; set; }

		public int RecordId { get; set; }
	}

	public class RemoveMsgResponseMessage : ControlMessage
	{
		public override int MessageTypeId
		{
			get { return MessageTypeIdRemoveMsgResponseMessage; }
		}

		public bool Removed { get; set; }

		public string ResultMessage { get; set; }
	}
}
