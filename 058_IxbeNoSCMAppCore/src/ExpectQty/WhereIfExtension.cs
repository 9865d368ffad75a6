/*
 * WhereIf filters a sequence by the predicate only when the condition is true, and otherwise
 * returns the source unchanged.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.SCM.App.Core.ExpectQty
{
    public static class WhereIfExtension
    {
        public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
        {
            if (!condition)
                return source;
            return source.Where(predicate);
        }
    }
}
