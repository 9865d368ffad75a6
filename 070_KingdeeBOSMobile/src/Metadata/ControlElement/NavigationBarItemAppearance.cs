/*
 * Represents one tab of a navigation bar. It carries the PageIndex that the parent bar uses to
 * order and renumber its items. CreateControl builds a standalone JSON object with the id, title,
 * index, scroll flags and "kdnavigationbaritem" type. It adds the font, the text colour and a
 * hidden flag only when each applies.
 */
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 条目
    /// </summary>
    [Serializable]
    public class NavigationBarItemAppearance : ControlAppearance
    {
        /// <summary>
        /// Items start at index 0 until the parent bar renumbers them.
        /// </summary>
        private int pageIndex = 0;

        #region Constructors
        public NavigationBarItemAppearance() : this("") { }
        public NavigationBarItemAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.NavigationBarItem;
        }
        #endregion Constructors

        #region Attributes
        [DefaultValue((int)MobileMetaType.NavigationBarItem)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        [SimpleProperty]
        public int PageIndex
        {
            get { return pageIndex; }
            set
            {
                if (pageIndex != value)
                {
                    pageIndex = value;
                }
            }
        }
        #endregion Attributes
        #region 创建控件
        public override JSONObject CreateControl()
        {
            // The object starts empty instead of coming from base.CreateControl, so only the keys
            // written here reach the client.
            var item = new JSONObject();
            // The key is upper-cased for the id, so "tab1" becomes "TAB1".
            item.Put("id", Key.ToUpper());
            item.Put("title", Caption.ToString());
            // BarItemIndex carries PageIndex, which the parent bar keeps equal to the item's list
            // position after Insert or Remove.
            item.Put("BarItemIndex", PageIndex);
            item.Put("hscroll", Hscroll);
            item.Put("vscroll", Vscroll);
            item.Put("xtype", "kdnavigationbaritem");

            if (!string.IsNullOrWhiteSpace(this.Font))
            {
                item.Put("font", this.Font);
            }

            if (!StringUtils.IsEmpty(this.TextColor))
            {
                item.Put("forecolor", this.TextColor);
            }

            // visible is only ever written as false. An item that starts visible carries no
            // visible key.
            if (!this.IsInitialLoadVisible())
            {
                item.Put("visible", false);
            }

            return item;
        }

        #endregion 创建控件
    }
}
