// Stand-in for the queue client's MDS.Client: an application's connection to the queue (here the
// in-process broker of the server address it names), the outgoing and incoming message contracts and
// the receive event.
using System;
using MDS.Communication;
using MDS.Communication.Messages;

namespace MDS.Client
{
	public delegate void MessageReceivedHandler(object sender, MessageReceivedEventArgs e);

	public interface IOutgoingMessage
	{
		string DestinationApplicationName { get; set; }

		byte[] MessageData { get; set; }

		MessageTransmitRules TransmitRule { get; set; }

		void Send();
	}

	public interface IIncomingMessage
	{
		byte[] MessageData { get; }

		void Acknowledge();
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public IIncomingMessage Message { get; set; }
	}

	public class MDSClient : IDisposable
	{
		private readonly InProcessBroker _broker;

		private bool _connected;

		public MDSClient(string applicationName, string ipAddress, int port)
		{
			this.ApplicationName = applicationName;
			this._broker = InProcessBroker.For(ipAddress, port);
			this.ReConnectServerOnError = true;
		}

		public event MessageReceivedHandler MessageReceived;

		internal string ApplicationName { get; private set; }

		public bool ReConnectServerOnError { get; set; }

		internal bool HasReceiveHandlers
		{
			get { return this._connected && this.MessageReceived != null; }
		}

		public void Connect()
		{
			this._connected = true;
			this._broker.Register(this);
		}

		public void Disconnect()
		{
			this._connected = false;
			this._broker.Unregister(this);
		}

		public IOutgoingMessage CreateMessage()
		{
			return new OutgoingMessage(this);
		}

		public void Dispose()
		{
			this.Disconnect();
		}

		internal void Send(OutgoingMessage message)
		{
			if (!this._connected)
			{
				throw new InvalidOperationException("The client of application " + this.ApplicationName + " is not connected to the queue.");
			}
			this._broker.Enqueue(this.ApplicationName, message.DestinationApplicationName, message.MessageData);
		}

		internal void OnMessageReceived(IIncomingMessage message)
		{
			MessageReceivedHandler handler = this.MessageReceived;
			if (handler != null)
			{
				handler(this, new MessageReceivedEventArgs { Message = message });
			}
		}
	}

	internal sealed class OutgoingMessage : IOutgoingMessage
	{
		private readonly MDSClient _client;

		public OutgoingMessage(MDSClient client)
		{
			this._client = client;
			this.TransmitRule = MessageTransmitRules.StoreAndForward;
		}

		public string DestinationApplicationName { get; set; }

		public byte[] MessageData { get; set; }

		public MessageTransmitRules TransmitRule { get; set; }

		public void Send()
		{
			this._client.Send(this);
		}
	}

	internal sealed class IncomingMessage : IIncomingMessage
	{
		private readonly InProcessBroker _broker;

		private readonly WaitingRecord _record;

		public IncomingMessage(InProcessBroker broker, WaitingRecord record)
		{
			this._broker = broker;
			this._record = record;
		}

		public bool Acknowledged { get; private set; }

		public byte[] MessageData
		{
			get { return this._record.Data; }
		}

		public void Acknowledge()
		{
			if (!this.Acknowledged)
			{
				this.Acknowledged = true;
				this._broker.Acknowledge(this._record);
			}
		}
	}
}
