/*
 * Keeps objects in the order they were added and lets callers look them up by the text form of
 * chosen properties. Each indexed property name maps to a BTree keyed by that property's ToString
 * value, and each entry holds a position in the list, so a lookup turns into positions and then
 * objects. Add writes the new position into every existing index, and AddIndex fills a fresh tree
 * from the items already stored, so indexes can be added before or after items. No member removes
 * items, so stored positions stay valid.
 */
namespace Kingdee.BOS
{
    using Kingdee.BOS.Resource;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class IndexedArray<T> : IEnumerable<T>, IEnumerable where T: class
    {
        /// <summary>
        /// Property name mapped to a tree of value strings, where each value is a slot in items.
        /// </summary>
        private Dictionary<string, BTree<string, int>> indecs = new Dictionary<string, BTree<string, int>>();
        private ArrayList items = new ArrayList();

        /// <summary>
        /// 对属性添加索引
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="allowDuplicates">指示如果使用重复值进行查找，是否允许插入具有重复键的记录</param>
        /// <returns></returns>
        public IndexedArray<T> AddIndex(string prop, bool allowDuplicates = true)
        {
            // Assigning here replaces any tree already kept for this property, so the rebuild
            // starts from an empty tree.
            this.indecs[prop] = new BTree<string, int>(allowDuplicates, null, null);
            this.RebuildIndex(prop);
            return this;
        }

        /// <summary>
        /// 添加对象并更新所有索引
        /// </summary>
        /// <param name="node">对象</param>
        public void Add(T node)
        {
            // ArrayList.Add returns the slot it appended to, for example 3 when three items were
            // already present, and that slot is what each index stores.
            int index = this.items.Add(node);
            foreach (string key in this.indecs.Keys)
            {
                string prop = this.GetProperty(node, key);
                this.indecs[key].Add(prop, index);
            }
        }

        /// <summary>
        /// 按条件查找对象集合
        /// </summary>
        /// <param name="predicate">条件</param>
        /// <returns></returns>
        public IEnumerable<T> Find(Func<T, bool> predicate) {
            // Scans every item without using any index, and the predicate runs only when the
            // result is enumerated.
            IEnumerable<T> items = Enumerable.Cast<T>(this.items);
            
            Func<T,bool> predk = new Func<T, bool>(delegate (T item) {
                return predicate(item);
            });
            
            return Enumerable.Where<T>(items, predk);
        }

        /// <summary>
        /// 根据索引属性查找某个属性值的对象集合
        /// </summary>
        /// <param name="prop">属性名</param>
        /// <param name="value">属性值</param>
        /// <returns></returns>
        public IEnumerable<T> Find(string prop, string value)
        {
            // Because this method is an iterator, the exception for a property with no index is
            // raised on the first MoveNext, not when Find is called.
            if (this.indecs.ContainsKey(prop))
            {
                foreach (int iteratorVariable0 in this.indecs[prop].FinAllValues(value))
                {
                    yield return (this.items[iteratorVariable0] as T);
                }
            }
            else
            {
                throw new ApplicationException(string.Format(ResManager.LoadKDString("属性{0}未建立索引", "002013030013954", SubSystemType.BOS框架, new object[0]), prop));
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Enumerable.Cast<T>(this.items).GetEnumerator();
        }

        /// <summary>
        /// 取得属性值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="prop"></param>
        /// <returns></returns>
        private string GetProperty(T node, string prop)
        {
            // GetProperty finds only public properties, so an unknown name returns null and the
            // next line throws, as does a property whose value is null.
            System.Reflection.PropertyInfo property= typeof(T).GetProperty(prop);
            
			string result = property.GetValue(node, null).ToString();
            
			return result;
        }

        /// <summary>
        /// 重建指定属性的索引
        /// </summary>
        /// <param name="prop">属性名</param>
        public void RebuildIndex(string prop)
        {
            // The property must already have a tree from AddIndex, or the dictionary lookup throws
            // KeyNotFoundException. Items are walked in order so each key records the item's slot.
            for (int i = 0; i < this.items.Count; i++)
            {
                var temp = this.items[i] as T;
                this.indecs[prop].Add(GetProperty(temp, prop), i);
            }
        }

        public T this[int index]
        {
            get
            {
                // An index outside 0 to Count minus 1 makes ArrayList throw
                // ArgumentOutOfRangeException.
                return (this.items[index] as T);
            }
        }

        /// <summary>
        /// 获取该集合的元素总数。
        /// </summary>
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
