using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.Utils
{
    /// <summary>
    /// Compares strings without regard to case (ordinal); null equals null.
    /// </summary>
    public class IgnoreCaseStringComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return obj == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj);
        }
    }
}
