// Stand-in for the DevExpress printing library's export options and exporters, written from this
// program's callers: a plain PDF writer (each page as a JPEG image), and spreadsheet writers that put
// the text of the pages' bricks in rows and columns (xlsx as Office Open XML, xls as XML spreadsheet).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using DevExpress.Export.Xl;

namespace DevExpress.XtraPrinting
{
	public enum TextExportMode
	{
		Value,
		Text
	}

	public enum XlsxExportMode
	{
		SingleFile,
		SingleFilePageByPage,
		DifferentFiles
	}

	public enum XlsExportMode
	{
		SingleFile,
		SingleFilePageByPage,
		DifferentFiles
	}

	public class ExportOptionsBase
	{
	}

	public class PdfDocumentOptions
	{
		public string Title { get; set; } = string.Empty;

		public string Author { get; set; } = string.Empty;

		public string Subject { get; set; } = string.Empty;

		public string Keywords { get; set; } = string.Empty;

		public string Application { get; set; } = string.Empty;
	}

	public class PdfExportOptions : ExportOptionsBase
	{
		public PdfDocumentOptions DocumentOptions { get; } = new PdfDocumentOptions();

		/// <summary>Resolution of the page images.</summary>
		public int RasterizationResolution { get; set; } = 150;

		public string PageRange { get; set; } = string.Empty;
	}

	public class XlExportOptionsBase : ExportOptionsBase
	{
		public XlExportOptionsBase()
			: this(TextExportMode.Value)
		{
		}

		public XlExportOptionsBase(TextExportMode textExportMode)
		{
			TextExportMode = textExportMode;
		}

		public TextExportMode TextExportMode { get; set; }

		public string SheetName { get; set; } = "Sheet";

		public string PageRange { get; set; } = string.Empty;
	}

	public class XlsxExportOptions : XlExportOptionsBase
	{
		public XlsxExportOptions()
		{
		}

		public XlsxExportOptions(TextExportMode textExportMode)
			: base(textExportMode)
		{
		}

		public XlsxExportMode ExportMode { get; set; }
	}

	public class XlsExportOptions : XlExportOptionsBase
	{
		public XlsExportOptions()
		{
		}

		public XlsExportOptions(TextExportMode textExportMode)
			: base(textExportMode)
		{
		}

		public XlsExportMode ExportMode { get; set; }
	}
}

namespace DevExpress.XtraPrinting.Export
{
	internal static class PlainExport
	{
		#region pdf

