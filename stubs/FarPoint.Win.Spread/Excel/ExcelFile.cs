// Stand-in for FarPoint Spread's Excel import and export, done with NPOI: reading takes each sheet's
// values (dates as DateTime), formulas with their stored results, column widths, row heights, hidden
// rows/columns and merged cells; writing puts values, formulas, merged cells, sizes, pictures of
// image cells and the cells' look (font, colours, alignment, borders, number format of the cell type)
// into an .xls (HSSF) or .xlsx (XSSF) workbook.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using NpoiCellType = NPOI.SS.UserModel.CellType;
using NpoiHorizontalAlignment = NPOI.SS.UserModel.HorizontalAlignment;
using NpoiVerticalAlignment = NPOI.SS.UserModel.VerticalAlignment;

namespace FarPoint.Excel
{
	internal static class ExcelFile
	{
		private const float PixelsPerCharacter = 7f;

		/// <summary>
		/// Of the open flags only DoNotRecalculateAfterLoad has any effect in this stub; the other
		/// ExcelOpenFlags values are ignored, while Spread's own import honors them.
		/// </summary>
		public static void Read(FpSpread spread, Stream stream, ExcelOpenFlags flags)
		{
			IWorkbook workbook = WorkbookFactory.Create(stream);
			spread.Sheets.Clear();
			for (int s = 0; s < workbook.NumberOfSheets; s++)
			{
				ISheet source = workbook.GetSheetAt(s);
				SheetView sheet = new SheetView(source.SheetName);
				DefaultSheetDataModel data = sheet.DataModel;
				data.AutoCalculation = false;
				int columnCount = 0;
				for (int r = source.FirstRowNum; r <= source.LastRowNum; r++)
				{
					IRow row = source.GetRow(r);
					if (row == null)
					{
						continue;
					}
					if (row.ZeroHeight)
					{
						sheet.Rows[r].Visible = false;
					}
					else if (row.IsFormatted || row.Height != source.DefaultRowHeight)
					{
						sheet.Rows[r].Height = row.HeightInPoints * 96f / 72f;
					}
					columnCount = Math.Max(columnCount, row.LastCellNum);
					// Each cell brings over only its value, formula and note; its font, colours,
					// borders and number format are not imported here, unlike Spread's Excel
					// import, which also carries cell formatting into the sheet.
					foreach (ICell cell in row.Cells)
					{
						ReadCell(data, cell);
					}
				}
				sheet.RowCount = Math.Max(source.LastRowNum + 1, source.PhysicalNumberOfRows == 0 ? 0 : 1);
				sheet.ColumnCount = columnCount;
				for (int c = 0; c < columnCount; c++)
				{
					if (source.IsColumnHidden(c))
					{
						sheet.Columns[c].Visible = false;
					}
					sheet.Columns[c].Width = source.GetColumnWidth(c) / 256f * PixelsPerCharacter;
				}
				for (int m = 0; m < source.NumMergedRegions; m++)
				{
					CellRangeAddress region = source.GetMergedRegion(m);
					sheet.AddSpanCell(region.FirstRow, region.FirstColumn, region.LastRow - region.FirstRow + 1, region.LastColumn - region.FirstColumn + 1);
				}
				data.AutoCalculation = true;
				spread.Sheets.Add(sheet);
			}
			if (spread.Sheets.Count > 0)
			{
				spread.ActiveSheetIndex = Math.Min(Math.Max(0, workbook.ActiveSheetIndex), spread.Sheets.Count - 1);
			}
			if ((flags & ExcelOpenFlags.DoNotRecalculateAfterLoad) == 0)
			{
				spread.LoadFormulas(true);
			}
		}

