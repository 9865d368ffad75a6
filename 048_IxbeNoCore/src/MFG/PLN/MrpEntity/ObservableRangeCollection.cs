using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// 支持批量添加的可观察集合
    /// </summary>
    /// <typeparam name="T">元素类型</typeparam>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// 批量添加元素，仅触发一次集合变更通知
        /// </summary>
        /// <param name="newItems">要添加的元素</param>
        public void AddRange(IEnumerable<T> newItems)
        {
            // A null or empty sequence does nothing and raises no event.
            if (ListUtils.IsEmpty(newItems))
            {
                return;
            }
            // Items are appended straight to the inner list, so the per-item InsertItem hooks and
            // per-item notifications are skipped. A single Add notification is raised once all
            // items are in, carrying the whole sequence as its one new item (the MRP data context
            // reads it back as a list).
            int startIndex = this.Items.Count;
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItems, startIndex);
            foreach (T item in newItems)
            {
                this.Items.Add(item);
            }
            this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            this.OnCollectionChanged(args);
        }
    }
}
