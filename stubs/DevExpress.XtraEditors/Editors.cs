// Stand-in for the DevExpress library's concrete editors, written from this program's callers:
// combo box, lookup, date, calculator, spin, time, memo-ex, colour and checked-combo editors over
// text editing, and the check, picture and progress editors over their Windows Forms controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class ComboBoxEdit : PopupBaseEdit
	{
		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemComboBox();
		}

		public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

		public event EventHandler SelectedIndexChanged
		{
			add { Properties.SelectedIndexChanged += value; }
			remove { Properties.SelectedIndexChanged -= value; }
		}

		/// <summary>Raised with SelectedIndexChanged whenever the selected value changes.</summary>
		public event EventHandler SelectedValueChanged
		{
			add { Properties.SelectedIndexChanged += value; }
			remove { Properties.SelectedIndexChanged -= value; }
		}

		public int SelectedIndex
		{
			get => Properties.Items.IndexOf(EditValue);
			set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null;
		}

		public object SelectedItem
		{
			get => SelectedIndex >= 0 ? EditValue : null;
			set => EditValue = value;
		}

		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			Properties.RaiseSelectedIndexChanged(EventArgs.Empty);
		}

		protected override PopupBaseForm CreatePopupForm()
		{
			return new PopupListBoxFormBase(this, Properties.Items.Cast<object>(), EditValue, Properties.DropDownRows);
		}

		public override void ShowPopup()
		{
			// The list is rebuilt each time so that it shows the current items.
			PopupForm?.Dispose();
			ResetPopupForm();
			base.ShowPopup();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || IsPopupOpen || Properties.ReadOnly || Properties.Items.Count == 0) return;
			if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
			{
				int i = SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1);
				SelectedIndex = Math.Max(0, Math.Min(Properties.Items.Count - 1, i));
				e.Handled = true;
			}
		}
	}

	/// <summary>Shows the DisplayMember of the data source row whose ValueMember is the edit value.</summary>
	public class LookUpEdit : PopupBaseEdit
	{
		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemLookUpEdit();
		}

		public new RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)base.Properties;

		protected override bool IsTextEditorReadOnly => true;

		/// <summary>Index of the selected row in the data source.</summary>
		public int ItemIndex
		{
			get
			{
				System.Collections.IList rows = Properties.GetRows();
				object row = Properties.GetRowByKeyValue(EditValue);
				return rows == null || row == null ? -1 : rows.IndexOf(row);
			}
			set
			{
				System.Collections.IList rows = Properties.GetRows();
				if (rows == null || value < 0 || value >= rows.Count)
				{
					EditValue = null;
					return;
				}
				EditValue = RepositoryItemLookUpEdit.GetMemberValue(rows[value], Properties.ValueMember);
			}
		}

		protected override PopupBaseForm CreatePopupForm()
		{
			List<LookUpItem> items = new List<LookUpItem>();
			System.Collections.IList rows = Properties.GetRows();
			LookUpItem selected = null;
			if (rows != null)
			{
				foreach (object row in rows)
				{
					LookUpItem item = new LookUpItem(RepositoryItemLookUpEdit.GetMemberValue(row, Properties.ValueMember), Convert.ToString(RepositoryItemLookUpEdit.GetMemberValue(row, Properties.DisplayMember)));
					if (Equals(item.Value, EditValue)) selected = item;
					items.Add(item);
				}
			}
			return new LookUpPopupForm(this, items, selected, Properties.DropDownRows);
		}

		public override void ShowPopup()
		{
			PopupForm?.Dispose();
			ResetPopupForm();
			base.ShowPopup();
		}

		internal class LookUpItem
		{
			public LookUpItem(object value, string text)
			{
				Value = value;
				Text = text;
			}

			public object Value { get; }

			public string Text { get; }

			public override string ToString()
			{
				return Text;
			}
		}

		/// <summary>
		/// The drop-down in this stub is a plain one-column list box of DisplayMember texts, and
		/// the Columns, ShowHeader and ShowFooter settings are never read; the DevExpress lookup
		/// shows its rows in a grid with a column header.
		/// </summary>
		private class LookUpPopupForm : PopupListBoxFormBase
		{
			public LookUpPopupForm(PopupBaseEdit owner, List<LookUpItem> items, LookUpItem selected, int rows)
				: base(owner, items.Cast<object>(), selected, rows)
			{
			}

			public override object ResultValue => (SelectedItem as LookUpItem)?.Value;
		}
	}

	/// <summary>A list drop-down whose result a derived form may translate.</summary>
	internal class PopupListBoxFormBase : PopupBaseForm
	{
		private readonly ListBox list;
		private bool chosen;

		public PopupListBoxFormBase(PopupBaseEdit owner, IEnumerable<object> items, object selected, int rows)
			: base(owner)
		{
			list = new ListBox { Dock = DockStyle.Fill, BorderStyle = System.Windows.Forms.BorderStyle.None, IntegralHeight = false };
			list.Items.AddRange(items.ToArray());
			list.SelectedItem = selected;
			list.Click += (s, e) => { chosen = list.SelectedIndex >= 0; owner.ClosePopup(true); };
			list.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { chosen = list.SelectedIndex >= 0; owner.ClosePopup(true); } };
			Controls.Add(list);
			Padding = new Padding(1);
			Height = Math.Max(1, Math.Min(list.Items.Count, rows)) * list.ItemHeight + 4;
		}

		protected object SelectedItem => list.SelectedItem;

		public override object ResultValue => list.SelectedItem;

		public override bool HasResultValue => chosen;

		public override void ShowPopupForm()
		{
			chosen = false;
			base.ShowPopupForm();
			list.Focus();
		}
	}

	public class DateEdit : PopupBaseEdit
	{
		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemDateEdit();
		}

		public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

		public DateTime DateTime
		{
			get => EditValue is DateTime d ? d : DateTime.MinValue;
			set => EditValue = value;
		}

		/// <summary>
		/// Neither this parser nor the calendar drop-down applies the MinValue and MaxValue of the
		/// properties in this stub, so any date is taken; a DevExpress DateEdit keeps its date
		/// between those limits.
		/// </summary>
		protected override object ParseEditText(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			string format = Properties.EditFormat.FormatString;
			if (!string.IsNullOrEmpty(format) && format.Length > 1 && DateTime.TryParseExact(text, format, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime exact)) return exact;
			return DateTime.TryParse(text, out DateTime d) ? d : EditValue;
		}

		protected override PopupBaseForm CreatePopupForm()
		{
			return new CalendarPopupForm(this);
		}

		private class CalendarPopupForm : PopupBaseForm
		{
			private readonly MonthCalendar calendar;
			private bool chosen;

			public CalendarPopupForm(DateEdit owner)
				: base(owner)
			{
				calendar = new MonthCalendar { MaxSelectionCount = 1, Location = new Point(1, 1) };
				calendar.DateSelected += (s, e) => { chosen = true; owner.ClosePopup(true); };
				Controls.Add(calendar);
				ClientSize = new Size(calendar.Width + 2, calendar.Height + 2);
			}

			public override object ResultValue
			{
				get
				{
					DateTime d = calendar.SelectionStart.Date;
					// The time of day of the current value is kept.
					return OwnerEdit.EditValue is DateTime old ? d + old.TimeOfDay : d;
				}
			}

			public override bool HasResultValue => chosen;

			public override void ShowPopupForm()
			{
				chosen = false;
				if (OwnerEdit.EditValue is DateTime d && d >= calendar.MinDate && d <= calendar.MaxDate) calendar.SetDate(d);
				base.ShowPopupForm();
			}
		}
	}

	/// <summary>A numeric editor; the value is kept as a decimal.</summary>
	public class CalcEdit : PopupBaseEdit
	{
		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemCalcEdit();
		}

		public new RepositoryItemCalcEdit Properties => (RepositoryItemCalcEdit)base.Properties;

		public decimal Value
		{
			get => EditValue == null || EditValue is DBNull ? 0m : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture);
			set => EditValue = value;
		}

		protected override object ParseEditText(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal d))
			{
				return Properties.IsFloatValue ? d : decimal.Truncate(d);
			}
			return EditValue;
		}

		public override string Text
		{
			get
			{
				if (EditValue != null && !(EditValue is DBNull) && !string.IsNullOrEmpty(Properties.Mask.EditMask) && EditValue is IFormattable f)
				{
					return f.ToString(Properties.Mask.EditMask, CultureInfo.CurrentCulture);
				}
				return base.Text;
			}
			set => base.Text = value;
		}
	}

	/// <summary>A numeric editor with up/down buttons that step by Increment within MinValue..MaxValue.</summary>
	public class SpinEdit : ButtonEdit
	{
		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemSpinEdit();
		}

		public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;

		public decimal Value
		{
			get => EditValue == null || EditValue is DBNull ? 0m : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture);
			set => EditValue = Clamp(value);
		}

		private decimal Clamp(decimal value)
		{
			RepositoryItemSpinEdit p = Properties;
			if (p.MinValue != 0m || p.MaxValue != 0m)
			{
				value = Math.Max(p.MinValue, Math.Min(p.MaxValue, value));
			}
			return p.IsFloatValue ? value : decimal.Truncate(value);
		}

		protected override object ParseEditText(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal d) ? Clamp(d) : EditValue;
		}

		protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			if (buttonInfo.Button.Kind == ButtonPredefines.SpinUp || buttonInfo.Button.Kind == ButtonPredefines.Up) Value = Value + Properties.Increment;
			else if (buttonInfo.Button.Kind == ButtonPredefines.SpinDown || buttonInfo.Button.Kind == ButtonPredefines.Down) Value = Value - Properties.Increment;
			base.OnClickButton(buttonInfo);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || Properties.ReadOnly) return;
			if (e.KeyCode == Keys.Up) { Value = Value + Properties.Increment; e.Handled = true; }
			else if (e.KeyCode == Keys.Down) { Value = Value - Properties.Increment; e.Handled = true; }
		}
	}

	/// <summary>A time-of-day editor; the up/down buttons step one minute.</summary>
	public class TimeEdit : ButtonEdit
	{
		public TimeEdit()
		{
			Properties.Buttons.Clear();
			Properties.Buttons.Add(new EditorButton(ButtonPredefines.SpinUp));
			Properties.Buttons.Add(new EditorButton(ButtonPredefines.SpinDown));
			Properties.DisplayFormat.FormatString = "T";
			Properties.EditFormat.FormatString = "T";
		}

		public DateTime Time
		{
			get => EditValue is DateTime d ? d : DateTime.MinValue;
			set => EditValue = value;
		}

		protected override object ParseEditText(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			return DateTime.TryParse(text, out DateTime d) ? d : EditValue;
		}

		/// <summary>
		/// In this stub the spin buttons always add or subtract exactly one minute, and the Up and
		/// Down keys do nothing; a DevExpress TimeEdit steps the part of the time under the caret.
		/// </summary>
		protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			if (buttonInfo.Button.Kind == ButtonPredefines.SpinUp) Time = Time.AddMinutes(1);
			else if (buttonInfo.Button.Kind == ButtonPredefines.SpinDown) Time = Time.AddMinutes(-1);
			base.OnClickButton(buttonInfo);
		}
	}

	/// <summary>A one-line editor whose drop-down shows the whole text in a multi-line box.</summary>
	public class MemoExEdit : PopupBaseEdit
	{
		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemMemoExEdit();
		}

		public new RepositoryItemMemoExEdit Properties => (RepositoryItemMemoExEdit)base.Properties;

		protected override PopupBaseForm CreatePopupForm()
		{
			return new MemoPopupForm(this);
		}

		private class MemoPopupForm : PopupBaseForm
		{
			private readonly TextBox box;

			public MemoPopupForm(MemoExEdit owner)
				: base(owner)
			{
				box = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, AcceptsReturn = owner.Properties.AcceptsReturn, ReadOnly = owner.Properties.ReadOnly };
				Controls.Add(box);
				Padding = new Padding(1);
				Size = new Size(Math.Max(200, owner.Width), 120);
			}

			public override object ResultValue => box.Text;

			public override bool HasResultValue => !box.ReadOnly;

			public override void ShowPopupForm()
			{
				box.Text = Convert.ToString(OwnerEdit.EditValue);
				base.ShowPopupForm();
				box.Focus();
			}

			protected override void OnDeactivate(EventArgs e)
			{
				// Leaving the drop-down keeps what was typed.
				if (Visible) OwnerEdit.ClosePopup(true);
			}
		}
	}

	/// <summary>A colour editor; its button opens the colour dialog.</summary>
	public class ColorEdit : PopupBaseEdit
	{
		protected override bool IsTextEditorReadOnly => true;

		public Color Color
		{
			get => EditValue is Color c ? c : Color.Empty;
			set => EditValue = value;
		}

		public override string Text
		{
			get => Color.IsEmpty ? string.Empty : (Color.IsNamedColor ? Color.Name : ColorTranslator.ToHtml(Color));
			set => EditValue = string.IsNullOrEmpty(value) ? Color.Empty : ColorTranslator.FromHtml(value);
		}

		/// <summary>
		/// This stub opens the modal Windows colour dialog instead of a drop-down, unlike the
		/// DevExpress ColorEdit, which shows a colour palette in its drop-down.
		/// </summary>
		public override void ShowPopup()
		{
			if (Properties.ReadOnly) return;
			using (ColorDialog dialog = new ColorDialog { Color = Color, FullOpen = true })
			{
				if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
				{
					Color = dialog.Color;
				}
			}
		}

		protected override void PaintContent(Graphics g, Rectangle bounds)
		{
			base.PaintContent(g, bounds);
			if (Color.IsEmpty) return;
			Rectangle swatch = new Rectangle(bounds.X + 2, bounds.Y + 2, Math.Max(0, bounds.Height - 4), Math.Max(0, bounds.Height - 4));
			using (Brush b = new SolidBrush(Color)) g.FillRectangle(b, swatch);
		}
	}

	public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
	{
		public RepositoryItemCheckedComboBoxEdit()
		{
			Items = new CheckedListBoxItemCollection();
		}

		public CheckedListBoxItemCollection Items { get; private set; }

		public char SeparatorChar { get; set; } = ',';

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemCheckedComboBoxEdit source)
			{
				Items.Clear();
				Items.AddRange(source.Items.ToArray());
				SeparatorChar = source.SeparatorChar;
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(CheckedComboBoxEdit);
		}
	}

	public class CheckedListBoxItemCollection : List<CheckedListBoxItem>
	{
		public CheckedListBoxItem Add(object value, string description, CheckState state, bool enabled)
		{
			CheckedListBoxItem item = new CheckedListBoxItem(value, description, state) { Enabled = enabled };
			Add(item);
			return item;
		}

		public CheckedListBoxItem Add(object value, string description)
		{
			CheckedListBoxItem item = new CheckedListBoxItem(value, description);
			Add(item);
			return item;
		}

		public CheckedListBoxItem Add(object value, bool isChecked)
		{
			CheckedListBoxItem item = new CheckedListBoxItem(value, isChecked);
			Add(item);
			return item;
		}
	}

	/// <summary>A drop-down of check boxes; the edit value is the checked values joined by SeparatorChar.</summary>
	public class CheckedComboBoxEdit : PopupBaseEdit
	{
		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemCheckedComboBoxEdit();
		}

		public new RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)base.Properties;

		protected override bool IsTextEditorReadOnly => true;

		/// <summary>Checks the items whose values the text lists and makes it the edit value.</summary>
		public void SetEditValue(object value)
		{
			HashSet<string> values = new HashSet<string>((Convert.ToString(value) ?? string.Empty).Split(Properties.SeparatorChar).Select(v => v.Trim()).Where(v => v.Length > 0));
			foreach (CheckedListBoxItem item in Properties.Items)
			{
				item.CheckState = values.Contains(Convert.ToString(item.Value)) ? CheckState.Checked : CheckState.Unchecked;
			}
			RefreshEditValue();
		}

		internal void RefreshEditValue()
		{
			EditValue = string.Join(Properties.SeparatorChar + " ", Properties.Items.Where(i => i.CheckState == CheckState.Checked).Select(i => Convert.ToString(i.Value)));
		}

		public override string Text
		{
			get => string.Join(Properties.SeparatorChar + " ", Properties.Items.Where(i => i.CheckState == CheckState.Checked).Select(i => i.ToString()));
			set => SetEditValue(value);
		}

		protected override PopupBaseForm CreatePopupForm()
		{
			return new CheckedPopupForm(this);
		}

		private class CheckedPopupForm : PopupBaseForm
		{
			private readonly CheckedListBox list;

			public CheckedPopupForm(CheckedComboBoxEdit owner)
				: base(owner)
			{
				list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, BorderStyle = System.Windows.Forms.BorderStyle.None, IntegralHeight = false };
				list.ItemCheck += (s, e) =>
				{
					((CheckedListBoxItem)list.Items[e.Index]).CheckState = e.NewValue;
					BeginInvoke(new Action(owner.RefreshEditValue));
				};
				Controls.Add(list);
				Padding = new Padding(1);
			}

			public override void ShowPopupForm()
			{
				CheckedComboBoxEdit owner = (CheckedComboBoxEdit)OwnerEdit;
				list.Items.Clear();
				foreach (CheckedListBoxItem item in owner.Properties.Items)
				{
					list.Items.Add(item, item.CheckState);
				}
				Height = Math.Max(1, Math.Min(list.Items.Count, 7)) * list.ItemHeight + 6;
				base.ShowPopupForm();
			}
		}
	}

	public class CheckEdit : BaseEdit
	{
		private readonly CheckBox box;
		private bool updating;

		public CheckEdit()
		{
			box = new CheckBox { Dock = DockStyle.Fill, BackColor = Color.Transparent, AutoCheck = true };
			box.CheckStateChanged += (s, e) =>
			{
				if (updating) return;
				EditValue = Properties.GetValue(box.CheckState);
			};
			Controls.Add(box);
			BorderStyle = BorderStyles.NoBorder;
			SetEditValueCore(false);
			ApplyProperties();
			UpdateDisplay();
		}

		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemCheckEdit();
		}

		public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

		public bool Checked
		{
			get => CheckState == CheckState.Checked;
			set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
		}

		public CheckState CheckState
		{
			get => Properties.GetCheckState(EditValue);
			set => EditValue = Properties.GetValue(value);
		}

		public event EventHandler CheckedChanged;

		/// <summary>Moves to the next check state, as a click does.</summary>
		public void Toggle()
		{
			if (Properties.ReadOnly) return;
			CheckState = CheckState == CheckState.Checked ? CheckState.Unchecked : (CheckState == CheckState.Unchecked && Properties.AllowGrayed ? CheckState.Indeterminate : CheckState.Checked);
		}

		public event EventHandler CheckStateChanged;

		public override string Text
		{
			get => Properties.Caption;
			set => Properties.Caption = value;
		}

		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			CheckedChanged?.Invoke(this, EventArgs.Empty);
			CheckStateChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void UpdateDisplay()
		{
			if (box == null) return;
			updating = true;
			try
			{
				box.CheckState = Properties.GetCheckState(EditValue);
			}
			finally
			{
				updating = false;
			}
			base.UpdateDisplay();
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			if (box == null) return;
			box.Text = Properties.Caption;
			box.ThreeState = Properties.AllowGrayed;
			box.AutoCheck = !Properties.ReadOnly;
			box.Font = Font;
			box.ForeColor = ForeColor;
		}
	}

	public class RepositoryItemPictureEdit : RepositoryItem
	{
		public PictureBoxSizeMode SizeMode { get; set; } = PictureBoxSizeMode.Zoom;

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemPictureEdit source) SizeMode = source.SizeMode;
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(PictureEdit);
		}
	}

	/// <summary>Shows an image; the edit value is the image or its bytes.</summary>
	public class PictureEdit : BaseEdit
	{
		private readonly PictureBox picture;

		public PictureEdit()
		{
			picture = new PictureBox { Dock = DockStyle.Fill, BackColor = Color.Transparent, SizeMode = PictureBoxSizeMode.Zoom };
			Controls.Add(picture);
		}

		protected override Size DefaultEditSize => new Size(100, 96);

		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemPictureEdit();
		}

		public new RepositoryItemPictureEdit Properties => (RepositoryItemPictureEdit)base.Properties;

		public Image Image
		{
			get => EditValue as Image ?? (EditValue is byte[] ? picture.Image : null);
			set => EditValue = value;
		}

		protected override void UpdateDisplay()
		{
			if (picture == null) return;
			if (EditValue is Image img) picture.Image = img;
			else if (EditValue is byte[] bytes && bytes.Length > 0)
			{
				using (MemoryStream ms = new MemoryStream(bytes)) picture.Image = new Bitmap(Image.FromStream(ms));
			}
			else picture.Image = null;
			base.UpdateDisplay();
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			if (picture != null) picture.SizeMode = Properties.SizeMode;
		}
	}

	public class RepositoryItemProgressBar : RepositoryItem
	{
		public int Minimum { get; set; }

		public int Maximum { get; set; } = 100;

		public int Step { get; set; } = 10;

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemProgressBar source)
			{
				Minimum = source.Minimum;
				Maximum = source.Maximum;
				Step = source.Step;
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(ProgressBarControl);
		}
	}

	/// <summary>A progress bar; Position is the edit value.</summary>
	public class ProgressBarControl : BaseEdit
	{
		private readonly ProgressBar bar;

		public ProgressBarControl()
		{
			bar = new ProgressBar { Dock = DockStyle.Fill };
			Controls.Add(bar);
			SetEditValueCore(0);
			ApplyProperties();
		}

		protected override Size DefaultEditSize => new Size(100, 18);

		protected override RepositoryItem CreateRepositoryItem()
		{
			return new RepositoryItemProgressBar();
		}

		public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)base.Properties;

		public int Position
		{
			get => EditValue == null ? 0 : Convert.ToInt32(EditValue);
			set => EditValue = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value));
		}

		public void Increment(int value)
		{
			Position += value;
		}

		protected override void UpdateDisplay()
		{
			if (bar == null) return;
			bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, Position));
			base.UpdateDisplay();
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			if (bar == null) return;
			bar.Minimum = Properties.Minimum;
			bar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum);
			bar.Step = Properties.Step;
		}
	}
}
