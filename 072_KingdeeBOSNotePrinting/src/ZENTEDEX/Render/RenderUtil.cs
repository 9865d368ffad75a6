/*
 * Turns a Style's wrap and alignment settings into a new StringFormat for DrawString;
 * SimpleTextRender and TextRender both build their formats here.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// @since 2.1.30
    /// </summary>
    public class RenderUtil
    {
        public static StringFormat GetStringFormat(Style.Style style)
        {
            StringFormat format = new StringFormat();
            // NoWrap is set only when wrapping is off; TextRender later overwrites FormatFlags for
            // its wrap and shrink cases.
            if (!style.isWrapText())
            {
                format.FormatFlags = StringFormatFlags.NoWrap;
            }

            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment align = style.getHorizontalAlign();
            // StringAlignment has only Near, Center and Far, so LEFT, JUSTIFY and DISTRIBUTED all
            // draw from the near edge. NORMAL falls to the else branch and is drawn at the far
            // edge like RIGHT.
            if (align == Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.LEFT || align == Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.JUSTIFY || align == Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.DISTRIBUTED)
            {
                format.Alignment = StringAlignment.Near;
            }
            else if (align == Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.CENTER)
            {
                format.Alignment = StringAlignment.Center;
            }
            else
            {
                format.Alignment = StringAlignment.Far;
            }

            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment valign = style.getVerticalAlign();
            // Any vertical value other than TOP or MIDDLE aligns to the bottom.
            if (valign == Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment.TOP)
                format.LineAlignment = StringAlignment.Near;
            else if (valign == Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment.MIDDLE)
                format.LineAlignment = StringAlignment.Center;
            else
                format.LineAlignment = StringAlignment.Far;
            return format;
        }
    }
}
