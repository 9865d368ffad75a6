/*
 * Per-data-center caches built on DataCenterContainer, which holds one value per data center and
 * is reached either by a dbId string or by a Context. The two dictionary containers store one
 * ConcurrentDictionary per data center and create it on the first write. Reads and removals never
 * create it. The generic container keys entities by TKey with that type's default equality. The
 * string container keys them case-insensitively and rejects empty keys on write. Every method
 * checks its dbId or ctx argument before touching any stored dictionary.
 */
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.DataCenterInfo;

namespace Kingdee.BOS.DataCenterContainer
{
	/// <summary>
	/// 数据中心Entity Container
	/// </summary>
	public class DataCenterEntityContainer<TEntity> : DataCenterContainer<TEntity>
	{ }

	/// <summary>
	/// 数据中心使用ConcurrentDictionary容器
	/// </summary>
	public class DataCenterConcurrentDictContainer<TKey, TEntity> : DataCenterContainer<ConcurrentDictionary<TKey, TEntity>>
	{
		/// <summary>
		/// 添加修改操作
		/// </summary>
		/// <param name="key"></param>
		/// <param name="entity"></param>
		/// <param name="dbId"></param>
		public void AddOrUpdateEntity(string dbId, TKey key, TEntity entity)
		{
			// A null or empty dbId throws ArgumentException before any lookup, so "" can never
			// reach Get.
			if (string.IsNullOrEmpty(dbId)) throw new ArgumentException("the parameter 'dbid' is null or empty");

			// A null result is treated as "no dictionary for this data center yet".
			var dictForDbId = Get(dbId);
			if (dictForDbId == null)
			{
				// The first write for a data center creates its dictionary with TKey's default
				// comparer. It is stored through AddOrUpdate so that later Get calls for the same
				// dbId return this same instance.
				dictForDbId = new ConcurrentDictionary<TKey, TEntity>();
				AddOrUpdate(dbId, dictForDbId);
			}

			TEntity entityInDict;

			// Replacement is done as a remove followed by an add. If key 5 holds A and the call
			// passes B, the lookup finds A, removes it, and TryAdd stores B. If the key is absent,
			// B is added directly.
			if (dictForDbId.TryGetValue(key, out entityInDict))
			{
				dictForDbId.TryRemove(key, out entityInDict);
			}

			dictForDbId.TryAdd(key, entity);
		}

		/// <summary>
		/// 添加修改操作
		/// </summary>
		/// <param name="key"></param>
		/// <param name="entity"></param>
		/// <param name="ctx"></param>
		public void AddOrUpdateEntity(Context ctx, TKey key, TEntity entity)
		{
			// Same flow as the dbId overload but keyed by Context. A null ctx raises
			// ArgumentException, not ArgumentNullException.
			if (ctx == null) throw new ArgumentException("the parameter 'ctx' is null");

			var dictForDbId = Get(ctx);
			if (dictForDbId == null)
			{
				dictForDbId = new ConcurrentDictionary<TKey, TEntity>();
				AddOrUpdate(ctx, dictForDbId);
			}

			TEntity entityInDict;

			if (dictForDbId.TryGetValue(key, out entityInDict))
			{
				dictForDbId.TryRemove(key, out entityInDict);
			}

			dictForDbId.TryAdd(key, entity);
		}

		/// <summary>
		/// 获取实体
		/// </summary>
		/// <param name="dbId"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public TEntity GetEntity(string dbId, TKey key)
		{
			if (string.IsNullOrEmpty(dbId)) throw new ArgumentException("the parameter 'dbid' is null or empty");

			var dictForDbId = Get(dbId);
			// A missing data center and a missing key both yield default(TEntity), which is null
			// for reference types. Callers cannot tell "absent" apart from a stored default value.
			if (dictForDbId == null) return default(TEntity);

			TEntity entityInDict;

			if (dictForDbId.TryGetValue(key, out entityInDict))
			{
				return entityInDict;
			}

			return default(TEntity);
		}

		/// <summary>
		/// 获取实体
		/// </summary>
		/// <param name="key"></param>
		/// <param name="ctx"></param>
		/// <returns></returns>
		public TEntity GetEntity(Context ctx, TKey key)
		{
			if (ctx == null) throw new ArgumentException("the parameter 'ctx' is null");

			var dictForDbId = Get(ctx);
			if (dictForDbId == null) return default(TEntity);

			TEntity entityInDict;

			if (dictForDbId.TryGetValue(key, out entityInDict))
			{
				return entityInDict;
			}

			return default(TEntity);
		}

		/// <summary>
		/// 移除[先查找,若存在则移除;否则直接返回]
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="keys"></param>
		public void Remove(Context ctx, System.Collections.Generic.IEnumerable<TKey> keys)
		{
			if (ctx == null) throw new ArgumentException("the parameter 'ctx' is null");
			// A null key list does nothing, as does a data center with no dictionary. Keys that
			// are not present are skipped without error.
			if (keys == null) return;

			var dictForDbId = Get(ctx);
			if (dictForDbId == null) return;

			foreach (var key in keys)
			{
				TEntity entity;
				if (dictForDbId.TryGetValue(key, out entity))
				{
					dictForDbId.TryRemove(key, out entity);
				}
			}

		}

