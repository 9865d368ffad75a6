// Stand-in for the DevExpress library's base editors, written from this program's callers: BaseEdit
// keeps an edit value and its settings (a repository item); TextEdit edits it in a text box;
// ButtonEdit adds buttons beside the text; PopupBaseEdit opens a drop-down form from its button.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class BaseEdit : Control, ISupportInitialize
	{
		private readonly RepositoryItem properties;
		private object editValue;
		private BorderStyles borderStyle = BorderStyles.Default;
		private bool initializing;

		public BaseEdit()
		{
			properties = CreateRepositoryItem();
			properties.SetOwnerEdit(this);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
			LookAndFeel = new UserLookAndFeel();
			Size = DefaultEditSize;
		}

		protected virtual Size DefaultEditSize => new Size(100, 20);

		/// <summary>Creates the settings object of this editor kind.</summary>
		protected virtual RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItem();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RepositoryItem Properties => properties;

		public UserLookAndFeel LookAndFeel { get; private set; }

		public virtual object EditValue
		{
			get => editValue;
			set
			{
				if (Equals(editValue, value)) return;
				ChangingEventArgs e = new ChangingEventArgs(editValue, value);
				properties.RaiseEditValueChanging(e);
				if (e.Cancel)
				{
					UpdateDisplay();
					return;
				}
				editValue = e.NewValue;
				OnEditValueChanged();
			}
		}

		/// <summary>Sets the value without raising the changing/changed events.</summary>
		protected void SetEditValueCore(object value)
		{
			editValue = value;
		}

		/// <summary>
		/// Never assigned in this stub, so it always returns null, unlike DevExpress, where it
		/// holds the value the editor had before the current edit began.
		/// </summary>
		public object OldEditValue { get; private set; }

		public bool IsModified { get; set; }

		public bool ReadOnly
		{
			get => properties.ReadOnly;
			set => properties.ReadOnly = value;
		}

		/// <summary>
		/// Only stored in this stub: nothing reads it, so no error icon or tooltip appears, unlike
		/// DevExpress, where a non-empty ErrorText shows an error icon beside the editor.
		/// </summary>
		public string ErrorText { get; set; }

		public BorderStyles BorderStyle
		{
			get => borderStyle;
			set
			{
				borderStyle = value;
				OnPropertiesChanged();
			}
		}

		public event EventHandler EditValueChanged
		{
			add { properties.EditValueChanged += value; }
			remove { properties.EditValueChanged -= value; }
		}

		public event ChangingEventHandler EditValueChanging
		{
			add { properties.EditValueChanging += value; }
			remove { properties.EditValueChanging -= value; }
		}

		public event CustomDisplayTextEventHandler CustomDisplayText
		{
			add { properties.CustomDisplayText += value; }
			remove { properties.CustomDisplayText -= value; }
		}

		/// <summary>The edit value shown as text.</summary>
		public override string Text
		{
			get => properties.GetDisplayText(properties.DisplayFormat, EditValue);
			set => EditValue = value;
		}

		protected virtual void OnEditValueChanged()
		{
			IsModified = true;
			UpdateDisplay();
			properties.RaiseEditValueChanged(EventArgs.Empty);
			OnTextChanged(EventArgs.Empty);
		}

		/// <summary>Shows the current value in the editor's inner control.</summary>
		protected virtual void UpdateDisplay()
		{
			Invalidate();
		}

		protected internal virtual void OnPropertiesChanged()
		{
			if (initializing) return;
			ApplyProperties();
			UpdateDisplay();
			Invalidate();
		}

		/// <summary>Pushes the settings to the inner control.</summary>
		protected virtual void ApplyProperties()
		{
			AppearanceObject app = properties.Appearance;
			if (app.Options.UseBackColor && !app.BackColor.IsEmpty) BackColor = app.BackColor;
			if (app.Options.UseForeColor && !app.ForeColor.IsEmpty) ForeColor = app.ForeColor;
			if (app.Options.UseFont) Font = app.Font;
			Enabled = properties.Enabled && Enabled;
		}

		public virtual void Reset()
		{
			EditValue = null;
		}

		public void BeginInit()
		{
			initializing = true;
			properties.BeginInit();
		}

		public void EndInit()
		{
			properties.EndInit();
			initializing = false;
			OnPropertiesChanged();
		}

		protected BorderStyles ActualBorderStyle => borderStyle == BorderStyles.Default ? (properties.BorderStyle == BorderStyles.Default ? BorderStyles.Simple : properties.BorderStyle) : borderStyle;

		/// <summary>The client area left inside the border.</summary>
		protected Rectangle ContentBounds
		{
			get
			{
				Rectangle r = ClientRectangle;
				if (ActualBorderStyle != BorderStyles.NoBorder) r.Inflate(-1, -1);
				return r;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			PaintBackground(e.Graphics);
			PaintContent(e.Graphics, ContentBounds);
			PaintBorder(e.Graphics);
		}

		protected virtual void PaintBackground(Graphics g)
		{
			using (Brush b = new SolidBrush(Enabled ? BackColor : SystemColors.Control))
			{
				g.FillRectangle(b, ClientRectangle);
			}
		}

		/// <summary>Draws what the inner control does not show (for controls without one).</summary>
		protected virtual void PaintContent(Graphics g, Rectangle bounds)
		{
		}

		protected virtual void PaintBorder(Graphics g)
		{
			switch (ActualBorderStyle)
			{
				case BorderStyles.NoBorder:
					return;
				case BorderStyles.Style3D:
					ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);
					return;
				default:
					ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
					return;
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			Invalidate();
		}
	}

	/// <summary>The text box inside a text editor; it passes its window messages to the editor first.</summary>
	public class TextBoxMaskBox : TextBox
	{
		private readonly TextEdit owner;

		public TextBoxMaskBox(TextEdit owner)
		{
			this.owner = owner;
			BorderStyle = System.Windows.Forms.BorderStyle.None;
		}

		public TextEdit OwnerEdit => owner;

		protected override void WndProc(ref Message m)
		{
			if (owner != null && owner.PreWndProc(ref m))
			{
				return;
			}
			base.WndProc(ref m);
		}
	}

	public class TextEdit : BaseEdit
	{
		private readonly TextBoxMaskBox maskBox;
		private bool updating;

		public TextEdit()
		{
			maskBox = new TextBoxMaskBox(this);
			maskBox.TextChanged += MaskBox_TextChanged;
			maskBox.KeyDown += (s, e) => OnKeyDown(e);
			maskBox.KeyPress += (s, e) => OnKeyPress(e);
			maskBox.KeyUp += (s, e) => OnKeyUp(e);
			maskBox.Enter += (s, e) => ShowEditText();
			maskBox.Leave += (s, e) => { UpdateDisplay(); };
			maskBox.DoubleClick += (s, e) => OnDoubleClick(e);
			maskBox.MouseDown += (s, e) => OnMouseDown(e);
			maskBox.MouseUp += (s, e) => OnMouseUp(e);
			maskBox.Click += (s, e) => OnClick(e);
			Controls.Add(maskBox);
			BackColor = SystemColors.Window;
			ApplyProperties();
		}

		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemTextEdit();
		}

		public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

		public TextBoxMaskBox MaskBox => maskBox;

		public int SelectionStart
		{
			get => maskBox.SelectionStart;
			set => maskBox.SelectionStart = value;
		}

		public int SelectionLength
		{
			get => maskBox.SelectionLength;
			set => maskBox.SelectionLength = value;
		}

		public string SelectedText
		{
			get => maskBox.SelectedText;
			set => maskBox.SelectedText = value;
		}

		public void SelectAll()
		{
			maskBox.SelectAll();
		}

		public void Select(int start, int length)
		{
			maskBox.Select(start, length);
		}

		public override bool Focused => (maskBox != null && maskBox.Focused) || base.Focused;

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (maskBox != null && maskBox.Visible && maskBox.CanFocus) maskBox.Focus();
		}

		internal bool PreWndProc(ref Message msg)
		{
			return OnMaskBoxPreWndProc(ref msg);
		}

		/// <summary>Lets a derived editor take a message of its text box; true means handled.</summary>
		protected virtual bool OnMaskBoxPreWndProc(ref Message msg)
		{
			return false;
		}

		private void MaskBox_TextChanged(object sender, EventArgs e)
		{
			if (updating) return;
			updating = true;
			try
			{
				EditValue = ParseEditText(maskBox.Text);
			}
			finally
			{
				updating = false;
			}
		}

		/// <summary>Turns what the user typed into the edit value.</summary>
		protected virtual object ParseEditText(string text)
		{
			return text;
		}

		/// <summary>The text shown while the user edits.</summary>
		protected virtual string GetEditText()
		{
			if (EditValue == null || EditValue is DBNull) return string.Empty;
			return Properties.EditFormat.IsEmpty ? Convert.ToString(EditValue) : Properties.EditFormat.GetDisplayText(EditValue);
		}

		private void ShowEditText()
		{
			SetMaskBoxText(GetEditText());
		}

		protected void SetMaskBoxText(string text)
		{
			if (maskBox.Text == text) return;
			bool old = updating;
			updating = true;
			try
			{
				maskBox.Text = text ?? string.Empty;
			}
			finally
			{
				updating = old;
			}
		}

		protected override void UpdateDisplay()
		{
			if (!updating && maskBox != null)
			{
				SetMaskBoxText(maskBox.Focused ? GetEditText() : Text);
			}
			base.UpdateDisplay();
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			if (maskBox == null) return;
			RepositoryItemTextEdit p = Properties;
			// A MaxLength of zero or less becomes the text box limit of 32767 characters here,
			// unlike DevExpress, where zero means the text length is not limited.
			maskBox.MaxLength = p.MaxLength > 0 ? p.MaxLength : 32767;
			maskBox.UseSystemPasswordChar = p.UseSystemPasswordChar;
			maskBox.PasswordChar = p.PasswordChar;
			maskBox.CharacterCasing = p.CharacterCasing;
			maskBox.ReadOnly = p.ReadOnly || IsTextEditorReadOnly;
			maskBox.Visible = IsTextEditorVisible;
			maskBox.Font = Font;
			maskBox.ForeColor = ForeColor;
			maskBox.BackColor = BackColor;
			AppearanceObject app = p.Appearance;
			if (app.Options.UseTextOptions)
			{
				maskBox.TextAlign = app.TextOptions.HAlignment == HorzAlignment.Center ? HorizontalAlignment.Center : (app.TextOptions.HAlignment == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left);
			}
			LayoutEditor();
		}

		protected virtual bool IsTextEditorReadOnly => false;

		protected virtual bool IsTextEditorVisible => true;

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			if (maskBox == null) return;
			maskBox.Font = Font;
			LayoutEditor();
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			if (maskBox != null) maskBox.BackColor = BackColor;
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			if (maskBox != null) maskBox.ForeColor = ForeColor;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutEditor();
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (Properties != null && Properties.AutoHeight && !(this is MemoEdit) && (specified & BoundsSpecified.Height) != 0)
			{
				height = Math.Max(height, PreferredEditHeight);
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		protected virtual int PreferredEditHeight => (Font?.Height ?? 13) + 6;

		/// <summary>Places the text box and any buttons inside the editor.</summary>
		protected virtual void LayoutEditor()
		{
			Rectangle r = ContentBounds;
			r.Inflate(-1, 0);
			LayoutText(r);
		}

		protected void LayoutText(Rectangle r)
		{
			if (maskBox == null) return;
			if (maskBox.Multiline)
			{
				maskBox.Bounds = r;
				return;
			}
			int h = maskBox.PreferredHeight;
			maskBox.Bounds = new Rectangle(r.X + 1, r.Y + Math.Max(0, (r.Height - h) / 2), Math.Max(0, r.Width - 1), Math.Min(h, r.Height));
		}
	}

	public class MemoEdit : TextEdit
	{
		public MemoEdit()
		{
			MaskBox.Multiline = true;
			ApplyProperties();
		}

		protected override Size DefaultEditSize => new Size(100, 96);

		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemMemoEdit();
		}

		public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

		public string[] Lines
		{
			get => MaskBox.Lines;
			set => EditValue = string.Join(Environment.NewLine, value ?? new string[0]);
		}

		protected override void ApplyProperties()
		{
			if (MaskBox != null && base.Properties is RepositoryItemMemoEdit p)
			{
				MaskBox.Multiline = true;
				MaskBox.AcceptsReturn = p.AcceptsReturn;
				MaskBox.AcceptsTab = p.AcceptsTab;
				MaskBox.WordWrap = p.WordWrap;
				MaskBox.ScrollBars = p.ScrollBars;
			}
			base.ApplyProperties();
		}
	}

	public class ButtonEdit : TextEdit
	{
		private readonly FlowLayoutPanel buttonPanel;

		public ButtonEdit()
		{
			buttonPanel = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty, BackColor = SystemColors.Control };
			Controls.Add(buttonPanel);
			RebuildButtons();
		}

		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemButtonEdit();
		}

		public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

		public event ButtonPressedEventHandler ButtonClick
		{
			add { Properties.ButtonClick += value; }
			remove { Properties.ButtonClick -= value; }
		}

		public event ButtonPressedEventHandler ButtonPressed
		{
			add { Properties.ButtonPressed += value; }
			remove { Properties.ButtonPressed -= value; }
		}

		protected override bool IsTextEditorReadOnly => Properties.TextEditStyle == TextEditStyles.DisableTextEditor;

		protected override bool IsTextEditorVisible => Properties.TextEditStyle != TextEditStyles.HideTextEditor;

		/// <summary>Clicks a button as the user would.</summary>
		public void PerformClick(EditorButton button)
		{
			if (button == null || !button.Enabled || Properties.ReadOnly && !AllowClickWhenReadOnly(button)) return;
			OnPressButton(new EditorButtonObjectInfoArgs(button));
			OnClickButton(new EditorButtonObjectInfoArgs(button));
		}

		protected virtual bool AllowClickWhenReadOnly(EditorButton button)
		{
			return false;
		}

		protected virtual void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			Properties.RaiseButtonPressed(new ButtonPressedEventArgs(buttonInfo.Button));
		}

		protected virtual void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			Properties.RaiseButtonClick(new ButtonPressedEventArgs(buttonInfo.Button));
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			RebuildButtons();
		}

		private void RebuildButtons()
		{
			if (buttonPanel == null) return;
			buttonPanel.SuspendLayout();
			foreach (Control c in buttonPanel.Controls) c.Dispose();
			buttonPanel.Controls.Clear();
			int width = 0;
			foreach (EditorButton eb in Properties.Buttons)
			{
				if (!eb.Visible) continue;
				EditorButton current = eb;
				Button b = new Button
				{
					FlatStyle = FlatStyle.Flat,
					Margin = Padding.Empty,
					Text = eb.Image == null ? eb.GetDisplayCaption() : string.Empty,
					Image = eb.Image,
					Enabled = eb.Enabled && Enabled,
					TabStop = false,
					Tag = eb,
					Font = new Font(FontFamily.GenericSansSerif, 7f)
				};
				b.FlatAppearance.BorderSize = 0;
				b.Width = eb.Width > 0 ? eb.Width : Math.Max(18, TextRenderer.MeasureText(b.Text, b.Font).Width + 6);
				b.Click += (s, e) => PerformClick(current);
				buttonPanel.Controls.Add(b);
				width += b.Width;
			}
			buttonPanel.Width = width;
			buttonPanel.Visible = width > 0;
			buttonPanel.ResumeLayout();
			LayoutEditor();
		}

		protected override void LayoutEditor()
		{
			if (buttonPanel == null)
			{
				base.LayoutEditor();
				return;
			}
			Rectangle r = ContentBounds;
			int bw = buttonPanel.Visible ? buttonPanel.Width : 0;
			if (!IsTextEditorVisible && bw > 0)
			{
				bw = r.Width;
			}
			buttonPanel.Bounds = new Rectangle(r.Right - bw, r.Y, bw, r.Height);
			foreach (Control c in buttonPanel.Controls) c.Height = r.Height;
			LayoutText(new Rectangle(r.X + 1, r.Y, Math.Max(0, r.Width - bw - 2), r.Height));
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			RebuildButtons();
		}
	}

	/// <summary>A button edit whose first button opens a drop-down form.</summary>
	public class PopupBaseEdit : ButtonEdit
	{
		private static readonly object popup = new object();
		private static readonly object closed = new object();
		private PopupBaseForm popupForm;

		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemPopupBase();
		}

		public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)base.Properties;

		public bool IsPopupOpen => popupForm != null && popupForm.Visible;

		public PopupBaseForm PopupForm => popupForm;

		public event EventHandler Popup
		{
			add { Events.AddHandler(popup, value); }
			remove { Events.RemoveHandler(popup, value); }
		}

		public event ClosedEventHandler Closed
		{
			add { Events.AddHandler(closed, value); }
			remove { Events.RemoveHandler(closed, value); }
		}

		public event CloseUpEventHandler CloseUp
		{
			add { Properties.CloseUp += value; }
			remove { Properties.CloseUp -= value; }
		}

		public event CancelEventHandler QueryPopUp
		{
			add { Properties.QueryPopUp += value; }
			remove { Properties.QueryPopUp -= value; }
		}

		/// <summary>Creates the drop-down form; null means the editor has none.</summary>
		protected virtual PopupBaseForm CreatePopupForm()
		{
			return null;
		}

		/// <summary>Drops the current drop-down form so that the next ShowPopup creates a new one.</summary>
		protected void ResetPopupForm()
		{
			popupForm = null;
		}

		public virtual void ShowPopup()
		{
			if (IsPopupOpen || Properties.ReadOnly) return;
			CancelEventArgs e = new CancelEventArgs();
			Properties.RaiseQueryPopUp(e);
			if (e.Cancel) return;
			if (popupForm == null || popupForm.IsDisposed)
			{
				popupForm = CreatePopupForm();
				if (popupForm == null) return;
			}
			popupForm.ShowPopupForm();
			((EventHandler)Events[popup])?.Invoke(this, EventArgs.Empty);
		}

		public virtual void ClosePopup()
		{
			ClosePopup(true);
		}

		protected internal virtual void ClosePopup(bool accept)
		{
			if (!IsPopupOpen) return;
			object value = popupForm.ResultValue;
			popupForm.HidePopupForm();
			CloseUpEventArgs e = new CloseUpEventArgs(value, accept && popupForm.HasResultValue);
			Properties.RaiseCloseUp(e);
			if (e.AcceptValue)
			{
				EditValue = e.Value;
			}
			((ClosedEventHandler)Events[closed])?.Invoke(this, new ClosedEventArgs(accept ? PopupCloseMode.Normal : PopupCloseMode.Cancel));
			if (CanFocus) Focus();
		}

		protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			if (buttonInfo.Button.Index == 0 && buttonInfo.Button.Kind != ButtonPredefines.Glyph)
			{
				if (IsPopupOpen) ClosePopup(false);
				else ShowPopup();
			}
			base.OnClickButton(buttonInfo);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled) return;
			if ((e.KeyCode == Keys.Down && e.Alt) || e.KeyCode == Keys.F4)
			{
				ShowPopup();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Escape && IsPopupOpen)
			{
				ClosePopup(false);
				e.Handled = true;
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			if (Properties.ShowDropDown == ShowDropDown.DoubleClick) ShowPopup();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (Properties.ShowDropDown == ShowDropDown.SingleClick && Properties.TextEditStyle != TextEditStyles.Standard) ShowPopup();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && popupForm != null)
			{
				popupForm.Dispose();
				popupForm = null;
			}
			base.Dispose(disposing);
		}
	}

	public enum PopupCloseMode
	{
		Normal,
		Cancel,
		Immediate
	}

	public class ClosedEventArgs : EventArgs
	{
		public ClosedEventArgs(PopupCloseMode closeMode)
		{
			CloseMode = closeMode;
		}

		public PopupCloseMode CloseMode { get; }
	}

	public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);
}
