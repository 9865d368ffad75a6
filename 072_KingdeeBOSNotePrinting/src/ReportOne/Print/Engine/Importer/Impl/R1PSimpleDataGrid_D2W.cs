/*
 * Converts a simple data grid design into a print simple grid. Columns are built first, then one
 * print row per design row, and each row's cells are filled right away. A cell's value is
 * converted to an engine value (field, text, statistic or expression). A cell with no value has
 * its child report objects imported as nested widgets. Merge blocks from all rows gather in the
 * grid's shared merge-block list. Statistic type and range codes are mapped from designer
 * constants to engine constants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
    public class R1PSimpleDataGrid_D2W : AR1PNode_D2W
    {
        protected override IPrintWidget CreateWidget(IReportObject node)
        {
            return new PWSimpleDataGrid();
        }

        protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
        {
            SimpleDataGrid grid = (SimpleDataGrid)design;
            PWSimpleDataGrid pwGrid = (PWSimpleDataGrid)widget;
            // The data source is set before any column or row is added.
            pwGrid.setDatasource(grid.GetDataSource().GetDs());

            //设计格式及字段大小
            int colCount = grid.getColumnsCount();
            for (int i = 0; i < colCount; i++)
            {
                AbstractColumn column = grid.getColumn(i);
                PWSimpleDataGridColumn pwColumn = pwGrid.addColumn();
                // Columns take only the shared properties and width. The style is whatever
                // ImportElementCommon set.
                this.ImportElementCommon(column, pwColumn);
                pwColumn.setWidth(column.getWidthLom());
            }

            ArrayList groupList = new ArrayList();
            // This list always holds one null entry, so each detail row is given group level 1.
            groupList.Add(null);

            int rowCount = grid.getRowsCount();
            for (int i = 0; i < rowCount; i++)
            {
                AbstractRow row = grid.getRow(i);
                AbstractPWSimpleDataGridRow pwRow;
                if (row is AbstractDetailRow)
                {
                    // Any AbstractDetailRow becomes a DETAIL print row. Repeat count and
                    // auto-adjust rows are copied only when it is a SimpleDataGridDetailRow.
                    pwRow = pwGrid.addRow(PWSimpleDataGridRowType.DETAIL);
                    if (row is SimpleDataGridDetailRow)
                    {
                        SimpleDataGridDetailRow detailRow = (SimpleDataGridDetailRow)row;
                        pwRow.setGroupLevel(groupList.Count);
                        int repeatAtPage = detailRow.getRepeatTimes();
                        ((PWSimpleDetailRow)pwRow).setRepeatAtPage(repeatAtPage);
                        ((PWSimpleDetailRow)pwRow).IsAutoAdjustRows = detailRow.IsAutoAdjustRows;
                    }
                }
                else
                {
                    // Every other design row, such as a header or footer, becomes a NORMAL row, so
                    // the print grid has the same row count as the design.
                    pwRow = pwGrid.addRow(PWSimpleDataGridRowType.NORMAL);
                }
                this.ImportElementCommon(row, pwRow);
                pwRow.setHeight(row.getHeightLom());
                // A row's height can grow unless the design row is fixed-height.
                pwRow.setAdjustHeight(!row.isFixedHeight());
                if (pwRow.isAdjustHeight())
                {
                    // The picture setting matters only for rows that can grow, so it is copied
                    // just in that case.
                    pwRow.SetPictureNotAdjustHeight(row.PictureNotAdjustHeight);
                }
                // Cells are imported right after their row is created, so design cell i maps to
                // print cell i, which getCell is expected to return.
                importCell(row, pwRow, pwGrid.getMergeBlocks());
            }
        }

        private void importCell(AbstractRow designRow, AbstractPWSimpleDataGridRow widgetRow, IList mergeBlocks)
        {
            int cellCount = designRow.getCellCount();
            for (int i = 0; i < cellCount; i++)
            {
                SimpleDataGridCell designCell = (SimpleDataGridCell)designRow.getCell(i);
                PWSimpleDataGridCell widgetCell = widgetRow.getCell(i);
                this.ImportElementCommon(designCell, widgetCell);
                // The character-division count is copied before the value, for every cell whatever
                // its value type.
                widgetCell.setDivideCharNums(designCell.GetDivideCharNums());
                MergeBlock block = designCell.getMergeBlock();
                if (block != null)
                {
                    // The cell is flagged as merged. Its block is added to the grid's list as a
                    // clone only if the list does not already contain it.
                    widgetCell.setBeMerged(true);
                    if (!mergeBlocks.Contains(block))
                    {
                        mergeBlocks.Add(block.clone());
                    }
                }
                ICellValue cellValue = designCell.getValue();
                if (cellValue != null)
                {
                    switch (cellValue.getCellType())
                    {
                        // Group columns are treated the same as plain fields: the widget just gets
                        // the field key.
                        case CellValueType.GROUP_COL:
                        case CellValueType.FIELD:
                            string fieldKey = ((IFieldValue)cellValue).GetFieldKey();
                            widgetCell.setCellValue(new CellValueField(fieldKey));
                            break;
                        case CellValueType.TEXT:
                            string text = ((ReportOne.Common.Element.Grid.CellValue.Text)cellValue).getText();
                            widgetCell.setCellValue(new CellValueText(text));
                            break;
                        case CellValueType.STAT_FIELD:
                            ReportOne.Common.Element.Grid.CellValue.StatField statField = (ReportOne.Common.Element.Grid.CellValue.StatField)cellValue;
                            // A statistic with no field uses an empty field name instead of
                            // failing.
                            string fieldName = statField.getField() == null ? string.Empty : statField.getField().Name;
                            int statType = toEngineType(statField.getType());
                            int range = toEngineRange(statField.getRange());
                            CellValueStat cellValueStat = new CellValueStat(fieldName);
                            // The engine reads one combined code, the mapped type plus the mapped
                            // range: a SUM over the current group is STAT_TYPE_SUM +
                            // RANGE_CUR_GROUP.
                            cellValueStat.setStatType(statType + range);
                            cellValueStat.StatFilter = statField.StatFilter;
                            widgetCell.setCellValue(cellValueStat);
                            break;
                        case CellValueType.COMPUTE:
                            GridCompute gridComputeField = (GridCompute)cellValue;
                            // Only the expression text is passed on. Evaluating it is left to the
                            // engine value.
                            CellValueCompute cellValueCompute = new CellValueCompute(gridComputeField.getExpr());
                            widgetCell.setCellValue(cellValueCompute);
                            break;
                    }
                }
                else
                {
                    // With no value, the cell is treated as a container and its child report
                    // objects are translated through the importer. A null event proxy is passed,
                    // so the children are imported without plug-in events.
                    ImportChildren(designCell, widgetCell, null);
                }
            }
        }

        /// <summary>
        /// Maps designer range constants to engine range constants. Any range other than before or
        /// after becomes the current group.
        /// </summary>
        private static int toEngineRange(int range)
        {

            switch (range)
            {
                case RangeType.RANGE_BEFORE:
                    return StatRangeType.RANGE_BEFORE;
                case RangeType.RANGE_AFTER:
                    return StatRangeType.RANGE_AFTER;
                default:
                    return StatRangeType.RANGE_CUR_GROUP;
            }
        }

        /// <summary>
        /// Maps the designer's statistic kind to the engine's. An unrecognized kind falls back to
        /// average rather than raising an error.
        /// </summary>
        private static int toEngineType(int type)
        {
            switch (type)
            {
                case CellValueType.AVG:
                    return StatType.STAT_TYPE_AVG;
                case CellValueType.COUNT:
                    return StatType.STAT_TYPE_COUNT;
                case CellValueType.MAX:
                    return StatType.STAT_TYPE_MAX;
                case CellValueType.MIN:
                    return StatType.STAT_TYPE_MIN;
                case CellValueType.SUM:
                    return StatType.STAT_TYPE_SUM;
                default:
                    return StatType.STAT_TYPE_AVG;
            }
        }
    }
}
