/*
 * Compares strings by splitting the first on underscores and matching the second against any
 * resulting part.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public class MaterialIdCompare : IEqualityComparer<string>
    {
        public bool Equals(string key, string mtrlId)
        {
            string[] split = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
            // A key without an underscore, such as "B", never matches, while "A_B" matches "B".
            if (split.Count() <= 1)
            {
                return false;
            }
            return split.Contains(mtrlId);
        }

        public int GetHashCode(string obj)
        {
            // Every string gets the same hash, so hash-based collections fall back to calling
            // Equals for each comparison.
            return 0;
        }
    }
}
