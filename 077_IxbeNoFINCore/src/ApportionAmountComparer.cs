/*
 * Orders DynamicObject payloads by a pair of decimal keys, comparing only the keys, so the
 * DynamicObject itself never affects the order. The flag set at construction fixes the direction
 * of both keys at once: the second key always sorts opposite to the first, and a tie on both keys
 * returns 0.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core
{
    public class ApportionAmountComparer : IComparer<Tuple<Tuple<Decimal, Decimal>, DynamicObject>>
    {
        private bool reverse;
        public ApportionAmountComparer(bool reverse = false)
        {
            this.reverse = reverse;
        }
        public int Compare(Tuple<Tuple<Decimal, Decimal>, DynamicObject> x, Tuple<Tuple<Decimal, Decimal>, DynamicObject> y)
        {
            // reverse 时：集合根据 第一个值降序排序 ，第一个值相同的情况下，根据第二个值升序排序；否则相反
            if (reverse)
            {
                // A tie on the first key falls through to the second, e.g. with reverse set,
                // (5,3), (7,2) and (5,1) sort as (7,2), (5,1), (5,3).
                if (x.Item1.Item1 == y.Item1.Item1)
                {
                    return x.Item1.Item2.CompareTo(y.Item1.Item2);
                }
                else
                {
                    return y.Item1.Item1.CompareTo(x.Item1.Item1);
                }
            }
            else
            {
                if (x.Item1.Item1 == y.Item1.Item1)
                {
                    return y.Item1.Item2.CompareTo(x.Item1.Item2);
                }
                else
                {
                    return x.Item1.Item1.CompareTo(y.Item1.Item1);
                }
            }
        }
    }
}
