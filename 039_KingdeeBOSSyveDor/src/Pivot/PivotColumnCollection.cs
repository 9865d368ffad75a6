/*
 * Keeps an ordered list of PivotColumn objects and raises the standard CollectionChanged event
 * when a column is added, inserted, removed or replaced. Add, Insert, Remove and the int indexer's
 * setter change the private list first and then call OnCollectionChanged, which builds the event
 * arguments for that action and invokes the subscribers. Clear raises nothing, and neither does
 * any change made through the list that GetList returns. Columns are found by position, by
 * equality through GetColumnIndex, or by ColumnName through the string indexer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// 筛选列名称类对象
    /// </summary>
    [Serializable]
    public class PivotColumnCollection : IEnumerable<PivotColumn>
    {
        List<PivotColumn> _columns = new List<PivotColumn>();

      

        /// <summary>
        ///构造函数
        /// </summary>
        public PivotColumnCollection()
        {
        }

        #region 集合的管理
        /// <summary>
        /// 当集合发生变化时
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// 个数
        /// </summary>
        public int Count
        {
            get { return this._columns.Count; }
        }

        /// <summary>
        /// 增加一列
        /// </summary>
        /// <param name="column">列对象</param>
        public void Add(PivotColumn column)
        {
            this._columns.Add(column);
            // Reports the index the column just took, which is Count - 1 after the append. For
            // example, adding to three columns reports index 3.
            this.OnCollectionChanged(NotifyCollectionChangedAction.Add, column, this._columns.Count - 1);
        }

        /// <summary>
        /// 增加列集合
        /// </summary>
        /// <param name="columns">列对象集合</param>
        public void Add(IList<PivotColumn> columns)
        {
            // Routes each column through the single Add, so subscribers get one Add event per
            // column rather than one event for the whole batch.
            foreach (PivotColumn rowData in columns)
                this.Add(rowData);
        }

        /// <summary>
        /// 指定位置插入
        /// </summary>
        /// <param name="index">列索引</param>
        /// <param name="column">列对象</param>
        public void Insert(int index, PivotColumn column)
        {
            this._columns.Insert(index, column);
            this.OnCollectionChanged(NotifyCollectionChangedAction.Add, column, index);
        }

        /// <summary>
        /// 删除一列
        /// </summary>
        /// <param name="column">列对象</param>
        public void Remove(PivotColumn column)
        {
            this._columns.Remove(column);
            // The event carries only the removed column and no index, and it is raised whether or
            // not List.Remove found the column.
            this.OnCollectionChanged(NotifyCollectionChangedAction.Remove, null, 0, column);
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Raises no CollectionChanged event, so subscribers are not told that the list
            // emptied.
            this._columns.Clear();
        }

        /// <summary>
        /// 列索引
        /// </summary>
        /// <param name="column">列对象</param>
        /// <returns>索引位置</returns>
        public int GetColumnIndex(PivotColumn column)
        {
            int result = 0;

            // Contains checks membership first, and a column not in the list yields -1. A found
            // column yields the first position, counted from 0, where it compares equal with ==.
            if (this._columns.Contains(column))
            {
                for (int i = 0; i < _columns.Count; i++)
                {
                    if (column == this._columns[i])
                    {
                        result = i;
                        break;
                    }
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        public PivotColumn this[int index]
        {
            get
            {
                return this._columns[index];
            }
            set
            {
                PivotColumn oldModel = this._columns[index];
                // An equal value leaves the slot unchanged and raises nothing. A null value throws
                // from the Equals call before anything is stored.
                if (!value.Equals(oldModel))
                {
                    this._columns[index] = value;
                    this.OnCollectionChanged(NotifyCollectionChangedAction.Replace, value, index, oldModel);
                }
            }
        }

        public PivotColumn this[string name]
        {
            get
            {
                // Returns the first column whose ColumnName equals name exactly, or null when none
                // does. Later duplicates cannot be reached through this indexer.
                PivotColumn name1 = this._columns.Where(p => p.ColumnName == name).FirstOrDefault();
                return name1;
            }
        }

      
        /// <summary>
        /// 返回列的泛型集合
        /// </summary>
        /// <returns>泛型集合</returns>
        public IList<PivotColumn> GetList()
        {
            // Returns the internal list itself, not a copy, so changes made through it take effect
            // here but raise no CollectionChanged event.
            return this._columns;
        }

        /// <summary>
        /// 迭代器支持
        /// </summary>
        /// <returns>迭代器</returns>
        public System.Collections.Generic.IEnumerator<PivotColumn> GetEnumerator()
        {
            foreach (PivotColumn rowData in _columns)
            {
                yield return rowData;
            }
        }

        /// <summary>
        /// 迭代器支持
        /// </summary>
        /// <returns>迭代器</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (PivotColumn rowData in _columns)
            {
                yield return rowData;
            }
        }
        #endregion

        private void OnCollectionChanged(NotifyCollectionChangedAction changedAction, PivotColumn newChangedColumn, int newIndex, PivotColumn oldChangedColumn = null)
        {
            // Take a copy to prevent thread issues
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
            {
                NotifyCollectionChangedEventArgs e = null;
                // Only Add, Remove and Replace build arguments; any other action leaves e null,
                // and then no event is raised.
                switch (changedAction)
                {
                    case NotifyCollectionChangedAction.Add:
                        e = new NotifyCollectionChangedEventArgs(changedAction, newChangedColumn, newIndex);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        e = new NotifyCollectionChangedEventArgs(changedAction, oldChangedColumn);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        e = new NotifyCollectionChangedEventArgs(changedAction, newChangedColumn, oldChangedColumn, newIndex);
                        break;
                }

                if (e != null)
                {
                    handler(this, e);
                }
            }
        }
    }
}
