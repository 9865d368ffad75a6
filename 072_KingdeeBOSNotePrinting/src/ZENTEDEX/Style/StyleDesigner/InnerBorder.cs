/*
 * Holds the style attributes for a range's inner borders: one horizontal and one vertical line,
 * each stored in the attribute slots of a real border position, which are TOP and LEFT by default.
 * Edits go into sa. A separate copy, sa4Paint, is used to build the painted Style, and
 * syncSA4Paint refreshes it by copying only the six inner-border attribute indices. getStyle
 * caches that Style and rebuilds it only when sa4Paint is dirty or nothing is cached. setConstant
 * retargets the positions, attribute indices and draw flags, all of which are static.
 */
using System;

using Kingdee.BOS.NotePrinting.Ctrl;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner
{
    public class InnerBorder
    {
        /// <summary>
        /// These are the border positions whose slots carry the horizontal and vertical inner-line
        /// settings; they are static, so setConstant on any instance changes them for every
        /// InnerBorder.
        /// </summary>
        public static Position HORIZONTAL = Position.TOP;
        public static Position VERTICAL = Position.LEFT;

        /// <summary>
        /// These attribute indices are what syncSA4Paint copies; their defaults are the top and
        /// left slots, matching HORIZONTAL and VERTICAL.
        /// </summary>
        public static int BORDER_H_COLOR = ShareStyleAttributes.BORDER_TOP_COLOR;
        public static int BORDER_H_PENSTYLE = ShareStyleAttributes.BORDER_TOP_PENSTYLE;
        public static int BORDER_H_LINESTYLE = ShareStyleAttributes.BORDER_TOP_LINESTYLE;
        public static int BORDER_V_COLOR = ShareStyleAttributes.BORDER_LEFT_COLOR;
        public static int BORDER_V_PENSTYLE = ShareStyleAttributes.BORDER_LEFT_PENSTYLE;
        public static int BORDER_V_LINESTYLE = ShareStyleAttributes.BORDER_LEFT_LINESTYLE;

        private StyleAttributes sa = Styles.getEmptySA();
        private StyleAttributes sa4Paint = Styles.getEmptySA();
        /// <summary>
        /// These draw flags come from getDrawConstant: 2 is TOP and 1 is LEFT, matching the default
        /// positions.
        /// </summary>
        public static int DRAW_H = 2;
        public static int DRAW_V = 1;

        /// <summary>
        /// The Style is cached from sa4Paint; null forces getStyle to rebuild it.
        /// </summary>
        private Style style = null;

        /**
         * 返回一个StyleAttributes
         */
        public StyleAttributes getSA()
        {
            return sa;
        }

        public void setSA(StyleAttributes sa)
        {
            this.sa = sa;
            // Clearing the cached style makes the next getStyle rebuild from the new sa4Paint even
            // if that copy is not flagged dirty.
            sa4Paint = Styles.getSA(sa);
            style = null;
        }

        /**
         * 从sa复制出复制必要的部分到sa4Paint
         */
        public void syncSA4Paint()
        {
            // Only these six indices are copied, and every other attribute in sa4Paint stays as it
            // was; call this after editing sa and before getStyle.
            StyleDesignerUtil.copyAttr(sa, sa4Paint, BORDER_H_COLOR);
            StyleDesignerUtil.copyAttr(sa, sa4Paint, BORDER_H_PENSTYLE);
            StyleDesignerUtil.copyAttr(sa, sa4Paint, BORDER_H_LINESTYLE);
            StyleDesignerUtil.copyAttr(sa, sa4Paint, BORDER_V_COLOR);
            StyleDesignerUtil.copyAttr(sa, sa4Paint, BORDER_V_PENSTYLE);
            StyleDesignerUtil.copyAttr(sa, sa4Paint, BORDER_V_LINESTYLE);
        }

        public Style getStyle()
        {
            // After a rebuild the dirty flag is cleared, so later calls reuse the cached Style
            // until sa4Paint changes again.
            if (sa4Paint.isDirty() || style == null)
            {
                style = Styles.getStyle(sa4Paint);
                sa4Paint.clearDirtyFlag();
            }
            return style;
        }

        public void setConstant(Position h, Position v)
        {
            HORIZONTAL = h;
            VERTICAL = v;
            // The indices follow the positions; for example, setConstant(BOTTOM, RIGHT) points
            // BORDER_H_* at the bottom slots and BORDER_V_* at the right slots, and sets DRAW_H to
            // 8 and DRAW_V to 4.
            BORDER_H_COLOR = ShareStyleAttributes.getBorderColorIndex(h);
            BORDER_H_PENSTYLE = ShareStyleAttributes.getBorderPenStyleIndex(h);
            BORDER_H_LINESTYLE = ShareStyleAttributes.getBorderLineStyleIndex(h);
            BORDER_V_COLOR = ShareStyleAttributes.getBorderColorIndex(v);
            BORDER_V_PENSTYLE = ShareStyleAttributes.getBorderPenStyleIndex(v);
            BORDER_V_LINESTYLE = ShareStyleAttributes.getBorderLineStyleIndex(v);
            DRAW_H = getDrawConstant(h);
            DRAW_V = getDrawConstant(v);
        }
        private int getDrawConstant(Position pos)
        {
            // Each position maps to a distinct power of two: LEFT 1, TOP 2, RIGHT 4, BOTTOM 8, and
            // the diagonals 16 and 32; any other position gives 0.
            if (Position.TOP.Equals(pos))
            {
                return 2;
            }
            if (Position.BOTTOM.Equals(pos))
            {
                return 8;
            }
            if (Position.LEFT.Equals(pos))
            {
                return 1;
            }
            if (Position.RIGHT.Equals(pos))
            {
                return 4;
            }

            if (Position.DIAGONALLEFT.Equals(pos))
            {
                return 16;
            }
            if (Position.DIAGONALRIGHT.Equals(pos))
            {
                return 32;
            }
            return 0;
        }
    }
}
