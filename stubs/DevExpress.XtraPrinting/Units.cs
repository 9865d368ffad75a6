// Stand-in for the DevExpress printing library's unit helpers, written from this program's callers:
// dots-per-inch of each unit and conversions between them (document units are 1/300 inch).
using System;
using System.Drawing;
using DevExpress.Drawing;

namespace DevExpress.XtraPrinting
{
	public static class GraphicsDpi
	{
		public const float Display = 75f;
		public const float Inch = 1f;
		public const float Document = 300f;
		public const float Millimeter = 25.4f;
		public const float Point = 72f;
		public const float HundredthsOfAnInch = 100f;
		public const float TenthsOfAMillimeter = 254f;
		public const float DeviceIndependentPixel = 96f;

		/// <summary>Screen pixels per inch; the printing code lays out at 96 dpi.</summary>
		public static readonly float Pixel = 96f;

		public static float UnitToDpi(GraphicsUnit unit)
		{
			switch (unit)
			{
				case GraphicsUnit.Inch:
					return Inch;
				case GraphicsUnit.Document:
					return Document;
				case GraphicsUnit.Millimeter:
					return Millimeter;
				case GraphicsUnit.Point:
					return Point;
				case GraphicsUnit.Display:
					return Display;
				default:
					return Pixel;
			}
		}

		public static float DocToDIP(float value)
		{
			return value * DeviceIndependentPixel / Document;
		}

		public static double DocToDIP(double value)
		{
			return value * DeviceIndependentPixel / Document;
		}

		public static RectangleF DocToDIP(RectangleF value)
		{
			return GraphicsUnitConverter.Convert(value, Document, DeviceIndependentPixel);
		}

		public static SizeF DocToDIP(SizeF value)
		{
			return GraphicsUnitConverter.Convert(value, Document, DeviceIndependentPixel);
		}

		public static float DIPToPoint(float value)
		{
			return value * Point / DeviceIndependentPixel;
		}

		public static double DIPToPoint(double value)
		{
			return value * Point / DeviceIndependentPixel;
		}

		public static float PointToDIP(float value)
		{
			return value * DeviceIndependentPixel / Point;
		}

		public static double PointToDIP(double value)
		{
			return value * DeviceIndependentPixel / Point;
		}
	}

	public static class GraphicsUnitConverter
	{
		public static float Convert(float val, float fromDpi, float toDpi)
		{
			return fromDpi == toDpi ? val : val * toDpi / fromDpi;
		}

		public static double Convert(double val, float fromDpi, float toDpi)
		{
			return fromDpi == toDpi ? val : val * toDpi / fromDpi;
		}

		public static int Convert(int val, float fromDpi, float toDpi)
		{
			return fromDpi == toDpi ? val : (int)Math.Round(val * toDpi / fromDpi);
		}

		public static float Convert(float val, GraphicsUnit fromUnit, GraphicsUnit toUnit)
		{
			return Convert(val, GraphicsDpi.UnitToDpi(fromUnit), GraphicsDpi.UnitToDpi(toUnit));
		}

		public static PointF Convert(PointF val, float fromDpi, float toDpi)
		{
			return new PointF(Convert(val.X, fromDpi, toDpi), Convert(val.Y, fromDpi, toDpi));
		}

		public static Point Convert(Point val, float fromDpi, float toDpi)
		{
			return new Point(Convert(val.X, fromDpi, toDpi), Convert(val.Y, fromDpi, toDpi));
		}

		public static SizeF Convert(SizeF val, float fromDpi, float toDpi)
		{
			return new SizeF(Convert(val.Width, fromDpi, toDpi), Convert(val.Height, fromDpi, toDpi));
		}

		public static Size Convert(Size val, float fromDpi, float toDpi)
		{
			return new Size(Convert(val.Width, fromDpi, toDpi), Convert(val.Height, fromDpi, toDpi));
		}

