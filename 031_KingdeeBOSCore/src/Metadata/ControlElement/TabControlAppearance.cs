/*
 * Describes a tab control that owns its list of pages and writes them as children of the client
 * tab panel. Add, Insert and Remove keep the list free of duplicates, and Insert and Remove
 * renumber every page so that PageIndex equals its position in the list. CreateControl sorts pages
 * by PageIndex and skips those hidden on the bill unless the designer is active. It adds the color
 * and menu style entries only when they are set.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 动态表单多页签控件外观对象
    /// </summary>
    [Serializable]
    public class TabControlAppearance : ControlAppearance
    {
        /// <summary>
        /// The owned list behind TabPages. It is created empty in the constructor and changed in
        /// this class only through Add, Insert and Remove, though TabPages hands out the list
        /// itself.
        /// </summary>
        private List<TabPageAppearance> tabPages;

        public TabControlAppearance() : this("") { }

        /// <summary>
        /// 动态表单多页签控件外观构造方法
        /// </summary>
        /// <param name="key">多页签控件外观元素Id</param>     
        public TabControlAppearance(string key) : base(key)
        {
            this.tabPages = new List<TabPageAppearance>();
            ElementType = 1005;
            IsFill = 0;
        }

        /// <summary>
        /// 填充父容器属性
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int IsFill
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue(1005)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 选项卡选中标签文字颜色
        /// </summary>
        [SimpleProperty]
        public string TabActiveColor { get; set; }

        /// <summary>
        /// 选项卡选中标签背景颜色
        /// </summary>
        [SimpleProperty]
        public string TabActiveBGColor { get; set; }

        /// <summary>
        /// 选项卡未选中标签文字颜色
        /// </summary>
        [SimpleProperty]
        public string TabInActiveColor { get; set; }

        /// <summary>
        /// 选项卡未选中标签背景颜色
        /// </summary>
        [SimpleProperty]
        public string TabInActiveBGColor { get; set; }

        /// <summary>
        /// 选项卡样式
        /// 0：默认模式 1：菜单模式
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int TabMenuStyle { get; set; }

        public void Add(TabPageAppearance tabPage)
        {
            // Skips a page already in the list. Unlike Insert, Add leaves PageIndex values
            // untouched.
            if (!this.tabPages.Contains(tabPage))
            {
                this.tabPages.Add(tabPage);
            }
        }

        public void Insert(int index, TabPageAppearance tabPage)
        {
            if (!this.tabPages.Contains(tabPage))
            {
                // Finds the first page whose PageIndex is greater than the requested index and
                // inserts before it; if none is greater, the page is appended. Example: with pages
                // indexed 0, 1 and 2, Insert(1, p) puts p at position 2, after the page with index
                // 1.
                int pIndex = this.tabPages.Count;
                for (int i = 0; i < this.tabPages.Count; i++)
                {
                    TabPageAppearance item = this.tabPages[i] as TabPageAppearance;
                    int serial = item.PageIndex;
                    if (index < serial)
                    {
                        pIndex = i;
                        break;
                    }
                }
                this.tabPages.Insert(pIndex, tabPage);
                // Renumbers from 0, so the new page and every later one get a PageIndex equal to
                // their position. In the example, p ends with 2 and the old last page with 3.
                for (int j = 0; j < this.tabPages.Count; j++)
                {
                    TabPageAppearance item = this.tabPages[j] as TabPageAppearance;
                    item.PageIndex = j;
                }
            }
        }

        public void Remove(TabPageAppearance tabPage)
        {
            // Removing a page that is not in the list changes nothing, but the renumbering still
            // runs.
            this.tabPages.Remove(tabPage);
            for (int i = 0; i < this.tabPages.Count; i++)
            {
                TabPageAppearance item = this.tabPages[i] as TabPageAppearance;
                item.PageIndex = i;
            }
        }

        public override bool IsLocked(OperationStatus operationStatus)
        {
            return false;
        }

        /// <summary>
        /// 获取多页签控件包含页签列表
        /// </summary>
        public List<TabPageAppearance> TabPages
        {
            get
            {
                return this.tabPages;
            }
        }

        /// <summary>
        /// 生成客户端动态绑定的控件
        /// </summary>
        /// <returns>动态绑定客户端的控件</returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();

            control.Put("xtype", "tabpanel");
            control.Put("activeTab", 0);
            control.Put("plain", "true");
            control.Put("enableTabScroll", "true");
            control.Put("isFill", IsFill);

            JSONArray items = new JSONArray();
            control.Put("items", items);
            // The LINQ orderby sort is stable, so pages with equal indexes keep their list order.
            var pageTabs = from tabPage in this.tabPages
                           orderby tabPage.PageIndex
                           select tabPage;
            foreach (TabPageAppearance tabPage in pageTabs)
            {
                // A page is skipped only when it is hidden on the bill and the designer flag is
                // off; in the designer every page is emitted.
                if (!tabPage.IsBillVisible() && !Element.IsDesigner)
                {
                    continue;
                }
                items.Add(tabPage.CreateControl());
            }
            if (!string.IsNullOrEmpty(this.TabActiveColor))
            {
                control.Put("tabActiveColor", this.TabActiveColor);
            }
            if (!string.IsNullOrEmpty(this.TabActiveBGColor))
            {
                control.Put("tabActiveBGColor", this.TabActiveBGColor);
            }
            if (!string.IsNullOrEmpty(this.TabInActiveColor))
            {
                control.Put("tabInActiveColor", this.TabInActiveColor);
            }
            if (!string.IsNullOrEmpty(this.TabInActiveBGColor))
            {
                control.Put("tabInActiveBGColor", this.TabInActiveBGColor);
            }
            // Menu style 0 is the default and sends no key; only other values are written.
            if (this.TabMenuStyle != 0)
            {
                control.Put("tabMenuStyle", this.TabMenuStyle);
            }
            return control;
        }

        /// <summary>
        /// 上、下、左、右缩进
        /// </summary>
        [SimpleProperty]
        public override string Margin { get; set; }
    }
}
