// Stand-in for the queue client's MDS.Management.MDSController: a control connection to a queue
// server (the in-process broker of that address) that answers the waiting-message list and removal
// requests.
using System;
using System.Collections.Generic;
using MDS.Communication;
using MDS.Communication.Messages.ControllerMessages;

namespace MDS.Management
{
	public class MDSController
	{
		private readonly InProcessBroker _broker;

		private bool _connected;

		public MDSController(string ipAddress, int port)
		{
			this._broker = InProcessBroker.For(ipAddress, port);
		}

		public void Connect()
		{
			this._connected = true;
		}

		public void Disconnect()
		{
			this._connected = false;
		}

		public ControlMessage SendMessageAndGetResponse(ControlMessage message)
		{
			if (!this._connected)
			{
				throw new InvalidOperationException("The controller is not connected to the queue server.");
			}
			if (message is GetApplicationWaitingMessage)
			{
				List<ClientWaitingMessageInfo> infos = new List<ClientWaitingMessageInfo>();
				foreach (KeyValuePair<string, List<WaitingRecord>> pair in this._broker.Snapshot())
				{
					List<ClientWaitingMessage> messages = pair.Value.ConvertAll(r => new ClientWaitingMessage { RecordId = r.RecordId, Data = r.Data });
					infos.Add(new ClientWaitingMessageInfo { Name = pair.Key, ClientWaitingMessages = messages });
				}
				return new GetApplicationWaitingResponseMessage { ClientWaitingMessageInfos = infos };
			}
			RemoveMsgMessage remove = message as RemoveMsgMessage;
			if (remove != null)
			{
				string resultMessage;
				bool removed = this._broker.Remove(remove.ApplicationName, remove.RecordId, out resultMessage);
				return new RemoveMsgResponseMessage { Removed = removed, ResultMessage = resultMessage };
			}
			throw new NotSupportedException("Control message type " + message.MessageTypeId + " is not answered by this server.");
		}
	}
}
