/*
 * Wraps an MDSClient connection as a sender that serializes AsyncMessage objects and addresses
 * them to one fixed destination application. Each subclass gets a lazily created singleton through
 * GetInstance. The server comes either from a named entry in a given settings file or from this
 * machine's entry in the default settings. Subclasses override SendMessage or CreateMessage to add
 * connection or message settings around the base send.
 */
using Kingdee.BOS.Core.Schedules;
using MDS;
using MDS.Client;
using MDS.Settings;
using System;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.CloudQueue
{
	public abstract class AbstractMessageSendClient<T> : IMessageSendClient<AsyncMessage>, IDisposable where T : new()
	{
		private MDSClient _mdsClient;

		private string _destinationApplicationName;

		/// <summary>
		/// This is a static in a generic class, so each subclass T has its own instance.
		/// </summary>
		private static T _client;

		public AbstractMessageSendClient(string applicationName, string destinationApplicationName, string serverName, string configFileName)
		{
			MDSSettings settingByConfig = MDSSettings.GetSettingByConfig(configFileName);
			ServerInfoItem serverByName = MDSSettings.Instance.GetServerByName(serverName, settingByConfig);
			this._mdsClient = new MDSClient(applicationName, serverByName.IpAddress, serverByName.Port);
			this._destinationApplicationName = destinationApplicationName;
		}

		public AbstractMessageSendClient(string applicationName, string destinationApplicationName)
		{
			ServerInfoItem thisServer = MDSSettings.Instance.GetThisServer();
			this._mdsClient = new MDSClient(applicationName, thisServer.IpAddress, thisServer.Port);
			this._destinationApplicationName = destinationApplicationName;
		}

		public static T GetInstance()
		{
			if (AbstractMessageSendClient<T>._client == null)
			{
				lock (typeof(T))
				{
					if (AbstractMessageSendClient<T>._client == null)
					{
                        T val = default(T);
                        if (val == null)
						{
							val = new T();
						}
						AbstractMessageSendClient<T>._client = val;
					}
				}
			}
			return AbstractMessageSendClient<T>._client;
		}

		/// <summary>
		/// Every message goes to _destinationApplicationName, and the payload is the GeneralHelper
		/// serialization of msg.
		/// </summary>
		public virtual void SendMessage(AsyncMessage msg)
		{
			IOutgoingMessage outgoingMessage = this.CreateMessage();
			outgoingMessage.DestinationApplicationName = this._destinationApplicationName;
			outgoingMessage.MessageData = GeneralHelper.SerializeObject(msg);
			outgoingMessage.Send();
		}

        public virtual IOutgoingMessage CreateMessage()
		{
			return this._mdsClient.CreateMessage();
		}

		public virtual void Connect()
		{
			this._mdsClient.Connect();
		}

		public virtual void DisConnect()
		{
			this._mdsClient.Disconnect();
		}

		/// <summary>
		/// Checks by actually calling Connect with automatic reconnect off, so a failure throws
		/// here instead of being retried; the flag is turned back on in both paths.
		/// </summary>
		public bool IsConnected()
		{
			try
			{
				this._mdsClient.ReConnectServerOnError = false;
				this._mdsClient.Connect();
				this._mdsClient.ReConnectServerOnError = true;
			}
			catch
			{
				this._mdsClient.ReConnectServerOnError = true;
				return false;
			}
			return true;
		}

		public virtual void Dispose()
		{
			if (this._mdsClient != null)
			{
				this._mdsClient.Dispose();
			}
		}
	}
}
