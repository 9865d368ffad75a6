/*
 * Compares items by object identity and ignores any Equals or GetHashCode override on T. This lets
 * hash-based collections tell apart objects that would otherwise compare equal.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 引用相等的比较
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal struct ReferenceComparer<T> : IEqualityComparer<T>
    {
        public bool Equals(T x, T y)
        {
            return object.ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            // Returns the runtime's identity hash, which stays consistent with ReferenceEquals
            // even when T overrides GetHashCode.
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
