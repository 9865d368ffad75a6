/*
 * Builds the web JSON for a form's main menu and toolbar from the bar items held by a
 * BarDataManager. LoadBarItems hands each top-level item to AddBarItemLinks, which recurses
 * through the tree. A MainMenu creates the "MainMenu" toolbar and registers each visible child by
 * name in m_dctMenus. A BarSubItem looks up its own JSON there and hangs its children under a
 * "menu" object. A ToolBar fills either a new "Toolbar" object or the page toolbar passed to the
 * constructor. New bars are appended to the caller's control list when one was given, and
 * GetMainMenu and GetToolBar return the results.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    public class ExtBarManagerCtl
    {
        //json数据
        private List<JSONObject> m_controls;
        /// <summary>
        /// Null until a MainMenu item has been processed.
        /// </summary>
        private JSONObject m_Menu;
        private JSONObject m_Toolbar;
        /// <summary>
        /// Optional toolbar object supplied by the caller; when set, the ToolBar case fills it
        /// instead of creating and listing a new one.
        /// </summary>
        private JSONObject m_PageToolbar;

        private BarDataManager m_BOSBarManager;
        /// <summary>
        /// Maps a bar item's Name to the JSON created for it. MainMenu children and BarSubItem
        /// children add entries, and the BarSubItem case reads them. Dictionary.Add throws if a
        /// name appears twice.
        /// </summary>
        private Dictionary<string, JSONObject> m_dctMenus;
        /// <summary>
        /// Both flags become true once the matching bar is processed, even when that bar's own
        /// Visible is 0.
        /// </summary>
        private bool m_bMainMenuVisible;
        private bool m_bToolBarVisible;
        /// <summary>
        /// Defaults to "chs"; this class only stores and returns it.
        /// </summary>
        private string m_Language = "chs";

        public bool MainMenuVisible
        {
            get
            {
                return m_bMainMenuVisible;
            }
        }
        public bool ToolBarVisible
        {
            get
            {
                return m_bToolBarVisible;
            }
        }

        /// <summary>Language</summary>
        /// <example>chs</example>
        public string Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }

        private string m_ImagePath;
        public string ImagePath
        {
            get { return m_ImagePath; }
            set { m_ImagePath = value; }
        }

        /// <summary>
        /// Without a control list, Add does nothing, so the built bars are reachable only through
        /// GetMainMenu and GetToolBar.
        /// </summary>
        public ExtBarManagerCtl(BarDataManager BOSBarManager)
        {
            m_BOSBarManager = BOSBarManager;
            m_dctMenus = new Dictionary<string, JSONObject>();
        }

        public ExtBarManagerCtl(List<JSONObject> controls, BarDataManager BOSBarManager)
        {
            m_controls = controls;
            m_BOSBarManager = BOSBarManager;
            m_dctMenus = new Dictionary<string, JSONObject>();
        }
        /// <summary>
        /// This constructor also leaves m_controls null; the toolbar is written into the given
        /// PageToolbar object.
        /// </summary>
        public ExtBarManagerCtl(JSONObject PageToolbar, BarDataManager BOSBarManager)
        {
            m_PageToolbar = PageToolbar;
            m_BOSBarManager = BOSBarManager;
            m_dctMenus = new Dictionary<string, JSONObject>();
        }

        /// <summary>
        /// GetAllBarItems serves only as a null check. Top-level items are walked in dictionary
        /// order. An item is skipped when its Visible is 0, unless it is the MainMenu, which is
        /// still built and marked hidden. Any exception is swallowed, leaving whatever JSON was
        /// built up to that point.
        /// </summary>
        public void LoadBarItems(bool AfterFinishInitialize)
        {
            try
            {
                Dictionary<string, BarItem> dctAllBarItems = this.m_BOSBarManager.GetAllBarItems();
                if (dctAllBarItems == null)
                {
                    return;
                }
                Dictionary<string, BarItem> dctTopLevelBarItems = this.m_BOSBarManager.GetTopLevelBarItems();
                if (dctTopLevelBarItems != null)
                {
                    foreach (string strItemName in dctTopLevelBarItems.Keys)
                    {
                        BarItem barItem = dctTopLevelBarItems[strItemName];
                        if (barItem.Visible != 0 || barItem.Style == EnumBarItemStyle.MainMenu)
                        {
                            this.AddBarItemLinks(barItem, AfterFinishInitialize);
                        }
                    }
                }
                return;
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Builds a top-level menu entry keyed by Name, not Key, with the caption stripped of
        /// '&amp;'. The accessKey is the first character, lower-cased, of what
        /// StringUtils.GetString returns for the caption with 2 and "&amp;". An empty result adds
        /// no accessKey.
        /// </summary>
        private JSONObject CreateMenuCommand(BarItem barItem)
        {
            JSONObject xItem = new JSONObject();
            xItem.Put("id", barItem.Name);
            xItem.Put("text", barItem.Caption.ToString().Replace("&", ""));
            // 设置文本快捷键
            string accessKey = StringUtils.GetString(barItem.Caption, 2, "&");
            if (accessKey.Length > 0)
            {
                xItem.Put("accessKey", accessKey.Substring(0, 1).ToLowerInvariant());
            }
            if (barItem.Visible == 0)
            {
                xItem.Put("visible", false);
            }
            if (barItem.Enabled == 0)
            {
                xItem.Put("disabled", true);
            }

            return xItem;
        }

        /// <summary>
        /// A menu separator is just the string "-"; the item argument is not read.
        /// </summary>
        private string CreateGroupMenuItem(BarItem barItem)
        {
            return "-";
        }

        /// <summary>
        /// Same id, text and accessKey handling as CreateMenuCommand. It adds "checked" for check
        /// items (true only when Checked is 1) and an icon from ImageKey with its first three
        /// characters dropped, so "btnCopy" gives "Copy.gif".
        /// </summary>
        private JSONObject CreateWebMenuItem(BarItem barItem)
        {
            JSONObject xItem = new JSONObject();
            xItem.Put("id", barItem.Name);
            xItem.Put("text", barItem.Caption.ToString().Replace("&", ""));
            // 设置文本快捷键
            string accessKey = StringUtils.GetString(barItem.Caption, 2, "&");
            if (accessKey.Length > 0)
            {
                xItem.Put("accessKey", accessKey.Substring(0, 1).ToLowerInvariant());
            }
            if (barItem.Style == EnumBarItemStyle.BarCheckItem)
            {
                xItem.Put("checked", (barItem.Checked == 1 ? true : false));
            }

            if (barItem.Enabled == 0)
            {
                xItem.Put("disabled", true);
            }
            if (barItem.Visible == 0)
            {
                xItem.Put("visible", false);
            }

            if (barItem.ImageKey.Length > 0)
            {
                string iconCls = string.Format("{0}.gif", barItem.ImageKey.Substring(3));
                xItem.Put("icon", iconCls);
            }

            return xItem;
        }

        /// <summary>
        /// Builds a "kdseparator" entry keyed by the item's Name, and it ends with "visible" set to
        /// false.
        /// </summary>
        private JSONObject CreateGroupToolCommand(BarItem barItem)
        {
            JSONObject xItem = new JSONObject();
            xItem.Put("id", barItem.Name);
            xItem.Put("xtype", "kdseparator");

            if (barItem.Visible == 0)
            {
                xItem.Put("visible", false);
            }
            xItem.Put("visible", false);
            return xItem;
        }

        /// <summary>
        /// Text fields get only an id and "textfield". For other items the caption is used only
        /// when IsShowTitle is set, and the tooltip falls back to that caption. With IsShowTitle
        /// true, Caption "&amp;Save" and an empty ToolTip, text is "Save" and tooltip is
        /// "&amp;Save". With IsShowTitle false, both are empty.
        /// </summary>
        private JSONObject CreateToolCommand(BarItem barItem)
        {
            JSONObject xButton = new JSONObject();
            xButton.Put("id", barItem.Name);
            EnumBarItemStyle Style = barItem.Style;
            if (Style == EnumBarItemStyle.BarTextFieldItem)
            {
                xButton.Put("xtype", "textfield");
                return xButton;
            }
            string strTooltip = (string)barItem.ToolTip;
            string strCaption = "";
            if (barItem.IsShowTitle)
            {
                strCaption = (string)barItem.Caption;
            }
            if (strCaption.Length > 0)
            {
                xButton.Put("text", strCaption.Replace("&", ""));
            }
            // 工具栏工具提示
            xButton.Put("tooltipType", "title");
            xButton.Put("tooltip", (strTooltip.Length == 0 ? strCaption : strTooltip));

            if (barItem.Visible == 0)
            {
                xButton.Put("visible", false);
            }
            if (barItem.Enabled == 0)
            {
                xButton.Put("disabled", true);
            }
            if (barItem.ImageKey.Length > 0)
            {
                string iconCls = string.Format("{0}.gif", barItem.ImageKey.Substring(3));
                xButton.Put("icon", iconCls);
                xButton.Put("iconCls", "bmenu");
            }

            return xButton;
        }

        /// <summary>
        /// Processes one bar item by style; a null item or a null child list stops here. Styles
        /// other than MainMenu, ToolBar and BarSubItem add nothing and are not descended into.
        /// </summary>
        private void AddBarItemLinks(BarItem subBarItem, bool AfterFinishInitialize)
        {
            if (subBarItem == null)
            {
                return;
            }
            List<BarItem> links = subBarItem.GetChildren();
            if (links == null)
            {
                return;
            }
            switch (subBarItem.Style)
            {
                case EnumBarItemStyle.MainMenu:
                    this.m_Menu = new JSONObject();
                    this.m_Menu.Put("id", "MainMenu");
                    this.m_Menu.Put("xtype", "toolbar");

                    // A hidden main menu is still built and listed with "visible": false.
                    if (subBarItem.Visible == 0)
                    {
                        this.m_Menu.Put("visible", false);
                    }
                    Add(this.m_Menu);
                    this.m_bMainMenuVisible = true;
                    //处理菜单
                    foreach (BarItem menuItem in links)
                    {
                        // Only visible children become menu entries. Each is registered in
                        // m_dctMenus before the recursion, so a BarSubItem child can find its own
                        // JSON there.
                        if (menuItem.Visible != 0)
                        {
                            JSONObject item = CreateMenuCommand(menuItem);   //生成工具条中每个显示的工具条目
                            AddItemToParent(this.m_Menu, item);
                            this.m_dctMenus.Add(menuItem.Name, item);   //用工具栏的名字来索引工具栏中的条目
                            this.AddBarItemLinks(menuItem, AfterFinishInitialize);
                        }
                    }
                    break;
                case EnumBarItemStyle.ToolBar:
                    // Without a page toolbar a new "Toolbar" object is created and listed.
                    // Otherwise the caller's object is filled, and only "xtype" is added to it.
                    if (this.m_PageToolbar == null)
                    {
                        this.m_Toolbar = new JSONObject();
                        this.m_Toolbar.Put("id", "Toolbar");
                        Add(this.m_Toolbar);
                    }
                    else
                    {
                        this.m_Toolbar = this.m_PageToolbar;
                    }

                    this.m_Toolbar.Put("xtype", "toolbar");
                    this.m_bToolBarVisible = true;
                    //处理工具栏
                    foreach (BarItem current in links)
                    {
                        // Separators become "-" strings. Only text fields, drop-down buttons and
                        // buttons are added; other styles are skipped. Hidden items are still
                        // added, marked "visible": false.
                        if (current.Style == EnumBarItemStyle.Seperator)
                        {
                            string separatorItem = "-";
                            AddItemToParent(this.m_Toolbar, separatorItem);
                        }
                        else
                        {
                            EnumBarItemStyle style = current.Style;
                            // Buttons, text fields and drop-down buttons are added to the
                            // toolbar here.
                            if (style == EnumBarItemStyle.BarTextFieldItem || style == EnumBarItemStyle.BarSubDropDownButtonItem || style == EnumBarItemStyle.BarButtonItem)
                            {
                                JSONObject toolCommand = CreateToolCommand(current);
                                // AddSubWebItem acts only on BarSubDropDownButtonItem and builds
                                // its drop-down sub-items.
                                AddSubWebItem(current, toolCommand);
                                AddItemToParent(this.m_Toolbar, toolCommand);
                            }
                        }
                    }
                    break;
                case EnumBarItemStyle.BarSubItem:
                    {
                        // The BarSubItem's name must already be in m_dctMenus, put there by its
                        // parent. Otherwise the indexer throws KeyNotFoundException, which
                        // LoadBarItems swallows.
                        JSONObject xSubItem = this.m_dctMenus[subBarItem.Name];
                        foreach (BarItem linkItem in links)
                        {
                            if (linkItem.Style == EnumBarItemStyle.Seperator)
                            {
                                string strmenuItem = this.CreateGroupMenuItem(linkItem);
                                // Separators go straight into this entry's "items" array, while
                                // other children go into "items" under its "menu" object through
                                // AddBarItemToBarSub.
                                JSONArray service = xSubItem.Get("items") as JSONArray;
                                if (service == null)
                                {
                                    service = new JSONArray();
                                    xSubItem.Put("items", service);
                                }
                                service.Add(strmenuItem);
                            }
                            else
                            {
                                JSONObject xItem = this.CreateWebMenuItem(linkItem);
                                // Registered before AddBarItemToBarSub recurses, so a nested
                                // BarSubItem can look itself up.
                                this.m_dctMenus.Add(linkItem.Name, xItem);
                                this.AddBarItemToBarSub(AfterFinishInitialize, xSubItem, xItem, linkItem);
                            }
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Creates the parent's "items" array on first use and appends the item, which may be an
        /// object or the "-" string.
        /// </summary>
        private void AddItemToParent(JSONObject parent, object item)
        {
            JSONArray children = parent.Get("items") as JSONArray;
            if (children == null)
            {
                children = new JSONArray();
                parent.Put("items", children);
            }
            children.Add(item);
        }

        /// <summary>
        /// Acts only on BarSubDropDownButtonItem. Each child, hidden ones included, becomes a menu
        /// item under the button's "menu" object, and grandchildren are not descended into.
        /// </summary>
        private void AddSubWebItem(BarItem barItem, JSONObject xButton)
        {
            switch (barItem.Style)
            {
                case EnumBarItemStyle.BarSubDropDownButtonItem:
                    List<BarItem> links = barItem.GetChildren();
                    if (links != null)
                    {
                        foreach (BarItem current in links)
                        {
                            JSONObject xItem = this.CreateWebMenuItem(current);
                            JSONObject menu = xButton.Get("menu") as JSONObject;
                            if (menu == null)
                            {
                                menu = new JSONObject();
                                xButton.Put("menu", menu);
                            }
                            AddItemToParent(menu, xItem);
                        }
                        break;
                    }
                    break;
            }
        }
        /// <summary>添加二级菜单项</summary>
        private void AddBarItemToBarSub(bool AfterFinishInitialize, JSONObject xSubItem, JSONObject xButton, BarItem barItem)
        {
            if (barItem.Enabled == 0)
            {
                xButton.Put("disabled", true);
            }
            if (barItem.Visible == 0)
            {
                xButton.Put("visible", false);
            }

            JSONObject menu = xSubItem.Get("menu") as JSONObject;
            if (menu == null)
            {
                menu = new JSONObject();
                xSubItem.Put("menu", menu);
            }
            AddItemToParent(menu, xButton);
            this.AddBarItemLinks(barItem, AfterFinishInitialize);
        }

        /// <summary>
        /// Does nothing when no control list was passed to the constructor.
        /// </summary>
        private void Add(JSONObject menuBar)
        {
            if (this.m_controls != null)
            {
                this.m_controls.Add(menuBar);
            }
        }

        /// <summary>
        /// Null until LoadBarItems has processed a MainMenu item.
        /// </summary>
        public JSONObject GetMainMenu()
        {
            return this.m_Menu;
        }

        /// <summary>
        /// Returns the caller's page toolbar object when one was given; otherwise null until a
        /// ToolBar item has been processed.
        /// </summary>
        public JSONObject GetToolBar()
        {
            return this.m_Toolbar;
        }
    }
}