		/// <summary>
		/// 移除[先查找,若存在则移除;否则直接返回]
		/// </summary>
		/// <param name="dbId"></param>
		/// <param name="keys"></param>
		public void Remove(string dbId, System.Collections.Generic.IEnumerable<TKey> keys)
		{
			if (string.IsNullOrEmpty(dbId)) throw new ArgumentException("the parameter 'dbid' is null or empty");
			if (keys == null) return;

			var dictForDbId = Get(dbId);
			if (dictForDbId == null) return;

			foreach (var key in keys)
			{
				TEntity entity;
				if (dictForDbId.TryGetValue(key, out entity))
				{
					dictForDbId.TryRemove(key, out entity);
				}
			}

		}

		/// <summary>
		/// 移除
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool TryRemove(Context ctx, TKey key)
		{
			if (ctx == null) throw new ArgumentException("the parameter 'ctx' is null");

			var container = Get(ctx);
			TEntity entityFind;
			// Returns true only when the dictionary exists and the key was found before removal. A
			// missing dictionary or a missing key returns false.
			if (container != null && container.TryGetValue(key, out entityFind))
			{
				container.TryRemove(key, out entityFind);
				return true;
			}

			return false;
		}

		/// <summary>
		/// 移除
		/// </summary>
		/// <param name="dbId"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool TryRemove(string dbId, TKey key)
		{
			if (string.IsNullOrEmpty(dbId)) throw new ArgumentException("the parameter 'dbid' is null or empty");

			var container = Get(dbId);
			TEntity entityFind;
			if (container != null && container.TryGetValue(key, out entityFind))
			{
				container.TryRemove(key, out entityFind);
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// 数据中心使用Dictionary容器
	/// </summary>
	public class DataCenterDictionaryContainer<TEntity> : DataCenterContainer<ConcurrentDictionary<string, TEntity>>
	{
		/// <summary>
		/// 添加修改操作
		/// </summary>
		/// <param name="dbId"></param>
		/// <param name="key"></param>
		/// <param name="entity"></param>
		public void AddOrUpdateEntity(string dbId, string key, TEntity entity)
		{
			if (string.IsNullOrEmpty(dbId)) throw new ArgumentException("the parameter 'dbid' is null or empty");
			// Unlike the generic container, a null or empty key is rejected here with
			// ArgumentException. As a result, AddOrUpdateEntity never stores an empty key.
			if (string.IsNullOrEmpty(key)) throw new ArgumentException("the parameter 'key' is null");

			var dictForDbId = Get(dbId);
			if (dictForDbId == null)
			{
				// InvariantCultureIgnoreCase makes "Bill" and "BILL" address the same entry, so a
				// later write with different casing replaces the earlier one.
				dictForDbId = new ConcurrentDictionary<string, TEntity>(System.StringComparer.InvariantCultureIgnoreCase);
				AddOrUpdate(dbId, dictForDbId);
			}

			TEntity entityInDict;

			if (dictForDbId.TryGetValue(key, out entityInDict))
			{
				dictForDbId.TryRemove(key, out entityInDict);
			}

			dictForDbId.TryAdd(key, entity);
		}

		/// <summary>
		/// 添加修改操作
		/// </summary>
		/// <param name="key"></param>
		/// <param name="entity"></param>
		/// <param name="ctx"></param>
		public void AddOrUpdateEntity(Context ctx, string key, TEntity entity)
		{
			if (ctx == null) throw new ArgumentException("the parameter 'ctx' is null");
			if (string.IsNullOrEmpty(key)) throw new ArgumentException("the parameter 'key' is null");

			var dictForDbId = Get(ctx);
			if (dictForDbId == null)
			{
				dictForDbId = new ConcurrentDictionary<string, TEntity>(System.StringComparer.InvariantCultureIgnoreCase);
				AddOrUpdate(ctx, dictForDbId);
			}

			TEntity entityInDict;

			if (dictForDbId.TryGetValue(key, out entityInDict))
			{
				dictForDbId.TryRemove(key, out entityInDict);
			}

			dictForDbId.TryAdd(key, entity);
		}

		/// <summary>
		/// 获取实体
		/// </summary>
		/// <param name="dbId"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public TEntity GetEntity(string dbId, string key)
		{
			if (string.IsNullOrEmpty(dbId)) throw new ArgumentException("the parameter 'dbid' is null or empty");

			var dictForDbId = Get(dbId);
			if (dictForDbId == null) return default(TEntity);

			TEntity entityInDict;

			// No key check is made on reads. A null key reaches ConcurrentDictionary.TryGetValue,
			// which throws ArgumentNullException. A key with different casing still finds the
			// entry.
			if (dictForDbId.TryGetValue(key, out entityInDict))
			{
				return entityInDict;
			}

			return default(TEntity);
		}

		/// <summary>
		/// 获取实体
		/// </summary>
		/// <param name="key"></param>
		/// <param name="ctx"></param>
		/// <returns></returns>
		public TEntity GetEntity(Context ctx, string key)
		{
			if (ctx == null) throw new ArgumentException("the parameter 'ctx' is null");

			var dictForDbId = Get(ctx);
			if (dictForDbId == null) return default(TEntity);

			TEntity entityInDict;

			if (dictForDbId.TryGetValue(key, out entityInDict))
			{
				return entityInDict;
			}

			return default(TEntity);
		}
	}
}
