/*
 * Plain data carriers linking people, posts and users to roles within organizations, plus two
 * configuration flags; none has behavior.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Post
{
    #region Post Role Config	
    public class PostRoleConfig
    {
        public bool IsAutoSetRole { set; get; }
        public bool IsAutoSetGroup { set; get; }
    }
    #endregion
    #region Post Role Link	
    /// <summary>
    /// One person's post in one organization with the roles that go with it; RoleList is not
    /// created here, so it is null until assigned.
    /// </summary>
    public class PostRoleLink
    {
        public long PersonId { set; get; }
        public int PostId { set; get; }
        public string PostName { set; get; }
        public long OrgId { set; get; }
        public string OrgName { set; get; }
        public List<RoleInfo> RoleList { set; get; }
    }
    public class RoleAppGroupLink
    {
        public long RoleId { set; get; }
        public string RoleName { set; get; }
        public List<string> AppGroups { set; get; }
    }
    #endregion
    #region User Role Config	
    public class UserRoleLink
    {
        public long PersonId { set; get; }
        public string PersonName { set; get; }
        public long Userid { set; get; }
        public string Username { set; get; }
        public List<RoleInfo> RoleList { set; get; }
    }

    /// <summary>
    /// A role paired with the organization it applies to, shared by both link types above.
    /// </summary>
    public class RoleInfo
    {
        public long RoleId { set; get; }
        public string RoleName { set; get; }
        public long OrgId { set; get; }
        public string OrgName { set; get; }

    }

    #endregion
}
