/*
 * Orders field configurations for display: nulls come first, key-word fields come before the rest,
 * and ties fall back to ascending Seq.
 */
using IxbeNo.Core.Mobile.GWB.Objects;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.GWB.Comparer
{
    public class FieldKeyWordComparer : IComparer<IFieldConfig>
    {
        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(IFieldConfig x, IFieldConfig y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            // 关键字段优先显示，然后再根据seq排序
            if (x.KeyWord && !y.KeyWord)
            {
                return -1;
            }

            if (!x.KeyWord && y.KeyWord)
            {
                return 1;
            }

            // Reached only when both fields share the same KeyWord flag; for example, Seq 2
            // against Seq 5 gives a negative result, so Seq 2 sorts first.
            return x.Seq.CompareTo(y.Seq);
        }
    }
}
