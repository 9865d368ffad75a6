/*
 * Defines a horizontal tab menu control built on the mobile menu base. The constructor fixes the
 * element type, starts with an empty menu list, and sets both the menu position and the text
 * layout to 0. CreateControl writes the type "kdtabmenu", the position and layout as strings, and
 * the menu list as serialized by BaseMenuManager.ParseToString.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Collections.Generic;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    [Serializable]
    public class TabViewAppearance : MobileMenuBaseAppearance
    {
        public TabViewAppearance() : this("") { }
        public TabViewAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.TabMenu;
            // The list starts empty, so a new control has no menu entries until some are added.
            TabMenuValue = new List<BaseTabMenu>();
            // Both layout settings start at 0, which matches their DefaultValue attributes.
            MenuPosition = 0;
            MenuReversal = 0;
        }
        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.TabMenu)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 横向菜单值集合
        /// </summary>
        [CollectionProperty]
        public override List<BaseTabMenu> TabMenuValue { get; set; }

        /// <summary>
        /// 横向菜单位置:0.顶部 1.底部
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int MenuPosition { get; set; }
        /// <summary>
        /// 标签文本显示位置,0:图标左边 1:图标右边 2:下方  3:上方
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int MenuReversal { get; set; }

        #region 创建控件
        /// <summary>
        /// 创建控件
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();
            json.Put("xtype", "kdtabmenu");
            //横向菜单位置
            json.Put("menuPosition", MenuPosition.ToString());
            //标签文本显示位置
            json.Put("menuReversal", MenuReversal.ToString());
            // The menu entries are serialized by the shared BaseMenuManager helper rather than
            // here, and the result goes into the value key.
            json.Put("value", BaseMenuManager.ParseToString(this.TabMenuValue));
            return json;
        }
        #endregion
    }
}
