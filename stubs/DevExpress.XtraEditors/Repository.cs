// Stand-in for the DevExpress library's DevExpress.XtraEditors.Repository namespace, written from
// this program's callers: the settings objects ("properties") of each editor. A repository item is
// shared by the editor that owns it and by grid/tree cells, and creates the editor for in-place use.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItem : Component, ISupportInitialize
	{
		private static readonly object editValueChanged = new object();
		private static readonly object customDisplayText = new object();
		private static readonly object editValueChanging = new object();

		private int updateCount;
		private bool readOnly;
		private bool autoHeight = true;

		public RepositoryItem()
		{
			Appearance = new AppearanceObject();
			DisplayFormat = new FormatInfo();
			EditFormat = new FormatInfo();
			Name = string.Empty;
		}

		public string Name { get; set; }

		public object Tag { get; set; }

		public AppearanceObject Appearance { get; private set; }

		public FormatInfo DisplayFormat { get; private set; }

		public FormatInfo EditFormat { get; private set; }

		public bool AutoHeight
		{
			get => autoHeight;
			set
			{
				if (autoHeight == value) return;
				autoHeight = value;
				OnPropertiesChanged();
			}
		}

		public bool ReadOnly
		{
			get => readOnly;
			set
			{
				if (readOnly == value) return;
				readOnly = value;
				OnPropertiesChanged();
			}
		}

		public bool Enabled { get; set; } = true;

		/// <summary>Whether a grid cell with this editor can take focus.</summary>
		public bool AllowFocused { get; set; } = true;

		/// <summary>The text shown for a null value.</summary>
		public string NullText { get; set; } = string.Empty;

		public BorderStyles BorderStyle { get; set; } = BorderStyles.Default;

		/// <summary>The editor these properties belong to; null for items kept by a grid.</summary>
		public BaseEdit OwnerEdit { get; private set; }

		public bool IsLoading { get; private set; }

		public bool IsLockUpdate => updateCount > 0;

		public event EventHandler EditValueChanged
		{
			add { Events.AddHandler(editValueChanged, value); }
			remove { Events.RemoveHandler(editValueChanged, value); }
		}

		public event ChangingEventHandler EditValueChanging
		{
			add { Events.AddHandler(editValueChanging, value); }
			remove { Events.RemoveHandler(editValueChanging, value); }
		}

		public event CustomDisplayTextEventHandler CustomDisplayText
		{
			add { Events.AddHandler(customDisplayText, value); }
			remove { Events.RemoveHandler(customDisplayText, value); }
		}

		public event EventHandler PropertiesChanged;

		/// <summary>Editor name, editor type and the other registration facts of this item kind.</summary>
		protected virtual EditorClassInfo EditorClassInfo => null;

		public virtual HorzAlignment DefaultAlignment => HorzAlignment.Near;

		internal void SetOwnerEdit(BaseEdit edit)
		{
			OwnerEdit = edit;
		}

		public void BeginInit()
		{
			IsLoading = true;
		}

		public void EndInit()
		{
			IsLoading = false;
			OnPropertiesChanged();
		}

		public virtual void BeginUpdate()
		{
			updateCount++;
		}

		public virtual void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0)
			{
				OnPropertiesChanged();
			}
		}

		public virtual void CancelUpdate()
		{
			if (updateCount > 0) updateCount--;
		}

		/// <summary>Copies the settings and event handlers of another item of the same kind.</summary>
		public virtual void Assign(RepositoryItem item)
		{
			if (item == null) return;
			BeginUpdate();
			try
			{
				Name = item.Name;
				Tag = item.Tag;
				autoHeight = item.autoHeight;
				readOnly = item.readOnly;
				Enabled = item.Enabled;
				AllowFocused = item.AllowFocused;
				NullText = item.NullText;
				BorderStyle = item.BorderStyle;
				Appearance.Assign(item.Appearance);
				DisplayFormat.Assign(item.DisplayFormat);
				EditFormat.Assign(item.EditFormat);
				Events.AddHandler(editValueChanged, item.Events[editValueChanged]);
				Events.AddHandler(editValueChanging, item.Events[editValueChanging]);
				Events.AddHandler(customDisplayText, item.Events[customDisplayText]);
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>A new item of the same kind with the same settings.</summary>
		public virtual RepositoryItem Clone()
		{
			RepositoryItem item = (RepositoryItem)Activator.CreateInstance(GetType());
			item.Assign(this);
			return item;
		}

		/// <summary>Creates a new editor that uses a copy of these settings (for in-place editing).</summary>
		public virtual BaseEdit CreateEditor()
		{
			Type editorType = EditorClassInfo?.EditorType ?? GetDefaultEditorType();
			BaseEdit edit = (BaseEdit)Activator.CreateInstance(editorType);
			edit.Properties.Assign(this);
			return edit;
		}

		protected virtual Type GetDefaultEditorType()
		{
			return typeof(TextEdit);
		}

		protected virtual void OnPropertiesChanged()
		{
			if (IsLockUpdate || IsLoading) return;
			PropertiesChanged?.Invoke(this, EventArgs.Empty);
			OwnerEdit?.OnPropertiesChanged();
		}

		/// <summary>The text shown for a value: the format applied, then the CustomDisplayText handlers.</summary>
		public virtual string GetDisplayText(FormatInfo format, object editValue)
		{
			string text = (format ?? DisplayFormat).GetDisplayText(editValue);
			CustomDisplayTextEventHandler handler = (CustomDisplayTextEventHandler)Events[customDisplayText];
			if (handler != null)
			{
				CustomDisplayTextEventArgs e = new CustomDisplayTextEventArgs(editValue, text);
				handler(GetEventSender(), e);
				text = e.DisplayText;
			}
			return text;
		}

		public string GetDisplayText(object editValue)
		{
			return GetDisplayText(DisplayFormat, editValue);
		}

		protected internal object GetEventSender()
		{
			return OwnerEdit ?? (object)this;
		}

		protected internal virtual void RaiseEditValueChanged(EventArgs e)
		{
			((EventHandler)Events[editValueChanged])?.Invoke(GetEventSender(), e);
		}

		protected internal virtual void RaiseEditValueChanging(ChangingEventArgs e)
		{
			((ChangingEventHandler)Events[editValueChanging])?.Invoke(GetEventSender(), e);
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(Name) ? GetType().Name : Name;
		}
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		private int maxLength;
		private char passwordChar;

		public RepositoryItemTextEdit()
		{
			Mask = new MaskProperties();
		}

		public int MaxLength
		{
			get => maxLength;
			set { maxLength = value; OnPropertiesChanged(); }
		}

		public char PasswordChar
		{
			get => passwordChar;
			set { passwordChar = value; OnPropertiesChanged(); }
		}

		public bool UseSystemPasswordChar { get; set; }

		public CharacterCasing CharacterCasing { get; set; }

		public string NullValuePrompt { get; set; }

		public MaskProperties Mask { get; private set; }

		/// <summary>Shortcut to Mask.EditMask.</summary>
		public string EditMask
		{
			get => Mask.EditMask;
			set => Mask.EditMask = value;
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemTextEdit source)
			{
				maxLength = source.maxLength;
				passwordChar = source.passwordChar;
				UseSystemPasswordChar = source.UseSystemPasswordChar;
				CharacterCasing = source.CharacterCasing;
				NullValuePrompt = source.NullValuePrompt;
				Mask.Assign(source.Mask);
			}
		}

		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			if ((editValue == null || editValue is DBNull) && !string.IsNullOrEmpty(NullText))
			{
				return base.GetDisplayText(format, NullText);
			}
			if (Mask.UseMaskAsDisplayFormat && !string.IsNullOrEmpty(Mask.EditMask) && editValue is IFormattable f)
			{
				return base.GetDisplayText(format, f.ToString(Mask.EditMask, null));
			}
			return base.GetDisplayText(format, editValue);
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(TextEdit);
		}
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
		public bool AcceptsReturn { get; set; } = true;

		public bool AcceptsTab { get; set; }

		public bool WordWrap { get; set; } = true;

		public ScrollBars ScrollBars { get; set; } = ScrollBars.Vertical;

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemMemoEdit source)
			{
				AcceptsReturn = source.AcceptsReturn;
				AcceptsTab = source.AcceptsTab;
				WordWrap = source.WordWrap;
				ScrollBars = source.ScrollBars;
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(MemoEdit);
		}
	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		private static readonly object buttonClick = new object();
		private static readonly object buttonPressed = new object();

		/// <summary>The text edit style; derived items set their own default here.</summary>
		protected TextEditStyles fTextEditStyle = TextEditStyles.Standard;

		public RepositoryItemButtonEdit()
		{
			Buttons = new EditorButtonCollection();
			Buttons.Add(new EditorButton(ButtonPredefines.Ellipsis));
			Buttons.CollectionChanged += (s, e) => OnPropertiesChanged();
		}

		public EditorButtonCollection Buttons { get; private set; }

		public virtual TextEditStyles TextEditStyle
		{
			get => fTextEditStyle;
			set
			{
				if (fTextEditStyle == value) return;
				fTextEditStyle = value;
				OnPropertiesChanged();
			}
		}

		public event ButtonPressedEventHandler ButtonClick
		{
			add { Events.AddHandler(buttonClick, value); }
			remove { Events.RemoveHandler(buttonClick, value); }
		}

		public event ButtonPressedEventHandler ButtonPressed
		{
			add { Events.AddHandler(buttonPressed, value); }
			remove { Events.RemoveHandler(buttonPressed, value); }
		}

		protected internal virtual void RaiseButtonClick(ButtonPressedEventArgs e)
		{
			((ButtonPressedEventHandler)Events[buttonClick])?.Invoke(GetEventSender(), e);
		}

		protected internal virtual void RaiseButtonPressed(ButtonPressedEventArgs e)
		{
			((ButtonPressedEventHandler)Events[buttonPressed])?.Invoke(GetEventSender(), e);
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemButtonEdit source)
			{
				fTextEditStyle = source.fTextEditStyle;
				Buttons.Assign(source.Buttons);
				Events.AddHandler(buttonClick, source.Events[buttonClick]);
				Events.AddHandler(buttonPressed, source.Events[buttonPressed]);
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(ButtonEdit);
		}
	}

	/// <summary>Settings shared by the editors that open a drop-down window.</summary>
	public class RepositoryItemPopupBase : RepositoryItemButtonEdit
	{
		private static readonly object closeUp = new object();
		private static readonly object queryPopUp = new object();

		public RepositoryItemPopupBase()
		{
			Buttons.Clear();
			Buttons.Add(new EditorButton(ButtonPredefines.Combo));
		}

		public ShowDropDown ShowDropDown { get; set; } = ShowDropDown.SingleClick;

		public bool ImmediatePopup { get; set; }

		public event CloseUpEventHandler CloseUp
		{
			add { Events.AddHandler(closeUp, value); }
			remove { Events.RemoveHandler(closeUp, value); }
		}

		public event CancelEventHandler QueryPopUp
		{
			add { Events.AddHandler(queryPopUp, value); }
			remove { Events.RemoveHandler(queryPopUp, value); }
		}

		protected internal virtual void RaiseCloseUp(CloseUpEventArgs e)
		{
			((CloseUpEventHandler)Events[closeUp])?.Invoke(GetEventSender(), e);
		}

		protected internal virtual void RaiseQueryPopUp(CancelEventArgs e)
		{
			((CancelEventHandler)Events[queryPopUp])?.Invoke(GetEventSender(), e);
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemPopupBase source)
			{
				ShowDropDown = source.ShowDropDown;
				ImmediatePopup = source.ImmediatePopup;
				Events.AddHandler(closeUp, source.Events[closeUp]);
				Events.AddHandler(queryPopUp, source.Events[queryPopUp]);
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(PopupBaseEdit);
		}
	}

	public class RepositoryItemComboBox : RepositoryItemPopupBase
	{
		private static readonly object selectedIndexChanged = new object();

		public RepositoryItemComboBox()
		{
			Items = new ComboBoxItemCollection();
			Items.CollectionChanged += (s, e) => OnPropertiesChanged();
		}

		public ComboBoxItemCollection Items { get; private set; }

		public int DropDownRows { get; set; } = 7;

		/// <summary>
		/// Sorted is only stored and copied in this stub; nothing here ever sorts Items or the
		/// drop-down list, whereas DevExpress shows the items sorted when it is set.
		/// </summary>
		public bool Sorted { get; set; }

		public event EventHandler SelectedIndexChanged
		{
			add { Events.AddHandler(selectedIndexChanged, value); }
			remove { Events.RemoveHandler(selectedIndexChanged, value); }
		}

		protected internal virtual void RaiseSelectedIndexChanged(EventArgs e)
		{
			((EventHandler)Events[selectedIndexChanged])?.Invoke(GetEventSender(), e);
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemComboBox source)
			{
				Items.Clear();
				Items.AddRange((ICollection)source.Items);
				DropDownRows = source.DropDownRows;
				Sorted = source.Sorted;
				Events.AddHandler(selectedIndexChanged, source.Events[selectedIndexChanged]);
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(ComboBoxEdit);
		}
	}

	/// <summary>Settings of a lookup: a list bound to a data source, showing DisplayMember for ValueMember.</summary>
	public class RepositoryItemLookUpEdit : RepositoryItemPopupBase
	{
		public RepositoryItemLookUpEdit()
		{
			Columns = new LookUpColumnInfoCollection();
			ShowHeader = true;
			ShowFooter = true;
			NullText = "[EditValue is null]";
		}

		public object DataSource { get; set; }

		/// <summary>The lookup editor these settings belong to.</summary>
		public new LookUpEdit OwnerEdit => base.OwnerEdit as LookUpEdit;

		public string DisplayMember { get; set; } = string.Empty;

		public string ValueMember { get; set; } = string.Empty;

		public LookUpColumnInfoCollection Columns { get; private set; }

		public bool ShowHeader { get; set; }

		public bool ShowFooter { get; set; }

		public int DropDownRows { get; set; } = 7;

		/// <summary>The rows of the data source as a list.</summary>
		public IList GetRows()
		{
			object source = DataSource;
			if (source is IListSource ls)
			{
				return ls.GetList();
			}
			return source as IList;
		}

		/// <summary>The value of a member of one row (property, data row view column or the row itself).</summary>
		public static object GetMemberValue(object row, string member)
		{
			if (row == null || string.IsNullOrEmpty(member))
			{
				return row;
			}
			PropertyDescriptor pd = TypeDescriptor.GetProperties(row).Find(member, true);
			return pd == null ? row : pd.GetValue(row);
		}

		/// <summary>The row whose ValueMember equals the value, or null.</summary>
		public object GetRowByKeyValue(object keyValue)
		{
			IList rows = GetRows();
			if (rows == null) return null;
			foreach (object row in rows)
			{
				if (Equals(GetMemberValue(row, ValueMember), keyValue)) return row;
			}
			return null;
		}

		public object GetDisplayValueByKeyValue(object keyValue)
		{
			object row = GetRowByKeyValue(keyValue);
			return row == null ? null : GetMemberValue(row, DisplayMember);
		}

		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			object display = editValue == null || editValue is DBNull ? null : GetDisplayValueByKeyValue(editValue);
			return base.GetDisplayText(format, display);
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemLookUpEdit source)
			{
				DataSource = source.DataSource;
				DisplayMember = source.DisplayMember;
				ValueMember = source.ValueMember;
				Columns.Clear();
				Columns.AddRange(source.Columns);
				ShowHeader = source.ShowHeader;
				ShowFooter = source.ShowFooter;
				DropDownRows = source.DropDownRows;
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(LookUpEdit);
		}
	}

	public class RepositoryItemDateEdit : RepositoryItemPopupBase
	{
		public RepositoryItemDateEdit()
		{
			DisplayFormat.FormatString = "d";
			DisplayFormat.FormatType = FormatType.DateTime;
			EditFormat.FormatString = "d";
			EditFormat.FormatType = FormatType.DateTime;
			MinValue = DateTime.MinValue;
			MaxValue = DateTime.MaxValue;
		}

		public DateTime MinValue { get; set; }

		public DateTime MaxValue { get; set; }

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemDateEdit source)
			{
				MinValue = source.MinValue;
				MaxValue = source.MaxValue;
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(DateEdit);
		}
	}

	public class RepositoryItemCalcEdit : RepositoryItemPopupBase
	{
		public bool IsFloatValue { get; set; } = true;

		public int Precision { get; set; } = 6;

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemCalcEdit source)
			{
				IsFloatValue = source.IsFloatValue;
				Precision = source.Precision;
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(CalcEdit);
		}
	}

	public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
	{
		public RepositoryItemSpinEdit()
		{
			Buttons.Clear();
			Buttons.Add(new EditorButton(ButtonPredefines.SpinUp));
			Buttons.Add(new EditorButton(ButtonPredefines.SpinDown));
		}

		public decimal MinValue { get; set; }

		public decimal MaxValue { get; set; }

		public decimal Increment { get; set; } = 1m;

		public bool IsFloatValue { get; set; } = true;

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemSpinEdit source)
			{
				MinValue = source.MinValue;
				MaxValue = source.MaxValue;
				Increment = source.Increment;
				IsFloatValue = source.IsFloatValue;
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(SpinEdit);
		}
	}

	public class RepositoryItemMemoExEdit : RepositoryItemPopupBase
	{
		public RepositoryItemMemoExEdit()
		{
			ShowIcon = true;
		}

		public bool AcceptsReturn { get; set; } = true;

		public bool ShowIcon { get; set; }

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemMemoExEdit source)
			{
				AcceptsReturn = source.AcceptsReturn;
				ShowIcon = source.ShowIcon;
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(MemoExEdit);
		}
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		public RepositoryItemCheckEdit()
		{
			Caption = string.Empty;
			ValueChecked = true;
			ValueUnchecked = false;
		}

		public string Caption { get; set; }

		public object ValueChecked { get; set; }

		public object ValueUnchecked { get; set; }

		public object ValueGrayed { get; set; }

		public bool AllowGrayed { get; set; }

		/// <summary>The check state that a value stands for.</summary>
		public CheckState GetCheckState(object value)
		{
			if (Equals(value, ValueChecked) || (value is bool b && b && ValueChecked is bool)) return CheckState.Checked;
			if (AllowGrayed && Equals(value, ValueGrayed)) return CheckState.Indeterminate;
			if (value is string s && bool.TryParse(s, out bool parsed)) return parsed ? CheckState.Checked : CheckState.Unchecked;
			return CheckState.Unchecked;
		}

		public object GetValue(CheckState state)
		{
			return state == CheckState.Checked ? ValueChecked : (state == CheckState.Indeterminate ? ValueGrayed : ValueUnchecked);
		}

		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			return base.GetDisplayText(format, GetCheckState(editValue) == CheckState.Checked ? "True" : "False");
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemCheckEdit source)
			{
				Caption = source.Caption;
				ValueChecked = source.ValueChecked;
				ValueUnchecked = source.ValueUnchecked;
				ValueGrayed = source.ValueGrayed;
				AllowGrayed = source.AllowGrayed;
			}
		}

		protected override Type GetDefaultEditorType()
		{
			return typeof(CheckEdit);
		}
	}

	public class RadioGroupItem
	{
		public RadioGroupItem()
		{
		}

		public RadioGroupItem(object value, string description)
		{
			Value = value;
			Description = description;
		}

		public object Value { get; set; }

		public string Description { get; set; }

		public bool Enabled { get; set; } = true;
	}

	public class RadioGroupItemCollection : System.Collections.Generic.List<RadioGroupItem>
	{
		public void AddRange(RadioGroupItem[] items)
		{
			base.AddRange(items);
		}
	}

	/// <summary>
	/// This class has no GetDefaultEditorType override in this stub, so CreateEditor falls back to
	/// the base item's TextEdit; DevExpress creates a RadioGroup editor for this item.
	/// </summary>
	public class RepositoryItemRadioGroup : RepositoryItem
	{
		public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();

		public int Columns { get; set; }

		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			RadioGroupItem item = Items.Find(i => Equals(i.Value, editValue));
			return item == null ? base.GetDisplayText(format, editValue) : base.GetDisplayText(format, item.Description);
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemRadioGroup source)
			{
				Items.Clear();
				Items.AddRange(source.Items);
				Columns = source.Columns;
			}
		}
	}

	/// <summary>A set of repository items kept by a grid or tree.</summary>
	public class RepositoryItemCollection : CollectionBase
	{
		public RepositoryItem this[int index] => (RepositoryItem)List[index];

		public RepositoryItem this[string name]
		{
			get
			{
				foreach (RepositoryItem item in List)
				{
					if (item.Name == name) return item;
				}
				return null;
			}
		}

		public int Add(RepositoryItem item)
		{
			return List.Contains(item) ? List.IndexOf(item) : List.Add(item);
		}

		public void AddRange(RepositoryItem[] items)
		{
			foreach (RepositoryItem item in items)
			{
				Add(item);
			}
		}

		public void Remove(RepositoryItem item)
		{
			List.Remove(item);
		}

		public bool Contains(RepositoryItem item)
		{
			return List.Contains(item);
		}
	}
}
