
namespace Kingdee.BOS.Cache
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// 控制方法执行代理缓存
	/// </summary>
	/// <typeparam name="K"></typeparam>
	/// <typeparam name="V"></typeparam>
	/// <typeparam name="T"></typeparam>
	/// <typeparam name="R"></typeparam>
	public class KCacheMethodProxy<K, V, T, R>
	{
		private IKCacheManager KCMger;
		private string Area = "";
		private string Region = "default";

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="Region">Region名</param>
		/// <param name="Area">区域名</param>
		public KCacheMethodProxy(string Region, string Area = "")
		{
			this.Region = Region;
			this.Area = Area;
			// One manager per Region and Area pair is resolved here and reused by every call.
			KCMger = KCacheManagerFactory.Instance.GetCacheManager(this.Region, this.Area);
		}

		/// <summary>
		/// 以缓存方式获取
		/// </summary>
		/// <param name="Method">委托</param>
		/// <param name="k">k</param>
		/// <returns></returns>
		public Object Get(Func<K, R> Method, K k)
		{
			string key = Convert.ToString(k);
			object obj = KCMger.Get(key);
			if (obj == null)
			{
				// A null result is treated as a miss, so Method runs again on the next call.
				obj = Method(k);
				// Stored with no tags.
				KCMger.Put(key, obj, null);
			}
			return obj;
		}

		/// <summary>
		/// 放入缓存后执行方法
		/// </summary>
		/// <param name="Method">委托</param>
		/// <param name="k">k</param>
		/// <param name="v">v</param>
		/// <param name="t">t</param>
		/// <returns></returns>
		public object Put(Func<K, R> Method, K k, V v, List<string> t = null)
		{
			string key = Convert.ToString(k);
			// The cache is written before Method runs, so if Method throws, the new value stays
			// cached.
			KCMger.Put(key, v, t);
			return Method(k);
		}

		/// <summary>
		/// 移除缓存后执行方法
		/// </summary>
		/// <param name="Method">委托</param>
		/// <param name="k">k</param>
		/// <returns></returns>
		public object Remove(Func<K, R> Method, K k)
		{
			string key = Convert.ToString(k);
			// The entry is removed before Method runs and stays removed even if Method throws.
			KCMger.Remove(key);
			return Method(k);
		}
	}
}
