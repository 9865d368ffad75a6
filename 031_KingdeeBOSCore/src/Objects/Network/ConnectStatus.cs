/*
 * Tracks connection health per string key in a process-wide concurrent dictionary. Entries are
 * created lazily by any of the three methods; failures stamp LastErrorDate with the current time,
 * successes clear it.
 */
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.BusinessEntity.Network;

namespace Kingdee.BOS.Core.Objects.Network
{
	public class ConnectStatus
	{
		private static ConcurrentDictionary<string, ConnectFailtureInfo> _Failtures = new ConcurrentDictionary<string, ConnectFailtureInfo>();

		/// <summary>
		/// An unknown key gets a fresh entry and returns true, so the first attempt for a key is
		/// always allowed.
		/// </summary>
		public static bool IsTryToConnct(string key)
		{
			if (_Failtures.TryGetValue(key, out var value))
			{
				return value.IsTryToConnct;
			}
			_Failtures.TryAdd(key, new ConnectFailtureInfo());
			return true;
		}

		public static void SetConnectFailture(string key)
		{
			if (_Failtures.TryGetValue(key, out var value))
			{
				value.LastErrorDate = DateTime.Now;
				return;
			}
			_Failtures.TryAdd(key, new ConnectFailtureInfo
			{
				LastErrorDate = DateTime.Now
			});
		}

		public static void SetConnectSucceed(string key)
		{
			if (_Failtures.TryGetValue(key, out var value))
			{
				value.LastErrorDate = null;
				return;
			}
			ConnectFailtureInfo failtureInfo = new ConnectFailtureInfo();
			_Failtures.TryAdd(key, failtureInfo);
		}
	}
}
