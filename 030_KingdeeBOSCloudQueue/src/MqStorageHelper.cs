/*
 * Reports whether the SQLite message store holds waiting messages, starting and stopping a storage
 * manager just for the check. Any other StorageType, compared ignoring case, gives false.
 */
using MDS.Settings;
using MDS.Storage.SQLiteStorage;
using System;

namespace Kingdee.BOS.CloudQueue
{
	public class MqStorageHelper
	{
		public static bool HasSqlLiteWaitingMessages()
		{
			MDSSettings instance = MDSSettings.Instance;
			string storageType = instance["StorageType"];
			if (storageType.Equals("SQLite", StringComparison.OrdinalIgnoreCase))
			{
				SqliteStorageManager sqliteStorageManager = new SqliteStorageManager();
				sqliteStorageManager.Start();
				bool result = sqliteStorageManager.HasWaitingMessages();
				sqliteStorageManager.Stop(false);
				return result;
			}
			return false;
		}
	}
}
