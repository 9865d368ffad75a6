// Stand-in for the DevExpress library's DevExpress.XtraGrid.Columns namespace, written from this
// program's callers: a grid column (field, caption, editor, options, appearance) and its collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
	public class OptionsColumn
	{
		public bool AllowEdit { get; set; } = true;

		public bool ReadOnly { get; set; }

		public bool AllowFocus { get; set; } = true;

		public bool AllowSize { get; set; } = true;

		public bool AllowIncrementalSearch { get; set; } = true;

		public bool FixedWidth { get; set; }

		public bool ShowCaption { get; set; } = true;

		public DefaultBoolean AllowGroup { get; set; } = DefaultBoolean.Default;

		public DefaultBoolean AllowMerge { get; set; } = DefaultBoolean.Default;

		public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
	}

	public class OptionsColumnFilter
	{
		public bool AllowFilter { get; set; } = true;

		public bool AllowAutoFilter { get; set; } = true;
	}

	public class GridColumn : Component
	{
		private string caption = string.Empty;
		private string fieldName = string.Empty;
		private bool visible;
		private int visibleIndex = -1;
		private int width = 75;
		private RepositoryItem columnEdit;

		public GridColumn()
		{
			OptionsColumn = new OptionsColumn();
			OptionsFilter = new OptionsColumnFilter();
			AppearanceHeader = new AppearanceObject();
			AppearanceCell = new AppearanceObject();
			DisplayFormat = new FormatInfo();
			Name = string.Empty;
		}

		public string Name { get; set; }

		public object Tag { get; set; }

		public ColumnView View { get; internal set; }

		public string Caption
		{
			get => caption;
			set { caption = value ?? string.Empty; Changed(); }
		}

		/// <summary>The caption shown in the header: the caption, else the field name.</summary>
		public string GetTextCaption()
		{
			return string.IsNullOrEmpty(caption) ? fieldName : caption;
		}

		public string FieldName
		{
			get => fieldName;
			set { fieldName = value ?? string.Empty; View?.OnColumnFieldChanged(this); Changed(); }
		}

		public bool Visible
		{
			get => visible;
			set
			{
				if (visible == value) return;
				visible = value;
				if (visible && visibleIndex < 0) visibleIndex = View == null ? 0 : View.NextVisibleIndex(this);
				if (!visible) visibleIndex = -1;
				Changed();
			}
		}

		public int VisibleIndex
		{
			get => visibleIndex;
			set
			{
				visibleIndex = value;
				visible = value >= 0;
				Changed();
			}
		}

		public int Width
		{
			get => width;
			set { width = value; Changed(); }
		}

		public int MinWidth { get; set; } = 20;

		public string ToolTip { get; set; }

		public int AbsoluteIndex => View == null ? -1 : View.Columns.IndexOf(this);

		public Type ColumnType { get; set; }

		public RepositoryItem ColumnEdit
		{
			get => columnEdit;
			set { columnEdit = value; Changed(); }
		}

		/// <summary>The editor the column really uses: its own, else a text or check editor by value type.</summary>
		public RepositoryItem RealColumnEdit
		{
			get
			{
				if (columnEdit != null) return columnEdit;
				if (defaultEdit == null)
				{
					Type t = ColumnType ?? View?.GetColumnType(this);
					if (t == typeof(bool)) defaultEdit = new RepositoryItemCheckEdit();
					else if (t == typeof(DateTime)) defaultEdit = new RepositoryItemDateEdit();
					else defaultEdit = new RepositoryItemTextEdit();
				}
				return defaultEdit;
			}
		}

		private RepositoryItem defaultEdit;

		public OptionsColumn OptionsColumn { get; private set; }

		public OptionsColumnFilter OptionsFilter { get; private set; }

		public AppearanceObject AppearanceHeader { get; private set; }

		public AppearanceObject AppearanceCell { get; private set; }

		public FormatInfo DisplayFormat { get; private set; }

		public void BestFit()
		{
			View?.BestFitColumn(this);
		}

		private void Changed()
		{
			View?.OnColumnChanged(this);
		}

		public override string ToString()
		{
			return GetTextCaption();
		}
	}

	public class GridColumnCollection : CollectionBase, IEnumerable<GridColumn>
	{
		private readonly ColumnView view;

		public GridColumnCollection(ColumnView view)
		{
			this.view = view;
		}

		public GridColumn this[int index] => (GridColumn)List[index];

		/// <summary>The column with the field name, else with the name.</summary>
		public GridColumn this[string fieldName] => ColumnByFieldName(fieldName) ?? ColumnByName(fieldName);

		public ColumnView View => view;

		public virtual GridColumn Add()
		{
			GridColumn column = CreateColumn();
			Add(column);
			return column;
		}

		public virtual void Add(GridColumn column)
		{
			if (column == null || List.Contains(column)) return;
			List.Add(column);
		}

		public void AddRange(GridColumn[] columns)
		{
			foreach (GridColumn column in columns)
			{
				Add(column);
			}
		}

		public GridColumn AddField(string fieldName)
		{
			GridColumn column = CreateColumn();
			column.FieldName = fieldName;
			column.Caption = fieldName;
			Add(column);
			return column;
		}

		public GridColumn AddVisible(string fieldName)
		{
			GridColumn column = AddField(fieldName);
			column.Visible = true;
			return column;
		}

		public GridColumn AddVisible(string fieldName, string caption)
		{
			GridColumn column = AddVisible(fieldName);
			column.Caption = caption;
			return column;
		}

		protected virtual GridColumn CreateColumn()
		{
			return view == null ? new GridColumn() : view.CreateColumn();
		}

		/// <summary>A new column of the view, inserted at index (kept within the list).</summary>
		public virtual GridColumn Insert(int index)
		{
			GridColumn column = CreateColumn();
			Insert(index, column);
			return column;
		}

		public void Insert(int index, GridColumn column)
		{
			if (column == null || List.Contains(column)) return;
			List.Insert(Math.Max(0, Math.Min(List.Count, index)), column);
		}

		public void Remove(GridColumn column)
		{
			List.Remove(column);
		}

		public bool Contains(GridColumn column)
		{
			return List.Contains(column);
		}

		public int IndexOf(GridColumn column)
		{
			return List.IndexOf(column);
		}

		public GridColumn ColumnByFieldName(string fieldName)
		{
			foreach (GridColumn column in List)
			{
				if (string.Equals(column.FieldName, fieldName, StringComparison.Ordinal)) return column;
			}
			return null;
		}

		public GridColumn ColumnByName(string name)
		{
			foreach (GridColumn column in List)
			{
				if (column.Name == name) return column;
			}
			return null;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			GridColumn column = (GridColumn)value;
			if (view != null)
			{
				column.View = view;
				view.OnColumnAdded(column);
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			GridColumn column = (GridColumn)value;
			if (view != null && column.View == view)
			{
				view.OnColumnRemoved(column);
			}
		}

		protected override void OnClear()
		{
			foreach (GridColumn column in List)
			{
				if (column.View == view) column.View = null;
			}
		}

		protected override void OnClearComplete()
		{
			view?.OnColumnRemoved(null);
		}

		IEnumerator<GridColumn> IEnumerable<GridColumn>.GetEnumerator()
		{
			foreach (GridColumn column in List)
			{
				yield return column;
			}
		}
	}
}
