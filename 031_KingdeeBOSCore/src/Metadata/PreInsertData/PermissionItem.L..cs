/*
 * Holds a permission item's name and description for a single locale, picked from the dynamic
 * object's locale values by LocaleId. An item counts as complete only when both its id and its
 * name are non-empty.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    public class PermissionItem_L : AbstractPreInsertData_L
    {
        public PermissionItem_L() : base()
        {
            ///给初值
            this.Description = " ";
        }

        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);
            this.Name = ((LocaleValue)dynamicObject["Name"])[this.LocaleId];

            // Description is read only when the object's type declares that property. Otherwise
            // the single-space default set in the constructor stays.
            if(dynamicObject.DynamicObjectType.Properties.ContainsKey("Description"))
                this.Description = ((LocaleValue)dynamicObject["Description"])[this.LocaleId];
        }


        /// <summary>  
        /// 权限描述
        /// </summary>
        [SimpleProperty, DefaultValue(" ")]
        public string Description { get; set; }

        public override bool IsCompletedData()
        {
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(this.Id))
            {
                return false;
            }
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(this.Name))
            {
                return false;
            }
            return true;
        }
    }
}
