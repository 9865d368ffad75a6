/*
 * Wraps an MDSClient connection as a receiver of AsyncMessage objects, and gives each subclass a
 * lazily created singleton through GetInstance. A constructor picks the server, either by name
 * from a given settings file or as this machine's entry in the default settings. Connect hooks
 * mdsClient_MessageReceived onto the MDSClient before connecting. Each incoming message is
 * deserialized and passed to the MSMessageRecived subscribers, and is acknowledged only if a
 * subscriber sets IsAcknowledge. DisConnect unhooks and disconnects; Dispose releases the
 * MDSClient.
 */
using Kingdee.BOS.Core.Schedules;
using MDS;
using MDS.Client;
using MDS.Settings;
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Kingdee.BOS.CloudQueue
{
	/// <summary>
	/// T is the concrete subclass itself, as in the Client classes, so each closed type such as
	/// AbstractMessageReciveClient&lt;LogMQReciveClient&gt; has its own static _client.
	/// </summary>
	public abstract class AbstractMessageReciveClient<T> : IMessageReciveClient<AsyncMessage>, IDisposable where T : new()
	{
		public static T _client;

		private MSMessageRecivedHandle<AsyncMessage> _MSMessageRecivedHandle;

		private MDSClient _mdsClient;

		public event MSMessageRecivedHandle<AsyncMessage> MSMessageRecived
		{
			add
			{
				// Lock-free add: it combines onto a snapshot and publishes with CompareExchange.
				// If another thread replaced the list in between, the returned value differs from
				// the snapshot and the loop retries with the newer list, so no subscription is
				// lost.
				MSMessageRecivedHandle<AsyncMessage> MSMessageRecivedHandle = this._MSMessageRecivedHandle;
				MSMessageRecivedHandle<AsyncMessage> MSMessageRecivedHandle2;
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
				do
				{
					MSMessageRecivedHandle2 = MSMessageRecivedHandle;
					MSMessageRecivedHandle<AsyncMessage> newHandlers = (MSMessageRecivedHandle<AsyncMessage>)Delegate.Remove(MSMessageRecivedHandle2, value);
					MSMessageRecivedHandle = Interlocked.CompareExchange<MSMessageRecivedHandle<AsyncMessage>>(ref this._MSMessageRecivedHandle, newHandlers, MSMessageRecivedHandle2);
				}
				while (!object.ReferenceEquals(MSMessageRecivedHandle, MSMessageRecivedHandle2));
			}
		}

		public static T GetInstance()
		{
			// Double-checked creation: the unlocked check skips the lock once the instance exists,
			// and the second check under the lock stops two threads that both saw null from
			// creating two instances.
			if (AbstractMessageReciveClient<T>._client == null)
			{
				lock (typeof(T))
				{
					if (AbstractMessageReciveClient<T>._client == null)
					{
                        T val = default(T);
                        if (val == null)
						{
							val = new T();
						}
						AbstractMessageReciveClient<T>._client = val;
					}
				}
			}
			return AbstractMessageReciveClient<T>._client;
		}

		public AbstractMessageReciveClient(string appName, string serverName, string configFileName)
		{
			MDSSettings settingByConfig = MDSSettings.GetSettingByConfig(configFileName);
			ServerInfoItem serverByName = settingByConfig.GetServerByName(serverName, settingByConfig);
			this._mdsClient = new MDSClient(appName, serverByName.IpAddress, serverByName.Port);
		}

		public AbstractMessageReciveClient(string applicationName)
		{
			ServerInfoItem thisServer = MDSSettings.Instance.GetThisServer();
			this._mdsClient = new MDSClient(applicationName, thisServer.IpAddress, thisServer.Port);
		}

		public virtual void Connect()
		{
			// Removing first keeps repeated Connect calls from subscribing the handler twice,
			// which would raise each message twice.
			this._mdsClient.MessageReceived -= new MessageReceivedHandler(this.mdsClient_MessageReceived);
			this._mdsClient.MessageReceived += new MessageReceivedHandler(this.mdsClient_MessageReceived);
			this._mdsClient.Connect();
		}

        protected virtual void mdsClient_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            AsyncMessage data = GeneralHelper.DeserializeObject(e.Message.MessageData) as AsyncMessage;
            // With no subscribers the message is deserialized but never acknowledged.
            if (this._MSMessageRecivedHandle != null)
            {
                MSMessageRecivedEventArgs<AsyncMessage> mSMessageRecivedEventArgs = new MSMessageRecivedEventArgs<AsyncMessage>(data);
                this._MSMessageRecivedHandle(sender, mSMessageRecivedEventArgs);
                if (mSMessageRecivedEventArgs.IsAcknowledge)
                {
                    e.Message.Acknowledge();
                }
            }
        }

		public virtual void DisConnect()
		{
			this._mdsClient.MessageReceived -= new MessageReceivedHandler(this.mdsClient_MessageReceived);
			this._mdsClient.Disconnect();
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
