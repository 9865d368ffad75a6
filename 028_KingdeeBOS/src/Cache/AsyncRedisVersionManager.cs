/*
 * Throttles Redis version syncs per real region. The manager keeps one AsyncRedisVersion per
 * realRegion in a static concurrent dictionary, and every AsyncVersion call goes through that
 * instance's Update. Update queues a background UpdateVersion only when more than the configured
 * number of seconds has passed since the last queued sync and no sync is still in flight. The time
 * stamp and busy flag belong to each instance, so different real regions sync on their own
 * schedules.
 */
namespace Kingdee.BOS.Cache
{
	using System;
	using System.Collections.Concurrent;
	using Kingdee.BOS;
	using Kingdee.BOS.KDThread;
	using Kingdee.BOS.Log;

	/// <summary>
	/// RedisVersion根据配置同步Reids信息的时间控制
	/// </summary>
	internal class AsyncRedisVersion
	{
		private string _area;
		private string _region;
		/// <summary>
		/// The window starts at construction, so the first sync is queued only after one full
		/// interval, not on the first call.
		/// </summary>
		private TimeSpan begintime = new TimeSpan(DateTime.Now.Ticks);

		//根据配置决定同步间隔，缺省300秒（即5分钟）
		private int _syncSeconds = 300;
		private bool _lockObj = false;

		/// <summary>
		/// 缓存管理器构造方法
		/// </summary>
		/// <param name="area">KCacheManagerFactory.Instance.GetCacheManager获取到实例后设置Area和Region</param>
		/// <param name="region">KCacheManagerFactory.Instance.GetCacheManager获取到实例后设置Area和Region</param>
		public AsyncRedisVersion(string area, string region)
		{
			_area = area;
			_region = region;
			// The configured value replaces the default of 300 seconds.
			_syncSeconds = KDConfiguration.Current.SyncRCacheSeconds;
		}

		/// <summary>
		/// 根据Cache配置节点RedisSyncSeconds判断是否需要同步Redis
		/// </summary>
		public void Update()
		{
			// Skip while a queued sync has not yet reported completion.
			if (_lockObj)
			{
				return;
			}
			TimeSpan dt = new TimeSpan(DateTime.Now.Ticks);
			// With 300 seconds and a start at 10:00:00, a call at 10:04:59 (299 s) does nothing,
			// while one at 10:05:01 (301 s) queues a sync; exactly 300 s does not.
			if (dt.Subtract(begintime).TotalSeconds > _syncSeconds)
			{
				_lockObj = true;
				// The window restarts when the sync is queued, not when it finishes.
				begintime = dt;
				MainWorker.QuequeTask(() =>
				{
					//manage包含单租户和多租户
					var kCacheManager = RCacheManagerFactory.Instance.GetCacheManager(_region, _area);
					// Only managers that implement IRCacheManager sync versions; any other manager
					// skips the sync.
					var rCacheManager = kCacheManager as IRCacheManager;
					if (rCacheManager == null)
					{
						return;
					}
					//Redis同步数据有问题会发生异常 ，大部分是Redis异常，JSON异常
					rCacheManager.UpdateVersion();
					_lockObj = false;
				}, (r) =>
				{
					// The completion callback clears the flag after success, early return or
					// exception, so one failed sync does not block later ones; failures are only
					// logged.
					_lockObj = false;
					if (!r.Success && r.Exception != null)
						Logger.Error("AsyncRedisVersion", "从Redis服务器同步数据版本出错。", r.Exception);
				});
			}
		}
	}




	/// <summary>
	/// RedisVersion统一入口
	/// </summary>
	internal class AsyncRedisVersionManager
	{
		private AsyncRedisVersionManager()
		{
		}
		//key:RealRegion
		private static ConcurrentDictionary<string, AsyncRedisVersion> _asyncRedisVersionInst = new ConcurrentDictionary<string, AsyncRedisVersion>();
		private static AsyncRedisVersionManager _cacheManager;

		static AsyncRedisVersionManager()
		{
			_asyncRedisVersionInst = new ConcurrentDictionary<string, AsyncRedisVersion>();
			_cacheManager = new AsyncRedisVersionManager();
		}

		/// <summary>
		/// 获取AsyncRedisVersion唯一入口实例
		/// </summary>
		/// <returns>AsyncRedisVersionManager实例</returns>
		public static AsyncRedisVersionManager Instance()
		{
			return _cacheManager;
		}

		/// <summary>
		/// 异步检验版本信息
		/// </summary>
		/// <param name="area">区域</param>
		/// <param name="region">Region名</param>
		/// <param name="realRegion">RealRegion</param>
		public void AsyncVersion(string area, string region, string realRegion)
		{
			AsyncRedisVersion redisVersionObj = null;
			if (!_asyncRedisVersionInst.ContainsKey(realRegion))
			{
				redisVersionObj = new AsyncRedisVersion(area, region);
				// If two callers race past ContainsKey, each calls Update on the instance that
				// AddOrUpdate returns.
				redisVersionObj = _asyncRedisVersionInst.AddOrUpdate(realRegion, redisVersionObj, (k, v) => { return redisVersionObj; });
			}
			else
			{
				redisVersionObj = _asyncRedisVersionInst[realRegion];
			}
			// Called on every request; the interval check inside Update decides whether anything
			// is queued.
			redisVersionObj.Update();
		}
	}
}
