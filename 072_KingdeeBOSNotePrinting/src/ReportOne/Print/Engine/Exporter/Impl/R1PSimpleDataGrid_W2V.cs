/*
 * Lays out a simple data grid's output cells on one Canvas. Rows are walked top to bottom and
 * columns left to right, with offsets kept in lom units and converted to print points when each
 * cell painter is placed. Each cell's style is first merged from its row, column and grid by
 * dealStyle. The cell is then exported by the container exporter if it has children, or by the
 * text exporter otherwise; both exporters are reused for every cell through SetNode.
 */
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    public class R1PSimpleDataGrid_W2V : AR1PNode_W2V
    {
        protected override IPainter CreateViewt(IPrintWidget node)
        {
            return new Canvas();
        }

        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
            // Both exporters come from the parent exporter's registry. The container exporter also
            // receives the parent exporter before use.
            StringNode_W2V exporter_l = getExporter().GetTranslater<StringNode_W2V>("Text");
            ContainerNode_W2V exporter_c = getExporter().GetTranslater<ContainerNode_W2V>("Container");
            exporter_c.SetExporter(getExporter());

            PWSimpleDataGrid dataGrid = (PWSimpleDataGrid)widget;
            //上方留白量
            int topSpace = dataGrid.getExtProps().getInt("sinkToBottom", -1); ;

            // topSpace comes from the grid's sinkToBottom extended property, or -1 when absent. It
            // is added once, before the first row flagged sinkToBottom, and then reset to -1.
            // Example: topSpace 80 with rows 3 and 5 flagged moves rows 3 onward down by 80.
            Canvas canvas = (Canvas)view;
            int cellOffsetX = 0, cellOffsetY = 0;

            for (int row = 0, rowCount_ = dataGrid.getOutputRows().Count; row < rowCount_; row++)
            {
                AbstractPWSimpleDataGridRow pwRow = (AbstractPWSimpleDataGridRow)dataGrid.getOutputRows()[row];

                if (topSpace > 0 && pwRow.getExtProps().getBoolean("sinkToBottom", false))
                {
                    cellOffsetY += topSpace;
                    topSpace = -1;
                }
                IList pwCols = (IList)dataGrid.getOutputColumns();
                cellOffsetX = 0;
                for (int col = 0, colCount_ = pwCols.Count; col < colCount_; col++)
                {
                    PWSimpleDataGridColumn pwCol = (PWSimpleDataGridColumn)pwCols[col];

                    PWSimpleDataGridCell pwCell = (PWSimpleDataGridCell)pwRow.getCell((int)col);
                    if (pwCell != null && pwCol.IsPrintable)
                    {
                        dealStyle(dataGrid, pwRow, pwCol, pwCell, row, col);
                        IPainter cellPainter;
                        if (pwCell.HasChildren())
                        {
                            exporter_c.SetNode(pwCell);
                            cellPainter = exporter_c.Exporting();
                        }
                        else
                        {
                            exporter_l.SetNode(pwCell);
                            cellPainter = exporter_l.Exporting();

                            // Leaf text cells keep currency column support on unless their
                            // currencyColumn extended property is false.
                            if ((cellPainter) is R1PLabelCell)
                            {
                                ((R1PLabelCell)cellPainter).setCurrencyColumnSupport(pwCell.getExtProps().getBoolean("currencyColumn", true));
                            }
                        }
                        cellPainter.setPainterLocation((float)KDPrinterUtils.lomToPrintPoint(cellOffsetX), (float)KDPrinterUtils.lomToPrintPoint(cellOffsetY));
                        canvas.addPainter(cellPainter);
                    }
                    // A null cell in a printable column paints nothing but still advances X, which
                    // keeps later cells aligned. Non-printable columns neither paint nor advance.
                    if (pwCol.IsPrintable)
                    {
                        cellOffsetX += pwCol.getWidth();
                    }
                }
                cellOffsetY += pwRow.getHeight();
            }

            // Canvas size is the total printable width by the accumulated height, converted to
            // print points plus one on each axis. Example: columns 100 and 150 wide with two rows
            // 50 high give 250 by 100 lom before conversion.
            canvas.setPainterSize((float)KDPrinterUtils.lomToPrintPoint(cellOffsetX) + 1, (float)KDPrinterUtils.lomToPrintPoint(cellOffsetY) + 1);
        }

        /// <summary>
        /// A cell is a tail column when no later printable column in its row holds a cell. It is a
        /// tail row when no later row holds a cell in the same column, printable or not. Styles
        /// merge in the order row, column, grid. Example: a first-column cell with a printable
        /// neighbour gets 0x1311, a first-row cell with rows below gets 0x1113, and the grid merge
        /// receives both OR-ed, 0x1313.
        /// </summary>
        private static void dealStyle(PWSimpleDataGrid dataGrid, AbstractPWSimpleDataGridRow currentRow, PWSimpleDataGridColumn currentCol, PWSimpleDataGridCell currentCell, int rowIdx, int colIdx)
        {
            bool isTailCol_ = true;
            for (int i = colIdx + 1, iLen_ = dataGrid.getOutputColumns().Count; i < iLen_; i++)
            { //look to the right side

                if (currentRow.getCell(i) != null && dataGrid.getOutputColumn(i).IsPrintable)
                {
                    isTailCol_ = false;
                    break;
                }
            }

            int relHPos_;//判断处在表格行的位置：开头、结尾、中间
            if (colIdx == 0)//if it's the first column
            {
                relHPos_ = isTailCol_ ? 0x1111 : 0x1311;
            }
            else
            {
                relHPos_ = isTailCol_ ? 0x3111 : 0x3311;
            }


            bool isTailRow_ = true;
            for (int i = rowIdx + 1, iLen_ = dataGrid.getOutputRows().Count; i < iLen_; i++)
            { //look to the bottom side

                if (dataGrid.getOutputRow(i).getCell(colIdx) != null)
                {
                    isTailRow_ = false;
                    break;
                }
            }
            int relVPos_;
            if (rowIdx == 0)
            {
                relVPos_ = isTailRow_ ? 0x1111 : 0x1113;
            }
            else
            {
                relVPos_ = isTailRow_ ? 0x1131 : 0x1133;
            }

            StyleAccess cellStyle = currentCell.getStyleAccess();
            cellStyle.merge(currentRow.getStyleAccess(), relHPos_);
            cellStyle.merge(currentCol.getStyleAccess(), relVPos_);
            cellStyle.merge(dataGrid.getStyleAccess(), relVPos_ | relHPos_);
        }
    }

}
