/*
 * Process-wide pool of UpdateCacheObject entries keyed by CheckCode. Add and AddOrUpdate also
 * decide whether a cleanup is due, based on the shared _begintime and _clearFlag. A due cleanup
 * runs in the background and removes entries whose CheckTime is more than 5 minutes old. A
 * semaphore lets only one cleanup pass run at a time, and cleanup errors are logged, not thrown.
 */
namespace Kingdee.BOS.Cache
{
	using System;
	using System.Collections.Concurrent;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Linq;

	using System.Collections.Generic;
	using Kingdee.BOS;
	using Kingdee.BOS.Log;

	/// <summary>
	/// UpdateCacheObject Pool
	/// </summary>
	public static class UpdateCacheObjectPool
	{
		#region private field
		/// <summary>
		/// Keyed by CheckCode; TryAdd never replaces an existing entry that has the same code.
		/// </summary>
		private static ConcurrentDictionary<string, UpdateCacheObject> m_cacheObject = new ConcurrentDictionary<string, UpdateCacheObject>();
		//上次清理时间
		private static TimeSpan _begintime = new TimeSpan(DateTime.Now.Ticks);
		/// <summary>
		/// True only while a cleanup pass is running; adds do not schedule cleanups during that
		/// time.
		/// </summary>
		private static bool _clearFlag = false;
		//清理的时间间隔，缺省3分钟
		private static int _clearIntervalTime = 180;

		//异步锁
		private static readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);
		#endregion privacy field

		#region Public Methods

		/// <summary>
		/// 检查是否存在
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool Exist(UpdateCacheObject obj)
		{
			return m_cacheObject.ContainsKey(obj.CheckCode);
		}

		/// <summary>
		/// 添加或是更新
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool AddOrUpdate(UpdateCacheObject obj)
		{
			// An existing entry is kept as it is, so this only ever adds.
			if (!Exist(obj))
			{
				m_cacheObject.TryAdd(obj.CheckCode, obj);
			}
			//每3分钟清理一次，并且不处于清理过程中
			if (_clearFlag)
			{
				return true;
			}
			TimeSpan dt = new TimeSpan(DateTime.Now.Ticks);
			// With 180 seconds and _begintime at 10:00:00, an add at 10:02:59 (179 s) returns; one
			// at 10:03:00 (180 s) schedules a cleanup.
			if (dt.Subtract(_begintime).TotalSeconds < _clearIntervalTime)
			{
				return true;
			}
			// Fire-and-forget: the caller does not wait. Adds arriving before the pass resets
			// _begintime can schedule more tasks, which the semaphore runs one after another.
			Task.Run(async () => { await CleanupAsync(); });
			return true;
		}

		/// <summary>
		///添加
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool Add(UpdateCacheObject obj)
		{
			// Unlike AddOrUpdate there is no Exist check first; TryAdd alone leaves an existing
			// entry in place.
			m_cacheObject.TryAdd(obj.CheckCode, obj);
			//每3分钟清理一次，并且不处于清理过程中
			if (_clearFlag)
			{
				return true;
			}
			TimeSpan dt = new TimeSpan(DateTime.Now.Ticks);
			if (dt.Subtract(_begintime).TotalSeconds < _clearIntervalTime)
			{
				return true;
			}
			Task.Run(async () => { await CleanupAsync(); });
			return true;
		}

		/// <summary>
		///删除
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool Remove(UpdateCacheObject obj)
		{
			// Returns false when no entry has that CheckCode.
			return m_cacheObject.TryRemove(obj.CheckCode, out obj);
		}

		/// <summary>
		/// 清理缓存池
		/// </summary>
		/// <returns></returns>
		public static bool Cleanup()
		{
			// A manual request ignores the interval but still runs through the same semaphore.
			Task.Run(async () => { await CleanupAsync(); });
			return true;
		}

		/// <summary>
		/// 清理缓存池
		/// </summary>
		/// <returns></returns>
		private static async Task CleanupAsync()
		{
			// Waits without blocking a thread until no other pass holds the semaphore.
			await semaphore.WaitAsync();
			try
			{
				if (!_clearFlag)
				{
					// On an empty pool _begintime is not reset, so the next add after the interval
					// schedules another pass.
					if (m_cacheObject.Count > 0)
					{
						try
						{
							_clearFlag = true;
							// The interval restarts at the start of the pass, not at its end.
							_begintime = new TimeSpan(DateTime.Now.Ticks);
							//清理超过5分钟的记录
							int timeout = 5;
							DateTime dt = DateTime.Now;
							// A snapshot list, so entries added during the pass are not examined.
							var lstCheckCache = m_cacheObject.Values.ToList();
							// An entry checked at 10:00:00 expires at 10:05:00; it is removed at
							// 10:05:01 but kept at exactly 10:05:00.
							if (lstCheckCache.Exists(t => t.CheckTime.AddMinutes(timeout) < dt))
							{
								var lstCheckCode = lstCheckCache.FindAll(t => t.CheckTime.AddMinutes(timeout) < dt).Select(t => t.CheckCode).ToList();
								if (lstCheckCode != null)
								{
									foreach (var checkCode in lstCheckCode)
									{
										// An entry already removed through Remove is simply
										// skipped.
										m_cacheObject.TryRemove(checkCode, out UpdateCacheObject updateCacheObj);
										updateCacheObj = null;
									}
								}
							}
						}
						catch (Exception ex)
						{
							Logger.Error("", "UpdateCacheObject CheckCode Cleanup Fail", ex);
						}
						finally
						{
							// Cleared even after an exception, so later adds can schedule cleanups
							// again.
							_clearFlag = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error("", "UpdateCacheObject CheckCode CleanupAsync Fail", ex);
			}
			finally
			{
				// Always released, so a failed pass does not block later cleanups.
				semaphore.Release();
			}
		}

		#endregion Public Methods
	}
}
