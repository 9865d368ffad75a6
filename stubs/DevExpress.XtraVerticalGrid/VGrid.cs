// Stand-in for the DevExpress library's vertical grid, written from this program's callers: a
// control that shows its editor rows as caption/value lines in a two-column DataGridView. A row's
// value is its own (unbound) or the field of the grid's current record; a row is edited in place
// with an editor made from its repository item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid
{
	public class FocusedRowChangedEventArgs : EventArgs
	{
		public FocusedRowChangedEventArgs(BaseRow row, BaseRow oldRow)
		{
			Row = row;
			OldRow = oldRow;
		}

		public BaseRow Row { get; }

		public BaseRow OldRow { get; }
	}

	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

	public class CellValueChangedEventArgs : EventArgs
	{
		public CellValueChangedEventArgs(BaseRow row, int recordIndex, object value)
		{
			Row = row;
			RecordIndex = recordIndex;
			Value = value;
		}

		public BaseRow Row { get; }

		public int RecordIndex { get; }

		public object Value { get; }
	}

	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

	/// <summary>
	/// Only ShowHorzLines is read, and it turns all cell borders on or off together; ShowButtons
	/// and ShowVertLines have no effect. The DevExpress grid applies each of them separately.
	/// </summary>
	public class VGridOptionsView
	{
		public bool ShowButtons { get; set; } = true;

		public bool ShowHorzLines { get; set; } = true;

		public bool ShowVertLines { get; set; } = true;
	}

	public class VGridOptionsBehavior
	{
		public bool Editable { get; set; } = true;
	}

	/// <summary>
	/// Rows are shown as lines of a DataGridView, one caption cell and one value cell each, for a
	/// single record at a time. The DevExpress vertical grid draws its own rows and can show
	/// several records side by side.
	/// </summary>
	public class VGridControl : UserControl, ISupportInitialize
	{
		private readonly DataGridView grid;
		private BaseRow focusedRow;
		private object dataSource;
		private int updateCount;
		private bool building;
		private BaseEdit activeEditor;
		private BaseRow editorRow;

		public VGridControl()
		{
			grid = new DataGridView
			{
				Dock = DockStyle.Fill,
				ReadOnly = true,
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				AllowUserToResizeRows = false,
				RowHeadersVisible = false,
				ColumnHeadersVisible = false,
				SelectionMode = DataGridViewSelectionMode.FullRowSelect,
				MultiSelect = false,
				BackgroundColor = SystemColors.Window,
				BorderStyle = BorderStyle.None,
				EditMode = DataGridViewEditMode.EditProgrammatically,
				AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
			};
			grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Caption", FillWeight = 40 });
			grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Value", FillWeight = 60 });
			grid.CurrentCellChanged += Grid_CurrentCellChanged;
			grid.CellClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex == 1) ShowEditor(); };
			grid.KeyDown += (s, e) => { if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Enter) { ShowEditor(); e.Handled = activeEditor != null; } };
			grid.Scroll += (s, e) => CloseEditor();
			Controls.Add(grid);
			Rows = new VGridRows(this, null);
			RepositoryItems = new RepositoryItemCollection();
			OptionsView = new VGridOptionsView();
			OptionsBehavior = new VGridOptionsBehavior();
			Appearance = new VGridAppearance();
			Size = new Size(200, 200);
		}

		public VGridRows Rows { get; private set; }

		public RepositoryItemCollection RepositoryItems { get; private set; }

		public VGridOptionsView OptionsView { get; private set; }

		public VGridOptionsBehavior OptionsBehavior { get; private set; }

		public VGridAppearance Appearance { get; private set; }

		/// <summary>
		/// Never read: the caption column always takes a fixed 40 percent share of the width. In
		/// the DevExpress grid this property sets the header width.
		/// </summary>
		public int RowHeaderWidth { get; set; } = 100;

		/// <summary>
		/// Changing FocusedRecord neither redraws the values nor raises an event here, so the
		/// values change only at the next LayoutChanged. The DevExpress grid moves focus to that
		/// record at once.
		/// </summary>
		public int FocusedRecord { get; set; }

		public BaseEdit ActiveEditor => activeEditor;

		public event FocusedRowChangedEventHandler FocusedRowChanged;

		public event CellValueChangedEventHandler CellValueChanged;

		/// <summary>An object (or a list whose FocusedRecord item is used) whose fields the rows show.</summary>
		public object DataSource
		{
			get => dataSource;
			set
			{
				dataSource = value;
				LayoutChanged();
			}
		}

		public BaseRow FocusedRow
		{
			get => focusedRow;
			set
			{
				if (focusedRow == value) return;
				BaseRow old = focusedRow;
				focusedRow = value;
				SelectRowInGrid(value);
				FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(value, old));
			}
		}

		private object CurrentRecord
		{
			get
			{
				object source = dataSource is IListSource ls ? ls.GetList() : dataSource;
				if (source is IList list) return FocusedRecord >= 0 && FocusedRecord < list.Count ? list[FocusedRecord] : null;
				return source;
			}
		}

		internal object GetRowValue(EditorRow row)
		{
			object record = CurrentRecord;
			if (record != null && !string.IsNullOrEmpty(row.Properties.FieldName))
			{
				PropertyDescriptor pd = TypeDescriptor.GetProperties(record).Find(row.Properties.FieldName, true);
				if (pd != null) return pd.GetValue(record);
			}
			return row.Properties.UnboundValue;
		}

		internal void SetRowValue(EditorRow row, object value)
		{
			object record = CurrentRecord;
			PropertyDescriptor pd = record == null || string.IsNullOrEmpty(row.Properties.FieldName) ? null : TypeDescriptor.GetProperties(record).Find(row.Properties.FieldName, true);
			if (pd != null && !pd.IsReadOnly) pd.SetValue(record, value);
			else row.Properties.UnboundValue = value;
			RefreshRow(row);
			CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(row, FocusedRecord, value));
		}

		/// <summary>
		/// recordIndex is ignored, and the value always comes from the record at FocusedRecord. The
		/// DevExpress grid reads the record given.
		/// </summary>
		public object GetCellValue(BaseRow row, int recordIndex)
		{
			return row is EditorRow er ? GetRowValue(er) : null;
		}

		internal IEnumerable<BaseRow> AllRows()
		{
			List<BaseRow> result = new List<BaseRow>();
			Collect(Rows, result);
			return result;
		}

		private static void Collect(VGridRows rows, List<BaseRow> result)
		{
			foreach (BaseRow r in rows)
			{
				result.Add(r);
				Collect(r.ChildRows, result);
			}
		}

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0) LayoutChanged();
		}

		public void BeginInit()
		{
			BeginUpdate();
		}

		public void EndInit()
		{
			EndUpdate();
		}

		public void RefreshDataSource()
		{
			LayoutChanged();
		}

		/// <summary>Shows the rows again.</summary>
		public void LayoutChanged()
		{
			if (updateCount > 0 || building) return;
			building = true;
			try
			{
				HideEditor();
				grid.Rows.Clear();
				foreach (BaseRow row in AllRows().Where(r => r.Visible && r.ParentVisible))
				{
					int i = grid.Rows.Add(new string(' ', row.Level * 2) + row.Properties.Caption, row is EditorRow er ? GetDisplayText(er) : string.Empty);
					grid.Rows[i].Tag = row;
					if (row is CategoryRow) grid.Rows[i].DefaultCellStyle.Font = new Font(Font, FontStyle.Bold);
					if (!row.Enabled) grid.Rows[i].DefaultCellStyle.ForeColor = SystemColors.GrayText;
					if (row.Height > 0) grid.Rows[i].Height = row.Height;
				}
				grid.CellBorderStyle = OptionsView.ShowHorzLines ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.None;
				SelectRowInGrid(focusedRow);
			}
			finally
			{
				building = false;
			}
		}

		private string GetDisplayText(EditorRow row)
		{
			object value = GetRowValue(row);
			RepositoryItem item = row.Properties.RowEdit;
			return item != null ? item.GetDisplayText(value) : (row.Properties.Format.IsEmpty ? Convert.ToString(value) : row.Properties.Format.GetDisplayText(value));
		}

		internal void RefreshRow(BaseRow row)
		{
			if (building) return;
			foreach (DataGridViewRow gr in grid.Rows)
			{
				if (gr.Tag == row)
				{
					gr.Cells[0].Value = new string(' ', row.Level * 2) + row.Properties.Caption;
					gr.Cells[1].Value = row is EditorRow er ? GetDisplayText(er) : string.Empty;
					return;
				}
			}
			LayoutChanged();
		}

		private void SelectRowInGrid(BaseRow row)
		{
			bool old = building;
			building = true;
			try
			{
				foreach (DataGridViewRow gr in grid.Rows)
				{
					if (gr.Tag == row)
					{
						grid.CurrentCell = gr.Cells[0];
						return;
					}
				}
			}
			finally
			{
				building = old;
			}
		}

		private void Grid_CurrentCellChanged(object sender, EventArgs e)
		{
			if (building || grid.CurrentRow == null) return;
			if (activeEditor != null && editorRow != grid.CurrentRow.Tag) CloseEditor();
			BaseRow row = grid.CurrentRow.Tag as BaseRow;
			if (row == focusedRow) return;
			BaseRow oldRow = focusedRow;
			focusedRow = row;
			FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(row, oldRow));
		}

		public void ShowEditor()
		{
			if (!(focusedRow is EditorRow row) || !row.Enabled || row.Properties.ReadOnly || !OptionsBehavior.Editable || grid.CurrentRow == null) return;
			CloseEditor();
			RepositoryItem item = row.Properties.RowEdit ?? new RepositoryItemTextEdit();
			BaseEdit editor = item.CreateEditor();
			editor.EditValue = GetRowValue(row);
			editor.IsModified = false;
			editor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			if (editor is TextEdit te) te.Properties.AutoHeight = false;
			editor.Bounds = grid.GetCellDisplayRectangle(1, grid.CurrentRow.Index, false);
			editor.Leave += (s, e) => { if (!(s is PopupBaseEdit p && p.IsPopupOpen)) CloseEditor(); };
			editor.KeyDown += (s, e) =>
			{
				if (e.KeyCode == Keys.Escape) { HideEditor(); e.Handled = true; }
				else if (e.KeyCode == Keys.Enter && !(s is MemoEdit)) { CloseEditor(); grid.Focus(); e.Handled = true; }
			};
			activeEditor = editor;
			editorRow = row;
			grid.Controls.Add(editor);
			editor.Focus();
		}

		public void CloseEditor()
		{
			if (activeEditor == null) return;
			if (activeEditor.IsModified && editorRow is EditorRow row) SetRowValue(row, activeEditor.EditValue);
			HideEditor();
		}

		public void PostEditor()
		{
			if (activeEditor != null && activeEditor.IsModified && editorRow is EditorRow row)
			{
				SetRowValue(row, activeEditor.EditValue);
				activeEditor.IsModified = false;
			}
		}

		public void HideEditor()
		{
			BaseEdit editor = activeEditor;
			if (editor == null) return;
			activeEditor = null;
			editorRow = null;
			editor.Parent?.Controls.Remove(editor);
			editor.Dispose();
		}
	}

	/// <summary>
	/// Never applied when rows are drawn. The DevExpress grid paints category and focused rows with
	/// these appearances.
	/// </summary>
	public class VGridAppearance
	{
		public AppearanceObject Category { get; } = new AppearanceObject();

		public AppearanceObject FocusedRow { get; } = new AppearanceObject();
	}
}

