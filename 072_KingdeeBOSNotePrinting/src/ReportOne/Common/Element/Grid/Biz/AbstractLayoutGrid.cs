using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz
{
    /// <summary>
    /// A layout grid: a fixed grid of cells, each holding one bound field or text, or (a cell
    /// without a value) report objects placed in it: its cells are its sub-containers.
    /// </summary>
    [Serializable]
    public abstract class AbstractLayoutGrid : AbstractGrid, ICompositeContainer
    {
        public IContainer[] getSubContainers()
        {
            return (IContainer[])getCellsList().ToArray(typeof(IContainer));
        }

        public void addChild(IContainer subElement, IReportObject child)
        {
            if (!(subElement is AbstractCell))
            {
                throw new ArgumentException("SubElement must be Cell");
            }
            subElement.addChild(child, null);
            child.setParent(makeElementPath((AbstractCell)subElement));
        }

        public void removeChild(IContainer subElement, IReportObject child)
        {
            subElement.removeChild(child);
            child.setParent(null);
        }

        /// <summary>
        /// The cell's (or its merge block's) width less its left and right padding; the padding
        /// is kept when the template docks controls to fill the whole cell.
        /// </summary>
        public int getSubContainerInsetsWidthLom(IContainer subElement)
        {
            AbstractCell cell = (AbstractCell)subElement;
            MergeBlock mb = cell.getMergeBlock();
            int widthLom = mb != null ? mb.getBlockWidthLom(this) : getColumn(getIndexOfCell(cell).Y).getWidthLom();
            Style style = cell.GetStyle();
            if (style != null && !DesignerConfig.ControlDockFill(cell.DBTemplateId))
                return widthLom - style.getPadding().getLeft() - style.getPadding().getRight();
            return widthLom;
        }

        public int getSubContainerInsetsHeightLom(IContainer subElement)
        {
            AbstractCell cell = (AbstractCell)subElement;
            MergeBlock mb = cell.getMergeBlock();
            int heightLom = mb != null ? mb.getBlockHeightLom(this) : getRow(getIndexOfCell(cell).X).getHeightLom();
            Style style = cell.GetStyle();
            if (style != null && !DesignerConfig.ControlDockFill(cell.DBTemplateId))
                return heightLom - style.getPadding().getTop() - style.getPadding().getBottom();
            return heightLom;
        }

        /// <summary>
        /// Children set to fill are stretched to their cell before nested containers lay out.
        /// </summary>
        public void layoutAllSubContainer()
        {
            foreach (IContainer container in getSubContainers())
            {
                if (container.getChildrenCount() <= 0)
                    continue;
                foreach (IReportObject reportObj in container.getChildren())
                {
                    if (reportObj.isHorizontalFill())
                    {
                        reportObj.setXLom(0);
                        reportObj.setWidthLom(getSubContainerInsetsWidthLom(container));
                    }
                    if (reportObj.isVerticalFill())
                    {
                        reportObj.setYLom(0);
                        reportObj.setHeightLom(getSubContainerInsetsHeightLom(container));
                    }
                    if (reportObj is IContainer)
                        ((IContainer)reportObj).layout();
                    else if (reportObj is ICompositeContainer)
                        ((ICompositeContainer)reportObj).layoutAllSubContainer();
                }
            }
        }

        /// <summary>
        /// A row may shrink down to the lowest child bottom of its cells (a merge block measured
        /// at its first cell); with no cells, its whole height.
        /// </summary>
        protected override int getRowChildrenMinRemain(int rowIdx)
        {
            int minRemain = int.MaxValue;
            for (int j = 0; j < getColumnsCount(); j++)
            {
                IContainer cell = SubContainerAt(rowIdx, j);
                if (cell == null)
                    continue;
                int remain = getSubContainerInsetsHeightLom(cell) - ContainerUtil.searchChildrenMaxBottom(cell);
                if (remain < minRemain)
                    minRemain = remain;
            }
            return minRemain == int.MaxValue ? getRow(rowIdx).getHeightLom() : minRemain;
        }

        /// <summary>
        /// Same as for rows, with the rightmost child edge of the column's cells.
        /// </summary>
        protected override int getColumnChildrenMinRemain(int colIdx)
        {
            int minRemain = int.MaxValue;
            for (int i = 0; i < getRowsCount(); i++)
            {
                IContainer cell = SubContainerAt(i, colIdx);
                if (cell == null)
                    continue;
                int remain = getSubContainerInsetsWidthLom(cell) - ContainerUtil.searchChildrenMaxRight(cell);
                if (remain < minRemain)
                    minRemain = remain;
            }
            return minRemain == int.MaxValue ? getColumn(colIdx).getWidthLom() : minRemain;
        }

        private IContainer SubContainerAt(int row, int col)
        {
            AbstractCell cell = getCell(row, col);
            if (cell == null)
                return null;
            MergeBlock mb = cell.getMergeBlock();
            if (mb != null && !mb.isFirstCell(row, col))
                cell = getCell(mb.getTop(), mb.getLeft());
            return cell as IContainer;
        }
    }
}
