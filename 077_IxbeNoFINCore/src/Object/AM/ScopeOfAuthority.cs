/*
 * Serializable holder for the set of ids a user is authorized for under a scheme; starts empty.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.AM 
{
    /// <summary>
    /// 权限范围
    /// </summary>
    [System.Serializable]
    public class ScopeOfAuthority
    {
        /// <summary>
        /// Initializes the set so callers can add ids without a null check; duplicates are ignored
        /// by HashSet.
        /// </summary>
        public ScopeOfAuthority()
        {
            AmoebaIds = new HashSet<long>();
        }
        /// <summary>
        /// 变型方案授权范围
        /// </summary>
        public HashSet<long> AmoebaIds { get; set; }
    }
}
