// Stand-in for the DevExpress library's grid views, written from this program's callers. A view
// reads the rows of the grid's data source (or of its own table when unbound), shows them in the
// grid's DataGridView through the view's columns, and edits a cell with an in-place editor made
// from the column's repository item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
	public abstract class BaseView : Component, ISupportInitialize
	{
		private GridControl gridControl;
		private int updateCount;

		protected BaseView()
		{
			Name = string.Empty;
			Appearance = new ViewAppearances();
		}

		public string Name { get; set; }

		public object Tag { get; set; }

		public ViewAppearances Appearance { get; private set; }

		public BorderStyles BorderStyle { get; set; } = BorderStyles.Default;

		public GridControl GridControl
		{
			get => gridControl;
			set
			{
				if (gridControl == value) return;
				gridControl = value;
				OnGridControlChanged();
			}
		}

		protected bool IsLockUpdate => updateCount > 0;

		public bool IsInitializing { get; private set; }

		protected virtual void OnGridControlChanged()
		{
		}

		public virtual void BeginUpdate()
		{
			updateCount++;
		}

		public virtual void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0) LayoutChanged();
		}

		public void BeginInit()
		{
			IsInitializing = true;
		}

		public void EndInit()
		{
			IsInitializing = false;
			LayoutChanged();
		}

		/// <summary>Rebuilds what the grid shows from the view's settings.</summary>
		public virtual void LayoutChanged()
		{
		}

		public void Invalidate()
		{
			gridControl?.Invalidate(true);
		}
	}

	/// <summary>Appearance of the parts of a view.</summary>
	public class ViewAppearances
	{
		public AppearanceObject Row { get; } = new AppearanceObject();

		public AppearanceObject OddRow { get; } = new AppearanceObject();

		public AppearanceObject HeaderPanel { get; } = new AppearanceObject();

		/// <summary>
		/// FocusedRow, SelectedRow and Empty are never applied to the DataGridView in this stub,
		/// while DevExpress paints focused rows, selected rows and the empty area with them.
		/// </summary>
		public AppearanceObject FocusedRow { get; } = new AppearanceObject();

		public AppearanceObject SelectedRow { get; } = new AppearanceObject();

		public AppearanceObject Empty { get; } = new AppearanceObject();
	}

	public class ColumnViewOptionsBehavior
	{
		public bool Editable { get; set; } = true;

		public bool ReadOnly { get; set; }

		public bool AutoPopulateColumns { get; set; } = true;

		public EditorShowMode EditorShowMode { get; set; } = EditorShowMode.Default;

		public bool AllowDeleteRows { get; set; } = true;

		public bool AllowAddRows { get; set; } = true;
	}

	public class ColumnViewOptionsSelection
	{
		public bool MultiSelect { get; set; }

		public bool EnableAppearanceFocusedRow { get; set; } = true;

		public bool EnableAppearanceFocusedCell { get; set; } = true;
	}

	public class ColumnViewOptionsFilter
	{
		public bool AllowFilterEditor { get; set; } = true;
	}

	/// <summary>A view of rows and columns: data access, focus, selection and in-place editing.</summary>
	public abstract class ColumnView : BaseView
	{
		public const int InvalidRowHandle = GridControl.InvalidRowHandle;

		private static readonly object cellValueChanged = new object();
		private static readonly object cellValueChanging = new object();
		private static readonly object focusedRowChanged = new object();
		private static readonly object focusedColumnChanged = new object();
		private static readonly object shownEditor = new object();
		private static readonly object hiddenEditor = new object();
		private static readonly object showingEditor = new object();
		private static readonly object rowCountChanged = new object();
		private static readonly object customRowCellEdit = new object();

		private readonly GridColumnCollection columns;
		private DataTable unboundTable;
		private BindingSource binding;
		private int lastFocusedRow = InvalidRowHandle;
		private GridColumn lastFocusedColumn;
		private int lastRowCount;
		private BaseEdit activeEditor;
		private int editorRow = InvalidRowHandle;
		private GridColumn editorColumn;
		private bool building;

		protected ColumnView()
		{
			columns = CreateColumnCollection();
			OptionsBehavior = new ColumnViewOptionsBehavior();
			OptionsFilter = new ColumnViewOptionsFilter();
		}

		protected virtual GridColumnCollection CreateColumnCollection()
		{
			return new GridColumnCollection(this);
		}

		protected internal virtual GridColumn CreateColumn()
		{
			return new GridColumn();
		}

		public GridColumnCollection Columns => columns;

		public ColumnViewOptionsBehavior OptionsBehavior { get; private set; }

		public ColumnViewOptionsFilter OptionsFilter { get; private set; }

		public event CellValueChangedEventHandler CellValueChanged
		{
			add { Events.AddHandler(cellValueChanged, value); }
			remove { Events.RemoveHandler(cellValueChanged, value); }
		}

		public event FocusedRowChangedEventHandler FocusedRowChanged
		{
			add { Events.AddHandler(focusedRowChanged, value); }
			remove { Events.RemoveHandler(focusedRowChanged, value); }
		}

		public event EventHandler ShownEditor
		{
			add { Events.AddHandler(shownEditor, value); }
			remove { Events.RemoveHandler(shownEditor, value); }
		}

		public event EventHandler RowCountChanged
		{
			add { Events.AddHandler(rowCountChanged, value); }
			remove { Events.RemoveHandler(rowCountChanged, value); }
		}

		public event CustomRowCellEditEventHandler CustomRowCellEdit
		{
			add { Events.AddHandler(customRowCellEdit, value); }
			remove { Events.RemoveHandler(customRowCellEdit, value); }
		}

		public event MouseEventHandler MouseDown;

		public event MouseEventHandler MouseUp;

		public event MouseEventHandler MouseMove;

		public event EventHandler Click;

		public event EventHandler DoubleClick;

		public event KeyEventHandler KeyDown;

		public event KeyPressEventHandler KeyPress;

		public event EventHandler GotFocus;

		public event EventHandler LostFocus;

		protected DataGridView Grid => GridControl?.InnerGrid;

		#region data

		/// <summary>The rows shown: the data source's list, or the view's own table when unbound.</summary>
		protected internal IList DataList
		{
			get
			{
				object source = GridControl?.DataSource;
				if (source != null)
				{
					if (source is DataSet ds)
					{
						string member = GridControl.DataMember;
						DataTable t = string.IsNullOrEmpty(member) ? (ds.Tables.Count > 0 ? ds.Tables[0] : null) : ds.Tables[member];
						return t?.DefaultView;
					}
					if (source is IListSource ls) return ls.GetList();
					if (source is IList list) return list;
					if (source is IEnumerable e) return e.Cast<object>().ToList();
				}
				return UnboundTable.DefaultView;
			}
		}

		private DataTable UnboundTable
		{
			get
			{
				if (unboundTable == null)
				{
					unboundTable = new DataTable("Rows");
					foreach (GridColumn c in columns) EnsureUnboundColumn(c);
				}
				return unboundTable;
			}
		}

		private void EnsureUnboundColumn(GridColumn column)
		{
			if (unboundTable == null) return;
			string key = GetColumnKey(column);
			if (!string.IsNullOrEmpty(key) && !unboundTable.Columns.Contains(key))
			{
				unboundTable.Columns.Add(key, column.ColumnType ?? typeof(object));
			}
		}

		private static string GetColumnKey(GridColumn column)
		{
			return string.IsNullOrEmpty(column.FieldName) ? column.Name : column.FieldName;
		}

		public virtual int RowCount => DataList?.Count ?? 0;

		public object GetRow(int rowHandle)
		{
			IList list = DataList;
			return list != null && rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
		}

		public DataRow GetDataRow(int rowHandle)
		{
			return (GetRow(rowHandle) as DataRowView)?.Row;
		}

		public DataRow GetFocusedDataRow()
		{
			return GetDataRow(FocusedRowHandle);
		}

		public object GetFocusedRow()
		{
			return GetRow(FocusedRowHandle);
		}

		public int GetRowHandle(int dataSourceIndex)
		{
			// Handles here are list positions, so a valid index comes back unchanged. In
			// DevExpress, handles follow the view's sorting and grouping, and group rows get
			// negative handles, so the mapping there is not the identity.
			return dataSourceIndex >= 0 && dataSourceIndex < RowCount ? dataSourceIndex : InvalidRowHandle;
		}

		private static PropertyDescriptor FindProperty(object row, string field)
		{
			if (row == null || string.IsNullOrEmpty(field)) return null;
			return TypeDescriptor.GetProperties(row).Find(field, true);
		}

		public object GetRowCellValue(int rowHandle, GridColumn column)
		{
			return column == null ? null : GetRowCellValue(rowHandle, GetColumnKey(column));
		}

		public object GetRowCellValue(int rowHandle, string fieldName)
		{
			object row = GetRow(rowHandle);
			PropertyDescriptor pd = FindProperty(row, fieldName);
			return pd?.GetValue(row);
		}

		public string GetRowCellDisplayText(int rowHandle, GridColumn column)
		{
			if (column == null) return string.Empty;
			return GetDisplayText(rowHandle, column, GetRowCellValue(rowHandle, column));
		}

		public string GetRowCellDisplayText(int rowHandle, string fieldName)
		{
			return GetRowCellDisplayText(rowHandle, columns[fieldName]);
		}

		private string GetDisplayText(int rowHandle, GridColumn column, object value)
		{
			RepositoryItem item = GetRowCellRepositoryItem(rowHandle, column);
			return item.GetDisplayText(column.DisplayFormat.IsEmpty ? item.DisplayFormat : column.DisplayFormat, value);
		}

		public void SetRowCellValue(int rowHandle, GridColumn column, object value)
		{
			if (column == null) return;
			object row = GetRow(rowHandle);
			PropertyDescriptor pd = FindProperty(row, GetColumnKey(column));
			if (pd == null) return;
			object old = pd.GetValue(row);
			if (Equals(old, value)) return;
			((CellValueChangedEventHandler)Events[cellValueChanging])?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
			object stored = value;
			if (stored == null && pd.PropertyType.IsValueType && row is DataRowView) stored = DBNull.Value;
			else if (stored != null && !pd.PropertyType.IsInstanceOfType(stored) && pd.PropertyType != typeof(object))
			{
				Type target = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
				try
				{
					stored = stored is DBNull ? (pd.PropertyType.IsValueType && Nullable.GetUnderlyingType(pd.PropertyType) == null ? Activator.CreateInstance(pd.PropertyType) : null) : Convert.ChangeType(stored, target);
				}
				catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
				{
					return;
				}
			}
			pd.SetValue(row, stored);
			if (row is DataRowView drv) drv.EndEdit();
			RefreshRow(rowHandle);
			((CellValueChangedEventHandler)Events[cellValueChanged])?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
		}

		public void SetRowCellValue(int rowHandle, string fieldName, object value)
		{
			SetRowCellValue(rowHandle, columns[fieldName], value);
		}

		internal Type GetColumnType(GridColumn column)
		{
			IList list = DataList;
			if (list is ITypedList typed)
			{
				PropertyDescriptor pd = typed.GetItemProperties(null).Find(GetColumnKey(column), true);
				if (pd != null) return pd.PropertyType;
			}
			if (list != null && list.Count > 0) return FindProperty(list[0], GetColumnKey(column))?.PropertyType;
			return null;
		}

		/// <summary>Adds a new row at the end and focuses it.</summary>
		public virtual void AddNewRow()
		{
			CloseEditor();
			IList list = DataList;
			if (list == null) return;
			if (list is DataView dv)
			{
				DataRowView r = dv.AddNew();
				r.EndEdit();
			}
			else if (list is IBindingList bl && bl.AllowNew)
			{
				object item = bl.AddNew();
				(item as IEditableObject)?.EndEdit();
			}
			else if (!list.IsFixedSize && !list.IsReadOnly)
			{
				Type itemType = list.GetType().IsGenericType ? list.GetType().GetGenericArguments()[0] : null;
				if (itemType == null || itemType.GetConstructor(Type.EmptyTypes) == null) return;
				list.Add(Activator.CreateInstance(itemType));
			}
			DataChanged();
			// The row is committed at once and then focused by its list position. DevExpress keeps
			// it under the new-item row handle until the row is ended.
			FocusedRowHandle = RowCount - 1;
		}

		public virtual void DeleteRow(int rowHandle)
		{
			IList list = DataList;
			if (list == null || rowHandle < 0 || rowHandle >= list.Count || list.IsFixedSize || list.IsReadOnly) return;
			CloseEditor();
			list.RemoveAt(rowHandle);
			DataChanged();
		}

		public virtual void DeleteSelectedRows()
		{
			int[] rows = GetSelectedRows();
			foreach (int row in rows.OrderByDescending(r => r))
			{
				DeleteRow(row);
			}
		}

		public void RefreshRow(int rowHandle)
		{
			DataGridView grid = Grid;
			if (grid != null && rowHandle >= 0 && rowHandle < grid.RowCount) grid.InvalidateRow(rowHandle);
		}

		internal void DataChanged()
		{
			binding?.ResetBindings(false);
			CheckRowCount();
		}

		private void CheckRowCount()
		{
			int count = RowCount;
			if (count != lastRowCount)
			{
				lastRowCount = count;
				((EventHandler)Events[rowCountChanged])?.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion

		#region focus and selection

		public virtual int FocusedRowHandle
		{
			get
			{
				DataGridView grid = Grid;
				if (grid == null || grid.CurrentCell == null) return RowCount > 0 && lastFocusedRow >= 0 && lastFocusedRow < RowCount ? lastFocusedRow : (grid == null && RowCount > 0 ? 0 : InvalidRowHandle);
				int index = grid.CurrentCell.RowIndex;
				return index < RowCount ? index : InvalidRowHandle;
			}
			set
			{
				DataGridView grid = Grid;
				if (grid == null)
				{
					SetFocusedRow(value);
					return;
				}
				if (value < 0 || value >= grid.RowCount) return;
				int col = grid.CurrentCell?.ColumnIndex ?? FirstDisplayedColumnIndex(grid);
				if (col < 0) return;
				CloseEditor();
				grid.CurrentCell = grid[col, value];
				SetFocusedRow(value);
			}
		}

		private static int FirstDisplayedColumnIndex(DataGridView grid)
		{
			DataGridViewColumn c = grid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
			return c?.Index ?? -1;
		}

		private void SetFocusedRow(int row)
		{
			if (row == lastFocusedRow) return;
			int prev = lastFocusedRow;
			lastFocusedRow = row;
			((FocusedRowChangedEventHandler)Events[focusedRowChanged])?.Invoke(this, new FocusedRowChangedEventArgs(prev, row));
		}

		public GridColumn FocusedColumn
		{
			get
			{
				DataGridView grid = Grid;
				if (grid?.CurrentCell != null) return grid.Columns[grid.CurrentCell.ColumnIndex].Tag as GridColumn;
				return lastFocusedColumn;
			}
			set
			{
				DataGridView grid = Grid;
				if (value == null) return;
				if (grid != null)
				{
					DataGridViewColumn c = FindGridColumn(value);
					int row = grid.CurrentCell?.RowIndex ?? (grid.RowCount > 0 ? 0 : -1);
					if (c != null && row >= 0 && c.Visible)
					{
						CloseEditor();
						grid.CurrentCell = grid[c.Index, row];
					}
				}
				SetFocusedColumn(value);
			}
		}

		private void SetFocusedColumn(GridColumn column)
		{
			if (column == lastFocusedColumn) return;
			GridColumn prev = lastFocusedColumn;
			lastFocusedColumn = column;
			((FocusedColumnChangedEventHandler)Events[focusedColumnChanged])?.Invoke(this, new FocusedColumnChangedEventArgs(prev, column));
		}

		public bool IsLastRow => FocusedRowHandle == RowCount - 1;

		public void MoveNext()
		{
			if (FocusedRowHandle < RowCount - 1) FocusedRowHandle = FocusedRowHandle + 1;
		}

		/// <summary>Handles of the selected rows in ascending order; the focused row when none is selected.</summary>
		public virtual int[] GetSelectedRows()
		{
			DataGridView grid = Grid;
			if (grid == null)
			{
				return FocusedRowHandle >= 0 ? new[] { FocusedRowHandle } : new int[0];
			}
			SortedSet<int> rows = new SortedSet<int>();
			foreach (DataGridViewCell cell in grid.SelectedCells)
			{
				if (cell.RowIndex < RowCount) rows.Add(cell.RowIndex);
			}
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				if (row.Index < RowCount) rows.Add(row.Index);
			}
			if (rows.Count == 0 && FocusedRowHandle >= 0) rows.Add(FocusedRowHandle);
			return rows.ToArray();
		}

		public int SelectedRowsCount => GetSelectedRows().Length;

		public void SelectAll()
		{
			Grid?.SelectAll();
		}

		public void ClearSelection()
		{
			Grid?.ClearSelection();
		}

		#endregion

		#region in-place editing

		public BaseEdit ActiveEditor => activeEditor;

		public bool IsEditing => activeEditor != null;

		/// <summary>The repository item of a cell: the CustomRowCellEdit answer, else the column's.</summary>
		public RepositoryItem GetRowCellRepositoryItem(int rowHandle, GridColumn column)
		{
			RepositoryItem item = column.RealColumnEdit;
			CustomRowCellEditEventHandler handler = (CustomRowCellEditEventHandler)Events[customRowCellEdit];
			if (handler != null && rowHandle >= 0)
			{
				CustomRowCellEditEventArgs e = new CustomRowCellEditEventArgs(rowHandle, column, item);
				handler(this, e);
				if (e.RepositoryItem != null) item = e.RepositoryItem;
			}
			return item;
		}

		protected virtual bool CanEditColumn(GridColumn column)
		{
			return OptionsBehavior.Editable && !OptionsBehavior.ReadOnly && column.OptionsColumn.AllowEdit && column.OptionsColumn.AllowFocus;
		}

		/// <summary>Opens the editor of the focused cell over that cell.</summary>
		public virtual void ShowEditor()
		{
			DataGridView grid = Grid;
			GridColumn column = FocusedColumn;
			int row = FocusedRowHandle;
			if (grid == null || column == null || row < 0 || !CanEditColumn(column)) return;
			if (activeEditor != null)
			{
				if (editorRow == row && editorColumn == column) return;
				CloseEditor();
			}
			CancelEventArgs showing = new CancelEventArgs();
			((CancelEventHandler)Events[showingEditor])?.Invoke(this, showing);
			if (showing.Cancel) return;
			RepositoryItem item = GetRowCellRepositoryItem(row, column);
			BaseEdit editor = item.CreateEditor();
			if (column.OptionsColumn.ReadOnly) editor.Properties.ReadOnly = true;
			editor.BorderStyle = BorderStyles.NoBorder;
			editor.EditValue = GetRowCellValue(row, column);
			editor.IsModified = false;
			DataGridViewColumn gc = FindGridColumn(column);
			Rectangle bounds = grid.GetCellDisplayRectangle(gc.Index, row, false);
			if (editor is TextEdit te) te.Properties.AutoHeight = false;
			editor.Bounds = bounds;
			editor.KeyDown += Editor_KeyDown;
			editor.Leave += Editor_Leave;
			activeEditor = editor;
			editorRow = row;
			editorColumn = column;
			grid.Controls.Add(editor);
			editor.Focus();
			((EventHandler)Events[shownEditor])?.Invoke(this, EventArgs.Empty);
		}

		private void Editor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				HideEditor();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Enter && !(sender is MemoEdit))
			{
				CloseEditor();
				Grid?.Focus();
				e.Handled = true;
			}
		}

		private void Editor_Leave(object sender, EventArgs e)
		{
			if (sender is PopupBaseEdit popup && popup.IsPopupOpen) return;
			CloseEditor();
		}

		/// <summary>Writes the editor's value to its cell; false when there is no open editor.</summary>
		public virtual bool PostEditor()
		{
			if (activeEditor == null) return false;
			if (activeEditor.IsModified && !activeEditor.Properties.ReadOnly)
			{
				SetRowCellValue(editorRow, editorColumn, activeEditor.EditValue);
				activeEditor.IsModified = false;
			}
			return true;
		}

		/// <summary>Posts the editor's value and closes it.</summary>
		public virtual void CloseEditor()
		{
			if (activeEditor == null) return;
			PostEditor();
			HideEditor();
		}

		/// <summary>Closes the editor without keeping its value.</summary>
		public virtual void HideEditor()
		{
			BaseEdit editor = activeEditor;
			if (editor == null) return;
			activeEditor = null;
			editorRow = InvalidRowHandle;
			editorColumn = null;
			editor.Leave -= Editor_Leave;
			editor.KeyDown -= Editor_KeyDown;
			editor.Parent?.Controls.Remove(editor);
			editor.Dispose();
			((EventHandler)Events[hiddenEditor])?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Always returns true, because no row validation runs here. DevExpress returns false when
		/// the row fails validation.
		/// </summary>
		public virtual bool UpdateCurrentRow()
		{
			PostEditor();
			if (GetFocusedRow() is IEditableObject eo) eo.EndEdit();
			Grid?.EndEdit();
			binding?.EndEdit();
			return true;
		}

		#endregion

		#region columns and layout

		internal int NextVisibleIndex(GridColumn column)
		{
			int max = -1;
			foreach (GridColumn c in columns)
			{
				if (c != column && c.Visible) max = Math.Max(max, c.VisibleIndex);
			}
			return max + 1;
		}

		protected internal virtual void OnColumnAdded(GridColumn column)
		{
			EnsureUnboundColumn(column);
			LayoutChanged();
		}

		protected internal virtual void OnColumnRemoved(GridColumn column)
		{
			LayoutChanged();
		}

		protected internal virtual void OnColumnChanged(GridColumn column)
		{
			LayoutChanged();
		}

		protected internal virtual void OnColumnFieldChanged(GridColumn column)
		{
			EnsureUnboundColumn(column);
		}

		/// <summary>Adds a column for each field of the data source when the view has none.</summary>
		public void PopulateColumns()
		{
			IList list = DataList;
			PropertyDescriptorCollection props = list is ITypedList typed ? typed.GetItemProperties(null) : (list != null && list.Count > 0 ? TypeDescriptor.GetProperties(list[0]) : null);
			if (props == null) return;
			BeginUpdate();
			try
			{
				foreach (PropertyDescriptor pd in props)
				{
					// Fields that already have a column are skipped, and existing columns are
					// kept. DevExpress PopulateColumns removes the existing columns before it
					// creates new ones.
					if (columns.ColumnByFieldName(pd.Name) != null) continue;
					GridColumn c = columns.AddField(pd.Name);
					c.Name = "col" + pd.Name;
					c.Visible = true;
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		protected DataGridViewColumn FindGridColumn(GridColumn column)
		{
			DataGridView grid = Grid;
			if (grid == null) return null;
			foreach (DataGridViewColumn c in grid.Columns)
			{
				if (c.Tag == column) return c;
			}
			return null;
		}

		internal void BestFitColumn(GridColumn column)
		{
			DataGridViewColumn c = FindGridColumn(column);
			if (c != null)
			{
				Grid.AutoResizeColumn(c.Index, DataGridViewAutoSizeColumnMode.AllCells);
				column.Width = c.Width;
			}
		}

		public virtual void BestFitColumns()
		{
			DataGridView grid = Grid;
			if (grid == null) return;
			grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
		}

		/// <summary>The columns shown, in order.</summary>
		protected virtual IEnumerable<GridColumn> GetDisplayedColumns()
		{
			return columns.Cast<GridColumn>().Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ThenBy(c => columns.IndexOf(c));
		}

		protected virtual string GetHeaderText(GridColumn column)
		{
			return column.GetTextCaption();
		}

		protected override void OnGridControlChanged()
		{
			LayoutChanged();
		}

		/// <summary>Rebuilds the grid's columns and binding from the view.</summary>
		public override void LayoutChanged()
		{
			DataGridView grid = Grid;
			// A view that is not the grid's MainView does nothing here, so detail or level views
			// are never shown. DevExpress displays detail views under their master rows.
			if (grid == null || IsLockUpdate || IsInitializing || building || GridControl.MainView != this) return;
			building = true;
			try
			{
				HideEditor();
				if (columns.Count == 0 && OptionsBehavior.AutoPopulateColumns && GridControl.DataSource != null) PopulateColumns();
				grid.SuspendLayout();
				grid.AutoGenerateColumns = false;
				grid.Columns.Clear();
				foreach (GridColumn column in GetDisplayedColumns())
				{
					RepositoryItem item = column.RealColumnEdit;
					// Only check editors get check-box cells. Every other repository item shows as
					// formatted text until its overlaid editor opens, whereas DevExpress draws
					// each cell in the style of its editor, such as a combo box or progress bar.
					DataGridViewColumn gc = item is RepositoryItemCheckEdit ? (DataGridViewColumn)new DataGridViewCheckBoxColumn { ThreeState = ((RepositoryItemCheckEdit)item).AllowGrayed } : new DataGridViewTextBoxColumn();
					gc.Tag = column;
					gc.Name = string.IsNullOrEmpty(column.Name) ? GetColumnKey(column) : column.Name;
					gc.DataPropertyName = GetColumnKey(column);
					gc.HeaderText = GetHeaderText(column);
					gc.ToolTipText = column.ToolTip ?? string.Empty;
					gc.Width = Math.Max(column.MinWidth > 0 ? column.MinWidth : 5, column.Width);
					gc.MinimumWidth = Math.Max(2, column.MinWidth);
					gc.ReadOnly = true;
					gc.SortMode = column.OptionsColumn.AllowSort == DefaultBoolean.False ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
					gc.Resizable = column.OptionsColumn.AllowSize ? DataGridViewTriState.True : DataGridViewTriState.False;
					column.AppearanceHeader.ApplyTo(gc.HeaderCell.Style);
					column.AppearanceCell.ApplyTo(gc.DefaultCellStyle);
					grid.Columns.Add(gc);
				}
				ApplyViewOptions(grid);
				IList list = DataList;
				if (binding == null)
				{
					binding = new BindingSource();
				}
				if (!ReferenceEquals(binding.DataSource, list))
				{
					binding.DataSource = list;
				}
				if (!ReferenceEquals(grid.DataSource, binding)) grid.DataSource = binding;
				else binding.ResetBindings(false);
				grid.ResumeLayout();
				CheckRowCount();
			}
			finally
			{
				building = false;
			}
		}

		protected virtual void ApplyViewOptions(DataGridView grid)
		{
			grid.ReadOnly = true;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			Appearance.Row.ApplyTo(grid.DefaultCellStyle);
			Appearance.HeaderPanel.ApplyTo(grid.ColumnHeadersDefaultCellStyle);
		}

		#endregion

		#region grid events (called by the grid control)

		internal void AttachGrid(DataGridView grid)
		{
			grid.CellFormatting += Grid_CellFormatting;
			grid.CurrentCellChanged += Grid_CurrentCellChanged;
			grid.CellClick += Grid_CellClick;
			grid.CellMouseDown += Grid_CellMouseDown;
			grid.CellDoubleClick += Grid_CellDoubleClick;
			grid.KeyDown += Grid_KeyDown;
			grid.KeyPress += Grid_KeyPress;
			grid.MouseDown += Grid_MouseDown;
			grid.MouseUp += Grid_MouseUp;
			grid.MouseMove += Grid_MouseMove;
			grid.Click += Grid_Click;
			grid.DoubleClick += Grid_DoubleClick;
			grid.GotFocus += Grid_GotFocus;
			grid.LostFocus += Grid_LostFocus;
			grid.Scroll += Grid_Scroll;
			grid.ColumnWidthChanged += Grid_ColumnWidthChanged;
			grid.DataError += (s, e) => e.ThrowException = false;
		}

		internal void DetachGrid(DataGridView grid)
		{
			HideEditor();
			grid.CellFormatting -= Grid_CellFormatting;
			grid.CurrentCellChanged -= Grid_CurrentCellChanged;
			grid.CellClick -= Grid_CellClick;
			grid.CellMouseDown -= Grid_CellMouseDown;
			grid.CellDoubleClick -= Grid_CellDoubleClick;
			grid.KeyDown -= Grid_KeyDown;
			grid.KeyPress -= Grid_KeyPress;
			grid.MouseDown -= Grid_MouseDown;
			grid.MouseUp -= Grid_MouseUp;
			grid.MouseMove -= Grid_MouseMove;
			grid.Click -= Grid_Click;
			grid.DoubleClick -= Grid_DoubleClick;
			grid.GotFocus -= Grid_GotFocus;
			grid.LostFocus -= Grid_LostFocus;
			grid.Scroll -= Grid_Scroll;
			grid.ColumnWidthChanged -= Grid_ColumnWidthChanged;
		}

		private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			DataGridView grid = (DataGridView)sender;
			if (e.RowIndex < 0 || e.ColumnIndex < 0 || !(grid.Columns[e.ColumnIndex].Tag is GridColumn column)) return;
			RepositoryItem item = GetRowCellRepositoryItem(e.RowIndex, column);
			if (grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
			{
				RepositoryItemCheckEdit check = item as RepositoryItemCheckEdit ?? new RepositoryItemCheckEdit();
				CheckState state = check.GetCheckState(e.Value);
				e.Value = check.AllowGrayed ? (object)state : state == CheckState.Checked;
			}
			else
			{
				e.Value = item.GetDisplayText(column.DisplayFormat.IsEmpty ? item.DisplayFormat : column.DisplayFormat, e.Value);
			}
			e.FormattingApplied = true;
		}

		private void Grid_CurrentCellChanged(object sender, EventArgs e)
		{
			if (building) return;
			DataGridView grid = (DataGridView)sender;
			if (grid.CurrentCell == null) return;
			if (activeEditor != null && (editorRow != grid.CurrentCell.RowIndex || editorColumn != FocusedColumn)) CloseEditor();
			SetFocusedRow(grid.CurrentCell.RowIndex);
			SetFocusedColumn(grid.Columns[grid.CurrentCell.ColumnIndex].Tag as GridColumn);
		}

		private void Grid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.Button != MouseButtons.Left) return;
			if (OptionsBehavior.EditorShowMode == EditorShowMode.MouseDown)
			{
				DataGridView grid = (DataGridView)sender;
				grid.CurrentCell = grid[e.ColumnIndex, e.RowIndex];
				ShowEditor();
			}
		}

		private void Grid_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
			if (OptionsBehavior.EditorShowMode == EditorShowMode.Default || OptionsBehavior.EditorShowMode == EditorShowMode.Click || OptionsBehavior.EditorShowMode == EditorShowMode.MouseUp)
			{
				ShowEditor();
			}
		}

		private void Grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex >= 0) ShowEditor();
		}

		private void Grid_KeyDown(object sender, KeyEventArgs e)
		{
			KeyDown?.Invoke(this, e);
			if (e.Handled) return;
			if (e.KeyCode == Keys.F2 || (e.KeyCode == Keys.Enter && activeEditor == null && OptionsBehavior.Editable))
			{
				ShowEditor();
				e.Handled = activeEditor != null;
			}
		}

		private void Grid_KeyPress(object sender, KeyPressEventArgs e)
		{
			KeyPress?.Invoke(this, e);
			if (e.Handled || char.IsControl(e.KeyChar) || activeEditor != null) return;
			ShowEditor();
			if (activeEditor is TextEdit te && !te.Properties.ReadOnly)
			{
				te.EditValue = e.KeyChar.ToString();
				te.SelectionStart = te.MaskBox.Text.Length;
				e.Handled = true;
			}
		}

		private void Grid_MouseDown(object sender, MouseEventArgs e)
		{
			MouseDown?.Invoke(this, DXMouseEventArgs.GetMouseArgs(e));
		}

		private void Grid_MouseUp(object sender, MouseEventArgs e)
		{
			MouseUp?.Invoke(this, DXMouseEventArgs.GetMouseArgs(e));
		}

		private void Grid_MouseMove(object sender, MouseEventArgs e)
		{
			MouseMove?.Invoke(this, DXMouseEventArgs.GetMouseArgs(e));
		}

		private void Grid_Click(object sender, EventArgs e)
		{
			Click?.Invoke(this, e);
		}

		private void Grid_DoubleClick(object sender, EventArgs e)
		{
			DoubleClick?.Invoke(this, e);
		}

		private void Grid_GotFocus(object sender, EventArgs e)
		{
			GotFocus?.Invoke(this, e);
		}

		private void Grid_LostFocus(object sender, EventArgs e)
		{
			LostFocus?.Invoke(this, e);
		}

		private void Grid_Scroll(object sender, ScrollEventArgs e)
		{
			CloseEditor();
		}

		private void Grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			if (!building && e.Column.Tag is GridColumn column && column.Width != e.Column.Width)
			{
				building = true;
				try
				{
					column.Width = e.Column.Width;
				}
				finally
				{
					building = false;
				}
			}
		}

		/// <summary>What lies under a point in the grid's client coordinates.</summary>
		protected GridHitInfo CalcHitInfoCore(Point pt)
		{
			GridHitInfo info = new GridHitInfo { HitPoint = pt };
			DataGridView grid = Grid;
			if (grid == null) return info;
			DataGridView.HitTestInfo hit = grid.HitTest(pt.X, pt.Y);
			GridColumn column = hit.ColumnIndex >= 0 ? grid.Columns[hit.ColumnIndex].Tag as GridColumn : null;
			switch (hit.Type)
			{
				case DataGridViewHitTestType.Cell:
					info.HitTest = GridHitTest.RowCell;
					info.RowHandle = hit.RowIndex;
					info.Column = column;
					break;
				case DataGridViewHitTestType.RowHeader:
					info.HitTest = GridHitTest.RowIndicator;
					info.RowHandle = hit.RowIndex;
					break;
				case DataGridViewHitTestType.ColumnHeader:
					info.HitTest = GridHitTest.Column;
					info.Column = column;
					break;
				case DataGridViewHitTestType.TopLeftHeader:
					info.HitTest = GridHitTest.ColumnPanel;
					break;
				default:
					// Scroll bars, blank space and every other area come back as EmptyRow, so
					// IsValid is true for any point over the grid. DevExpress reports the scroll
					// bars as their own hit kinds.
					info.HitTest = GridHitTest.EmptyRow;
					break;
			}
			return info;
		}

		#endregion
	}
}
