/*
 * Lays out the child cells of a TableCell painter. Each cell's bounds come from cumulative row
 * heights and column widths, with one unit left between neighbours for the grid line, and the cell
 * is then added to the painter for drawing. A cell covered by a merge block gets the bounds of the
 * whole block instead, computed with the same position helpers.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    /// <summary>
    /// 绘制合并单元格类
    /// </summary>
    public class TableCellView : BasicPainterView
    {
        /// <summary>
        /// Returns the one shared static instance rather than creating a new view; Paint keeps its
        /// working values in locals, not fields.
        /// </summary>
        public static BasicPainterView createPainterView()
        {
            return tableUI;
        }

        protected static TableCellView tableUI = new TableCellView();

        public override void Paint(System.Drawing.Graphics g, Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.IPainter painter, Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.PainterInfo graInfo)
        {
            base.Paint(g, painter, graInfo);
            Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.TableCell table = (Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.TableCell)painter;
            int colCount = table.getcolumnCount();
            int rowCount = table.getRowCount();
            float startX = 0f;
            float startY = 0f;
            float endX = 0f;
            float endY = 0f;
            if (table.isGrid())
            {
                endX = startX + table.getWidth() - 1;
                for (int i = 0; i < rowCount; i++)
                {
                    startY += table.getRowHeight(i) + 1;
                }
                startX = 0f;
                startY = 0f;
                endX = 0f;
                endY = 0f + table.getHeight() - 1;
                for (int i = 0; i < colCount; i++)
                {
                    startX += table.getColumnWidth(i) + 1;
                }
                
                Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.TableCell.Merges merges = table.getMerges();
                Color bcColor = table.GetBackGround();
                foreach (object obj in merges)
                {
                    Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.TableCell.MergeBlock merge = (Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.TableCell.MergeBlock)obj;
                    int startRow = merge.getRow();
                    int startCol = merge.getCol();
                    int endrow = merge.getRow2();
                    int endCol = merge.getCol2();
                    for (int row = startRow; row < endrow; row++)
                    {
                        startX = getColXPosition(table, startCol) + 1;
                        endY = getRowYPosition(table, row + 1);
                        endX = getColXPosition(table, endCol + 1) - 1;
                    }
                    for (int col = startCol; col < endCol; col++)
                    {
                        startX = getColXPosition(table, col + 1);
                        startY = getRowYPosition(table, startRow) + 1;
                        endY = getRowYPosition(table, endrow + 1) - 1;
                    }
                }
            }
            // Cell origins start at 1 so the grid line at 0 stays clear, and after each column or
            // row the position advances by its size plus 1. Example: with column widths 50 and 60,
            // column 1 starts at x = 52.
            float x = 1;
            float y = 1;
            for (int row = 0; row < rowCount; row++)
            {
                x = 1;
                float height = table.getRowHeight(row);
                for (int col = 0; col < colCount; col++)
                {
                    float width = table.getColumnWidth(col);
                    Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.IPainter cell = table.getCell(row, col);
                    // Empty slots get no bounds, but x still advances below, so later columns keep
                    // their positions.
                    if (cell != null)
                    {
                        Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.TableCell.MergeBlock merge = table.getMerge(row, col);
                        if (merge == null)
                        {
                            cell.setPainterBounds(x, y, width, height);
                        }
                        else
                        {
                            // Row2 and Col2 are treated as inclusive last indices, hence the +1 to
                            // reach the block's far edge. Example: widths 50 and 60 merged over
                            // columns 0–1 give startX 0 and endX 112, so the cell gets x 1 and
                            // width 111. That covers both columns and the line between them.
                            int startRow = merge.getRow();
                            int startCol = merge.getCol();
                            int endrow = merge.getRow2();
                            int endCol = merge.getCol2();
                            startX = getColXPosition(table, startCol);
                            startY = getRowYPosition(table, startRow);
                            endX = getColXPosition(table, endCol + 1);
                            endY = getRowYPosition(table, endrow + 1);
                            // The position helpers start from 0 rather than 1, so the 1-unit
                            // grid-line offset is added here and taken off the size.
                            cell.setPainterBounds(startX + 1, startY + 1, endX - startX - 1, endY - startY - 1);
                        }
                        painter.addPainter(cell);
                    }
                    x = x + table.getColumnWidth(col) + 1;
                }
                y = y + table.getRowHeight(row) + 1;
            }
        }
        /// <summary>
        /// Top edge of rowIndex: the sum of the heights of the rows above, each plus 1 for its grid
        /// line. rowIndex 0 gives 0.
        /// </summary>
        private float getRowYPosition(Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.TableCell table, int rowIndex)
        {
            float posY = 0f;
            for (int i = 0; i < rowIndex; i++)
            {
                posY += table.getRowHeight(i) + 1;
            }
            return posY;
        }

        /// <summary>
        /// Left edge of colIndex, computed the same way from column widths.
        /// </summary>
        private float getColXPosition(Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.TableCell table, int colIndex)
        {
            float posY = 0f;
            for (int i = 0; i < colIndex; i++)
            {
                posY += table.getColumnWidth(i) + 1;
            }
            return posY;
        }
    }
    
}
