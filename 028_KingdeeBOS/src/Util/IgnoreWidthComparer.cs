/*
 * Equality comparer that treats the full-width and half-width forms of a string as equal, for
 * hashed collections.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 字符串(忽略全角半角)比较
    /// </summary>
    public class IgnoreWidthComparer : IEqualityComparer<string>
    {
        public bool Equals(string obj1, string obj2)
        {
            return string.Compare(obj1, obj2, CultureInfo.CurrentCulture, CompareOptions.IgnoreWidth) == 0;
        }

        public int GetHashCode(string obj)
        {
            // Hashes the ToDBC-converted string so that width variants which Equals matches share
            // a hash code.
            return StringUtils.ToDBC(obj).GetHashCode();
        }
    }
}
