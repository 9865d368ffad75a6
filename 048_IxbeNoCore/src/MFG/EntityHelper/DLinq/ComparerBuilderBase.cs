// (written for 048 IxbeNo.Core, namespace IxbeNo.Core.MFG.EntityHelper.DLinq, beside TypeComparer<T>)
// Builds a comparer of data entities from an order-by text "Priority DESC,DemandDate ASC,..." (property names of the
// entity's type; ASC when no direction is written). Used by 079 MrpDemandDataContext.cs:53 and MrpNetDemandContextGroup.cs:58
// to order the MRP demand rows.
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.Core.MFG.EntityHelper.DLinq
{
    public abstract class ComparerBuilderBase
    {
        public static IComparer<T> CreateDynamicObjectComparer<T>(DynamicObjectType dynamicObjectType, string orderBy) where T : DynamicObject
        {
            List<Comparison<T>> comparisons = new List<Comparison<T>>();
            foreach (string item in (orderBy ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = item.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                string name = parts[0];
                bool desc = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                // A name the type does not hold throws here, when the comparer is built.
                DynamicProperty property = dynamicObjectType.Properties[name];
                comparisons.Add((x, y) =>
                {
                    int result = CompareValue(property.GetValue(x), property.GetValue(y));
                    return desc ? -result : result;
                });
            }
            return new TypeComparer<T>(comparisons.ToArray());
        }

        /// <summary>null and DBNull come before any value.</summary>
        private static int CompareValue(object x, object y)
        {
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
