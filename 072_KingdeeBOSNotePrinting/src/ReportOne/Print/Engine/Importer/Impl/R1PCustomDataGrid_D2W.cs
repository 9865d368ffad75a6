/*
 * Converts a custom data grid into a print custom grid. Columns are built first, then detail rows,
 * from the design grid's columns and rows in order. Each column and row receives the shared
 * element properties through ImportElementCommon. Only detail rows become print rows. The private
 * cell importer turns design cells into print cells, with field-key values and merge blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.CustomGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
    public class R1PCustomDataGrid_D2W : AR1PNode_D2W
    {
        protected override IPrintWidget CreateWidget(IReportObject node)
        {
            return new PWCustomDataGrid();
        }

        /// <summary>
        /// 将自定义列表转换为打印列表：
        /// 复制列的格式及宽度，明细行的重复次数、自动调整行数及行高
        /// </summary>
        protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
        {
            CustomDataGrid grid = (CustomDataGrid)design;
            PWCustomDataGrid pwGrid = (PWCustomDataGrid)widget;
            // The grid's data source is set first, before any column or row is added.
            pwGrid.setDatasource(grid.GetDataSource().GetDs());

            //设计格式及字段大小
            for (int i = 0; i < grid.getColumnsCount(); i++)
            {
                AbstractColumn column = grid.getColumn(i);
                // Print columns are added in design order, so index i on the print side matches
                // design column i.
                PWDataGridColumn pwColumn = pwGrid.addColumn();
                AbstractColumn realColumn = grid.getColumn(i);
                this.ImportElementCommon(column, pwColumn);
                // Style is assigned again after ImportElementCommon, so the column's own style is
                // the one kept.
                pwColumn.Style = realColumn.GetStyle();
                pwColumn.setWidth(realColumn.getWidthLom());
            }

            ArrayList groupList = new ArrayList();
            // The list holds just one null entry, so every detail row below receives group level
            // 1.
            groupList.Add(null);
            bool adjust = false;
            for (int i = 0; i < grid.getRowsCount(); i++)
            {
                AbstractRow row = grid.getRow(i);
                AbstractPWDataGridRow pwRow = null;
                // Rows that are not detail rows get no print row, and pwRow stays null for them.
                if (row is AbstractDetailRow)
                {
                    pwRow = pwGrid.addRow(PWDataGridRowType.DETAIL);
                    if (row is DataGridDetailRow)
                    {
                        DataGridDetailRow detailRow = (DataGridDetailRow)row;
                        pwRow.setGroupLevel(groupList.Count);
                        int repeatAtPage = detailRow.getRepeatTimes();
                        ((PWDetailRow)pwRow).setRepeatAtPage(repeatAtPage);
                        ((PWDetailRow)pwRow).IsAutoAdjustRows = detailRow.IsAutoAdjustRows;
                        // The adjust flag is set only by DataGridDetailRow rows. Any other row
                        // keeps the value left by an earlier row, starting from false.
                        adjust = !row.isFixedHeight();
                    }
                }
                if (pwRow != null)
                {
                    this.ImportElementCommon(row, pwRow);
                    // Height and the adjust flag are applied after ImportElementCommon, so they
                    // override whatever the common import set.
                    pwRow.setHeight(row.getHeightLom());
                    pwRow.setAdjustHeight(adjust);
                }
            }
        }

        /// <summary>
        /// 将所有单元格转换为打印单元格：
        /// 1.单元格集合添加新单元格
        /// 2.格式填充
        /// 3.值类型为字段，其他
        /// 4.单元格属性添加合并块
        /// </summary>
        private void importCell(AbstractRow designRow, AbstractPWDataGridRow widgetRow, IList mergeBlocks, IWidgetExecuteHelper helper, Hashtable fieldHT)
        {
            // The field keys are taken in Hashtable key order and matched to cells by position:
            // cell i gets key i.
            ArrayList fieldKeys = new ArrayList(fieldHT.Keys);
            for (int i = 0; i < designRow.getCellCount(); i++)
            {
                DataGridCell designCell = (DataGridCell)designRow.getCell(i);
                if (string.IsNullOrEmpty(designCell.GetId()))
                {
                    // A cell with no ID is given one from its index, so the third cell (index 2)
                    // gets "102" before its properties are copied.
                    designCell.SetId((100 + i).ToString());
                }
                PWDataGridCell widgetCell = widgetRow.getCell(i);
                this.ImportElementCommon(designCell, widgetCell);
                widgetCell.Style = designRow.getCell(i).GetStyle();
                MergeBlock block = designCell.getMergeBlock();
                if (block != null)
                {
                    // A merged cell is only flagged here. The block itself is added once to the
                    // shared list as a clone, so the print side does not hold the design's block
                    // object.
                    widgetCell.setBeMerged(true);
                    if (!mergeBlocks.Contains(block))
                    {
                        mergeBlocks.Add(block.clone());
                    }
                }
                if (fieldKeys.Count > 0)
                {
                    widgetCell.setCellValue(new CellValueField(fieldKeys[i].ToString()));
                }
                else
                {
                    // With no field keys, every cell shows the localized no-data text instead of a
                    // field value.
                    widgetCell.setCellValue(new CellValueText(ResManager.LoadKDString("没有数据", "002425000001430", SubSystemType.NotePrinting)));
                }
                // Cell codes are copied last, after the value, together with the flag for ignoring
                // white space.
                widgetCell.setPreCellCode(designCell.getPreCellCode());
                widgetCell.setSufCellCode(designCell.getSufCellCode());
                widgetCell.WhiteSpaceIgnoreCellCode = designCell.WhiteSpaceIgnoreCellCode;
            }
        }

    }
}
