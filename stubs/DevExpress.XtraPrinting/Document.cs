// Stand-in for the DevExpress printing library's printing system, written from this program's
// callers: bricks drawn through the printing system's graphics between Begin and End are laid out
// on pages of the page settings' usable size; the pages can be printed, previewed and exported.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting.Preview;

namespace DevExpress.XtraPrinting
{
	public enum PrintingSystemCommand
	{
		None,
		Open,
		Save,
		Print,
		PrintDirect,
		PageSetup,
		ExportFile,
		SendFile,
		Watermark,
		Scale,
		ClosePreview
	}

	public enum CommandVisibility
	{
		None,
		Menu,
		Toolbar,
		All
	}

	/// <summary>A page of a document: its size, margins, watermark and bricks (document units).</summary>
	public class Page : BrickBase
	{
		private readonly List<Brick> innerBricks = new List<Brick>();
		private PageWatermark watermark;

		public Page()
		{
			PageSize = GraphicsUnitConverter.Convert((SizeF)PageSizeInfo.DefaultSize, GraphicsDpi.HundredthsOfAnInch, GraphicsDpi.Document);
			MarginsF = new MarginsF(300f, 300f, 300f, 300f);
			Rect = new RectangleF(PointF.Empty, PageSize);
		}

		public Page(Document document, SizeF pageSize, MarginsF margins)
		{
			Document = document;
			PageSize = pageSize;
			MarginsF = margins ?? new MarginsF();
			Rect = new RectangleF(PointF.Empty, pageSize);
		}

		public Document Document { get; internal set; }

		public SizeF PageSize { get; set; }

		public MarginsF MarginsF { get; set; }

		public bool Landscape { get; set; }

		public int Index => Document?.PrintingSystem?.Pages.IndexOf(this) ?? -1;

		public int ID { get; set; }

		/// <summary>The page's bricks; locations are relative to the page's usable area.</summary>
		public IList<Brick> InnerBricks => innerBricks;

		public PageWatermark Watermark => watermark;

		public void AssignWatermark(PageWatermark source)
		{
			if (source == null)
			{
				watermark = null;
				return;
			}
			if (watermark == null) watermark = new Watermark();
			watermark.CopyFrom(source);
		}

		public RectangleF UsefulPageRect => RectF.DeflateRect(new RectangleF(PointF.Empty, PageSize), MarginsF);

		internal override IEnumerable<Brick> ChildBricks => innerBricks;

		internal override PointF InnerOffset => new PointF(MarginsF.Left, MarginsF.Top);

		/// <summary>Draws the whole page (background, watermark, bricks) on a graphics in document units.</summary>
		public void Draw(Graphics g)
		{
			g.PageUnit = GraphicsUnit.Document;
			PageWatermark wm = watermark ?? Document?.PrintingSystem?.Watermark;
			if (wm != null && wm.ShowBehind) wm.Draw(g, new RectangleF(PointF.Empty, PageSize), UsefulPageRect);
			foreach (Brick b in innerBricks)
			{
				if (b is PageInfoTextBrick pi && Document?.PrintingSystem != null) pi.UpdatePageInfo(Index, Document.PrintingSystem.Pages.Count);
				b.DrawAll(g, new PointF(MarginsF.Left, MarginsF.Top));
			}
			if (wm != null && !wm.ShowBehind) wm.Draw(g, new RectangleF(PointF.Empty, PageSize), UsefulPageRect);
		}

