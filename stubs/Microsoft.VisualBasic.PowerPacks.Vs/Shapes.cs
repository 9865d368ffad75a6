// Stand-in for the Power Packs line and shape drawing: a ShapeContainer is a control that draws the
// shapes it holds on its surface; a LineShape is a line from (X1, Y1) to (X2, Y2) in the container's
// coordinates, drawn with its border colour, width and dash style. Changing a shape redraws it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
	public abstract class Shape : Component
	{
		private ShapeContainer _parent;

		private Color _borderColor = SystemColors.WindowText;

		private int _borderWidth = 1;

		private DashStyle _borderStyle = DashStyle.Solid;

		private bool _visible = true;

		public string Name { get; set; }

		public ShapeContainer Parent
		{
			get { return this._parent; }
			set
			{
				if (this._parent == value)
				{
					return;
				}
				if (this._parent != null)
				{
					this._parent.Shapes.Remove(this);
				}
				if (value != null)
				{
					value.Shapes.Add(this);
				}
			}
		}

		public Color BorderColor
		{
			get { return this._borderColor; }
			set { this._borderColor = value; this.Invalidate(); }
		}

		public int BorderWidth
		{
			get { return this._borderWidth; }
			set { this._borderWidth = value; this.Invalidate(); }
		}

		public DashStyle BorderStyle
		{
			get { return this._borderStyle; }
			set { this._borderStyle = value; this.Invalidate(); }
		}

		public bool Visible
		{
			get { return this._visible; }
			set { this._visible = value; this.Invalidate(); }
		}

		internal void SetParent(ShapeContainer parent)
		{
			this._parent = parent;
			this.Invalidate();
		}

		protected void Invalidate()
		{
			if (this._parent != null)
			{
				this._parent.Invalidate();
			}
		}

		internal abstract void Draw(Graphics g);

		protected Pen CreatePen()
		{
			Pen pen = new Pen(this._borderColor, Math.Max(1, this._borderWidth));
			pen.DashStyle = this._borderStyle == DashStyle.Custom ? DashStyle.Solid : this._borderStyle;
			return pen;
		}
	}

	public class LineShape : Shape
	{
		private Point _start;

		private Point _end;

		public LineShape()
		{
		}

		public LineShape(int x1, int y1, int x2, int y2)
		{
			this._start = new Point(x1, y1);
			this._end = new Point(x2, y2);
		}

		public LineShape(ShapeContainer parent)
		{
			this.Parent = parent;
		}

		public int X1
		{
			get { return this._start.X; }
			set { this._start.X = value; this.Invalidate(); }
		}

		public int Y1
		{
			get { return this._start.Y; }
			set { this._start.Y = value; this.Invalidate(); }
		}

		public int X2
		{
			get { return this._end.X; }
			set { this._end.X = value; this.Invalidate(); }
		}

		public int Y2
		{
			get { return this._end.Y; }
			set { this._end.Y = value; this.Invalidate(); }
		}

		internal override void Draw(Graphics g)
		{
			using (Pen pen = this.CreatePen())
			{
				g.DrawLine(pen, this._start, this._end);
			}
		}
	}

	/// <summary>The shapes of a container, in drawing order.</summary>
	public class ShapeCollection : IEnumerable<Shape>
	{
		private readonly ShapeContainer _owner;

		private readonly List<Shape> _shapes = new List<Shape>();

		internal ShapeCollection(ShapeContainer owner)
		{
			this._owner = owner;
		}

		public int Count
		{
			get { return this._shapes.Count; }
		}

		public Shape this[int index]
		{
			get { return this._shapes[index]; }
		}

		public void Add(Shape shape)
		{
			if (this._shapes.Contains(shape))
			{
				return;
			}
			if (shape.Parent != null && shape.Parent != this._owner)
			{
				shape.Parent.Shapes.Remove(shape);
			}
			this._shapes.Add(shape);
			shape.SetParent(this._owner);
		}

		public void AddRange(Shape[] shapes)
		{
			foreach (Shape shape in shapes)
			{
				this.Add(shape);
			}
		}

		public void Remove(Shape shape)
		{
			if (this._shapes.Remove(shape))
			{
				shape.SetParent(null);
				this._owner.Invalidate();
			}
		}

		public IEnumerator<Shape> GetEnumerator()
		{
			return this._shapes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this._shapes.GetEnumerator();
		}
	}

	/// <summary>A control that draws its shapes over its background.</summary>
	public class ShapeContainer : UserControl
	{
		public ShapeContainer()
		{
			this.Shapes = new ShapeCollection(this);
			this.DoubleBuffered = true;
			this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
		}

		public ShapeCollection Shapes { get; private set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			foreach (Shape shape in this.Shapes)
			{
				if (shape.Visible)
				{
					shape.Draw(e.Graphics);
				}
			}
		}
	}
}
