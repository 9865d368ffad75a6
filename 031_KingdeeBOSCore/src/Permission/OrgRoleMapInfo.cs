/*
 * Maps business organizations to their role IDs. Each OrgRoleMapInfo holds one organization's role
 * list, and the dictionary keyed by organization ID merges all the lists into one role list
 * without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 业务组织和角色的映射信息
    /// </summary>
    public class OrgRoleMapInfo
    {
        /// <summary>
        /// 一个业务组织对应多个角色。
        /// </summary>
        private List<long> _roleIds;

        /// <summary>
        /// 业务组织ID
        /// </summary>
        public long OrgId
        {
            get;
            set;
        }

        /// <summary>
        /// 业务组织 对应的角色ID集合
        /// </summary>
        public List<long> RoleIds
        {
            // Created on first read and never replaced, so callers add roles through this list,
            // and it is never null.
            get
            {
                if (_roleIds == null)
                {
                    _roleIds = new List<long>();
                }
                return _roleIds;
            }

        }


        public OrgRoleMapInfo(long orgId)
        {
            OrgId = orgId;
        }
    }

    /// <summary>
    /// 业务组织和角色的映射信息
    /// key -> orgid value->组织角色信息OrgRoleMapInfo
    /// </summary>        
    [Serializable]
    public class OrgRoleMapInfoDictionary : Dictionary<long, OrgRoleMapInfo>
    {

        /// <summary>
        /// 获取所有角色的ID 并且不重复
        /// </summary>
        public List<long> GetRoleIds()
        {
            // Roles keep first-seen order, following dictionary enumeration; org 1 with roles 5
            // and 7 and org 2 with roles 7 and 9 give 5, 7, 9.
            List<long> allRoleIds = new List<long>();
            foreach (KeyValuePair<long, OrgRoleMapInfo> kvPair in this)
            {
                OrgRoleMapInfo orgroleinfo = kvPair.Value;
                List<long> roleIds = orgroleinfo.RoleIds;
                if (roleIds == null || roleIds.Count <= 0)
                {
                    continue;
                }
                foreach (long id in roleIds)
                {
                    // List.Contains scans the whole list on each check, so the merge grows with
                    // the square of the total role count.
                    if (!allRoleIds.Contains(id))
                    {
                        allRoleIds.Add(id);
                    }
                }
            }
            return allRoleIds;
        }
    }
}
