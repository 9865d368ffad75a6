/*
 * Wraps a list of pivot rows and raises CollectionChanged for Add, Insert, Remove and indexer
 * replacement, so listeners can track changes. Clear and any edit made through the list returned
 * by GetList raise no event. Events are built only when there is at least one subscriber.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class PivotRowCollection : IEnumerable<PivotRow>
    {
        private List<PivotRow> _rows = new List<PivotRow>();

        public int Count
        {
            get
            {
                return _rows.Count;
            }
        }

        public void Add(
            PivotRow column)
        {
            _rows.Add(column);
            // The new row's index is Count-1 after the add, which is the position it was appended
            // at.
            OnCollectionChanged(NotifyCollectionChangedAction.Add, column, _rows.Count - 1);
        }

        public void Add(IList<PivotRow> columns)
        {
            foreach (PivotRow column in columns)
            {
                this.Add(column);
            }
        }

        public void Insert(int index, PivotRow column)
        {
            _rows.Insert(index, column);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, column, index);
        }

        public void Remove(PivotRow column)
        {
            _rows.Remove(column);
            // The Remove event is raised whether or not the row was found in the list.
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, null, 0, column);
        }

        public void Clear()
        {
            // Clearing raises no CollectionChanged event, so listeners are not told that the rows
            // are gone.
            _rows.Clear();
        }

        public PivotRow this[int index]
        {
            get
            {
                return _rows[index];
            }
            set
            {
                PivotRow old = _rows[index];
                // A Replace event is raised only when the new row differs from the old one by
                // Equals; assigning the same row does nothing.
                if (!value.Equals(old))
                {
                    _rows[index] = value;
                    OnCollectionChanged(NotifyCollectionChangedAction.Replace, value, index, old);
                }
            }
        }

        public IEnumerator<PivotRow> GetEnumerator()
        {
            foreach (PivotRow item in _rows)
            {
                yield return item;
            }
        }

        public IList<PivotRow> GetList()
        {
            // Returns the backing list itself, so changes made through it skip the change
            // notifications.
            return _rows;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (PivotRow item in _rows)
            {
                yield return item;
            }
        }

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        private void OnCollectionChanged(NotifyCollectionChangedAction changedAction, PivotRow newChangedColumn, int newIndex, PivotRow oldChangedColumn = null)
        {
            // With no subscribers the method returns without building event arguments.
            if (CollectionChanged != null)
            {
                NotifyCollectionChangedEventArgs changedEventArgs = null;
                switch (changedAction)
                {
                    case NotifyCollectionChangedAction.Add:
                        changedEventArgs = new NotifyCollectionChangedEventArgs(changedAction, newChangedColumn, newIndex);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        changedEventArgs = new NotifyCollectionChangedEventArgs(changedAction, oldChangedColumn);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        changedEventArgs = new NotifyCollectionChangedEventArgs(changedAction, newChangedColumn, oldChangedColumn, newIndex);
                        break;
                }

                if (changedEventArgs != null)
                {
                    CollectionChanged(this, changedEventArgs);
                }
            }
        }
    }
}
