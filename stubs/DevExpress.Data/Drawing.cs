// Stand-in for the DevExpress library's DevExpress.Drawing namespace, written from this program's
// callers: an image wrapper over System.Drawing and page margins held as floats.
using System;
using System.Drawing;
using System.IO;

namespace DevExpress.Drawing
{
	/// <summary>An image loaded from a stream, drawn through System.Drawing.</summary>
	public class DXImage : IDisposable
	{
		private Image image;

		protected DXImage(Image image)
		{
			this.image = image;
		}

		public static DXImage Create(Stream stream)
		{
			return new DXImage(Image.FromStream(stream));
		}

		public static DXImage FromImage(Image image)
		{
			return image == null ? null : new DXImage(image);
		}

		public Size Size => image.Size;

		public Image NativeImage => image;

		public void Dispose()
		{
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
		}
	}

	/// <summary>Page margins held as floats.</summary>
	public class MarginsF : ICloneable
	{
		public MarginsF()
		{
		}

		public MarginsF(float left, float right, float top, float bottom)
		{
			Left = left;
			Right = right;
			Top = top;
			Bottom = bottom;
		}

		public MarginsF(System.Drawing.Printing.Margins margins)
			: this(margins.Left, margins.Right, margins.Top, margins.Bottom)
		{
		}

		public float Left { get; set; }

		public float Right { get; set; }

		public float Top { get; set; }

		public float Bottom { get; set; }

		public object Clone()
		{
			return new MarginsF(Left, Right, Top, Bottom);
		}

		public System.Drawing.Printing.Margins Round()
		{
			return new System.Drawing.Printing.Margins((int)Math.Round(Left), (int)Math.Round(Right), (int)Math.Round(Top), (int)Math.Round(Bottom));
		}

		public override bool Equals(object obj)
		{
			return obj is MarginsF m && m.Left == Left && m.Right == Right && m.Top == Top && m.Bottom == Bottom;
		}

		public override int GetHashCode()
		{
			return Left.GetHashCode() ^ (Right.GetHashCode() << 1) ^ (Top.GetHashCode() << 2) ^ (Bottom.GetHashCode() << 3);
		}
	}
}