		private static void ReadCell(DefaultSheetDataModel data, ICell cell)
		{
			NpoiCellType type = cell.CellType;
			if (type == NpoiCellType.Formula)
			{
				data.PutFormula(cell.RowIndex, cell.ColumnIndex, cell.CellFormula);
				type = cell.CachedFormulaResultType;
			}
			object value;
			switch (type)
			{
				case NpoiCellType.Numeric:
					value = DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
					break;
				case NpoiCellType.String:
					value = cell.StringCellValue;
					break;
				case NpoiCellType.Boolean:
					value = cell.BooleanCellValue;
					break;
				case NpoiCellType.Error:
					value = FormulaError.ForInt(cell.ErrorCellValue).String;
					break;
				default:
					value = null;
					break;
			}
			if (value != null)
			{
				data.Ensure(cell.RowIndex, cell.ColumnIndex).Value = value;
			}
			if (cell.CellComment != null && cell.CellComment.String != null)
			{
				data.SetNote(cell.RowIndex, cell.ColumnIndex, cell.CellComment.String.String);
			}
		}

		public static void Write(FpSpread spread, Stream stream, ExcelSaveFlags flags)
		{
			// UseOOXMLFormat is the only save flag this stub looks at; every other ExcelSaveFlags
			// value is ignored, while Spread's export acts on them.
			IWorkbook workbook = (flags & ExcelSaveFlags.UseOOXMLFormat) != 0 ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
			Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
			HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (SheetView sheet in spread.Sheets)
			{
				ISheet target = workbook.CreateSheet(UniqueName(sheet.SheetName, names));
				DefaultSheetDataModel data = sheet.DataModel;
				IDrawing drawing = null;
				foreach (KeyValuePair<int, int> position in data.UsedCells())
				{
					int r = position.Key, c = position.Value;
					IRow row = target.GetRow(r) ?? target.CreateRow(r);
					ICell cell = row.CreateCell(c);
					StyleInfo style = sheet.GetCompositeInfo(r, c);
					object value = data.GetValue(r, c);
					string formula = data.GetFormula(r, c);
					if (!string.IsNullOrEmpty(formula))
					{
						try
						{
							cell.SetCellFormula(formula);
							if (value is double || value is string || value is bool)
							{
								SetValue(cell, value);
							}
						}
						catch (Exception)
						{
							SetValue(cell, value);
						}
					}
					else if (value is Image)
					{
						drawing = drawing ?? target.CreateDrawingPatriarch();
						AddPicture(workbook, drawing, (Image)value, r, c);
					}
					else
					{
						SetValue(cell, value);
					}
					cell.CellStyle = StyleFor(workbook, styles, style);
				}
				foreach (int c in sheet.ColumnAxis.Items)
				{
					if (!sheet.ColumnAxis.GetVisible(c))
					{
						target.SetColumnHidden(c, true);
					}
					target.SetColumnWidth(c, Math.Min(255 * 256, (int)(sheet.ColumnAxis.GetSize(c) / PixelsPerCharacter * 256)));
				}
				foreach (int r in sheet.RowAxis.Items)
				{
					IRow row = target.GetRow(r) ?? target.CreateRow(r);
					row.ZeroHeight = !sheet.RowAxis.GetVisible(r);
					row.HeightInPoints = sheet.RowAxis.GetSize(r) * 72f / 96f;
				}
				foreach (SpanRange span in sheet.Spans)
				{
					if (span.RowCount > 1 || span.ColumnCount > 1)
					{
						target.AddMergedRegion(new CellRangeAddress(span.Row, span.Row + span.RowCount - 1, span.Column, span.Column + span.ColumnCount - 1));
					}
				}
				if (!sheet.Visible)
				{
					workbook.SetSheetHidden(workbook.GetSheetIndex(target), SheetState.Hidden);
				}
			}
			if (workbook.NumberOfSheets == 0)
			{
				workbook.CreateSheet("Sheet1");
			}
			else if (spread.ActiveSheetIndex >= 0 && spread.ActiveSheetIndex < workbook.NumberOfSheets)
			{
				workbook.SetActiveSheet(spread.ActiveSheetIndex);
			}
			workbook.Write(new NonClosingStream(stream));
		}

		private static string UniqueName(string name, HashSet<string> used)
		{
			string clean = string.IsNullOrEmpty(name) ? "Sheet" : name;
			foreach (char c in new[] { '[', ']', ':', '*', '?', '/', '\\' })
			{
				clean = clean.Replace(c, '_');
			}
			if (clean.Length > 31)
			{
				clean = clean.Substring(0, 31);
			}
			string unique = clean;
			for (int i = 2; !used.Add(unique); i++)
			{
				string suffix = "(" + i + ")";
				unique = (clean.Length + suffix.Length > 31 ? clean.Substring(0, 31 - suffix.Length) : clean) + suffix;
			}
			return unique;
		}

