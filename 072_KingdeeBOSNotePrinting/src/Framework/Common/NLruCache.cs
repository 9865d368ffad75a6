using System.Collections.Concurrent;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.NotePrinting.Framework.Common
{
	/// <summary>
	/// NLru 最近最少原则实现的缓存
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	/// <typeparam name="TVal"></typeparam>
	internal class NLruCache<TKey, TVal>
	{
		/// <summary>
		/// 默认缓存容量
		/// </summary>
		private const int DefaultCapacity = 500;

		#region 缓存节点类

		/// <summary>
		/// Node of the doubly linked recency list: _begin is the least recently used entry and _end
		/// the most recent.
		/// </summary>
		private class NLruCacheNode<T2,T3>
		{
			public T3 Value;
			public NLruCacheNode<T2,T3> Prev;
			public NLruCacheNode<T2,T3> Next;
			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="key">缓存Key</param>
			/// <param name="val">缓存值</param>
			public NLruCacheNode(T2 key, T3 val)
			{
				Key = key;
				Value = val;
			}

			/// <summary>
			/// 缓存Key
			/// </summary>
			public T2 Key { get; private set; }
		}

		#endregion

		/// <summary>
		/// 缓存容器
		/// </summary>
		private ConcurrentDictionary<TKey, NLruCacheNode<TKey, TVal>> _cacheStore;

		/// <summary>
		/// 缓存池头节点
		/// </summary>
		private NLruCacheNode<TKey, TVal> _begin;
		/// <summary>
		/// 缓存池尾节点
		/// </summary>
		private NLruCacheNode<TKey, TVal> _end;
		#region 缓存标识

		/// <summary>
		/// This value is stored only; none of the code here reads it.
		/// </summary>
		private readonly string _cacheKey;
		
		#endregion
		#region 缓存属性

		/// <summary>
		/// 缓存大小
		/// </summary>
		public int Size { get; private set; }
		/// <summary>
		/// 缓存容量
		/// </summary>
		public int Capacity { get; private set; }

		#endregion

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="capacity">缓存容量</param>
		public NLruCache(int capacity)
		{
			// A capacity of zero or less falls back to DefaultCapacity, 500.
			if (capacity <= 0) capacity = DefaultCapacity;
			Capacity = capacity;
			Size = 0;
			_cacheStore = new ConcurrentDictionary<TKey,NLruCacheNode<TKey,TVal>>();
			_begin = null;
			_end = null;
		}

		public NLruCache(string identifier,int capacity) : this(capacity)
		{
			_cacheKey = identifier;
		}

		/// <summary>
		/// 重设缓存池大小
		/// </summary>
		public void ReLargeCapacity(int capacity)
		{
			// Capacity can only grow; a smaller or equal value is ignored and nothing is evicted.
			if (capacity <= Capacity) return;
			Capacity = capacity;
		}

		/// <summary>
		/// 取缓存值
		/// </summary>
		/// <param name="key">缓存键</param>
		/// <param name="val">缓存值输出</param>
		/// <returns>true -> 命中缓存 false -> 未命中缓存</returns>
		public bool Get(TKey key, out TVal val)
		{
			// The dictionary is concurrent, but the linked list is not, so every list change
			// happens under this lock.
			lock (this)
			{
				NLruCacheNode<TKey, TVal> node = null;
				// 感知到缓存
				if (_cacheStore.TryGetValue(key, out node))
				{
					// A hit moves the node to the tail, making it the most recently used.
					RemoveNode(node);
					PushEnd(node);
					val = node.Value;
					return true;
				}
				val = default(TVal);
				return false;
			}
		}

		/// <summary>
		/// 放置缓存
		/// </summary>
		/// <param name="key">缓存key</param>
		/// <param name="val">缓存值</param>
		public void Put(TKey key, TVal val)
		{
			NLruCacheNode<TKey, TVal> node = null;
			lock (this)
			{
				// 元素存在更新
				if (_cacheStore.TryGetValue(key, out node))
				{
					RemoveNode(node);
					node.Value = val;
				}
				else
				{
					node = new NLruCacheNode<TKey, TVal>(key, val);
					// When full, the head is evicted and Size stays the same; otherwise Size grows
					// by one. With capacity 2, inserting A, B, C evicts A.
					if (Size >= Capacity)
					{
						// 删除
						DeleteBegin();
					}
					else
					{
						Size += 1;
					}
					
					_cacheStore[key] = node;
				}
				// Both updated and new nodes end up at the tail.
				PushEnd(node);
			}
		}
		
		/// <summary>
		/// 删除节点
		/// </summary>
		/// <param name="node"></param>
		private void RemoveNode(NLruCacheNode<TKey, TVal> node)
		{
			if (node == null) return;
			var prevNode = node.Prev;
			var nextNode = node.Next;
			if (prevNode != null)
			{
				prevNode.Next = nextNode;
			}

			if (nextNode != null)
			{
				nextNode.Prev = prevNode;
			}

			// 头尾节点校正
			if (_begin == node)
			{
				_begin = nextNode;
			}
			if (_end == node)
			{
				_end = prevNode;
			}

			// Detached links are cleared so that PushEnd does not inherit stale neighbours.
			node.Prev = null;
			node.Next = null;
		}

		/// <summary>
		/// 将节点放置缓存尾部
		/// </summary>
		/// <param name="node"></param>
		private void PushEnd(NLruCacheNode<TKey,TVal> node)
		{
			if (_end != null)
			{
				_end.Next = node;
				node.Prev = _end;
			}
			// 设置缓存尾
			_end = node;
			// 第一个元素设置头结点
			if (_begin == null)
			{
				_begin = node;
			}
		}

		/// <summary>
		/// 删除缓存池头结点
		/// </summary>
		private void DeleteBegin()
		{
			if (_begin == null) return;
		
			NLruCacheNode<TKey, TVal> node = null;
			// The key is removed from the dictionary before the head moves, so the dictionary and
			// the list stay the same size.
			_cacheStore.TryRemove(_begin.Key,out node);
			// 重置缓存池头结点
			_begin = _begin.Next;
			if (_begin != null)
			{
				_begin.Prev = null;
			}
			else
			{
				_end = null;
			}
		}
	}
}
