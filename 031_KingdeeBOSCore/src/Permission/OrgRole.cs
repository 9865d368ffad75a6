/*
 * Pairs an organization with the roles held in it. Roles is created on first access. Clone makes a
 * deep copy by cloning the organization and each role, so Organization must be set before Clone is
 * called, or it throws.
 */
using System;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class OrgRole
    {
        public OrgRole() { }


        public Organization Organization { get; set; }

        //角色集合
        private Collection<Role> _Roles;
        public Collection<Role> Roles
        {
            get
            {
                if (this._Roles == null)
                {
                    this._Roles = new Collection<Role>();
                }
                return _Roles;
            }
        }


        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public OrgRole Clone()
        {
            OrgRole Cloned = new OrgRole();
            Cloned.Organization = this.Organization.Clone();
            foreach (Role currRole in Roles)
            {
                // Role.Clone copies only id, name, type and subsystem scope, so the cloned roles
                // have empty AllPermissions.
                Cloned.Roles.Add(currRole.Clone());
            }
            return Cloned;
        }
    }
}
