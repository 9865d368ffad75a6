/*
 * Compares two objects by a key taken from each with the caller's selector, using the key type's
 * default equality for both Equals and GetHashCode so the two results always agree.
 */
using System;
using System.Collections.Generic;


namespace IxbeNo.FIN.Core.Extensions
{
    public class CommonEqualityComparer<T, TV> : IEqualityComparer<T>
    {
        private readonly Func<T, TV> _keySelector;
        public CommonEqualityComparer(Func<T, TV> keySelector)
        {
            _keySelector = keySelector;
        }
        public bool Equals(T x, T y)
        {
            return EqualityComparer<TV>.Default.Equals(_keySelector(x), _keySelector(y));
        }
        public int GetHashCode(T obj)
        {
            return EqualityComparer<TV>.Default.GetHashCode(_keySelector(obj));
        }
    }
}
