using System;
using System.Collections;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz
{
    /// <summary>
    /// A cell of a layout grid. A cell without a value is a container: it holds the report objects
    /// placed in it (the template's cell children, loaded by LoadContainer and imported with the
    /// cell), laid out inside the cell's padding.
    /// </summary>
    [Serializable]
    public abstract class AbstractLayoutGridCell : AbstractCell, IContainer
    {
        private ArrayList _children;

        public void addChild(IReportObject child, string layoutParm)
        {
            getChildren().Add(child);
        }

        public bool isCanAddChild(Point ptAtThis)
        {
            return true;
        }

        public int getChildrenCount()
        {
            return _children == null ? 0 : _children.Count;
        }

        /// <summary>
        /// The live list of children, created on first use.
        /// </summary>
        public IList getChildren()
        {
            if (_children == null)
                _children = new ArrayList();
            return _children;
        }

        public void removeChild(IReportObject child)
        {
            getChildren().Remove(child);
        }

        public int getInsetsXLom()
        {
            Style style = GetStyle();
            return style != null ? style.getPadding().getLeft() : 0;
        }

        public int getInsetsYLom()
        {
            Style style = GetStyle();
            return style != null ? style.getPadding().getTop() : 0;
        }

        /// <summary>
        /// The inner size depends on the cell's place in the grid: the grid gives it
        /// (AbstractLayoutGrid.getSubContainerInsetsWidthLom/HeightLom).
        /// </summary>
        public int getInsetsWidthLom()
        {
            return 0;
        }

        public int getInsetsHeightLom()
        {
            return 0;
        }

        public void layout()
        {
        }

        public string getLayoutParm(Point ptAtThis)
        {
            return null;
        }
    }
}