		/// <summary>
		/// Each page is rasterized and stored as a single JPEG image, so the PDF has no selectable
		/// text or vector drawing, unlike the DevExpress exporter, which writes text and graphics
		/// as PDF content. PageRange, Keywords and Application are never read, so every page is
		/// written and those two fields are left out of the document info.
		/// </summary>
		public static void WritePdf(PrintingSystem ps, Stream stream, PdfExportOptions options)
		{
			List<long> offsets = new List<long>();
			CountingWriter w = new CountingWriter(stream);
			w.WriteAscii("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
			int pageCount = ps.Pages.Count;
			// Objects: 1 catalog, 2 pages, 3 info, then per page: page, content, image.
			int first = 4;
			void Begin(int id)
			{
				while (offsets.Count < id) offsets.Add(0);
				offsets[id - 1] = w.Position;
				w.WriteAscii(id + " 0 obj\n");
			}
			Begin(1);
			w.WriteAscii("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
			Begin(2);
			StringBuilder kids = new StringBuilder();
			for (int i = 0; i < pageCount; i++) kids.Append(first + i * 3).Append(" 0 R ");
			w.WriteAscii("<< /Type /Pages /Count " + pageCount + " /Kids [" + kids + "] >>\nendobj\n");
			Begin(3);
			w.WriteAscii("<< /Title " + PdfString(options.DocumentOptions.Title) + " /Author " + PdfString(options.DocumentOptions.Author) + " /Subject " + PdfString(options.DocumentOptions.Subject) + " /Producer (XtraPrinting stand-in) >>\nendobj\n");
			for (int i = 0; i < pageCount; i++)
			{
				Page page = ps.Pages[i];
				float wPt = GraphicsUnitConverter.Convert(page.PageSize.Width, GraphicsDpi.Document, GraphicsDpi.Point);
				float hPt = GraphicsUnitConverter.Convert(page.PageSize.Height, GraphicsDpi.Document, GraphicsDpi.Point);
				byte[] jpeg;
				int pxW, pxH;
				using (Bitmap bmp = page.CreateImage(Math.Max(72, options.RasterizationResolution)))
				using (MemoryStream ms = new MemoryStream())
				{
					pxW = bmp.Width;
					pxH = bmp.Height;
					bmp.Save(ms, ImageFormat.Jpeg);
					jpeg = ms.ToArray();
				}
				int pageId = first + i * 3;
				string content = string.Format(CultureInfo.InvariantCulture, "q {0:0.###} 0 0 {1:0.###} 0 0 cm /Im0 Do Q", wPt, hPt);
				Begin(pageId);
				w.WriteAscii(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.###} {1:0.###}] /Resources << /XObject << /Im0 {2} 0 R >> >> /Contents {3} 0 R >>\nendobj\n", wPt, hPt, pageId + 2, pageId + 1));
				Begin(pageId + 1);
				w.WriteAscii("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream\nendobj\n");
				Begin(pageId + 2);
				w.WriteAscii("<< /Type /XObject /Subtype /Image /Width " + pxW + " /Height " + pxH + " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpeg.Length + " >>\nstream\n");
				w.Write(jpeg);
				w.WriteAscii("\nendstream\nendobj\n");
			}
			long xref = w.Position;
			w.WriteAscii("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
			foreach (long o in offsets) w.WriteAscii(o.ToString("D10") + " 00000 n \n");
			w.WriteAscii("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R /Info 3 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			w.Flush();
		}

		private static string PdfString(string s)
		{
			if (string.IsNullOrEmpty(s)) return "()";
			// UTF-16BE with a byte order mark, written as hex.
			StringBuilder sb = new StringBuilder("<FEFF");
			foreach (byte b in Encoding.BigEndianUnicode.GetBytes(s)) sb.Append(b.ToString("X2"));
			return sb.Append('>').ToString();
		}

		private sealed class CountingWriter
		{
			private readonly Stream stream;

			public CountingWriter(Stream stream)
			{
				this.stream = stream;
			}

			public long Position { get; private set; }

			public void WriteAscii(string s)
			{
				Write(Encoding.GetEncoding(28591).GetBytes(s));
			}

			public void Write(byte[] bytes)
			{
				stream.Write(bytes, 0, bytes.Length);
				Position += bytes.Length;
			}

			public void Flush()
			{
				stream.Flush();
			}
		}

		#endregion

		#region spreadsheet

		/// <summary>The text of a page's bricks as rows of cells: bricks on one line form a row, left to right.</summary>
		internal static List<List<string>> GetRows(Page page, TextExportMode mode)
		{
			List<KeyValuePair<PointF, string>> cells = new List<KeyValuePair<PointF, string>>();
			foreach (Brick b in page.InnerBricks) Collect(b, PointF.Empty, cells, mode);
			List<List<string>> rows = new List<List<string>>();
			float lastY = float.NaN;
			foreach (KeyValuePair<PointF, string> cell in cells.OrderBy(c => Math.Round(c.Key.Y / 10f)).ThenBy(c => c.Key.X))
			{
				float y = (float)Math.Round(cell.Key.Y / 10f);
				if (rows.Count == 0 || y != lastY)
				{
					rows.Add(new List<string>());
					lastY = y;
				}
				rows[rows.Count - 1].Add(cell.Value);
			}
			return rows;
		}

		private static void Collect(BrickBase brick, PointF offset, List<KeyValuePair<PointF, string>> cells, TextExportMode mode)
		{
			PointF at = new PointF(offset.X + brick.X, offset.Y + brick.Y);
			if (brick is TextBrickBase t)
			{
				// In Value mode the value becomes text in the current culture, and every cell is
				// later written as a string. The DevExpress exporters instead write typed cells,
				// such as numbers and dates.
				string text = mode == TextExportMode.Value && t.TextValue != null ? Convert.ToString(t.TextValue, CultureInfo.CurrentCulture) : t.Text;
				if (!string.IsNullOrEmpty(text)) cells.Add(new KeyValuePair<PointF, string>(at, text));
			}
			PointF inner = new PointF(at.X + brick.InnerOffset.X, at.Y + brick.InnerOffset.Y);
			foreach (Brick child in brick.ChildBricks)
			{
				if (child != null) Collect(child, inner, cells, mode);
			}
		}

		/// <summary>
		/// PageRange is not read, so all pages go into the sheets, whereas DevExpress exports only
		/// the pages in the range.
		/// </summary>
		private static List<KeyValuePair<string, List<List<string>>>> GetSheets(PrintingSystem ps, XlExportOptionsBase options, bool pageByPage)
		{
			List<KeyValuePair<string, List<List<string>>>> sheets = new List<KeyValuePair<string, List<List<string>>>>();
			string name = string.IsNullOrEmpty(options.SheetName) ? "Sheet" : options.SheetName;
			if (pageByPage)
			{
				for (int i = 0; i < ps.Pages.Count; i++) sheets.Add(new KeyValuePair<string, List<List<string>>>(name + " " + (i + 1), GetRows(ps.Pages[i], options.TextExportMode)));
			}
			else
			{
				List<List<string>> rows = new List<List<string>>();
				foreach (Page p in ps.Pages) rows.AddRange(GetRows(p, options.TextExportMode));
				sheets.Add(new KeyValuePair<string, List<List<string>>>(name, rows));
			}
			if (sheets.Count == 0) sheets.Add(new KeyValuePair<string, List<List<string>>>(name, new List<List<string>>()));
			return sheets;
		}

		private static string Esc(string s)
		{
			return SecurityElement.Escape(s ?? string.Empty);
		}

		private static string ColumnName(int index)
		{
			string name = string.Empty;
			for (index++; index > 0; index = (index - 1) / 26) name = (char)('A' + (index - 1) % 26) + name;
			return name;
		}

		public static void WriteXlsx(PrintingSystem ps, Stream stream, XlsxExportOptions options)
		{
			// Only SingleFilePageByPage gives one sheet per page. DifferentFiles is handled like
			// SingleFile here and writes one workbook, whereas DevExpress writes each page to a
			// file of its own.
			List<KeyValuePair<string, List<List<string>>>> sheets = GetSheets(ps, options, options.ExportMode == XlsxExportMode.SingleFilePageByPage);
			// The styles part holds only the body font, so the bricks' fonts, colors, borders and
			// column widths are not exported, unlike DevExpress, which keeps the appearance of the
			// report.
			XlFont font = XlFont.BodyFont();
			using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
			{
				void Entry(string path, string xml)
				{
					using (StreamWriter sw = new StreamWriter(zip.CreateEntry(path).Open(), new UTF8Encoding(false))) sw.Write(xml);
				}
				StringBuilder types = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/styles.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml\"/>");
				StringBuilder wbSheets = new StringBuilder();
				StringBuilder wbRels = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");
				for (int i = 0; i < sheets.Count; i++)
				{
					types.Append("<Override PartName=\"/xl/worksheets/sheet" + (i + 1) + ".xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>");
					string sheetName = sheets[i].Key.Length > 31 ? sheets[i].Key.Substring(0, 31) : sheets[i].Key;
					wbSheets.Append("<sheet name=\"" + Esc(sheetName) + "\" sheetId=\"" + (i + 1) + "\" r:id=\"rId" + (i + 1) + "\"/>");
					wbRels.Append("<Relationship Id=\"rId" + (i + 1) + "\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet" + (i + 1) + ".xml\"/>");
					StringBuilder data = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
					List<List<string>> rows = sheets[i].Value;
					for (int r = 0; r < rows.Count; r++)
					{
						data.Append("<row r=\"" + (r + 1) + "\">");
						for (int c = 0; c < rows[r].Count; c++)
						{
							data.Append("<c r=\"" + ColumnName(c) + (r + 1) + "\" t=\"inlineStr\"><is><t xml:space=\"preserve\">" + Esc(rows[r][c]) + "</t></is></c>");
						}
						data.Append("</row>");
					}
					data.Append("</sheetData></worksheet>");
					Entry("xl/worksheets/sheet" + (i + 1) + ".xml", data.ToString());
				}
				wbRels.Append("<Relationship Id=\"rId" + (sheets.Count + 1) + "\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles\" Target=\"styles.xml\"/></Relationships>");
				types.Append("</Types>");
				Entry("[Content_Types].xml", types.ToString());
				Entry("_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
				Entry("xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets>" + wbSheets + "</sheets></workbook>");
				Entry("xl/_rels/workbook.xml.rels", wbRels.ToString());
				Entry("xl/styles.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><styleSheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><fonts count=\"1\"><font><sz val=\"" + font.Size.ToString(CultureInfo.InvariantCulture) + "\"/><name val=\"" + Esc(font.Name) + "\"/><family val=\"" + (int)font.FontFamily + "\"/></font></fonts><fills count=\"1\"><fill><patternFill patternType=\"none\"/></fill></fills><borders count=\"1\"><border/></borders><cellStyleXfs count=\"1\"><xf/></cellStyleXfs><cellXfs count=\"1\"><xf/></cellXfs></styleSheet>");
			}
		}

		/// <summary>
		/// This writes an XML Spreadsheet document, not the binary Excel 97-2003 workbook that
		/// DevExpress writes for xls export.
		/// </summary>
		public static void WriteXls(PrintingSystem ps, Stream stream, XlsExportOptions options)
		{
			List<KeyValuePair<string, List<List<string>>>> sheets = GetSheets(ps, options, options.ExportMode == XlsExportMode.SingleFilePageByPage);
			XlFont font = XlFont.BodyFont();
			StreamWriter sw = new StreamWriter(stream, new UTF8Encoding(false));
			sw.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?><?mso-application progid=\"Excel.Sheet\"?><Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">");
			sw.Write("<Styles><Style ss:ID=\"Default\" ss:Name=\"Normal\"><Font ss:FontName=\"" + Esc(font.Name) + "\" ss:Size=\"" + font.Size.ToString(CultureInfo.InvariantCulture) + "\"/></Style></Styles>");
			foreach (KeyValuePair<string, List<List<string>>> sheet in sheets)
			{
				sw.Write("<Worksheet ss:Name=\"" + Esc(sheet.Key.Length > 31 ? sheet.Key.Substring(0, 31) : sheet.Key) + "\"><Table>");
				foreach (List<string> row in sheet.Value)
				{
					sw.Write("<Row>");
					foreach (string cell in row) sw.Write("<Cell><Data ss:Type=\"String\">" + Esc(cell) + "</Data></Cell>");
					sw.Write("</Row>");
				}
				sw.Write("</Table></Worksheet>");
			}
			sw.Write("</Workbook>");
			sw.Flush();
		}

		#endregion
	}
}

namespace DevExpress.XtraPrinting.Export.Pdf
{
	/// <summary>A font registered for PDF export.</summary>
	public class PdfFont : IDisposable
	{
		internal PdfFont(Font font)
		{
			Font = font;
		}

		public Font Font { get; private set; }

		public string Name => Font?.Name;

		public void Dispose()
		{
			Font = null;
		}
	}

	/// <summary>The fonts a PDF export uses; registering fails for a font that cannot be drawn.</summary>
	public class PdfFonts
	{
		private readonly Dictionary<string, PdfFont> fonts = new Dictionary<string, PdfFont>(StringComparer.OrdinalIgnoreCase);

		public PdfFont RegisterFont(Font font, bool embed)
		{
			if (font == null) throw new ArgumentNullException(nameof(font));
			string key = font.Name + "|" + font.Style;
			if (fonts.TryGetValue(key, out PdfFont existing)) return existing;
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				// Measuring fails for a font that cannot be used to draw.
				g.MeasureString("A", font);
			}
			if (!font.FontFamily.IsStyleAvailable(font.Style)) throw new ArgumentException("Font style not available: " + font.Name);
			PdfFont result = new PdfFont(font);
			fonts[key] = result;
			return result;
		}

		public int Count => fonts.Count;
	}
}
