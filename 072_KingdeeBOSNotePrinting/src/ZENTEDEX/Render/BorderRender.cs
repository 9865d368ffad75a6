using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// Draws the borders of a cell from its style: for each side named in the BorderInfo flags, a
    /// line in the side's colour, dash (pen style) and weight (line style). Double lines are drawn
    /// as two thin lines, the diagonals corner to corner. With a holder set and auto-set mode on, a
    /// side the cell leaves empty takes the facing border of the neighbour cell.
    /// </summary>
    public class BorderRender : AbstractBasicRender
    {
        public const int DRAW_TOP = 1;
        public const int DRAW_LEFT = 2;
        public const int DRAW_RIGHT = 4;
        public const int DRAW_BOTTOM = 8;
        public const int DRAW_DIAGONALLEFT = 16;
        public const int DRAW_DIAGONALRIGHT = 32;

        /// <summary>
        /// The cell (row and column in the holder) and which of its borders to draw.
        /// </summary>
        public class BorderInfo
        {
            private int _row;
            private int _col;
            private int _drawFlag;

            public BorderInfo(int drawFlag) : this(0, 0, drawFlag)
            {
            }

            public BorderInfo(int row, int col, int drawFlag)
            {
                this._row = row;
                this._col = col;
                this._drawFlag = drawFlag;
            }

            public int getRow() { return this._row; }

            public int getCol() { return this._col; }

            public int getDrawFlag() { return this._drawFlag; }

            public void setRowCol(int row, int col)
            {
                this._row = row;
                this._col = col;
            }

            public bool isDraw(int flag)
            {
                return (this._drawFlag & flag) != 0;
            }
        }

        /// <summary>Line weight units per device pixel (lom to pixel, as DivideModel).</summary>
        private static readonly float PixelPerLom = Kingdee.BOS.NotePrinting.Export.ToPDF.Utils.GraphicsDpi.Pixel / 254.3F;

        private bool _drawInside;
        private bool _autoSetMode = true;
        private bool _calcFactor;
        private IBorderHolder _holder;

        public BorderRender() : this(false)
        {
        }

        /// <summary>
        /// drawInside: the lines are moved inside the rectangle by half their width, so a border
        /// never paints over the neighbour (used for single printed cells).
        /// </summary>
        public BorderRender(bool drawInside)
        {
            this._drawInside = drawInside;
        }

        public void setHolder(IBorderHolder holder)
        {
            this._holder = holder;
        }

        public void setAutoSetMode(bool autoSetMode)
        {
            this._autoSetMode = autoSetMode;
        }

        /// <summary>
        /// When on, line weights are converted from line-style units to device pixels.
        /// </summary>
        public void setCalcFactor(bool calcFactor)
        {
            this._calcFactor = calcFactor;
        }

        public override void draw(Graphics g, RectangleF rect, object obj, Style.Style style)
        {
            BorderInfo info = obj as BorderInfo;
            if (g == null || info == null || style == null) return;
            if (info.isDraw(DRAW_TOP))
                drawSide(g, style, info, Position.TOP, Dir.NORTH, Position.BOTTOM, rect.Left, rect.Top, rect.Right, rect.Top, 0, 1);
            if (info.isDraw(DRAW_LEFT))
                drawSide(g, style, info, Position.LEFT, Dir.WEST, Position.RIGHT, rect.Left, rect.Top, rect.Left, rect.Bottom, 1, 0);
            if (info.isDraw(DRAW_RIGHT))
                drawSide(g, style, info, Position.RIGHT, Dir.EAST, Position.LEFT, rect.Right, rect.Top, rect.Right, rect.Bottom, -1, 0);
            if (info.isDraw(DRAW_BOTTOM))
                drawSide(g, style, info, Position.BOTTOM, Dir.SOUTH, Position.TOP, rect.Left, rect.Bottom, rect.Right, rect.Bottom, 0, -1);
            if (info.isDraw(DRAW_DIAGONALLEFT))
                drawLine(g, style, Position.DIAGONALLEFT, rect.Left, rect.Top, rect.Right, rect.Bottom, 0, 0);
            if (info.isDraw(DRAW_DIAGONALRIGHT))
                drawLine(g, style, Position.DIAGONALRIGHT, rect.Left, rect.Bottom, rect.Right, rect.Top, 0, 0);
        }

        private void drawSide(Graphics g, Style.Style style, BorderInfo info, Position pos, Dir dir, Position facing,
            float x1, float y1, float x2, float y2, int inX, int inY)
        {
            Style.Style src = style;
            Position srcPos = pos;
            if (LineStyle.isNull(style.getBorderLineStyle(pos)) && this._autoSetMode && this._holder != null)
            {
                Style.Style neighbour = this._holder.getVirtualCellStyle(info.getRow(), info.getCol(), dir);
                if (neighbour != null && !LineStyle.isNull(neighbour.getBorderLineStyle(facing)))
                {
                    src = neighbour;
                    srcPos = facing;
                }
            }
            drawLine(g, src, srcPos, x1, y1, x2, y2, inX, inY);
        }

        private void drawLine(Graphics g, Style.Style style, Position pos, float x1, float y1, float x2, float y2, int inX, int inY)
        {
            LineStyle ls = style.getBorderLineStyle(pos);
            if (LineStyle.isNull(ls)) return;
            Color color = style.getBorderColor(pos);
            if (this.bBlackWhite && color.ToArgb() != Color.White.ToArgb()) color = Color.Black;
            float unit = this._calcFactor ? PixelPerLom : 1f;
            bool twoLines = ls == LineStyle.DOUBLE_LINE_A || ls == LineStyle.DOUBLE_LINE_B;
            float width = twoLines ? unit : Math.Max(1, ls.getWidth()) * unit;
            using (Pen pen = new Pen(color, width))
            {
                PenStyle.SetPenStyle(style.getBorderPenStyle(pos), pen);
                if (!twoLines)
                {
                    float shift = this._drawInside ? width / 2f : 0f;
                    g.DrawLine(pen, x1 + inX * shift, y1 + inY * shift, x2 + inX * shift, y2 + inY * shift);
                    return;
                }
                // Two thin lines one weight apart (on the inner side when drawing inside).
                float gap = 2 * unit;
                float o1 = this._drawInside ? unit / 2f : -gap / 2f;
                float o2 = o1 + gap;
                g.DrawLine(pen, x1 + inX * o1, y1 + inY * o1, x2 + inX * o1, y2 + inY * o1);
                g.DrawLine(pen, x1 + inX * o2, y1 + inY * o2, x2 + inX * o2, y2 + inY * o2);
            }
        }
    }
}
