using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.Native
{
    /// <summary>
    /// Walks the child bricks of a brick for the XAML export. Offset is the position the children
    /// are placed from; CurrentBrickRectangle is the current child's rectangle moved by that offset;
    /// CurrentClipRectangle is the part of it inside the clip rectangle when the child reaches past
    /// the clip, and empty when it lies wholly inside (or no clip is given).
    /// </summary>
    public class BrickIterator
    {
        private readonly IList<Brick> _bricks;
        private readonly RectangleF _clipRect;
        private int _index = -1;

        public BrickIterator(IList<Brick> bricks, PointF offset, RectangleF clipRect)
        {
            this._bricks = bricks ?? new Brick[0];
            this.Offset = offset;
            this._clipRect = clipRect;
        }

        public PointF Offset { get; private set; }

        public Brick CurrentBrick { get; private set; }

        public RectangleF CurrentBrickRectangle { get; private set; }

        public RectangleF CurrentClipRectangle { get; private set; }

        /// <summary>
        /// Moves to the next child, skipping null entries; false after the last one.
        /// </summary>
        public bool MoveNext()
        {
            while (++this._index < this._bricks.Count)
            {
                Brick brick = this._bricks[this._index];
                if (brick == null) continue;
                this.CurrentBrick = brick;
                RectangleF rect = new RectangleF(this.Offset.X + brick.Location.X, this.Offset.Y + brick.Location.Y, brick.Size.Width, brick.Size.Height);
                this.CurrentBrickRectangle = rect;
                if (this._clipRect.IsEmpty || this._clipRect.Contains(rect))
                {
                    this.CurrentClipRectangle = RectangleF.Empty;
                }
                else
                {
                    this.CurrentClipRectangle = RectangleF.Intersect(this._clipRect, rect);
                }
                return true;
            }
            this.CurrentBrick = null;
            return false;
        }
    }
}
