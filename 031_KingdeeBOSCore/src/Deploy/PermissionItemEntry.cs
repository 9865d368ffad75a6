/*
 * Copies one permission item entry out of a DynamicObject: its id, the referenced item's id and
 * the referenced DynamicObject itself.
 */
using System;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 权限项目分录
    /// </summary>
    [Serializable]
    public class PermissionItemEntry
    {
        private const string IdKey = "Id";
        /// <summary>
        /// The referenced item's id and object sit under two different keys, and the id key carries
        /// the _Id suffix.
        /// </summary>
        private const string PrePerItemIdKey = "PrePerItemId_Id";
        private const string PrePerItemKey = "PrePerItemId";
        
        public PermissionItemEntry()
        {
        }
        public PermissionItemEntry(Kingdee.BOS.Orm.DataEntity.DynamicObject dyn)
        {
            if (dyn == null)
            {
                throw new System.ArgumentNullException(Resource.ResManager.LoadKDString("动态实体不能为空", "002024030011545", Resource.SubSystemType.FORM));
            }
            this.Id = dyn[IdKey] == null ? "" : dyn[IdKey].ToString();                         
            this.PrePerItemId = dyn[PrePerItemIdKey] == null ? "" : dyn[PrePerItemIdKey].ToString();
            // The referenced object is cast directly, so null stays null and a value that is not a
            // DynamicObject throws InvalidCastException.
            this.PrePerItem = (Kingdee.BOS.Orm.DataEntity.DynamicObject)dyn[PrePerItemKey];
        }

        /// <summary>
        /// 分录内码
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 权限项目ID
        /// </summary>
        public String PrePerItemId { get; set; }

        /// <summary>
        /// 动态实体
        /// </summary>
        public Orm.DataEntity.DynamicObject PrePerItem { get; set; }
    }
}
