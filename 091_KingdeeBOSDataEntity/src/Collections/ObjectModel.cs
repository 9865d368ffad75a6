/*
 * Keeps a link from each item to the parent object of the collection that holds it, and adds a
 * lazily built key lookup on top of that link. CollectionWithParent sends every insert, replace,
 * remove and clear through Attach and Detach. These record the parent in a static weak table keyed
 * by the item and, for items that take a parent, also set it on the item. LazyKeyedCollection
 * builds its key-to-item dictionary from GetKeyForItem on the first lookup. It throws that
 * dictionary away on every change before passing the change down to CollectionWithParent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Collections.ObjectModel
{
    /// <summary>
    /// A collection owned by a parent object: every item knows (through GetItemParent) the parent of
    /// the collection it was put in.
    /// </summary>
    [Serializable]
    public class CollectionWithParent<T> : Collection<T>
    {
        /// <summary>
        /// Shared by every collection with the same T, so an item held by two such collections
        /// reports the parent of the one that attached it last. Weak keys let an entry go once its
        /// item is collected.
        /// </summary>
        private static readonly ConditionalWeakTable<object, ParentBox> itemParents = new ConditionalWeakTable<object, ParentBox>();
        private object _parent;

        public CollectionWithParent()
            : base(new List<T>())
        {
        }

        public CollectionWithParent(object parent)
            : base(new List<T>())
        {
            this._parent = parent;
        }

        /// <summary>
        /// A null list is replaced by a fresh empty one. Items already in the list are attached
        /// here because they never pass through InsertItem.
        /// </summary>
        public CollectionWithParent(IList<T> list, object parent)
            : base(list ?? new List<T>())
        {
            this._parent = parent;
            foreach (T item in this.Items)
            {
                this.Attach(item);
            }
        }

        public object Parent
        {
            get { return this._parent; }
            // A new parent re-attaches every item, so GetItemParent and the items' own Parent
            // follow it. A null parent is still recorded in the table but is not pushed onto
            // DataEntityBase items.
            set
            {
                this._parent = value;
                foreach (T item in this.Items)
                {
                    this.Attach(item);
                }
            }
        }

        /// <summary>The parent of the collection the item was last put in (null when none).</summary>
        public static object GetItemParent(T item)
        {
            ParentBox box;
            // Null items and items never attached give null. A value-type item is boxed to a new
            // object here, so it always gives null.
            if (item != null && itemParents.TryGetValue(item, out box))
            {
                return box.Parent;
            }
            return null;
        }

        private void Attach(T item)
        {
            // Value types are skipped because each boxing makes a new object, and a table entry
            // keyed by one could never be found again.
            if (item == null || typeof(T).IsValueType)
            {
                return;
            }
            // The table's Add throws on a key it already has, so the old entry, possibly from
            // another collection, is removed first.
            itemParents.Remove(item);
            itemParents.Add(item, new ParentBox(this._parent));
            // An IObjectWithParent item always gets the parent, null included. A DataEntityBase
            // item gets it only when it is not null.
            IObjectWithParent withParent = item as IObjectWithParent;
            if (withParent != null)
            {
                withParent.Parent = this._parent;
                return;
            }
            DataEntityBase entity = item as DataEntityBase;
            if (entity != null && this._parent != null)
            {
                entity.Parent = this._parent;
            }
        }

        private void Detach(T item)
        {
            if (item != null && !typeof(T).IsValueType)
            {
                itemParents.Remove(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            this.Attach(item);
        }

        protected override void SetItem(int index, T item)
        {
            // Detach must run before Attach. When the same item is put back at its own index, the
            // reverse order would remove the entry just made.
            this.Detach(this[index]);
            base.SetItem(index, item);
            this.Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            this.Detach(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Items are detached before the base clear runs, because after it there is nothing
            // left to walk.
            foreach (T item in this.Items)
            {
                this.Detach(item);
            }
            base.ClearItems();
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            // The source is copied first, so AddRange(this), or a source that changes while Add
            // runs, does not break the enumeration. A null source adds nothing.
            foreach (T item in new List<T>(items))
            {
                this.Add(item);
            }
        }

        public T[] ToArray()
        {
            T[] result = new T[this.Count];
            this.CopyTo(result, 0);
            return result;
        }

        private sealed class ParentBox
        {
            public ParentBox(object parent)
            {
                this.Parent = parent;
            }

            public object Parent { get; private set; }
        }
    }

    /// <summary>
    /// A collection with a parent whose items are also found by key (GetKeyForItem); the key index is
    /// built when first asked for and dropped whenever the collection changes.
    /// </summary>
    [Serializable]
    public abstract class LazyKeyedCollection<TKey, TItem> : CollectionWithParent<TItem>
    {
        private readonly IEqualityComparer<TKey> _comparer;
        /// <summary>
        /// This field is not serialized, so after deserialization it is null and is rebuilt on the
        /// first lookup.
        /// </summary>
        [NonSerialized]
        private Dictionary<TKey, TItem> _index;

        protected LazyKeyedCollection()
        {
            this._comparer = EqualityComparer<TKey>.Default;
        }

        /// <summary>
        /// A null comparer falls back to the default one. The base constructor has already attached
        /// the given items; the index is built later, on demand.
        /// </summary>
        protected LazyKeyedCollection(IEqualityComparer<TKey> comparer, IList<TItem> list, object parent)
            : base(list, parent)
        {
            this._comparer = comparer ?? EqualityComparer<TKey>.Default;
        }

        protected abstract TKey GetKeyForItem(TItem item);

        public IEqualityComparer<TKey> Comparer
        {
            get { return this._comparer; }
        }

        private Dictionary<TKey, TItem> Index
        {
            get
            {
                // Items are walked in list order. Null keys are left out, and for a duplicate key
                // the first item wins: with keys A, B, A, key A maps to the item at position 0.
                // Keys are read at build time, so a key changed later is seen only after the next
                // change to the collection.
                if (this._index == null)
                {
                    Dictionary<TKey, TItem> index = new Dictionary<TKey, TItem>(this._comparer);
                    foreach (TItem item in this.Items)
                    {
                        TKey key = this.GetKeyForItem(item);
                        if (key != null && !index.ContainsKey(key))
                        {
                            index[key] = item;
                        }
                    }
                    this._index = index;
                }
                return this._index;
            }
        }

        public TItem this[TKey key]
        {
            get
            {
                TItem item;
                if (!this.TryGetValue(key, out item))
                {
                    // A missing or null key throws KeyNotFoundException carrying the key's text.
                    throw new KeyNotFoundException(Convert.ToString(key));
                }
                return item;
            }
        }

        public bool Contains(TKey key)
        {
            return key != null && this.Index.ContainsKey(key);
        }

        public bool ContainsKey(TKey key)
        {
            return this.Contains(key);
        }

        public bool TryGetValue(TKey key, out TItem item)
        {
            if (key == null)
            {
                item = default(TItem);
                return false;
            }
            return this.Index.TryGetValue(key, out item);
        }

        public bool Remove(TKey key)
        {
            TItem item;
            if (!this.TryGetValue(key, out item))
            {
                return false;
            }
            // Removes through Collection.Remove, which drops the first equal item in the list and
            // so passes through RemoveItem and clears the index.
            return this.Remove(item);
        }

        public IEnumerable<TKey> Keys
        {
            // These are the keys of the index as it stands now. A later change drops that index,
            // so keys taken earlier do not follow the collection.
            get { return this.Index.Keys; }
        }

        protected override void InsertItem(int index, TItem item)
        {
            // The index is dropped before the change goes down, so any lookup made during Attach
            // rebuilds from the list that already holds the new item.
            this._index = null;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, TItem item)
        {
            this._index = null;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this._index = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            this._index = null;
            base.ClearItems();
        }
    }
}