		/// <summary>The page drawn on a new bitmap at the given resolution.</summary>
		public Bitmap CreateImage(float dpi)
		{
			Bitmap bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(GraphicsUnitConverter.Convert(PageSize.Width, GraphicsDpi.Document, dpi))), Math.Max(1, (int)Math.Ceiling(GraphicsUnitConverter.Convert(PageSize.Height, GraphicsDpi.Document, dpi))));
			bmp.SetResolution(dpi, dpi);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				Draw(g);
			}
			return bmp;
		}

		public override void Dispose()
		{
			foreach (Brick b in innerBricks) b?.Dispose();
			base.Dispose();
		}
	}

	public class PageList : List<Page>
	{
		private readonly PrintingSystem ps;

		public PageList(PrintingSystem ps)
		{
			this.ps = ps;
		}

		public new void Add(Page page)
		{
			base.Add(page);
			if (page.Document == null) page.Document = ps.Document;
		}

		public new void AddRange(IEnumerable<Page> pages)
		{
			foreach (Page p in pages) Add(p);
		}

		public Page First => Count > 0 ? this[0] : null;

		public Page Last => Count > 0 ? this[Count - 1] : null;
	}

	/// <summary>The content of a printing system: the bricks drawn since Begin, laid out on pages at End.</summary>
	public class Document : IDisposable
	{
		// Set by callers through reflection; kept with the document (bounds are always taken as drawn).
		private bool correctImportBrickBounds;
		private readonly List<Brick> content = new List<Brick>();
		private bool started;

		public Document(PrintingSystem ps)
		{
			PrintingSystem = ps;
			Name = "Document";
		}

		public PrintingSystem PrintingSystem { get; }

		public string Name { get; set; }

		public int PageCount => PrintingSystem.Pages.Count;

		public bool IsEmpty => PageCount == 0;

		public bool IsCreating => started;

		public VerticalContentSplitting VerticalContentSplitting { get; set; } = VerticalContentSplitting.Exact;

		/// <summary>Starts collecting bricks.</summary>
		protected internal virtual void Begin()
		{
			started = true;
			content.Clear();
		}

		/// <summary>Lays the collected bricks out on pages.</summary>
		protected internal virtual void End(bool buildPagesInBackground)
		{
			// The buildPagesInBackground argument is ignored in this stub: pages are always laid
			// out before End returns. In DevExpress, passing true can let pages be built in the
			// background.
			if (!started) return;
			started = false;
			BuildPages(GetContent());
			content.Clear();
		}

		protected virtual IEnumerable<Brick> GetContent()
		{
			return content;
		}

		internal virtual void AddBrick(Brick brick)
		{
			if (!started) Begin();
			content.Add(brick);
		}

		internal void Clear()
		{
			content.Clear();
			started = false;
		}

		/// <summary>
		/// Puts each brick on the page its top falls on, one page per usable page height; with smart
		/// splitting a brick that would cross a page bottom and fits a page moves to the next page.
		/// </summary>
		protected void BuildPages(IEnumerable<Brick> bricks)
		{
			XtraPageSettings settings = PrintingSystem.PageSettings;
			SizeF pageSize = settings.PageSizeF;
			MarginsF margins = settings.MarginsF;
			float usableHeight = Math.Max(1f, pageSize.Height - margins.Top - margins.Bottom);
			Dictionary<int, Page> pages = new Dictionary<int, Page>();
			int maxIndex = -1;
			foreach (Brick brick in bricks)
			{
				int index = Math.Max(0, (int)Math.Floor(brick.Y / usableHeight));
				float top = brick.Y - index * usableHeight;
				// In Exact mode this stub never splits a brick. A brick that crosses a page bottom
				// stays whole on the page where its top falls. DevExpress instead cuts such
				// content at the page edge in Exact mode.
				if (VerticalContentSplitting == VerticalContentSplitting.Smart && top + brick.Height > usableHeight + 0.5f && brick.Height <= usableHeight && top > 0)
				{
					index++;
					top = 0;
				}
				if (!pages.TryGetValue(index, out Page page))
				{
					page = new Page(this, pageSize, (MarginsF)margins.Clone()) { Landscape = settings.Landscape };
					pages[index] = page;
				}
				brick.Location = new PointF(brick.X, top);
				page.InnerBricks.Add(brick);
				maxIndex = Math.Max(maxIndex, index);
			}
			for (int i = 0; i <= maxIndex; i++)
			{
				PrintingSystem.Pages.Add(pages.TryGetValue(i, out Page p) ? p : new Page(this, pageSize, (MarginsF)margins.Clone()));
			}
			PrintingSystem.OnDocumentChanged();
		}

		public virtual void Dispose()
		{
			content.Clear();
		}
	}

	/// <summary>Where drawn bricks go: the printing system's current document.</summary>
	public class BrickGraphics
	{
		private readonly PrintingSystem ps;

		internal BrickGraphics(PrintingSystem ps)
		{
			this.ps = ps;
			Font = new Font("Arial", 9f);
			ForeColor = Color.Black;
			BackColor = Color.Transparent;
			BorderColor = Color.Black;
			BorderWidth = 1f;
			StringFormat = new BrickStringFormat();
			PageUnit = GraphicsUnit.Pixel;
		}

		public PrintingSystem PrintingSystem => ps;

		public BrickModifier Modifier { get; set; }

		/// <summary>The unit of the rectangles given to the Draw methods.</summary>
		public GraphicsUnit PageUnit { get; set; }

		public Font Font { get; set; }

		public Color ForeColor { get; set; }

		public Color BackColor { get; set; }

		public Color BorderColor { get; set; }

		public float BorderWidth { get; set; }

		public BrickStringFormat StringFormat { get; set; }

		public Color PageBackColor { get; set; } = Color.White;

		private RectangleF ToDoc(RectangleF rect)
		{
			return GraphicsUnitConverter.Convert(rect, GraphicsDpi.UnitToDpi(PageUnit), GraphicsDpi.Document);
		}

		/// <summary>Adds the brick to the document at the rectangle (in PageUnit).</summary>
		public Brick DrawBrick(Brick brick, RectangleF rect)
		{
			if (brick == null) return null;
			brick.Rect = ToDoc(rect);
			brick.Modifier = Modifier;
			brick.PrintingSystem = ps;
			ps.Document.AddBrick(brick);
			return brick;
		}

		/// <summary>Adds the brick at the rectangle it already has (in PageUnit).</summary>
		public Brick DrawBrick(Brick brick)
		{
			return brick == null ? null : DrawBrick(brick, brick.Rect);
		}

		private T Styled<T>(T brick, BorderSide sides) where T : VisualBrick
		{
			brick.Style = new BrickStyle(sides, BorderWidth, BorderColor, BackColor, ForeColor, Font, (BrickStringFormat)StringFormat.Clone());
			return brick;
		}

		public TextBrick DrawString(string text, RectangleF rect)
		{
			return DrawString(text, ForeColor, rect, BorderSide.None);
		}

		public TextBrick DrawString(string text, Color foreColor, RectangleF rect, BorderSide sides)
		{
			TextBrick brick = Styled(new TextBrick(), sides);
			brick.Style.ForeColor = foreColor;
			brick.Text = text ?? string.Empty;
			DrawBrick(brick, rect);
			return brick;
		}

		public ImageBrick DrawImage(Image image, RectangleF rect)
		{
			return DrawImage(image, rect, BorderSide.None, Color.Transparent);
		}

		public ImageBrick DrawImage(Image image, RectangleF rect, BorderSide sides, Color backColor)
		{
			ImageBrick brick = Styled(new ImageBrick(), sides);
			brick.Style.BackColor = backColor;
			brick.Image = image;
			brick.SizeMode = ImageSizeMode.StretchImage;
			DrawBrick(brick, rect);
			return brick;
		}

		/// <summary>An image drawn as the page background.</summary>
		public ImageBrick DrawPageImage(Image image, RectangleF rect, BorderSide sides, Color backColor)
		{
			return DrawImage(image, rect, sides, backColor);
		}

		public LineBrick DrawLine(PointF pt1, PointF pt2, Color foreColor, float width)
		{
			RectangleF rect = RectangleF.FromLTRB(Math.Min(pt1.X, pt2.X), Math.Min(pt1.Y, pt2.Y), Math.Max(pt1.X, pt2.X), Math.Max(pt1.Y, pt2.Y));
			LineBrick brick = new LineBrick { ForeColor = foreColor, LineWidth = width };
			brick.Style.Sides = BorderSide.None;
			brick.LineDirection = pt1.Y == pt2.Y ? XtraReports.UI.LineDirection.Horizontal : (pt1.X == pt2.X ? XtraReports.UI.LineDirection.Vertical : ((pt2.X - pt1.X) * (pt2.Y - pt1.Y) < 0 ? XtraReports.UI.LineDirection.Slant : XtraReports.UI.LineDirection.BackSlant));
			if (rect.Height == 0) rect.Height = width;
			if (rect.Width == 0) rect.Width = width;
			DrawBrick(brick, rect);
			return brick;
		}

		public CheckBoxBrick DrawCheckBox(RectangleF rect, BorderSide sides, Color backColor, bool isChecked)
		{
			CheckBoxBrick brick = Styled(new CheckBoxBrick(), sides);
			brick.Style.BackColor = backColor;
			brick.Checked = isChecked;
			DrawBrick(brick, rect);
			return brick;
		}

		public SizeF MeasureString(string text)
		{
			return Measurement.MeasureString(text, Font, PageUnit);
		}
	}

	/// <summary>Page size, margins, paper and orientation of a printing system.</summary>
	public class XtraPageSettings
	{
		private readonly PrintingSystem ps;
		private Margins margins = new Margins(100, 100, 100, 100);
		private Margins minMargins = new Margins(0, 0, 0, 0);
		private Size paperSize = PageSizeInfo.DefaultSize;
		private bool landscape;

		internal XtraPageSettings(PrintingSystem ps)
		{
			this.ps = ps;
		}

		/// <summary>Margins in hundredths of an inch.</summary>
		public Margins Margins
		{
			get => margins;
			set => margins = value ?? new Margins(0, 0, 0, 0);
		}

		public PaperKind PaperKind { get; set; } = PaperKind.A4;

		public string PaperName { get; set; } = string.Empty;

		public string PrinterName { get; set; } = string.Empty;

		public bool Landscape
		{
			get => landscape;
			set => landscape = value;
		}

		/// <summary>The sheet size in hundredths of an inch, turned for landscape.</summary>
		public Size PageSize => landscape ? new Size(paperSize.Height, paperSize.Width) : paperSize;

		/// <summary>The sheet less the margins, in hundredths of an inch.</summary>
		public SizeF UsablePageSize => new SizeF(PageSize.Width - margins.Left - margins.Right, PageSize.Height - margins.Top - margins.Bottom);

		internal SizeF PageSizeF => GraphicsUnitConverter.Convert((SizeF)PageSize, GraphicsDpi.HundredthsOfAnInch, GraphicsDpi.Document);

		internal SizeF UsablePageSizeF => GraphicsUnitConverter.Convert(UsablePageSize, GraphicsDpi.HundredthsOfAnInch, GraphicsDpi.Document);

		internal MarginsF MarginsF => GraphicsUnitConverter.Convert(new MarginsF(margins), GraphicsDpi.HundredthsOfAnInch, GraphicsDpi.Document);

		/// <summary>Sets margins, minimum margins, paper kind, paper size (hundredths of an inch) and orientation.</summary>
		public void Assign(Margins margins, Margins minMargins, PaperKind paperKind, Size paperSize, bool landscape)
		{
			this.minMargins = minMargins ?? new Margins(0, 0, 0, 0);
			this.margins = new Margins(Math.Max(margins.Left, this.minMargins.Left), Math.Max(margins.Right, this.minMargins.Right), Math.Max(margins.Top, this.minMargins.Top), Math.Max(margins.Bottom, this.minMargins.Bottom));
			PaperKind = paperKind;
			this.paperSize = paperSize;
			this.landscape = landscape;
		}

		public void Assign(PageSettings settings)
		{
			Assign(settings.Margins, new Margins(0, 0, 0, 0), settings.PaperSize.Kind, new Size(settings.PaperSize.Width, settings.PaperSize.Height), settings.Landscape);
			PrinterName = settings.PrinterSettings.PrinterName;
		}

		internal void ApplyTo(PageSettings settings)
		{
			settings.Margins = new Margins(margins.Left, margins.Right, margins.Top, margins.Bottom);
			settings.Landscape = landscape;
			settings.PaperSize = new PaperSize(string.IsNullOrEmpty(PaperName) ? PaperKind.ToString() : PaperName, paperSize.Width, paperSize.Height);
		}
	}

	public class PrintingSystem : Component
	{
		private readonly Dictionary<PrintingSystemCommand, CommandVisibility> commands = new Dictionary<PrintingSystemCommand, CommandVisibility>();
		private PrintPreviewFormEx previewForm;
		private bool locked;

		public PrintingSystem()
		{
			Pages = new PageList(this);
			Document = CreateDocument();
			Graph = new BrickGraphics(this);
			PageSettings = new XtraPageSettings(this);
			Watermark = new Watermark();
		}

		protected virtual Document CreateDocument()
		{
			return new PSDocument(this);
		}

		public PageList Pages { get; private set; }

		public Document Document { get; private set; }

		public BrickGraphics Graph { get; private set; }

		public XtraPageSettings PageSettings { get; private set; }

		public Watermark Watermark { get; private set; }

		public event EventHandler DocumentChanged;

		public event EventHandler StartPrint;

		public event EventHandler EndPrint;

		public Form PreviewFormEx => previewForm ?? (previewForm = new PrintPreviewFormEx(this));

		internal void OnDocumentChanged()
		{
			DocumentChanged?.Invoke(this, EventArgs.Empty);
		}

		public void Begin()
		{
			Document.Begin();
		}

		public void End()
		{
			Document.End(false);
		}

		public void Lock()
		{
			locked = true;
		}

		public void Unlock()
		{
			locked = false;
		}

		/// <summary>Removes all pages and any bricks drawn but not laid out.</summary>
		public void ClearContent()
		{
			Document.Clear();
			Pages.Clear();
			OnDocumentChanged();
		}

		public void SetCommandVisibility(PrintingSystemCommand command, CommandVisibility visibility)
		{
			commands[command] = visibility;
		}

		public void SetCommandVisibility(PrintingSystemCommand[] commands, CommandVisibility visibility)
		{
			foreach (PrintingSystemCommand c in commands) this.commands[c] = visibility;
		}

		public CommandVisibility GetCommandVisibility(PrintingSystemCommand command)
		{
			return commands.TryGetValue(command, out CommandVisibility v) ? v : CommandVisibility.All;
		}

		#region printing and preview

		private PrintDocument CreatePrintDocument(string printerName)
		{
			int next = 0;
			PrintDocument pd = new PrintDocument { DocumentName = Document.Name };
			if (!string.IsNullOrEmpty(printerName)) pd.PrinterSettings.PrinterName = printerName;
			else if (!string.IsNullOrEmpty(PageSettings.PrinterName)) pd.PrinterSettings.PrinterName = PageSettings.PrinterName;
			PageSettings.ApplyTo(pd.DefaultPageSettings);
			pd.OriginAtMargins = false;
			pd.BeginPrint += (s, e) => { next = 0; StartPrint?.Invoke(this, EventArgs.Empty); };
			pd.EndPrint += (s, e) => EndPrint?.Invoke(this, EventArgs.Empty);
			pd.PrintPage += (s, e) =>
			{
				if (next < Pages.Count)
				{
					System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
					Pages[next].Draw(e.Graphics);
					e.Graphics.Restore(state);
				}
				next++;
				e.HasMorePages = next < Pages.Count;
			};
			return pd;
		}

		/// <summary>Prints all pages on the printer of the page settings (or the default printer).</summary>
		public void Print()
		{
			Print(null);
		}

		public void Print(string printerName)
		{
			using (PrintDocument pd = CreatePrintDocument(printerName)) pd.Print();
		}

		public DialogResult PrintDlg()
		{
			using (PrintDocument pd = CreatePrintDocument(null))
			using (PrintDialog dialog = new PrintDialog { Document = pd, UseEXDialog = true })
			{
				DialogResult r = dialog.ShowDialog();
				if (r == DialogResult.OK) pd.Print();
				return r;
			}
		}

		internal PrintDocument CreatePreviewDocument()
		{
			return CreatePrintDocument(null);
		}

		#endregion

		#region export

		public void ExportToPdf(string filePath)
		{
			ExportToPdf(filePath, new PdfExportOptions());
		}

		public void ExportToPdf(string filePath, PdfExportOptions options)
		{
			using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write)) ExportToPdf(fs, options);
		}

		public void ExportToPdf(Stream stream, PdfExportOptions options)
		{
			Export.PlainExport.WritePdf(this, stream, options ?? new PdfExportOptions());
		}

		public void ExportToXlsx(string filePath)
		{
			ExportToXlsx(filePath, new XlsxExportOptions());
		}

		public void ExportToXlsx(string filePath, XlsxExportOptions options)
		{
			using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write)) ExportToXlsx(fs, options);
		}

		public void ExportToXlsx(Stream stream, XlsxExportOptions options)
		{
			Export.PlainExport.WriteXlsx(this, stream, options ?? new XlsxExportOptions());
		}

		public void ExportToXls(string filePath)
		{
			ExportToXls(filePath, new XlsExportOptions());
		}

		public void ExportToXls(string filePath, XlsExportOptions options)
		{
			using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write)) ExportToXls(fs, options);
		}

		public void ExportToXls(Stream stream, XlsExportOptions options)
		{
			Export.PlainExport.WriteXls(this, stream, options ?? new XlsExportOptions());
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				previewForm?.Dispose();
				foreach (Page p in Pages) p.Dispose();
				Pages.Clear();
				Document.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

namespace DevExpress.XtraPrinting.Native
{
	public enum VerticalContentSplitting
	{
		Exact,
		Smart
	}

	public class PSPage : Page
	{
		public PSPage()
		{
		}

		public PSPage(Document document, SizeF pageSize, MarginsF margins)
			: base(document, pageSize, margins)
		{
		}
	}

	/// <summary>A band of a document: bricks and nested bands, laid out in order.</summary>
	public class DocumentBand
	{
		public DocumentBand()
		{
			Bands = new List<DocumentBand>();
			Bricks = new List<Brick>();
		}

		public List<DocumentBand> Bands { get; private set; }

		public List<Brick> Bricks { get; private set; }

		public DocumentBand Parent { get; private set; }

		/// <summary>Makes each nested band point to the band that holds it.</summary>
		public void SetParents()
		{
			foreach (DocumentBand band in Bands)
			{
				band.Parent = this;
				band.SetParents();
			}
		}

		internal IEnumerable<Brick> GetAllBricks()
		{
			foreach (Brick b in Bricks) yield return b;
			foreach (DocumentBand band in Bands)
			{
				foreach (Brick b in band.GetAllBricks()) yield return b;
			}
		}

		internal void Clear()
		{
			Bands.Clear();
			Bricks.Clear();
		}
	}

	public class DocumentBandContainer : DocumentBand
	{
	}

	/// <summary>The document of a printing system: bricks go to the active band, else to the root.</summary>
	public class PSDocument : Document
	{
		protected DocumentBand currentDetailContainer;

		public PSDocument(PrintingSystem ps)
			: base(ps)
		{
			Root = new DocumentBand();
		}

		public DocumentBand Root { get; private set; }

		public DocumentBand ActiveBand { get; set; }

		protected internal override void Begin()
		{
			base.Begin();
			Root.Clear();
			currentDetailContainer = null;
			ActiveBand = null;
		}

		internal override void AddBrick(Brick brick)
		{
			if (!IsCreating) Begin();
			(ActiveBand ?? currentDetailContainer ?? Root).Bricks.Add(brick);
		}

		protected override IEnumerable<Brick> GetContent()
		{
			return Root.GetAllBricks().ToList();
		}

		protected internal override void End(bool buildPagesInBackground)
		{
			base.End(buildPagesInBackground);
			Root.Clear();
			currentDetailContainer = null;
		}
	}

	public static class PageSizeInfo
	{
		/// <summary>A4 in hundredths of an inch.</summary>
		public static readonly Size DefaultSize = new Size(827, 1169);

		/// <summary>The paper size of a kind, in hundredths of an inch.</summary>
		public static Size GetPageSize(PaperKind kind)
		{
			switch (kind)
			{
				case PaperKind.Letter:
				case PaperKind.LetterSmall:
					return new Size(850, 1100);
				case PaperKind.Legal:
					return new Size(850, 1400);
				case PaperKind.A3:
					return new Size(1169, 1654);
				case PaperKind.A4:
				case PaperKind.A4Small:
					return new Size(827, 1169);
				case PaperKind.A5:
					return new Size(583, 827);
				case PaperKind.A6:
					return new Size(413, 583);
				case PaperKind.B4:
					return new Size(984, 1390);
				case PaperKind.B5:
					return new Size(717, 1012);
				case PaperKind.Executive:
					return new Size(725, 1050);
				case PaperKind.Tabloid:
					return new Size(1100, 1700);
				case PaperKind.Ledger:
					return new Size(1700, 1100);
				case PaperKind.Statement:
					return new Size(550, 850);
				case PaperKind.Folio:
					return new Size(850, 1300);
				case PaperKind.Quarto:
					return new Size(846, 1083);
				case PaperKind.Number10Envelope:
					return new Size(412, 950);
				case PaperKind.DLEnvelope:
					return new Size(433, 866);
				case PaperKind.C5Envelope:
					return new Size(638, 902);
				default:
					return DefaultSize;
			}
		}
	}

	public static class Measurement
	{
		/// <summary>The size of the text in the font, in the given unit.</summary>
		public static SizeF MeasureString(string text, Font font, GraphicsUnit unit)
		{
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.PageUnit = unit == GraphicsUnit.World || unit == GraphicsUnit.Display ? GraphicsUnit.Pixel : unit;
				return g.MeasureString(text ?? string.Empty, font, PointF.Empty, StringFormat.GenericTypographic);
			}
		}

		public static SizeF MeasureString(string text, Font font, float width, StringFormat format, GraphicsUnit unit)
		{
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.PageUnit = unit == GraphicsUnit.World || unit == GraphicsUnit.Display ? GraphicsUnit.Pixel : unit;
				return g.MeasureString(text ?? string.Empty, font, new SizeF(width, float.MaxValue), format);
			}
		}
	}

	/// <summary>Sets a wait cursor and puts the previous one back.</summary>
	public static class CursorStorage
	{
		private static readonly Stack<Cursor> saved = new Stack<Cursor>();

		public static void SetCursor(Cursor cursor)
		{
			saved.Push(Cursor.Current);
			Cursor.Current = cursor;
		}

		public static void RestoreCursor()
		{
			Cursor.Current = saved.Count > 0 ? saved.Pop() : Cursors.Default;
		}
	}
}
