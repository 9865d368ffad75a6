/*
 * Lays out a custom data grid as one Canvas of cell views. Rows are placed top to bottom and
 * printable columns left to right, with x and y offsets built up from column widths and row
 * heights. Each cell first gets its style merged from its row, its column and the grid. It is then
 * exported with the container converter when it has children, or with the text converter
 * otherwise, and placed at the current offset. Finally the canvas is sized to the full extent.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using UIComponent = Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using PWCustomDataGrid = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.PWCustomDataGrid;
using PWDataGridCell = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.PWDataGridCell;
using PWDataGridColumn = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.PWDataGridColumn;
using AbstractPWDataGridRow = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.AbstractPWDataGridRow;
using StyleAccess = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.StyleAccess;
using KDPrinterUtils = Kingdee.BOS.NotePrinting.Ctrl.Print.Util.KDPrinterUtils;
using R1PLabelCell = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View.R1PLabelCell;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    /// <summary>
    /// 表格转换器
    /// </summary>
	public class R1PCustomDataGrid_W2V : AR1PNode_W2V
	{
		#region implementations
        protected override UIComponent.IPainter CreateViewt(Widget.IPrintWidget node)
		{
            return new UIComponent.Canvas();
		}

        protected override void ExportSpecial(Widget.IPrintWidget widget, UIComponent.IPainter view)
        {
            // Both converters are fetched once and reused for every cell through SetNode, so each
            // Exporting call must finish before the next SetNode.
            StringNode_W2V stringNode_W2V = getExporter().GetTranslater<StringNode_W2V>("Text");
            ContainerNode_W2V containerNode_W2V = getExporter().GetTranslater<ContainerNode_W2V>("Container");

            // The container converter needs the exporter because its ExportCommon reads TrackInfo
            // and its ExportChildren calls Translate.
            containerNode_W2V.SetExporter(getExporter());

            PWCustomDataGrid dataGrid = (PWCustomDataGrid)widget;
            // This is -1 when the property is absent; only a positive value moves any row down.
            int sinkToBottom = dataGrid.getExtProps().getInt("sinkToBottom", -1);

            UIComponent.Canvas viewContainer = (UIComponent.Canvas)view;

            int x = 0, y = 0;
            int i = 0, rows = dataGrid.getOutputRows().Count;
            for (; i < rows; i++)
            {
                AbstractPWDataGridRow row = (AbstractPWDataGridRow)dataGrid.getOutputRows()[i];

                // 在第一个低端对齐行上增加偏移量
                if (sinkToBottom > 0 && row.getExtProps().getBoolean("sinkToBottom", false))
                {
                    y += sinkToBottom;
                    sinkToBottom = -1;
                }
                var cols = dataGrid.getOutputColumns();
                // x restarts at 0 for each row, because each row is laid out from the left edge.
                x = 0;
                for (int j = 0, cols_cnt = cols.Count; j < cols_cnt; j++)
                {
                    PWDataGridColumn col = (PWDataGridColumn)cols[j];
                    PWDataGridCell cell = row.getCell(j);

                    // A null cell or a non-printable column gives no view; a null cell in a
                    // printable column still moves x on, leaving an empty gap of that column's
                    // width.
                    if (cell != null && col.IsPrintable)
                    {
                        dealStyle(dataGrid, row, col, cell, i, j);

                        UIComponent.IPainter cellView;
                        if (cell.HasChildren())
                        {
                            containerNode_W2V.SetNode(cell);
                            cellView = containerNode_W2V.Exporting();
                        }
                        else
                        {
                            stringNode_W2V.SetNode(cell);
                            cellView = stringNode_W2V.Exporting();
                            if (cellView is R1PLabelCell)
                            {
                                ((R1PLabelCell)cellView).setCurrencyColumnSupport(cell.getExtProps().getBoolean("currencyColumn", true));
                            }
                        }
                        // This location, relative to the grid canvas, replaces the position
                        // ExportCommon took from the cell's own bounds.
                        cellView.setPainterLocation(KDPrinterUtils.lomToPrintPoint(x), KDPrinterUtils.lomToPrintPoint(y));

                        viewContainer.addPainter(cellView);
                    }
                    // 设备IDE报表支持不等高表格（存在纵向进位）
                    if (col.IsPrintable)
                    {
                        x += col.getWidth();
                    }
                }
                // The row height is added even when the row produced no views, so empty rows still
                // take vertical space.
                y += row.getHeight();
            }

            // 注意！注意！注意！！！（兼容WinClt端解决边框不能正常显示问题）
            viewContainer.setPainterSize(KDPrinterUtils.lomToPrintPoint(x) + 1f, KDPrinterUtils.lomToPrintPoint(y) + 1f);

        }
        /// <summary>
        /// 表格样式设置
        /// </summary>
        /// <param name="dataGrid">表格组件</param>
        /// <param name="currentRow">当前行</param>
        /// <param name="currentCol">当前列</param>
        /// <param name="currentCell">当前单元格</param>
        /// <param name="rowIdx">行索引</param>
        /// <param name="colIdx">列索引</param>
        private static void dealStyle(PWCustomDataGrid dataGrid, AbstractPWDataGridRow currentRow, PWDataGridColumn currentCol, PWDataGridCell currentCell, int rowIdx, int colIdx)
		{
			// Only a non-null cell in a printable column to the right counts as a neighbour.
			bool rightIsEmpty = true;

            for (int j = colIdx + 1, cols_cnt = dataGrid.getOutputColumns().Count; j < cols_cnt; j++)
			{
				if (currentRow.getCell(j) != null && dataGrid.getOutputColumn(j).IsPrintable)
				{
					rightIsEmpty = false;
					break;
				}
			}

			int colValue;
			if (0 == colIdx)
			{
				// Example: at colIdx 0, a printable cell in column 2 makes rightIsEmpty false, so
				// colValue is 0x1311; with nothing printable to the right it would be 0x1111.
				colValue = rightIsEmpty ? 0x1111 : 0x1311;
			}
			else
			{
				colValue = rightIsEmpty ? 0x3111 : 0x3311;
			}

			bool bottomIsEmpty = true;

            // Any non-null cell lower in the same column counts as a neighbour; no printability
            // check is needed because dealStyle is only called for printable columns.
            for (int j = rowIdx + 1, rows_count = dataGrid.getOutputRows().Count; j < rows_count; j++)
			{
				if (dataGrid.getOutputRow(j).getCell(colIdx) != null)
				{
					bottomIsEmpty = false;
					break;
				}
			}

			int rowvalue;
			if (0 == rowIdx)
			{
				rowvalue = bottomIsEmpty ? 0x1111 : 0x1113;
			}
			else
			{
				rowvalue = bottomIsEmpty ? 0x1131 : 0x1133;

			}

			StyleAccess style = currentCell.getStyleAccess();
			// The row's style is merged under the column mask and the column's style under the row
			// mask, while the grid's style uses both masks OR'd together. Example: rowIdx 1 with a
			// cell below and colIdx 0 with nothing to the right gives rowvalue 0x1133 and colValue
			// 0x1111, so the grid mask is 0x1133.
			style.merge(currentRow.getStyleAccess(), colValue);
			style.merge(currentCol.getStyleAccess(), rowvalue);
			style.merge(dataGrid.getStyleAccess(), (rowvalue | colValue));
		}
		#endregion
	}
}
