using System.Collections;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element
{
    /// <summary>
    /// An element that holds child report objects and lays them out inside its insets (lom units).
    /// Every container is an element (pages, cells, loop areas), so it stands where an IElement is asked for.
    /// </summary>
    public interface IContainer : IElement
    {
        void addChild(IReportObject child, string layoutParm);
        IList getChildren();
        int getChildrenCount();
        int getInsetsHeightLom();
        int getInsetsWidthLom();
        int getInsetsXLom();
        int getInsetsYLom();
        string getLayoutParm(Point ptAtThis);
        bool isCanAddChild(Point ptAtThis);
        void layout();
        void removeChild(IReportObject child);
    }
}