		private static void SetValue(ICell cell, object value)
		{
			if (value == null)
			{
				return;
			}
			if (value is DateTime)
			{
				cell.SetCellValue((DateTime)value);
			}
			else if (value is bool)
			{
				cell.SetCellValue((bool)value);
			}
			else if (value is string || value is char)
			{
				cell.SetCellValue(value.ToString());
			}
			else if (value is IConvertible)
			{
				try
				{
					cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
				}
				catch (Exception)
				{
					cell.SetCellValue(Convert.ToString(value, CultureInfo.CurrentCulture));
				}
			}
			else
			{
				cell.SetCellValue(value.ToString());
			}
		}

		private static void AddPicture(IWorkbook workbook, IDrawing drawing, Image image, int row, int column)
		{
			byte[] bytes;
			using (MemoryStream png = new MemoryStream())
			{
				image.Save(png, ImageFormat.Png);
				bytes = png.ToArray();
			}
			int index = workbook.AddPicture(bytes, PictureType.PNG);
			IClientAnchor anchor = workbook.GetCreationHelper().CreateClientAnchor();
			anchor.Row1 = row;
			anchor.Col1 = column;
			anchor.Row2 = row + 1;
			anchor.Col2 = column + 1;
			drawing.CreatePicture(anchor, index);
		}

		private static ICellStyle StyleFor(IWorkbook workbook, Dictionary<string, ICellStyle> cache, StyleInfo style)
		{
			Font font = style.Font;
			ComplexBorder border = style.Border as ComplexBorder;
			string format = NumberFormat(style.CellType);
			string key = string.Join("|", new object[]
			{
				font == null ? string.Empty : font.Name + font.SizeInPoints + font.Style,
				style.ForeColor.ToArgb(), style.BackColor.ToArgb(), style.HorizontalAlignment, style.VerticalAlignment,
				border == null ? string.Empty : string.Join(",", Side(border.Left), Side(border.Top), Side(border.Right), Side(border.Bottom)),
				format
			});
			ICellStyle cellStyle;
			if (cache.TryGetValue(key, out cellStyle))
			{
				return cellStyle;
			}
			cellStyle = workbook.CreateCellStyle();
			if (font != null || !style.ForeColor.IsEmpty)
			{
				IFont target = workbook.CreateFont();
				if (font != null)
				{
					target.FontName = font.Name;
					target.FontHeightInPoints = (short)Math.Max(1, Math.Round(font.SizeInPoints));
					target.IsBold = font.Bold;
					target.IsItalic = font.Italic;
					target.IsStrikeout = font.Strikeout;
					target.Underline = font.Underline ? FontUnderlineType.Single : FontUnderlineType.None;
				}
				if (!style.ForeColor.IsEmpty)
				{
					if (target is XSSFFont)
					{
						((XSSFFont)target).SetColor(new XSSFColor(style.ForeColor));
					}
					else
					{
						target.Color = Indexed(workbook, style.ForeColor);
					}
				}
				cellStyle.SetFont(target);
			}
			if (!style.BackColor.IsEmpty && style.BackColor.A > 0)
			{
				if (cellStyle is XSSFCellStyle)
				{
					((XSSFCellStyle)cellStyle).SetFillForegroundColor(new XSSFColor(style.BackColor));
				}
				else
				{
					cellStyle.FillForegroundColor = Indexed(workbook, style.BackColor);
				}
				cellStyle.FillPattern = FillPattern.SolidForeground;
			}
			switch (style.HorizontalAlignment)
			{
				case CellHorizontalAlignment.Left: cellStyle.Alignment = NpoiHorizontalAlignment.Left; break;
				case CellHorizontalAlignment.Center: cellStyle.Alignment = NpoiHorizontalAlignment.Center; break;
				case CellHorizontalAlignment.Right: cellStyle.Alignment = NpoiHorizontalAlignment.Right; break;
			}
			switch (style.VerticalAlignment)
			{
				case CellVerticalAlignment.Top: cellStyle.VerticalAlignment = NpoiVerticalAlignment.Top; break;
				case CellVerticalAlignment.Center: cellStyle.VerticalAlignment = NpoiVerticalAlignment.Center; break;
				case CellVerticalAlignment.Bottom: cellStyle.VerticalAlignment = NpoiVerticalAlignment.Bottom; break;
			}
			if (border != null)
			{
				cellStyle.BorderLeft = BorderOf(border.Left);
				cellStyle.BorderTop = BorderOf(border.Top);
				cellStyle.BorderRight = BorderOf(border.Right);
				cellStyle.BorderBottom = BorderOf(border.Bottom);
			}
			if (format != null)
			{
				cellStyle.DataFormat = workbook.CreateDataFormat().GetFormat(format);
			}
			cache[key] = cellStyle;
			return cellStyle;
		}

