/*
 * Models a mobile navigation bar that owns a list of item appearances and renders them as a single
 * JSON control. Add, Insert and Remove skip items that are already present. Insert and Remove also
 * renumber every item's PageIndex to its list position, so the indexes run 0..n-1. CreateControl
 * emits the items sorted by PageIndex and skips items that are not visible on the bill, unless the
 * designer is running. It then adds each of the four tab colours only when that colour is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 导航栏
    /// </summary>
    [Serializable]
    public class NavigationBarAppearance : ControlAppearance
    {
        #region Fields
        /// <summary>
        /// This is the backing list behind BarItems. The designer setter can replace it outright,
        /// without the duplicate check or the renumbering.
        /// </summary>
        private List<NavigationBarItemAppearance> barItems = new List<NavigationBarItemAppearance>();
        #endregion Fields

        #region Constructors
        public NavigationBarAppearance() : this("") { }
        public NavigationBarAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.NavigationBar;
        }
        #endregion Constructors

        #region Attributes
        [DefaultValue((int)MobileMetaType.NavigationBar)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }



        /// <summary>
        /// 导航选中时的颜色
        /// </summary>
        [SimpleProperty]
        public string TabActiveColor { get; set; }
        /// <summary>
        /// 导航选中时的背景色
        /// </summary>
        [SimpleProperty]
        public string TabActiveBGColor { get; set; }

        /// <summary>
        /// 导航未选中时的颜色
        /// </summary>
        [SimpleProperty]
        public string TabInActiveColor { get; set; }

        /// <summary>
        /// 导航未选中时的背景色
        /// </summary>
        [SimpleProperty]
        public string TabInActiveBGColor { get; set; }
        #endregion Attributes

        #region Methods
        /// <summary>
        /// Add appends to the end and does not touch PageIndex, so a newly added item keeps its
        /// existing index until Insert or Remove renumbers the list.
        /// </summary>
        public void Add(NavigationBarItemAppearance barItem)
        {
            if (!barItems.Contains(barItem))
            {
                barItems.Add(barItem);
            }
        }

        /// <summary>
        /// Insert places the new item before the first item whose PageIndex is greater than index.
        /// This relies on the list order already following PageIndex order.
        /// </summary>
        public void Insert(int index, NavigationBarItemAppearance barItem)
        {
            if (!barItems.Contains(barItem))
            {
                // The position defaults to the end of the list. For example, with PageIndex values
                // 0,1,2 and index 1, the scan stops at the item holding 2, so the new item goes to
                // position 2.
                int instertPos = barItems.Count;
                for (int i = 0; i < barItems.Count; i++)
                {
                    NavigationBarItemAppearance nbItem = barItems[i];

                    int toPageIndex = nbItem.PageIndex;
                    if (index < toPageIndex)
                    {
                        instertPos = i;
                        break;
                    }
                }
                barItems.Insert(instertPos, barItem);

                // Every item is renumbered to its position. Continuing the example, the indexes
                // become 0,1,2,3 and the inserted item holds 2.
                for (int i = 0; i < barItems.Count; i++)
                {
                    NavigationBarItemAppearance nbItem = barItems[i];
                    nbItem.PageIndex = i;
                }
            }
        }

        public void Remove(NavigationBarItemAppearance barItem)
        {
            // Removing an item that is not in the list leaves the list as it is. The renumbering
            // below still runs either way. Removing the middle item of 0,1,2 leaves 0,1.
            barItems.Remove(barItem);
            for (int i = 0; i < barItems.Count; i++)
            {
                NavigationBarItemAppearance nbItem = barItems[i];
                nbItem.PageIndex = i;
            }
        }
        #endregion Methods

        #region 设计器方法
        [CollectionProperty]
        public List<NavigationBarItemAppearance> BarItems { get { return barItems; } set { barItems = value; } }
        #endregion

        #region 创建控件
        public override JSONObject CreateControl()
        {
            var json = base.CreateControl();
            json.Put("xtype", "kdnavigationbar");
            // Index 0 is always sent as the active item. plain and enableTabScroll are written as
            // strings, not booleans.
            json.Put("activeBarItem", 0);
            json.Put("plain", "true");
            json.Put("enableTabScroll", "true");
            var items = new JSONArray();
            json.Put("items", items);
            // Items are emitted in PageIndex order, not list order. OrderBy is stable, so items
            // that share an index keep their list order.
            var navigationBarItems = barItems.OrderBy(barItem => barItem.PageIndex);
            foreach (NavigationBarItemAppearance navigationBarItem in navigationBarItems)
            {
                // At runtime, items not visible on the bill are dropped, while in the designer
                // every item is kept. The runtime output can therefore have gaps in BarItemIndex.
                if (navigationBarItem.IsBillVisible() || Element.IsDesigner)
                {
                    items.Add(navigationBarItem.CreateControl());
                }
            }
            // Each colour key is written only when its property is non-empty. Otherwise that key
            // is absent.
            if (!string.IsNullOrEmpty(TabActiveColor))
            {
                json.Put("barActiveColor", TabActiveColor);
            }
            if (!string.IsNullOrEmpty(TabActiveBGColor))
            {
                json.Put("barActiveBGColor", TabActiveBGColor);
            }
            if (!string.IsNullOrEmpty(TabInActiveColor))
            {
                json.Put("barInActiveColor", TabInActiveColor);
            }
            if (!string.IsNullOrEmpty(TabInActiveBGColor))
            {
                json.Put("barInActiveBGColor", TabInActiveBGColor);
            }
            return json;
        }
        #endregion 创建控件
    }
}
