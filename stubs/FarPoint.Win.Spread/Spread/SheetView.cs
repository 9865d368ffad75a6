// Stand-in for FarPoint Spread's sheet: a named grid with its data model (values, formulas, tags,
// notes), style model (direct and named cell styles), merged ranges, row/column sizes, frozen
// areas, print settings and named styles. Cells, rows and columns are views over these models; a
// cell view may cover a block, and then setting a property sets it on every cell of the block.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	[Serializable]
	public class PrintInfo
	{
		public PrintInfo()
		{
			this.ShowGrid = true;
		}

		public PrintHeader ShowColumnHeader { get; set; }

		public PrintHeader ShowRowHeader { get; set; }

		/// <summary>Whether row headers are printed (ShowRowHeader Show or Hide).</summary>
		public bool ShowRowHeaders
		{
			get { return this.ShowRowHeader != PrintHeader.Hide; }
			set { this.ShowRowHeader = value ? PrintHeader.Show : PrintHeader.Hide; }
		}

		public bool ShowGrid { get; set; }

		/// <summary>Print only up to the last row and column that hold data.</summary>
		public bool UseMax { get; set; }
	}

	/// <summary>The models behind a sheet.</summary>
	public class SheetViewModels
	{
		internal SheetViewModels()
		{
			this.Data = new DefaultSheetDataModel(500, 26);
			this.Style = new DefaultSheetStyleModel();
		}

		public ISheetDataModel Data { get; set; }

		public ISheetStyleModel Style { get; set; }
	}

	public class SheetView
	{
		internal const float DefaultRowHeight = 21f;

		internal const float DefaultColumnWidth = 60f;

		private string _sheetName;

		internal readonly List<SpanRange> Spans = new List<SpanRange>();

		internal readonly AxisModel RowAxis = new AxisModel(DefaultRowHeight);

		internal readonly AxisModel ColumnAxis = new AxisModel(DefaultColumnWidth);

		public SheetView() : this("Sheet1")
		{
		}

		public SheetView(string sheetName)
		{
			this.Models = new SheetViewModels();
			this.SheetName = sheetName;
			this.DefaultStyle = new StyleInfo();
			this.PrintInfo = new PrintInfo();
			this.NamedStyles = new NamedStyleCollection();
			this.Cells = new Cells(this);
			this.Rows = new Rows(this);
			this.Columns = new Columns(this);
			this.Visible = true;
		}

		internal FpSpread Owner { get; set; }

		public SheetViewModels Models { get; private set; }

		internal DefaultSheetDataModel DataModel
		{
			get
			{
				DefaultSheetDataModel model = this.Models.Data as DefaultSheetDataModel;
				if (model == null)
				{
					// When Models.Data holds any other ISheetDataModel, this stub swaps in a new,
					// empty DefaultSheetDataModel with the same row and column counts, so the
					// values in the assigned model are no longer reached. FarPoint Spread keeps
					// whatever data model is assigned to Models.Data.
					model = new DefaultSheetDataModel(this.Models.Data.RowCount, this.Models.Data.ColumnCount);
					this.Models.Data = model;
				}
				model.SheetName = this._sheetName;
				return model;
			}
		}

		internal DefaultSheetStyleModel StyleModel
		{
			get
			{
				DefaultSheetStyleModel model = this.Models.Style as DefaultSheetStyleModel;
				if (model == null)
				{
					// When Models.Style holds any other ISheetStyleModel, this stub swaps in a
					// new, empty DefaultSheetStyleModel, so styles held by the assigned model no
					// longer apply. FarPoint Spread keeps whatever style model is assigned to
					// Models.Style.
					model = new DefaultSheetStyleModel();
					this.Models.Style = model;
				}
				return model;
			}
		}

		public string SheetName
		{
			get { return this._sheetName; }
			set
			{
				this._sheetName = value;
				DefaultSheetDataModel model = this.Models.Data as DefaultSheetDataModel;
				if (model != null)
				{
					model.SheetName = value;
				}
			}
		}

		public int RowCount
		{
			get { return this.Models.Data.RowCount; }
			set { this.Models.Data.RowCount = value; }
		}

		public int ColumnCount
		{
			get { return this.Models.Data.ColumnCount; }
			set { this.Models.Data.ColumnCount = value; }
		}

		public Cells Cells { get; private set; }

		public Rows Rows { get; private set; }

		public Columns Columns { get; private set; }

		public StyleInfo DefaultStyle { get; set; }

		public PrintInfo PrintInfo { get; set; }

		public NamedStyleCollection NamedStyles { get; private set; }

		public bool Protect { get; set; }

		public bool Visible { get; set; }

		public object Tag { get; set; }

		public int FrozenRowCount { get; set; }

		public int FrozenColumnCount { get; set; }

		public int FrozenTrailingRowCount { get; set; }

		public int FrozenTrailingColumnCount { get; set; }

		public int ActiveRowIndex { get; set; }

		public int ActiveColumnIndex { get; set; }

		public object GetValue(int row, int column)
		{
			return this.Models.Data.GetValue(row, column);
		}

		public void SetValue(int row, int column, object value)
		{
			this.Models.Data.SetValue(row, column, value);
			this.Invalidate();
		}

		/// <summary>Sets the value as it is; a text is never read as a formula here, whatever ignoreFormula says.</summary>
		public void SetValue(int row, int column, object value, bool ignoreFormula)
		{
			this.SetValue(row, column, value);
		}

		internal string GetText(int row, int column)
		{
			return this.GetCompositeInfo(row, column).CellType.Format(this.GetValue(row, column));
		}

		internal void SetText(int row, int column, string text)
		{
			this.SetValue(row, column, this.GetCompositeInfo(row, column).CellType.Parse(text));
		}

		public string GetFormula(int row, int column)
		{
			return this.DataModel.GetFormula(row, column);
		}

		public void SetFormula(int row, int column, string formula)
		{
			this.DataModel.SetFormula(row, column, formula);
			this.Invalidate();
		}

		/// <summary>Number of rows up to and including the last one that holds data.</summary>
		public int NonEmptyRowCount
		{
			get { return this.GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 1; }
		}

		public int NonEmptyColumnCount
		{
			get { return this.GetLastNonEmptyColumn(NonEmptyItemFlag.Data) + 1; }
		}

		/// <summary>Index of the last row holding what flag names (data, a style or a tag), or -1.</summary>
		public int GetLastNonEmptyRow(NonEmptyItemFlag flag)
		{
			int last = -1;
			foreach (KeyValuePair<int, int> cell in this.NonEmptyCells(flag))
			{
				last = Math.Max(last, cell.Key);
			}
			return last;
		}

		public int GetLastNonEmptyColumn(NonEmptyItemFlag flag)
		{
			int last = -1;
			foreach (KeyValuePair<int, int> cell in this.NonEmptyCells(flag))
			{
				last = Math.Max(last, cell.Value);
			}
			return last;
		}

		private IEnumerable<KeyValuePair<int, int>> NonEmptyCells(NonEmptyItemFlag flag)
		{
			if (flag == NonEmptyItemFlag.Style)
			{
				foreach (KeyValuePair<long, StyleInfo> pair in this.StyleModel.DirectStyles)
				{
					yield return new KeyValuePair<int, int>(DefaultSheetStyleModel.RowOf(pair.Key), DefaultSheetStyleModel.ColumnOf(pair.Key));
				}
				yield break;
			}
			DefaultSheetDataModel data = this.DataModel;
			foreach (KeyValuePair<int, int> cell in data.UsedCells())
			{
				if (flag == NonEmptyItemFlag.Tag ? data.GetTag(cell.Key, cell.Value) != null : data.GetValue(cell.Key, cell.Value) != null || !string.IsNullOrEmpty(data.GetFormula(cell.Key, cell.Value)))
				{
					yield return cell;
				}
			}
		}

		/// <summary>Inserts rows at row; the cells, styles, spans and row sizes below move down.</summary>
		public void AddRows(int row, int count)
		{
			this.DataModel.AddRows(row, count);
			this.StyleModel.Shift(row, count, true);
			this.RowAxis.Shift(row, count);
			for (int i = 0; i < this.Spans.Count; i++)
			{
				SpanRange span = this.Spans[i];
				if (span.Row >= row)
				{
					span.Row += count;
					this.Spans[i] = span;
				}
			}
			this.Invalidate();
		}

		/// <summary>Adds rows to the sheet (the same as AddRows for a sheet without a bound source).</summary>
		public void AddUnboundRows(int row, int count)
		{
			this.AddRows(row, count);
		}

		/// <summary>Shows rowCount x columnCount cells from (row, column) as one cell.</summary>
		public void AddSpanCell(int row, int column, int rowCount, int columnCount)
		{
			this.Spans.RemoveAll(s => s.Row == row && s.Column == column);
			this.Spans.Add(new SpanRange { Row = row, Column = column, RowCount = Math.Max(1, rowCount), ColumnCount = Math.Max(1, columnCount) });
			this.Invalidate();
		}

		/// <summary>The width that shows the longest text of the column; with ignoreHeaders the
		/// column label is not measured.</summary>
		public float GetPreferredColumnWidth(int column, bool ignoreHeaders)
		{
			float width = 0;
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				if (!ignoreHeaders)
				{
					width = g.MeasureString(this.ColumnLabel(column), Control.DefaultFont).Width;
				}
				foreach (KeyValuePair<int, int> cell in this.DataModel.UsedCells())
				{
					if (cell.Value == column)
					{
						StyleInfo style = this.GetCompositeInfo(cell.Key, column);
						width = Math.Max(width, g.MeasureString(this.GetText(cell.Key, column), style.Font ?? Control.DefaultFont).Width);
					}
				}
			}
			return width + 4;
		}

		internal string ColumnLabel(int column)
		{
			return FarPoint.CalcEngine.FormulaEngine.ColumnName(column);
		}

		/// <summary>The style a cell is drawn with: its own style over its named style (and that
		/// style's parents) over the sheet's default style.</summary>
		internal StyleInfo GetCompositeInfo(int row, int column)
		{
			StyleInfo result = new StyleInfo();
			StyleInfo direct = this.StyleModel.Direct(row, column, false);
			if (direct != null)
			{
				result.Merge(direct, true);
			}
			string name = this.StyleModel.GetStyleName(row, column) ?? (direct == null ? null : direct.Parent);
			for (int depth = 0; !string.IsNullOrEmpty(name) && depth < 16; depth++)
			{
				NamedStyle named = this.FindNamedStyle(name);
				if (named == null)
				{
					break;
				}
				result.Merge(named, false);
				name = named.Parent;
			}
			result.Merge(this.DefaultStyle, false);
			if (result.CellType == null)
			{
				result.CellType = new GeneralCellType();
			}
			return result;
		}

		internal NamedStyle FindNamedStyle(string name)
		{
			NamedStyle style = this.NamedStyles[name];
			if (style == null && this.Owner != null)
			{
				style = this.Owner.NamedStyles[name];
			}
			return style;
		}

		/// <summary>The merged block that covers the cell, or null.</summary>
		public FarPoint.Win.Spread.Model.CellRange GetSpanCell(int row, int column)
		{
			SpanRange? span = this.SpanAt(row, column);
			return span.HasValue ? new FarPoint.Win.Spread.Model.CellRange(span.Value.Row, span.Value.Column, span.Value.RowCount, span.Value.ColumnCount) : null;
		}

		internal SpanRange? SpanAt(int row, int column)
		{
			foreach (SpanRange span in this.Spans)
			{
				if (span.Contains(row, column))
				{
					return span;
				}
			}
			return null;
		}

		internal void Invalidate()
		{
			if (this.Owner != null && this.Owner.ActiveSheet == this)
			{
				this.Owner.Invalidate();
			}
		}
	}

	/// <summary>A cell, or a block of cells, of a sheet.</summary>
	public class Cell
	{
		private readonly SheetView _sheet;

		internal Cell(SheetView sheet, int row, int column, int row2, int column2)
		{
			this._sheet = sheet;
			this.Row = Math.Min(row, row2);
			this.Column = Math.Min(column, column2);
			this.Row2 = Math.Max(row, row2);
			this.Column2 = Math.Max(column, column2);
		}

		internal int Row { get; private set; }

		internal int Column { get; private set; }

		internal int Row2 { get; private set; }

		internal int Column2 { get; private set; }

		private void ForEach(Action<int, int> action)
		{
			for (int r = this.Row; r <= this.Row2; r++)
			{
				for (int c = this.Column; c <= this.Column2; c++)
				{
					action(r, c);
				}
			}
			this._sheet.Invalidate();
		}

		private StyleInfo Direct(int row, int column)
		{
			return this._sheet.StyleModel.Direct(row, column, true);
		}

		public object Value
		{
			get { return this._sheet.GetValue(this.Row, this.Column); }
			set { this.ForEach((r, c) => this._sheet.Models.Data.SetValue(r, c, value)); }
		}

		/// <summary>The value as its cell type shows it; setting it parses the text with the cell type.</summary>
		public string Text
		{
			get { return this._sheet.GetText(this.Row, this.Column); }
			set { this.ForEach((r, c) => this._sheet.SetText(r, c, value)); }
		}

		public string Formula
		{
			get { return this._sheet.GetFormula(this.Row, this.Column); }
			set { this.ForEach((r, c) => this._sheet.DataModel.SetFormula(r, c, value)); }
		}

		public object Tag
		{
			get { return this._sheet.DataModel.GetTag(this.Row, this.Column); }
			set { this.ForEach((r, c) => this._sheet.DataModel.SetTag(r, c, value)); }
		}

		public string Note
		{
			get { return this._sheet.DataModel.GetNote(this.Row, this.Column); }
			set { this.ForEach((r, c) => this._sheet.DataModel.SetNote(r, c, value)); }
		}

		/// <summary>The name of the named style the cell uses.</summary>
		public string StyleName
		{
			get { return this._sheet.StyleModel.GetStyleName(this.Row, this.Column); }
			set { this.ForEach((r, c) => this._sheet.StyleModel.SetStyleName(r, c, value)); }
		}

		/// <summary>Culture used to read typed text; null for the current culture.</summary>
		public IFormatProvider ParseFormatInfo { get; set; }

		public Color BackColor
		{
			get { return this._sheet.GetCompositeInfo(this.Row, this.Column).BackColor; }
			set { this.ForEach((r, c) => this.Direct(r, c).BackColor = value); }
		}

		public Color ForeColor
		{
			get { return this._sheet.GetCompositeInfo(this.Row, this.Column).ForeColor; }
			set { this.ForEach((r, c) => this.Direct(r, c).ForeColor = value); }
		}

		public Font Font
		{
			get { return this._sheet.GetCompositeInfo(this.Row, this.Column).Font; }
			set { this.ForEach((r, c) => this.Direct(r, c).Font = value); }
		}

		public IBorder Border
		{
			get { return this._sheet.GetCompositeInfo(this.Row, this.Column).Border; }
			set { this.ForEach((r, c) => this.Direct(r, c).Border = value); }
		}

		public CellHorizontalAlignment HorizontalAlignment
		{
			get { return this._sheet.GetCompositeInfo(this.Row, this.Column).HorizontalAlignment; }
			set { this.ForEach((r, c) => this.Direct(r, c).HorizontalAlignment = value); }
		}

		public CellVerticalAlignment VerticalAlignment
		{
			get { return this._sheet.GetCompositeInfo(this.Row, this.Column).VerticalAlignment; }
			set { this.ForEach((r, c) => this.Direct(r, c).VerticalAlignment = value); }
		}

		public ICellType CellType
		{
			get { return this._sheet.GetCompositeInfo(this.Row, this.Column).CellType; }
			set { this.ForEach((r, c) => this.Direct(r, c).CellType = value); }
		}

		public bool Locked
		{
			get { return this._sheet.GetCompositeInfo(this.Row, this.Column).Locked; }
			set { this.ForEach((r, c) => this.Direct(r, c).Locked = value); }
		}
	}

	public class Cells
	{
		private readonly SheetView _sheet;

		internal Cells(SheetView sheet)
		{
			this._sheet = sheet;
		}

		public Cell this[int row, int column]
		{
			get { return new Cell(this._sheet, row, column, row, column); }
		}

		public Cell this[int row, int column, int row2, int column2]
		{
			get { return new Cell(this._sheet, row, column, row2, column2); }
		}
	}

	public class Row
	{
		private readonly SheetView _sheet;

		private readonly int _index;

		internal Row(SheetView sheet, int index)
		{
			this._sheet = sheet;
			this._index = index;
		}

		public float Height
		{
			get { return this._sheet.RowAxis.GetSize(this._index); }
			set { this._sheet.RowAxis.SetSize(this._index, value); this._sheet.Invalidate(); }
		}

		public bool Visible
		{
			get { return this._sheet.RowAxis.GetVisible(this._index); }
			set { this._sheet.RowAxis.SetVisible(this._index, value); this._sheet.Invalidate(); }
		}
	}

	public class Rows
	{
		private readonly SheetView _sheet;

		internal Rows(SheetView sheet)
		{
			this._sheet = sheet;
		}

		public Row this[int index]
		{
			get { return new Row(this._sheet, index); }
		}

		/// <summary>Inserts count rows at row.</summary>
		public void Add(int row, int count)
		{
			this._sheet.AddRows(row, count);
		}
	}

	public class Column
	{
		private readonly SheetView _sheet;

		private readonly int _index;

		internal Column(SheetView sheet, int index)
		{
			this._sheet = sheet;
			this._index = index;
		}

		public float Width
		{
			get { return this._sheet.ColumnAxis.GetSize(this._index); }
			set { this._sheet.ColumnAxis.SetSize(this._index, value); this._sheet.Invalidate(); }
		}

		public bool Visible
		{
			get { return this._sheet.ColumnAxis.GetVisible(this._index); }
			set { this._sheet.ColumnAxis.SetVisible(this._index, value); this._sheet.Invalidate(); }
		}
	}

	public class Columns
	{
		private readonly SheetView _sheet;

		internal Columns(SheetView sheet)
		{
			this._sheet = sheet;
		}

		public Column this[int index]
		{
			get { return new Column(this._sheet, index); }
		}
	}

	/// <summary>The sheets of a spread, in tab order.</summary>
	public class SheetViewCollection : Collection<SheetView>
	{
		private readonly FpSpread _owner;

		internal SheetViewCollection(FpSpread owner)
		{
			this._owner = owner;
		}

		/// <summary>The sheet with this name (ignoring case), or null.</summary>
		public SheetView Find(string sheetName)
		{
			foreach (SheetView sheet in this)
			{
				if (string.Equals(sheet.SheetName, sheetName, StringComparison.OrdinalIgnoreCase))
				{
					return sheet;
				}
			}
			return null;
		}

		protected override void InsertItem(int index, SheetView item)
		{
			base.InsertItem(index, item);
			this._owner.Attach(item);
		}

		protected override void SetItem(int index, SheetView item)
		{
			base.SetItem(index, item);
			this._owner.Attach(item);
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			this._owner.SheetsChanged();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			this._owner.SheetsChanged();
		}
	}
}
