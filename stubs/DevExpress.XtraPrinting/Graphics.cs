// Stand-in for the DevExpress printing library's drawing surface, written from this program's
// callers: an interface over GDI+ drawing and its implementation on a System.Drawing.Graphics.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Drawing;

namespace DevExpress.XtraPrinting
{
	public interface IGraphics : IDisposable
	{
		GraphicsUnit PageUnit { get; set; }

		RectangleF ClipBounds { get; set; }

		SmoothingMode SmoothingMode { get; set; }

		PrintingSystem PrintingSystem { get; }

		void DrawImage(DXImage image, RectangleF rect);

		void DrawImage(Image image, RectangleF rect);

		void DrawString(string text, Font font, Brush brush, RectangleF bounds, StringFormat format);

		void DrawLine(Pen pen, PointF pt1, PointF pt2);

		void DrawRectangle(Pen pen, RectangleF bounds);

		void FillRectangle(Brush brush, RectangleF bounds);

		SizeF MeasureString(string text, Font font, SizeF size, StringFormat format);

		void ScaleTransform(float sx, float sy, MatrixOrder order);

		void TranslateTransform(float dx, float dy);

		void ResetTransform();
	}

	/// <summary>Draws on a System.Drawing.Graphics.</summary>
	public class GdiGraphics : IGraphics
	{
		private readonly Graphics graphics;
		private readonly PrintingSystem ps;

		public GdiGraphics(Graphics graphics, PrintingSystem ps)
		{
			this.graphics = graphics;
			this.ps = ps;
		}

		public Graphics Graphics => graphics;

		public PrintingSystem PrintingSystem => ps;

		public GraphicsUnit PageUnit
		{
			get => graphics.PageUnit;
			set => graphics.PageUnit = value;
		}

		public RectangleF ClipBounds
		{
			get => graphics.ClipBounds;
			set => graphics.SetClip(value);
		}

		public SmoothingMode SmoothingMode
		{
			get => graphics.SmoothingMode;
			set => graphics.SmoothingMode = value;
		}

		public void DrawImage(DXImage image, RectangleF rect)
		{
			if (image?.NativeImage != null) graphics.DrawImage(image.NativeImage, rect);
		}

		public void DrawImage(Image image, RectangleF rect)
		{
			if (image != null) graphics.DrawImage(image, rect);
		}

		public void DrawString(string text, Font font, Brush brush, RectangleF bounds, StringFormat format)
		{
			graphics.DrawString(text, font, brush, bounds, format);
		}

		public void DrawLine(Pen pen, PointF pt1, PointF pt2)
		{
			graphics.DrawLine(pen, pt1, pt2);
		}

		public void DrawRectangle(Pen pen, RectangleF bounds)
		{
			graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}

		public void FillRectangle(Brush brush, RectangleF bounds)
		{
			graphics.FillRectangle(brush, bounds);
		}

		public SizeF MeasureString(string text, Font font, SizeF size, StringFormat format)
		{
			return graphics.MeasureString(text, font, size, format);
		}

		public void ScaleTransform(float sx, float sy, MatrixOrder order)
		{
			graphics.ScaleTransform(sx, sy, order);
		}

		public void TranslateTransform(float dx, float dy)
		{
			graphics.TranslateTransform(dx, dy);
		}

		public void ResetTransform()
		{
			graphics.ResetTransform();
		}

		public void Dispose()
		{
			graphics.Flush();
		}
	}
}

namespace DevExpress.XtraPrinting.Drawing
{
	public enum ImageViewMode
	{
		Clip,
		Stretch,
		Zoom
	}

	public enum DirectionMode
	{
		Horizontal,
		ForwardDiagonal,
		BackwardDiagonal,
		Vertical
	}

	/// <summary>Text and image printed across a page.</summary>
	public class PageWatermark : IDisposable
	{
		public string Text { get; set; } = string.Empty;

		public Font Font { get; set; } = new Font("Verdana", 36f);

		public Color ForeColor { get; set; } = Color.Red;

		public int TextTransparency { get; set; } = 50;

		public DirectionMode TextDirection { get; set; } = DirectionMode.ForwardDiagonal;

		public Image Image { get; set; }