namespace DevExpress.XtraVerticalGrid.Rows
{
	public class RowProperties
	{
		private readonly BaseRow row;
		private string caption = string.Empty;
		private object unboundValue;

		public RowProperties(BaseRow row)
		{
			this.row = row;
			FieldName = string.Empty;
			Format = new FormatInfo();
		}

		public BaseRow Row => row;

		public string Caption
		{
			get => caption;
			set { caption = value ?? string.Empty; row.Changed(); }
		}

		public string FieldName { get; set; }

		public RepositoryItem RowEdit { get; set; }

		public bool ReadOnly { get; set; }

		public FormatInfo Format { get; private set; }

		/// <summary>
		/// Stored only, and no row tooltip is ever shown. The DevExpress grid displays it.
		/// </summary>
		public string ToolTip { get; set; }

		internal object UnboundValue
		{
			get => unboundValue;
			set => unboundValue = value;
		}

		/// <summary>The row's value: the field of the grid's current record, else its own.</summary>
		public object Value
		{
			get => row.Grid != null && row is EditorRow er ? row.Grid.GetRowValue(er) : unboundValue;
			set
			{
				if (row.Grid != null && row is EditorRow er) row.Grid.SetRowValue(er, value);
				else unboundValue = value;
			}
		}
	}

	public abstract class BaseRow
	{
		private bool visible = true;
		private bool enabled = true;

