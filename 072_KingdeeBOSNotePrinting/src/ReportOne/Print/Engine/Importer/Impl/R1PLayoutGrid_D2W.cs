/*
 * Builds a PWLayoutGrid print widget from a design-time layout grid. ImportSpecial adds one widget
 * column per design column with its width, then one widget row per design row with its height
 * settings. For each row, importCell copies the cells, and all rows share the widget's merge-block
 * list. Cells with no value are imported as containers of child elements, and the event proxy is
 * passed on to them. Field cells carry their own data source rather than the grid's.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid;
using System;
using System.Collections;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
	/// <summary>
	/// 布局表格
	/// </summary>
	public class R1PLayoutGrid_D2W : AR1PNode_D2W
	{
		protected override IPrintWidget CreateWidget(IReportObject node)
		{
			return new PWLayoutGrid();
		}

		protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
		{
			#region 属性导入
			LayoutGrid designImg = (LayoutGrid)design;
			PWLayoutGrid widgetImg = (PWLayoutGrid)widget;

			//行、列			
			for (int i = 0, count = designImg.getColumnsCount(); i < count; i++)
			{
				// Columns are created in design order, and the width is set after the common
				// properties are copied.
				AbstractColumn dColumn = designImg.getColumn(i);
				var layoutGridColumn = widgetImg.addColumn();
				ImportElementCommon(dColumn, layoutGridColumn);
				layoutGridColumn.setWidth(dColumn.getWidthLom());
			}


			for (int i = 0, count = designImg.getRowsCount(); i < count; i++)
			{
				AbstractRow dRow = designImg.getRow(i);
				PWLayoutGridRow layoutGridRow = widgetImg.addRow();
				ImportElementCommon(dRow, layoutGridRow);
				layoutGridRow.setHeight(dRow.getHeightLom());
				// The row adjusts its height exactly when its design height is not fixed.
				layoutGridRow.setAdjustHeight(!dRow.isFixedHeight());
				layoutGridRow.SetEveryPageShow(dRow.isEveryPageShow());
				layoutGridRow.IsTextAdjustHeight = dRow.IsTextAdjustHeight;
				// The picture setting is copied only for rows that adjust their height.
				if (layoutGridRow.isAdjustHeight())
				{
					layoutGridRow.SetPictureNotAdjustHeight(dRow.PictureNotAdjustHeight);
				}
				// Every row writes into the same merge-block list owned by the widget.
				importCell(dRow, layoutGridRow, widgetImg.getMergeBlocks(), eventProxy);
			}
			#endregion
		}

		/// <summary>
		/// Copies each design cell onto the widget cell at the same index. It relies on widgetRow
		/// already holding a cell at every index that the design row has.
		/// </summary>
		private void importCell(AbstractRow designRow, PWLayoutGridRow widgetRow, IList mergeBlocks, DynamicFormViewPlugInProxy eventProxy)
		{
			for (int j = 0, count = designRow.getCellCount(); j < count; j++)
			{
				LayoutGridCell designCell = (LayoutGridCell)designRow.getCell(j);
				PWLayoutGridCell widgetCell = widgetRow.getCell(j);

				ImportElementCommon(designCell, widgetCell);
				widgetCell.setDivideCharNums(designCell.GetDivideCharNums());

				//单元格合并
				MergeBlock mergeBlock = designCell.getMergeBlock();
				// Unlike the data grid, the same-row merge flag is not set here.
				if (mergeBlock != null)
				{
					widgetCell.setBeMerged(true);
					if (!mergeBlocks.Contains(mergeBlock))
					{
						// The clone is stored so the widget list holds its own copy of the block.
						mergeBlocks.Add((MergeBlock)mergeBlock.clone());
					}
				}

				//单元格值
				ICellValue designValue = designCell.getValue();
				// An empty cell acts as a container, and its children are imported with the
				// caller's event proxy.
				if (designValue == null)
				{
					ImportChildren(designCell, widgetCell, eventProxy);
				}
				else
				{
					// Only codes 21 (field) and 1 (text) are handled; any other code leaves the
					// widget cell without a value.
					switch (designValue.getCellType())
					{
						case 21: //字段
							CellAloneField cellAloneField = (CellAloneField)designValue;
							String dsName = cellAloneField.GetDs();
							// A field cell with no field gets an empty field name but still
							// receives its data source.
							String fieldName = cellAloneField.GetField() == null ? "" : cellAloneField.GetField().Name;
							widgetCell.setDatasource(dsName);
							widgetCell.setCellValue(new CellValueField(fieldName));
							break;
						case 1: //文本
							String text = ((Text)designValue).getText();
							widgetCell.setCellValue(new CellValueText(text));
							break;
					}
				}
			}
		}
	}
}
