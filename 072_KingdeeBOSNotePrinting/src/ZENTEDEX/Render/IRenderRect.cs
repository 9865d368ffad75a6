using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// A render that draws an object into a rectangle with a cell style.
    /// </summary>
    public interface IRenderRect
    {
        void draw(Graphics graphics, RectangleF clip, object obj, Style.Style cellStyle);
    }
}