		public static RectangleF Convert(RectangleF val, float fromDpi, float toDpi)
		{
			return new RectangleF(Convert(val.X, fromDpi, toDpi), Convert(val.Y, fromDpi, toDpi), Convert(val.Width, fromDpi, toDpi), Convert(val.Height, fromDpi, toDpi));
		}

		public static Rectangle Convert(Rectangle val, float fromDpi, float toDpi)
		{
			return new Rectangle(Convert(val.X, fromDpi, toDpi), Convert(val.Y, fromDpi, toDpi), Convert(val.Width, fromDpi, toDpi), Convert(val.Height, fromDpi, toDpi));
		}

		public static MarginsF Convert(MarginsF val, float fromDpi, float toDpi)
		{
			return new MarginsF(Convert(val.Left, fromDpi, toDpi), Convert(val.Right, fromDpi, toDpi), Convert(val.Top, fromDpi, toDpi), Convert(val.Bottom, fromDpi, toDpi));
		}

		public static float PixelToDoc(float val)
		{
			return Convert(val, GraphicsDpi.Pixel, GraphicsDpi.Document);
		}

		public static SizeF PixelToDoc(SizeF val)
		{
			return Convert(val, GraphicsDpi.Pixel, GraphicsDpi.Document);
		}

		public static SizeF PixelToDoc(Size val)
		{
			return Convert((SizeF)val, GraphicsDpi.Pixel, GraphicsDpi.Document);
		}

		public static RectangleF PixelToDoc(RectangleF val)
		{
			return Convert(val, GraphicsDpi.Pixel, GraphicsDpi.Document);
		}

		public static PointF PixelToDoc(PointF val)
		{
			return Convert(val, GraphicsDpi.Pixel, GraphicsDpi.Document);
		}

		public static float DocToPixel(float val)
		{
			return Convert(val, GraphicsDpi.Document, GraphicsDpi.Pixel);
		}

		public static SizeF DocToPixel(SizeF val)
		{
			return Convert(val, GraphicsDpi.Document, GraphicsDpi.Pixel);
		}

		public static RectangleF DocToPixel(RectangleF val)
		{
			return Convert(val, GraphicsDpi.Document, GraphicsDpi.Pixel);
		}

		public static PointF DocToPixel(PointF val)
		{
			return Convert(val, GraphicsDpi.Document, GraphicsDpi.Pixel);
		}
	}
}

namespace DevExpress.XtraPrinting.Native
{
	public static class RectF
	{
		/// <summary>The rectangle less the margins.</summary>
		public static RectangleF DeflateRect(RectangleF rect, MarginsF margins)
		{
			return RectangleF.FromLTRB(rect.Left + margins.Left, rect.Top + margins.Top, rect.Right - margins.Right, rect.Bottom - margins.Bottom);
		}

		public static RectangleF DeflateRect(RectangleF rect, float left, float top, float right, float bottom)
		{
			return RectangleF.FromLTRB(rect.Left + left, rect.Top + top, rect.Right - right, rect.Bottom - bottom);
		}

		public static RectangleF Offset(RectangleF rect, float dx, float dy)
		{
			rect.Offset(dx, dy);
			return rect;
		}
	}

	public static class RectHelper
	{
		/// <summary>Places a rectangle of the given size inside the bounds at the alignment.</summary>
		public static RectangleF AlignRectangleF(RectangleF rect, RectangleF bounds, ContentAlignment alignment)
		{
			float x = bounds.X;
			float y = bounds.Y;
			switch (alignment)
			{
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					x = bounds.X + (bounds.Width - rect.Width) / 2f;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					x = bounds.Right - rect.Width;
					break;
			}
			switch (alignment)
			{
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					y = bounds.Y + (bounds.Height - rect.Height) / 2f;
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					y = bounds.Bottom - rect.Height;
					break;
			}
			return new RectangleF(x, y, rect.Width, rect.Height);
		}
	}
}
