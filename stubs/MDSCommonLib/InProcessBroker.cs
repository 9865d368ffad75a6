// Stand-in for the queue server: an in-process broker, one per server address, that keeps each
// application's waiting messages in memory in arrival order, hands them one at a time to the
// application's connected clients on a pool thread, and drops a message only once it is acknowledged.
using System;
using System.Collections.Generic;
using System.Threading;
using MDS.Client;

namespace MDS.Communication
{
	internal sealed class WaitingRecord
	{
		public int RecordId;

		public string DestinationApplicationName;

		public byte[] Data;

		public DateTime ReceivedTime;

		public bool InDelivery;
	}

	internal sealed class InProcessBroker
	{
		private static readonly Dictionary<string, InProcessBroker> _brokers = new Dictionary<string, InProcessBroker>(StringComparer.OrdinalIgnoreCase);

		private readonly object _sync = new object();

		private readonly Dictionary<string, List<WaitingRecord>> _waiting = new Dictionary<string, List<WaitingRecord>>(StringComparer.OrdinalIgnoreCase);

		private readonly Dictionary<string, List<MDSClient>> _receivers = new Dictionary<string, List<MDSClient>>(StringComparer.OrdinalIgnoreCase);

		private int _lastRecordId;

		public static InProcessBroker For(string ipAddress, int port)
		{
			string key = (ipAddress ?? "127.0.0.1") + ":" + port;
			lock (_brokers)
			{
				InProcessBroker broker;
				if (!_brokers.TryGetValue(key, out broker))
				{
					broker = new InProcessBroker();
					_brokers[key] = broker;
				}
				return broker;
			}
		}

		/// <summary>Every broker of this process, for storage checks that do not name a server.</summary>
		public static List<InProcessBroker> All()
		{
			lock (_brokers)
			{
				return new List<InProcessBroker>(_brokers.Values);
			}
		}

		public void Register(MDSClient client)
		{
			lock (this._sync)
			{
				List<MDSClient> list = this.GetList(this._receivers, client.ApplicationName);
				if (!list.Contains(client))
				{
					list.Add(client);
				}
			}
			this.Dispatch(client.ApplicationName);
		}

		public void Unregister(MDSClient client)
		{
			lock (this._sync)
			{
				this.GetList(this._receivers, client.ApplicationName).Remove(client);
			}
		}

		public int Enqueue(string source, string destination, byte[] data)
		{
			if (string.IsNullOrEmpty(destination))
			{
				throw new ArgumentException("A message needs a destination application name.");
			}
			int recordId;
			lock (this._sync)
			{
				recordId = ++this._lastRecordId;
				this.GetList(this._waiting, destination).Add(new WaitingRecord
				{
					RecordId = recordId,
					DestinationApplicationName = destination,
					Data = data,
					ReceivedTime = DateTime.Now
				});
			}
			this.Dispatch(destination);
			return recordId;
		}

		public Dictionary<string, List<WaitingRecord>> Snapshot()
		{
			Dictionary<string, List<WaitingRecord>> result = new Dictionary<string, List<WaitingRecord>>(StringComparer.OrdinalIgnoreCase);
			lock (this._sync)
			{
				foreach (KeyValuePair<string, List<WaitingRecord>> pair in this._waiting)
				{
					result[pair.Key] = new List<WaitingRecord>(pair.Value);
				}
				foreach (string app in this._receivers.Keys)
				{
					if (!result.ContainsKey(app))
					{
						result[app] = new List<WaitingRecord>();
					}
				}
			}
			return result;
		}

		public bool HasWaitingMessages()
		{
			lock (this._sync)
			{
				foreach (List<WaitingRecord> list in this._waiting.Values)
				{
					if (list.Count > 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool Remove(string applicationName, int recordId, out string resultMessage)
		{
			lock (this._sync)
			{
				List<WaitingRecord> list = this.GetList(this._waiting, applicationName);
				WaitingRecord record = list.Find(r => r.RecordId == recordId);
				if (record == null)
				{
					resultMessage = "No waiting message " + recordId + " for application " + applicationName + ".";
					return false;
				}
				if (record.InDelivery)
				{
					resultMessage = "Message " + recordId + " is being delivered to application " + applicationName + ".";
					return false;
				}
				list.Remove(record);
			}
			resultMessage = string.Empty;
			return true;
		}

		internal void Acknowledge(WaitingRecord record)
		{
			lock (this._sync)
			{
				this.GetList(this._waiting, record.DestinationApplicationName).Remove(record);
				record.InDelivery = false;
			}
			this.Dispatch(record.DestinationApplicationName);
		}

		internal void Release(WaitingRecord record)
		{
			lock (this._sync)
			{
				record.InDelivery = false;
			}
		}

		/// <summary>Hands the oldest waiting message of an application to one of its connected clients,
		/// unless a message of that application is already being handled.</summary>
		private void Dispatch(string applicationName)
		{
			WaitingRecord record = null;
			MDSClient receiver = null;
			lock (this._sync)
			{
				List<WaitingRecord> waiting = this.GetList(this._waiting, applicationName);
				List<MDSClient> receivers = this.GetList(this._receivers, applicationName).FindAll(c => c.HasReceiveHandlers);
				if (waiting.Count == 0 || receivers.Count == 0 || waiting.Exists(r => r.InDelivery))
				{
					return;
				}
				record = waiting[0];
				record.InDelivery = true;
				receiver = receivers[record.RecordId % receivers.Count];
			}
			ThreadPool.QueueUserWorkItem(delegate
			{
				IncomingMessage message = new IncomingMessage(this, record);
				try
				{
					receiver.OnMessageReceived(message);
				}
				finally
				{
					if (!message.Acknowledged)
					{
						this.Release(record);
					}
				}
			});
		}

		private List<T> GetList<T>(Dictionary<string, List<T>> map, string key)
		{
			List<T> list;
			if (!map.TryGetValue(key ?? string.Empty, out list))
			{
				list = new List<T>();
				map[key ?? string.Empty] = list;
			}
			return list;
		}
	}
}
