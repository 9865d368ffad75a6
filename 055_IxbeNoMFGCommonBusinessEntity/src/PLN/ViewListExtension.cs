// Sorting of lists of views by an order text ("SortSupplyFormId ASC,SupplyDate ASC, SupplyLot.Number ASC"),
// as the reserve forms sort their supply rows (057 ReserveEditplugIn, ReverseView).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    /// <summary>
    /// Static holder for the sort extension. Its reflection helper and shared comparer are private;
    /// the comparer keeps no state, so one instance serves every call.
    /// </summary>
    public static class ViewListExtension
    {
        /// <summary>
        /// Sorts the list in place (stable) by the comma-separated keys, each "Path [ASC|DESC]". A path is a
        /// property of the item (a view property, else a property of the view's data object), dotted paths
        /// go into referenced objects; missing values sort first.
        /// </summary>
        public static void Sort<T>(this List<T> list, string orderBy)
        {
            // Null, empty and one-item lists, and blank order text, leave the list exactly as it
            // was.
            if (list == null || list.Count < 2 || string.IsNullOrWhiteSpace(orderBy))
            {
                return;
            }
            IOrderedEnumerable<T> ordered = null;
            // The first non-blank part sets the primary order and each later part only breaks its
            // ties through ThenBy, so part order is key priority.
            foreach (string part in orderBy.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] words = part.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                string path = words[0];
                // Only a second word of DESC, in any case, sorts descending; a missing, misspelled
                // or extra word leaves the key ascending.
                bool desc = words.Length > 1 && words[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                // Each loop pass gets its own path variable, so every lambda keeps its own key;
                // values are read by reflection only when the query runs.
                Func<T, object> key = item => GetPathValue(item, path);
                if (ordered == null)
                {
                    ordered = desc ? list.OrderByDescending(key, KeyComparer.Instance) : list.OrderBy(key, KeyComparer.Instance);
                }
                else
                {
                    ordered = desc ? ordered.ThenByDescending(key, KeyComparer.Instance) : ordered.ThenBy(key, KeyComparer.Instance);
                }
            }
            // Parts made only of spaces add no key, so text such as " , " leaves the list
            // untouched.
            if (ordered == null)
            {
                return;
            }
            // The query reads from the list itself, so it must be copied out before Clear, or the
            // refill would be empty.
            List<T> sorted = ordered.ToList();
            list.Clear();
            list.AddRange(sorted);
        }

        private static object GetPathValue(object item, string path)
        {
            object value = item;
            foreach (string name in path.Split('.'))
            {
                if (value == null)
                {
                    return null;
                }
                PropertyInfo property = value.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                // Indexers are skipped, so a segment never resolves to an indexed property and
                // falls through to the data object's fields instead.
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    value = property.GetValue(value, null);
                    continue;
                }
                // Fallback reads the ORM field of the data object. An unknown name gives null, and
                // the rest of the path then returns null too.
                DynamicObject data = value is DynamicObjectView ? ((DynamicObjectView)value).DataEntity : value as DynamicObject;
                value = data != null && data.DynamicObjectType.Properties.ContainsKey(name) ? data[name] : null;
            }
            if (value is DynamicObjectView)
            {
                value = ((DynamicObjectView)value).DataEntity;
            }
            // DBNull becomes null, so empty database values sort with missing ones.
            return value is DBNull ? null : value;
        }

        private sealed class KeyComparer : IComparer<object>
        {
            public static readonly KeyComparer Instance = new KeyComparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null)
                {
                    // Nulls rank below every value: first in ascending order, last in descending.
                    return x == null ? (y == null ? 0 : -1) : 1;
                }
                if (x is IComparable && x.GetType() == y.GetType())
                {
                    // Same-type comparables compare natively, such as numbers or dates; an int
                    // against a long is not the same type and falls through to text.
                    return ((IComparable)x).CompareTo(y);
                }
                // Mixed or non-comparable values compare as text under the current culture, so int
                // 10 against long 9 compares "10" with "9" and 10 sorts first.
                return Comparer.Default.Compare(Convert.ToString(x), Convert.ToString(y));
            }
        }
    }
}
