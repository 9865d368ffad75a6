/*
 * A user together with the organization-role pairs it holds and a current organization. Clone
 * copies id and name and deep-copies CurOrganization and every OrgRole. CurOrganization, and each
 * OrgRole's Organization, must therefore be non-null before it is called.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class User : BaseItem
    {
        public User()
            : base()
        {
            OrgRoles = new List<OrgRole>();
        }


        public List<OrgRole> OrgRoles{ get;private set; }


        public Organization CurOrganization { get; set; }


        public User Clone()
        {
            User clonedUser = new User();
            clonedUser.Id = this.Id;
            clonedUser.Name = this.Name;
            clonedUser.CurOrganization = this.CurOrganization.Clone();
            foreach (OrgRole currOrgRole in OrgRoles)
            {
                clonedUser.OrgRoles.Add(currOrgRole.Clone());
            }
            return clonedUser;
        }
    }
}
