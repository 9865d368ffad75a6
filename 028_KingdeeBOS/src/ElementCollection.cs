/*
 * Serves as the base for strongly typed configuration element collections. The configuration
 * system builds each element through CreateNewElement, and callers can enumerate the items
 * directly as T.
 */
using System.Collections;
using System.Collections.Generic;
using System.Configuration;

namespace Kingdee.BOS
{
    /// <summary>
    /// 元素类型为T的配置元素集合
    /// </summary>
    public abstract class ElementCollection<T> : ConfigurationElementCollection, IEnumerable<T> where T : ConfigurationElement, new()
    {
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // Casting to the non-generic IEnumerable walks the base collection, whose items are
            // the T instances that CreateNewElement produced.
            foreach (T item in (IEnumerable)this)
            {
                yield return item;
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }
    }
}
