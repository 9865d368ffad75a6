/*
 * Plain serializable description of one permission item on an object: id, subsystem, control code,
 * key, item name and an allow/deny Setting. The four-argument constructor fills everything except
 * key and Setting, which stay at their defaults.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class ObjectPermissionAction
    {
        public ObjectPermissionAction()
        {

        }
        public ObjectPermissionAction(string id, string strSubSystemId, int iPermissionControl, string strInvName)
        {
            this.Id = id;
            this.SubSystemId = strSubSystemId;
            this.PermissionControl = iPermissionControl;
            this.InvName = strInvName;
        }


        public virtual string Id { get; set; }



        public string SubSystemId { get; set; }


        public virtual int PermissionControl { get; set; }


        public string key { get; set; }


        public string InvName { get; set; }

        public PermissionActionType Setting { get; set; }
    }
}
