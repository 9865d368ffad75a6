/*
 * Checks whether a cell style has a background. draw returns early for a null style, in
 * black-and-white mode, or when hasBackground is true.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// 网格背景渲染器
    /// </summary>
    public class CellBackgroundRender : AbstractBasicRender
    {
        public override void draw(System.Drawing.Graphics g, System.Drawing.RectangleF clip, object obj, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            if (style == null)
                return;
            if (isBlackWhite())
                return;
            if (hasBackground(style))
                return;
        }

        /// <summary>
        /// A background counts when the pattern is not None and is either not Solid, or Solid with
        /// a background that differs from the null colour.
        /// </summary>
        private bool hasBackground(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            return !style.getPattern().Equals(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Pattern.None) && (!style.getPattern().Equals(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Pattern.Solid) || !style.getBackground().Equals(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getNullColor()));
        }
    }
}
