/*
 * Groups the permission actions one role has on one business object for one permission type.
 * AddPermissionAction stamps the group's object id, type and role onto the incoming model. It then
 * stores whatever PermissionActionContainer.GetPermissionAction returns for that model.
 * GetPermissionInfoKey builds an "objectId:type" string, for example "B1:" followed by the enum
 * name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class PermissionInfo
    {
        public PermissionInfo() { }


        public long ApplyToRole { get; set; }


        public string BusinessObjectId { get; set; }


        public string OrgFieldName { get; set; }


        public PermissionType PermissionType { get; set; }


        private Collection<PermissionAction> _Actions;
        public Collection<PermissionAction> Actions
        {
            get
            {
                if (this._Actions == null)
                {
                    this._Actions = new Collection<PermissionAction>();
                }
                return _Actions;
            }
        }


        public void AddPermissionAction(PermissionActionModel action)
        {
            // Overwrites these three fields on the caller's model object itself, so the caller
            // sees the changed values afterwards.
            action.BusinessObjectId = this.BusinessObjectId;
            action.PermissionType = this.PermissionType;
            action.ApplyToRole = this.ApplyToRole;
            this.Actions.Add(PermissionActionContainer.GetPermissionAction(action));
        }


        public static string GetPermissionInfoKey(string strBusinessObjectId, PermissionType PermissionType)
        {
            return string.Concat(strBusinessObjectId, ":", PermissionType);
        }
    }
}
