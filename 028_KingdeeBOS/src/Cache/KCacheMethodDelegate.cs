
namespace Kingdee.BOS.Cache
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// 控制方法执行委托缓存
	/// </summary>
	[Obsolete]
	public class KCacheMethodDelegate
	{
		#region 泛型委托
		/// <summary>
		/// KCacheMethodProxy无参数方法
		/// </summary>
		/// <returns></returns>
		public delegate Object DMethod();
		/// <summary>
		/// KCacheMethodProxy一个参数方法
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="t"></param>
		/// <returns></returns>
		public delegate Object DMethod<T>(T t);
		/// <summary>
		/// KCacheMethodProxy二个参数方法
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <param name="t"></param>
		/// <param name="u"></param>
		/// <returns></returns>
		public delegate Object DMethod<T, U>(T t, U u);
		/// <summary>
		/// KCacheMethodProxy三个参数方法
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <param name="t"></param>
		/// <param name="u"></param>
		/// <param name="v"></param>
		/// <returns></returns>
		public delegate Object DMethod<T, U, V>(T t, U u, V v);
		/// <summary>
		/// KCacheMethodProxy四个参数方法
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <typeparam name="W"></typeparam>
		/// <param name="t"></param>
		/// <param name="u"></param>
		/// <param name="v"></param>
		/// <param name="w"></param>
		/// <returns></returns>
		public delegate Object DMethod<T, U, V, W>(T t, U u, V v, W w);
		/// <summary>
		/// KCacheMethodProxy五个参数方法
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <typeparam name="W"></typeparam>
		/// <typeparam name="X"></typeparam>
		/// <param name="t"></param>
		/// <param name="u"></param>
		/// <param name="v"></param>
		/// <param name="w"></param>
		/// <param name="x"></param>
		/// <returns></returns>
		public delegate Object DMethod<T, U, V, W, X>(T t, U u, V v, W w, X x);
		/// <summary>
		/// KCacheMethodProxy六个参数方法
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <typeparam name="W"></typeparam>
		/// <typeparam name="X"></typeparam>
		/// <typeparam name="Y"></typeparam>
		/// <param name="t"></param>
		/// <param name="u"></param>
		/// <param name="v"></param>
		/// <param name="w"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public delegate Object DMethod<T, U, V, W, X, Y>(T t, U u, V v, W w, X x, Y y);
		/// <summary>
		/// KCacheMethodProxy七个参数方法
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <typeparam name="W"></typeparam>
		/// <typeparam name="X"></typeparam>
		/// <typeparam name="Y"></typeparam>
		/// <typeparam name="Z"></typeparam>
		/// <param name="t"></param>
		/// <param name="u"></param>
		/// <param name="v"></param>
		/// <param name="w"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <returns></returns>
		public delegate Object DMethod<T, U, V, W, X, Y, Z>(T t, U u, V v, W w, X x, Y y, Z z);
		#endregion

		private IKCacheManager KCMger;
		private string Region = "default";

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="Region">Region名</param>
		public KCacheMethodDelegate(string Region)
		{
			this.Region = Region;
			// The manager is resolved once, with an empty area, and reused for every call on this
			// instance.
			KCMger = KCacheManagerFactory.Instance.GetCacheManager(Region, "");
		}

		/// <summary>
		/// 以缓存方式执行无参方法
		/// </summary>
		/// <param name="method"></param>
		/// <returns></returns>
		public object Get(DMethod method)
		{
			// No cache lookup is done here; the method runs on every call.
			return method();
		}

		#region 以缓存方式执行泛型方法
		/// <summary>
		/// 以缓存方式带参方法执行
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="method"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public object Get<T>(DMethod<T> method, params object[] args)
		{
			// The key is the text form of the first argument alone. Calls that differ only in
			// later arguments share one entry.
			string key = Convert.ToString(args[0]);
			object obj = KCMger.Get(key);
			// A stored null cannot be told from a miss, so a method that returns null runs again
			// on every call.
			if (obj == null)
			{
				// args[0] must cast to T, or this throws before anything is cached.
				obj = method((T)args[0]);
				// On a miss, args[1] must be a List<string> of tags or null. With fewer than two
				// items in args, this throws.
				KCMger.Put(key, obj, (List<string>)args[1]);
			}
			return obj;
		}
		/// <summary>
		/// 以缓存方式带参方法执行
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <param name="method"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public object Get<T, U>(DMethod<T, U> method, params object[] args)
		{
			// As in the one-argument form, only args[0] forms the key, and a null result counts as
			// a miss.
			string key = Convert.ToString(args[0]);
			object obj = KCMger.Get(key);
			if (obj == null)
			{
				obj = method((T)args[0], (U)args[1]);
				KCMger.Put(key, obj, args[1] as List<string>);
			}
			return obj;
		}
		/// <summary>
		/// 以缓存方式带参方法执行
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <param name="method"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public object Get<T, U, V>(DMethod<T, U, V> method, params object[] args)
		{
			// The key is args[0] only. On a miss, args must hold at least three items.
			string key = Convert.ToString(args[0]);
			object obj = KCMger.Get(key);
			if (obj == null)
			{
				obj = method((T)args[0], (U)args[1], (V)args[2]);
				KCMger.Put(key, obj, args[1] as List<string>);
			}
			return obj;
		}
		/// <summary>
		/// 以缓存方式带参方法执行
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <typeparam name="W"></typeparam>
		/// <param name="method"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public object Get<T, U, V, W>(DMethod<T, U, V, W> method, params object[] args)
		{
			// The key is args[0] only. On a miss, args must hold at least four items.
			string key = Convert.ToString(args[0]);
			object obj = KCMger.Get(key);
			if (obj == null)
			{
				obj = method((T)args[0], (U)args[1], (V)args[2], (W)args[3]);
				KCMger.Put(key, obj, args[1] as List<string>);
			}
			return obj;
		}
		/// <summary>
		/// 以缓存方式带参方法执行
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <typeparam name="W"></typeparam>
		/// <typeparam name="X"></typeparam>
		/// <param name="method"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public object Get<T, U, V, W, X>(DMethod<T, U, V, W, X> method, params object[] args)
		{
			// The key is args[0] only. On a miss, args must hold at least five items.
			string key = Convert.ToString(args[0]);
			object obj = KCMger.Get(key);
			if (obj == null)
			{
				obj = method((T)args[0], (U)args[1], (V)args[2], (W)args[3], (X)args[4]);
				KCMger.Put(key, obj, args[1] as List<string>);
			}
			return obj;
		}
		/// <summary>
		/// 以缓存方式带参方法执行
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <typeparam name="W"></typeparam>
		/// <typeparam name="X"></typeparam>
		/// <typeparam name="Y"></typeparam>
		/// <param name="method"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public object Get<T, U, V, W, X, Y>(DMethod<T, U, V, W, X, Y> method, params object[] args)
		{
			// The key is args[0] only. On a miss, args must hold at least six items.
			string key = Convert.ToString(args[0]);
			object obj = KCMger.Get(key);
			if (obj == null)
			{
				obj = method((T)args[0], (U)args[1], (V)args[2], (W)args[3], (X)args[4], (Y)args[5]);
				KCMger.Put(key, obj, args[1] as List<string>);
			}
			return obj;
		}
		/// <summary>
		/// 以缓存方式带参方法执行
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <typeparam name="W"></typeparam>
		/// <typeparam name="X"></typeparam>
		/// <typeparam name="Y"></typeparam>
		/// <typeparam name="Z"></typeparam>
		/// <param name="method"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public object Get<T, U, V, W, X, Y, Z>(DMethod<T, U, V, W, X, Y, Z> method, params object[] args)
		{
			// The key is args[0] only. On a miss, args must hold at least seven items.
			string key = Convert.ToString(args[0]);
			object obj = KCMger.Get(key);
			if (obj == null)
			{
				obj = method((T)args[0], (U)args[1], (V)args[2], (W)args[3], (X)args[4], (Y)args[5], (Z)args[6]);
				KCMger.Put(key, obj, args[1] as List<string>);
			}
			return obj;
		}
		#endregion
	}
}
