// Stand-in for FarPoint Spread's control: a Windows Forms control holding the sheets of a workbook
// and the named styles they share. It opens and saves the Spread XML format (Open, via
// SpreadSerializer) and Excel files (OpenExcel/SaveExcel, via NPOI), recalculates formulas, and
// draws the active sheet: headers, grid, cell backgrounds, text in the cell type's format, borders,
// merged cells and the active cell, which a click moves.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public class FpSpread : Control
	{
		private const int HeaderHeight = 21;

		private const int HeaderWidth = 40;

		private int _activeSheetIndex = -1;

		public FpSpread()
		{
			this.Sheets = new SheetViewCollection(this);
			this.NamedStyles = new NamedStyleCollection();
			this.DoubleBuffered = true;
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			this.BackColor = SystemColors.Window;
		}

		/// <summary>Raised when the active sheet or its active cell changes.</summary>
		internal event EventHandler ActiveCellChanged;

		public SheetViewCollection Sheets { get; private set; }

		public NamedStyleCollection NamedStyles { get; private set; }

		public int ActiveSheetIndex
		{
			get { return this._activeSheetIndex; }
			set
			{
				if (this.Sheets.Count == 0)
				{
					this._activeSheetIndex = -1;
				}
				else if (value < 0 || value >= this.Sheets.Count)
				{
					throw new ArgumentOutOfRangeException("value", "No sheet " + value + " in this spread.");
				}
				else
				{
					this._activeSheetIndex = value;
				}
				this.OnActiveCellChanged();
			}
		}

		public SheetView ActiveSheet
		{
			get { return this._activeSheetIndex >= 0 && this._activeSheetIndex < this.Sheets.Count ? this.Sheets[this._activeSheetIndex] : null; }
			set
			{
				int index = this.Sheets.IndexOf(value);
				if (index < 0)
				{
					throw new ArgumentException("The sheet is not in this spread.");
				}
				this.ActiveSheetIndex = index;
			}
		}

		internal void Attach(SheetView sheet)
		{
			sheet.Owner = this;
			sheet.DataModel.SheetResolver = this.FindDataModel;
			if (this._activeSheetIndex < 0)
			{
				this._activeSheetIndex = 0;
			}
			this.Invalidate();
		}

		internal void SheetsChanged()
		{
			if (this._activeSheetIndex >= this.Sheets.Count)
			{
				this._activeSheetIndex = this.Sheets.Count - 1;
			}
			this.OnActiveCellChanged();
		}

		private DefaultSheetDataModel FindDataModel(string sheetName)
		{
			SheetView sheet = this.Sheets.Find(sheetName);
			return sheet == null ? null : sheet.DataModel;
		}

		private void OnActiveCellChanged()
		{
			this.Invalidate();
			EventHandler handler = this.ActiveCellChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>Computes the formulas of every sheet when recalculate is set.</summary>
		public void LoadFormulas(bool recalculate)
		{
			foreach (SheetView sheet in this.Sheets)
			{
				sheet.DataModel.LoadFormulas(recalculate);
			}
		}

		/// <summary>Replaces the workbook with the one in a Spread XML stream.</summary>
		public void Open(Stream stream)
		{
			SpreadSerializer.Load(this, stream);
		}

		/// <summary>Replaces the workbook with an Excel file (.xls or .xlsx); false when it cannot be read.</summary>
		public bool OpenExcel(string fileName, ExcelOpenFlags openFlags)
		{
			try
			{
				using (FileStream stream = File.OpenRead(fileName))
				{
					ExcelFile.Read(this, stream, openFlags);
				}
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FpSpread.OpenExcel(" + fileName + "): " + ex);
				return false;
			}
		}

		public bool OpenExcel(Stream stream, ExcelOpenFlags openFlags)
		{
			try
			{
				ExcelFile.Read(this, stream, openFlags);
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FpSpread.OpenExcel(stream): " + ex);
				return false;
			}
		}

		/// <summary>Saves the workbook as an Excel 97-2003 file.</summary>
		public bool SaveExcel(string fileName)
		{
			return this.SaveExcel(fileName, ExcelSaveFlags.NoFlagsSet);
		}

		/// <summary>Saves the workbook as an Excel file, .xlsx with UseOOXMLFormat; false when it cannot be written.</summary>
		public bool SaveExcel(string fileName, ExcelSaveFlags saveFlags)
		{
			try
			{
				using (FileStream stream = File.Create(fileName))
				{
					ExcelFile.Write(this, stream, saveFlags);
				}
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FpSpread.SaveExcel(" + fileName + "): " + ex);
				return false;
			}
		}

		public bool SaveExcel(Stream stream, ExcelSaveFlags saveFlags)
		{
			try
			{
				ExcelFile.Write(this, stream, saveFlags);
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("FpSpread.SaveExcel(stream): " + ex);
				return false;
			}
		}

		// ---------------------------------------------------------------- drawing

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.Clear(this.BackColor);
			SheetView sheet = this.ActiveSheet;
			if (sheet == null)
			{
				return;
			}
			List<int> rows = new List<int>();
			List<int> columns = new List<int>();
			Dictionary<int, int> rowTop = new Dictionary<int, int>();
			Dictionary<int, int> columnLeft = new Dictionary<int, int>();
			int y = HeaderHeight;
			// This stub always lays out rows from row 0 and columns from column 0, with no scroll
			// offset and no scroll bars, so cells beyond the control's height or width are never
			// shown. The library control scrolls its view instead.
			for (int r = 0; r < sheet.RowCount && y < this.Height; r++)
			{
				if (sheet.RowAxis.GetVisible(r))
				{
					rows.Add(r);
					rowTop[r] = y;
					y += (int)sheet.RowAxis.GetSize(r);
				}
			}
			int x = HeaderWidth;
			for (int c = 0; c < sheet.ColumnCount && x < this.Width; c++)
			{
				if (sheet.ColumnAxis.GetVisible(c))
				{
					columns.Add(c);
					columnLeft[c] = x;
					x += (int)sheet.ColumnAxis.GetSize(c);
				}
			}
			using (Pen grid = new Pen(Color.LightGray))
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			{
				format.Trimming = StringTrimming.EllipsisCharacter;
				foreach (int r in rows)
				{
					foreach (int c in columns)
					{
						SpanRange? span = sheet.SpanAt(r, c);
						if (span.HasValue && (span.Value.Row != r || span.Value.Column != c))
						{
							continue;
						}
						Rectangle bounds = this.CellBounds(sheet, r, c, span, rowTop[r], columnLeft[c]);
						this.PaintCell(g, sheet, r, c, bounds, grid, format);
					}
				}
				this.PaintHeaders(g, sheet, rows, columns, rowTop, columnLeft, grid);
			}
			int activeRow = sheet.ActiveRowIndex, activeColumn = sheet.ActiveColumnIndex;
			if (rowTop.ContainsKey(activeRow) && columnLeft.ContainsKey(activeColumn))
			{
				Rectangle active = this.CellBounds(sheet, activeRow, activeColumn, sheet.SpanAt(activeRow, activeColumn), rowTop[activeRow], columnLeft[activeColumn]);
				using (Pen pen = new Pen(SystemColors.Highlight, 2))
				{
					g.DrawRectangle(pen, active);
				}
			}
		}

		private Rectangle CellBounds(SheetView sheet, int row, int column, SpanRange? span, int top, int left)
		{
			int width = 0, height = 0;
			int rowCount = span.HasValue ? span.Value.RowCount : 1, columnCount = span.HasValue ? span.Value.ColumnCount : 1;
			for (int r = row; r < row + rowCount; r++)
			{
				if (sheet.RowAxis.GetVisible(r))
				{
					height += (int)sheet.RowAxis.GetSize(r);
				}
			}
			for (int c = column; c < column + columnCount; c++)
			{
				if (sheet.ColumnAxis.GetVisible(c))
				{
					width += (int)sheet.ColumnAxis.GetSize(c);
				}
			}
			return new Rectangle(left, top, width, height);
		}

		private void PaintCell(Graphics g, SheetView sheet, int row, int column, Rectangle bounds, Pen grid, StringFormat format)
		{
			StyleInfo style = sheet.GetCompositeInfo(row, column);
			if (!style.BackColor.IsEmpty)
			{
				using (Brush back = new SolidBrush(style.BackColor))
				{
					g.FillRectangle(back, bounds);
				}
			}
			g.DrawRectangle(grid, bounds);
			object value = sheet.GetValue(row, column);
			if (style.CellType is ImageCellType)
			{
				Image image = value as Image ?? (value is byte[] ? ImageCellType.GetImage((byte[])value) : null);
				if (image != null)
				{
					if (((ImageCellType)style.CellType).Style == RenderStyle.Normal)
					{
						g.DrawImageUnscaled(image, bounds.Location);
					}
					else
					{
						g.DrawImage(image, bounds);
					}
				}
			}
			else
			{
				string text = style.CellType.Format(value);
				if (!string.IsNullOrEmpty(text))
				{
					bool number = value != null && !(value is string) && !(value is bool);
					format.Alignment = style.HorizontalAlignment == CellHorizontalAlignment.Center ? StringAlignment.Center
						: style.HorizontalAlignment == CellHorizontalAlignment.Right || (style.HorizontalAlignment == CellHorizontalAlignment.General && number) ? StringAlignment.Far
						: StringAlignment.Near;
					format.LineAlignment = style.VerticalAlignment == CellVerticalAlignment.Top ? StringAlignment.Near
						: style.VerticalAlignment == CellVerticalAlignment.Center ? StringAlignment.Center : StringAlignment.Far;
					Color fore = style.ForeColor.IsEmpty ? this.ForeColor : style.ForeColor;
					NumberCellType numberType = style.CellType as NumberCellType;
					double amount;
					if (numberType != null && numberType.NegativeRed && number && FarPoint.CalcEngine.FunctionInfo.TryNumber(value, out amount) && amount < 0)
					{
						fore = Color.Red;
					}
					TextCellType textType = style.CellType as TextCellType;
					format.FormatFlags = textType != null && textType.WordWrap ? format.FormatFlags & ~StringFormatFlags.NoWrap : format.FormatFlags | StringFormatFlags.NoWrap;
					using (Brush brush = new SolidBrush(fore))
					{
						g.DrawString(text, style.Font ?? this.Font, brush, new RectangleF(bounds.X + 2, bounds.Y + 1, bounds.Width - 4, bounds.Height - 2), format);
					}
				}
			}
			if (style.Border != null)
			{
				style.Border.Paint(g, bounds);
			}
		}

		private void PaintHeaders(Graphics g, SheetView sheet, List<int> rows, List<int> columns, Dictionary<int, int> rowTop, Dictionary<int, int> columnLeft, Pen grid)
		{
			using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
			{
				g.FillRectangle(SystemBrushes.Control, 0, 0, this.Width, HeaderHeight);
				g.FillRectangle(SystemBrushes.Control, 0, 0, HeaderWidth, this.Height);
				foreach (int c in columns)
				{
					Rectangle header = new Rectangle(columnLeft[c], 0, (int)sheet.ColumnAxis.GetSize(c), HeaderHeight);
					g.DrawRectangle(SystemPens.ControlDark, header);
					g.DrawString(sheet.ColumnLabel(c), this.Font, SystemBrushes.ControlText, header, center);
				}
				foreach (int r in rows)
				{
					Rectangle header = new Rectangle(0, rowTop[r], HeaderWidth, (int)sheet.RowAxis.GetSize(r));
					g.DrawRectangle(SystemPens.ControlDark, header);
					g.DrawString((r + 1).ToString(), this.Font, SystemBrushes.ControlText, header, center);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			SheetView sheet = this.ActiveSheet;
			if (sheet == null || e.X < HeaderWidth || e.Y < HeaderHeight)
			{
				return;
			}
			// A click in this stub only moves the active cell, to the top-left cell of any span it
			// falls in. It starts no selection and no cell editing, unlike the library control.
			int row = -1, column = -1;
			for (int r = 0, y = HeaderHeight; r < sheet.RowCount && y <= e.Y; r++)
			{
				if (sheet.RowAxis.GetVisible(r))
				{
					y += (int)sheet.RowAxis.GetSize(r);
					row = r;
				}
			}
			for (int c = 0, x = HeaderWidth; c < sheet.ColumnCount && x <= e.X; c++)
			{
				if (sheet.ColumnAxis.GetVisible(c))
				{
					x += (int)sheet.ColumnAxis.GetSize(c);
					column = c;
				}
			}
			if (row >= 0 && column >= 0)
			{
				SpanRange? span = sheet.SpanAt(row, column);
				sheet.ActiveRowIndex = span.HasValue ? span.Value.Row : row;
				sheet.ActiveColumnIndex = span.HasValue ? span.Value.Column : column;
				this.OnActiveCellChanged();
			}
		}
	}

	/// <summary>A box that shows the name (A1) of the active cell of the spread it is given.</summary>
	public class NameBox : ComboBox
	{
		private FpSpread _spread;

		public FpSpread Spread
		{
			get { return this._spread; }
			set
			{
				if (this._spread != null)
				{
					this._spread.ActiveCellChanged -= this.OnActiveCellChanged;
				}
				this._spread = value;
				if (value != null)
				{
					value.ActiveCellChanged += this.OnActiveCellChanged;
				}
				this.OnActiveCellChanged(this, EventArgs.Empty);
			}
		}

		private void OnActiveCellChanged(object sender, EventArgs e)
		{
			SheetView sheet = this._spread == null ? null : this._spread.ActiveSheet;
			this.Text = sheet == null ? string.Empty : FarPoint.CalcEngine.FormulaEngine.CellName(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
		}
	}
}
