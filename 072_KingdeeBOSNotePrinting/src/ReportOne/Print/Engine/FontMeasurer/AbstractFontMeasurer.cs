/*
 * Base for font measurers that look for a font fitting a rectangle; the subclasses shown return
 * null when none is found. Each subclass also keeps the StringFormat used while measuring.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer
{
    internal abstract class AbstractFontMeasurer
    {
        public abstract Font MeasureFont(string text, Font font, RectangleF rectangle);
        public static Font CreatePtFont(Font srcFont, float pt)
        {
            // Keeps the same family and style at the new size. This Font constructor takes the
            // size in points.
            return new Font(srcFont.FontFamily, pt, srcFont.Style);
        }

        public abstract StringFormat GetStringFormat();
        public abstract void SetStringFormat(StringFormat format);
    }
}
