/*
 * Keeps an in-memory model of menus, toolbars, popup menus and a status bar as nested
 * dictionaries, and raises events so a view can mirror each change. Every bar item, top-level bars
 * included, is a dictionary stored by name in the "Items" map. Top-level bars are also listed in
 * "SubItems". A container's links are the item dictionaries held in its own "Items" vector, and
 * each linked child records its parents' names in "Parents". Items are created with AddBarItem or
 * AddTopBar, placed with AddBarItemLinks, changed with SetBarItemProperty and removed with
 * RemoveBarItem or RemoveBarItemLinks. AddCustBarItems and AddAllCustBarItems turn action
 * descriptions into buttons and links for one environment, and ShowBarSeparator is a later pass
 * that hides separators with nothing visible after them.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// Only the event accessors are synchronized. The dictionaries are changed in place without
    /// locks, and handlers run synchronously inside the method that raised them, so a handler sees
    /// the new state already stored.
    /// </summary>
    public class BOSBarManagerData
    {
        // Fields
        private BarItemClickEventHandle m_BarItemClick;
        /// <summary>
        /// This and the other handler fields back the events at the end of the class. Each is null
        /// until a handler is added, and every raising site checks for null before calling.
        /// </summary>
        private BarItemPropertyChangeHandler m_BarItemPropertyChange;
        private AddBarItemEventHandle m_AddBarItem;
        private RemoveBarItemEventHandle m_RemoveBarItem;
        private BarAddLinkEventHandle m_BarAddLink;
        private SubItemAddLinkEventHandle m_SubItemAddLink;
        private BarRemoveLinkEventHandle m_BarRemoveLink;
        private SubItemRemoveLinkEventHandle m_SubItemRemoveLink;
        private ToolBarShowDescChangeHandle m_ToolBarShowDescChange;
        /// <summary>
        /// Root store with two keys: "Items", a name-keyed map of every bar item dictionary, and
        /// "SubItems", a vector of the top-level bars that AddTopBar created. Both keys are set up
        /// in the constructor and again by RemoveAll when missing, and most methods index them
        /// without a null check.
        /// </summary>
        private Dictionary m_dctBOSBarManager = new Dictionary();
        /// <summary>
        /// Name of the current main menu, or empty text when there is none. AddSubItem creates a
        /// bar named "Menu" when this is empty, and RemoveBarItem and RemoveAll reset it.
        /// </summary>
        private string m_MainMenu = "";
        /// <summary>
        /// Name of the current status bar. AddTopBar sets it, and RemoveBarItem and RemoveAll clear
        /// it.
        /// </summary>
        private string m_StatusBar = "";

        // Methods
        public BOSBarManagerData()
        {
            // Replaces the field initializer's dictionary and adds the two keys the other methods
            // expect, so a new instance starts with no items and no top-level bars.
            this.m_dctBOSBarManager = new Dictionary();
            this.m_dctBOSBarManager["SubItems"] = new Vector();
            this.m_dctBOSBarManager["Items"] = new Dictionary();
        }

        /// <summary>
        /// Adds a button for each action of the given environment that is not yet in Items and
        /// links it where its position entries say. Items already present are left as they are,
        /// with no visibility change. It returns true once the loop ends, but it has no catch, so a
        /// failed cast or lookup propagates to the caller, unlike AddCustBarItems.
        /// </summary>
        public bool AddAllCustBarItems(Dictionary dctAllBillActions, Vector vctAllPredefineActions, Enu_ElementType BillType, Enu_BOSEnvironment BOSEnvironment)
        {
            // Rebuilds the root store if it is null, so the Items lookup below has something to
            // read.
            if (this.m_dctBOSBarManager == null)
            {
                this.m_dctBOSBarManager = new Dictionary();
                this.m_dctBOSBarManager["Items"] = new Dictionary();
                this.m_dctBOSBarManager["SubItems"] = new Vector();
            }
            Dictionary items = this.m_dctBOSBarManager.GetValue("Items", null) as Dictionary;
            if (items == null)
            {
                items = new Dictionary();
                this.m_dctBOSBarManager["Items"] = items;
            }
            // GetEnvironmentItems falls back to the predefined actions when dctAllBillActions is
            // null or empty, and it keys its result by FCode, so name here is the action's FCode.
            Dictionary environmentItems = this.GetEnvironmentItems(dctAllBillActions, vctAllPredefineActions, BillType, BOSEnvironment);
            foreach (string name in environmentItems.Keys)
            {
                Dictionary action = (Dictionary)environmentItems[name];
                // An action coded mnuEditCopyDoc (any case) counts as present when an item named
                // mnuEditCopy exists, so that action gets no button of its own while mnuEditCopy
                // is there.
                Dictionary existing = (name.ToUpper() != "mnuEditCopyDoc".ToUpper()) ? ((Dictionary)items.GetValue(name, null)) : ((Dictionary)items.GetValue("mnuEditCopy", null));
                if (existing == null)
                {
                    // FCode falls back to the key. Because the key is FCode already, code and name
                    // hold the same text.
                    string code = action.GetValue("FCode", name).ToString();
                    string caption = action.GetValue("FName", "").ToString();
                    string description = action.GetValue("FName", "").ToString();
                    string tooltip = action.GetValue("FDescription", "").ToString();
                    bool beginGroup = (bool)action.GetValue("FIsFirst", false);
                    // FShortCut is a numeric code, not key text. An empty value gives 0, which
                    // GetWindowKeys(int) maps to Keys.None; for example "19" becomes Ctrl+S.
                    int shortCut = (action.GetValue("FShortCut", "").ToString() == "") ? 0 : System.Convert.ToInt32(action.GetValue("FShortCut", ""));
                    Bitmap image = this.DownloadFile();
                    // The new item is enabled and visible. It must exist before any linking,
                    // because AddBarItemLinks finds items by name in Items.
                    this.AddBarItem(code, caption, description, tooltip, Enu_BarItemStyle.BarButtonItem, "", this.GetWindowKeys(shortCut), true, true, false, beginGroup);
                    // Image is set through SetBarItemProperty, so a property change event follows
                    // the add event for the same item.
                    this.SetBarItemProperty(code, Enu_BarItemProperty.Image, image);
                    // Position holds one dictionary per placement. When it is missing or empty,
                    // the action has no placement and the item goes under mnuCust.
                    Dictionary positions = (Dictionary)action.GetValue("Position", null);
                    if (positions == null)
                    {
                        positions = new Dictionary();
                    }
                    if (positions.Count == 0)
                    {
                        this.AddBarItemLinks("mnuCust", new string[] { name });
                    }
                    else
                    {
                        foreach (string positionKey in positions.Keys)
                        {
                            Dictionary position = (Dictionary)positions[positionKey];
                            string subItemName = position.GetValue("FParent", "").ToString();
                            // A parent named BandToolBar (any case) is linked to the bar named
                            // ToolBar, which is the name AddToolBar uses.
                            if (subItemName.ToUpper() == "BandToolBar".ToUpper())
                            {
                                subItemName = "ToolBar";
                            }
                            // Only placements for the current environment are applied.
                            // GetEnvironmentName reduces the flags to Bill, List, Base or empty
                            // text, and FEnvironment must equal that text with case ignored. A
                            // placement for another environment is skipped, so the item may end up
                            // linked nowhere.
                            if (position["FEnvironment"].ToString().ToUpper() == this.GetEnvironmentName(BOSEnvironment).ToUpper())
                            {
                                // With no relative item, no position, or position NONE, the item
                                // is appended to the end of the parent.
                                if (position.GetValue("FPosition", "").ToString().ToUpper() == "NONE" ||
                                    position.GetValue("FPosition", "").ToString().Length == 0 ||
                                    position.GetValue("FRelatively").ToString().Length == 0)
                                {
                                    this.AddBarItemLinks(subItemName, new string[] { name });
                                }
                                else
                                {
                                    string relativeItem = position.GetValue("FRelatively", "").ToString();
                                    // BEFORE passes blnafter false. Any other position value, such
                                    // as AFTER, inserts after the relative item. If the relative
                                    // item is not in the parent, the overload appends at the end.
                                    if (position.GetValue("FPosition", "").ToString().ToUpper() == "BEFORE")
                                    {
                                        this.AddBarItemLinks(subItemName, relativeItem, false, new string[] { code });
                                    }
                                    else
                                    {
                                        this.AddBarItemLinks(subItemName, relativeItem, true, new string[] { code });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reshapes the bars for one environment. It hides existing items that belong to the bill
        /// actions and predefined actions, shows or creates the items for the current environment,
        /// then aligns the print items with mnuFilePrint and sets the mnuCust and mnuTools menus
        /// from their children. The show pass must follow the hide pass so it can turn back on what
        /// was turned off. Any exception is caught and false is returned, with the changes made so
        /// far kept.
        /// </summary>
        public bool AddCustBarItems(Dictionary dctAllBillActions, Vector vctAllPredefineActions, Enu_ElementType BillType, Enu_BOSEnvironment BOSEnvironment)
        {
            try
            {
                if (this.m_dctBOSBarManager == null)
                {
                    this.m_dctBOSBarManager = new Dictionary();
                    this.m_dctBOSBarManager["Items"] = new Dictionary();
                    this.m_dctBOSBarManager["SubItems"] = new Vector();
                }
                Dictionary items = (Dictionary)this.m_dctBOSBarManager.GetValue("Items", null);
                if (items == null)
                {
                    items = new Dictionary();
                    this.m_dctBOSBarManager["Items"] = items;
                }
                Enu_BOSEnvironment environment;
                // The hide pass uses one broad flag rather than BOSEnvironment itself: Base_List
                // if any of its bits are set, else List_All, else Bill_All. Each test is a bitwise
                // AND, so a partial overlap is enough.
                if ((BOSEnvironment & Enu_BOSEnvironment.Enu_BOSEnvironment_Base_List) != 0)
                {
                    environment = Enu_BOSEnvironment.Enu_BOSEnvironment_Base_List;
                }
                else if ((BOSEnvironment & Enu_BOSEnvironment.Enu_BOSEnvironment_List_All) != 0)
                {
                    environment = Enu_BOSEnvironment.Enu_BOSEnvironment_List_All;
                }
                else
                {
                    environment = Enu_BOSEnvironment.Enu_BOSEnvironment_Bill_All;
                }
                foreach (string billActionName in dctAllBillActions.Keys)
                {
                    Dictionary billAction = (Dictionary)dctAllBillActions[billActionName];
                    // Hides each bill action whose FEnvironment shares a bit with the chosen flag,
                    // even if it belongs to the current environment, because the show pass below
                    // makes those visible again. Each change goes through SetBarItemProperty, so a
                    // handler can see an item hidden and then shown within one call.
                    if ((System.Convert.ToInt32(billAction["FEnvironment"]) & ((int)environment)) != 0)
                    {
                        // Uses the same mnuEditCopyDoc to mnuEditCopy mapping as elsewhere. The
                        // update uses the item's own Name, because the lookup key may differ from
                        // the action code.
                        Dictionary billItem = (billActionName.ToUpper() == "mnuEditCopyDoc".ToUpper()) ? ((Dictionary)items.GetValue("mnuEditCopy", null)) : ((Dictionary)items.GetValue(billActionName, null));
                        if (billItem != null)
                        {
                            this.SetBarItemProperty(billItem["Name"].ToString(), Enu_BarItemProperty.Visible, false);
                        }
                    }
                }
                // GetDefaultActions keeps the predefined actions whose FBillType has the bill
                // type's bit. Those sharing a bit with the exact BOSEnvironment, not the broad
                // flag, are hidden here.
                Vector defaultActions = this.GetDefaultActions(vctAllPredefineActions, BillType);
                foreach (Dictionary defaultAction in defaultActions)
                {
                    if ((System.Convert.ToInt32(defaultAction["FEnvironment"]) & ((int)BOSEnvironment)) != 0)
                    {
                        string defaultCode = defaultAction.GetValue("FCode", "").ToString();
                        Dictionary defaultItem = (defaultCode.ToUpper() == "mnuEditCopyDoc".ToUpper()) ? ((Dictionary)items.GetValue("mnuEditCopy", null)) : ((Dictionary)items.GetValue(defaultCode, null));
                        if (defaultItem != null)
                        {
                            this.SetBarItemProperty(defaultItem["Name"].ToString(), Enu_BarItemProperty.Visible, false);
                        }
                    }
                }
                // In the show pass, an action already present is made visible, and a missing one
                // is built and linked by the same rules as in AddAllCustBarItems.
                Dictionary environmentItems = this.GetEnvironmentItems(dctAllBillActions, vctAllPredefineActions, BillType, BOSEnvironment);
                foreach (string name in environmentItems.Keys)
                {
                    Dictionary action = (Dictionary)environmentItems[name];
                    Dictionary existing = (name.ToUpper() == "mnuEditCopyDoc".ToUpper()) ? ((Dictionary)items.GetValue("mnuEditCopy", null)) : ((Dictionary)items.GetValue(name, null));
                    if (existing != null)
                    {
                        this.SetBarItemProperty(existing["Name"].ToString(), Enu_BarItemProperty.Visible, true);
                    }
                    else
                    {
                        string code = action.GetValue("FCode", name).ToString();
                        string caption = action.GetValue("FName", "").ToString();
                        string description = action.GetValue("FName", "").ToString();
                        string tooltip = action.GetValue("FDescription", "").ToString();
                        bool beginGroup = (bool)action.GetValue("FIsFirst", false);
                        int shortCut = (action.GetValue("FShortCut", "").ToString() == "") ? 0 : System.Convert.ToInt32(action.GetValue("FShortCut", ""));
                        Bitmap image = this.DownloadFile();
                        this.AddBarItem(code, caption, description, tooltip, Enu_BarItemStyle.BarButtonItem, "", this.GetWindowKeys(shortCut), true, true, false, beginGroup);
                        this.SetBarItemProperty(code, Enu_BarItemProperty.Image, image);
                        Dictionary positions = (Dictionary)action.GetValue("Position", null);
                        if (positions == null)
                        {
                            positions = new Dictionary();
                        }
                        if (positions.Count == 0)
                        {
                            this.AddBarItemLinks("mnuCust", new string[] { name });
                        }
                        else
                        {
                            foreach (string positionKey in positions.Keys)
                            {
                                Dictionary position = (Dictionary)positions[positionKey];
                                string subItemName = position.GetValue("FParent", "").ToString();
                                if (subItemName.ToUpper() == "BandToolBar".ToUpper())
                                {
                                    subItemName = "ToolBar";
                                }
                                if (position["FEnvironment"].ToString().ToUpper() == this.GetEnvironmentName(BOSEnvironment).ToUpper())
                                {
                                    if (position.GetValue("FPosition", "").ToString().ToUpper() == "NONE" ||
                                        position.GetValue("FPosition", "").ToString().Length == 0 ||
                                        position.GetValue("FRelatively").ToString().Length == 0)
                                    {
                                        this.AddBarItemLinks(subItemName, new string[] { name });
                                    }
                                    else
                                    {
                                        string relativeItem = position.GetValue("FRelatively", "").ToString();
                                        if (position.GetValue("FPosition", "").ToString().ToUpper() == "BEFORE")
                                        {
                                            this.AddBarItemLinks(subItemName, relativeItem, false, new string[] { code });
                                        }
                                        else
                                        {
                                            this.AddBarItemLinks(subItemName, relativeItem, true, new string[] { code });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs after both passes, so it copies the final Visible value of mnuFilePrint to
                // the preview and series print items. The cast requires Visible to hold a bool;
                // otherwise the catch returns false.
                Dictionary printItem = (Dictionary)items.GetValue("mnuFilePrint", null);
                if (printItem != null)
                {
                    bool printVisible = (bool)printItem["Visible"];
                    this.SetBarItemProperty("mnuFilePreview", Enu_BarItemProperty.Visible, printVisible);
                    this.SetBarItemProperty("mnuFileSeriesPrintAll", Enu_BarItemProperty.Visible, printVisible);
                    this.SetBarItemProperty("mnuFileSeriesPrint", Enu_BarItemProperty.Visible, printVisible);
                    this.SetBarItemProperty("mnuFileSeriesPrintViewAll", Enu_BarItemProperty.Visible, printVisible);
                    this.SetBarItemProperty("mnuFileSeriesPrintView", Enu_BarItemProperty.Visible, printVisible);
                }
                // mnuCust is checked after the show pass because new actions without a placement
                // are linked there.
                this.SetCustMenuVisible(items, "mnuCust");
                this.SetCustMenuVisible(items, "mnuTools");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Makes the named menu visible only when its Items vector has at least one child whose
        /// Visible is true; with no Items vector or an empty one, it is hidden. The value is
        /// written into the dictionary directly, so no property change event is raised. A missing
        /// menu is left alone.
        /// </summary>
        private void SetCustMenuVisible(Dictionary dctItems, string sKey)
        {
            Dictionary menu = (Dictionary)dctItems.GetValue(sKey, null);
            if (menu != null)
            {
                menu["Visible"] = true;
                if (menu.GetValue("Items", null) == null)
                {
                    menu["Visible"] = false;
                }
                else if (((Vector)menu["Items"]).Count == 0)
                {
                    menu["Visible"] = false;
                }
                else
                {
                    menu["Visible"] = false;
                    // Only direct children count, so a visible grandchild under a hidden sub menu
                    // does not keep this menu visible.
                    foreach (Dictionary child in (Vector)menu["Items"])
                    {
                        if ((bool)child["Visible"])
                        {
                            menu["Visible"] = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Main overload, which most of the others reach. It stores the new dictionary under name
        /// in Items, replacing any item of that name. Links hold item dictionaries, not names, so
        /// an older item of the same name stays in whatever vectors already hold it. It raises the
        /// add event and returns the dictionary so the caller can set more keys.
        /// </summary>
        public Dictionary AddBarItem(string name, string caption, string description, string tooltiptext, Enu_BarItemStyle style, string imagekey, Keys shortcut, bool enabled, bool visible, bool blnchecked, bool begingroup)
        {
            Dictionary input = this.NewBarItemDctionary(name, caption, description, tooltiptext, style, imagekey, shortcut, enabled, visible, blnchecked, begingroup, "");
            Dictionary items = (Dictionary)this.m_dctBOSBarManager["Items"];
            items[name] = input;
            if (this.m_AddBarItem != null)
            {
                this.m_AddBarItem(this, new AddBarItemEventArgs(name));
            }
            return input;
        }

        /// <summary>
        /// Same as the main overload but with an empty tooltip. The overloads that take only a
        /// caption and an image key reach this one, so their tooltip is empty.
        /// </summary>
        public Dictionary AddBarItem(string name, string caption, string description, Enu_BarItemStyle style, string imagekey, Keys shortcut, bool enabled, bool visible, bool blnchecked, bool begingroup)
        {
            Dictionary input = this.NewBarItemDctionary(name, caption, description, "", style, imagekey, shortcut, enabled, visible, blnchecked, begingroup, "");
            Dictionary items = (Dictionary)this.m_dctBOSBarManager["Items"];
            items[name] = input;
            if (this.m_AddBarItem != null)
            {
                this.m_AddBarItem(this, new AddBarItemEventArgs(name));
            }
            return input;
        }

        /// <summary>
        /// Builds an item with no caption, image key or shortcut, never checked, whose ItemValue
        /// holds the given object. The other add paths store empty text there.
        /// </summary>
        public Dictionary AddOtherToolBarItem(string name, string description, object itemValue, Enu_BarItemStyle style, bool enabled, bool visible, bool begingroup)
        {
            Dictionary input = this.NewBarItemDctionary(name, "", description, "", style, "", Keys.None, enabled, visible, false, begingroup, itemValue);
            Dictionary items = (Dictionary)this.m_dctBOSBarManager["Items"];
            items[name] = input;
            if (this.m_AddBarItem != null)
            {
                this.m_AddBarItem(this, new AddBarItemEventArgs(name));
            }
            return input;
        }

        /// <summary>
        /// The shortcut text is parsed by GetWindowKeys(string); for example "Ctrl+S" gives
        /// Keys.Control | Keys.S. Text that matches no key gives Keys.None.
        /// </summary>
        public Dictionary AddBarItem(string name, string caption, string description, string tooltiptext, Enu_BarItemStyle style, string imagekey, string shortcut, bool enabled, bool visible, bool blnchecked, bool begingroup)
        {
            return this.AddBarItem(name, caption, description, tooltiptext, style, imagekey, GetWindowKeys(shortcut), enabled, visible, blnchecked, begingroup);
        }

        public Dictionary AddBarItem(string name, string caption, string description, Enu_BarItemStyle style, string imagekey, string shortcut, bool enabled, bool visible, bool blnchecked, bool begingroup)
        {
            return this.AddBarItem(name, caption, description, style, imagekey, GetWindowKeys(shortcut), enabled, visible, blnchecked, begingroup);
        }

        /// <summary>
        /// Description doubles as the tooltip, and the style is always BarButtonItem.
        /// </summary>
        public Dictionary AddBarItem(string name, string caption, string description, string imagekey, Keys shortcut, bool enabled, bool visible, bool begingroup)
        {
            return this.AddBarItem(name, caption, description, description, Enu_BarItemStyle.BarButtonItem, imagekey, shortcut, enabled, visible, false, begingroup);
        }

        public Dictionary AddBarItem(string name, string caption, string description, string imagekey, string shortcut, bool enabled, bool visible, bool begingroup)
        {
            return this.AddBarItem(name, caption, description, description, Enu_BarItemStyle.BarButtonItem, imagekey, GetWindowKeys(shortcut), enabled, visible, false, begingroup);
        }

        public Dictionary AddBarItem(string name, string caption, string description, string imagekey, string shortcut, bool begingroup)
        {
            return this.AddBarItem(name, caption, description, description, Enu_BarItemStyle.BarButtonItem, imagekey, GetWindowKeys(shortcut), true, true, false, begingroup);
        }

        public Dictionary AddBarItem(string name, string caption, string description, string tooltiptext, string imagekey, string shortcut, bool begingroup)
        {
            return this.AddBarItem(name, caption, description, tooltiptext, Enu_BarItemStyle.BarButtonItem, imagekey, GetWindowKeys(shortcut), true, true, false, begingroup);
        }

        public Dictionary AddBarItem(string name, string caption, string description, string imagekey, Keys shortcut, bool begingroup)
        {
            return this.AddBarItem(name, caption, description, description, Enu_BarItemStyle.BarButtonItem, imagekey, shortcut, true, true, false, begingroup);
        }

        public Dictionary AddBarItem(string name, string caption, string imagekey, bool enabled, bool visible, bool begingroup)
        {
            return this.AddBarItem(name, caption, caption, Enu_BarItemStyle.BarButtonItem, imagekey, Keys.None, enabled, visible, false, begingroup);
        }

        public Dictionary AddBarItem(string name, string caption, string imagekey, bool begingroup)
        {
            return this.AddBarItem(name, caption, caption, Enu_BarItemStyle.BarButtonItem, imagekey, Keys.None, true, true, false, begingroup);
        }

        /// <summary>
        /// Caption is used for the description and the tooltip too. The item is an enabled,
        /// visible, unchecked button with no image or shortcut.
        /// </summary>
        public Dictionary AddBarItem(string name, string caption)
        {
            return this.AddBarItem(name, caption, caption, caption, Enu_BarItemStyle.BarButtonItem, "", Keys.None, true, true, false, false);
        }

        /// <summary>
        /// Lets a caller pick the style, for example a separator or a check item, with the caption
        /// copied into description and tooltip.
        /// </summary>
        public Dictionary AddBarItem(string name, string caption, Enu_BarItemStyle style, bool enabled, bool visible, bool blnchecked, bool begingroup)
        {
            return this.AddBarItem(name, caption, caption, caption, style, "", Keys.None, enabled, visible, blnchecked, begingroup);
        }

        public Dictionary AddBarItem(string name, string caption, Enu_BarItemStyle style, bool blnchecked, bool begingroup)
        {
            return this.AddBarItem(name, caption, caption, caption, style, "", Keys.None, true, true, blnchecked, begingroup);
        }

        /// <summary>
        /// Inserts the named items into the container's Items vector starting at index and keeps
        /// their order. It records the container in each item's Parents and raises one link event
        /// per inserted item. A name is skipped when it yields no dictionary or when an item of the
        /// same name is already linked; separators can be linked any number of times. It returns
        /// false only when the container is not found, and true even if nothing was inserted.
        /// </summary>
        public bool AddBarItemLinks(string subitemname, int index, params string[] baritemnames)
        {
            int insertIndex;
            Dictionary items = this.m_dctBOSBarManager["Items"] as Dictionary;
            Dictionary subItem = items[subitemname] as Dictionary;
            if (subItem == null)
            {
                return false;
            }
            Vector vector = subItem["Items"] as Vector;
            // A container whose style is still Unknown becomes a BarSubItem, so it gets the sub
            // item events below.
            Enu_BarItemStyle style = (Enu_BarItemStyle)subItem["Style"];
            if (style == Enu_BarItemStyle.Unknown)
            {
                style = Enu_BarItemStyle.BarSubItem;
                subItem["Style"] = style;
            }
            if (vector == null)
            {
                vector = new Vector();
                subItem["Items"] = vector;
            }
            // When index is negative or greater than Count, insertIndex is set to Count, so the
            // names are appended at the end.
            if ((vector.Count < index) || (index < 0))
            {
                insertIndex = vector.Count;
            }
            else
            {
                insertIndex = index;
            }
            // For example, with a vector of 3 items, index 1 and names X and Y, X goes to 1 and Y
            // to 2, and the old items from position 1 on move to 3 and 4.
            for (int i = 0; i < baritemnames.Length; i++)
            {
                string barItemName = baritemnames[i];
                Dictionary dctItem = items[barItemName] as Dictionary;
                // BarItemContain returns true when the item may be added, so this lets in items
                // that are not linked here yet.
                if ((dctItem != null) && this.BarItemContain(vector, dctItem))
                {
                    vector.Insert(insertIndex, dctItem);
                    // insertIndex moves only when something is inserted, so skipped names leave no
                    // gap.
                    insertIndex++;
                    this.RecordBarItemParent(dctItem, subitemname);
                    // Toolbars raise the bar link event, and every other container style raises
                    // the sub item link event. The style was read, and possibly upgraded, before
                    // the loop.
                    if (style == Enu_BarItemStyle.ToolBar)
                    {
                        if (this.m_BarAddLink != null)
                        {
                            this.m_BarAddLink(this, new BarAddLinkEventArgs(subitemname, barItemName));
                        }
                    }
                    else if (this.m_SubItemAddLink != null)
                    {
                        this.m_SubItemAddLink(this, new SubItemAddLinkEventArgs(subitemname, barItemName));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Appends at the end by passing the current count as the index. The Items vector is
        /// created here when missing.
        /// </summary>
        public bool AddBarItemLinks(string subItemName, params string[] barItemNames)
        {
            Dictionary items = this.m_dctBOSBarManager["Items"] as Dictionary;
            Dictionary subItem = items[subItemName] as Dictionary;
            if (subItem == null)
            {
                return false;
            }
            Vector vector = (Vector)subItem["Items"];
            if (vector == null)
            {
                vector = new Vector();
                subItem["Items"] = vector;
            }
            int count = vector.Count;
            return this.AddBarItemLinks(subItemName, count, barItemNames);
        }

        /// <summary>
        /// Inserts next to the item named fixbaritemname. For example, with [A, B, C] and
        /// fixbaritemname B, blnafter true stops with index 2 and inserts after B, while false
        /// steps back to 1 and inserts before B.
        /// </summary>
        public bool AddBarItemLinks(string subitemname, string fixbaritemname, bool blnafter, params string[] baritemnames)
        {
            Dictionary items = this.m_dctBOSBarManager["Items"] as Dictionary;
            Dictionary subItem = items[subitemname] as Dictionary;
            if (subItem == null)
            {
                return false;
            }
            Vector vector = (Vector)subItem["Items"];
            if (vector == null)
            {
                vector = new Vector();
                subItem["Items"] = vector;
            }
            // index counts up while the vector is scanned. When the name is not found, index ends
            // up at Count, and the index overload appends the names at the end.
            int index = 0;
            // Names are compared upper-cased, so B and b count as the same item.
            string fixName = fixbaritemname.ToUpper();
            foreach (Dictionary input in vector)
            {
                index++;
                if (input["Name"].ToString().ToUpper() == fixName)
                {
                    if (blnafter)
                    {
                        break;
                    }
                    index--;
                    break;
                }
            }
            return this.AddBarItemLinks(subitemname, index, baritemnames);
        }

        /// <summary>
        /// A popup menu is a top-level bar with an empty caption. It goes through AddTopBar and is
        /// listed in SubItems.
        /// </summary>
        public Dictionary AddPopupMenu(string name)
        {
            return this.AddSubItem(name, "", Enu_BarItemStyle.PopupMenu, true, true, true);
        }

        public Dictionary AddSubItem(string name, string caption, Enu_BarItemStyle style)
        {
            return this.AddSubItem(name, caption, style, true, true, true);
        }

        /// <summary>
        /// A BarSubItem becomes an ordinary item. A main menu named "Menu" is created if none
        /// exists yet, even when toTop is false, and the item is appended to the main menu when
        /// toTop is true. The container styles become top-level bars by casting the style to
        /// Enu_BarStyle by number. Any other style adds nothing and returns null.
        /// </summary>
        public Dictionary AddSubItem(string name, string caption, Enu_BarItemStyle style, bool enabled, bool visible, bool toTop = true)
        {
            switch (style)
            {
                case Enu_BarItemStyle.BarSubItem:
                    Dictionary input = this.AddBarItem(name, caption, "", "", style, "", Keys.None, enabled, visible, false, false);
                    if (this.m_MainMenu.Length == 0)
                    {
                        this.m_MainMenu = "Menu";
                        this.AddTopBar("Menu", "", Enu_BarStyle.MainMenu);
                    }
                    if (toTop)
                    {
                        this.AddBarItemLinks(this.m_MainMenu, new string[] { name });
                    }
                    return input;

                case Enu_BarItemStyle.ToolBar:
                case Enu_BarItemStyle.PopupMenu:
                case Enu_BarItemStyle.MainMenu:
                case Enu_BarItemStyle.StatusBar:
                    return this.AddTopBar(name, caption, (Enu_BarStyle)style);
            }
            return null;
        }

        /// <summary>
        /// Creates a top-level bar, adds it to the end of SubItems and to Items, and raises the add
        /// event. MainMenu and StatusBar are kept single: an existing bar of that style in SubItems
        /// is renamed and recaptioned instead of a new one being made, taken out of SubItems and
        /// put back at the end, and its name is stored in m_MainMenu or m_StatusBar.
        /// </summary>
        public Dictionary AddTopBar(string name, string caption, Enu_BarStyle style)
        {
            if (name.Length == 0)
            {
                // The name is the key in Items, so an empty one is refused with a localized
                // message before any state is touched.
                throw new Exception(ResManager.LoadKDString("参数name必须有值!", "002427030007492", SubSystemType.WEBAPI, new object[0]));
            }
            Dictionary item = null;
            Dictionary items = (Dictionary)this.m_dctBOSBarManager["Items"];
            Vector subItems = (Vector)this.m_dctBOSBarManager["SubItems"];
            switch (style)
            {
                case Enu_BarStyle.MainMenu:
                case Enu_BarStyle.StatusBar:
                    bool found = false;
                    for (int k = 0; k < subItems.Size; k++)
                    {
                        Dictionary other = subItems[k] as Dictionary;
                        // The style stored in the dictionary is compared with the requested one as
                        // numbers, and the first match wins. The loop breaks right after RemoveAt,
                        // so the index is not used again.
                        if (((Enu_BarItemStyle)other["Style"]) == ((Enu_BarItemStyle)style))
                        {
                            item = other;
                            item["Name"] = name;
                            item["Caption"] = caption;
                            subItems.RemoveAt(k);
                            items.Remove(other[name]);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        item = this.NewBarItemDctionary(name, caption, caption, "", ((Enu_BarItemStyle)style), "", Keys.None, true, true, false, false, "");
                    }
                    if (style == Enu_BarStyle.MainMenu)
                    {
                        this.m_MainMenu = name;
                    }
                    else
                    {
                        this.m_StatusBar = name;
                    }
                    break;

                default:
                    // Toolbars and popup menus are never merged. Each call makes a new bar, and a
                    // second bar of the same name replaces the first in Items while both stay in
                    // SubItems.
                    item = this.NewBarItemDctionary(name, caption, caption, "", ((Enu_BarItemStyle)style), "", Keys.None, true, true, false, false, "");
                    break;
            }
            if (item != null)
            {
                subItems.Add(item);
                items[name] = item;
                if (this.m_AddBarItem != null)
                {
                    this.m_AddBarItem(this, new AddBarItemEventArgs(name));
                }
            }
            return item;
        }

        /// <summary>
        /// Adds a toolbar named ToolBar, the name to which AddCustBarItems and AddAllCustBarItems
        /// map the BandToolBar parent. Each call goes through AddTopBar, which makes a new bar
        /// every time.
        /// </summary>
        public Dictionary AddToolBar()
        {
            return this.AddSubItem("ToolBar", "ToolBar", Enu_BarItemStyle.ToolBar, true, true, true);
        }

        /// <summary>
        /// Returns true when dctItem may be linked into vctSubItems, and false when an item of the
        /// same name (case ignored) is already there. A null vector, a null item or a separator
        /// also gives true, so separators are never refused as duplicates.
        /// </summary>
        private bool BarItemContain(Vector vctSubItems, Dictionary dctItem)
        {
            if (vctSubItems == null)
            {
                return true;
            }
            if (dctItem == null)
            {
                return true;
            }
            if (((Enu_BarItemStyle)dctItem["Style"]) == Enu_BarItemStyle.Separator)
            {
                return true;
            }
            foreach (Dictionary dictionary in vctSubItems)
            {
                if (dictionary["Name"].ToString().ToUpper() == dctItem["Name"].ToString().ToUpper())
                {
                    return false;
                }
            }
            return true;
        }

        private Bitmap DownloadFile()
        {
            return null;
        }

        /// <summary>
        /// Filters the predefined actions by bill type. The type number n becomes the bit 2^(n-1),
        /// and an action is kept when its FBillType has that bit. For example, type 3 gives mask 4,
        /// so FBillType 5 (binary 101) is kept and FBillType 2 is not. For type 0, 2^-1 is 0.5,
        /// which Convert.ToInt32 rounds to 0, so nothing is kept. A null vector gives an empty one.
        /// </summary>
        private Vector GetDefaultActions(Vector vctAllPredefineActions, Enu_ElementType BillType)
        {
            int billTypeMask = System.Convert.ToInt32(Math.Pow(2.0, (double)((int)BillType - 1)));
            if (vctAllPredefineActions == null)
            {
                return new Vector();
            }
            Vector vector = new Vector();
            foreach (Dictionary dictionary in vctAllPredefineActions)
            {
                if ((billTypeMask & System.Convert.ToInt32(dictionary["FBillType"])) != 0)
                {
                    vector.Add(dictionary.Clone());
                }
            }
            return vector;
        }

        /// <summary>
        /// Maps the environment flags to the name that placement entries use in FEnvironment,
        /// testing three masks in order; the first mask that shares a bit wins. For example, 0x40
        /// misses 0x27 but hits 0x3c0, so the result is List, and a value with bits in both of the
        /// first two masks gives Bill. No match gives empty text.
        /// </summary>
        private string GetEnvironmentName(Enu_BOSEnvironment BOSEnvironment)
        {
            int environment = (int)BOSEnvironment;
            int billMask = 0x27;
            int listMask = 0x3c0;
            int baseMask = 0x1000;
            int masked = environment & billMask;
            if (masked != 0)
            {
                return "Bill";
            }
            masked = environment & listMask;
            if (masked != 0)
            {
                return "List";
            }
            masked = environment & baseMask;
            if (masked != 0)
            {
                return "Base";
            }
            return "";
        }

        /// <summary>
        /// Returns the actions visible in BOSEnvironment, re-keyed by FCode. When no bill actions
        /// are given, it builds them from the predefined actions for the bill type. An action is
        /// kept when its FEnvironment shares a bit with BOSEnvironment, and when two kept actions
        /// have the same FCode only the later one remains.
        /// </summary>
        private Dictionary GetEnvironmentItems(Dictionary dctAllBillActions, Vector vctAllPredefineActions, Enu_ElementType BillType, Enu_BOSEnvironment BOSEnvironment)
        {
            Dictionary actions = null;
            if (dctAllBillActions == null)
            {
                actions = this.NewBillActions(vctAllPredefineActions, BillType);
            }
            else if (dctAllBillActions.Count == 0)
            {
                actions = this.NewBillActions(vctAllPredefineActions, BillType);
            }
            else
            {
                actions = dctAllBillActions;
            }
            Dictionary dictionary = new Dictionary();
            foreach (string key in actions.Keys)
            {
                Dictionary action = (Dictionary)actions[key];
                if ((System.Convert.ToInt32(action["FEnvironment"]) & ((int)BOSEnvironment)) != 0)
                {
                    dictionary[action["FCode"]] = action.Clone();
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Turns shortcut text into a Keys value. Text with two or more parts separated by '+' is
        /// handled part by part, recursively, and the results are ORed, so "Ctrl+Shift+F5" gives
        /// Control | Shift | F5. A single part is trimmed and matched without case against modifier
        /// names, F1 to F12, digits, letters, BKSP, INS and DEL; anything else adds nothing. Null
        /// or empty text gives Keys.None.
        /// </summary>
        public static Keys GetWindowKeys(string strShortCut)
        {
            Keys none = Keys.None;
            if (!string.IsNullOrEmpty(strShortCut))
            {
                // RemoveEmptyEntries drops empty pieces, so "Ctrl+" yields one part. The whole
                // text "CTRL+" then reaches the switch below and matches nothing, which gives
                // Keys.None.
                string[] parts = strShortCut.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                {
                    foreach (string part in parts)
                    {
                        none |= GetWindowKeys(part);
                    }
                }
                else
                {
                    switch (strShortCut.Trim().ToUpper())
                    {
                        case "CTRL":
                            none |= Keys.Control;
                            break;
                        case "SHIFT":
                            none |= Keys.Shift;
                            break;
                        case "ALT":
                            none |= Keys.Alt;
                            break;
                        case "F1":
                            none |= Keys.F1;
                            break;
                        case "F2":
                            none |= Keys.F2;
                            break;
                        case "F3":
                            none |= Keys.F3;
                            break;
                        case "F4":
                            none |= Keys.F4;
                            break;
                        case "F5":
                            none |= Keys.F5;
                            break;
                        case "F6":
                            none |= Keys.F6;
                            break;
                        case "F7":
                            none |= Keys.F7;
                            break;
                        case "F8":
                            none |= Keys.F8;
                            break;
                        case "F9":
                            none |= Keys.F9;
                            break;
                        case "F10":
                            none |= Keys.F10;
                            break;
                        case "F11":
                            none |= Keys.F11;
                            break;
                        case "F12":
                            none |= Keys.F12;
                            break;
                        case "0":
                            none |= Keys.D0;
                            break;
                        case "1":
                            none |= Keys.D1;
                            break;
                        case "2":
                            none |= Keys.D2;
                            break;
                        case "3":
                            none |= Keys.D3;
                            break;
                        case "4":
                            none |= Keys.D4;
                            break;
                        case "5":
                            none |= Keys.D5;
                            break;
                        case "6":
                            none |= Keys.D6;
                            break;
                        case "7":
                            none |= Keys.D7;
                            break;
                        case "8":
                            none |= Keys.D8;
                            break;
                        case "9":
                            none |= Keys.D9;
                            break;
                        case "A":
                            none |= Keys.A;
                            break;
                        case "B":
                            none |= Keys.B;
                            break;
                        case "C":
                            none |= Keys.C;
                            break;
                        case "D":
                            none |= Keys.D;
                            break;
                        case "E":
                            none |= Keys.E;
                            break;
                        case "F":
                            none |= Keys.F;
                            break;
                        case "G":
                            none |= Keys.G;
                            break;
                        case "H":
                            none |= Keys.H;
                            break;
                        case "I":
                            none |= Keys.I;
                            break;
                        case "J":
                            none |= Keys.J;
                            break;
                        case "K":
                            none |= Keys.K;
                            break;
                        case "L":
                            none |= Keys.L;
                            break;
                        case "M":
                            none |= Keys.M;
                            break;
                        case "N":
                            none |= Keys.N;
                            break;
                        case "O":
                            none |= Keys.O;
                            break;
                        case "P":
                            none |= Keys.P;
                            break;
                        case "Q":
                            none |= Keys.Q;
                            break;
                        case "R":
                            none |= Keys.R;
                            break;
                        case "S":
                            none |= Keys.S;
                            break;
                        case "T":
                            none |= Keys.T;
                            break;
                        case "U":
                            none |= Keys.U;
                            break;
                        case "V":
                            none |= Keys.V;
                            break;
                        case "W":
                            none |= Keys.W;
                            break;
                        case "X":
                            none |= Keys.X;
                            break;
                        case "Y":
                            none |= Keys.Y;
                            break;
                        case "Z":
                            none |= Keys.Z;
                            break;
                        case "BKSP":
                            none |= Keys.Back;
                            break;
                        case "INS":
                            none |= Keys.Insert;
                            break;
                        case "DEL":
                            none |= Keys.Delete;
                            break;
                    }
                }
            }
            return none;
        }

        /// <summary>
        /// Maps the numeric shortcut codes stored in FShortCut to keys through a fixed table. Codes
        /// 1 to 26 give Ctrl with A to Z, so 3 is Ctrl+C, and 27 gives F1. Code 0 and any code not
        /// listed give Keys.None.
        /// </summary>
        private Keys GetWindowKeys(int shortCut)
        {
            Keys result = Keys.None;
            int num = shortCut;
            switch (num)
            {
                case 0:
                    return Keys.None;

                case 1:
                    return (Keys.A | Keys.Control);

                case 2:
                    return (Keys.B | Keys.Control);

                case 3:
                    return (Keys.C | Keys.Control);

                case 4:
                    return (Keys.D | Keys.Control);

                case 5:
                    return (Keys.E | Keys.Control);

                case 6:
                    return (Keys.F | Keys.Control);

                case 7:
                    return (Keys.G | Keys.Control);

                case 8:
                    return (Keys.H | Keys.Control);

                case 9:
                    return (Keys.I | Keys.Control);

                case 10:
                    return (Keys.J | Keys.Control);

                case 11:
                    return (Keys.K | Keys.Control);

                case 12:
                    return (Keys.L | Keys.Control);

                case 13:
                    return (Keys.M | Keys.Control);

                case 14:
                    return (Keys.N | Keys.Control);

                case 15:
                    return (Keys.O | Keys.Control);

                case 16:
                    return (Keys.P | Keys.Control);

                case 17:
                    return (Keys.Q | Keys.Control);

                case 18:
                    return (Keys.R | Keys.Control);

                case 19:
                    return (Keys.S | Keys.Control);

                case 20:
                    return (Keys.T | Keys.Control);

                case 21:
                    return (Keys.U | Keys.Control);

                case 22:
                    return (Keys.V | Keys.Control);

                case 23:
                    return (Keys.W | Keys.Control);

                case 24:
                    return (Keys.X | Keys.Control);

                case 25:
                    return (Keys.Y | Keys.Control);

                case 26:
                    return (Keys.Z | Keys.Control);

                case 27:
                    return Keys.F1;

                case 28:
                    return Keys.F2;

                case 29:
                    return Keys.F3;

                case 30:
                    return Keys.F4;

                case 0x1f:
                    return Keys.F5;

                case 0x20:
                    return Keys.F6;

                case 0x21:
                    return Keys.F7;

                case 0x22:
                    return Keys.F8;

                case 0x23:
                    return Keys.F9;

                case 0x24:
                    return Keys.F11;

                case 0x25:
                    return Keys.F12;

                case 0x26:
                    return (Keys.F1 | Keys.Control);

                case 0x27:
                    return (Keys.F2 | Keys.Control);

                case 40:
                    return (Keys.F3 | Keys.Control);

                case 0x29:
                    return (Keys.F4 | Keys.Control);

                case 0x2a:
                    return (Keys.F5 | Keys.Control);

                case 0x2b:
                    return (Keys.F6 | Keys.Control);

                case 0x2c:
                    return (Keys.F7 | Keys.Control);

                case 0x2d:
                    return (Keys.F8 | Keys.Control);

                case 0x2e:
                    return (Keys.F9 | Keys.Control);

                case 0x2f:
                    return (Keys.F11 | Keys.Control);

                case 0x30:
                    return (Keys.F12 | Keys.Control);

                case 0x31:
                    return (Keys.F1 | Keys.Shift);

                case 50:
                    return (Keys.F2 | Keys.Shift);

                case 0x33:
                    return (Keys.F3 | Keys.Shift);

                case 0x34:
                    return (Keys.F4 | Keys.Shift);

                case 0x35:
                    return (Keys.F5 | Keys.Shift);

                case 0x36:
                    return (Keys.F6 | Keys.Shift);

                case 0x37:
                    return (Keys.F7 | Keys.Shift);

                case 0x38:
                    return (Keys.F8 | Keys.Shift);

                case 0x39:
                    return (Keys.F9 | Keys.Shift);

                case 0x3a:
                    return (Keys.F11 | Keys.Shift);

                case 0x3b:
                    return (Keys.F12 | Keys.Shift);

                case 60:
                    return ((Keys.F1 | Keys.Shift) | Keys.Control);

                case 0x3d:
                    return ((Keys.F2 | Keys.Shift) | Keys.Control);

                case 0x3e:
                    return ((Keys.F3 | Keys.Shift) | Keys.Control);

                case 0x3f:
                    return ((Keys.F4 | Keys.Shift) | Keys.Control);

                case 0x40:
                    return ((Keys.F5 | Keys.Shift) | Keys.Control);

                case 0x41:
                    return ((Keys.F6 | Keys.Shift) | Keys.Control);

                case 0x42:
                    return ((Keys.F7 | Keys.Shift) | Keys.Control);

                case 0x43:
                    return ((Keys.F8 | Keys.Shift) | Keys.Control);

                case 0x44:
                    return ((Keys.F9 | Keys.Shift) | Keys.Control);

                case 0x45:
                    return ((Keys.F11 | Keys.Shift) | Keys.Control);

                case 70:
                    return ((Keys.F12 | Keys.Shift) | Keys.Control);

                case 0x47:
                    return ((((Keys.LButton | Keys.MButton) | Keys.Back) | Keys.Space) | Keys.Control);

                case 0x48:
                    return ((((Keys.LButton | Keys.MButton) | Keys.Back) | Keys.Space) | Keys.Shift);

                case 0x49:
                    return Keys.Delete;

                case 0x4a:
                    return ((((Keys.RButton | Keys.MButton) | Keys.Back) | Keys.Space) | Keys.Shift);

                case 0x4b:
                    return (Keys.Back | Keys.Alt);
            }
            return result;
        }

        /// <summary>
        /// Builds a bill action map from the predefined actions for the bill type;
        /// GetEnvironmentItems uses it when no bill actions were supplied. Each action gets zero
        /// FClassTypeID and FID, FStatus 1, FIsPredefine true, FIsFirst false and null Messages,
        /// loses FBillType, and is stored under its FCode. A repeated FCode keeps the last action.
        /// </summary>
        private Dictionary NewBillActions(Vector vctAllPredefineActions, Enu_ElementType BillType)
        {
            Vector defaultActions = this.GetDefaultActions(vctAllPredefineActions, BillType);
            Dictionary dictionary = new Dictionary();
            foreach (Dictionary action in defaultActions)
            {
                action["FClassTypeID"] = 0;
                action["FID"] = 0;
                action["FStatus"] = 1;
                action["FIsPredefine"] = true;
                action["FIsFirst"] = false;
                action["Messages"] = null;
                action.Remove("FBillType");
                dictionary[action["FCode"]] = action;
            }
            return dictionary;
        }

        /// <summary>
        /// Builds the dictionary that represents one bar item. GetBarItemProperty and
        /// SetBarItemProperty reach these keys by Enu_BarItemProperty member name, as with Visible
        /// and Image. Image starts null and ToolShowDesc starts true. Every item gets an empty
        /// Parents vector. Only container styles get an Items vector; buttons, check items and MDI
        /// child sub items get none.
        /// </summary>
        private Dictionary NewBarItemDctionary(string name, string caption, string description, string tooltiptext, Enu_BarItemStyle style, string imagekey, Keys shortcut, bool enabled, bool visible, bool blnchecked, bool begingroup, object itemValue)
        {
            Dictionary tag = new Dictionary();
            tag["Name"] = name;
            tag["Caption"] = caption;
            tag["ToolTipText"] = tooltiptext;
            tag["Style"] = style;
            tag["Description"] = description;
            // Tag and ImageKey both take imagekey.
            tag["Tag"] = imagekey;
            tag["ImageKey"] = imagekey;
            tag["Image"] = null;
            tag["ShortCut"] = shortcut;
            tag["Enabled"] = enabled;
            tag["Visible"] = visible;
            tag["Checked"] = blnchecked;
            tag["BeginGroup"] = begingroup;
            tag["ToolShowDesc"] = true;
            tag["ItemValue"] = itemValue;
            switch (style)
            {
                case Enu_BarItemStyle.BarButtonItem:
                case Enu_BarItemStyle.BarCheckItem:
                case Enu_BarItemStyle.MDIChildSubItem:
                    break;

                default:
                    tag["Items"] = new Vector();
                    break;
            }
            tag["Parents"] = new Vector();
            return tag;
        }

        /// <summary>
        /// Removes an item from every place it is known: from each parent listed in its Parents,
        /// from SubItems if it is a top-level bar, and from Items. It then raises the remove event.
        /// Removing the main menu or the status bar clears the stored name, so AddSubItem makes a
        /// new "Menu" next time. Items linked under the removed one are not touched and still list
        /// it in their Parents. Returns false when the name gives no item.
        /// </summary>
        public bool RemoveBarItem(string barItemName)
        {
            Dictionary items = this.m_dctBOSBarManager["Items"] as Dictionary;
            Dictionary barItem = items[barItemName] as Dictionary;
            if (barItem == null)
            {
                return false;
            }
            Vector parents = barItem["Parents"] as Vector;
            if (parents != null)
            {
                foreach (string parentName in parents)
                {
                    Dictionary parent = items[parentName] as Dictionary;
                    if (parent != null)
                    {
                        Vector children = parent["Items"] as Vector;
                        if (children != null)
                        {
                            children.Remove(barItem);
                        }
                    }
                }
                // Parents is cleared after the loop rather than inside it, so the vector is not
                // changed while it is enumerated.
                parents.Clear();
            }
            Vector subItems = this.m_dctBOSBarManager["SubItems"] as Vector;
            foreach (Dictionary subItem in subItems)
            {
                if (subItem["Name"].ToString().ToUpper() == barItemName.ToUpper())
                {
                    // The loop breaks right after Remove, so the enumerator does not advance over
                    // the changed vector, and only the first matching name is taken out.
                    subItems.Remove(subItem);
                    break;
                }
            }
            if (((Enu_BarItemStyle)barItem["Style"]) == Enu_BarItemStyle.MainMenu)
            {
                this.m_MainMenu = "";
            }
            else if (((Enu_BarItemStyle)barItem["Style"]) == Enu_BarItemStyle.StatusBar)
            {
                this.m_StatusBar = "";
            }
            items[barItemName] = null;
            items.Remove(barItemName);
            if (this.m_RemoveBarItem != null)
            {
                this.m_RemoveBarItem(this, new RemoveBarItemEventArgs(barItemName));
            }
            return true;
        }

        /// <summary>
        /// Unlinks the named items from one container and removes the container from each one's
        /// Parents. It raises one removal event per item actually removed, choosing the toolbar or
        /// the sub item event by the container's style. The items stay in Items. Returns false when
        /// the container or its Items vector is missing, and true otherwise, even if nothing was
        /// unlinked.
        /// </summary>
        public bool RemoveBarItemLinks(string subitemname, params string[] baritemnames)
        {
            Dictionary items = this.m_dctBOSBarManager["Items"] as Dictionary;
            Dictionary subItem = items[subitemname] as Dictionary;
            if (subItem == null)
            {
                return false;
            }
            Vector vector = (Vector)subItem["Items"];
            Enu_BarItemStyle style = (Enu_BarItemStyle)subItem["Style"];
            if (vector == null)
            {
                return false;
            }
            for (int j = 0; j < baritemnames.Length; j++)
            {
                string barItemName = baritemnames[j];
                Dictionary dctItem = items[barItemName] as Dictionary;
                if (dctItem != null)
                {
                    // Only items actually in this container are removed and announced; an item
                    // linked elsewhere is left alone.
                    if (vector.Contains(dctItem))
                    {
                        vector.Remove(dctItem);
                        this.RemoveBarItemParent(dctItem, subitemname);
                        if (style == Enu_BarItemStyle.ToolBar)
                        {
                            if (this.m_BarRemoveLink != null)
                            {
                                this.m_BarRemoveLink(this, new BarRemoveLinkEventArgs(subitemname, barItemName));
                            }
                        }
                        else if (this.m_SubItemRemoveLink != null)
                        {
                            this.m_SubItemRemoveLink(this, new SubItemRemoveLinkEventArgs(subitemname, barItemName));
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the parent name to the item's Parents unless it is already there (case ignored), so
        /// linking twice under the same parent records it once. Creates Parents when missing.
        /// Returns false only for a null item.
        /// </summary>
        private bool RecordBarItemParent(Dictionary dctBarItem, string strParentName)
        {
            if (dctBarItem == null)
            {
                return false;
            }
            Vector vector = dctBarItem.GetValue("Parents", null) as Vector;
            if (vector == null)
            {
                vector = new Vector();
                dctBarItem["Parents"] = vector;
            }
            foreach (string parentName in vector)
            {
                if (parentName.ToUpper() == strParentName.ToUpper())
                {
                    return true;
                }
            }
            vector.Add(strParentName);
            return true;
        }

        /// <summary>
        /// Removes the first matching parent name, case ignored. Returning right after RemoveAt
        /// keeps the enumerator from being used after the change. Returns false when the item is
        /// null or the name is not listed.
        /// </summary>
        private bool RemoveBarItemParent(Dictionary dctBarItem, string parentName)
        {
            if (dctBarItem == null)
            {
                return false;
            }
            Vector vector = dctBarItem.GetValue("Parents", null) as Vector;
            if (vector != null)
            {
                int index = 0;
                foreach (string name in vector)
                {
                    if (name.ToUpper() == parentName.ToUpper())
                    {
                        vector.RemoveAt(index);
                        return true;
                    }
                    index++;
                }
            }
            return false;
        }

        /// <summary>
        /// Empties Items and SubItems in place and clears the main menu and status bar names. It
        /// raises no events, so a view listening to this instance is not told. Code holding the map
        /// from Items() sees it emptied, because the same object is cleared.
        /// </summary>
        public void RemoveAll()
        {
            if (this.m_dctBOSBarManager == null)
            {
                this.m_dctBOSBarManager = new Dictionary();
            }
            Dictionary items = this.m_dctBOSBarManager["Items"] as Dictionary;
            Vector vector = this.m_dctBOSBarManager["SubItems"] as Vector;
            if (items != null)
            {
                items.Clear();
            }
            else
            {
                this.m_dctBOSBarManager["Items"] = new Dictionary();
            }
            if (vector != null)
            {
                vector.Clear();
            }
            else
            {
                this.m_dctBOSBarManager["SubItems"] = new Vector();
            }
            this.m_MainMenu = "";
            this.m_StatusBar = "";
        }

        /// <summary>
        /// Forwards a click from the view to the OnBarItemClick handlers with the original sender,
        /// unless the arguments are already marked Cancel.
        /// </summary>
        public void RaiseBarItemClick(object sender, BarItemClickEventArgs e)
        {
            if ((e.Cancel == false) && (this.m_BarItemClick != null))
            {
                this.m_BarItemClick(sender, e);
            }
        }

        /// <summary>
        /// Returns the live Items map itself, so changes made through it bypass the events.
        /// </summary>
        public Dictionary Items()
        {
            if (m_dctBOSBarManager != null)
            {
                return m_dctBOSBarManager["Items"] as Dictionary;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the root store or the Items map is missing.
        /// </summary>
        public Dictionary Items(string baritemname)
        {
            if (this.m_dctBOSBarManager == null)
            {
                return null;
            }
            Dictionary dictionary = this.m_dctBOSBarManager["Items"] as Dictionary;
            if (dictionary == null)
            {
                return null;
            }
            return (dictionary[baritemname] as Dictionary);
        }

        /// <summary>
        /// Reads a value from the item's dictionary by the property's enum name. Parents maps to
        /// the Parents vector and Children to the Items vector of linked children; every other
        /// property uses its own name as the key, so Visible reads "Visible". A missing item gives
        /// null.
        /// </summary>
        public object GetBarItemProperty(string baritemname, Enu_BarItemProperty propertyname)
        {
            Dictionary items = this.m_dctBOSBarManager["Items"] as Dictionary;
            Dictionary barItem = items[baritemname] as Dictionary;
            if (barItem == null)
            {
                return null;
            }
            string propertyKey;
            if ((propertyKey = propertyname.ToString().ToUpper()) != null)
            {
                if (!(propertyKey == "PARENTS"))
                {
                    if (propertyKey == "CHILDREN")
                    {
                        return barItem.GetValue("Items", null);
                    }
                }
                else
                {
                    return barItem.GetValue("Parents", null);
                }
            }
            return barItem.GetValue(propertyname.ToString(), null);
        }

        /// <summary>
        /// Writes the value under the enum name and then raises the property change event with the
        /// new value. There is no Children-to-Items remapping of the kind GetBarItemProperty does.
        /// A name with no item changes nothing and raises nothing.
        /// </summary>
        public void SetBarItemProperty(string baritemname, Enu_BarItemProperty propertyname, object propertyvalue)
        {
            Dictionary items = this.m_dctBOSBarManager["Items"] as Dictionary;
            Dictionary barItem = items[baritemname] as Dictionary;
            if (barItem != null)
            {
                barItem[propertyname.ToString()] = propertyvalue;
                if (this.m_BarItemPropertyChange != null)
                {
                    this.m_BarItemPropertyChange(this, new BarItemPropertyChangeEventArgs(baritemname, propertyname, propertyvalue));
                }
            }
        }

        /// <summary>
        /// Sets ToolShowDesc on each named item and then raises one change event with the toolbar
        /// name. The items are not checked to be on that toolbar, and names with no item are
        /// skipped. If the toolbar is not found, nothing changes.
        /// </summary>
        public void ShowHideToolBarDesc(string toolbarname, bool showdesction, params string[] baritemnames)
        {
            Dictionary items = this.m_dctBOSBarManager["Items"] as Dictionary;
            Dictionary toolBar = items[toolbarname] as Dictionary;
            if (toolBar != null)
            {
                for (int i = 0; i < baritemnames.Length; i++)
                {
                    Dictionary barItem = items[baritemnames[i]] as Dictionary;
                    if (barItem != null)
                    {
                        barItem["ToolShowDesc"] = showdesction;
                    }
                }
                if (this.m_ToolBarShowDescChange != null)
                {
                    this.m_ToolBarShowDescChange(toolbarname);
                }
            }
        }

        /// <summary>
        /// Hides each separator that has no visible item between it and the next separator or the
        /// end, and shows the others, working from the top-level bars down through nested
        /// containers. It writes Visible directly, so no property change event is raised. Only
        /// visible containers of style BarSubItem, ToolBar, PopupMenu or StatusBar are processed; a
        /// MainMenu bar in SubItems is skipped along with everything linked under it.
        /// </summary>
        public void ShowBarSeparator()
        {
            Vector vector = (Vector)this.m_dctBOSBarManager["SubItems"];
            if (vector != null)
            {
                foreach (Dictionary subItem in vector)
                {
                    // Visible is read with true as the default and converted with
                    // Convert.ToBoolean, so a container without the key counts as visible.
                    if (System.Convert.ToBoolean(subItem.GetValue("Visible", true)))
                    {
                        Vector children = (Vector)subItem["Items"];
                        if (children != null)
                        {
                            bool visibleItemSeen = false;
                            Enu_BarItemStyle style = (Enu_BarItemStyle)subItem["Style"];
                            switch (style)
                            {
                                case Enu_BarItemStyle.BarSubItem:
                                case Enu_BarItemStyle.ToolBar:
                                case Enu_BarItemStyle.PopupMenu:
                                case Enu_BarItemStyle.StatusBar:
                                    // Walking backwards lets visibleItemSeen answer, at each
                                    // separator, whether something visible follows it. For A,
                                    // sep1, B hidden, sep2, C visible: C sets the flag, sep2 is
                                    // shown and resets it, B leaves it false, so sep1 is hidden. A
                                    // trailing separator is always hidden.
                                    for (int i = children.Count - 1; i >= 0; i--)
                                    {
                                        Dictionary child = children[i] as Dictionary;
                                        if (((Enu_BarItemStyle)child["Style"]) == Enu_BarItemStyle.Separator)
                                        {
                                            child["Visible"] = visibleItemSeen;
                                            visibleItemSeen = false;
                                        }
                                        else
                                        {
                                            visibleItemSeen = visibleItemSeen || ((bool)child["Visible"]);
                                        }
                                        // Each child is passed on, so its own links get the same
                                        // pass if it is a visible container.
                                        this.ShowBarSeparator(child);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the separator pass to one container and its descendants. A hidden container is
        /// skipped along with everything under it.
        /// </summary>
        private void ShowBarSeparator(Dictionary dctSubItem)
        {
            if (System.Convert.ToBoolean(dctSubItem.GetValue("Visible", true)))
            {
                Vector vector = (Vector)dctSubItem["Items"];
                if (vector != null)
                {
                    bool visibleItemSeen = false;
                    Enu_BarItemStyle style = (Enu_BarItemStyle)dctSubItem["Style"];
                    switch (style)
                    {
                        case Enu_BarItemStyle.BarSubItem:
                        case Enu_BarItemStyle.ToolBar:
                        case Enu_BarItemStyle.PopupMenu:
                        case Enu_BarItemStyle.StatusBar:
                            // This is the same backward pass as in ShowBarSeparator(): visibleItemSeen
                            // records whether any visible item has been seen since the last
                            // separator. The call then recurses, so nested sub menus are handled
                            // as well.
                            for (int i = vector.Count - 1; i >= 0; i--)
                            {
                                Dictionary dictionary = vector[i] as Dictionary;
                                if (((Enu_BarItemStyle)dictionary["Style"]) == Enu_BarItemStyle.Separator)
                                {
                                    dictionary["Visible"] = visibleItemSeen;
                                    visibleItemSeen = false;
                                }
                                else
                                {
                                    visibleItemSeen = visibleItemSeen || ((bool)dictionary["Visible"]);
                                }
                                this.ShowBarSeparator(dictionary);
                            }
                            break;
                    }
                }
            }
        }

        // Properties

        public Dictionary dctBOSBarManager
        {
            // Exposes the root store itself, so callers can read or change Items and SubItems
            // without raising events.
            get
            {
                return this.m_dctBOSBarManager;
            }
        }

        /// <summary>
        /// Counts only the top-level bars in SubItems with ToolBar style; toolbars that exist only
        /// in Items are not counted.
        /// </summary>
        public int ToolBarCount
        {
            get
            {
                int count = 0;
                Vector vector = (Vector)this.m_dctBOSBarManager["SubItems"];
                if (vector != null)
                {
                    foreach (Dictionary dictionary in vector)
                    {
                        Enu_BarItemStyle style = (Enu_BarItemStyle)dictionary["Style"];
                        if (style == Enu_BarItemStyle.ToolBar)
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
        }


        // Events
        public event BarItemClickEventHandle OnBarItemClick
        {
            // Lock-free add: it reads the current delegate, combines it with the new handler, and
            // swaps the result in with Interlocked.CompareExchange only if the field still holds
            // what was read. If another thread changed the field meanwhile, the loop retries with
            // the newer value. Every accessor below follows the same pattern.
            add
            {
                BarItemClickEventHandle previous;
                BarItemClickEventHandle current = this.m_BarItemClick;
                do
                {
                    previous = current;
                    BarItemClickEventHandle combined = (BarItemClickEventHandle)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<BarItemClickEventHandle>(ref this.m_BarItemClick, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            // Same loop with Delegate.Remove. Removing a handler that was never added leaves the
            // delegate unchanged.
            remove
            {
                BarItemClickEventHandle previous;
                BarItemClickEventHandle current = this.m_BarItemClick;
                do
                {
                    previous = current;
                    BarItemClickEventHandle combined = (BarItemClickEventHandle)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<BarItemClickEventHandle>(ref this.m_BarItemClick, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Raised by SetBarItemProperty after the value is stored in the item's dictionary.
        /// </summary>
        public event BarItemPropertyChangeHandler OnBarItemPropertyChange
        {
            add
            {
                BarItemPropertyChangeHandler previous;
                BarItemPropertyChangeHandler current = this.m_BarItemPropertyChange;
                do
                {
                    previous = current;
                    BarItemPropertyChangeHandler combined = (BarItemPropertyChangeHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<BarItemPropertyChangeHandler>(ref this.m_BarItemPropertyChange, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                BarItemPropertyChangeHandler previous;
                BarItemPropertyChangeHandler current = this.m_BarItemPropertyChange;
                do
                {
                    previous = current;
                    BarItemPropertyChangeHandler combined = (BarItemPropertyChangeHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<BarItemPropertyChangeHandler>(ref this.m_BarItemPropertyChange, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Raised by the AddBarItem overloads, AddOtherToolBarItem and AddTopBar once the item is
        /// in Items.
        /// </summary>
        public event AddBarItemEventHandle OnAddBarItem
        {
            add
            {
                AddBarItemEventHandle previous;
                AddBarItemEventHandle current = this.m_AddBarItem;
                do
                {
                    previous = current;
                    AddBarItemEventHandle combined = (AddBarItemEventHandle)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<AddBarItemEventHandle>(ref this.m_AddBarItem, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                AddBarItemEventHandle previous;
                AddBarItemEventHandle current = this.m_AddBarItem;
                do
                {
                    previous = current;
                    AddBarItemEventHandle combined = (AddBarItemEventHandle)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<AddBarItemEventHandle>(ref this.m_AddBarItem, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Raised by RemoveBarItem after the item has left Items; RemoveAll does not raise it.
        /// </summary>
        public event RemoveBarItemEventHandle OnRemoveBarItem
        {
            add
            {
                RemoveBarItemEventHandle previous;
                RemoveBarItemEventHandle current = this.m_RemoveBarItem;
                do
                {
                    previous = current;
                    RemoveBarItemEventHandle combined = (RemoveBarItemEventHandle)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<RemoveBarItemEventHandle>(ref this.m_RemoveBarItem, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                RemoveBarItemEventHandle previous;
                RemoveBarItemEventHandle current = this.m_RemoveBarItem;
                do
                {
                    previous = current;
                    RemoveBarItemEventHandle combined = (RemoveBarItemEventHandle)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<RemoveBarItemEventHandle>(ref this.m_RemoveBarItem, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Raised by AddBarItemLinks for each item linked into a ToolBar-style container.
        /// </summary>
        public event BarAddLinkEventHandle OnBarAddLink
        {
            add
            {
                BarAddLinkEventHandle previous;
                BarAddLinkEventHandle current = this.m_BarAddLink;
                do
                {
                    previous = current;
                    BarAddLinkEventHandle combined = (BarAddLinkEventHandle)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<BarAddLinkEventHandle>(ref this.m_BarAddLink, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                BarAddLinkEventHandle previous;
                BarAddLinkEventHandle current = this.m_BarAddLink;
                do
                {
                    previous = current;
                    BarAddLinkEventHandle combined = (BarAddLinkEventHandle)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<BarAddLinkEventHandle>(ref this.m_BarAddLink, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Raised by AddBarItemLinks for items linked into any container style other than ToolBar.
        /// </summary>
        public event SubItemAddLinkEventHandle OnSubItemAddLink
        {
            add
            {
                SubItemAddLinkEventHandle previous;
                SubItemAddLinkEventHandle current = this.m_SubItemAddLink;
                do
                {
                    previous = current;
                    SubItemAddLinkEventHandle combined = (SubItemAddLinkEventHandle)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<SubItemAddLinkEventHandle>(ref this.m_SubItemAddLink, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                SubItemAddLinkEventHandle previous;
                SubItemAddLinkEventHandle current = this.m_SubItemAddLink;
                do
                {
                    previous = current;
                    SubItemAddLinkEventHandle combined = (SubItemAddLinkEventHandle)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<SubItemAddLinkEventHandle>(ref this.m_SubItemAddLink, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Raised by RemoveBarItemLinks for each item taken off a ToolBar-style container.
        /// </summary>
        public event BarRemoveLinkEventHandle OnBarRemoveLink
        {
            add
            {
                BarRemoveLinkEventHandle previous;
                BarRemoveLinkEventHandle current = this.m_BarRemoveLink;
                do
                {
                    previous = current;
                    BarRemoveLinkEventHandle combined = (BarRemoveLinkEventHandle)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<BarRemoveLinkEventHandle>(ref this.m_BarRemoveLink, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                BarRemoveLinkEventHandle previous;
                BarRemoveLinkEventHandle current = this.m_BarRemoveLink;
                do
                {
                    previous = current;
                    BarRemoveLinkEventHandle combined = (BarRemoveLinkEventHandle)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<BarRemoveLinkEventHandle>(ref this.m_BarRemoveLink, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Raised by RemoveBarItemLinks for each item taken off any container style other than
        /// ToolBar.
        /// </summary>
        public event SubItemRemoveLinkEventHandle OnSubItemRemoveLink
        {
            add
            {
                SubItemRemoveLinkEventHandle previous;
                SubItemRemoveLinkEventHandle current = this.m_SubItemRemoveLink;
                do
                {
                    previous = current;
                    SubItemRemoveLinkEventHandle combined = (SubItemRemoveLinkEventHandle)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<SubItemRemoveLinkEventHandle>(ref this.m_SubItemRemoveLink, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                SubItemRemoveLinkEventHandle previous;
                SubItemRemoveLinkEventHandle current = this.m_SubItemRemoveLink;
                do
                {
                    previous = current;
                    SubItemRemoveLinkEventHandle combined = (SubItemRemoveLinkEventHandle)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<SubItemRemoveLinkEventHandle>(ref this.m_SubItemRemoveLink, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Raised once per ShowHideToolBarDesc call with only the toolbar name, so handlers read
        /// ToolShowDesc from the items themselves.
        /// </summary>
        public event ToolBarShowDescChangeHandle OnToolBarShowDescChange
        {
            add
            {
                ToolBarShowDescChangeHandle previous;
                ToolBarShowDescChangeHandle current = this.m_ToolBarShowDescChange;
                do
                {
                    previous = current;
                    ToolBarShowDescChangeHandle combined = (ToolBarShowDescChangeHandle)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<ToolBarShowDescChangeHandle>(ref this.m_ToolBarShowDescChange, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                ToolBarShowDescChangeHandle previous;
                ToolBarShowDescChangeHandle current = this.m_ToolBarShowDescChange;
                do
                {
                    previous = current;
                    ToolBarShowDescChangeHandle combined = (ToolBarShowDescChangeHandle)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<ToolBarShowDescChangeHandle>(ref this.m_ToolBarShowDescChange, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }
    }
}
