// Stand-in for the queue server's SQLite message storage: here the store is the in-process broker's
// memory, so the manager reports whether any broker of this process holds waiting messages.
using MDS.Communication;

namespace MDS.Storage.SQLiteStorage
{
	public class SqliteStorageManager
	{
		public void Start()
		{
		}

		public bool HasWaitingMessages()
		{
			foreach (InProcessBroker broker in InProcessBroker.All())
			{
				if (broker.HasWaitingMessages())
				{
					return true;
				}
			}
			return false;
		}

		public void Stop(bool waitToStop)
		{
		}
	}
}