		public int ImageTransparency { get; set; }

		public ImageViewMode ImageViewMode { get; set; } = ImageViewMode.Clip;

		public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleCenter;

		public bool ImageTiling { get; set; }

		public bool ShowBehind { get; set; } = true;

		public string PageRange { get; set; } = string.Empty;

		public void CopyFrom(PageWatermark source)
		{
			if (source == null) return;
			Text = source.Text;
			Font = source.Font;
			ForeColor = source.ForeColor;
			TextTransparency = source.TextTransparency;
			TextDirection = source.TextDirection;
			Image = source.Image;
			ImageTransparency = source.ImageTransparency;
			ImageViewMode = source.ImageViewMode;
			ImageAlign = source.ImageAlign;
			ImageTiling = source.ImageTiling;
			ShowBehind = source.ShowBehind;
			PageRange = source.PageRange;
		}

		public bool IsEmpty => Image == null && string.IsNullOrEmpty(Text);

		/// <summary>Draws the image and text on a page (document units).</summary>
		internal void Draw(Graphics g, RectangleF pageRect, RectangleF usefulRect)
		{
			if (Image != null)
			{
				SizeF natural = GraphicsUnitConverter.Convert(new SizeF(Image.Width, Image.Height), Image.HorizontalResolution > 0 ? Image.HorizontalResolution : GraphicsDpi.Pixel, GraphicsDpi.Document);
				RectangleF target;
				if (ImageViewMode == ImageViewMode.Stretch) target = usefulRect;
				else if (ImageViewMode == ImageViewMode.Zoom)
				{
					float scale = Math.Min(usefulRect.Width / natural.Width, usefulRect.Height / natural.Height);
					target = Native.RectHelper.AlignRectangleF(new RectangleF(PointF.Empty, new SizeF(natural.Width * scale, natural.Height * scale)), usefulRect, ContentAlignment.MiddleCenter);
				}
				else target = Native.RectHelper.AlignRectangleF(new RectangleF(PointF.Empty, natural), usefulRect, ImageAlign);
				using (System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes())
				{
					System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix { Matrix33 = 1f - ImageTransparency / 255f };
					attributes.SetColorMatrix(matrix);
					GraphicsState state = g.Save();
					g.IntersectClip(usefulRect);
					g.DrawImage(Image, Rectangle.Round(target), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, attributes);
					g.Restore(state);
				}
			}
			if (!string.IsNullOrEmpty(Text))
			{
				GraphicsState state = g.Save();
				g.TranslateTransform(pageRect.Width / 2f, pageRect.Height / 2f);
				if (TextDirection == DirectionMode.ForwardDiagonal) g.RotateTransform(-45f);
				else if (TextDirection == DirectionMode.BackwardDiagonal) g.RotateTransform(45f);
				else if (TextDirection == DirectionMode.Vertical) g.RotateTransform(-90f);
				using (Brush b = new SolidBrush(Color.FromArgb(255 - Math.Max(0, Math.Min(255, TextTransparency)), ForeColor)))
				using (StringFormat f = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
				{
					Font font = new Font(Font.FontFamily, GraphicsUnitConverter.Convert(Font.SizeInPoints, GraphicsDpi.Point, GraphicsDpi.Document), Font.Style, GraphicsUnit.Document);
					g.DrawString(Text, font, b, PointF.Empty, f);
					font.Dispose();
				}
				g.Restore(state);
			}
		}

		public override bool Equals(object obj)
		{
			return obj is PageWatermark w && w.Text == Text && Equals(w.Font, Font) && w.ForeColor == ForeColor && w.TextTransparency == TextTransparency && w.TextDirection == TextDirection && ReferenceEquals(w.Image, Image) && w.ImageTransparency == ImageTransparency && w.ImageViewMode == ImageViewMode && w.ImageAlign == ImageAlign && w.ImageTiling == ImageTiling && w.ShowBehind == ShowBehind && w.PageRange == PageRange;
		}

		public override int GetHashCode()
		{
			return (Text ?? string.Empty).GetHashCode() ^ ImageTransparency ^ (int)ImageViewMode;
		}

		public void Dispose()
		{
		}
	}

	public class Watermark : PageWatermark
	{
	}
}
