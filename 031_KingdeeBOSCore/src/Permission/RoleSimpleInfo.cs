/*
 * Serializable role summary built on BaseItem, so equality still goes by Id alone. A new instance
 * starts as KdNormal and not deleted. SubSystemScope is created on first read, so a read never
 * returns null. A new list is accepted only while the current one is null or empty.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class RoleSimpleInfo : BaseItem
    {
        public RoleType RoleType { get; set; }

        private List<string> _subSystemScope;

        public List<string> SubSystemScope
        {
            get
            {
                if (this._subSystemScope == null)
                {
                    this._subSystemScope = new List<string>();
                }
                return this._subSystemScope;
            }
            set
            {
                // Once the list has items, later assignments are ignored: after setting ["A"],
                // setting ["B"] still leaves ["A"].
                if (this._subSystemScope == null || this._subSystemScope.Count == 0)
                {
                    this._subSystemScope = value;
                }
            }
        }
        public Kingdee.BOS.Core.Enums.BOSEnums.Enu_ForbidStatus ForbidStatus { get; set; }

        public bool IsDeleted { get; set; }

        public RoleSimpleInfo()
        {
            this.ForbidStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_ForbidStatus.KdNormal;
            this.IsDeleted = false;
        }

        public RoleSimpleInfo Clone()
        {
            RoleSimpleInfo roleSimpleInfo = new RoleSimpleInfo
            {
                Id = this.Id,
                Name = this.Name,
                RoleType = this.RoleType,
                SubSystemScope = this.SubSystemScope,
                ForbidStatus = this.ForbidStatus,
                IsDeleted = this.IsDeleted
            };
            return roleSimpleInfo;
        }
    }
}