		protected BaseRow()
		{
			Properties = new RowProperties(this);
			ChildRows = new VGridRows(null, this);
			Name = string.Empty;
		}

		public string Name { get; set; }

		public object Tag { get; set; }

		public RowProperties Properties { get; private set; }

		public VGridRows ChildRows { get; private set; }

		public BaseRow ParentRow { get; internal set; }

		internal VGridRows Owner { get; set; }

		public VGridControl Grid => Owner?.Grid ?? ParentRow?.Grid;

		public int Level => ParentRow == null ? 0 : ParentRow.Level + 1;

		public int Height { get; set; } = -1;

		/// <summary>
		/// Setting Expanded does not lay out the grid again, so child rows appear or vanish only at
		/// the next LayoutChanged. The DevExpress grid collapses the row at once.
		/// </summary>
		public bool Expanded { get; set; } = true;

		public bool HasChildren => ChildRows.Count > 0;

		/// <summary>Position among the rows shown.</summary>
		public int Index => Grid == null ? -1 : Grid.AllRows().ToList().IndexOf(this);

		public int VisibleIndex => Grid == null ? -1 : Grid.AllRows().Where(r => r.Visible && r.ParentVisible).ToList().IndexOf(this);

		internal bool ParentVisible => ParentRow == null || (ParentRow.Visible && ParentRow.Expanded && ParentRow.ParentVisible);

