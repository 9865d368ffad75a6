/*
 * Pairs one border Position with a Style and reads that side's pen style, line style and colour
 * from the style on every call, so later style changes show through. isNull reports an empty
 * border as judged by LineStyle.isNull.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    public class Border
    {

        private Position _pos;
        private Style _style;

        public Border(Position pos, Style style)
        {
            this._pos = pos;
            this._style = style;
        }

        public Position getPosition()
        {
            return this._pos;
        }

        public Style getStyle()
        {
            return this._style;
        }

        public PenStyle getPenStyle()
        {
            return this._style.getBorderPenStyle(this._pos);
        }

        public LineStyle getLineStyle()
        {
            return this._style.getBorderLineStyle(this._pos);
        }

        public System.Drawing.Color getColor()
        {
            return this._style.getBorderColor(this._pos);
        }

        public bool isNull()
        {
            return LineStyle.isNull(this._style.getBorderLineStyle(this._pos));
        }

    }
}
