/*
 * Declares the text drawing step of a painter. DrawText draws a string in an integer rectangle
 * with a Style, and targetObj carries an untyped extra argument.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    /// <summary>
    /// Draws the text of a painter.
    /// </summary>
    public interface IRender
    {
        void DrawText(Graphics g, Rectangle rect, string text, Style style, object targetObj);
    }
}
