// Stand-in for the DevExpress library's DevExpress.XtraBars namespace, written from this program's
// callers: a BarManager holds bar items and bars and lays each bar out on its form as a Windows Forms
// tool strip (main menu as a menu strip, status bar as a status strip); popup menus become context
// menus. Clicking an item raises the item's and the manager's ItemClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// Bars, sub-menus and popup menus keep their links as LinkPersistInfo lists, and
	/// BarItemLinkCollection is a live view that turns each info holding an item into that item's
	/// cached BarItemLink. Nearly every change to an item, bar, link or the manager ends in
	/// UpdateUI, which disposes every strip and builds them all again from the bars, unless no form
	/// is set or a BeginUpdate or BeginInit is still open. BarItems gives each added item its
	/// manager and an unused Id. A click on a built strip item runs PerformClick, which raises the
	/// item's ItemClick and then the manager's.
	/// </summary>
	public enum BarDockStyle
	{
		None,
		Left,
		Top,
		Right,
		Bottom,
		Standalone
	}

	[Flags]
	public enum BarCanDockStyle
	{
		None = 0,
		Floating = 1,
		Left = 2,
		Top = 4,
		Right = 8,
		Bottom = 16,
		Standalone = 32,
		All = 63
	}

	public enum BarButtonStyle
	{
		Default,
		DropDown,
		Check,
		CheckDropDown
	}

	public enum BarItemPaintStyle
	{
		Standard,
		Caption,
		CaptionInMenu,
		CaptionGlyph
	}

	public enum BarItemVisibility
	{
		Always,
		Never,
		OnlyInCustomizing,
		OnlyInRuntime
	}

	[Flags]
	public enum BarLinkUserDefines
	{
		None = 0,
		Caption = 1,
		PaintStyle = 2,
		Glyph = 4,
		Width = 8,
		KeyTip = 16
	}

	/// <summary>A keyboard shortcut of a bar item.</summary>
	public class BarShortcut
	{
		public static readonly BarShortcut Empty = new BarShortcut(Keys.None);

		public BarShortcut(Keys key)
		{
			Key = key;
		}

		public BarShortcut(Shortcut shortcut)
			: this((Keys)shortcut)
		{
		}

		public Keys Key { get; }

		public bool IsExist => Key != Keys.None;

		public override string ToString()
		{
			return IsExist ? new KeysConverter().ConvertToString(Key) : string.Empty;
		}
	}

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link)
		{
			Item = item;
			Link = link;
		}

		public BarItem Item { get; }

		public BarItemLink Link { get; }
	}

	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	/// <summary>One appearance of a bar item on a bar, sub-menu or popup menu.</summary>
	public class BarItemLink
	{
		internal BarItemLink(BarItem item, LinkPersistInfo info)
		{
			Item = item;
			Info = info;
		}

		public BarItem Item { get; }

		internal LinkPersistInfo Info { get; }

		public bool BeginGroup
		{
			get => Info.BeginGroup;
			set => Info.BeginGroup = value;
		}

		/// <summary>The link's own caption when one is defined, else the item's.</summary>
		public string Caption
		{
			get => (Info.UserDefine & BarLinkUserDefines.Caption) != 0 && Info.UserCaption != null ? Info.UserCaption : Item.Caption;
			set => UserCaption = value;
		}

		public BarItemPaintStyle PaintStyle => (Info.UserDefine & BarLinkUserDefines.PaintStyle) != 0 ? Info.UserPaintStyle : Item.PaintStyle;

		public BarLinkUserDefines UserDefine
		{
			get => Info.UserDefine;
			set { Info.UserDefine = value; Item.Manager?.UpdateUI(); }
		}

		public string UserCaption
		{
			get => Info.UserCaption;
			set { Info.UserCaption = value; Item.Manager?.UpdateUI(); }
		}

		public BarItemPaintStyle UserPaintStyle
		{
			get => Info.UserPaintStyle;
			set { Info.UserPaintStyle = value; Item.Manager?.UpdateUI(); }
		}

		public bool Visible
		{
			get => Info.Visible;
			set => Info.Visible = value;
		}
	}

	/// <summary>What a bar or sub-menu remembers of one of its item links.</summary>
	public class LinkPersistInfo
	{
		private string userCaption;
		private BarItemPaintStyle userPaintStyle;

		public LinkPersistInfo()
		{
			Visible = true;
		}

		public LinkPersistInfo(BarItem item)
			: this()
		{
			Item = item;
		}

		public LinkPersistInfo(BarItem item, bool beginGroup)
			: this(item)
		{
			BeginGroup = beginGroup;
		}

		public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item)
			: this(item)
		{
			UserDefine = userDefine;
		}

		public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, bool beginGroup)
			: this(userDefine, item)
		{
			BeginGroup = beginGroup;
		}

		public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width, string keyTip, BarItemPaintStyle paintStyle)
			: this(item)
		{
			userCaption = caption;
			userPaintStyle = paintStyle;
			UserDefine = userDefine;
			BeginGroup = beginGroup;
			Visible = visible;
			MostRecentlyUsed = mostRecentlyUsed;
			Width = width;
			KeyTip = keyTip;
		}

		public bool MostRecentlyUsed { get; set; } = true;

		public int Width { get; set; }

		public string KeyTip { get; set; }

		public BarItem Item { get; set; }

		public bool BeginGroup { get; set; }

		public bool Visible { get; set; }

		public BarLinkUserDefines UserDefine { get; set; }

		public string UserCaption
		{
			get => userCaption;
			set
			{
				userCaption = value;
				UserDefine |= BarLinkUserDefines.Caption;
			}
		}

		public BarItemPaintStyle UserPaintStyle
		{
			get => userPaintStyle;
			set
			{
				userPaintStyle = value;
				UserDefine |= BarLinkUserDefines.PaintStyle;
			}
		}
	}

	/// <summary>The links of a bar, sub-menu or popup menu, kept as persist infos.</summary>
	public class LinksInfo : CollectionBase
	{
		internal event EventHandler Changed;

		public LinkPersistInfo this[int index] => (LinkPersistInfo)List[index];

		public int Add(LinkPersistInfo info)
		{
			return List.Add(info);
		}

		public void AddRange(LinkPersistInfo[] infos)
		{
			foreach (LinkPersistInfo info in infos) List.Add(info);
		}

		public void Remove(LinkPersistInfo info)
		{
			List.Remove(info);
		}

		public void Insert(int index, LinkPersistInfo info)
		{
			List.Insert(index, info);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnClearComplete()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>The item links made from a links info list.</summary>
	public class BarItemLinkCollection : IEnumerable<BarItemLink>, IEnumerable
	{
		private readonly LinksInfo infos;

		internal BarItemLinkCollection(LinksInfo infos)
		{
			this.infos = infos;
		}

		private IEnumerable<BarItemLink> Links => infos.Cast<LinkPersistInfo>().Where(i => i.Item != null).Select(i => i.Item.GetLink(i));

		public int Count => Links.Count();

		public BarItemLink this[int index] => Links.ElementAt(index);

		public BarItemLink Add(BarItem item)
		{
			LinkPersistInfo info = new LinkPersistInfo(item);
			infos.Add(info);
			return item.GetLink(info);
		}

		public BarItemLink Add(BarItem item, bool beginGroup)
		{
			LinkPersistInfo info = new LinkPersistInfo(item, beginGroup);
			infos.Add(info);
			return item.GetLink(info);
		}

		public void AddRange(BarItem[] items)
		{
			foreach (BarItem item in items) Add(item);
		}

		public void Remove(BarItemLink link)
		{
			infos.Remove(link.Info);
		}

		public void Remove(BarItem item)
		{
			foreach (LinkPersistInfo info in infos.Cast<LinkPersistInfo>().Where(i => i.Item == item).ToList()) infos.Remove(info);
		}

		public void Clear()
		{
			infos.Clear();
		}

		public bool Contains(BarItem item)
		{
			return infos.Cast<LinkPersistInfo>().Any(i => i.Item == item);
		}

		public IEnumerator<BarItemLink> GetEnumerator()
		{
			return Links.ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class BarItem : Component
	{
		private static readonly object itemClick = new object();
		private readonly Dictionary<LinkPersistInfo, BarItemLink> links = new Dictionary<LinkPersistInfo, BarItemLink>();
		private string caption = string.Empty;
		private bool enabled = true;
		private BarItemVisibility visibility = BarItemVisibility.Always;
		private Image glyph;
		private int imageIndex = -1;
		private string hint = string.Empty;

		public BarItem()
		{
			Name = string.Empty;
			Description = string.Empty;
			ItemShortcut = BarShortcut.Empty;
		}

		public BarItem(BarManager manager, string caption)
			: this()
		{
			this.caption = caption ?? string.Empty;
			manager?.Items.Add(this);
		}

		public BarItem(BarManager manager, string caption, int imageIndex)
			: this(manager, caption)
		{
			this.imageIndex = imageIndex;
		}

		public string Name { get; set; }

		public int Id { get; set; } = -1;

		public object Tag { get; set; }

		public string Description { get; set; }

		public BarManager Manager { get; internal set; }

		public string Caption
		{
			get => caption;
			set { caption = value ?? string.Empty; OnChanged(); }
		}

		public string Hint
		{
			get => hint;
			set { hint = value ?? string.Empty; OnChanged(); }
		}

		public bool Enabled
		{
			get => enabled;
			set { enabled = value; OnChanged(); }
		}

		public BarItemVisibility Visibility
		{
			get => visibility;
			set { visibility = value; OnChanged(); }
		}

		public Image Glyph
		{
			get => glyph;
			set { glyph = value; OnChanged(); }
		}

		public int ImageIndex
		{
			get => imageIndex;
			set { imageIndex = value; OnChanged(); }
		}

		public BarItemPaintStyle PaintStyle { get; set; } = BarItemPaintStyle.Standard;

		public BarShortcut ItemShortcut { get; set; }

		public BarShortcut ShortCut
		{
			get => ItemShortcut;
			set => ItemShortcut = value;
		}

		public event ItemClickEventHandler ItemClick
		{
			add { Events.AddHandler(itemClick, value); }
			remove { Events.RemoveHandler(itemClick, value); }
		}

		/// <summary>All links of this item on bars and menus.</summary>
		public IEnumerable<BarItemLink> Links => links.Values.ToList();

		internal BarItemLink GetLink(LinkPersistInfo info)
		{
			if (!links.TryGetValue(info, out BarItemLink link))
			{
				link = new BarItemLink(this, info);
				links[info] = link;
			}
			return link;
		}

		/// <summary>Clicks the item as the user would.</summary>
		public void PerformClick()
		{
			PerformClick(null);
		}

		public virtual void PerformClick(BarItemLink link)
		{
			if (!enabled) return;
			OnClick(link);
		}

		protected virtual void OnClick(BarItemLink link)
		{
			ItemClickEventArgs e = new ItemClickEventArgs(this, link);
			((ItemClickEventHandler)Events[itemClick])?.Invoke(this, e);
			Manager?.RaiseItemClick(e);
		}

		protected void OnChanged()
		{
			Manager?.OnItemChanged(this);
		}

		/// <summary>The image shown: the glyph, else the manager's image at ImageIndex.</summary>
		public Image GetImage()
		{
			if (glyph != null) return glyph;
			if (imageIndex >= 0 && Manager?.Images is ImageList list && imageIndex < list.Images.Count) return list.Images[imageIndex];
			return null;
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(caption) ? Name : caption;
		}
	}

	public class BarButtonItem : BarItem
	{
		public BarButtonItem()
		{
		}

		public BarButtonItem(BarManager manager, string caption)
			: base(manager, caption)
		{
		}

		public BarButtonItem(BarManager manager, string caption, int imageIndex)
			: base(manager, caption, imageIndex)
		{
		}

		public BarButtonStyle ButtonStyle { get; set; }

		public PopupMenu DropDownControl { get; set; }

		public int GroupIndex { get; set; }

		public bool AllowAllUp { get; set; }

		private bool down;

		public bool Down
		{
			get => down;
			set { down = value; OnChanged(); }
		}

		protected override void OnClick(BarItemLink link)
		{
			if (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown)
			{
				// Other check buttons with the same GroupIndex are not released here, unlike
				// DevExpress, where buttons that share a non-zero GroupIndex act as one radio
				// group.
				Down = !down || (GroupIndex != 0 && !AllowAllUp);
			}
			base.OnClick(link);
		}
	}

	public class BarCheckItem : BarItem
	{
		private bool isChecked;

		public BarCheckItem()
		{
		}

		public BarCheckItem(BarManager manager)
			: base(manager, string.Empty)
		{
		}

		public BarCheckItem(BarManager manager, bool isChecked)
			: base(manager, string.Empty)
		{
			this.isChecked = isChecked;
		}

		public BarCheckItem(BarManager manager, string caption)
			: base(manager, caption)
		{
		}

		public event ItemClickEventHandler CheckedChanged;

		public int GroupIndex { get; set; }

		public bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value) return;
				isChecked = value;
				OnChanged();
				CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
			}
		}

		protected override void OnClick(BarItemLink link)
		{
			// GroupIndex is not consulted in this stub, so checking one item leaves others with
			// the same GroupIndex checked, unlike DevExpress, where such items act as a radio
			// group.
			Checked = !isChecked;
			base.OnClick(link);
		}
	}

	public class BarStaticItem : BarItem
	{
		public StringAlignment TextAlignment { get; set; } = StringAlignment.Near;

		public bool AutoSize { get; set; } = true;

		public int Width { get; set; }
	}

	/// <summary>An item that holds other items' links (a sub-menu).</summary>
	public class BarCustomContainerItem : BarItem
	{
		public BarCustomContainerItem()
		{
			LinksPersistInfo = new LinksInfo();
			ItemLinks = new BarItemLinkCollection(LinksPersistInfo);
			LinksPersistInfo.Changed += (s, e) => OnChanged();
		}

		public LinksInfo LinksPersistInfo { get; private set; }

		public BarItemLinkCollection ItemLinks { get; private set; }

		public BarItemLink AddItem(BarItem item)
		{
			return ItemLinks.Add(item);
		}

		public void AddItems(BarItem[] items)
		{
			foreach (BarItem item in items) AddItem(item);
		}
	}

	public class BarSubItem : BarCustomContainerItem
	{
		public BarSubItem()
		{
		}

		public BarSubItem(BarManager manager, string caption)
		{
			Caption = caption;
			manager?.Items.Add(this);
		}

		public event EventHandler Popup;

		internal void RaisePopup()
		{
			Popup?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>A sub-menu that lists the MDI children of the manager's form.</summary>
	public class BarMdiChildrenListItem : BarItem
	{
	}

	public class BarItems : CollectionBase, IEnumerable<BarItem>
	{
		private readonly BarManager manager;

		internal BarItems(BarManager manager)
		{
			this.manager = manager;
		}

		public BarItem this[int index] => (BarItem)List[index];

		public BarItem this[string name] => List.Cast<BarItem>().FirstOrDefault(i => i.Name == name);

		public int Add(BarItem item)
		{
			if (List.Contains(item)) return List.IndexOf(item);
			return List.Add(item);
		}

		public void AddRange(BarItem[] items)
		{
			foreach (BarItem item in items) Add(item);
		}

		public void Remove(BarItem item)
		{
			List.Remove(item);
		}

		public bool Contains(BarItem item)
		{
			return List.Contains(item);
		}

		public int IndexOf(BarItem item)
		{
			return List.IndexOf(item);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			BarItem item = (BarItem)value;
			item.Manager = manager;
			if (item.Id < 0) item.Id = manager.GetNewItemId();
			else manager.NoteItemId(item.Id);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((BarItem)value).Manager = null;
			manager.UpdateUI();
		}

		IEnumerator<BarItem> IEnumerable<BarItem>.GetEnumerator()
		{
			foreach (BarItem item in List) yield return item;
		}
	}

	/// <summary>
	/// UpdateUI reads only DrawDragBorder here; UseWholeRow, MultiLine and AllowQuickCustomization
	/// change nothing in this stub, unlike DevExpress, where they change how the bar is laid out
	/// and customized.
	/// </summary>
	public class BarOptions
	{
		public bool UseWholeRow { get; set; }

		public bool DrawDragBorder { get; set; } = true;

		public bool MultiLine { get; set; }

		public bool AllowQuickCustomization { get; set; } = true;
	}

	public class Bar
	{
		private BarDockStyle dockStyle = BarDockStyle.Top;
		private bool visible = true;
		private string text = string.Empty;

		public Bar()
		{
			LinksPersistInfo = new LinksInfo();
			ItemLinks = new BarItemLinkCollection(LinksPersistInfo);
			LinksPersistInfo.Changed += (s, e) => Manager?.UpdateUI();
			OptionsBar = new BarOptions();
			BarName = string.Empty;
		}

		public Bar(BarManager manager)
			: this()
		{
			manager?.Bars.Add(this);
		}

		public Bar(BarManager manager, string name)
			: this(manager)
		{
			BarName = name;
			Text = name;
		}

		public string BarName { get; set; }

		public string Text
		{
			get => text;
			set { text = value ?? string.Empty; Manager?.UpdateUI(); }
		}

		public BarManager Manager { get; internal set; }

		public int DockCol { get; set; }

		public int DockRow { get; set; }

		public BarDockStyle DockStyle
		{
			get => dockStyle;
			set { dockStyle = value; Manager?.UpdateUI(); }
		}

		public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;

		public bool Visible
		{
			get => visible;
			set { visible = value; Manager?.UpdateUI(); }
		}

		public int Offset { get; set; }

		public BarOptions OptionsBar { get; private set; }

		public LinksInfo LinksPersistInfo { get; private set; }

		public BarItemLinkCollection ItemLinks { get; private set; }

		/// <summary>The bar whose links this bar shows after its own until UnMerge.</summary>
		public Bar MergedBar { get; private set; }

		public void Merge(Bar bar)
		{
			if (bar == this) return;
			MergedBar = bar;
			Manager?.UpdateUI();
		}

		public void UnMerge()
		{
			if (MergedBar == null) return;
			MergedBar = null;
			Manager?.UpdateUI();
		}

		public bool IsMainMenu => Manager != null && Manager.MainMenu == this;

		public bool IsStatusBar => Manager != null && Manager.StatusBar == this;

		public BarItemLink AddItem(BarItem item)
		{
			return ItemLinks.Add(item);
		}

		public void AddItems(BarItem[] items)
		{
			foreach (BarItem item in items) AddItem(item);
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(text) ? BarName : text;
		}
	}

	public class Bars : CollectionBase, IEnumerable<Bar>
	{
		private readonly BarManager manager;

		internal Bars(BarManager manager)
		{
			this.manager = manager;
		}

		public Bar this[int index] => (Bar)List[index];

		public Bar this[string barName] => List.Cast<Bar>().FirstOrDefault(b => b.BarName == barName);

		public int Add(Bar bar)
		{
			if (List.Contains(bar)) return List.IndexOf(bar);
			return List.Add(bar);
		}

		public void AddRange(Bar[] bars)
		{
			foreach (Bar bar in bars) Add(bar);
		}

		public void Remove(Bar bar)
		{
			List.Remove(bar);
		}

		public bool Contains(Bar bar)
		{
			return List.Contains(bar);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((Bar)value).Manager = manager;
			manager.UpdateUI();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Bar bar = (Bar)value;
			bar.Manager = null;
			if (manager.MainMenu == bar) manager.MainMenu = null;
			if (manager.StatusBar == bar) manager.StatusBar = null;
			manager.UpdateUI();
		}

		protected override void OnClear()
		{
			foreach (Bar bar in List) bar.Manager = null;
			manager.MainMenu = null;
			manager.StatusBar = null;
		}

		protected override void OnClearComplete()
		{
			manager.UpdateUI();
		}

		IEnumerator<Bar> IEnumerable<Bar>.GetEnumerator()
		{
			foreach (Bar bar in List) yield return bar;
		}
	}

	public class BarManager : Component, ISupportInitialize
	{
		private static readonly object itemClick = new object();
		private readonly List<ToolStrip> strips = new List<ToolStrip>();
		private Control form;
		private Bar mainMenu;
		private Bar statusBar;
		private int updateCount;
		private int maxItemId;

		public BarManager()
		{
			Items = new BarItems(this);
			Bars = new Bars(this);
		}

		public BarManager(IContainer container)
			: this()
		{
			container?.Add(this);
		}

		public BarItems Items { get; private set; }

		public Bars Bars { get; private set; }

		/// <summary>
		/// Only an ImageList yields images in this stub; DevExpress also accepts its own image
		/// collections, such as ImageCollection.
		/// </summary>
		public object Images { get; set; }

		public bool AllowQuickCustomization { get; set; } = true;

		public Control Form
		{
			get => form;
			set
			{
				if (form == value) return;
				RemoveStrips();
				form = value;
				UpdateUI();
			}
		}

		public Bar MainMenu
		{
			get => mainMenu;
			set { mainMenu = value; UpdateUI(); }
		}

		public Bar StatusBar
		{
			get => statusBar;
			set { statusBar = value; UpdateUI(); }
		}

		public event ItemClickEventHandler ItemClick
		{
			add { Events.AddHandler(itemClick, value); }
			remove { Events.RemoveHandler(itemClick, value); }
		}

		public int GetNewItemId()
		{
			return maxItemId++;
		}

		internal void NoteItemId(int id)
		{
			if (id >= maxItemId) maxItemId = id + 1;
		}

		internal void RaiseItemClick(ItemClickEventArgs e)
		{
			((ItemClickEventHandler)Events[itemClick])?.Invoke(this, e);
		}

		/// <summary>The manager that serves a control's form, if any.</summary>
		private readonly Dictionary<Control, PopupMenu> contextMenus = new Dictionary<Control, PopupMenu>();

		/// <summary>Shows the popup menu when the control is right-clicked; null removes it.</summary>
		public void SetPopupContextMenu(Control control, PopupMenu menu)
		{
			if (control == null) return;
			if (!contextMenus.ContainsKey(control))
			{
				control.MouseUp += (s, e) =>
				{
					if (e.Button == MouseButtons.Right && contextMenus.TryGetValue(control, out PopupMenu m) && m != null)
					{
						if (m.Manager == null) m.Manager = this;
						m.ShowPopup(control.PointToScreen(e.Location));
					}
				};
			}
			contextMenus[control] = menu;
		}

		public static BarManager FindManager(Control control)
		{
			for (Control c = control; c != null; c = c.Parent)
			{
				if (c.Tag is BarManager m) return m;
				foreach (ToolStrip s in c.Controls.OfType<ToolStrip>())
				{
					if (s.Tag is BarManager sm) return sm;
				}
			}
			return null;
		}

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0) UpdateUI();
		}

		public void BeginInit()
		{
			BeginUpdate();
		}

		public void EndInit()
		{
			EndUpdate();
		}

		internal void OnItemChanged(BarItem item)
		{
			UpdateUI();
		}

		#region building the tool strips

		/// <summary>Lays the bars out on the form again.</summary>
		internal void UpdateUI()
		{
			if (updateCount > 0 || form == null || form.IsDisposed) return;
			form.SuspendLayout();
			try
			{
				RemoveStrips();
				// DevExpress places bars that share a DockRow side by side at their DockCol and
				// shows a bar whose DockStyle is None as floating. Here every visible docked bar
				// becomes its own full-width strip, and a bar with DockStyle None is not shown at
				// all.
				foreach (Bar bar in Bars.Cast<Bar>().Where(b => b.Visible && b.DockStyle != BarDockStyle.None).OrderByDescending(b => b.DockRow).ThenByDescending(b => b.DockCol))
				{
					ToolStrip strip = bar == mainMenu ? new MenuStrip() : (bar == statusBar ? new StatusStrip() : new ToolStrip());
					strip.Tag = this;
					strip.Name = bar.BarName;
					strip.Text = bar.Text;
					strip.Dock = bar == statusBar ? DockStyle.Bottom : ToDock(bar.DockStyle);
					strip.GripStyle = bar.OptionsBar.DrawDragBorder ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
					strip.ImageList = Images as ImageList;
					if (form is Form f && bar == mainMenu && f.MainMenuStrip == null) f.MainMenuStrip = (MenuStrip)strip;
					AddLinks(strip.Items, bar.LinksPersistInfo, bar == mainMenu);
					if (bar.MergedBar != null) AddLinks(strip.Items, bar.MergedBar.LinksPersistInfo, bar == mainMenu);
					strips.Add(strip);
					form.Controls.Add(strip);
				}
			}
			finally
			{
				form.ResumeLayout(true);
			}
		}

		private static DockStyle ToDock(BarDockStyle dock)
		{
			switch (dock)
			{
				case BarDockStyle.Left:
					return DockStyle.Left;
				case BarDockStyle.Right:
					return DockStyle.Right;
				case BarDockStyle.Bottom:
					return DockStyle.Bottom;
				// Standalone bars dock at the top in this stub, whereas DevExpress places them in
				// a standalone bar dock control.
				default:
					return DockStyle.Top;
			}
		}

		private void RemoveStrips()
		{
			foreach (ToolStrip strip in strips)
			{
				strip.Parent?.Controls.Remove(strip);
				if (form is Form f && f.MainMenuStrip == strip) f.MainMenuStrip = null;
				strip.Dispose();
			}
			strips.Clear();
		}

		/// <summary>Adds a tool strip item for each visible link; inMenu makes menu items.</summary>
		internal void AddLinks(ToolStripItemCollection target, LinksInfo links, bool inMenu)
		{
			foreach (LinkPersistInfo info in links)
			{
				BarItem item = info.Item;
				if (item == null || !info.Visible || item.Visibility == BarItemVisibility.Never || item.Visibility == BarItemVisibility.OnlyInCustomizing) continue;
				if (info.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
				target.Add(CreateStripItem(item, item.GetLink(info), inMenu));
			}
		}

		private ToolStripItem CreateStripItem(BarItem item, BarItemLink link, bool inMenu)
		{
			ToolStripItem result;
			if (item is BarCustomContainerItem container)
			{
				ToolStripDropDownItem drop = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
				AddLinks(drop.DropDownItems, container.LinksPersistInfo, true);
				if (item is BarSubItem sub) drop.DropDownOpening += (s, e) => sub.RaisePopup();
				result = drop;
			}
			else if (item is BarMdiChildrenListItem)
			{
				ToolStripMenuItem menu = new ToolStripMenuItem();
				menu.DropDownItems.Add(new ToolStripMenuItem(string.Empty));
				menu.DropDownOpening += (s, e) => FillMdiChildren(menu);
				result = menu;
			}
			else if (item is BarStaticItem)
			{
				result = inMenu ? (ToolStripItem)new ToolStripMenuItem { Enabled = false } : new ToolStripLabel();
			}
			else if (item is BarButtonItem button && button.DropDownControl != null && !inMenu)
			{
				ToolStripSplitButton split = new ToolStripSplitButton();
				split.ButtonClick += (s, e) => item.PerformClick(link);
				split.DropDownOpening += (s, e) =>
				{
					split.DropDownItems.Clear();
					AddLinks(split.DropDownItems, button.DropDownControl.LinksPersistInfo, true);
				};
				split.DropDownItems.Add(new ToolStripMenuItem(string.Empty));
				result = split;
			}
			else
			{
				result = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
				result.Click += (s, e) => item.PerformClick(link);
			}
			result.Name = item.Name;
			result.Text = link.Caption;
			result.ToolTipText = string.IsNullOrEmpty(item.Hint) ? link.Caption : item.Hint;
			result.Enabled = item.Enabled;
			result.Image = item.GetImage();
			result.Tag = item;
			BarItemPaintStyle style = link.PaintStyle;
			result.DisplayStyle = inMenu || style == BarItemPaintStyle.CaptionGlyph || result.Image == null ? ToolStripItemDisplayStyle.ImageAndText : (style == BarItemPaintStyle.Caption ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image);
			if (result is ToolStripMenuItem mi)
			{
				// Only menu items get a working shortcut here, so an item whose links sit only on
				// tool bars has none, while the DevExpress bar manager handles item shortcuts
				// itself.
				if (item.ItemShortcut.IsExist && !(item is BarCustomContainerItem))
				{
					try
					{
						mi.ShortcutKeys = item.ItemShortcut.Key;
					}
					catch (InvalidEnumArgumentException)
					{
						mi.ShortcutKeyDisplayString = item.ItemShortcut.ToString();
					}
				}
				if (item is BarCheckItem c) mi.Checked = c.Checked;
				else if (item is BarButtonItem b && b.ButtonStyle == BarButtonStyle.Check) mi.Checked = b.Down;
			}
			else if (result is ToolStripButton tb)
			{
				if (item is BarCheckItem c) tb.Checked = c.Checked;
				else if (item is BarButtonItem b && b.ButtonStyle == BarButtonStyle.Check) tb.Checked = b.Down;
			}
			return result;
		}

		private void FillMdiChildren(ToolStripMenuItem menu)
		{
			menu.DropDownItems.Clear();
			Form f = form as Form ?? form?.FindForm();
			if (f == null || !f.IsMdiContainer) return;
			foreach (Form child in f.MdiChildren)
			{
				Form target = child;
				ToolStripMenuItem mi = new ToolStripMenuItem(child.Text) { Checked = f.ActiveMdiChild == child };
				mi.Click += (s, e) => target.Activate();
				menu.DropDownItems.Add(mi);
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing) RemoveStrips();
			base.Dispose(disposing);
		}
	}

	/// <summary>A context menu of bar item links.</summary>
	public class PopupMenu : Component
	{
		private ContextMenuStrip menu;

		public PopupMenu()
		{
			LinksPersistInfo = new LinksInfo();
			ItemLinks = new BarItemLinkCollection(LinksPersistInfo);
		}

		public PopupMenu(IContainer container)
			: this()
		{
			container?.Add(this);
		}

		public PopupMenu(BarManager manager)
			: this()
		{
			Manager = manager;
		}

		public BarManager Manager { get; set; }

		public string Name { get; set; }

		public LinksInfo LinksPersistInfo { get; private set; }

		public BarItemLinkCollection ItemLinks { get; private set; }

		public bool Visible => menu != null && menu.Visible;

		public event CancelEventHandler BeforePopup;

		public event EventHandler Popup;

		public event EventHandler CloseUp;

		public BarItemLink AddItem(BarItem item)
		{
			if (Manager != null && item.Manager == null) Manager.Items.Add(item);
			return ItemLinks.Add(item);
		}

		public void AddItems(BarItem[] items)
		{
			foreach (BarItem item in items) AddItem(item);
		}

		/// <summary>Shows the menu at a screen point.</summary>
		public void ShowPopup(Point point)
		{
			CancelEventArgs e = new CancelEventArgs();
			BeforePopup?.Invoke(this, e);
			if (e.Cancel) return;
			menu?.Dispose();
			menu = new ContextMenuStrip { ImageList = Manager?.Images as ImageList };
			(Manager ?? new BarManager()).AddLinks(menu.Items, LinksPersistInfo, true);
			menu.Closed += (s, a) => CloseUp?.Invoke(this, EventArgs.Empty);
			menu.Show(point);
			Popup?.Invoke(this, EventArgs.Empty);
		}

		public void ShowPopup(BarManager manager, Point point)
		{
			Manager = manager;
			ShowPopup(point);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) menu?.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>A panel of controls shown as a drop-down.</summary>
	public class PopupControlContainer : Panel
	{
		private ToolStripDropDown host;

		public PopupControlContainer()
		{
			Visible = false;
			BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		}

		public BarManager Manager { get; set; }

		public event EventHandler CloseUp;

		public void ShowPopup(Point screenPoint)
		{
			if (host == null)
			{
				Parent?.Controls.Remove(this);
				Visible = true;
				host = new ToolStripDropDown { AutoSize = false, Padding = Padding.Empty };
				host.Items.Add(new ToolStripControlHost(this) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty, Size = Size });
				host.Closed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
			}
			host.Size = Size;
			host.Show(screenPoint);
		}

		public void ShowPopup(BarManager manager, Point screenPoint)
		{
			Manager = manager;
			ShowPopup(screenPoint);
		}
	}
}
