using System;

namespace Kingdee.BOS.Orm.Entity.Permission
{
    /// <summary>
    /// The transfer form of a permission business object (Kingdee.BOS.Core.Permission.BusinessObject)
    /// as the permission service sends it.
    /// </summary>
    [Serializable]
    public class BusinessObjectEntity
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsAllAction { get; set; }

        public bool IsDefaultAllowed { get; set; }

        public long OrgId { get; set; }

        public long UserId { get; set; }

        public int PermissionControl { get; set; }

        public string PermissionObjectID { get; set; }

        public string pkId { get; set; }

        public string SubSystemId { get; set; }

        public string TopClassId { get; set; }
    }
}
