/*
 * Copies one permission object entry from a DynamicObject: its id, the permission item id and the
 * permission item object itself.
 */
using System;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 权限对象分录
    /// </summary>
    [Serializable]
    public class PermissionObjectEntry
    {
        private const string IdKey = "Id";
        /// <summary>
        /// The referenced permission item's id and object are read from two keys, and the id key
        /// has the _Id suffix.
        /// </summary>
        private const string PermissionItemIdKey = "FPermissionItemId_Id";
        private const string PermissionItemKey = "FPermissionItemId";
        
        public PermissionObjectEntry()
        {
        }
        public PermissionObjectEntry(Kingdee.BOS.Orm.DataEntity.DynamicObject dyn)
        {
            if (dyn == null)
            {
                throw new System.ArgumentNullException(Resource.ResManager.LoadKDString("动态实体不能为空", "002024030011545", Resource.SubSystemType.FORM));
            }
            // Missing ids become empty strings rather than null.
            this.Id = dyn[IdKey] == null ? "" : dyn[IdKey].ToString();                         
            this.PermissionItemId = dyn[PermissionItemIdKey] == null ? "" : dyn[PermissionItemIdKey].ToString();
            // Cast directly: a missing value stays null, and any value that is not a DynamicObject
            // throws InvalidCastException.
            this.PermissionItem = (Kingdee.BOS.Orm.DataEntity.DynamicObject)dyn[PermissionItemKey];
        }

        /// <summary>
        /// 分录内码
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 权限项目ID
        /// </summary>
        public String PermissionItemId { get; set; }

        /// <summary>
        /// 动态实体
        /// </summary>
        public Orm.DataEntity.DynamicObject PermissionItem { get; set; }
    }
}
