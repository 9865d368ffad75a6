/*
 * Holds one level of differences as a map from key to change item, with keys matched regardless of
 * letter case. Each key holds a single item, whether simple or collection; AddChangeItem merges
 * only collection items that share a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.DynamicForm.DiffCompare
{
    public class ModifyChangeObject : ChangeObject
    {
        /// <summary>
        /// 添加变更对象
        /// </summary>
        /// <param name="key">键值</param>
        /// <param name="item">变更对象</param>
        public void AddChangeItem(string key, IChangeItem item)
        {
            // For an existing key, two collection items merge by appending the new rows to the
            // stored list, so 2 rows and then 3 rows give one list of 5. Any other pairing keeps
            // the stored item and drops the new one.
            if (changeProperty.ContainsKey(key))
            { //同key对象累加集合
                IChangeItem olditems = this[key];
                if (olditems is CollectionPropertyChangeItem && item is CollectionPropertyChangeItem)
                {
                    CollectionPropertyChangeItem items = olditems as CollectionPropertyChangeItem;
                    CollectionPropertyChangeItem newitems = item as CollectionPropertyChangeItem;
                    if (items != null)
                    {
                        items.AddRange(newitems);
                    }
                }
            }
            else
            {
                changeProperty[key] = item;
            }
        }

        /// <summary>
        /// 获取本级差异项"键值"的集合
        /// </summary>
        public List<string> ChangeItemKeys
        {
            get
            {
                // Returns a new list each time, so changing it does not alter the stored keys.
                return changeProperty.Keys.ToList();
            }
        }

        /// <summary>
        /// 获取指定"键值"的变更对象。根据AddChangeItem方法添加的键值来获取相应变更对象
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>变更对象</returns>
        public IChangeItem this[string key]
        {
            get
            {
                return changeProperty[key];
            }
        }

        /// <summary>
        /// 当前变更对象的项个数，即包含键值的个数
        /// </summary>
        public int ItemCount { get { return changeProperty.Count; } }

        private Dictionary<String, IChangeItem> changeProperty = new Dictionary<String, IChangeItem>(StringComparer.OrdinalIgnoreCase);
    }
}
