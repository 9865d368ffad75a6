/*
 * Keeps lists of data entities tied to an owner. DataEntityCollection<T> wraps a List<T>. Whenever
 * an item is inserted or replaced, it hands the item the owner through IObjectWithParent or
 * DataEntityBase, and it re-parents every item when Parent changes. DynamicObjectCollection adds
 * the row type of a collection property. On removal, clearing or replacement it records the rows
 * that were loaded from the database, so the save path can delete them.
 * DataEntityCollectionWithSnapshot only forwards its constructors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>
    /// A list of data entities that belongs to a parent entity: items added are given the parent,
    /// items removed lose it.
    /// </summary>
    [Serializable]
    public class DataEntityCollection<T> : Collection<T>
    {
        /// <summary>
        /// Null means items are not given a parent on insert or replace. The Parent setter can
        /// assign one later and updates the existing items then.
        /// </summary>
        private object _parent;

        public DataEntityCollection()
            : base(new List<T>())
        {
        }

        public DataEntityCollection(object parent)
            : base(new List<T>())
        {
            this._parent = parent;
        }

        /// <summary>
        /// Items go through Add, and so through InsertItem, so each gets the parent. A null
        /// sequence gives an empty collection.
        /// </summary>
        public DataEntityCollection(object parent, IEnumerable<T> items)
            : this(parent)
        {
            if (items != null)
            {
                foreach (T item in items)
                {
                    this.Add(item);
                }
            }
        }

        /// <summary>The entity the items belong to; setting it gives every item the new parent.</summary>
        public object Parent
        {
            get { return this._parent; }
            set
            {
                this._parent = value;
                // Items are walked even when value is null, so setting Parent to null clears every
                // item's parent. InsertItem, by contrast, skips a null parent.
                foreach (T item in this.Items)
                {
                    this.SetParent(item, value);
                }
            }
        }

        /// <summary>
        /// The cast always holds, because every constructor hands the base a List&lt;T&gt;. The
        /// sort, find and copy helpers all work on this inner list.
        /// </summary>
        protected List<T> List
        {
            get { return (List<T>)this.Items; }
        }

        /// <summary>
        /// IObjectWithParent is tried first, so an item implementing both takes only that path.
        /// Items of any other kind are left untouched.
        /// </summary>
        private void SetParent(T item, object parent)
        {
            IObjectWithParent withParent = item as IObjectWithParent;
            if (withParent != null)
            {
                withParent.Parent = parent;
                return;
            }
            DataEntityBase entity = item as DataEntityBase;
            if (entity != null)
            {
                entity.Parent = parent;
            }
        }

        protected override void InsertItem(int index, T item)
        {
            // The base insert runs first, so if it throws on a bad index, the item's parent is not
            // changed.
            base.InsertItem(index, item);
            if (this._parent != null)
            {
                this.SetParent(item, this._parent);
            }
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            if (this._parent != null)
            {
                this.SetParent(item, this._parent);
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            // The source is copied with ToList first, so passing this collection itself does not
            // fail while Add grows it. For example, three items become six.
            foreach (T item in items.ToList())
            {
                this.Add(item);
            }
        }

        public void Sort(Comparison<T> comparison)
        {
            // Sorting works on the inner list directly, so no InsertItem, SetItem or RemoveItem
            // override runs. Parents stay as they are, and DynamicObjectCollection records no
            // deleted rows.
            this.List.Sort(comparison);
        }

        public void Sort(IComparer<T> comparer)
        {
            this.List.Sort(comparer);
        }

        /// <summary>Stable sort by a key (comparer null: the key type's default order).</summary>
        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer = null)
        {
            // OrderBy is stable, so equal keys keep their order: keys 2, 1, 2 on items a, b, c
            // give b, a, c. Clear and AddRange on the inner list bypass the overrides, as in the
            // other sorts.
            List<T> sorted = this.List.OrderBy(keySelector, comparer ?? Comparer<TKey>.Default).ToList();
            this.List.Clear();
            this.List.AddRange(sorted);
        }

        public T Find(Predicate<T> match)
        {
            return this.List.Find(match);
        }

        public List<T> FindAll(Predicate<T> match)
        {
            return this.List.FindAll(match);
        }

        public int FindIndex(Predicate<T> match)
        {
            return this.List.FindIndex(match);
        }

        public int FindLastIndex(Predicate<T> match)
        {
            return this.List.FindLastIndex(match);
        }

        public void ForEach(Action<T> action)
        {
            this.List.ForEach(action);
        }

        public int RemoveAll(Predicate<T> match)
        {
            int count = 0;
            // Walking from the end keeps the indexes of unvisited items valid after RemoveAt. Each
            // removal goes through RemoveItem, so DynamicObjectCollection still records deleted
            // rows. The count of removed items is returned.
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (match(this[i]))
                {
                    this.RemoveAt(i);
                    count++;
                }
            }
            return count;
        }

        public T[] ToArray()
        {
            return this.List.ToArray();
        }
    }

    /// <summary>
    /// The rows of a collection property: DynamicObjects of one item type (DynamicCollectionItemPropertyType).
    /// Rows removed that came from the database are kept in DeleteRows so that saving deletes them.
    /// </summary>
    [Serializable]
    public class DynamicObjectCollection : DataEntityCollection<DynamicObject>
    {
        private readonly DynamicObjectType _itemType;
        /// <summary>
        /// Grows on remove, clear and replace. Only rows whose DataEntityState.FromDatabase is set
        /// are kept, each once. The save path reads this list and then empties it.
        /// </summary>
        private readonly List<DynamicObject> _deleteRows = new List<DynamicObject>();

        public DynamicObjectCollection(DynamicObjectType dt, object parent = null)
            : base(parent)
        {
            this._itemType = dt;
        }

        public DynamicObjectCollection(DynamicObjectType dt, object parent, IEnumerable<DynamicObject> items)
            : base(parent, items)
        {
            this._itemType = dt;
        }

        public DynamicObjectType DynamicCollectionItemPropertyType
        {
            get { return this._itemType; }
        }

        /// <summary>Removed rows that were loaded from the database.</summary>
        public List<DynamicObject> DeleteRows
        {
            get { return this._deleteRows; }
        }

        public bool SupportDeserialize { get; set; }

        /// <summary>
        /// The items ordered by an order text "Prop1 [asc|desc], Prop2 [asc|desc]" (properties of the item type by name;
        /// values compared as they are, nulls first).
        /// </summary>
        public IEnumerable<T> OrderBy2<T>(string orderByString) where T : DynamicObject
        {
            // OfType<T> skips rows that are not T. With no usable order text, the result is all
            // such rows in their current order.
            IEnumerable<T> items = this.OfType<T>();
            if (string.IsNullOrWhiteSpace(orderByString))
            {
                return items.ToList();
            }
            IOrderedEnumerable<T> ordered = null;
            foreach (string part in orderByString.Split(','))
            {
                // Each comma part is split on spaces and tabs. The first word is the property
                // name. Only a second word equal to desc, in any case, makes it descending, and a
                // third word is ignored.
                string[] words = part.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                string name = words[0];
                bool descending = words.Length > 1 && string.Equals(words[1], "desc", StringComparison.OrdinalIgnoreCase);
                // name is declared inside the loop, so each lambda keeps its own property name.
                // For example, "Seq, Amount desc" orders by Seq ascending, then by Amount
                // descending among equal Seq values.
                Func<T, object> key = item => item[name];
                if (ordered == null)
                {
                    ordered = descending ? items.OrderByDescending(key, Comparer<object>.Default) : items.OrderBy(key, Comparer<object>.Default);
                }
                else
                {
                    ordered = descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default);
                }
            }
            // ordered stays null when every part was blank, as in " , ".
            return ordered == null ? items.ToList() : ordered.ToList();
        }

        protected override void RemoveItem(int index)
        {
            // The row is recorded before it leaves, while this[index] still returns it.
            this.KeepDeleted(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // All loaded rows are recorded before the list is emptied.
            foreach (DynamicObject item in this)
            {
                this.KeepDeleted(item);
            }
            base.ClearItems();
        }

        protected override void SetItem(int index, DynamicObject item)
        {
            // Putting the same row back at its own index is not a deletion. Any other replacement
            // records the old row.
            if (!object.ReferenceEquals(this[index], item))
            {
                this.KeepDeleted(this[index]);
            }
            base.SetItem(index, item);
        }

        private void KeepDeleted(DynamicObject item)
        {
            // Contains keeps a row from being listed twice, for example when it is removed, added
            // again and removed again. Rows never loaded from the database are dropped with no
            // record.
            if (item != null && item.DataEntityState.FromDatabase && !this._deleteRows.Contains(item))
            {
                this._deleteRows.Add(item);
            }
        }
    }
}

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>A collection of data entities of a type whose loaded items are tracked by the persistence layer.</summary>
    [Serializable]
    public class DataEntityCollectionWithSnapshot<T> : DataEntityCollection<T>
    {
        public DataEntityCollectionWithSnapshot()
        {
        }

        public DataEntityCollectionWithSnapshot(object parent, IList<T> list)
            : base(parent, list)
        {
        }
    }
}
