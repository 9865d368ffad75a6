using System.Collections;
using System.Drawing;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// How a print job divides one page that is larger than the paper into pages within the page
    /// bounds.
    /// </summary>
    public interface IDividePolicy
    {
        IList dividePage(RectangleF pageBounds, Page page);
    }
}
