/*
 * Lays out a layout grid's printable cells on a Canvas painter in row and column order, tracking
 * running X and Y offsets. Before each cell is exported, dealStyle merges the row, column and grid
 * styles into it. Cells with children go through the shared "Container" translater and the rest
 * through the "Text" translater, and each result is placed at the current offset. The canvas is
 * finally sized to the covered area plus one point.
 */
using System.Collections;

using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{ 
    public class R1PLayoutGrid_W2V : AR1PNode_W2V
    {
        protected override IPainter CreateViewt(IPrintWidget node)
        {
            return new Canvas();
        }

        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
            // Translaters are fetched once and reused. Each cell calls SetNode and then Exporting
            // before the next cell replaces the node.
            StringNode_W2V stringNode = (StringNode_W2V)getExporter().GetTranslater<StringNode_W2V>("Text");
            ContainerNode_W2V conNode = (ContainerNode_W2V)getExporter()
                          .GetTranslater<ContainerNode_W2V>("Container");
            conNode.SetExporter(getExporter());

            PWLayoutGrid dataGrid = ((PWLayoutGrid)widget);
            Canvas panel = (Canvas)view;
            int nextX = 0;
            int nextY = 0;
            for (int rowIdx = 0, rowCount = dataGrid.getOutputRows().Count;
                rowIdx < rowCount;
                rowIdx++)
            {
                PWLayoutGridRow row = (PWLayoutGridRow)(dataGrid.getOutputRows()[rowIdx]);
                IList cols = dataGrid.getOutputColumns();

                // nextX restarts at each row, so after the loop it holds the width of the last
                // row.
                nextX = 0;
                for (int colIdx = 0, colCount = cols.Count;
                    colIdx < colCount;
                    colIdx++)
                {
                    PWLayoutGridColumn col = (PWLayoutGridColumn)cols[colIdx];
                    PWLayoutGridCell cell = (PWLayoutGridCell)row.getCell(colIdx);
                    // A null cell or a non-printable column produces no painter.
                    if (cell != null && col.IsPrintable)
                    {
                        dealStyle(dataGrid, row, col, cell, rowIdx, colIdx);

                        IPainter childView;
                        //S_1新增子节点处理,添加匿名容器
                        if (cell.HasChildren())
                        {
                            // The adjust-height flag is passed on only when the cell's single
                            // child is a PWText. Cells with several children, or a non-text child,
                            // are exported unchanged.
                            if (cell.IsUseAdjustHeightRender())
                            {
                                IList childNodes = cell.GetChildren();
                                if (childNodes.Count == 1 && childNodes[0] is PWText)
                                {
                                    (childNodes[0] as PWText).IsAdjustHeight = cell.IsUseAdjustHeightRender();
                                }
                            }
                            conNode.SetNode(cell);
                            childView = conNode.Exporting();
                        }
                        else
                        {
                            stringNode.SetNode(cell);
                            childView = stringNode.Exporting();
                            if (childView is R1PLabelCell)
                            {
                                ((R1PLabelCell)childView).setCurrencyColumnSupport(cell.getExtProps().getBoolean("currencyColumn", true));    // 本位币列支持分隔符换行
                            }
                        }
                        // Both branches are placed at the same running offset, converted from
                        // layout units with lomToPrintPoint.
                        childView.setPainterLocation((float)KDPrinterUtils.lomToPrintPoint(nextX), (float)KDPrinterUtils.lomToPrintPoint(nextY));
                        panel.addPainter(childView);
                    }
                    // Printable columns advance the offset even when their cell is null.
                    if (col.IsPrintable)
                    {
                        nextX += col.getWidth();
                    }
                }
                nextY += row.getHeight();
            }
            panel.setPainterSize((float)KDPrinterUtils.lomToPrintPoint(nextX) + 1,
                                (float)KDPrinterUtils.lomToPrintPoint(nextY) + 1);
        }

        /// <summary>
        /// Same style merge rule as the data grid: condition1 depends on first and last column
        /// position, condition2 on first and last row position.
        /// </summary>
        private static void dealStyle(PWLayoutGrid layoutGrid, PWLayoutGridRow currentRow,
            PWLayoutGridColumn currentCol, PWLayoutGridCell currentCell, int rowIdx, int colIdx)
        {
            bool curColLast = true;
            for (int i = colIdx + 1, count = layoutGrid.getOutputColumns().Count;
                i < count;
                i++)
            {
                // Only later columns that are printable and hold a cell in this row stop the cell
                // from counting as last.
                if (currentRow.getCell(i) != null
                    && layoutGrid.getOutputColumn(i).IsPrintable)
                {
                    curColLast = false;
                    break;
                }
            }
            int condition1;
            if (colIdx == 0)
            {
                condition1 = curColLast ? 0x1111
                        : 0x1311;
            }
            else
            {
                condition1 = curColLast ? 0x3111
                        : 0x3311;
            }

            bool curRowLast = true;
            for (int i = rowIdx + 1, count = layoutGrid.getOutputRows().Count;
                i < count;
                i++)
            {
                // Printability is not checked for later rows; any non-null cell in this column is
                // enough.
                if (layoutGrid.getOutputRow(i).getCell(colIdx) != null)
                {
                    curRowLast = false;
                    break;
                }
            }
            int condition2;
            if (rowIdx == 0)
            {
                condition2 = curRowLast ? 0x1111
                        : 0x1113;
            }
            else
            {
                condition2 = curRowLast ? 0x1131
                        : 0x1133;
            }

            // Merged in the order row, column, grid, and the grid merge ORs both conditions.
            StyleAccess sa = currentCell.getStyleAccess();
            sa.merge(currentRow.getStyleAccess(), condition1);
            sa.merge(currentCol.getStyleAccess(), condition2);
            sa.merge(layoutGrid.getStyleAccess(), condition2 | condition1);
        }
    }
}