		private static string Side(ComplexBorderSide side)
		{
			return side == null ? "-" : side.Width + ":" + side.DashStyle;
		}

		private static BorderStyle BorderOf(ComplexBorderSide side)
		{
			if (side == null || side.Width <= 0)
			{
				return BorderStyle.None;
			}
			if (side.DashStyle == System.Drawing.Drawing2D.DashStyle.Dash)
			{
				return side.Width > 1 ? BorderStyle.MediumDashed : BorderStyle.Dashed;
			}
			if (side.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
			{
				return BorderStyle.Dotted;
			}
			return side.Width >= 3 ? BorderStyle.Thick : side.Width == 2 ? BorderStyle.Medium : BorderStyle.Thin;
		}

		private static short Indexed(IWorkbook workbook, Color color)
		{
			HSSFWorkbook hssf = workbook as HSSFWorkbook;
			if (hssf == null)
			{
				return HSSFColor.Automatic.Index;
			}
			HSSFColor similar = hssf.GetCustomPalette().FindSimilarColor(color.R, color.G, color.B);
			return similar == null ? HSSFColor.Automatic.Index : similar.Indexed;
		}

		/// <summary>The Excel number format of a cell type, or null for the general format.</summary>
		private static string NumberFormat(ICellType cellType)
		{
			NumberCellType number = cellType as NumberCellType;
			if (number != null)
			{
				return Digits(number.ShowSeparator ? "#,##0" : "0", number.DecimalPlaces);
			}
			CurrencyCellType currency = cellType as CurrencyCellType;
			if (currency != null)
			{
				string body = Digits(currency.ShowSeparator ? "#,##0" : "0", currency.DecimalPlaces);
				return currency.ShowCurrencySymbol && !string.IsNullOrEmpty(currency.CurrencySymbol) ? "\"" + currency.CurrencySymbol + "\"" + body : body;
			}
			PercentCellType percent = cellType as PercentCellType;
			if (percent != null)
			{
				return Digits("0", percent.DecimalPlaces) + "%";
			}
			if (cellType is DateTimeCellType)
			{
				return "yyyy-mm-dd";
			}
			if (cellType is TextCellType)
			{
				return "@";
			}
			return null;
		}

		private static string Digits(string integerPart, int decimals)
		{
			return decimals > 0 ? integerPart + "." + new string('0', Math.Min(decimals, 15)) : integerPart;
		}

		/// <summary>Lets NPOI write into a caller's stream without closing it.</summary>
		private sealed class NonClosingStream : Stream
		{
			private readonly Stream _inner;

			public NonClosingStream(Stream inner)
			{
				this._inner = inner;
			}

			public override bool CanRead { get { return false; } }

			public override bool CanSeek { get { return false; } }

			public override bool CanWrite { get { return true; } }

			public override long Length { get { return this._inner.Length; } }

			public override long Position
			{
				get { return this._inner.Position; }
				set { throw new NotSupportedException(); }
			}

			public override void Flush()
			{
				this._inner.Flush();
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				throw new NotSupportedException();
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotSupportedException();
			}

			public override void SetLength(long value)
			{
				throw new NotSupportedException();
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				this._inner.Write(buffer, offset, count);
			}

			protected override void Dispose(bool disposing)
			{
				this._inner.Flush();
			}
		}
	}
}
