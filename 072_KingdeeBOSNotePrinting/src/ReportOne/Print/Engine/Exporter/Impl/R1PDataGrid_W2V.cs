/*
 * Lays out a data grid's output rows and columns on one Canvas painter. Each printable cell is
 * exported through the exporter's shared "Text" or "Container" translater, and the resulting
 * painter is placed at the running row and column offset. Before a cell is exported, dealStyle
 * merges the row, column and grid styles into the cell's style. Cells with a divide count are
 * split into equal-width single-character sub-cells, which can carry bold split lines. The canvas
 * is then sized to the width and height it has covered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Util;
using System.Linq;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    public class R1PDataGrid_W2V : AR1PNode_W2V
    {
        /// <summary>
        /// Parses each entry of the split bold line list; an entry that is not an integer throws,
        /// and GetSplitBoldLines catches and logs that.
        /// </summary>
        private static Converter<string, int> _converter = (s => {
            return int.Parse(s);
        });

        protected override IPainter CreateViewt(IPrintWidget node) 
        {
            return new Canvas();
        }

        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
            // Both translaters are fetched once and reused for every cell. Each use is SetNode
            // followed by Exporting, so the painter returned by one cell is taken before the next
            // SetNode.
            StringNode_W2V stringNode = (StringNode_W2V)getExporter().GetTranslater<StringNode_W2V>("Text");
            ContainerNode_W2V conNode = (ContainerNode_W2V)getExporter()
                          .GetTranslater<ContainerNode_W2V>("Container");
            conNode.SetExporter(getExporter());

            PWDataGrid dataGrid = ((PWDataGrid)widget);

            // A positive value from the grid's ext props is an extra vertical gap. The default of
            // -1 means no gap.
            int rowIncrement = dataGrid.getExtProps().getInt("sinkToBottom", -1);

            Canvas panel = (Canvas)view;
            // Running offsets stay in layout units and are converted with lomToPrintPoint only
            // when a painter is placed or the canvas is sized.
            int nextX = 0;
            int nextY = 0;
            for (int rowIdx = 0, rowCount = dataGrid.getOutputRows().Count;
                rowIdx < rowCount;
                rowIdx++)
            {
                AbstractPWDataGridRow row = (AbstractPWDataGridRow)(dataGrid
                        .getOutputRows()[rowIdx]);

                // Only the first row flagged sinkToBottom is pushed down. Resetting rowIncrement
                // to -1 stops later flagged rows from adding the gap again.
                if (rowIncrement > 0
                        && row.getExtProps().getBoolean("sinkToBottom", false))
                {
                    nextY += rowIncrement;
                    rowIncrement = -1;
                }

                IList cols = dataGrid.getOutputColumns();

                // Each row starts again at the left edge, so nextX after the loop is the width of
                // the last row.
                nextX = 0;
                for (int colIdx = 0, colCount = cols.Count;
                    colIdx < colCount;
                    colIdx++)
                {
                    PWDataGridColumn col = (PWDataGridColumn)cols[colIdx];
                    PWDataGridCell cell = (PWDataGridCell)row.getCell(colIdx);
                    // A null cell or a non-printable column produces no painter. The style merge
                    // runs only for cells that are drawn.
                    if (cell != null && col.IsPrintable)
                    {
                        dealStyle(dataGrid, row, col, cell, rowIdx, colIdx);

                        IPainter childView;
                        //S_1新增子节点处理,添加匿名容器
                        if (cell.HasChildren())
                        {
                            conNode.SetNode(cell);
                            childView = conNode.Exporting();
                            childView.setPainterLocation((float)KDPrinterUtils.lomToPrintPoint(nextX), (float)KDPrinterUtils.lomToPrintPoint(nextY));
                            panel.addPainter(childView);
                        }
                        else if(cell.GetDivideCharNums() > 0)
                        {
                            bool isSplitBold = IsSplitBold(cell);//拆分加粗
                            // Bold lines are drawn on the left of a slot when the cell has a left
                            // border, otherwise on the right.
                            bool isLeftBold = isSplitBold ? IsLeftBold(cell.Style) : false;//左侧划线加粗
                            int[] newBoldLines = isSplitBold ? GetSplitBoldLines(cell) : null;
                            int newBoldSize = isSplitBold ? GetSplitBoldSize(cell) : 0;
                            int divideNums = cell.GetDivideCharNums();
                            var text = cell.getOutputText();
                            if (text is null) text = "";

                            //最后一次处理
                            if (text != "" && !cell.IsShowFirstZero && cell.getOutputValue() != null && Kingdee.BOS.NotePrinting.Ctrl.Common.Util.StringUtil.IsLessThan1(cell.getOutputValue().ToString()))
                            {
                                //小于1后删除前面的0
                                string[] text_arr = text.Replace(",", "").Split('.');
                                // Example for a cell that hides the first zero: "0.05" splits into
                                // "0" and "05", which become "" and "5", so the text is "5".
                                if (text_arr != null && text_arr.Count() == 2)
                                {
                                    text = text_arr[0].TrimEnd(new char[] { '0' }) + text_arr[1].TrimStart(new char[] { '0' });//全删除首0舍弃后面的零数值没有发生变化所以不会影响
                                }
                            }
                            // Separators never get a slot of their own. For example, "1,234.50"
                            // becomes "123450".
                            text = text.Replace(",", "").Replace(".", "");

                            int charLength = text.ToCharArray() == null ? 0 : text.ToCharArray().Count();
                            char[] chars = text.ToCharArray();
                            // Integer division drops any remainder. A width of 100 split into 3
                            // slots gives 33 per slot and leaves 1 unit unused.
                            int averageWidth = cell.Rectangle.Width / divideNums;
                            // Digits are right-aligned into the slots. "123450" in 8 slots leaves
                            // slots 0 and 1 empty and puts '1' in slot 2 through '0' in slot 7.
                            for (int a = 0; a < divideNums; a++)
                            {
                                // Each slot works on a copy of the cell with an ID made unique by
                                // the slot index, so the original cell stays unchanged.
                                PWDataGridCell subCell = (PWDataGridCell)cell.Copy();
                                subCell.ID = cell.ID + "_splitcell" + a.ToString();
                                var charValue = string.Empty;
                                //字符串长度小于平分数
                                if (chars.Count() < divideNums)
                                {
                                    //拆分数小于总数
                                    if ((divideNums - a) <= charLength)
                                    {
                                        // When there are fewer characters than slots, slot a is
                                        // filled only once divideNums - a is no more than
                                        // charLength. With 6 characters and 8 slots, slot 2 takes
                                        // chars[0].
                                        charValue = chars[charLength - (divideNums - a)].ToString();
                                    }
                                }
                                else
                                {
                                    // When there are at least as many characters as slots, only
                                    // the last divideNums characters are kept. With 6 characters
                                    // and 4 slots, slot a takes chars[2 + a].
                                    charValue = chars[charLength - divideNums + a].ToString();
                                }
                                subCell.setCellValue(new Widget.Datagrid.CellValue.CellValueText(charValue));
                                subCell.setOutputText(charValue);
                                subCell.setOutputValue(charValue);
                                // The rectangle keeps the original cell location and only narrows
                                // the width. The slot's horizontal position comes from
                                // setPainterLocation below.
                                subCell.Rectangle = new System.Drawing.Rectangle(cell.Rectangle.Location, new System.Drawing.Size(averageWidth, cell.Rectangle.Height));
                                stringNode.SetNode(subCell);
                                childView = stringNode.Exporting();
                                if (childView is R1PLabelCell)
                                {
                                    ((R1PLabelCell)childView).setCurrencyColumnSupport(cell.getExtProps().getBoolean("currencyColumn", true));    // 本位币列支持分隔符换行
                                }
                                // Slot a starts averageWidth * a units to the right of the cell's
                                // column offset.
                                childView.setPainterLocation((float)KDPrinterUtils.lomToPrintPoint(nextX + averageWidth * a), (float)KDPrinterUtils.lomToPrintPoint(nextY));
                                #region 拆分加粗粗
                                if (isSplitBold)
                                {
                                    var labelCell = childView as R1PLabelCell;
                                    if (labelCell != null)
                                    {
                                        if (isLeftBold)
                                        {
                                            // SplitBoldLines numbers are read as left borders
                                            // here. With lines "3,6", slots 3 and 6 get a bold
                                            // left line, and slot 0 is never marked.
                                            if (newBoldLines != null && newBoldLines.Contains(a) && a != 0)
                                            {
                                                labelCell.IsBold = true;
                                                labelCell.IsLeftBold = true;
                                                labelCell.SplitBoldSize = newBoldSize;
                                            }
                                        }
                                        else
                                        { //右侧
                                            // On the right side, line n marks slot n - 1. With
                                            // "3,6", slots 2 and 5 get a bold right line.
                                            if (newBoldLines != null && newBoldLines.Contains(a + 1))
                                            {
                                                labelCell.IsBold = true;
                                                labelCell.IsLeftBold = false;
                                                labelCell.SplitBoldSize = newBoldSize;
                                            }
                                        }
                                    }
                                }
                                #endregion
                                panel.addPainter(childView);
                            }
                        }
                        else
                        {
                            stringNode.SetNode(cell);
                            childView = stringNode.Exporting();
                            if (childView is R1PLabelCell)
                            {
                                ((R1PLabelCell)childView).setCurrencyColumnSupport(cell.getExtProps().getBoolean("currencyColumn", true));    // 本位币列支持分隔符换行
                            }
                            childView.setPainterLocation((float)KDPrinterUtils.lomToPrintPoint(nextX), (float)KDPrinterUtils.lomToPrintPoint(nextY));
                            panel.addPainter(childView);
                        }
                    }
                    // The offset advances for every printable column, even when the cell is null,
                    // so empty cells still take their width. Non-printable columns take no width.
                    if (col.IsPrintable)
                    {
                        nextX += col.getWidth();
                    }
                }
                nextY += row.getHeight();
            }
            // One point is added in each direction beyond the covered area. With no rows, the
            // canvas is 1 by 1.
            panel.setPainterSize((float)KDPrinterUtils.lomToPrintPoint(nextX) + 1,
                                (float)KDPrinterUtils.lomToPrintPoint(nextY) + 1);
        }

        /// <summary>
        /// Picks merge conditions from where the cell sits among the cells that are actually
        /// present, not from the raw grid position.
        /// </summary>
        private static void dealStyle(PWDataGrid dataGrid, AbstractPWDataGridRow currentRow,
            PWDataGridColumn currentCol, PWDataGridCell currentCell, int rowIdx, int colIdx)
        {
            // The cell counts as last in its row when no later printable column has a cell in this
            // row.
            bool curColLast = true;
            for (int i = colIdx + 1, count = dataGrid.getOutputColumns().Count;
                i < count;
                i++)
            {
                if (currentRow.getCell(i) != null
                    && dataGrid.getOutputColumn(i).IsPrintable)
                {
                    curColLast = false;
                    break;
                }
            }
            int condition1;
            // condition1 is one of four constants, chosen by whether the cell is in column 0 and
            // whether it is last in its row.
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

            // The cell counts as last in its column when no later row has a cell at this index.
            // Printability is not checked here.
            bool curRowLast = true;
            for (int i = rowIdx + 1, count = dataGrid.getOutputRows().Count;
                i < count;
                i++)
            {
                if (dataGrid.getOutputRow(i).getCell(colIdx) != null)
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

            // Row, column and grid styles are merged into the cell in that order, and the grid
            // merge uses both conditions ORed together.
            StyleAccess sa = currentCell.getStyleAccess();
            sa.merge(currentRow.getStyleAccess(), condition1);
            sa.merge(currentCol.getStyleAccess(), condition2);
            sa.merge(dataGrid.getStyleAccess(), condition2 | condition1);
        }

        /// <summary>
        /// 处理拆分加粗
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private bool IsSplitBold(PWDataGridCell cell)
        {
            // True only when the cell has a divide model whose IsBoldSplitLine is set.
            if (cell != null)
            {
                DivideModel model = cell.getDivideModel();
                if (model != null && model.IsBoldSplitLine)//拆分加粗
                    return true;
            }
            return false;
        }
        private bool IsLeftBold(Style style)
        {
            // Any left border other than NULL_LINE counts as a left border.
            LineStyle leftLine = style.getBorderLineStyle(Position.LEFT);
            if (leftLine != null && leftLine != LineStyle.NULL_LINE)
            {
                return true;
            }
            return false;
        }
        private int[] GetSplitBoldLines(PWDataGridCell cell) {
            string splitBoldLineStr = string.Empty;
            {
                if (cell != null)
                {
                    DivideModel model = cell.getDivideModel();
                    if (model != null && model.IsBoldSplitLine)//拆分加粗
                        splitBoldLineStr = model.SplitBoldLines;
                }
            }
            if (!string.IsNullOrWhiteSpace(splitBoldLineStr))
            {
                try
                {
                    // A full-width comma is normalised first, so "3，6" and "3,6" both parse to [3,
                    // 6].
                    splitBoldLineStr = splitBoldLineStr.Replace("，", ",");
                    string[] splitBoldLineValues = splitBoldLineStr.Split(',');
                    return Array.ConvertAll<string, int>(splitBoldLineValues, _converter);
                }
                catch (Exception e)
                {
                    // A non-integer entry lands here, and null is returned, so no slot is bolded.
                    Log.Logger.Error("NotePrinting", "GetSplitBoldLines", e);
                }
            }
            return null;
        }
        /// <summary>
        /// Returns 0 when the cell has no bold-split divide model.
        /// </summary>
        private int GetSplitBoldSize(PWDataGridCell cell) {
            if (cell != null)
            {
                DivideModel model = cell.getDivideModel();
                if (model != null && model.IsBoldSplitLine)//拆分加粗
                    return model.LineBoldSize;
            }
            return 0;
        }
    }
}
