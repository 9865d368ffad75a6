/*
 * Builds a WinForms control tree, plus an optional toolbar, from a JSON metadata object.
 * AddControls is the entry point: it reads "menuMetaData" into a DevExpress BarManager, then walks
 * "billMetaData" recursively. LoadChildren, LoadTableLayoutChildren and CreateControl call one
 * another to nest split panels, tab pages, containers and table layouts. Each created control is
 * indexed by its upper-cased id so GetControl can look it up without regard to case. Tables found
 * along the way are collected and fill the shared column map that GetColumn reads.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraGrid.Columns;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.Menu;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ControlElement;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;

namespace Kingdee.BOS.WinForm
{
    internal class ExtUIBuilder
    {
        /// <summary>
        /// Root control that receives top-level children; its Top is shifted to make room for the
        /// toolbar.
        /// </summary>
        private Control panel;
        /// <summary>
        /// Every created control, split panel and tab page, keyed by upper-cased id or name.
        /// </summary>
        private Dictionary<string, Control> controls;
        //缓存所有的列
        Dictionary<string, object> mapRows;
        /// <summary>
        /// Shared with each KDTable through LoadColumnKeyMap, so column lookups span all tables;
        /// keys are upper-cased by the lookup methods.
        /// </summary>
        Dictionary<string, object> mapColumns;
        private int tabIndex;
        private BarManager barMenu;
        private LayoutInfo layout;
        private Panel panel_2;
        private PanelControl panelControl;
        private Control _noVisiblePanel;
        private IContainer components;
        //所有的表格
        public List<KDTable> Tables { get; set; }
        public BarManager BarMenu
        {
            get { return this.barMenu; }
        }
        JSONObject meta;

        public ExtUIBuilder( JSONObject meta, Control panel, IContainer components)
        {
            this.panel = panel;
            this.meta = meta;
            this.components = components;
            this.Tables = new List<KDTable>();
            this.controls = new Dictionary<string, Control>();
            this.mapColumns = new Dictionary<string, object>();
            this.mapRows = new Dictionary<string, object>();

            // Registered before any CreateControl call so the factory knows the default control
            // types.
            KDControlFactory.RegisterDefaultControlType();
        }

        private void ShowDesignerMenu(JSONObject menu)
        {
            // Panel offset applied at the end so the docked toolbar does not cover it.
            int barHeight = 27;
            // A second call reuses the existing BarManager and clears its bars, so toolbars do not
            // pile up.
            if (barMenu == null)
            {
                barMenu = new BarManager(this.components);
            }
            else
            {
                barMenu.Bars.Clear();
            }
            barMenu.Form = this.panel.Parent;
            ((System.ComponentModel.ISupportInitialize)(barMenu)).BeginInit();
            Bar bar = new Bar();
            bar.BarName = "MainToolBar";
            bar.DockCol = 0;
            bar.DockRow = 1;
            bar.DockStyle = BarDockStyle.Top;
            (barMenu.Bars).Add(bar);
            JSONArray items = menu.GetValue<JSONArray>("items");
            if(items.Count>0)
            {
                // Only the sub-items of the first top-level menu entry become toolbar links; any
                // further entries are ignored.
                JSONArray subItems = ((JSONObject)items[0]).GetValue<JSONArray>("items");
                bar.LinksPersistInfo.AddRange(KDMenuItemFactory.CreateItems(barMenu, subItems));
                KDControlUtil.LoadBarImages(barMenu);
            }
            ((System.ComponentModel.ISupportInitialize)(barMenu)).EndInit();
            panel.Top = barHeight;
        }
        /// <summary>
        /// 运行时模式
        /// </summary>
        public bool IsRuntime { get; set; }
        /// <summary>
        /// 直接将控件附加到planel上
        /// </summary>
        public void AddControls()
        {
            // Reset first, so the panel sits at the top when there is no menu; ShowDesignerMenu
            // moves it down again when there is.
            panel.Top = 0;
            JSONObject menu = this.meta.GetValue<JSONObject>("menuMetaData", null);
            if (menu != null)
            {
                ShowDesignerMenu(menu);
            }
            JSONObject config = this.meta.GetValue<JSONObject>("billMetaData", null);
            if (config != null)
            {
                LoadChildren(panel, config);
            }
        }

        private void LoadChildren(Control parent, JSONObject config)
        {
            // Table layouts place children by grid cell rather than z-order, so they take a
            // separate path.
            if (parent is KDTableLayoutPanel)
            {
                LoadTableLayoutChildren((KDTableLayoutPanel)parent, config);
                return;
            }
            JSONArray items = config.GetValue<JSONArray>("items", null);
            if (items != null)
            {
                Dictionary<JSONObject, Control> items_controls = new Dictionary<JSONObject, Control>();
                foreach (JSONObject itemConfig in items)
                {
                    Control control = CreateControl(itemConfig);
                    parent.Controls.Add(control);
                    items_controls.Add(itemConfig, control);
                }
                //加载完之后，统一再做控件的zindex设置
                foreach (JSONObject itemConfig in items)
                {
                    Control control = items_controls[itemConfig];
                    int zindex = itemConfig.GetValue<int>("zindex", -1);
                    if (zindex >= 0)
                    {
                        parent.Controls.SetChildIndex(control, zindex);
                    }
                }
            }
        }

        private void LoadTableLayoutChildren(KDTableLayoutPanel panel, JSONObject config)
        {
            // "colstyles" and "rowstyles" must already hold typed lists; the cast throws
            // otherwise. "items" must hold rowsCount * columnCount cells, stored row by row.
            List<ColStyle> colstyles = (List<ColStyle>)config["colstyles"];
            List<Kingdee.BOS.Core.Metadata.ControlElement.RowStyle> rowstyles = (List<Kingdee.BOS.Core.Metadata.ControlElement.RowStyle>)config["rowstyles"];
            int columnCount = colstyles.Count;
            int rowsCount = rowstyles.Count;
            int rowIndex = 0;
            JSONArray items = config.GetValue<JSONArray>("items", new JSONArray());
            // The outer loop walks columns and bumps rowIndex once per column. colIndex counts
            // only cells that have an "xtype" within that column. Example with 2 columns and 3
            // rows: column 0 reads items 0, 2 and 4. If item 2 has no "xtype", item 4 is added
            // with colIndex 1, so empty cells are packed out.
            for (int col = 0; col < columnCount; col++)
            {
                int colIndex = 0;
                for (int row = 0; row < rowsCount; row++)
                {
                    JSONObject itemconfig = (JSONObject)items[row * columnCount + col];
                    if (itemconfig.ContainsKey("xtype"))
                    {
                        Control control = CreateControl(itemconfig);
                        control.Dock = DockStyle.Fill;
                        panel.Controls.Add(control, rowIndex, colIndex);
                        colIndex++;
                    }
                }
                rowIndex++;
            }
        }

        /// <summary>
        /// 根据元数据创建控件
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public virtual Control CreateControl(JSONObject config)
        {
            
            // Written into the config before the factory runs so the factory sees the current
            // mode.
            config["IsRuntime"] = this.IsRuntime;
            string id = config.GetString("id").ToUpperInvariant();
            Control control = KDControlFactory.GetInstance().CreateControl(config);
            // On a duplicate id the first control keeps the entry, and later ones are reachable
            // only through the tree.
            if (!this.controls.ContainsKey(id))
            {
                this.controls.Add(id, control);
            }
            if (control is KDSplitContainer)
            {
                KDSplitContainer splitContaine = (KDSplitContainer)control;
                // Dictionary.Add throws if a panel name repeats an id or name already stored.
                controls.Add(splitContaine.Panel1.Name.ToUpper(), splitContaine.Panel1);
                controls.Add(splitContaine.Panel2.Name.ToUpper(), splitContaine.Panel2);
                JSONArray items = config.GetValue<JSONArray>("items", null);
                if (items != null)
                {
                    // The first item config fills Panel1 and the second fills Panel2.
                    this.LoadChildren(splitContaine.Panel1, items[0] as JSONObject);
                    this.LoadChildren(splitContaine.Panel2, items[1] as JSONObject);
                }
            }
            else if (control is KDTabbedPane)
            {
                JSONArray items = config.GetValue<JSONArray>("items", null);
                KDTabbedPane tabpanel = (KDTabbedPane)control;
                int tabCount = tabpanel.TabPages.Count;
                // Tab page i is filled from items[i], so "items" needs at least as many entries as
                // the pane has pages.
                for (int i = 0; i < tabCount; i++)
                {
                    //对于 tabpanel，直接将子控件加入到页签上，
                    DevExpress.XtraTab.XtraTabPage tabPage = tabpanel.TabPages[i] as DevExpress.XtraTab.XtraTabPage;
                    // Tab pages are stored under their upper-cased name, so GetControl finds
                    // them regardless of case.
                    controls.Add(tabPage.Name.ToUpper(), tabPage);
                    this.LoadChildren(tabPage, (JSONObject)items[i]);
                }
            }
            else if (control is IKDContainer)
            {
                //对于container控件（如SimplePanel)，直接将子控件加入到SimplePanel上，
                this.LoadChildren(control, config);
            }
            // Runs after any children are loaded. The table adds its column keys to mapColumns and
            // is recorded in Tables.
            if (control is KDTable)
            {
                ((KDTable)control).LoadColumnKeyMap(mapColumns);
                Tables.Add((KDTable)control);
            }
            return control;
        }
        /// <summary>
        /// 获取控件对象
        /// </summary>
        /// <param name="key">字段键</param>
        /// <returns></returns>
        public virtual Control GetControl(string key)
        {
            // Keys are compared upper-cased, matching how CreateControl stores ids. Returns null
            // when absent.
            if (controls.ContainsKey(key.ToUpper()))
            {
                return controls[key.ToUpper()];
            }
            return null;
        }
        /// <summary>
        /// 自动产生ID
        /// </summary>
        /// <returns></returns>
        private int GetNextTabIndex()
        {
            // Pre-increment, so the first value returned is 1.
            return ++tabIndex;
        }

        public EditorRow GetRow(string key)
        {
            Object row = null;
            // Yields null when the key is missing or the stored value is not an EditorRow.
            mapRows.TryGetValue(key.ToUpper(), out row);
            return row as EditorRow;
        }

        public GridColumn GetColumn(string key)
        {
            Object column = null;
            // Yields null when the key is missing or the stored value is not a GridColumn.
            mapColumns.TryGetValue(key.ToUpper(), out column);
            return column as GridColumn;
        }

    }
}
