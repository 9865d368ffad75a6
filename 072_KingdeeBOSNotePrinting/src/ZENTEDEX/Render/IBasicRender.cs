using System;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// A cell render that can tell the size its content prefers (0 when it has no preference).
    /// </summary>
    public interface IBasicRender
    {
        float getPreferredHeight(Graphics g, RectangleF clip, String text, Style.Style style, Object extObj);

        float getPreferredWidth(Graphics g, RectangleF clip, String text, Style.Style style, Object extObj);
    }
}
