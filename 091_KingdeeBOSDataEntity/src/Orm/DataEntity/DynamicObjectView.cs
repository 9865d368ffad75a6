/*
 * Gives typed access to DynamicObject rows. DynamicObjectView wraps one object, and
 * DynamicObjectViewCollection<T> presents a DynamicObjectCollection as a list of views of class T.
 * Reads map each row to a view made on first access and cached per row in a ConditionalWeakTable,
 * so a row yields the same view instance while it lives. Writes pass the view's DataEntity to four
 * overridable methods that change the row collection, so removals still record loaded rows for
 * deletion. Count, indexing and enumeration always read the row collection, which holds the list's
 * only state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>A typed view over a DynamicObject: subclasses read and write DataEntity through their registered properties.</summary>
    [Serializable]
    public class DynamicObjectView
    {
        /// <summary>
        /// May be null when the object is made through the protected constructor; ToString and the
        /// cast both handle that.
        /// </summary>
        private DynamicObject _dataEntity;

        protected DynamicObjectView()
        {
        }

        public DynamicObjectView(DynamicObject dataEntity)
        {
            this._dataEntity = dataEntity;
        }

        public DynamicObject DataEntity
        {
            get { return this._dataEntity; }
            set { this._dataEntity = value; }
        }

        public override string ToString()
        {
            return this._dataEntity == null ? base.ToString() : this._dataEntity.ToString();
        }

        /// <summary>The data object under the view (null for no view); written as a cast, e.g. (DynamicObject)(DynamicObjectView)view.</summary>
        public static explicit operator DynamicObject(DynamicObjectView view)
        {
            return view == null ? null : view._dataEntity;
        }
    }

    /// <summary>
    /// A list of views over the rows of a DynamicObjectCollection. Changes made through the list go to
    /// the rows; one view is made per row and kept while the row lives.
    /// </summary>
    [Serializable]
    public class DynamicObjectViewCollection<T> : IList<T>, IList where T : DynamicObjectView
    {
        private readonly DynamicObjectCollection _collection;
        /// <summary>
        /// Not serialized, so after deserialization the field is null and ViewOf builds a new
        /// table; views are then made afresh.
        /// </summary>
        [NonSerialized]
        private ConditionalWeakTable<DynamicObject, T> _views;

        public DynamicObjectViewCollection(DynamicObjectCollection collection)
        {
            this._collection = collection;
        }

        /// <summary>The rows behind the views.</summary>
        public DynamicObjectCollection DataEntities
        {
            get { return this._collection; }
        }

        /// <summary>The rows behind the views (the name 078's reserve-link code reads; the same list as DataEntities).</summary>
        public DynamicObjectCollection DynamicObjects
        {
            get { return this._collection; }
        }

        protected virtual T CreateView(DynamicObject item)
        {
            return CreateViewInstance(item);
        }

        /// <summary>A view of class T over the object (T's constructor taking the DynamicObject).</summary>
        public static T CreateViewInstance(DynamicObject item)
        {
            // The flags include NonPublic, so T may keep its DynamicObject constructor non-public.
            // A T without such a constructor fails here at run time.
            return (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { item }, null);
        }

        /// <summary>Adds a new row of the collection's item type and gives its view.</summary>
        public T AddNew()
        {
            // The row is made from the collection's item type and goes through InsertItem, so an
            // override sees it. Its view comes from the cache like any read.
            DynamicObject item = this._collection.DynamicCollectionItemPropertyType.CreateInstance();
            this.InsertItem(this.Count, item);
            return this.ViewOf(item);
        }

        private T ViewOf(DynamicObject item)
        {
            if (item == null)
            {
                return null;
            }
            if (this._views == null)
            {
                this._views = new ConditionalWeakTable<DynamicObject, T>();
            }
            T view;
            // A view is created and stored only when the table has none for the row, so one row
            // never gets two cached views.
            if (!this._views.TryGetValue(item, out view))
            {
                view = this.CreateView(item);
                this._views.Add(item, view);
            }
            return view;
        }

        #region changes (overridable)

        /// <summary>
        /// The index rules are those of the row collection. Inserting there gives the row its
        /// parent.
        /// </summary>
        protected virtual void InsertItem(int index, DynamicObject item)
        {
            this._collection.Insert(index, item);
        }

        protected virtual void RemoveItem(int index)
        {
            this._collection.RemoveAt(index);
        }

        protected virtual void SetItem(int index, DynamicObject item)
        {
            this._collection[index] = item;
        }

        protected virtual void ClearItems()
        {
            this._collection.Clear();
        }

        #endregion

        public int Count
        {
            get { return this._collection == null ? 0 : this._collection.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get { return this.ViewOf(this._collection[index]); }
            // A null view writes a null row.
            set { this.SetItem(index, value == null ? null : value.DataEntity); }
        }

        public void Add(T item)
        {
            // A null view throws here when DataEntity is read. A view whose DataEntity is null
            // adds a null row.
            this.InsertItem(this.Count, item.DataEntity);
        }

        public void AddRange(IEnumerable<T> items)
        {
            // The items are copied first, so adding this list's own views does not change the
            // sequence being walked.
            foreach (T item in items.ToList())
            {
                this.Add(item);
            }
        }

        public void Insert(int index, T item)
        {
            this.InsertItem(index, item.DataEntity);
        }

        public bool Remove(T item)
        {
            int index = this.IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            this.RemoveItem(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            this.RemoveItem(index);
        }

        public int RemoveAll(Predicate<T> match)
        {
            int count = 0;
            // Runs from the end so the remaining indexes stay valid. Removal goes through
            // RemoveItem, so overrides see each row.
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (match(this[i]))
                {
                    this.RemoveItem(i);
                    count++;
                }
            }
            return count;
        }

        public void Clear()
        {
            this.ClearItems();
        }

        /// <summary>Stable sort of the rows behind the views by a key of the view (comparer null: the default order).</summary>
        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer = null)
        {
            // Each row's key is taken from its cached view. The sort is the row collection's
            // stable key sort, so the order changes but the views are not recreated.
            this._collection.Sort(row => keySelector(this.ViewOf(row)), comparer);
        }

        public int IndexOf(T item)
        {
            if (item == null || this._collection == null)
            {
                return -1;
            }
            for (int i = 0; i < this._collection.Count; i++)
            {
                // Matching is by row, not by view, so a different view over the same row counts as
                // found.
                if (object.ReferenceEquals(this._collection[i], item.DataEntity))
                {
                    return i;
                }
            }
            return -1;
        }

        public bool Contains(T item)
        {
            return this.IndexOf(item) >= 0;
        }

        public bool Exists(Predicate<T> match)
        {
            // These walk the enumerator, which creates views for any rows not seen before.
            return this.Any(v => match(v));
        }

        public T Find(Predicate<T> match)
        {
            return this.FirstOrDefault(v => match(v));
        }

        public List<T> FindAll(Predicate<T> match)
        {
            return this.Where(v => match(v)).ToList();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < this.Count; i++)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < this.Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #region IList

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T)value; }
        }

        bool IList.IsFixedSize { get { return false; } }

        bool ICollection.IsSynchronized { get { return false; } }

        object ICollection.SyncRoot { get { return this; } }

        int IList.Add(object value)
        {
            this.Add((T)value);
            // Add appends, so the new item's index is Count - 1.
            return this.Count - 1;
        }

        bool IList.Contains(object value)
        {
            // as T gives null for a value of another kind, and IndexOf returns -1 on null, so no
            // exception is raised.
            return this.Contains(value as T);
        }

        int IList.IndexOf(object value)
        {
            return this.IndexOf(value as T);
        }

        void IList.Insert(int index, object value)
        {
            this.Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            // A value not in the list is ignored.
            this.Remove(value as T);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < this.Count; i++)
            {
                array.SetValue(this[i], index + i);
            }
        }

        #endregion
    }
}
