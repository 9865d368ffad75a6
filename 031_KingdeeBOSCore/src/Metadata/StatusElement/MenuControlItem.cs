/*
 * Controls whether one menu item, identified by entity and menu key, is under status control. Id
 * is not stored separately: it is built from both keys and, when set, split back into them.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    /// <summary>
    /// 菜单控制项
    /// </summary>
    [Serializable, DataEntityType]
    public class MenuControlItem
    {
        public MenuControlItem()
        {
            // Defaults to the "FBillHead" entity, matching the DefaultValue attribute on
            // EntityKey.
            EntityKey = "FBillHead";
            IsControl = true;
        }
        [SimpleProperty(true)]
        public string Id
        {
            // EntityKey "FBillHead" and MenuKey "tbSave" give "FBillHead.tbSave"; the setter fills
            // both keys back from the dot-separated string via StringUtils.GetString.
            get { return String.Format("{0}.{1}", EntityKey, MenuKey); }
            set
            {
                this.EntityKey = StringUtils.GetString(value, 1, ".");
                this.MenuKey = StringUtils.GetString(value, 2, ".");
            }
        }
        /// <summary>
        /// 实体Key
        /// </summary>
        [System.ComponentModel.DefaultValue("FBillHead")]
        public string EntityKey { get; set; }
        /// <summary>
        /// 菜单Key
        /// </summary>
        public string MenuKey { get; set; }
        /// <summary>
        /// 是否可控制
        /// </summary>
        [System.ComponentModel.DefaultValue(true), SimpleProperty]
        public bool IsControl { get; set; }
        /// <summary>
        /// 菜单项是否在扩展页不可编辑
        /// </summary>
        [SimpleProperty(ExtendUnDeser = true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool IsExtendMenuUnEdit { get; set; }

    }
}
