/*
 * A permission role: id and name from BaseItem, a type, a subsystem scope list, forbid and deleted
 * flags, and AllPermissions, a string-keyed dictionary created in the constructor. SubSystemScope
 * is created on first read and accepts a new value only while the current list is null or empty.
 * Clone copies id, name, type and scope but leaves AllPermissions empty. GetRoleType turns the
 * stored string form of a role type into the enum.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class Role : BaseItem
    {
        public Role()
            : base()
        {
            this.AllPermissions = new Dictionary<string, PermissionInfo>();
            // New roles start as normal (not forbidden) and not deleted.
            ForbidStatus = BOSEnums.Enu_ForbidStatus.KdNormal;
            IsDeleted = false;
        }


        public Dictionary<string, PermissionInfo> AllPermissions{ get;private set; }


        public RoleType RoleType { get; set; }


        private List<string> _subSystemScope;
        /// <summary>
        /// subSystemScope Max is 4000
        /// </summary>
        public List<string> SubSystemScope
        {
            get
            {
                if (this._subSystemScope == null)
                {
                    this._subSystemScope = new List<string>();
                }
                return _subSystemScope;
            }
            //实际赋值的下层调用者并不是null 而是new List<string>(),但这种情况显然为空，所以这里不管下层用的new还是null，当为空就直接取数据库中的值
            set
            {
                //这个属性的实际数据来源于另一个数据库，而且业务层面需要更新权限业务对象时（批量修改权限），这个属性没有取值，导致最后取出来的值为null,这样更新db时该记录会报错 ,所以当SubSystemScope没有原来的数据的时候再赋值
                if (null == this._subSystemScope || 0 == this._subSystemScope.Count)
                {
                    this._subSystemScope = value;
                }
            }
        }
   
        public Role Clone()
        {
            Role clonedRole = new Role();
            clonedRole.Id = this.Id;
            clonedRole.Name = this.Name;
            clonedRole.RoleType = this.RoleType;
            // The clone's list is still unset, so it accepts this value and ends up sharing the
            // same list instance with the original; changes through either role show in both.
            clonedRole.SubSystemScope = this.SubSystemScope;
            return clonedRole;
        }


        public BOSEnums.Enu_ForbidStatus ForbidStatus { get; set; }


        public bool IsDeleted { get; set; }


        /// <summary>
        /// DB中存的是String
        /// </summary>
        /// <param name="roleType"></param>
        /// <returns></returns>
        public static RoleType GetRoleType(string roleType)
        {
            // Only the exact string "1" yields SubAdminRole; null, "0", " 1" or any other text
            // gives NormalRole.
            if (roleType == "1")
            {
                return Permission.RoleType.SubAdminRole;
            }
            return Permission.RoleType.NormalRole;
        }
    }
}
