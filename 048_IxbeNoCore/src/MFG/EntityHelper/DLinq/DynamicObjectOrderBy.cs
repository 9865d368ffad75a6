// (written for 048 IxbeNo.Core, namespace IxbeNo.Core.MFG.EntityHelper.DLinq, beside ComparerBuilderBase)
// Orders data entities by an order-by text "BaseSupplyQty ASC,MRPPriority DESC" (property names of each row's type; ASC
// when no direction is written). The sort is stable. Used by 079's net calculation (DefaultNetCalc.cs:1108-1264,
// NetCalcCsdSubsItem.cs:616-879, DemandQueueBuilder.cs:949, NetCalcLogicUnit.cs:1137, MrpNetCalcUtil.cs:1170).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.Core.MFG.EntityHelper.DLinq
{
    public static class DynamicObjectOrderByExtend
    {
        /// <param name="valueComparer">compares two values of a property; null: nulls first, then the values' own order.</param>
        /// <param name="valueGetter">reads the value a row is sorted by (MrpNetCalcUtil.cs:1170 maps form ids to their index); null: the property's value.</param>
        public static IEnumerable<T> OrderBy2<T>(this IEnumerable<T> source, string orderBy, IComparer valueComparer = null, Func<DynamicProperty, DynamicObject, object> valueGetter = null) where T : DynamicObject
        {
            List<T> rows = source.ToList();
            List<KeyValuePair<string, bool>> keys = new List<KeyValuePair<string, bool>>();
            foreach (string item in (orderBy ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = item.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 0)
                {
                    keys.Add(new KeyValuePair<string, bool>(parts[0], parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase)));
                }
            }
            if (rows.Count < 2 || keys.Count == 0)
            {
                return rows;
            }
            return rows.OrderBy(r => r, new RowComparer<T>(keys, valueComparer, valueGetter)).ToList();
        }

        /// <summary>
        /// As OrderBy2; a property named in valueMaps (e.g. "DObjectTypeId" -> "Name", 078 ExpMsgAdjust BuildDataAction.cs)
        /// holds a referenced object and sorts by that object's mapped property, as text.
        /// </summary>
        public static IEnumerable<T> OrderBy3<T>(this IEnumerable<T> source, string orderBy, Dictionary<string, string> valueMaps) where T : DynamicObject
        {
            return source.OrderBy2(orderBy, null, (property, row) =>
            {
                object value = property.GetValue(row);
                string mapName;
                if (valueMaps == null || !valueMaps.TryGetValue(property.Name, out mapName))
                {
                    return value;
                }
                DynamicObject refObj = value as DynamicObject;
                DynamicProperty mapProperty;
                if (refObj == null || !refObj.DynamicObjectType.Properties.TryGetValue(mapName, out mapProperty))
                {
                    return null;
                }
                object mapped = mapProperty.GetValue(refObj);
                return mapped == null ? null : mapped.ToString();
            });
        }

        private class RowComparer<T> : IComparer<T> where T : DynamicObject
        {
            private readonly List<KeyValuePair<string, bool>> keys;
            private readonly IComparer valueComparer;
            private readonly Func<DynamicProperty, DynamicObject, object> valueGetter;

            public RowComparer(List<KeyValuePair<string, bool>> keys, IComparer valueComparer, Func<DynamicProperty, DynamicObject, object> valueGetter)
            {
                this.keys = keys;
                this.valueComparer = valueComparer;
                this.valueGetter = valueGetter;
            }

            public int Compare(T x, T y)
            {
                foreach (KeyValuePair<string, bool> key in this.keys)
                {
                    int result = this.CompareValue(this.GetValue(x, key.Key), this.GetValue(y, key.Key));
                    if (result != 0)
                    {
                        return key.Value ? -result : result;
                    }
                }
                return 0;
            }

            private object GetValue(T row, string name)
            {
                if (row == null)
                {
                    return null;
                }
                DynamicProperty property;
                if (!row.DynamicObjectType.Properties.TryGetValue(name, out property))
                {
                    // A row whose type lacks the property sorts as null.
                    return null;
                }
                return this.valueGetter == null ? property.GetValue(row) : this.valueGetter(property, row);
            }

            private int CompareValue(object x, object y)
            {
                if (this.valueComparer != null)
                {
                    return this.valueComparer.Compare(x, y);
                }
                bool xNull = x == null || x is DBNull;
                bool yNull = y == null || y is DBNull;
                if (xNull || yNull)
                {
                    return xNull == yNull ? 0 : (xNull ? -1 : 1);
                }
                if (x.GetType() != y.GetType() && x is IConvertible && y is IConvertible)
                {
                    y = Convert.ChangeType(y, x.GetType());
                }
                return Comparer.Default.Compare(x, y);
            }
        }
    }
}
