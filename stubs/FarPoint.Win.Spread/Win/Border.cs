// Stand-in for FarPoint.Win's cell borders: a border draws itself around a cell rectangle; the
// complex border has a side (colour, width, dash style) for each edge and compares by value.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win
{
	public interface IBorder
	{
		void Paint(Graphics g, Rectangle bounds);
	}

	[Serializable]
	public class ComplexBorderSide
	{
		public ComplexBorderSide()
		{
			this.Color = Color.Black;
			this.Width = 1;
			this.DashStyle = DashStyle.Solid;
		}

		public ComplexBorderSide(Color color, int width, DashStyle dashStyle)
		{
			this.Color = color;
			this.Width = width;
			this.DashStyle = dashStyle;
		}

		public Color Color { get; set; }

		public int Width { get; set; }

		public DashStyle DashStyle { get; set; }

		public override bool Equals(object obj)
		{
			ComplexBorderSide other = obj as ComplexBorderSide;
			return other != null && other.Color.ToArgb() == this.Color.ToArgb() && other.Width == this.Width && other.DashStyle == this.DashStyle;
		}

		public override int GetHashCode()
		{
			return this.Color.ToArgb() ^ (this.Width << 8) ^ (int)this.DashStyle;
		}

		internal void Draw(Graphics g, Point from, Point to)
		{
			if (this.Width <= 0)
			{
				return;
			}
			using (Pen pen = new Pen(this.Color, this.Width))
			{
				pen.DashStyle = this.DashStyle;
				g.DrawLine(pen, from, to);
			}
		}
	}

	[Serializable]
	public class ComplexBorder : IBorder
	{
		public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom)
		{
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
		}

		public ComplexBorderSide Left { get; private set; }

		public ComplexBorderSide Top { get; private set; }

		public ComplexBorderSide Right { get; private set; }

		public ComplexBorderSide Bottom { get; private set; }

		public void Paint(Graphics g, Rectangle bounds)
		{
			if (this.Left != null)
			{
				this.Left.Draw(g, new Point(bounds.Left, bounds.Top), new Point(bounds.Left, bounds.Bottom));
			}
			if (this.Top != null)
			{
				this.Top.Draw(g, new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Top));
			}
			if (this.Right != null)
			{
				this.Right.Draw(g, new Point(bounds.Right, bounds.Top), new Point(bounds.Right, bounds.Bottom));
			}
			if (this.Bottom != null)
			{
				this.Bottom.Draw(g, new Point(bounds.Left, bounds.Bottom), new Point(bounds.Right, bounds.Bottom));
			}
		}

		public override bool Equals(object obj)
		{
			ComplexBorder other = obj as ComplexBorder;
			return other != null && Equals(other.Left, this.Left) && Equals(other.Top, this.Top) && Equals(other.Right, this.Right) && Equals(other.Bottom, this.Bottom);
		}

		public override int GetHashCode()
		{
			return (this.Left == null ? 0 : this.Left.GetHashCode()) ^ (this.Top == null ? 0 : this.Top.GetHashCode() << 1)
				^ (this.Right == null ? 0 : this.Right.GetHashCode() << 2) ^ (this.Bottom == null ? 0 : this.Bottom.GetHashCode() << 3);
		}
	}

	/// <summary>How an image cell fits its picture into the cell.</summary>
	public enum RenderStyle
	{
		Normal,
		Stretch,
		StretchAndScale
	}
}
