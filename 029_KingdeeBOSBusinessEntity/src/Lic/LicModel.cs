/*
 * Holds the license model types. LicenseTypeInfo describes the current license kind, its remaining
 * days, dates and watermark flag for JSON storage. LicenseItem is one node of a component tree,
 * linked to its parent by ParentId, and it counts as bought when its quantity is above zero. The
 * generic ReadOnlyCollection wraps a List<T> and exposes only reading members publicly, while its
 * internal methods add and remove items under a lock. The lock object is static, so every instance
 * with the same T shares one lock, and reads such as the indexer, Contains and enumeration take no
 * lock.
 */
using Kingdee.BOS.Licence;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.Lic
{
    /// <summary>
    /// Most setters are internal, so only this assembly assigns them in code, while [JsonProperty]
    /// lets Json.NET fill them when it deserializes. LicSourceType is the only property with a
    /// public setter.
    /// </summary>
    [Serializable]
    public class LicenseTypeInfo
    {
        /// <summary>
        /// 按产品型号区分的授权类型，直接通过序列化存储到Context中
        /// </summary>
        [JsonProperty]
        public LicenseType LicenseType { get; internal set; }

        /// <summary>
        /// 类型名称(多语言)
        /// </summary>
        [JsonProperty]
        public string LicenseTypeName { get; internal set; }

        /// <summary>
        /// 剩余授权天数
        /// </summary>
        [JsonProperty]
        public int RemainingLicenseDays { get; internal set; }

        /// <summary>
        /// 到期时间
        /// </summary>
        [JsonProperty]
        public string ExpireDate { get; internal set; }

        /// <summary>
        /// 授权有效期(有效期指首次授权时间到授权到期时间这个时间区间)
        /// </summary>
        [JsonProperty]
        public string ServiceDate { get; internal set; }

        /// <summary>
        /// 不展示水印
        /// </summary>
        [JsonProperty]
        public bool NotShowWaterMark { get; internal set; }

        /// <summary>
        /// BAD许可来源，BAD、SAAS、LIC
        /// </summary>
        [JsonProperty]
        public string LicSourceType { get; set; }
    }

    /// <summary>
    /// 组合项构件对象
    /// </summary>
    public class LicenseItem
    {
        /// <summary>
        /// All five values are fixed here. Their private setters block later changes from outside,
        /// although [JsonProperty] still lets Json.NET assign them.
        /// </summary>
        public LicenseItem(string id, string parentId, string type, string name, int quantity)
        {
            this.Id = id;
            this.ParentId = parentId;
            this.Type = type;
            this.Quantity = quantity;
            this.Name = name;
        }

        /// <summary>
        /// 构件ID
        /// </summary>
        [JsonProperty]
        public string Id { get; private set; }

        /// <summary>
        /// 父构件ID
        /// </summary>
        [JsonProperty]
        public string ParentId { get; private set; }

        /// <summary>
        /// 类型
        /// </summary>
        [JsonProperty]
        public string Type { get; private set; } 

        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty]
        public string Name { get; private set; }

        /// <summary>
        /// 数量
        /// </summary>
        [JsonProperty]
        public int Quantity { get; private set; }

        /// <summary>
        /// Computed from Quantity rather than stored, and true only for a positive value: 3 gives
        /// true, while 0 or -1 gives false.
        /// </summary>
        public bool Isbought
        {
            get { return Quantity > 0; }
        }
    }

    /// <summary>
    /// Inside this namespace the name resolves to this class rather than the imported
    /// System.Collections.ObjectModel.ReadOnlyCollection&lt;T&gt;. It implements only
    /// IEnumerable&lt;T&gt;, so LINQ works on it but collection interfaces do not.
    /// </summary>
    [Serializable]
    public class ReadOnlyCollection<T> : IEnumerable<T>
    {
        /// <summary>
        /// 执行调用方法中的锁对象
        /// </summary>
        private static object _lockObject = new object();

        /// <summary>
        /// 内部集合List
        /// </summary>
        protected List<T> _innerList = new List<T>();

        /// <summary>
        /// 默认构造
        /// </summary>
        internal ReadOnlyCollection() { }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="list"></param>
        public ReadOnlyCollection(List<T> list)
        {
            // Keeps the caller's list itself, so later changes to that list show through here and
            // changes made here show in that list. A null argument leaves the field null until
            // GetEnumerator replaces it with an empty list.
            _innerList = list;

        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="list"></param>
        public ReadOnlyCollection(IEnumerable<T> list)
        {
            // Appends the sequence to the list created by the field initializer. A List<T>
            // argument binds to the more specific constructor above and is shared, so only other
            // sequences are copied.
            lock (_lockObject)
            {
                this._innerList.AddRange(list);
            }
        }

        /// <summary>
        /// 当前集合中不包含此项时，方可进行添加
        /// </summary>
        /// <param name="item"></param>
        internal void AddOnceOnly(T item)
        {
            // Contains uses the default equality of T, so for a reference type without an Equals
            // override only the same instance counts as present. Duplicates already in the list
            // are left as they are.
            if (!this.Contains(item))
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// 将两个允许序列化的集合做合并处理
        /// </summary>
        /// <param name="items"></param>
        internal void AddOnceOnly(ReadOnlyCollection<T> items)
        {
            // Adds items in their order and skips any already present, including repeats within
            // items itself, so merging [a, b, a] into [b] gives [b, a].
            foreach (var item in items)
            {
                this.AddOnceOnly(item);
            }
        }

        /// <summary>
        /// 在集合末尾添加单一项数据
        /// </summary>
        /// <param name="item"></param>
        internal void Add(T item)
        {
            // Every mutator locks the one static object shared by all instances with this T, so
            // writes to different collections of that type also wait on each other.
            lock (_lockObject)
            {
                this._innerList.Add(item);
            }
        }

        /// <summary>
        /// 将指定的集合添加到ReadOnlyCollection
        /// </summary>
        /// <param name="list"></param>
        internal void AddRange(IEnumerable<T> list)
        {
            lock (_lockObject)
            {
                this._innerList.AddRange(list);
            }

        }

        /// <summary>
        /// 在List中移除指定的这一项数据
        /// </summary>
        /// <param name="item"></param>
        internal void Remove(T item)
        {
            lock (_lockObject)
            {
                this._innerList.Remove(item);
            }

        }

        /// <summary>
        /// 移除List集合中所有与指定谓词匹配的元素
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        internal int RemoveAll(Predicate<T> match)
        {
            lock (_lockObject)
            {
                // Returns how many elements were removed, for example 2 when two elements match.
                return this._innerList.RemoveAll(match);
            }

        }

        /// <summary>
        /// 检索给定谓词返回匹配的所有元素
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        internal List<T> FindAll(Predicate<T> match)
        {
            // Returns a new list of the matches, and it does so without taking the lock.
            return this._innerList.FindAll(match);
        }

        /// <summary>
        /// 移除List集合中指定索引处的元素
        /// </summary>
        /// <param name="index"></param>
        internal void RemoveAt(int index)
        {
            lock (_lockObject)
            {
                this._innerList.RemoveAt(index);
            }

        }

        /// <summary>
        /// 清除List集合中的所有元素
        /// </summary>
        internal void Clear()
        {
            lock (_lockObject)
            {
                this._innerList.Clear();
            }
        }

        /// <summary>
        /// 将List中的所有数据获取到原生泛型列表中
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        internal List<T> ToList(T t)
        {
            // The argument t is ignored. The inner list itself is returned, so changes made to the
            // result change this collection.
            return this._innerList;
        }

        /// <summary>
        /// 自定义值返回索引器
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T this[int index]
        {
            get
            {
                // Throws ArgumentOutOfRangeException for an index below 0 or at or beyond Count.
                return _innerList[index];
            }
        }

        /// <summary>
        /// 检索集合中匹配的第一个索引
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int IndexOf(T value)
        {
            // Returns -1 when the value is absent, using the default equality of T.
            return _innerList.IndexOf(value);
        }

        /// <summary>
        /// 检索集合中是否存在与指定谓词匹配的元素
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public bool Exists(Predicate<T> match)
        {
            return this._innerList.Exists(match);
        }

        /// <summary>
        /// 检索集合中是否包含指定项
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(T value)
        {
            return _innerList.Contains(value);
        }

        /// <summary>
        /// 获取Enumerator循环操作枚举
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Restores an empty list when null was passed to the List<T> constructor, so
            // enumeration then yields nothing instead of failing.
            if (this._innerList == null)
            {
                this._innerList = new List<T>();
            }

            return this._innerList.GetEnumerator();
        }

        /// <summary>
        /// 当前的数据复制到现有集合中
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        private void CopyTo(T[] array, int arrayIndex)
        {
            lock (_lockObject)
            {
                _innerList.CopyTo(array);
            }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Always returns true, although internal members can still change the contents.
                return true;
            }
        }

        /// <summary>
        /// 元素数目
        /// </summary>
        public int Count
        {
            // Reads the count without taking the lock.
            get { return this._innerList.Count; }
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // Serves non-generic foreach and IEnumerable callers with the inner list's enumerator.
            // Changing the list during enumeration makes that enumerator throw
            // InvalidOperationException.
            return this._innerList.GetEnumerator();
        }
    }
}
