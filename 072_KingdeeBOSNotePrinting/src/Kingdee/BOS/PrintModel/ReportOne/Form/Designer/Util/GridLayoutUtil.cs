/*
 * Resizes a grid's columns to a new total width or its rows to a new total height. The first two
 * methods copy each column's width (or row's height) and its priority into an XYGrid, call its
 * layout with the target size, and write the computed sizes back. layoutPrintGridHeight works
 * differently: it splits the height difference evenly across rows and counts the detail row's
 * extra drawings. A grid with no rows or no columns is left unchanged.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.XYGrid;

namespace Kingdee.BOS.PrintModel.ReportOne.Form.Designer.Util
{
    public class GridLayoutUtil
    {

        //根据row的Ywx做cell的layout
        public static void layoutWidth(AbstractGrid grid, int newW)
        {
            if (grid.getRowsCount() > 0 && grid.getColumnsCount() > 0)
            {
                XYGrid xyGrid = new XYGrid(grid.getRowsCount(), grid.getColumnsCount());

                // Each column's current width becomes the preferred size and getPriX becomes the
                // level, so the XYGrid can distribute the new width by priority.
                for (int i = grid.getColumnsCount() - 1; i >= 0; i--)
                {
                    XYInfo xyInfo = xyGrid.colXYInfo(i);
                    AbstractColumn col = grid.getColumn(i);
                    xyInfo.setPrefCxy(col.getWidthLom());
                    xyInfo.setLevel(col.getPriX());
                }

                // Only column infos were filled, so 0 is passed for the height argument.
                xyGrid.layout(newW, 0);

                for (int i = grid.getColumnsCount() - 1; i >= 0; i--)
                {
                    XYInfo xyInfo = xyGrid.colXYInfo(i);
                    AbstractColumn col = grid.getColumn(i);
                    // The width that the layout computed replaces the column's stored width.
                    col.setWidthLom(xyInfo.getCxy());
                }
            }
        }

        //根据column的Xwx做cell的layout
        public static void layoutHeight(AbstractGrid grid, int newH)
        {
            if (grid.getRowsCount() > 0 && grid.getColumnsCount() > 0)
            {
                XYGrid xyGrid = new XYGrid(grid.getRowsCount(), grid.getColumnsCount());

                for (int i = grid.getRowsCount() - 1; i >= 0; i--)
                {
                    XYInfo xyInfo = xyGrid.rowXYInfo(i);
                    AbstractRow row = grid.getRow(i);
                    xyInfo.setPrefCxy(row.getHeightLom());
                    xyInfo.setLevel(row.getPriY());
                }

                xyGrid.layout(0, newH);

                for (int i = grid.getRowsCount() - 1; i >= 0; i--)
                {
                    XYInfo xyInfo = xyGrid.rowXYInfo(i);
                    AbstractRow row = grid.getRow(i);
                    row.setHeightLom(xyInfo.getCxy());
                }
            }
        }


        //打印模板表格高度调整
        public static void layoutPrintGridHeight(AbstractGrid grid, int newH)
        {
            if (grid.getRowsCount() > 0 && grid.getColumnsCount() > 0)
            {
                // A negative difference shrinks the rows instead of growing them.
                int heightDiff = newH - grid.getHeightLom();
                AbstractDetailRow detailRow = null;
                // The loop keeps the last detail row it finds. If the grid has none, null is
                // passed to getRowDrawingTimes.
                for (int i = 0; i < grid.getRowsCount(); i++)
                {
                    if (grid.getRow(i) is AbstractDetailRow)
                    {

                        detailRow = (AbstractDetailRow)grid.getRow(i);
                    }
                }
                // addCount is the number of drawings beyond the first one. The divisor below
                // treats each repeat as an additional row.
                int addCount = grid.getRowDrawingTimes(detailRow) - 1;

                // Integer division drops the remainder. For example, a difference of 100 with 4
                // rows and a detail row drawn 3 times gives 100 / (4 + 2) = 16, and 4 units are
                // lost.
                int avHeight = heightDiff / (grid.getRowsCount()+ addCount);
                for (int i = 0; i < grid.getRowsCount(); i++)
                {
                    // Every row, including the detail row, gets the same share added once.
                    grid.getRow(i).setHeightLom(grid.getRow(i).getHeightLom() + avHeight);
                }
            }
        }

    }

}
