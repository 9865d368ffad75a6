// Stand-in for the DevExpress library's DevExpress.XtraEditors.Controls namespace, written from this
// program's callers: editor buttons, item collections, style enums and the editor event arguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles
	{
		NoBorder,
		Simple,
		Flat,
		HotFlat,
		UltraFlat,
		Style3D,
		Office2003,
		Default
	}

	public enum ButtonPredefines
	{
		Glyph,
		Close,
		Right,
		Left,
		Up,
		Down,
		Ellipsis,
		Combo,
		SpinUp,
		SpinDown,
		SpinRight,
		SpinLeft,
		Plus,
		Minus,
		Delete,
		OK,
		Undo,
		Redo,
		Search,
		Clear,
		DropDown
	}

	public enum TextEditStyles
	{
		Standard,
		DisableTextEditor,
		HideTextEditor
	}

	public enum ShowDropDown
	{
		SingleClick,
		DoubleClick,
		Never
	}

	/// <summary>One button shown beside the text of a button edit.</summary>
	public class EditorButton
	{
		public EditorButton()
			: this(ButtonPredefines.Ellipsis)
		{
		}

		public EditorButton(ButtonPredefines kind)
		{
			Kind = kind;
			Visible = true;
			Enabled = true;
			Caption = string.Empty;
			Width = -1;
		}

		public EditorButton(ButtonPredefines kind, string caption)
			: this(kind)
		{
			Caption = caption ?? string.Empty;
		}

		public ButtonPredefines Kind { get; set; }

		public string Caption { get; set; }

		public Image Image { get; set; }

		public bool Visible { get; set; }

		public bool Enabled { get; set; }

		public int Width { get; set; }

		public object Tag { get; set; }

		public string ToolTip { get; set; }

		public int Index { get; internal set; }

		/// <summary>The text a plain button shows for this kind.</summary>
		public string GetDisplayCaption()
		{
			if (!string.IsNullOrEmpty(Caption) || Kind == ButtonPredefines.Glyph)
			{
				return Caption;
			}
			switch (Kind)
			{
				case ButtonPredefines.Close:
				case ButtonPredefines.Delete:
				case ButtonPredefines.Clear:
					return "×";
				case ButtonPredefines.Combo:
				case ButtonPredefines.Down:
				case ButtonPredefines.DropDown:
				case ButtonPredefines.SpinDown:
					return "▼";
				case ButtonPredefines.Up:
				case ButtonPredefines.SpinUp:
					return "▲";
				case ButtonPredefines.Left:
				case ButtonPredefines.SpinLeft:
					return "◄";
				case ButtonPredefines.Right:
				case ButtonPredefines.SpinRight:
					return "►";
				case ButtonPredefines.Plus:
					return "+";
				case ButtonPredefines.Minus:
					return "-";
				case ButtonPredefines.OK:
					return "OK";
				case ButtonPredefines.Search:
					return "?";
				default:
					return "...";
			}
		}
	}

	public class EditorButtonCollection : CollectionBase
	{
		public event EventHandler CollectionChanged;

		public EditorButton this[int index] => (EditorButton)List[index];

		public int Add(EditorButton button)
		{
			return List.Add(button);
		}

		public void AddRange(EditorButton[] buttons)
		{
			foreach (EditorButton button in buttons)
			{
				List.Add(button);
			}
		}

		public void Insert(int index, EditorButton button)
		{
			List.Insert(index, button);
		}

		public void Remove(EditorButton button)
		{
			List.Remove(button);
		}

		public int IndexOf(EditorButton button)
		{
			return List.IndexOf(button);
		}

		public bool Contains(EditorButton button)
		{
			return List.Contains(button);
		}

		public int VisibleCount
		{
			get
			{
				int count = 0;
				foreach (EditorButton b in List)
				{
					if (b.Visible) count++;
				}
				return count;
			}
		}

		public void Assign(EditorButtonCollection source)
		{
			Clear();
			foreach (EditorButton b in source)
			{
				Add(b);
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			Renumber();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Renumber();
		}

		protected override void OnClearComplete()
		{
			Renumber();
		}

		private void Renumber()
		{
			for (int i = 0; i < List.Count; i++)
			{
				((EditorButton)List[i]).Index = i;
			}
			CollectionChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	public class ButtonPressedEventArgs : EventArgs
	{
		public ButtonPressedEventArgs(EditorButton button)
		{
			Button = button;
		}

		public EditorButton Button { get; }
	}

	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

	public class CustomDisplayTextEventArgs : EventArgs
	{
		public CustomDisplayTextEventArgs(object value, string displayText)
		{
			Value = value;
			DisplayText = displayText;
		}

		public object Value { get; }

		public string DisplayText { get; set; }
	}

	public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

	public class QueryDisplayTextEventArgs : EventArgs
	{
		public QueryDisplayTextEventArgs(object editValue, string displayText)
		{
			EditValue = editValue;
			DisplayText = displayText;
		}

		public object EditValue { get; }

		public string DisplayText { get; set; }
	}

	public delegate void QueryDisplayTextEventHandler(object sender, QueryDisplayTextEventArgs e);

	public class QueryResultValueEventArgs : EventArgs
	{
		public QueryResultValueEventArgs()
		{
		}

		public QueryResultValueEventArgs(object value)
		{
			Value = value;
		}

		public object Value { get; set; }
	}

	public delegate void QueryResultValueEventHandler(object sender, QueryResultValueEventArgs e);

	public class ChangingEventArgs : System.ComponentModel.CancelEventArgs
	{
		public ChangingEventArgs(object oldValue, object newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		public object OldValue { get; }

		public object NewValue { get; set; }
	}

	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public class CloseUpEventArgs : EventArgs
	{
		public CloseUpEventArgs(object value, bool accept)
		{
			Value = value;
			AcceptValue = accept;
		}

		public object Value { get; set; }

		public bool AcceptValue { get; set; }
	}

	public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

	/// <summary>The items of a combo box editor, with update batching.</summary>
	public class ComboBoxItemCollection : CollectionBase
	{
		private int updateCount;

		public event EventHandler CollectionChanged;

		public object this[int index]
		{
			get => List[index];
			set => List[index] = value;
		}

		public int Add(object item)
		{
			return List.Add(item);
		}

		public void AddRange(object[] items)
		{
			BeginUpdate();
			try
			{
				foreach (object item in items)
				{
					List.Add(item);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		public void AddRange(ICollection items)
		{
			BeginUpdate();
			try
			{
				foreach (object item in items)
				{
					List.Add(item);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		public void Insert(int index, object item)
		{
			List.Insert(index, item);
		}

		public void Remove(object item)
		{
			List.Remove(item);
		}

		public bool Contains(object item)
		{
			return List.Contains(item);
		}

		public int IndexOf(object item)
		{
			return List.IndexOf(item);
		}

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (--updateCount <= 0)
			{
				updateCount = 0;
				Changed();
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			Changed();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Changed();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			Changed();
		}

		protected override void OnClearComplete()
		{
			Changed();
		}

		private void Changed()
		{
			if (updateCount == 0)
			{
				CollectionChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>An item of a checked list: a value, its text and its check state.</summary>
	public class CheckedListBoxItem
	{
		public CheckedListBoxItem()
		{
		}

		public CheckedListBoxItem(object value)
			: this(value, null, CheckState.Unchecked)
		{
		}

		public CheckedListBoxItem(object value, string description)
			: this(value, description, CheckState.Unchecked)
		{
		}

		public CheckedListBoxItem(object value, bool isChecked)
			: this(value, null, isChecked ? CheckState.Checked : CheckState.Unchecked)
		{
		}

		public CheckedListBoxItem(object value, string description, CheckState checkState)
		{
			Value = value;
			Description = description;
			CheckState = checkState;
			Enabled = true;
		}

		public object Value { get; set; }

		public string Description { get; set; }

		public CheckState CheckState { get; set; }

		public bool Enabled { get; set; }

		public object Tag { get; set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(Description) ? Convert.ToString(Value) : Description;
		}
	}

	/// <summary>One column of a lookup editor's drop-down list.</summary>
	public class LookUpColumnInfo
	{
		public LookUpColumnInfo()
		{
			Visible = true;
		}

		public LookUpColumnInfo(string fieldName)
			: this(fieldName, fieldName)
		{
		}

		public LookUpColumnInfo(string fieldName, string caption)
			: this()
		{
			FieldName = fieldName;
			Caption = caption;
		}

		public LookUpColumnInfo(string fieldName, string caption, int width)
			: this(fieldName, caption)
		{
			Width = width;
		}

		public string FieldName { get; set; }

		public string Caption { get; set; }

		public int Width { get; set; }

		public bool Visible { get; set; }
	}

	public class LookUpColumnInfoCollection : List<LookUpColumnInfo>
	{
		public LookUpColumnInfo this[string fieldName] => Find(c => c.FieldName == fieldName);

		public void AddRange(LookUpColumnInfo[] columns)
		{
			base.AddRange(columns);
		}
	}
}
