/*
 * Holds function adapters in a dictionary keyed by ElementTypeName with case-insensitive ordinal
 * comparison, so "Max" and "MAX" are one entry and the first adapter added wins. The string
 * indexer throws KeyNotFoundException for an unknown name, while IsExists and TryGetByName report
 * absence without throwing. GetByGroup and Search build new collections that hold the same adapter
 * instances, not copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 自定义函数集合,使用Dictiontary构建，不区分大小写
    /// </summary>
    public class FunctionElementAdpterCollection : System.Collections.IEnumerable
    {
        private Dictionary<string, FunctionElementAdpter> _functionElements;

        public FunctionElementAdpterCollection()
        {
            _functionElements = new Dictionary<string, FunctionElementAdpter>(StringComparer.OrdinalIgnoreCase);
        }

        public int Count
        {
            get
            {
                return this._functionElements.Count;
            }
        }

        public void Add(FunctionElementAdpter element)
        {
            // A later adapter with the same name, in any letter case, is dropped without error.
            if (!this._functionElements.ContainsKey(element.ElementTypeName))
            {
                this._functionElements.Add(element.ElementTypeName, element);
            }
        }

        #region IEnumerable 成员

        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (FunctionElementAdpter element in this._functionElements.Values)
            {
                yield return element;
            }
        }
        #endregion

        /// <summary>
        /// 合并两个自定义函数集合
        /// </summary>
        /// <param name="elements"></param>
        public void Add(FunctionElementAdpterCollection elements)
        {
            // Each element goes through the single Add, so names already present keep their
            // current adapter.
            foreach (FunctionElementAdpter element in elements)
            {
                this.Add(element);
            }
        }

        public FunctionElementAdpter this[string funcName]
        {
            get
            {
                return this._functionElements[funcName];
            }
        }

        public FunctionElementAdpter this[int index]
        {
            get
            {
                // ElementAt walks the dictionary values on each call, so the index follows their
                // enumeration order and an index out of range throws ArgumentOutOfRangeException.
                return this._functionElements.Values.ElementAt<FunctionElementAdpter>(index);
            }
        }

        public bool IsExists(string funcName)
        {
            return this._functionElements.ContainsKey(funcName);
        }

        /// <summary>
        /// 返回指定组的所有函数集合
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public FunctionElementAdpterCollection GetByGroup(int groupId)
        {
            FunctionElementAdpterCollection result = new FunctionElementAdpterCollection();
            foreach (FunctionElementAdpter element in this._functionElements.Values)
            {
                // Adapters built from a FunctionElement start with group 0, so GetByGroup(0)
                // returns all of those.
                if (element.GroupID == groupId)
                {
                    result.Add(element);
                }
            }

            return result;
        }


        /// <summary>
        /// 搜索类型集合
        /// </summary>
        /// <param name="nameOrDesc"></param>
        /// <returns></returns>
        public FunctionElementAdpterCollection Search(string nameOrDesc)
        {
            FunctionElementAdpterCollection result = new FunctionElementAdpterCollection();
            foreach (FunctionElementAdpter element in this._functionElements.Values)
            {
                // Matches a case-insensitive substring of the name or the description; an empty
                // search string matches every element, since IndexOf of an empty string returns 0.
                if (element.ElementTypeName.IndexOf(nameOrDesc, StringComparison.InvariantCultureIgnoreCase) >= 0
                   || element.ElementDesc.IndexOf(nameOrDesc, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    result.Add(element);
                }
            }

            return result;
        }

        /// <summary>
        /// 尝试获取元素类型实例
        /// </summary>
        /// <param name="funcName"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public bool TryGetByName(string funcName, out FunctionElementAdpter element)
        {
            // Returns false and a null adapter for an unknown name; the lookup ignores letter
            // case.
            return this._functionElements.TryGetValue(funcName, out element);
        }
    }
}
