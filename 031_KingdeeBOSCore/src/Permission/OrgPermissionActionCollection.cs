/*
 * A serializable list of permission actions tagged with the ID of one organization; apart from
 * that ID it behaves as a plain list.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 组织权限操作集合
    /// </summary>
    [Serializable]
    public class OrgPermissionActionCollection : List<PermissionAction>
    {
        #region Properties
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }
        #endregion
        #region Init load
        /// <summary>
        /// Chains to the ID constructor with 0, so OrgId is 0 until set.
        /// </summary>
        public OrgPermissionActionCollection() : this(0)
        {
        }
        public OrgPermissionActionCollection(long orgId)
        {
            // Only the ID is set; the list starts empty.
            OrgId = orgId;
        }
        #endregion
    }
}
