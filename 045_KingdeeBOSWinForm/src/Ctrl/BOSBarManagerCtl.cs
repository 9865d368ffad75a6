/*
 * Builds and maintains DevExpress menus, toolbars, status bars and popup menus from a
 * BOSBarManagerData description: a keyed dictionary of item descriptions ("Items") and a list of
 * link groups ("SubItems"). Every operation goes through the BarManager passed to the constructor
 * rather than through the inherited manager. Loading runs in two passes. First, AddBarItem creates
 * one BarItem, Bar or PopupMenu per description. Then AddBarItemLinks links each SubItems group
 * into its container, recursing into nested groups. The afterFinishInitialize flag chooses between
 * live BarItemLinks and LinksPersistInfo records, so the constructor and the BOSBarManager setter
 * share one path. Change events from the data object are mirrored onto the bars, clicks are routed
 * back to the data object by item name, and the Merge/UnMerge methods fold one form's main menu
 * and toolbar into another form's bars.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.Ctrl {
	/// <summary>
	/// Although it derives from BarManager, this class fills, reads and changes only _barManager;
	/// the inherited manager's own items and bars are not touched here.
	/// </summary>
	public class BOSBarManagerCtl : BarManager {
		/// <summary>
		/// The manager whose Items, Bars, MainMenu and StatusBar are filled; its ItemClick is
		/// hooked in both constructors.
		/// </summary>
		private BarManager _barManager;
		/// <summary>
		/// The current description; the BOSBarManager setter depends on it still holding the old
		/// data when RemoveBarItemsCtl runs.
		/// </summary>
		private BOSBarManagerData _BOSBarManagerData;
		/// <summary>
		/// Re-entrancy guard for m_DevBarManager_ItemClick: a click that arrives while an earlier
		/// click is still being dispatched is dropped.
		/// </summary>
		private bool _isBusy;
		/// <summary>
		/// Each data object whose events BandEvents has subscribed; BandEvents consults this list,
		/// so an object is added only after BandEvents has run for it.
		/// </summary>
		private readonly ArrayList _vctBOSBarmanager = new ArrayList();
		/// <summary>
		/// Popup menus built from PopupMenu-style descriptions, keyed by Name; exposed through
		/// PopupMenus and emptied by ClearPrivateBarItem.
		/// </summary>
		private readonly Dictionary _dctPopupMenus = new Dictionary();
		/// <summary>
		/// Drop-down buttons generated for submenus that sit in a toolbar, keyed by their
		/// "_POPBarItem" name; used to remove them on reload and to map their clicks back to the
		/// original item name.
		/// </summary>
		private readonly Dictionary _dctToolSubBarItem = new Dictionary();
		/// <summary>
		/// Popup menus attached to those drop-down buttons, keyed by "_POPMenu" name, so a name met
		/// again reuses the existing menu.
		/// </summary>
		private readonly Dictionary _dctToolPopupMenus = new Dictionary();

		# region 构造和析构函数
		#region BOSBarManagerCtl
		/// <summary>
		/// Wraps a manager without loading any data; only the click handler is attached, and there
		/// is no data object to route clicks to until BOSBarManager is assigned.
		/// </summary>
		public BOSBarManagerCtl(BarManager barManager) {
			this._barManager = barManager;
			this._barManager.ItemClick += m_DevBarManager_ItemClick;
		}

		/// <summary>
		/// Initial load with quick customization turned off; items and links are built with
		/// afterFinishInitialize false, so links go into LinksPersistInfo while the manager is
		/// inside BeginUpdate/EndUpdate.
		/// </summary>
		public BOSBarManagerCtl(BarManager barManager, BOSBarManagerData barManagerData) {
			this._barManager = barManager;
			this._barManager.ItemClick += m_DevBarManager_ItemClick;
			this._barManager.AllowQuickCustomization = false;
			this._BOSBarManagerData = barManagerData;
			barManager.BeginUpdate();
			ClearPrivateBarItem();
			LoadBarItems(false);
			// BandEvents must run before the data object is added to _vctBOSBarmanager, because it
			// skips objects already in that list.
			BandEvents();
			this._vctBOSBarmanager.Add(barManagerData);
			barManager.EndUpdate();
		}
		#endregion

		#region ClearPrivateBarItem（当切换页面，清除之前页面的子菜单/工具栏信息）
		/// <summary>
		/// 当切换页面，清除之前页面的子菜单/工具栏信息
		/// </summary>
		private void ClearPrivateBarItem() {
			foreach (string sKey in _dctPopupMenus.Keys) {
				object popupMenu = _dctPopupMenus[sKey];
			}
			this._dctPopupMenus.Clear();

			foreach (string sKey in _dctToolPopupMenus.Keys) {
                object toolPopupMenu = _dctToolPopupMenus[sKey];
			}
			_dctToolPopupMenus.Clear();

			// Of the three maps, only the generated toolbar drop-down buttons are removed from the
			// manager's Items; the popup menus are just dropped from their dictionaries.
			foreach (string sKey in _dctToolSubBarItem.Keys) {
				BarItem barItem = _dctToolSubBarItem[sKey] as BarItem;
				_barManager.Items.Remove(barItem);
				barItem = null;
			}
			_dctToolSubBarItem.Clear();
		}
		#endregion
		#endregion

		#region 属性
		#region BOSBarManager
		/// <summary>菜单和工具栏数据对象</summary>
		public BOSBarManagerData BOSBarManager {
			get {
				return this._BOSBarManagerData;
			}
			// Switching data: the form is first unmerged from its MDI parent, the old data's items
			// are removed, and the new data is then stored and loaded with live links.
			set {
				// An unmerge is attempted only when the manager sits on a Form that has a
				// ParentForm.
				if (_barManager.Form is Form) {
					Form form = _barManager.Form as Form;

					if (form != null && form.ParentForm != null) {
						UnMerge(form.ParentForm);
					}
				}
				// Must run before the field is reassigned, because RemoveBarItemsCtl reads the
				// item names from the current data.
				RemoveBarItemsCtl();
				this._BOSBarManagerData = value;
				ClearPrivateBarItem();
				// true because the bars already exist, so links are added directly with AddItem
				// rather than as persist info.
				LoadBarItems(true);

				// A data object seen before keeps its earlier subscription; subscribing it again
				// would run each of its change handlers twice.
				if (!_vctBOSBarmanager.Contains(value)) {
					BandEvents();
					_vctBOSBarmanager.Add(value);
				}
			}
		}

		#endregion

		#region  PopupMenus
		/// <summary>
		/// Returns the live dictionary, so callers see menus added by later loads and the emptying
		/// done by ClearPrivateBarItem.
		/// </summary>
		public Dictionary PopupMenus {
			get {
				return _dctPopupMenus;
			}
		}
		#endregion
		#endregion

		#region 方法
		#region FindFormBarManage
		/// <summary> 查找窗体对应的工具条管理器 </summary>
		/// <param name="form">控件/窗体</param>
		public static BarManager FindFormBarManage(Control form) {
			// Returns the BarManager that DevExpress associates with the control, or null; every
			// merge and unmerge method does nothing when this is null.
			return BarManager.FindManager(form);
		}
		#endregion

		#region ThisMergeToParent
		/// <summary>工具管理器表头菜单融和到父窗体</summary>
		/// <param name="parentForm">父窗体</param>
		public void ThisMergeToParent(ContainerControl parentForm) {
			// Merges the main menu first, then the toolbar; any exception is swallowed here, as in
			// each overload.
			try {
				ThisMergeToParent(parentForm, Enu_BarType.Enu_BarType_MainMenu);
				ThisMergeToParent(parentForm, Enu_BarType.Enu_BarType_ToolBar);
			} catch {
			}
		}

		/// <summary>工具栏菜单融合到父窗体</summary>
		/// <param name="parentForm">父窗体</param>
		/// <param name="barType">工具栏类型</param>
        public void ThisMergeToParent(ContainerControl parentForm, Enu_BarType barType)
		{
			// The parent form's bar absorbs this form's bar, and this form's bar is hidden.
			try {
                BarManager barManager = FindFormBarManage(parentForm);

				if (barManager != null && _barManager != null) {
				    Bar parentBar;
				    Bar thisBar;

                    if (barType == Enu_BarType.Enu_BarType_MainMenu) {
						parentBar = barManager.MainMenu;
						thisBar = _barManager.MainMenu;
					} else {
						// For toolbars, the first bar in each manager that is neither the main
						// menu nor the status bar is used.
						parentBar = GetToolBar(barManager);
						thisBar = GetToolBar();
					}

					if (parentBar != null && thisBar != null) {
						// The parent is unmerged first, so switching between children does not
						// stack their items in the parent bar.
						parentBar.UnMerge();
						parentBar.Merge(thisBar);
						thisBar.Visible = false;
					}
				}
			} catch {
			}
		}

		/// <summary>工具栏菜单融合到父窗体中的工具栏中</summary>
		/// <param name="parentForm">父窗体</param>
		/// <param name="parentBarName">父窗体中工具栏名称</param>
		/// <param name="thisBarName">本工具栏名称</param>
        public void ThisMergeToParent(ContainerControl parentForm, string parentBarName, string thisBarName)
		{
			// Same as the bar-type overload, but both bars are picked by name; when either one is
			// not found, nothing is merged.
			try {
                BarManager barManager = FindFormBarManage(parentForm);

				if (barManager != null && _barManager != null) {
					Bar parentBar = barManager.Bars[parentBarName];
					Bar thisBar = _barManager.Bars[thisBarName];

					if (parentBar != null && thisBar != null) {
						parentBar.UnMerge();
						parentBar.Merge(thisBar);
						thisBar.Visible = false;
					}
				}
			} catch {
			}
		}
		#endregion

		#region ChildMergeToThis
		/// <summary>工具管理器表头菜单融合到子窗体</summary>
		/// <param name="childForm">子窗体</param>
        public void ChildMergeToThis(ContainerControl childForm)
		{
			// Mirror of ThisMergeToParent: this form's bars receive the child form's main menu and
			// toolbar.
			try {
				ChildMergeToThis(childForm, Enu_BarType.Enu_BarType_MainMenu);
				ChildMergeToThis(childForm, Enu_BarType.Enu_BarType_ToolBar);
			} catch {
			}
		}

		/// <summary>工具管理器菜单融合到子窗体</summary>
		/// <param name="childForm">子窗体</param>
		/// <param name="barType">工具栏类型</param>
        public void ChildMergeToThis(ContainerControl childForm, Enu_BarType barType)
		{
			try {
                BarManager barManager = FindFormBarManage(childForm);

				if (barManager != null && _barManager != null) {
				    Bar thisBar;
				    Bar childBar;

                    if (barType == Enu_BarType.Enu_BarType_MainMenu) {
						thisBar = _barManager.MainMenu;
						childBar = barManager.MainMenu;
					} else {
						thisBar = GetToolBar();
						childBar = GetToolBar(barManager);
					}

					if (thisBar != null && childBar != null) {
						// This bar is unmerged first so only one child's items are folded in at a
						// time; the child's own bar is then hidden.
						thisBar.UnMerge();
						thisBar.Merge(childBar);
						childBar.Visible = false;
					}
				}
			} catch {
			}
		}

		/// <summary>工具管理器表头菜单融合到子窗体中的工具栏</summary>
		/// <param name="childForm"> 子窗体</param>
		/// <param name="childBarName">子窗体中工具栏名称</param>
		/// <param name="thisBarName">本工具栏名称</param>
        public void ChildMergeToThis(ContainerControl childForm, string childBarName, string thisBarName)
		{
			// Named variant: the bars are picked from the two Bars collections by name, and
			// nothing happens unless both are found.
			try {
                BarManager barManager = FindFormBarManage(childForm);

				if (barManager != null && _barManager != null) {
					Bar thisBar = _barManager.Bars[thisBarName];
					Bar childBar = barManager.Bars[childBarName];

					if (thisBar != null && childBar != null) {
						thisBar.UnMerge();
						thisBar.Merge(childBar);
						childBar.Visible = false;
					}
				}
			} catch {
			}
		}
		#endregion

		#region UnMerge

		/// <summary>工具管理器融和菜单全部脱离开</summary>
		public void UnMerge(ContainerControl form)
		{
			// Detaches whatever was merged into the given form's main menu and toolbar; the
			// BOSBarManager setter calls this on the parent form before switching data.
			try {
				UnMerge(form, Enu_BarType.Enu_BarType_MainMenu);
				UnMerge(form, Enu_BarType.Enu_BarType_ToolBar);
			} catch {
			}
		}

		/// <summary>工具栏菜单脱离开</summary>
        public void UnMerge(ContainerControl form, Enu_BarType barType)
		{
			try {
				BarManager barManager = FindFormBarManage(form);

				if (barManager != null) {
					Bar findBar;

					if (barType == Enu_BarType.Enu_BarType_MainMenu) {
						findBar = barManager.MainMenu;
					} else {
						findBar = GetToolBar(barManager);
					}

					if (findBar != null) {
						findBar.UnMerge();
					}
				}
			} catch {
			}
		}
		#endregion

		#region CheckBarManager
		/// <summary>检查工具条是有效</summary>
		private bool CheckBarManager() {
			// The loaders and lookups below return early when this is false, that is, when no
			// manager was supplied.
			if (_barManager == null) {
				return false;
			}

			if (_barManager == null) {
				return false;
			}

			return true;
		}
		#endregion

		#region LoadBarItems（装载Items 和 vctSubItems）

		/// <summary>装载 菜单/工具栏 </summary>
        private void LoadBarItems(bool afterFinishInitialize)
		{
			// The two passes run in a fixed order: all items, bars and popups are created first,
			// because the link pass looks them up by name in _barManager.Items and _dctPopupMenus.
			if (!CheckBarManager()) { return; }

			Dictionary dct = this._BOSBarManagerData.dctBOSBarManager;
			// A data object without a dctBOSBarManager loads nothing.
			if (dct == null) { return; }

			#region BarItem
			Dictionary dctBarItems = (Dictionary) dct["Items"];
			LoadBarItemsCtl(dctBarItems);
			#endregion

			#region 根据Links增加Items信息
			// Each SubItems entry gives a container's Name, its Style and the ordered item
			// descriptions (Items) to link into it.
			Vector vctSubItems = (Vector) dct["SubItems"];

			if (vctSubItems != null) {
				foreach (Dictionary dctSubItem in vctSubItems) {
					AddBarItemLinks(dctSubItem, afterFinishInitialize);
				}
			}
			#endregion
		}
		#endregion

		#region GetToolBar 获取工具栏

		/// <summary>查找本窗体工具栏</summary>
		private Bar GetToolBar() {
			if (!CheckBarManager()) { return null; }

			return GetToolBar(_barManager);
		}

		/// <summary>查找本窗体工具栏</summary>
        private Bar GetToolBar(BarManager barmanager)
		{
			// Returns the first bar that is neither the main menu nor the status bar, or null when
			// there is none or the enumeration throws.
			try {
				foreach (Bar bar in barmanager.Bars) {
					if (!bar.IsMainMenu && !bar.IsStatusBar) {
						return bar;
					}
				}
				return null;
			} catch {
			}
			return null;
		}

		/// <summary>查找父窗体指定工具栏</summary>
		private Bar GetToolBar(string toolbarname) {
			if (!CheckBarManager()) { return null; }

			return GetToolBar(_barManager, toolbarname);
		}

		/// <summary>查找父窗体指定工具栏</summary>
		private Bar GetToolBar(BarManager barmanager, string toolbarname) {
			// Case-insensitive name match, e.g. "toolbar1" finds a bar named "ToolBar1"; a null
			// name throws inside the try and yields null.
			try {
				foreach (Bar bar in barmanager.Bars) {
					if (!bar.IsMainMenu && !bar.IsStatusBar && bar.BarName.ToUpper() == toolbarname.ToUpper()) {
						return bar;
					}
				}

				return null;
			} catch {
			}
			return null;
		}
		#endregion

		#region RemoveBarItemsCtl
        private void RemoveBarItemsCtl()
		{
			// Removes from the manager each item named in the current data's Items dictionary; the
			// first exception ends the remaining removals silently.
			try {
				if (!CheckBarManager()) { return; }
				Dictionary dct = this._BOSBarManagerData.dctBOSBarManager;
                
                if (dct == null) { return; }

				Dictionary dctBarItems = (Dictionary) dct["Items"];

				foreach (string name in dctBarItems.Keys) {
					Dictionary dctItem = (Dictionary) dctBarItems[name];
					// Looks the item up by the description's Name value, not by the dictionary
					// key.
					BarItem item = _barManager.Items[dctItem["Name"].ToString()];

					if (item != null) {
						_barManager.Items.Remove(item);
					}
				}
			} catch {
			}
		}
		#endregion

		#region LoadBarItemsCtl
		/// <summary>添加工具/菜单栏(Items)基本信息</summary>
		/// <param name="dctItems"></param>
		private void LoadBarItemsCtl(Dictionary dctItems) {
			// Creates one object per key through AddBarItem(string), which fetches the description
			// again from the data's Items().
			if (!CheckBarManager()) { return; }

			if (dctItems == null) { return; }

			foreach (string sKey in dctItems.Keys) {
				AddBarItem(sKey);
			}
		}
		#endregion

		#region AddBarItemLinks（生成工具条）
		/// <summary>
		/// 将项的信息添加进来
		/// </summary>
		/// <param name="dctSubItem"></param>
		private void AddBarItemLinks(Dictionary dctSubItem) {
			AddBarItemLinks(dctSubItem, false);
		}

		/// <summary>通过 SubItem 信息：将工具/菜单项的属性添加进来</summary>
		/// <param name="dctSubItem">工具/菜单项的属性</param>
		/// <param name="afterFinishInitialize">是否已经完成初始化</param>
		private void AddBarItemLinks(Dictionary dctSubItem, bool afterFinishInitialize)
		{
			// Links the items of one SubItems group into its container according to Style. The
			// submenu, popup, status-bar and main-menu helpers each call back here with the item's
			// own description, so nested groups are linked depth first.
			if (!CheckBarManager()) { return; }

			if (dctSubItem == null) { return; }

			#region 判断该项是否确定

			Vector vctItems = (Vector) dctSubItem["Items"];

			// A description without an Items list is a leaf, which also ends the recursion.
			if (vctItems == null) {
				return;
			}
			#endregion

			Enu_BarItemStyle eBarItemStyleSub = (Enu_BarItemStyle) dctSubItem["Style"];
			BarSubItem subItem;
			BarItem findItem;
			Bar bar;

			switch (eBarItemStyleSub) {
				case Enu_BarItemStyle.BarSubItem:
					#region 二级菜单
					// The submenu must already exist in _barManager.Items from the first loading
					// pass.
					subItem = (BarSubItem) _barManager.Items[dctSubItem["Name"].ToString()];

					foreach (Dictionary dctItem in vctItems) {
						findItem = _barManager.Items[dctItem["Name"].ToString()];
						AddBarItemToBarSub(afterFinishInitialize, subItem, findItem, dctItem);
					}
					#endregion
					break;
				case Enu_BarItemStyle.ToolBar:
					#region ToolBar

					// The named toolbar is tried first; when none matches, the manager's first
					// toolbar is used, which covers the case where AddBarItem reused an existing
					// bar.
					bar = GetToolBar(dctSubItem["Name"].ToString());

					if (bar == null) {
						bar = GetToolBar();
					}

					foreach (Dictionary dctItem in vctItems) {
						// A submenu inside a toolbar is shown as a drop-down button: its first
						// BarDropDownButtonItem child supplies the button, and all of its children
						// go into a popup attached to that button.
						if ((Enu_BarItemStyle) dctItem["Style"] == Enu_BarItemStyle.BarSubItem) {
							#region 子菜单
							Vector vctItems1 = dctItem["Items"] as Vector;

							if (vctItems1 != null) {
								Dictionary dntFind = null;

								// dntFind is reset after each miss, so it stays null when no child
								// has the BarDropDownButtonItem style, and the whole submenu is
								// then left out of the toolbar.
								for (int i = 1; i <= vctItems1.Count; i++) {
									dntFind = vctItems1[i] as Dictionary;

									if ((Enu_BarItemStyle) dntFind["Style"] == Enu_BarItemStyle.BarDropDownButtonItem) {
										break;
									}
									dntFind = null;
								}

								if (dntFind != null) {
									// The clone is renamed so it does not collide with the
									// original item; e.g. "mnuSave" gives button
									// "mnuSave_POPBarItem" and popup "mnuSave_POPMenu".
									Dictionary newItem = dntFind.Clone();
									string barItemName = dntFind["Name"].ToString() + "_POPBarItem";
									string popupMenuName = dntFind["Name"].ToString() + "_POPMenu";
									newItem["Name"] = barItemName;
									AddBarItem(newItem);

									BarButtonItem itme1 = _barManager.Items[barItemName] as BarButtonItem;

									#region 设置二级菜单
									AddBarItemToToolBar(afterFinishInitialize, bar, itme1, newItem);

									// The save drop-down button starts disabled whatever its
									// description says.
									if (barItemName == "mnuSave_POPBarItem") {
										itme1.Enabled = false;
									}
									// Recorded so ClearPrivateBarItem can remove it and the click
									// handler can strip the suffix.
									_dctToolSubBarItem[barItemName] = itme1;

									PopupMenu popupMenu1;

									#region 创建二级菜单的 Popup
									// Reused when a popup of that name is already recorded, so a
									// repeated name gets one popup.
									if (_dctToolPopupMenus.LookUp(popupMenuName)) {
										popupMenu1 = _dctToolPopupMenus[popupMenuName] as PopupMenu;
									} else {
										popupMenu1 = new PopupMenu(_barManager) {Name = popupMenuName};
										_dctToolPopupMenus[popupMenuName] = popupMenu1;
									}
                                    #endregion

                                    #region 增加 Popup（PopupMenu）的信息
                                    // Every child, including the BarDropDownButtonItem entry that
                                    // supplied the button, is placed in the popup.
                                    foreach (Dictionary dctItem1 in vctItems1) {
										BarItem itme2 = _barManager.Items[dctItem1["Name"].ToString()];
										AddBarItemToPopup(afterFinishInitialize, popupMenu1, itme2, dctItem1);
									}
									#endregion

									#region 设置ToolBarBar中二级菜单的扩展
									itme1.ButtonStyle = BarButtonStyle.DropDown;
									itme1.DropDownControl = popupMenu1;
									#endregion
									#endregion
								}
							}
							#endregion
						} else if ((Enu_BarItemStyle) dctItem["Style"] == Enu_BarItemStyle.BarComboxItem || (Enu_BarItemStyle) dctItem["Style"] == Enu_BarItemStyle.BarTextBoxItem) {
							#region 控件类型，不添加
							#endregion
						} else {
							#region 一般类型
							// Ordinary items are linked only if the first pass created them, and
							// their Enabled state is copied from the description.
							BarItem itme2 = _barManager.Items[dctItem["Name"].ToString()];

							if (itme2 != null) {
								itme2.Enabled = (bool) dctItem["Enabled"];
								AddBarItemToToolBar(afterFinishInitialize, bar, itme2, dctItem);
							}
							#endregion
						}
					}

					#endregion
					break;
				case Enu_BarItemStyle.PopupMenu:
					{
						#region Popup 菜单

						// The popup must have been registered in _dctPopupMenus by the first pass
						// under the group's Name.
						PopupMenu popupMenu = _dctPopupMenus[dctSubItem["Name"].ToString()] as PopupMenu;

						foreach (Dictionary dctItem in vctItems) {
							BarItem itme2 = _barManager.Items[dctItem["Name"].ToString()];
							AddBarItemToPopup(afterFinishInitialize, popupMenu, itme2, dctItem);
						}
						#endregion
					}
					break;
				case Enu_BarItemStyle.MainMenu:
					BarItem barItem;

					#region 主菜单
					bar = _barManager.MainMenu;

					foreach (Dictionary dctItem in vctItems) {
						barItem = _barManager.Items[dctItem["Name"].ToString()];

						if (barItem != null) {
							// Enabled is copied only for items the lookup finds.
							barItem.Enabled = (bool)dctItem["Enabled"];
                        }

						AddBarItemToMenuBar(afterFinishInitialize, bar, barItem, dctItem);
					}
					#endregion
					break;
				case Enu_BarItemStyle.StatusBar:
					#region StatusBar
					bar = _barManager.StatusBar;

					foreach (Dictionary dctItem in vctItems) {
						findItem = _barManager.Items[dctItem["Name"].ToString()];

						if (findItem != null) {
							findItem.Enabled = (bool) dctItem["Enabled"];
						}
						AddBarItemToStatusBar(afterFinishInitialize, bar, findItem, dctItem);
					}
					#endregion
					break;
				// Groups of this style are not linked anywhere by this method.
				case Enu_BarItemStyle.BarCheckItem:
					break;
			}
		}
		#endregion

		#region AddBarItemLinks
		/// <summary>
		/// Adds live links directly; the OnBarAddLink and OnSubItemAddLink handlers use these after
		/// loading.
		/// </summary>
		private void AddBarItemLinks(Bar bar, params BarItem[] items) {
			bar.AddItems(items);
		}

		private void AddBarItemLinks(BarSubItem subItem, params BarItem[] items) {
			subItem.AddItems(items);
		}
		#endregion

		#region AddBarItem（添加若干基本信息单个菜单, Dictionary）
		/// <summary>
		/// Fetches the description from the data's Items() by name and hands it to the Dictionary
		/// overload, which ignores a null description.
		/// </summary>
		private void AddBarItem(string barItemName) {
			Dictionary dctItems = _BOSBarManagerData.Items();
			if (dctItems != null) {
				Dictionary dctItem = (Dictionary)dctItems[barItemName];
				AddBarItem(dctItem);
			}
		}

		/// <summary>添加工具/菜单栏中的若干基本信息单个菜单, Dictionary</summary>
		/// <param name="dctItem">工具/菜单栏属性信息</param>
		private void AddBarItem(Dictionary dctItem) {
			if (dctItem == null) {
				return;
			}

			// Style decides what is created. Items are built on _barManager with a fresh Id from
			// GetNewItemId, toolbars, the main menu and the status bar become Bars, and popups are
			// recorded in _dctPopupMenus.
			Enu_BarItemStyle eBarItemStyle = (Enu_BarItemStyle) dctItem["Style"];
			switch (eBarItemStyle) {
				case Enu_BarItemStyle.MDIChildSubItem:
					#region MDIChildSubItem
					// Lists the open MDI child windows; it gets no caption, hint or image here.
					BarMdiChildrenListItem barMDIChildSubItem = new BarMdiChildrenListItem {
						Id = _barManager.GetNewItemId(),
						Name = dctItem["Name"].ToString()
					};

					_barManager.Items.Add(barMDIChildSubItem);
					#endregion
					break;
				case Enu_BarItemStyle.BarButtonItem:
					#region
					BarItem barButtonItem = new BarButtonItem(_barManager, dctItem["Caption"].ToString()) {
						Id = _barManager.GetNewItemId(),
						Name = dctItem["Name"].ToString(),
                        Description = dctItem["Description"].ToString(),
                        Hint = dctItem["ToolTipText"].ToString(),
						ItemShortcut = new BarShortcut((Keys) dctItem["ShortCut"]),
						ImageIndex = GetImageIndex(dctItem["ImageKey"].ToString())
					};
					#endregion
					break;
				case Enu_BarItemStyle.BarCheckItem:
					#region BarCheckItem
					// The initial Checked state comes from the description, and the click handler
					// writes it back there.
					BarCheckItem checkItem = new BarCheckItem(_barManager) {
						Id = _barManager.GetNewItemId(),
						Name = dctItem["Name"].ToString(),
						Caption = dctItem["Caption"].ToString(),
						Description = dctItem["Description"].ToString(),
						Hint = dctItem["ToolTipText"].ToString(),
                        Checked = (bool)dctItem["Checked"],
						ItemShortcut = new BarShortcut((Keys) dctItem["ShortCut"]),
						ImageIndex = GetImageIndex(dctItem["ImageKey"].ToString())
					};
					#endregion
					break;
				case Enu_BarItemStyle.BarSubItem:
					#region BarSubItem
					BarItem subItem = new BarSubItem(_barManager, dctItem["Caption"].ToString()) {
						Id = _barManager.GetNewItemId(),
						Name = dctItem["Name"].ToString()
					};

					// Hint and image are optional for submenus; a null entry leaves the default.
					if (dctItem["ToolTipText"] != null) {
						subItem.Hint = dctItem["ToolTipText"].ToString();
					}

					if (dctItem["ImageKey"] != null) {
						subItem.ImageIndex = GetImageIndex(dctItem["ImageKey"].ToString());
					}
					#endregion
					break;
				case Enu_BarItemStyle.ToolBar:
					#region 工具栏 toolBar
					// A new bar is created only when the data declares more than one toolbar or
					// the manager has none yet; e.g. with ToolBarCount 1 and an existing toolbar,
					// nothing is added and the link pass falls back to that toolbar.
					if (this._BOSBarManagerData.ToolBarCount > 1 || GetToolBar() == null) {
						Bar toolBar = new Bar {
							BarName = dctItem["Name"].ToString(),
							DockCol = 0,
							DockRow = 1,
							DockStyle = BarDockStyle.Top,
							Text = dctItem["Caption"].ToString()
						};
						_barManager.Bars.Add(toolBar);
					}
					#endregion
					break;
				case Enu_BarItemStyle.PopupMenu:
					#region PopupMenu
					PopupMenu popupMenu = new PopupMenu(_barManager) {
						Name = dctItem["Name"].ToString()
					};
					_dctPopupMenus[dctItem["Name"].ToString()] = popupMenu;
					#endregion
					break;
				case Enu_BarItemStyle.MainMenu:
					#region MainMenu
					// An existing main menu is kept and only renamed to the description's Name.
					if (_barManager.MainMenu == null) {
						Bar mainMenu = new Bar(_barManager, dctItem["Name"].ToString()) {
							DockCol = 0,
							DockRow = 0,
							DockStyle = BarDockStyle.Top,
							Text = dctItem["Caption"].ToString(),
							OptionsBar = {
                                MultiLine = true,
                                UseWholeRow = true
							}
						};
                        mainMenu.Text = dctItem["Caption"].ToString();
						_barManager.MainMenu = mainMenu;
					} else {
						_barManager.MainMenu.BarName = dctItem["Name"].ToString();
					}
					#endregion
					break;
				case Enu_BarItemStyle.StatusBar:
					#region StatusBar
					// As with the main menu, an existing status bar is kept and only renamed.
					if (_barManager.StatusBar == null) {
						Bar statusBar = new Bar(_barManager, dctItem["Name"].ToString()) {
							CanDockStyle = BarCanDockStyle.Bottom,
							DockCol = 0,
							DockRow = 0,
							DockStyle = BarDockStyle.Bottom,
							OptionsBar = {
								AllowQuickCustomization = false,
								DrawDragBorder = false,
								UseWholeRow = true
							},
                            Text = dctItem["Caption"].ToString()
						};

						_barManager.StatusBar = statusBar;
					} else {
						_barManager.StatusBar.BarName = dctItem["Name"].ToString();
					}
					#endregion
					break;
				case Enu_BarItemStyle.BarSplitButton:
					#region BarSplitButton
					// Built as an ordinary BarButtonItem from the same fields as BarButtonItem; no
					// split styling is set here.
					BarItem splitButton = new BarButtonItem(_barManager, dctItem["Caption"].ToString()) {
						Id = _barManager.GetNewItemId(),
						Name = dctItem["Name"].ToString(),
                        Description = dctItem["Description"].ToString(),
                        Hint = dctItem["ToolTipText"].ToString(),
						ItemShortcut = new BarShortcut((Keys) dctItem["ShortCut"]),
						ImageIndex = GetImageIndex(dctItem["ImageKey"].ToString())
					};
					#endregion
					break;
			}
		}
		#endregion

		#region GetImageIndex
		private int GetImageIndex(string imageKey) {
			// An empty key means no image and returns -1 without touching the image list.
			if (imageKey.Length == 0) {
				return -1;
			}

			try {
				// The image list is created on first use with 32-bit colour. Each key is loaded
				// once through ResManager.LoadImage, and later calls with the same key return the
				// stored index.
				ImageList imageList1 = _barManager.Images as ImageList;

				if (imageList1 == null) {
					imageList1 = new ImageList {
						ColorDepth = ColorDepth.Depth32Bit,
						TransparentColor = System.Drawing.Color.Transparent
					};
					_barManager.Images = imageList1;
				}

				if (!imageList1.Images.ContainsKey(imageKey)) {
					imageList1.Images.Add(imageKey, ResManager.LoadImage(imageKey));
				}

				return imageList1.Images.IndexOfKey(imageKey);
			} catch {
				// Any exception, such as an image that cannot be loaded, yields -1.
				return -1;
			}
		}
		#endregion

		#region RemoveBarItem

		/// <summary>删除菜单Item对象</summary>
		private void RemoveBarItem(string barItemName) {
			try {
				// Does nothing visible if the lookup or the removal throws.
				_barManager.Items.Remove(_barManager.Items[barItemName]);
			} catch {
			}
		}
		#endregion

		#region RemoveBarItemLinks
		/// <summary>移除Bar中指定的菜单</summary>
		/// <param name="bar">Bar</param>
		/// <param name="itemNames">指定菜单名</param>
		private void RemoveBarItemLinks(Bar bar, params string[] itemNames) {
			if (bar == null) {
			    return;
			}

		    foreach (string itemName in itemNames) {
		        RemoveBarItemLink(bar, itemName);
		    }
		}

		/// <summary>移除subItem中指定的菜单</summary>
		/// <param name="subItem">subItem</param>
		/// <param name="itemNames">指定菜单名</param>
		private void RemoveBarItemLinks(BarSubItem subItem, params string[] itemNames) {
			if (subItem == null) {
			    return;
			}

		    foreach (string itemName in itemNames) {
		        RemoveBarItemLink(subItem, itemName);
		    }
		}
		#endregion

		#region RemoveBarItemLink
		/// <summary>移除Bar中指定的菜单</summary>
		/// <param name="bar">Bar</param>
		/// <param name="barItemName">指定菜单名</param>
		private void RemoveBarItemLink(Bar bar, string barItemName) {
			if (bar != null) {
				// Walks backwards so removing a link does not shift the links not yet visited;
				// every link whose item name matches case-insensitively is removed, not only the
				// first.
				for (int i = bar.ItemLinks.Count - 1; i >= 0; i--) {
					BarItemLink link = bar.ItemLinks[i];
					if (link.Item.Name.ToUpper() == barItemName.ToUpper()) {
						bar.ItemLinks.Remove(link);
					}
				}
			}
		}

		/// <summary>移除subItem中指定的菜单</summary>
		/// <param name="subItem">subItem</param>
		/// <param name="barItemName">指定菜单名</param>
		private void RemoveBarItemLink(BarSubItem subItem, string barItemName) {
			if (subItem != null) {
				// Same backward, case-insensitive removal as the Bar overload, applied to the
				// submenu's links.
				for (int i = subItem.ItemLinks.Count - 1; i >= 0; i--) {
					BarItemLink link = subItem.ItemLinks[i];
					if (link.Item.Name.ToUpper() == barItemName.ToUpper()) {
						subItem.ItemLinks.Remove(link);
					}
				}
			}
		}
		#endregion

		#region AddBarItemToBarSub(往二级菜单中添加 菜单信息)
		/// <summary>添加二级菜单</summary>
		/// <param name="barSubItem">二级菜单父目录</param>
		/// <param name="barItem">二级菜单</param>
		/// <param name="dctItem">二级菜单属性</param>
		/// <param name="afterFinishInitialize">是否已经完成初始化</param>
		private void AddBarItemToBarSub(bool afterFinishInitialize, BarSubItem barSubItem, BarItem barItem, Dictionary dctItem) {
			#region 设置属性
			// Enabled is set on the item itself, so it affects every link of that item, even when
			// the link below is skipped.
			barItem.Enabled = (bool) dctItem["Enabled"];
			#endregion

			#region 设置link Visible属性

			// An item already linked under this submenu, compared case-insensitively, is not
			// linked again, so loading the same data twice does not duplicate entries.
			if (IsExistsBarItemLink(afterFinishInitialize, barSubItem, dctItem["Name"].ToString())) {
				return;
			}

			// A live link once the bars are initialized, otherwise a LinksPersistInfo entry with
			// the same BeginGroup and Visible values.
			if (afterFinishInitialize) {
				BarItemLink link = barSubItem.AddItem(barItem);
				link.Visible = (bool) dctItem["Visible"];
				link.UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
				link.BeginGroup = (bool) dctItem["BeginGroup"];
				// Recurses so a child that is itself a group gets its own items linked.
				AddBarItemLinks(dctItem, afterFinishInitialize);
			} else {
				LinkPersistInfo link = new LinkPersistInfo(barItem, (bool)dctItem["BeginGroup"]) {
					Visible = (bool)dctItem["Visible"]
				};

				barSubItem.LinksPersistInfo.Add(link);
				AddBarItemLinks(dctItem, afterFinishInitialize);
			}
			#endregion
		}
		#endregion

		#region AddBarItemToPopup（添加工具/菜单栏菜单项中的菜单项 AddPopup）
		/// <summary>
		/// 添加工具/菜单栏菜单项中的菜单项AddPopup
		/// </summary>
		/// <param name="popupMenu"></param>
		/// <param name="barItem"></param>
		/// <param name="dctItem"></param>
		private void AddBarItemToPopup(bool afterFinishInitialize, PopupMenu popupMenu, BarItem barItem, Dictionary dctItem) {
			#region 设置属性
			barItem.Enabled = (bool) dctItem["Enabled"];
			#endregion

			#region 根据类别不同设置样式
			// An item already in the popup, compared case-insensitively, is not linked again.
			if (IsExistsBarItemLink(afterFinishInitialize, popupMenu, dctItem["Name"].ToString())) {
				return;
			}

			if (afterFinishInitialize) {
				BarItemLink link = popupMenu.AddItem(barItem);
				link.BeginGroup = (bool)dctItem["BeginGroup"];
				link.Visible = (bool)dctItem["Visible"];
				// The link shows the description's Caption as its own caption instead of the
				// item's.
				link.UserDefine = BarLinkUserDefines.Caption;
				link.UserCaption = dctItem["Caption"].ToString();
				link.UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
				AddBarItemLinks(dctItem, afterFinishInitialize);
			} else {
				LinkPersistInfo link = new LinkPersistInfo(
					BarLinkUserDefines.PaintStyle |
					BarLinkUserDefines.Caption, barItem, dctItem["Caption"].ToString(),
					(bool)dctItem["BeginGroup"], true, true, 0, null, BarItemPaintStyle.CaptionGlyph) {
						Visible = (bool)dctItem["Visible"]
					};
				popupMenu.LinksPersistInfo.Add(link);
				AddBarItemLinks(dctItem, afterFinishInitialize);
			}
			#endregion
		}
		#endregion

		#region AddBarItemToToolBar（工具栏菜单添加好）
		/// <summary>
		/// Toolbar links take their caption from Description in both forms, and nested groups are
		/// not followed from here.
		/// </summary>
		private void AddBarItemToToolBar(bool afterFinishInitialize, Bar bar, BarItem barItem, Dictionary dctItem) {
			#region 根据类别不同设置样式
			if (afterFinishInitialize) {
				BarItemLink link = bar.AddItem(barItem);
				link.BeginGroup = (bool)dctItem["BeginGroup"];
				link.Visible = (bool)dctItem["Visible"];
				link.UserDefine = BarLinkUserDefines.Caption;
				link.UserCaption = dctItem["Description"].ToString();
				link.UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
			} else {
				LinkPersistInfo link = new LinkPersistInfo(
					BarLinkUserDefines.PaintStyle |
					BarLinkUserDefines.Caption, barItem, dctItem["Description"].ToString(),
					(bool)dctItem["BeginGroup"], true, true, 0, null, BarItemPaintStyle.CaptionGlyph) {
						Visible = (bool)dctItem["Visible"]
					};

				bar.LinksPersistInfo.Add(link);
			}
			#endregion
		}
		#endregion

		#region AddBarItemToStatusBar（StatusBar，状态栏）
		/// <summary>
		/// Live links take their caption from Description and persisted ones from Caption; the
		/// item's own group, if any, is then linked by recursion.
		/// </summary>
		private void AddBarItemToStatusBar(bool afterFinishInitialize, Bar bar, BarItem barItem, Dictionary dctItem) {
			#region 根据类别不同设置样式
			if (afterFinishInitialize) {
				BarItemLink link = bar.AddItem(barItem);
				link.BeginGroup = (bool)dctItem["BeginGroup"];
				link.Visible = (bool)dctItem["Visible"];
				link.UserDefine = BarLinkUserDefines.Caption;
				link.UserCaption = dctItem["Description"].ToString();
				link.UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
				AddBarItemLinks(dctItem, afterFinishInitialize);
			} else {
				LinkPersistInfo link = new LinkPersistInfo(
					BarLinkUserDefines.PaintStyle |
					BarLinkUserDefines.Caption, barItem, dctItem["Caption"].ToString(),
					(bool)dctItem["BeginGroup"], true, true, 0, null, BarItemPaintStyle.CaptionGlyph) {
						Visible = (bool)dctItem["Visible"]
					};
				bar.LinksPersistInfo.Add(link);

				AddBarItemLinks(dctItem, afterFinishInitialize);
			}
			#endregion
		}
		#endregion

		#region AddBarItemToMenuBar(MenuBar，菜单栏添加好）
		/// <summary>
		/// Same two forms as the status bar helper: Description for live links, Caption for
		/// persisted ones, then recursion into the item's group.
		/// </summary>
		private void AddBarItemToMenuBar(bool afterFinishInitialize, Bar bar, BarItem barItem, Dictionary dctItem) {
			#region 根据类别不同设置样式
			if (afterFinishInitialize) {
				BarItemLink link = bar.AddItem(barItem);
				link.BeginGroup = (bool)dctItem["BeginGroup"];
				link.Visible = (bool)dctItem["Visible"];
				link.UserDefine = BarLinkUserDefines.Caption;
				link.UserCaption = dctItem["Description"].ToString();
				link.UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
				AddBarItemLinks(dctItem, afterFinishInitialize);
			} else {
				LinkPersistInfo link = new LinkPersistInfo(
					BarLinkUserDefines.PaintStyle |
					BarLinkUserDefines.Caption, barItem, dctItem["Caption"].ToString(),
					(bool)dctItem["BeginGroup"],true, true, 0, null, BarItemPaintStyle.CaptionGlyph) {
						Visible = (bool)dctItem["Visible"]
					};
				bar.LinksPersistInfo.Add(link);
				AddBarItemLinks(dctItem, afterFinishInitialize);
			}
			#endregion
		}
		#endregion

		#region 是否菜单中已含有该菜单目录
		/// <summary>
		/// Checks live Links after initialization and LinksPersistInfo before it, matching the two
		/// forms the Add helpers write; names compare case-insensitively.
		/// </summary>
		private bool IsExistsBarItemLink(bool afterFinishInitialize, BarSubItem barSubItem, string barItemName) {
			if (afterFinishInitialize) {
				foreach (BarItemLink link in barSubItem.Links) {
					if (link.Item.Name.ToUpper() == barItemName.ToUpper()) {
						return true;
					}
				}
			} else {
				foreach (LinkPersistInfo link in barSubItem.LinksPersistInfo) {
					if (link.Item.Name.ToUpper() == barItemName.ToUpper()) {
						return true;
					}
				}
			}

			return false;
		}

		private bool IsExistsBarItemLink(bool afterFinishInitialize, Bar bar, string barItemName) {
			if (afterFinishInitialize) {
				foreach (BarItemLink link in bar.ItemLinks) {
					if (link.Item.Name.ToUpper() == barItemName.ToUpper()) {
						return true;
					}
				}
			} else {
				foreach (LinkPersistInfo link in bar.LinksPersistInfo) {
					if (link.Item.Name.ToUpper() == barItemName.ToUpper()) {
						return true;
					}
				}
			}

			return false;
		}

		private bool IsExistsBarItemLink(bool afterFinishInitialize, PopupMenu popMenu, string barItemName) {
			if (afterFinishInitialize) {
				foreach (BarItemLink link in popMenu.ItemLinks) {
					if (link.Item.Name.ToUpper() == barItemName.ToUpper()) {
						return true;
					}
				}
			} else {
				foreach (LinkPersistInfo link in popMenu.LinksPersistInfo) {
					if (link.Item.Name.ToUpper() == barItemName.ToUpper()) {
						return true;
					}
				}
			}
			return false;
		}
		#endregion
		#endregion

		#region 事件
		#region barEvent

		/// <summary>Item 点击事件（m_DevBarManager_ItemClick）</summary>
		private void m_DevBarManager_ItemClick(object sender, ItemClickEventArgs e) {
			// Clicks are dropped while one is being processed; the finally clears the flag on
			// every path, including the early return for submenus.
			try {
				if (_isBusy) {
					return;
				}
				_isBusy = true;

				// Opening a submenu raises no click on the data object.
				if (e.Item is BarSubItem) {
					return;
				}

				// Keeps the data's Checked value in step with the toggled check item, so a later
				// reload shows the same state.
				if (e.Item is BarCheckItem) {
					BarCheckItem barCheckItem = e.Item as BarCheckItem;
					Dictionary dctItems = _BOSBarManagerData.dctBOSBarManager["Items"] as Dictionary;
					Dictionary currentItem = dctItems[e.Item.Name] as Dictionary;
					currentItem["Checked"] = barCheckItem.Checked;
				}

				string sEventName = e.Item.Name;
				// Generated toolbar buttons report the name they were made from:
				// "mnuSave_POPBarItem" is cut at its last underscore to "mnuSave".
				if (_dctToolSubBarItem.LookUp(sEventName)) {
					int index = sEventName.LastIndexOf("_");
					sEventName = sEventName.Substring(0, index);
				}
                BarItemClickEventArgs newE = new BarItemClickEventArgs(sEventName);
                // Raised on the data object with the manager's form as sender, so handlers see the
                // data's item names.
                _BOSBarManagerData.RaiseBarItemClick(_barManager.Form, newE);
			} finally {
				_isBusy = false;
			}
		}

        /// <summary>
        /// 绑定菜单和工具栏数据对象的事件
        /// </summary>
		private void BandEvents()
		{
			// Subscribes the seven change events once per data object; callers add the object to
			// _vctBOSBarmanager afterwards.
			if (_BOSBarManagerData != null && !_vctBOSBarmanager.Contains(_BOSBarManagerData)) {
				_BOSBarManagerData.OnAddBarItem += m_BOSBarManager_OnAddBarItem;
				_BOSBarManagerData.OnBarAddLink += m_BOSBarManager_OnBarAddLink;
				_BOSBarManagerData.OnSubItemAddLink += m_BOSBarManager_OnSubItemAddLink;
				_BOSBarManagerData.OnBarItemPropertyChange += m_BOSBarManager_OnBarItemPropertyChange;
				_BOSBarManagerData.OnRemoveBarItem += m_BOSBarManager_OnRemoveBarItem;
				_BOSBarManagerData.OnBarRemoveLink += m_BOSBarManager_OnBarRemoveLink;
				_BOSBarManagerData.OnSubItemRemoveLink += m_BOSBarManager_OnSubItemRemoveLink;
			}
		}

        #region m_BOSBarManager_OnSubItemRemoveLink

        void m_BOSBarManager_OnSubItemRemoveLink(object Sender, SubItemRemoveLinkEventArgs e)
		{
			try {
				// A missing name gives null and is skipped; an item of another type fails the
				// cast, and that exception is swallowed.
				BarSubItem subItem = (BarSubItem) _barManager.Items[e.BarSubItemName];

				if (subItem != null) {
					RemoveBarItemLink(subItem, e.BarItemName);
				}
			} catch {
			}
		}
        #endregion

        #region m_BOSBarManager_OnBarRemoveLink

		void m_BOSBarManager_OnBarRemoveLink(object Sender, BarRemoveLinkEventArgs e) 
		{
			Bar bar;

			// "TOOLBAR" and "MENUBAR", in any letter case, stand for the first toolbar and the
			// main menu; any other name is looked up in Bars.
			if (e.BarName.ToUpper() == "TOOLBAR") {
				bar = GetToolBar();
			} else if (e.BarName.ToUpper() == "MENUBAR") {
				bar = _barManager.MainMenu;
			} else {
                bar = _barManager.Bars[e.BarName];
			}

			if (bar != null) {
				RemoveBarItemLink(bar, e.BarItemName);
			}
		}
        #endregion

        #region m_BOSBarManager_OnRemoveBarItem

		void m_BOSBarManager_OnRemoveBarItem(object Sender, RemoveBarItemEventArgs e) {
			// Failures are swallowed inside RemoveBarItem.
			RemoveBarItem(e.BarItemName);
		}
        #endregion

        #region m_BOSBarManager_OnBarItemPropertyChange
		void m_BOSBarManager_OnBarItemPropertyChange(object Sender, BarItemPropertyChangeEventArgs e) {
			string resultItemName = e.BarItemName;
			// Property names compare case-insensitively: ENABLED and CHECKED change the item,
			// CAPTION and VISIBLE change each of its links, and any other name is ignored.
			string resultPropertyName = e.PropertyName.ToString().ToUpper();
			object resultPropertyValue = e.PropertyValue;
			BarItem barItem;
			BarCheckItem barCheckItem;

			barItem = _barManager.Items[resultItemName];

			if (barItem != null) {
				switch (resultPropertyName.ToUpper()) {
					case "ENABLED":
						#region
						barItem.Enabled = (bool) resultPropertyValue;
						#endregion
						break;
					case "CHECKED":
						// Only check items carry a Checked state; for other items the change is
						// ignored.
						if (barItem is BarCheckItem) {
							barCheckItem = barItem as BarCheckItem;
							barCheckItem.Checked = (bool)resultPropertyValue;
						}
						break;
					default:
						if (barItem != null) {
							foreach (BarItemLink barItemLink in barItem.Links) {
								switch (resultPropertyName) {
									case "CAPTION":
										barItemLink.Caption = resultPropertyValue.ToString();
										// UserCaption is set as well, so links built with a
										// user-defined caption also show the new text.
										barItemLink.UserCaption = resultPropertyValue.ToString();
										break;
									case "VISIBLE":
										barItemLink.Visible = (bool) resultPropertyValue;
										break;
								}
							} //foreach
						}
						break;
				}
			}
		}
        #endregion

        #region m_BOSBarManager_OnSubItemAddLink

        void m_BOSBarManager_OnSubItemAddLink(object Sender, SubItemAddLinkEventArgs e) 
		{
			try {
				// Links an existing item into an existing submenu as a live link; neither object
				// is created here.
				BarSubItem barSubItem = (BarSubItem) _barManager.Items[e.BarSubItemName];

				if (barSubItem != null) {
					AddBarItemLinks(barSubItem, _barManager.Items[e.BarItemName]);
				}
			} catch {
			}
		}
        #endregion

        #region m_BOSBarManager_OnBarAddLink

		void m_BOSBarManager_OnBarAddLink(object Sender, BarAddLinkEventArgs e)
		{
			Bar findBar;

			// Uses the same TOOLBAR/MENUBAR naming rule as OnBarRemoveLink.
			if (e.BarName.ToUpper() == "TOOLBAR") {
				findBar = GetToolBar();
			} else if (e.BarName.ToUpper() == "MENUBAR") {
				findBar = _barManager.MainMenu;
			} else {
				findBar = _barManager.Bars[e.BarName];
			}

            if (findBar != null) {
                // The item is taken from _barManager.Items, so it must already have been added,
                // for example through OnAddBarItem.
                AddBarItemLinks(findBar, _barManager.Items[e.BarItemName]);
            }
		}
        #endregion

        #region m_BOSBarManager_OnAddBarItem(添加菜单项)
		void m_BOSBarManager_OnAddBarItem(object Sender, AddBarItemEventArgs e) {
			// Creates the item from the data's current Items() description; linking it is left to
			// the AddLink events.
			AddBarItem(e.BarItemName);
		}
		#endregion
        #endregion
        #endregion

        #region 枚举
        /// <summary>
        /// 功能栏类型
        /// </summary>
        public enum Enu_BarType {
			/// <summary>
			/// 菜单栏
			/// </summary>
			Enu_BarType_MainMenu = 0,
			/// <summary>
			/// 工具栏
			/// </summary>
			Enu_BarType_ToolBar = 1
        }
        #endregion

    }
}
