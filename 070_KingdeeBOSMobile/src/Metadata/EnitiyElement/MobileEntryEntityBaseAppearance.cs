/*
 * Base appearance for mobile entry entities, adding a list of menu items and an in-list edit flag
 * on top of EntryEntityAppearance.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.EnitiyElement
{
    /// <summary>
    /// 移动基础分录界面显示（父类）
    /// </summary>
    [Serializable]
    public class MobileEntryEntityBaseAppearance : EntryEntityAppearance
    {
        /// <summary>
        /// ListMenuValue is not initialised here, so it stays null until assigned.
        /// </summary>
        public MobileEntryEntityBaseAppearance(string key)
            : base(key)
        {
        }

        /// <summary>
        /// 列表的菜单
        /// </summary>
        [CollectionProperty]
        public virtual List<BaseTabMenu> ListMenuValue { get; set; }

        /// <summary>
        /// 表格内的编辑权限
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool ListIsEdit { get; set; }



    }
}