		public bool Visible
		{
			get => visible;
			set { visible = value; Grid?.LayoutChanged(); }
		}

		public bool Enabled
		{
			get => enabled;
			set { enabled = value; Grid?.LayoutChanged(); }
		}

		internal void Changed()
		{
			Grid?.RefreshRow(this);
		}
	}

	public class EditorRow : BaseRow
	{
		public EditorRow()
		{
		}

		public EditorRow(string fieldName)
		{
			Properties.FieldName = fieldName;
			Properties.Caption = fieldName;
		}
	}

	public class CategoryRow : BaseRow
	{
		public CategoryRow()
		{
		}

		public CategoryRow(string caption)
		{
			Properties.Caption = caption;
		}
	}

	public class VGridRows : CollectionBase, IEnumerable<BaseRow>
	{
		private readonly VGridControl grid;
		private readonly BaseRow parent;

		public VGridRows(VGridControl grid, BaseRow parent)
		{
			this.grid = grid;
			this.parent = parent;
		}

		public VGridControl Grid => grid ?? parent?.Grid;

		public BaseRow this[int index] => (BaseRow)List[index];

		/// <summary>The row with this name, searched in the child rows too.</summary>
		public BaseRow this[string name]
		{
			get
			{
				foreach (BaseRow r in List)
				{
					if (r.Name == name) return r;
					BaseRow child = r.ChildRows[name];
					if (child != null) return child;
				}
				return null;
			}
		}

		public int Add(BaseRow row)
		{
			return List.Add(row);
		}

		public void AddRange(BaseRow[] rows)
		{
			foreach (BaseRow r in rows) List.Add(r);
		}

		public void Insert(BaseRow row, int index)
		{
			List.Insert(Math.Max(0, Math.Min(List.Count, index)), row);
		}

		public void Remove(BaseRow row)
		{
			List.Remove(row);
		}

		public bool Contains(BaseRow row)
		{
			return List.Contains(row);
		}

		public int IndexOf(BaseRow row)
		{
			return List.IndexOf(row);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			BaseRow row = (BaseRow)value;
			row.Owner = this;
			row.ParentRow = parent;
			Grid?.LayoutChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			BaseRow row = (BaseRow)value;
			row.Owner = null;
			row.ParentRow = null;
			Grid?.LayoutChanged();
		}

		protected override void OnClearComplete()
		{
			Grid?.LayoutChanged();
		}

		IEnumerator<BaseRow> IEnumerable<BaseRow>.GetEnumerator()
		{
			foreach (BaseRow r in List) yield return r;
		}
	}
}
