/*
 * Carries a permission object's name for one locale, read from the Name locale value by LocaleId.
 * It starts with an empty list of localized child permission items.
 */
using Kingdee.BOS.Core.Metadata.PreInsertData;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    public class PermissionObject_L : AbstractPreInsertData_L
    {
        public PermissionObject_L() : base() 
        {
            items = new List<PermissionItem_L>();
        }

        /// <summary>  
        /// 子集（权限点）
        /// </summary>
        [Orm.DataEntity.CollectionProperty]
        public List<PermissionItem_L> items { get; set; }

        public override void SetValue(Orm.DataEntity.DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);
            this.Name = ((LocaleValue)dynamicObject["Name"])[this.LocaleId];
        }
    }
}
