/*
 * Treats two PurOrgArgs as equal when their PurOrgId values match, ignoring all other fields.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 自定义采购参数实体类集合比较类
    /// </summary>
    public class PurOrgArgsComparer : IEqualityComparer<PurOrgArgs>
    {
        public bool Equals(PurOrgArgs x, PurOrgArgs y)
        {
            return x.PurOrgId == y.PurOrgId;
        }

        public int GetHashCode(PurOrgArgs obj)
        {
            // Every instance hashes to 0, so hashed collections decide each match through Equals
            // alone.
            return 0;
        }
    }
}
