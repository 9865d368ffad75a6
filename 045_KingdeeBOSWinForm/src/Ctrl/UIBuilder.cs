/*
 * Builds a running WinForms form from layout metadata: it creates one control per layout
 * appearance, attaches each to its container, and then fixes their stacking order. The constructor
 * first builds the optional menu bar above the host panel. AddControls then makes three passes in
 * a fixed order: create every control, parent them, and apply z-order. Parenting looks up
 * containers in the shared controls dictionary, and z-order needs each control's Parent, so each
 * pass depends on the one before it. Head entities produce no control of their own; their nested
 * layouts are walked recursively in every pass. mapRows and mapColumns keep grid rows and columns
 * by upper-cased field key for the row and column editing methods.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid.Rows;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.CommonFilter;
using Kingdee.BOS.WinForm.Ctrl.MobileCtrl;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class UIBuilder
    {
        /// <summary>
        /// Layout metadata. The constructor reads it to build the menu, so setLayoutInfo afterwards
        /// changes only what later AddControls and proxy-field lookups see.
        /// </summary>
        private LayoutInfo layoutInfo;
        /// <summary>
        /// Host panel. Appearances whose container key matches no registered control are added
        /// here. Its Top is shifted by the menu height, and its Parent receives the menu bar.
        /// </summary>
        private Control panel;
        /// <summary>
        /// Created controls keyed by the appearance key in upper case. Split-container panels and
        /// tab pages are also registered here under their own upper-cased names, so they can act as
        /// parents.
        /// </summary>
        private Dictionary<string, Control> controls;
        private BusinessInfo businessInfo;
        /// <summary>
        /// EditorRow objects keyed by upper-cased field key. InsertNewRow adds them, and GetRow,
        /// RemoveRow and SetControlKey read or remove them.
        /// </summary>
        private Dictionary<string, object> mapRows;
        /// <summary>
        /// GridColumn objects keyed by upper-cased field key. The same dictionary is handed to
        /// every KDTable through LoadColumnKeyMap, and the column methods read and modify it.
        /// </summary>
        private Dictionary<string, object> mapColumns;
        private DevExpress.XtraBars.BarManager barMenu;
        /// <summary>
        /// Optional panel that receives sub-head entity controls instead of their declared
        /// container. It is null when the three-argument constructor is used.
        /// </summary>
        private Control _noVisiblePanel;

        public bool IsMobileForm { get; set; }

        public List<KDTable> Tables { get; set; }

        public List<KDPropertyGridExt> PropertyGrids { get; set; }

        public DevExpress.XtraBars.BarManager BarMenu
        {
            get { return barMenu; }
        }

        public LayoutInfo getLayoutInfo()
        {
            return layoutInfo;
        }

        public void setLayoutInfo(LayoutInfo layoutInfo)
        {
            this.layoutInfo = layoutInfo;
        }

        public BusinessInfo getBusinessInfo()
        {
            return businessInfo;
        }

        public void setBusinessInfo(BusinessInfo businessInfo)
        {
            this.businessInfo = businessInfo;
        }

        /// <summary>
        /// 替换已经Add到panel中的control
        /// </summary>
        public void SetControlKey(string newKey, string oldKey)
        {
            ///仅关键词key，controls和map中的额key相同的前段下可以这么做
            if (this.controls.ContainsKey(oldKey))
            {
                // Only the first dictionary containing oldKey is updated, checked in the order
                // controls, then rows, then columns; if none contains it, nothing changes. Keys
                // are not upper-cased here, so callers must pass the stored form. Dictionary.Add
                // throws if newKey is already present. Only a control also gets its Name changed.
                Control ctl = controls[oldKey];
                controls.Remove(oldKey);
                controls.Add(newKey, ctl);
                ctl.Name = newKey;
            }
            else if (mapRows.ContainsKey(oldKey))
            {
                object o = mapRows[oldKey];
                mapRows.Remove(oldKey);
                mapRows.Add(newKey, o);
            }
            else if (mapColumns.ContainsKey(oldKey))
            {
                object o = mapColumns[oldKey];
                mapColumns.Remove(oldKey);
                mapColumns.Add(newKey, o);
            }
        }
        /// <summary>
        /// Passes a null hidden panel, so sub-head entities are parented like any other control.
        /// </summary>
        public UIBuilder(LayoutInfo layoutInfo, Control panel, BusinessInfo businessInfo)
            : this(layoutInfo, panel, null, businessInfo)
        {

        }
        public UIBuilder(LayoutInfo layoutInfo, Control panel, Control noVisiblePanel, BusinessInfo businessInfo)
        {
            this.panel = panel;
            this._noVisiblePanel = noVisiblePanel;
            this.layoutInfo = layoutInfo;
            this.businessInfo = businessInfo;
            Tables = new List<KDTable>();
            PropertyGrids = new List<KDPropertyGridExt>();
            // layoutInfo must be assigned before this line. When the form shows a menu,
            // ShowDesignerMenu also uses panel.Parent, so the panel must already have a parent.
            // Passing false leaves the host height untouched.
            FormAppearance formAppearance = this.layoutInfo.GetFormAppearance();
            ShowDesignerMenu(formAppearance, false);
            controls = new Dictionary<string, Control>();
            mapColumns = new Dictionary<string, object>();
            mapRows = new Dictionary<string, object>();
            // Registration runs before any AddControl call, which relies on the factory knowing
            // the default control types.
            KDControlFactory.RegisterDefaultControlType();
            IsMobileForm = false;
        }

        public void ShowDesignerMenu(FormAppearance form, bool changeHeight)
        {
            // 新增菜单高度变量
            const int TOP_BASE = 27;
            // A menu is built only when ShowMenu is exactly 1 and a menu definition exists; in
            // every other case the panel sits at the top.
            if (form.ShowMenu == 1 && form.Menu != null)
            {
                // A second call reuses the existing bar manager and clears its bars, so items are
                // not duplicated.
                if (barMenu == null)
                {
                    barMenu = new DevExpress.XtraBars.BarManager();
                }
                else
                {
                    barMenu.Bars.Clear();
                }
                barMenu.Form = panel.Parent;
                BarDataManager barManager = form.Menu;
                Dictionary<string, BarItem> headCollection = barManager.GetTopLevelBarItems();
                BOSBarManagerData data = new BOSBarManagerData();
                // Each top-level item becomes a sub item, and its whole child tree is then added
                // recursively beneath it.
                foreach (BarItem item in headCollection.Values)
                {
                    Enu_BarItemStyle style = GetBarItemStyle(item.Style);
                    data.AddSubItem(item.Name, item.Caption, style);
                    UIBuilder.CreateSubBarItem(data, item);
                }
                barMenu.BeginInit();
                new BOSBarManagerCtl(barMenu, data);
                barMenu.EndInit();
                // Example: form height 400 with the panel at Top 0 gives a parent height of 427,
                // and the panel then moves to 27. If the panel is already at 27 the height is left
                // alone, so calling again does not keep growing the parent.
                if (changeHeight && panel.Top < TOP_BASE)
                {
                    panel.Parent.Height = (int)form.Height + TOP_BASE;
                }
                panel.Top = TOP_BASE;
            }
            else
            {
                // Example: changeHeight true, a menu defined but ShowMenu not 1, form height 400
                // gives a parent height of 373.
                panel.Top = 0;
                if (changeHeight && form.Menu != null)
                    panel.Parent.Height = (int)form.Height - TOP_BASE;
            }
        }

        /// <summary>
        /// 作逆转,将内部对象转换成公共对象
        /// </summary>
        public static Enu_BarItemStyle GetBarItemStyle(EnumBarItemStyle barItemStyle)
        {
            // Unmatched values fall back to MainMenu. Most values map by the same name;
            // MDIChildSubMenu, BarTextFieldItem and Seperator map to differently named targets.
            Enu_BarItemStyle style = Enu_BarItemStyle.MainMenu;
            switch (barItemStyle)
            {
                case EnumBarItemStyle.BarButtonItem:
                    style = Enu_BarItemStyle.BarButtonItem;
                    break;
                case EnumBarItemStyle.BarSubItem:
                    style = Enu_BarItemStyle.BarSubItem;
                    break;
                case EnumBarItemStyle.BarCheckItem:
                    style = Enu_BarItemStyle.BarCheckItem;
                    break;
                case EnumBarItemStyle.BarComboxItem:
                    style = Enu_BarItemStyle.BarComboxItem;
                    break;
                case EnumBarItemStyle.BarDropDownButtonItem:
                    style = Enu_BarItemStyle.BarDropDownButtonItem;
                    break;
                case EnumBarItemStyle.BarSubDropDownButtonItem:
                    style = Enu_BarItemStyle.BarSubDropDownButtonItem;
                    break;
                case EnumBarItemStyle.PopupMenu:
                    style = Enu_BarItemStyle.PopupMenu;
                    break;
                case EnumBarItemStyle.MainMenu:
                    style = Enu_BarItemStyle.MainMenu;
                    break;
                case EnumBarItemStyle.StatusBar:
                    style = Enu_BarItemStyle.StatusBar;
                    break;
                case EnumBarItemStyle.ToolBar:
                    style = Enu_BarItemStyle.ToolBar;
                    break;
                case EnumBarItemStyle.MDIChildSubMenu:
                    style = Enu_BarItemStyle.MDIChildSubItem;
                    break;
                case EnumBarItemStyle.BarTextFieldItem:
                    style = Enu_BarItemStyle.BarTextBoxItem;
                    break;
                case EnumBarItemStyle.BarSplitButton:
                    style = Enu_BarItemStyle.BarSplitButton;
                    break;
                case EnumBarItemStyle.Seperator:
                    style = Enu_BarItemStyle.Separator;
                    break;
                default:
                    break;
            }
            return style;
        }

        public static void CreateSubBarItem(BOSBarManagerData bardata, BarItem subItem)
        {
            // A null child list ends the recursion for this branch.
            List<BarItem> children = subItem.GetChildren();
            if (null == children) return;
            string[] keys = new string[children.Count];
            int index = 0;
            // Children are sorted before they are added, so the links follow BarItemComparer
            // order.
            children.Sort(new BarItemComparer());
            foreach (BarItem o in children)
            {
                // Null ImageKey and Shortcut are replaced with empty strings on the item itself
                // before it is added.
                if (o.ImageKey == null)
                {
                    o.ImageKey = "";
                }
                if (o.Shortcut == null)
                {
                    o.Shortcut = "";
                }
                // Any nonzero Enabled or Visible value counts as true, while Checked is true only
                // when it is exactly 1.
                bardata.AddBarItem(o.Name, o.Caption, o.Description, o.ToolTip, GetBarItemStyle(o.Style), o.ImageKey, o.Shortcut, o.Enabled == 0 ? false : true, o.Visible == 0 ? false : true, o.Checked == 1 ? true : false, o.IsBeginGroup);
                keys[index] = o.Name;
                index++;
                // Depth-first order: a child's descendants and their links are added before this
                // item's own links.
                CreateSubBarItem(bardata, o);
            }
            // keys has one slot per child, so links are added only when the item has at least one
            // child.
            if (keys.Count() > 0)
            {
                bardata.AddBarItemLinks(subItem.Name, keys);
            }
        }

        /// <summary>
        /// Copied into each control's JSON as "IsRuntime", so it must be set before AddControls.
        /// </summary>
        public bool IsRuntime { get; set; }

        public void AddControls()
        {
            AddControls(layoutInfo);
            SetParents(layoutInfo);
            //SetZorder
            SetZorderIndexs(layoutInfo);
        }
        public Control GetControl(string key)
        {
            // Lookup upper-cases the key, so it ignores case; a missing key returns null, and a
            // null key throws.
            if (controls.ContainsKey(key.ToUpper()))
                return controls[key.ToUpper()];
            return null;
        }
        private void AddControls(LayoutInfo layoutInfo)
        {
            foreach (ControlAppearance control in layoutInfo.Controls)
            {
                AddControl(control);
            }
        }

        private int tabIndex;

        private int GetNextTabIndex()
        {
            // Pre-increment: the first call returns 1.
            return ++tabIndex;
        }

        public Control AddControl(ControlAppearance ctl)
        {
            Control com = null;
            // Head entities that are not single-row get no control; only their nested layout is
            // built, and null is returned.
            if (ctl is HeadEntityAppearance && !(ctl is SingleRowEntityAppearance))
            {
                LayoutInfo layoutInfo = (ctl as EntityAppearance).Layoutinfo;
                AddControls(layoutInfo);
            }
            else
            {
                JSONObject oJson = null;
                if (ctl is ProxyFieldAppearance)
                {
                    // The controlling field is resolved from the builder's top-level layoutInfo,
                    // not from a nested entity layout.
                    ProxyFieldAppearance proxyField = (ProxyFieldAppearance)ctl;
                    (ctl as ProxyFieldAppearance).
                        ControlFieldAppearance = this.layoutInfo.GetFieldAppearance(proxyField.Field.ControlFieldKey);
                }
                if (ctl is IMenuSurport)
                {
                    IMenuSurport menuSurportCtl = ctl as IMenuSurport;
                    // Menu-supporting controls also carry their menu definition in the JSON under
                    // "BarDataManager".
                    oJson = ctl.CreateControl(true);
                    (oJson as Dictionary<string, Object>)["BarDataManager"] = menuSurportCtl.Menu;
                }
                else
                {
                    oJson = ctl.CreateControl(true);
                }
                // If the appearance yields no JSON, no control is created or registered, and null
                // is returned.
                if (oJson != null)
                {
                    (oJson as Dictionary<string, Object>)["IsRuntime"] = this.IsRuntime;
                    oJson.Put("IsMobileForm", IsMobileForm);

                    com = KDControlFactory.GetInstance().CreateControl(oJson);
                    //设置新建控件的本地化
                    (com as IKDControl).LocalText = ctl.Caption;
                    // When two appearances share a key, the first one registered keeps the
                    // dictionary entry, but the second control is still created and returned.
                    if (!controls.ContainsKey(ctl.Key.ToUpper()))
                    {
                        controls.Add(ctl.Key.ToUpper(), com);
                    }
                    //设置新建控件的Tab顺序
                    com.TabIndex = ctl.Tabindex;
                    if (ctl is TabControlAppearance)
                    {
                        SetTab(com as KDTabbedPane, (TabControlAppearance)ctl);
                    }
                    if (com is KDSplitContainer)
                    {
                        KDSplitContainer ctr = (KDSplitContainer)com;
                        // Dictionary.Add throws if a panel name is already registered.
                        controls.Add(ctr.Panel1.Name.ToUpper(), ctr.Panel1);
                        controls.Add(ctr.Panel2.Name.ToUpper(), ctr.Panel2);
                    }
                    if (com is KDTable)
                    {
                        (com as KDTable).LoadColumnKeyMap(mapColumns);
                        // Kept in Tables so callers can reach every grid built from the layout.
                        Tables.Add(com as KDTable);
                    }
                    if (com is KDWorkButton && ctl is ButtonAppearance)
                    {
                        if (!string.IsNullOrEmpty((ctl as ButtonAppearance).ImageKey))
                        {
                            ((KDWorkButton)com).Image = ResManager.LoadImage((ctl as ButtonAppearance).ImageKey);
                        }
                    }
                    // Sub-head entities, unlike head entities, get their own control and then
                    // their nested controls.
                    if (ctl is SubHeadEntityAppearance)
                    {
                        LayoutInfo layoutInfo = (ctl as EntityAppearance).Layoutinfo;
                        AddControls(layoutInfo);
                    }
                    if (com is ConditionPanel)
                    {
                        (com as ConditionPanel).SetFilterGridAppearance(ctl as FilterGridAppearance);
                    }
                    if (com is KDPropertyGridExt)
                    {
                        // The appearance is stored in Tag so the property grid can be traced back
                        // to its metadata.
                        com.Tag = ctl;
                        PropertyGrids.Add(com as KDPropertyGridExt);
                    }
                    // These three mobile entity types are matched by type name and behave like
                    // sub-head entities: their own control plus their nested layout.
                    if (ctl.GetType().Name == "MobileListViewEntityAppearance" ||
                        ctl.GetType().Name == "MobileGridListEntityAppearance" ||
                        ctl.GetType().Name == "MobileProxyEntryEntityAppearance"
                    )
                    {
                        LayoutInfo layoutInfo = (ctl as EntityAppearance).Layoutinfo;
                        AddControls(layoutInfo);
                    }

                    if (IsMobileForm && !(com is KDFlowLayoutPanel))
                    {
                        // On mobile forms every control except flow layout panels gets zero
                        // margins.
                        com.Margin = new Padding(0, 0, 0, 0);
                    }
                }
            }
            return com;
        }

        public void RemoveControl(string key)
        {
            // The control is only dropped from the lookup; it stays in its parent and is not
            // disposed.
            if (controls.ContainsKey(key.ToUpper()))
                controls.Remove(key.ToUpper());
        }

        public void CreateNewRow(KDPropertyGridExt table, FieldAppearance fldCtl)
        {
            // The field's Tabindex becomes the zero-based position of the new property. Example: a
            // grid with 3 properties gives the field Tabindex 3. No entry is recorded in mapRows.
            int c = table.PropertyCount;
            table.AddProperty(fldCtl.Key, fldCtl.Caption, fldCtl.Key);
            fldCtl.Tabindex = c;
        }

        public void InsertNewRow(KDVTable table, FieldAppearance fldCtl)
        {
            int ct = table.Rows.Count;
            EditorRow newRow = new EditorRow();
            // The row is placed at the field's Tabindex. mapRows.Add below throws if the key is
            // already mapped.
            table.Rows.Insert(newRow, fldCtl.Tabindex);
            newRow.Name = fldCtl.Key.ToUpper();
            newRow.Properties.Caption = fldCtl.Caption;
            mapRows.Add(fldCtl.Key.ToUpper(), newRow);
        }

        public void RemoveRow(KDVTable table, FieldAppearance fldCtl)
        {
            string key = fldCtl.Key.ToUpper();
            int ct = table.Rows.Count;
            // The row is found by its upper-cased name, matching the name InsertNewRow gives it.
            EditorRow newRow = (EditorRow)table.Rows[key];
            table.Rows.Remove(newRow);
            mapRows.Remove(key);
        }
        public void RemoveRow(KDPropertyGridExt table, FieldAppearance fldCtl)
        {
            string key = fldCtl.Key.ToUpper();
            int ct = table.PropertyGrid.Rows.Count;
            EditorRow newRow;
            // The upper-cased name is tried first, then the key as given; if neither exists, the
            // method returns without changing anything. mapRows is not touched.
            if (table.PropertyGrid.Rows[key] != null)
            {
                newRow = (EditorRow)table.PropertyGrid.Rows[key];
            }
            else
            {
                newRow = (EditorRow)table.PropertyGrid.Rows[fldCtl.Key];
            }
            if (newRow == null)
            {
                return;
            }
            table.PropertyGrid.Rows.Remove(newRow);
        }

        /// <summary>
        /// 获取已产生的行对象
        /// </summary>
        public EditorRow GetRow(string key)
        {
            object row = null;
            mapRows.TryGetValue(key.ToUpper(), out row);
            return row as EditorRow;
        }


        /// <summary>
        /// 获取已产生的列对象
        /// </summary>
        public GridColumn GetColumn(string key)
        {
            object column = null;
            mapColumns.TryGetValue(key.ToUpper(), out column);
            return column as GridColumn;
        }


        public void CreateNewColumn(KDTable table, FieldAppearance fldCtl)
        {

            GridView gridView = table.MainView as GridView;
            GridColumn columnNode = null;
            // Only bill-visible fields get a column, but Tabindex is reset in both cases. Example:
            // 5 columns and a visible field gives Tabindex 6; an invisible field gives 5.
            if (fldCtl.IsBillVisible())
            {
                columnNode = new GridColumn();
                gridView.Columns.Add(columnNode);
                columnNode.Caption = fldCtl.Caption;
                columnNode.Name = fldCtl.Key.ToUpper();
                columnNode.Width = (int)fldCtl.Width;
                columnNode.Visible = true;
                // An existing map entry for the key is replaced, so a repeat call leaves the map
                // pointing at the newest column.
                if (mapColumns.ContainsKey(fldCtl.Key.ToUpper()))
                    mapColumns.Remove(fldCtl.Key.ToUpper());
                mapColumns.Add(fldCtl.Key.ToUpper(), columnNode);
            }
            fldCtl.Tabindex = gridView.Columns.Count;
        }


        public void InsertNewColumn(KDTable table, FieldAppearance fldCtl)
        {
            GridView gridView = table.MainView as GridView;
            GridColumn columnNode = null;
            if (fldCtl.IsBillVisible())
            {
                // The column is inserted at the field's current Tabindex, which is then
                // overwritten with the column count. Unlike CreateNewColumn, mapColumns.Add here
                // throws if the key is already mapped.
                columnNode = gridView.Columns.Insert(fldCtl.Tabindex);
                columnNode.Caption = fldCtl.Caption;
                columnNode.Name = fldCtl.Key.ToUpper();
                columnNode.Width = (int)fldCtl.Width;
                columnNode.Visible = true;
                mapColumns.Add(fldCtl.Key.ToUpper(), columnNode);
            }
            fldCtl.Tabindex = gridView.Columns.Count;
        }


        public void RemoveColumn(KDTable table, FieldAppearance fldCtl)
        {
            GridView gridView = table.MainView as GridView;
            // The column is found by its upper-cased name, which is how both column-creating
            // methods name it.
            GridColumn column = gridView.Columns.ColumnByName(fldCtl.Key.ToUpper());
            if (mapColumns.ContainsKey(fldCtl.Key.ToUpper()))
            {
                mapColumns.Remove(fldCtl.Key.ToUpper());
            }
            gridView.Columns.Remove(column);
        }




        #region private method
        private void SetParents(LayoutInfo layoutInfo)
        {
            foreach (ControlAppearance control in layoutInfo.Controls)
            {
                SetParent(control);
            }
        }

        private void SetZorderIndexs(LayoutInfo layoutInfo)
        {
            // On mobile forms controls are applied in ascending ZOrderIndex order. Each
            // SetChildIndex call shifts siblings, so application order affects the final stacking.
            if (IsMobileForm)
            {
                var controlList = from objDic in layoutInfo.Controls
                                  orderby objDic.ZOrderIndex
                                  select objDic;
                List<ControlAppearance> list = controlList.ToList<ControlAppearance>();
                foreach (ControlAppearance control in list)
                {
                    SetZorderIndex(control);
                }
            }
            else
            {
                foreach (ControlAppearance control in layoutInfo.Controls)
                {
                    SetZorderIndex(control);
                }
            }
        }

        private void SetZorderIndex(ControlAppearance ctlInfo)
        {

            // Head and sub-head entities only recurse into their nested layout; no z-order is
            // applied to their own control.
            if (ctlInfo is EntityAppearance)
            {
                EntityAppearance ctl = (EntityAppearance)ctlInfo;
                if (ctl is HeadEntityAppearance || ctl is SubHeadEntityAppearance)
                {
                    SetZorderIndexs(ctl.Layoutinfo);
                    return;
                }
            }


            string fromKey = ctlInfo.Key.ToUpper();

            // The indexer throws if no control was registered under this key, so every other
            // appearance reaching here must have produced a control.
            Control control = controls[fromKey];
            // A ZOrderIndex of -1 leaves the current position as it is, and controls without a
            // parent are skipped.
            if (control.Parent != null && ctlInfo.ZOrderIndex != -1)
            {
                if (control.Parent.Controls.GetChildIndex(control) != ctlInfo.ZOrderIndex)
                {
                    control.Parent.Controls.SetChildIndex(control, ctlInfo.ZOrderIndex);
                }
            }


            if (ctlInfo.GetType().Name == "MobileListViewEntityAppearance" ||
                ctlInfo.GetType().Name == "MobileGridListEntityAppearance" ||
                ctlInfo.GetType().Name == "MobileProxyEntryEntityAppearance"
            )
            {
                LayoutInfo layoutInfo = (ctlInfo as EntityAppearance).Layoutinfo;
                SetZorderIndexs(layoutInfo);
            }
        }

        private void SetParent(ControlAppearance ctlInfo)
        {
            if (ctlInfo is EntityAppearance)
            {
                EntityAppearance ctl = (EntityAppearance)ctlInfo;
                // Head entities have no control, so only their children are parented. Sub-head
                // entities fall through and parent their own control as well.
                if (ctl is HeadEntityAppearance)
                {
                    SetParents(ctl.Layoutinfo);
                    return;
                }
                else if (ctl is SubHeadEntityAppearance)
                {
                    SetParents(ctl.Layoutinfo);
                }
            }


            string fromKey = ctlInfo.Key.ToUpper();
            ///分隔符改为半角抵消，跟分类字段统一
            string parenCtlKey = StringUtils.GetString(ctlInfo.Container, 1, ",").ToUpper();

            // Appearances that produced no control are skipped here.
            if (controls.ContainsKey(fromKey))
            {
                Control curCtl = controls[fromKey];
                Control parentControl = null;
                //如果控件key字段(子表数据)
                if (ctlInfo is SubHeadEntityAppearance && _noVisiblePanel != null)
                {
                    // The control is positioned before being added, so the hidden panel's child
                    // count does not yet include it.
                    parentControl = _noVisiblePanel;
                    SetNoVisibleControlPostion(curCtl);
                }
                else if (controls.ContainsKey(parenCtlKey))
                {
                    parentControl = controls[parenCtlKey];
                }
                else
                    parentControl = panel;
                // Containers that wrap an inner panel or list receive the child there rather than
                // in their own Controls collection.
                if (parentControl is KDContainer)
                {
                    ((KDContainer)parentControl).ContentPanel.Controls.Add(curCtl);
                }
                else if (parentControl is KDMobileListview)
                {
                    ((KDMobileListview)parentControl).ListView.Controls.Add(curCtl);
                }
                else if (parentControl is KDTableLayoutPanel)
                {
                    //将单元格坐标转化成行列位置
                    int rowIndex = int.Parse(StringUtils.GetString(ctlInfo.Container, 2, ","));
                    // int.Parse throws if either cell field is missing or not numeric.
                    int columnIndex = int.Parse(StringUtils.GetString(ctlInfo.Container, 3, ","));
                    // Docked to fill its cell.
                    curCtl.Dock = DockStyle.Fill;
                    ((KDTableLayoutPanel)parentControl).Controls.Add(curCtl, rowIndex, columnIndex);
                }
                else if (parentControl is DevExpress.XtraEditors.SplitGroupPanel)
                {
                    // The parent key's suffix chooses between the group and child panels of the
                    // expandable list view that owns the split panel. Any other key adds the
                    // control directly to the split panel.
                    if (parenCtlKey.EndsWith("~GroupPanel", StringComparison.OrdinalIgnoreCase))
                    {
                        ((KDMobileExpandableListView)parentControl.Parent).GetGroupPanel().Controls.Add(curCtl);
                    }
                    else if (parenCtlKey.EndsWith("~ChildPanel", StringComparison.OrdinalIgnoreCase))
                    {
                        ((KDMobileExpandableListView)parentControl.Parent).GetChildPanel().Controls.Add(curCtl);
                    }
                    else
                        parentControl.Controls.Add(curCtl);
                }
                else
                {
                    parentControl.Controls.Add(curCtl);
                }


                if (ctlInfo.GetType().Name == "MobileListViewEntityAppearance" ||
                    ctlInfo.GetType().Name == "MobileGridListEntityAppearance" ||
                    ctlInfo.GetType().Name == "MobileProxyEntryEntityAppearance"
                )
                {
                    // Children of mobile entity controls are parented after their container has
                    // itself been attached.
                    LayoutInfo layoutInfo = (ctlInfo as EntityAppearance).Layoutinfo;
                    SetParents(layoutInfo);
                }
            }
        }

        public void SetNoVisibleControlPostion(Control com)
        {
            // Controls are spaced 100 pixels apart horizontally. Example: with 2 controls already
            // present, the new one goes to Left 220; Top is always 20. The hidden panel must not
            // be null.
            int noVisibleColumn = _noVisiblePanel.Controls.Count * 100 + 20;
            int noVisibleRow = 20;
            com.Left = noVisibleColumn;
            com.Top = noVisibleRow;
        }

        private void SetTab(KDTabbedPane com, TabControlAppearance tabAppearance)
        {
            int tabPageCount = com.TabPages.Count;
            for (int i = 0; i < tabPageCount; i++)
            {
                // Tab pages are registered under their upper-cased names, and an existing entry
                // with that name is overwritten.
                controls[com.TabPages[i].Name.ToUpper()] = com.TabPages[i];
                //find tabAppearance contains com.TabPages[i]
                TabPageAppearance tabPage = tabAppearance.TabPages.FirstOrDefault(a =>
                    StringUtils.EqualsIgnoreCase(a.Key, com.TabPages[i].Name));
                // A page with no matching TabPageAppearance keeps its existing text.
                if (tabPage != null)
                {
                    ((IKDControl)com.TabPages[i]).LocalText = tabPage.Caption;
                }
            }
        }
        #endregion
    }
}
