/*
 * Links one business organization, by ID and by object, to a list of simple role infos, and copies
 * the whole relation through Clone.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 组织角色关系
    /// </summary>
    public class OrgRoleSimpleInfo
    {
        private List<RoleSimpleInfo> _Roles;

        /// <summary>
        /// 业务组织ID
        /// </summary>
        public long OrgId { get; set; }

        public Organization Organization { get; set; }

        public List<RoleSimpleInfo> Roles
        {
            get
            {
                // Created lazily and never null; there is no setter, so roles are added to this
                // list.
                if (_Roles == null)
                {
                    _Roles = new List<RoleSimpleInfo>();
                }
                return _Roles;
            }
        }

        public OrgRoleSimpleInfo(long orgId)
        {
            OrgId = orgId;
        }

        public OrgRoleSimpleInfo Clone()
        {
            // The copy gets its own Roles list, filled with a Clone of each role, and the
            // organization is copied through its own Clone.
            OrgRoleSimpleInfo orginfo = new OrgRoleSimpleInfo(OrgId);
            orginfo.Organization = Organization.Clone();
            foreach (var poitem in Roles)
            {
                orginfo.Roles.Add(poitem.Clone());
            }
            return orginfo;
        }
    }
}
