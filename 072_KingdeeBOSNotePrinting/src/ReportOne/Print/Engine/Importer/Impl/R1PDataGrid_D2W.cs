/*
 * Builds a PWDataGrid print widget from a design-time data grid. ImportSpecial sets the data
 * source and lets the design grid add its dynamic columns. It then creates one widget column per
 * design column and one widget row per design row, in order. For each row, importCell copies the
 * cells. Group levels come from a running list of group fields. The page-break and height flags
 * are set from the row kinds, and every row writes into the widget's single merge-block list.
 */
using System;
using System.Linq;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
	/// <summary>
	/// 数据表格
	/// </summary>
	public class R1PDataGrid_D2W : AR1PNode_D2W
	{
		protected override IPrintWidget CreateWidget(IReportObject node)
		{
			return new PWDataGrid();
		}

		protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
		{
			#region 属性导入
			DataGrid designImg = (DataGrid)design;
			PWDataGrid widgetImg = (PWDataGrid)widget;
			string dsName = designImg.GetDataSource().GetDs();
			widgetImg.setDatasource(dsName);
			//添加动态列
			//dynamic row额外处理
			designImg.InitDynamicColumns(dsName, eventProxy, widgetImg);
			#region 行、列
			// The count is read after InitDynamicColumns has run, so it reflects the grid as that
			// call leaves it.
			int columncount = designImg.getColumnsCount();


			for (int i = 0; i < columncount; i++)
			{
				AbstractColumn dColumn = designImg.getColumn(i);
				var dataGridColumn = widgetImg.addColumn();
				ImportElementCommon(dColumn, dataGridColumn);
				dataGridColumn.setWidth(dColumn.getWidthLom());
			}

			// The list holds group field names by level, with null at index 0. The first real
			// group field therefore gets level 1, and a group row with no field matches the null
			// and gets level 0.
			System.Collections.ArrayList groupStack = new System.Collections.ArrayList();
			groupStack.Add(null);
			// Both flags keep their values across loop iterations. dynamicRow is later used by a
			// trailing group row, so it carries the setting of the most recent detail row.
			bool dynamicRow = false;
			bool fixedRow = false;
			for (int i = 0, count = designImg.getRowsCount(); i < count; i++)
			{
				AbstractRow dRow = designImg.getRow(i);

				AbstractPWDataGridRow dataGridRow;
				bool IsFixedOutputRow = false;
				int FixedOutputRowCount = 0;
				// Detail rows are created with addRow(2) and group rows with addRow(1). The casts
				// to PWDetailRow and PWGroupRow below depend on this pairing.
				if (dRow is AbstractDetailRow)
				{
					//明细行
					dataGridRow = widgetImg.addRow(2);
					if (dRow is DataGridDetailRow)
					{
						DataGridDetailRow designDetailRow = (DataGridDetailRow)dRow;
						// A backward-forward detail row sits at the innermost group level seen so
						// far, and any other detail row sits one level deeper. For example, with
						// the list [null, A, B], the first gets level 2 and the second gets level
						// 3.
						if (designDetailRow.isBackwardForward())
						{
							dataGridRow.setGroupLevel(groupStack.Count - 1);
						}
						else
						{
							dataGridRow.setGroupLevel(groupStack.Count);
							int repeatBy = designDetailRow.getRepeatTimes();
							((PWDetailRow)dataGridRow).setRepeatAtPage(repeatBy);
							((PWDetailRow)dataGridRow).IsAutoAdjustRows = designDetailRow.IsAutoAdjustRows;
						}

						// Only a DataGridDetailRow updates dynamicRow; any other detail row reuses
						// the value left by an earlier row.
						dynamicRow = !dRow.isFixedHeight();

						// FixedOutputRowCount is read only when the flag is set; otherwise it
						// stays 0.
						IsFixedOutputRow = (dRow as AbstractDetailRow).IsFixedOutputRow;
						if (IsFixedOutputRow)
							FixedOutputRowCount = (dRow as AbstractDetailRow).FixedOutputRowCount;
						((PWDetailRow)dataGridRow).WholeRowFormFeedWhilePagination = designDetailRow.WholeRowFormFeedWhilePagination;
					}

					dataGridRow.setAdjustHeight(dynamicRow);
				}
				else
				{
					//组行
					dataGridRow = widgetImg.addRow(1);
					PWGroupRow pwDataGridRow = (PWGroupRow)dataGridRow;
					// fixedRow holds the negation of isFixedHeight, so it is true when the group
					// row's height is not fixed.
					fixedRow = !dRow.isFixedHeight();

					// 为组头行设置 是否每页出现、或是空白行自动隐藏这两个属性
					if (dRow is IDisplayEveryPage)
					{
						IDisplayEveryPage displayEveryPage = (IDisplayEveryPage)dRow;
						bool appearEveryPage = displayEveryPage.isDisplayEveryPage();
						pwDataGridRow.setAppearEveryPage(appearEveryPage);

						pwDataGridRow.IsHideBlankRow = displayEveryPage.IsHideBlankRow;
					}

					string group = null;
					bool dividePage = false;
					bool newPageNumber = false;
					// A group row that is not an AbstractGroupRow keeps a null field and false
					// page flags.
					if (dRow is AbstractGroupRow)
					{
						R1PrintGroup rGroup = (R1PrintGroup)((AbstractGroupRow)dRow).getGroup();

						group = rGroup.getAccording(); //分组字段
						dividePage = rGroup.isDividePageWhenDifferGroup();
						newPageNumber = rGroup.IsNewPageNumberWhenDifferentGroup();
					}
					GroupDesc groupDesc = new GroupDesc();
					groupDesc.setGroupField(group);
					groupDesc.setDividePageWhenDifferent(dividePage);
					groupDesc.SetNewPageNumberWhenDifferentGroup(newPageNumber);
					pwDataGridRow.setGroupDesc(groupDesc);
					// One group row that asks for a page break is enough to turn NewPage on for
					// the whole grid; nothing here turns it off again.
					if (dividePage)
					{
						widgetImg.NewPage = true;
					}

					if (newPageNumber)
					{
						widgetImg.NewPageNumber = true;
					}

					// Rows that share a group field share its level. For example, a header for A
					// gets level 1 and a header for B gets level 2; a later footer for A finds A
					// at index 1 and also gets level 1.
					if (groupStack.Contains(group))
					{
						int index = groupStack.IndexOf(group);
						pwDataGridRow.setGroupLevel(index);
					}
					else
					{
						groupStack.Add(group);
						pwDataGridRow.setGroupLevel(groupStack.Count - 1);
					}

					// On the last row, a height that is not fixed makes the row adjust. Otherwise
					// the row falls back to dynamicRow from the latest detail row.
					if (i == count - 1) // 最后一行: 本行自动调高, 否则由表体的动态决定
					{
						dataGridRow.setAdjustHeight((fixedRow ? true : dynamicRow));
					}
					else
					{
						dataGridRow.setAdjustHeight(fixedRow);
					}
				}

				ImportElementCommon(dRow, dataGridRow);
				dataGridRow.setHeight(dRow.getHeightLom());
				// The picture setting is copied only for rows that adjust their height.
				if (dataGridRow.isAdjustHeight())
				{
					dataGridRow.SetPictureNotAdjustHeight(dRow.PictureNotAdjustHeight);
				}
				// The cast throws if the design row does not implement IDataGridRow.
				dataGridRow.setBackwardForward(((IDataGridRow)dRow).isBackwardForward());
				dataGridRow.IsFixedOutputRow = IsFixedOutputRow;
				dataGridRow.FixedOutputRowCount = FixedOutputRowCount;
				// All rows add to the same merge-block list owned by the widget, so a block that
				// spans several rows is collected into one place.
				importCell(dRow, dataGridRow, widgetImg.getMergeBlocks());
			}
			#endregion

			#endregion
		}

		/// <summary>
		/// Copies each design cell onto the widget cell at the same index. It assigns missing ids,
		/// copies common properties, split lines and merge state, converts the cell value by type
		/// code, and then sets the cell codes. It relies on widgetRow having a cell at every index
		/// that the design row has.
		/// </summary>
		private void importCell(AbstractRow designRow, AbstractPWDataGridRow widgetRow, System.Collections.IList mergeBlocks)
		{
			int cellCount = designRow.getCellCount();

			for (int j = 0; j < cellCount; j++)
			{
				DataGridCell designCell = (DataGridCell)designRow.getCell(j);
				if (String.IsNullOrEmpty(designCell.GetId()))
				{
					// A missing id is filled in on the design cell itself, from its prefix plus
					// 100 + j. For example, the third cell (j = 2) gets the prefix followed by
					// "102".
					designCell.SetId(designCell.GetIdPrefix() + (100 + j).ToString());
				}
				PWDataGridCell widgetCell = widgetRow.getCell(j);

				ImportElementCommon(designCell, widgetCell);
				widgetCell.setDivideCharNums(designCell.GetDivideCharNums());

				//文本格式拷贝
				widgetCell.getDivideModel().IsBoldSplitLine = designCell.getDivideModel().IsBoldSplitLine;
				widgetCell.getDivideModel().LineBoldSize = designCell.getDivideModel().LineBoldSize;
				widgetCell.getDivideModel().SplitBoldLines = designCell.getDivideModel().SplitBoldLines;

				//单元格合并
				MergeBlock mergeBlock = designCell.getMergeBlock();
				// A block whose top equals its bottom lies within one row, which is marked with
				// IsMergeSameRow.
				if (mergeBlock != null)
				{
					widgetCell.setBeMerged(true);
					if (mergeBlock.getTop() == mergeBlock.getBottom())
					{
						widgetCell.IsMergeSameRow = true;
					}
					// The list stores a clone, not the design block itself. Contains decides
					// whether the cell's block is already present.
					if (!mergeBlocks.Contains(mergeBlock))
					{
						mergeBlocks.Add((MergeBlock)mergeBlock.clone());
					}
				}

				//单元格值
				ICellValue designValue = designCell.getValue();

				// A cell with no value is treated as a container, and its child elements are
				// imported with a null event proxy.
				if (designValue == null)
				{
					//如果这个单元格作为一个容器来规划报表，要连同内部的元素一起导入他们的文本
					ImportChildren(designCell, widgetCell, null);
				}
				else
				{
					// Type codes that are not listed leave the widget cell without a value.
					switch (designValue.getCellType())
					{
						case 2: //字段
							string fieldName = ((CellField)designValue).Name;
							widgetCell.setCellValue(new CellValueField(fieldName));
							break;
						case 1: //文本
							string text = ((Text)designValue).getText();
							widgetCell.setCellValue(new CellValueText(text));
							break;
						case 3: //统计
							StatField statField = (StatField)designValue;
							// A statistic with no field uses an empty field name.
							string fieldName2 = statField.getField() == null ? string.Empty : statField.getField().Name;
							int statType = toEngineType(statField.getType());
							int statRange = toEngineRange(statField.getRange());
							CellValueStat statCell = new CellValueStat(fieldName2);
							// Statistic types map to 16, 32, 64, 128 and 256, and ranges map to 1,
							// 2 and 4, so their sum encodes both. For example, average (2 → 32)
							// over a page (17 → 2) gives 34.
							statCell.setStatType(statType + statRange);
							statCell.StatFilter = statField.StatFilter;
							statCell.IsStatOnceField = statField.IsStatOnceField;
							widgetCell.setCellValue(statCell);
							break;
						case 4: //动态列数据
							string dynamicFieldName = ((DynamicField)designValue).Name;
							widgetCell.setCellValue(new CellValueDynamicField(dynamicFieldName));
							break;
						case 11: //onlyScript计算列值
							GridCompute designCompute = (GridCompute)designValue;
							CellValueCompute computeCell = new CellValueCompute(designCompute.getExpr());
							widgetCell.setCellValue(computeCell);
							break;
					}
				}

				widgetCell.setPreCellCode(designCell.getPreCellCode());
				widgetCell.setSufCellCode(designCell.getSufCellCode());
				widgetCell.WhiteSpaceIgnoreCellCode = designCell.WhiteSpaceIgnoreCellCode;
			}
		}

		/// <summary>
		/// Maps design range 18 to 1 and 17 to 2; every other value, including unknown ones, maps
		/// to 4.
		/// </summary>
		private static int toEngineRange(int range)
		{
			switch (range)
			{
				case 18:
					return 1;//行
				case 17:
					return 2;//页
				default:
					return 4;//表
			}
		}

		/// <summary>
		/// Maps design types 1 to 5 onto the values 16, 32, 64, 128 and 256; any other value gets
		/// 16, the same as sum.
		/// </summary>
		private static int toEngineType(int type)
		{
			switch (type)
			{
				case 1:
					return 16;//求和
				case 2:
					return 32;//求均
				case 3:
					return 64;//求最大
				case 4:
					return 128;//求最小
				case 5:
					return 256;//计数
				default:
					return 16;//默认求和
			}
		}
	}
}
