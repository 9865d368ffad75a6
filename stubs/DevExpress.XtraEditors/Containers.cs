// Stand-in for the DevExpress library's containers, buttons, labels, list box, forms and message box,
// written from this program's callers: each derives from the Windows Forms control that does the work.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
	/// <summary>A panel drawn with one of the editor border styles.</summary>
	public class PanelControl : Panel, ISupportInitialize
	{
		private BorderStyles borderStyle = BorderStyles.Default;

		public PanelControl()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			Appearance = new AppearanceObject();
			Appearance.Changed += (s, e) => ApplyAppearance();
			LookAndFeel = new UserLookAndFeel();
		}

		public AppearanceObject Appearance { get; private set; }

		public UserLookAndFeel LookAndFeel { get; private set; }

		public new BorderStyles BorderStyle
		{
			get => borderStyle;
			set
			{
				borderStyle = value;
				Invalidate();
			}
		}

		[Browsable(true)]
		public override string Text
		{
			get => base.Text;
			set
			{
				base.Text = value;
				Invalidate();
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		private void ApplyAppearance()
		{
			if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
			if (Appearance.Options.UseForeColor && !Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
			if (Appearance.Options.UseFont) Font = Appearance.Font;
		}

		/// <summary>Lets a derived panel set what is drawn (the caption) before painting.</summary>
		protected virtual void UpdateViewInfoProperties(GroupObjectInfoArgs info)
		{
		}

		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle r = base.DisplayRectangle;
				int border = BorderWidth;
				int caption = CaptionHeight;
				return new Rectangle(r.X + border, r.Y + border + caption, Math.Max(0, r.Width - 2 * border), Math.Max(0, r.Height - 2 * border - caption));
			}
		}

		protected int BorderWidth => borderStyle == BorderStyles.NoBorder ? 0 : (borderStyle == BorderStyles.Style3D ? 2 : 1);

		/// <summary>Height of the caption bar; panels have none, group controls have one.</summary>
		protected virtual int CaptionHeight => 0;

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			GroupObjectInfoArgs info = new GroupObjectInfoArgs { Graphics = e.Graphics, Bounds = ClientRectangle, Caption = Text, ShowCaption = CaptionHeight > 0 };
			UpdateViewInfoProperties(info);
			if (info.ShowCaption && CaptionHeight > 0)
			{
				Rectangle cap = new Rectangle(BorderWidth, BorderWidth, Width - 2 * BorderWidth, CaptionHeight);
				using (Brush b = new SolidBrush(SystemColors.ControlLight)) e.Graphics.FillRectangle(b, cap);
				TextRenderer.DrawText(e.Graphics, info.Caption, Font, cap, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
			}
			switch (borderStyle)
			{
				case BorderStyles.NoBorder:
					break;
				case BorderStyles.Style3D:
					ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
					break;
				default:
					ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
					break;
			}
		}
	}

	/// <summary>A panel with its text shown as a caption bar.</summary>
	public class GroupControl : PanelControl
	{
		public bool ShowCaption { get; set; } = true;

		protected override int CaptionHeight => ShowCaption ? Font.Height + 6 : 0;
	}

	/// <summary>One of the two panels of a split container.</summary>
	public class SplitGroupPanel : PanelControl
	{
		public SplitGroupPanel()
		{
			// ShowCaption on this stub's split panel is only stored, and CaptionHeight stays zero,
			// so no caption bar is ever drawn even when it is set to true, whereas the library's
			// split group panel then shows its text as a caption.
			BorderStyle = BorderStyles.NoBorder;
		}

		public bool ShowCaption { get; set; }
	}

	public enum SplitFixedPanel
	{
		None,
		Panel1,
		Panel2
	}

	public enum SplitPanelVisibility
	{
		Both,
		Panel1,
		Panel2
	}

	/// <summary>Two panels with a movable splitter between them; Horizontal places them side by side.</summary>
	public class SplitContainerControl : ContainerControl, ISupportInitialize
	{
		private readonly SplitGroupPanel panel1;
		private readonly SplitGroupPanel panel2;
		private readonly Splitter splitter;
		private bool horizontal = true;
		private int splitterPosition = 100;
		private SplitPanelVisibility panelVisibility;

		public SplitContainerControl()
		{
			panel1 = new SplitGroupPanel { Name = "Panel1" };
			panel2 = new SplitGroupPanel { Name = "Panel2" };
			splitter = new Splitter { Width = 5, Height = 5 };
			splitter.SplitterMoved += (s, e) =>
			{
				splitterPosition = horizontal ? panel1.Width : panel1.Height;
				SplitterPositionChanged?.Invoke(this, EventArgs.Empty);
				SplitterMoved?.Invoke(this, EventArgs.Empty);
			};
			Controls.Add(panel2);
			Controls.Add(splitter);
			Controls.Add(panel1);
			Size = new Size(400, 200);
			ArrangePanels();
		}

		public SplitGroupPanel Panel1 => panel1;

		public SplitGroupPanel Panel2 => panel2;

		public event EventHandler SplitterPositionChanged;

		public event EventHandler SplitterMoved;

		public bool Horizontal
		{
			get => horizontal;
			set
			{
				horizontal = value;
				ArrangePanels();
			}
		}

		public int SplitterPosition
		{
			get => splitterPosition;
			set
			{
				splitterPosition = Math.Max(0, value);
				ArrangePanels();
				SplitterPositionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public SplitPanelVisibility PanelVisibility
		{
			get => panelVisibility;
			set
			{
				panelVisibility = value;
				ArrangePanels();
			}
		}

		/// <summary>
		/// In this stub BorderStyle is only stored and the container never reads it to draw a
		/// border, while the library's split container paints the chosen border around itself.
		/// </summary>
		public BorderStyles BorderStyle { get; set; }

		public AppearanceObject Appearance { get; } = new AppearanceObject();

		[Browsable(true)]
		public override string Text { get => base.Text; set => base.Text = value; }

		private void ArrangePanels()
		{
			SuspendLayout();
			panel1.Visible = panelVisibility != SplitPanelVisibility.Panel2;
			panel2.Visible = panelVisibility != SplitPanelVisibility.Panel1;
			splitter.Visible = panelVisibility == SplitPanelVisibility.Both;
			if (panelVisibility == SplitPanelVisibility.Panel1)
			{
				panel1.Dock = DockStyle.Fill;
			}
			else
			{
				panel1.Dock = horizontal ? DockStyle.Left : DockStyle.Top;
				splitter.Dock = horizontal ? DockStyle.Left : DockStyle.Top;
				if (horizontal) panel1.Width = splitterPosition;
				else panel1.Height = splitterPosition;
			}
			panel2.Dock = DockStyle.Fill;
			ResumeLayout(true);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			ArrangePanels();
		}
	}

	public class LabelControl : Label
	{
		public LabelControl()
		{
			AutoSize = true;
			Appearance = new AppearanceObject();
			Appearance.Changed += (s, e) => ApplyAppearance();
		}

		public AppearanceObject Appearance { get; private set; }

		private void ApplyAppearance()
		{
			if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
			if (Appearance.Options.UseForeColor && !Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
			if (Appearance.Options.UseFont) Font = Appearance.Font;
			if (Appearance.Options.UseImage) Image = Appearance.Image;
			if (Appearance.Options.UseTextOptions) TextAlign = Appearance.TextOptions.ToContentAlignment();
		}
	}

	public enum LabelAutoSizeMode
	{
		Default,
		None,
		Horizontal,
		Vertical
	}

	public class SimpleButton : Button
	{
		public SimpleButton()
		{
			Appearance = new AppearanceObject();
			Appearance.Changed += (s, e) => ApplyAppearance();
			LookAndFeel = new UserLookAndFeel();
			UseVisualStyleBackColor = true;
		}

		public new AppearanceObject Appearance { get; private set; }

		public UserLookAndFeel LookAndFeel { get; private set; }

		/// <summary>
		/// ButtonStyle is only stored here and the button keeps the Windows Forms look, while the
		/// library's SimpleButton draws its border in the chosen style.
		/// </summary>
		public BorderStyles ButtonStyle { get; set; }

		private readonly ToolTip toolTip = new ToolTip();
		private string toolTipText;

		public string ToolTip
		{
			get => toolTipText;
			set
			{
				toolTipText = value;
				toolTip.SetToolTip(this, value);
			}
		}

		private void ApplyAppearance()
		{
			if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
			if (Appearance.Options.UseForeColor && !Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
			if (Appearance.Options.UseFont) Font = Appearance.Font;
			if (Appearance.Options.UseTextOptions) TextAlign = Appearance.TextOptions.ToContentAlignment();
		}
	}

	/// <summary>A button that stays pressed until clicked again.</summary>
	public class CheckButton : CheckBox
	{
		public CheckButton()
		{
			base.Appearance = System.Windows.Forms.Appearance.Button;
			TextAlign = ContentAlignment.MiddleCenter;
			// Unlike the panel, label and simple button in this stub, this Appearance object gets
			// no Changed handler, so colors and fonts set through it never reach the check button,
			// whereas the library applies them.
			Appearance = new AppearanceObject();
		}

		public new AppearanceObject Appearance { get; private set; }

		public int GroupIndex { get; set; } = -1;

		protected override void OnCheckedChanged(EventArgs e)
		{
			base.OnCheckedChanged(e);
			// Buttons of one group behave as radio buttons.
			if (Checked && GroupIndex >= 0 && Parent != null)
			{
				foreach (Control c in Parent.Controls)
				{
					if (c is CheckButton other && other != this && other.GroupIndex == GroupIndex) other.Checked = false;
				}
			}
		}
	}

	public class ListBoxControl : ListBox
	{
		private BorderStyles borderStyle = BorderStyles.Default;

		public ListBoxControl()
		{
			Appearance = new AppearanceObject();
		}

		public AppearanceObject Appearance { get; private set; }

		public new BorderStyles BorderStyle
		{
			get => borderStyle;
			set
			{
				borderStyle = value;
				base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : (value == BorderStyles.Style3D ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle);
			}
		}
	}

	public class XtraForm : Form
	{
		public XtraForm()
		{
			// In this stub nothing ever reads the look-and-feel object, so skins or styles set on
			// it leave the form unchanged, unlike the library's XtraForm, which paints itself with
			// them.
			LookAndFeel = new UserLookAndFeel();
			Appearance = new AppearanceObject();
			Appearance.Changed += (s, e) =>
			{
				if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
				if (Appearance.Options.UseForeColor && !Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
				if (Appearance.Options.UseFont) Font = Appearance.Font;
			};
		}

		public UserLookAndFeel LookAndFeel { get; private set; }

		public AppearanceObject Appearance { get; private set; }
	}

	public class XtraUserControl : UserControl
	{
		public XtraUserControl()
		{
			LookAndFeel = new UserLookAndFeel();
			Appearance = new AppearanceObject();
		}

		public UserLookAndFeel LookAndFeel { get; private set; }

		public AppearanceObject Appearance { get; private set; }
	}

	/// <summary>The editors' message box; shown through the Windows Forms message box.</summary>
	public static class XtraMessageBox
	{
		/// <summary>
		/// Every overload passes its arguments straight on, so the standard Windows Forms message
		/// box appears here in place of the library's own skinned message form.
		/// </summary>
		public static DialogResult Show(string text)
		{
			return MessageBox.Show(text);
		}

		public static DialogResult Show(string text, string caption)
		{
			return MessageBox.Show(text, caption);
		}

		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
		{
			return MessageBox.Show(text, caption, buttons);
		}

		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(text, caption, buttons, icon);
		}

		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(text, caption, buttons, icon, defaultButton);
		}

		public static DialogResult Show(IWin32Window owner, string text)
		{
			return MessageBox.Show(owner, text);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption)
		{
			return MessageBox.Show(owner, text, caption);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
		{
			return MessageBox.Show(owner, text, caption, buttons);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
		}
	}
}

namespace DevExpress.XtraTab
{
	public class XtraTabPage : TabPage
	{
		public XtraTabPage()
		{
		}

		public XtraTabPage(string text)
			: base(text)
		{
		}

		/// <summary>
		/// In this stub PageVisible is only stored and a page set to false keeps its tab, whereas
		/// in the library that page's tab is hidden.
		/// </summary>
		public bool PageVisible { get; set; } = true;

		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}

	public class TabPageChangedEventArgs : EventArgs
	{
		public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page)
		{
			PrevPage = prevPage;
			Page = page;
		}

		public XtraTabPage PrevPage { get; }

		public XtraTabPage Page { get; }
	}

	public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

	public class XtraTabControl : TabControl, ISupportInitialize
	{
		private XtraTabPage lastPage;

		public XtraTabControl()
		{
			LookAndFeel = new UserLookAndFeel();
			Appearance = new AppearanceObject();
		}

		public event TabPageChangedEventHandler SelectedPageChanged;

		public UserLookAndFeel LookAndFeel { get; private set; }

		public new AppearanceObject Appearance { get; private set; }

		/// <summary>The space around each tab's text, as a Padding (left/top taken as the tab control's).</summary>
		public new Padding Padding
		{
			get => new Padding(base.Padding.X, base.Padding.Y, base.Padding.X, base.Padding.Y);
			set => base.Padding = new Point(value.Left, value.Top);
		}

		public XtraTabPage SelectedTabPage
		{
			get => SelectedTab as XtraTabPage;
			set => SelectedTab = value;
		}

		public int SelectedTabPageIndex
		{
			get => SelectedIndex;
			set => SelectedIndex = value;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			XtraTabPage page = SelectedTabPage;
			SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(lastPage, page));
			lastPage = page;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			lastPage = SelectedTabPage;
		}
	}
}

namespace DevExpress.XtraRichEdit
{
	/// <summary>A rich text editor over the Windows Forms rich text box.</summary>
	public class RichEditControl : RichTextBox
	{
	}
}
